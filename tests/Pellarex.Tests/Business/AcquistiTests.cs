using System;
using System.Linq;
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The document class a purchase request (077) needs when it is added or changed.</summary>
    public class AcquistiTests
    {
        /// <summary>
        /// A new request as the engine's read of a new document (DocumentoOperativoEngine.ImpostaDocumentoInNuovo) gives it to the
        /// client: its tail, rows, supplier, date, currency, properties and numbering, which the server reads from the company database.
        /// </summary>
        [Fact]
        public void A_purchase_request_added_or_changed_needs_its_class()
        {
            using (new ServerUserContext("mario"))
            {
                var richiesta = new RichiestaDiAcquistoEntity
                {
                    CodaDocumento = new CodaDocumentoAcquisto(),
                    RigheDocumento = new ObservableSlave1N<RigaDocumentoRichiestaDiAcquisto>(),
                    IdAnagrafica = 1,
                    DataRegistrazione = new DateTime(2026, 12, 1),
                    Divisa = "EUR",
                    Fixing = 1m
                };
                richiesta.Init("RichiestaDiAcquisto", "IdDocumento");
                richiesta.EntityState = CardEntityState.Added;
                richiesta.SetProprieta(new ProprietaDocumentoOperativo(), true);
                richiesta.SetNumerazioneDocumento(new NumerazioneDocumento(true), true, true);
                Assert.Equal("ClasseRDA", BusinessEngines.Check(richiesta).Single().Property);

                richiesta.ClasseRDA = "RDA";
                Assert.True(BusinessEngines.Check(richiesta).IsEmpty);
            }
        }

        // The order prints' document date range is inclusive ("Data Documento Al ..." in their header, and OnIsValid fills
        // the end with the month's last day): an order dated on the end date is selected.
        [Fact]
        public void Supplier_order_prints_select_the_orders_dated_on_the_end_date()
        {
            using (var login = new ServerUserContext("mario"))
            {
                login.Context.SetData("DataApp", new DateTime(2026, 3, 2));
                var stampa = new StampeOrdiniFornitoriDateEntity { DataDocumentoDa = new DateTime(2026, 3, 1), DataDocumentoA = new DateTime(2026, 3, 31) };

                DataParameter fine = stampa.GetDataParameters(DataParameter.RecordSelectionsGroup)["DataDocumentoA"];

                Assert.Equal(Operator.LessEqual, fine.Operator);
                Assert.Equal(new DateTime(2026, 3, 31), fine.Value);
            }
        }
    }
}
