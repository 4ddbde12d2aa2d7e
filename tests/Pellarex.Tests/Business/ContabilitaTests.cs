using System.Linq;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The periodic VAT settlement's check before it is saved (005), as its card engine's ExecuteCheckEntity runs it.</summary>
    public class ContabilitaTests
    {
        public ContabilitaTests() => BusinessEngines.TakeUIContext();

        private static LiquidazioneIvaPeriodicaEntity Liquidazione(decimal totale, decimal rimborso, decimal compensato)
        {
            var liquidazione = new LiquidazioneIvaPeriodicaEntity
            {
                Anno = 2026,
                Periodo = 3,
                PeriodoTabellato = 3,
                Totale = totale,
                ImportoRimborso = rimborso,
                ImportoCompensato = compensato,
                VariazioniIvaRighe = new ObservableSlave1N<VariazioniIvaRiga>()
            };
            liquidazione.Init("LiquidazioneIvaPeriodica", "Anno");
            // The card engine names each row list after its slave (CardEngineBase.InitSlaveOneToMany); row messages are keyed "name.index".
            ((IObservableListInitialization)liquidazione.VariazioniIvaRighe).Set(null, null, "VariazioniIvaRighe");
            return liquidazione;
        }

        [Fact]
        public void A_vat_credit_cannot_be_refunded_and_offset_beyond_its_balance()
        {
            Assert.Contains("superiore al saldo", BusinessEngines.Check(Liquidazione(-300m, 200m, 150m)).Single().Text);
            Assert.True(BusinessEngines.Check(Liquidazione(-300m, 200m, 100m)).IsEmpty);
        }

        [Fact]
        public void Each_vat_variation_row_needs_its_code()
        {
            using (new ServerUserContext("mario"))
            {
                var liquidazione = Liquidazione(500m, 0m, 0m);
                liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = "V01" });
                liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = " " });

                MessageItem message = BusinessEngines.Check(liquidazione).Single();

                Assert.Equal("VariazioniIvaRighe.1", message.Property);
                Assert.Contains("Codice di variazione", message.Text);
            }
        }
    }
}
