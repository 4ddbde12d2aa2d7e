using System.Linq;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The periodic VAT settlement's check before it is saved (005), as its card engine's ExecuteCheckEntity runs it.</summary>
    public class ContabilitaTests
    {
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
            return liquidazione;
        }

        [Fact]
        public void A_vat_credit_cannot_be_refunded_and_offset_beyond_its_balance()
        {
            Assert.Contains("superiore al saldo", BusinessEngines.Check(Liquidazione(-300m, 200m, 150m)).Single().Text);
            Assert.True(BusinessEngines.Check(Liquidazione(-300m, 200m, 100m)).IsEmpty);
        }

        [Fact(Skip = "Written before the library built; fails under Mono on its setup (see README), not yet settled")]
        public void Each_vat_variation_row_needs_its_code()
        {
            var liquidazione = Liquidazione(500m, 0m, 0m);
            liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = "V01" });
            liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = " " });

            MessageItem message = BusinessEngines.Check(liquidazione).Single();

            Assert.Equal("VariazioniIvaRighe", message.Property);
            Assert.Contains("Codice di variazione", message.Text);
        }
    }
}
