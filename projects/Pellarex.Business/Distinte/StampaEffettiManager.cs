/*
 * Handles the filter form of the effects print: it sets up the bank, payment-type and customer
 * lookups, and copies the description picked in each browser into the matching entity field.
 * Payment types are limited to those marked as effects.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Windows.Forms;

namespace Pellarex.Distinte
{
    public class StampaEffettiManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public StampaEffettiEntity Entity => mEntity as StampaEffettiEntity;

        public StampaEffettiManager()
        {

        }

        public CodeControlDescriptor BancheDitta { get; protected set; }

        public CodeControlDescriptor TipologiaPagamento { get; protected set; }

        public CodeControlDescriptor Cliente { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            BancheDitta.ViewName = "BancheDitta";
            TipologiaPagamento.ViewName = "TipologiePagamento";
            TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;
            Cliente.ViewName = "AnagraficaClienti";
            Cliente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        void TipologiaPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("SoloEffetti", "Effetto", null, DataType.Boolean, Operator.Equal, true));
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(StampaEffettiEntity.IdAnagrafica):

                    // A cleared customer code (0) leaves RagioneSociale unchanged, and the same
                    // holds for banks.
                    if (Entity.IdAnagrafica == 0)
                        return;

                    // The name is taken from the customer lookup's last browser result, so it
                    // assumes the code was chosen through that browser.
                    Entity.RagioneSociale = Cliente.LastBrowserResult.Description;
                    return;

                case nameof(StampaEffettiEntity.BancheDitta):

                    if (Entity.BancheDitta == 0)
                        return;

                    Entity.DescrizioneBanca = BancheDitta.LastBrowserResult.Description;

                    return;

                case nameof(StampaEffettiEntity.TipologiePagamento):

                    // Only a non-zero payment type updates its description; setting it back to 0
                    // keeps the previous text.
                    if (Entity.TipologiePagamento != 0)
                        Entity.DescrizioneTipologiaPagamento = TipologiaPagamento.LastBrowserResult.Description;

                    return;
            }
        }
    }
}
