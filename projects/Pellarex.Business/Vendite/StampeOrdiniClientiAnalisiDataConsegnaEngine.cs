/*
 * Adds document-number filtering and extra header lines to the customer order prints that analyse
 * delivery dates, on top of the dated order engine. GetRecordSelections asks the utility data
 * layer for the document numbers between the two entered bounds and filters the head table with an
 * In list of them. GetHeaderSelection appends, after the inherited date lines, the chosen row and
 * document states, the requested presumed delivery range and the document number range.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System.Collections.Generic;
using System.Resources;

namespace Pellarex.Vendite
{
	public class StampeOrdiniClientiAnalisiDataConsegnaEngine : StampeOrdiniClientiDateEngine
    {

        /// <summary>
        /// costruttore dell'EntityEngine
        /// </summary>
        /// <param name="itemName">chiave in elaborationitem</param>
        protected StampeOrdiniClientiAnalisiDataConsegnaEngine(string itemName)
            : base(itemName)
        {
        }

        protected StampeOrdiniClientiAnalisiDataConsegnaEntity Entity
        {
            get { return mEntity as StampeOrdiniClientiAnalisiDataConsegnaEntity; }
        }

        /// <summary>
        /// Viene definita la selezione generica in base a quella specifica se pure applicabile in questo contesto.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters Selection = base.GetRecordSelections();

            // Selezione Between codice documento
            List<string> Codici = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, Entity.GetStringLenFromAttribute("NumeroDocumentoDa"), false, "ATTDocTeste", "NumeroDocumento");
            // CodBetween receives both bounds, the column length read from the NumeroDocumentoDa
            // attribute and the head table and column names; an empty result adds no filter, so
            // all document numbers pass.
            if (Codici.Count > 0)
            {
                // An In list of the exact codes is used, so only numbers the data layer returned
                // are matched.
                Selection.Add(new DataParameter("NumeroDocumento", "NumeroDocumento", "ATTDocTeste", DataType.String, Operator.In, Codici));
            }

            return Selection;
        }



        /// <summary>
        /// Header
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();
            // Dates below are written with the format of the current user context.
            FormatInfo fmt = CurrentUserContext.Data(UserContext.Current);

            // Values outside 0 to 3 fall through the switch and add no row-state line.
            switch (Entity.StatoRigaOrdine)
            {
                case 0:
                    header.Add(new TextItem("Stato RigaOrdine: Tutti", -1));
                    break;
                case 1:
                    header.Add(new TextItem("Stato RigaOrdine: solo le righe completamente da evadere", -1));
                    break;
                case 2:
                    header.Add(new TextItem("Stato RigaOrdine: solo le righe parzialmente evase", -1));
                    break;
                case 3:
                    header.Add(new TextItem("Stato RigaOrdine: solo le righe da evadere", -1));
                    break;
            }

            // Here 0 is open, 1 closed and 2 all, unlike the row state where 0 means all; other
            // values add nothing.
            switch (Entity.StatoDocumento)
            {
                case 0:
                    header.Add(new TextItem("Stato Documento: Aperti", -1));
                    break;
                case 1:
                    header.Add(new TextItem("Stato Documento: Chiusi", -1));
                    break;
                case 2:
                    header.Add(new TextItem("Stato Documento: Tutti", -1));
                    break;
            }

            // Requested presumed delivery range: both bounds give one line, a single bound gives a
            // one-sided line, no bound gives none.
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaDa) && !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaA))
            {
                header.Add(new TextItem("Data Presunta Consegna Richiesta Dal {0} Al {1}", -1, new string[] {Entity.DataPresuntaConsegnaRichiestaDa.ToString(fmt), Entity.DataPresuntaConsegnaRichiestaA.ToString(fmt)}));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaDa))
                {
                    header.Add(new TextItem("Data Presunta Consegna Richiesta Dal {0} ", -1, new string[] {Entity.DataPresuntaConsegnaRichiestaDa.ToString(fmt)}));
                }

                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaRichiestaA))
                {
                    header.Add(new TextItem("Data Presunta Consegna Richiesta Al {0} ", -1, new string[] {Entity.DataPresuntaConsegnaRichiestaA.ToString(fmt)}));
                }
            }

            // Document numbers count as set only when not null, empty or blank, so a bound of
            // spaces is left out of the header.
            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa) && !string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
            {
                header.Add(new TextItem("Dal Numero Documento {0} al Numero Documento {1}", -1, new string[] {Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA}));
            }
            else
            {

                if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoDa))
                {
                    header.Add(new TextItem("Dal Numero Documento {0} ", -1, new string[] {Entity.NumeroDocumentoDa}));
                }
                if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumentoA))
                {
                    header.Add(new TextItem("Al Numero Documento {0} ", -1, new string[] {Entity.NumeroDocumentoA}));
                }
            }

            return header;
        }
    }

}
