using System.Linq;
using Pellarex.Vendite;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The check of the wizard that turns orders and quotes into invoices (059) at its settings step.</summary>
    public class VenditeTests
    {
        [Fact]
        public void The_invoicing_wizard_needs_the_document_generation_chosen_at_its_settings_step()
        {
            var generazione = new GenerazioneOrdiniFatturazionePreventiviEntity { CurrentState = "Impostazioni" };
            Assert.Contains("nessuna operazione", BusinessEngines.Check(generazione).Single().Text);

            generazione.GeneraDocumento = true;
            Assert.True(BusinessEngines.Check(generazione).IsEmpty);
        }
    }
}
