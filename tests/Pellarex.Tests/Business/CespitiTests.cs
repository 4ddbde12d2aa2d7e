using Pellarex.Cespiti;
using Pellarex.Contabilita;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The depreciation arithmetic (007) the fixed-asset engines (041, 204) use for quotas and useful life, and the asset data a
    /// journal row takes from its asset.</summary>
    public class CespitiTests
    {
        [Fact]
        public void A_quota_gives_its_rate_and_days_of_useful_life_on_the_current_cost()
        {
            Assert.Equal(12.35m, UtilityCespiti.CalcolaPercentuale(1234.50m, 10000m));
            Assert.Equal((short)365, UtilityCespiti.CalcolaGiorniVitaUtile(2000m, 10000m, (short)1825));
            Assert.Equal(200m, UtilityCespiti.CalcolaQuotaPersa(800m, 1000m));
            Assert.Equal(10500m, UtilityCespiti.CalcolaCostoStoricoCorrenteFiscale(2000m, 500m, 10000m, 1000m));
        }

        [Fact]
        public void A_zero_cost_gives_no_rate_no_days_and_a_higher_fiscal_quota_loses_nothing()
        {
            Assert.Equal(0m, UtilityCespiti.CalcolaPercentuale(1234.50m, 0m));
            Assert.Equal((short)0, UtilityCespiti.CalcolaGiorniVitaUtile(2000m, 0m, (short)1825));
            Assert.Equal(0m, UtilityCespiti.CalcolaQuotaPersa(1200m, 1000m));
        }

        // An asset with statutory depreciation enabled and no ordinary maintenance: the row keeps the first and not the second.
        [Fact]
        public void A_journal_row_takes_the_statutory_depreciation_flag_of_its_asset()
        {
            var riga = new PrimaNotaRigaContabileDef();

            riga.SetDatiCespite(new CespitiInAmmortamento { IsValid = true, CodCespite = "C001", AbilitaAmmortamentoCivilistico = true, ManutenzioneOrdinaria = false }, 1000m);

            Assert.True(riga.DatiCespiti.AbilitaAmmCivilistico);
            Assert.False(riga.DatiCespiti.ManutenzioneOrdinaria);
        }
    }
}
