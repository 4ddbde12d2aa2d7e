using System.Linq;
using Pellarex.Common;
using Pellarex.Vendite;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The check of the wizard that turns orders and quotes into invoices (059) at its settings step, and a packing list's numbering (059).</summary>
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

        [Fact]
        public void A_packing_list_read_again_keeps_its_number_and_only_a_new_one_takes_the_next()
        {
            var packingList = new PackingListEntity { NumeroDocumento = "PL/5" };
            var prossimo = new NumerazioneDocumento(true) { NumeroCompleto = "PL/8" };

            // PackingListEngine passes false when it reads a saved packing list, true when it numbers a new one.
            packingList.SetNumerazioneDocumento(prossimo, false);
            Assert.Equal("PL/5", packingList.NumeroDocumento);
            Assert.Same(prossimo, packingList.NumerazioneDocumentoEDI);

            packingList.SetNumerazioneDocumento(prossimo, true);
            Assert.Equal("PL/8", packingList.NumeroDocumento);
        }
    }
}
