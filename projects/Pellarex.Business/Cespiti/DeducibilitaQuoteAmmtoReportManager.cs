/*
 * Extends the shared base manager in two ways. The NonDeducibili control is editable only while
 * Entity.Dettagliata is true. The asset browser also gets an acquisition-type filter on top of the
 * base hook.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class DeducibilitaQuoteAmmtoReportManager : ConfrontoValoriCivilisticiFiscaliReportManager
    {
        public DeducibilitaQuoteAmmtoReportEntity Entity { get => (DeducibilitaQuoteAmmtoReportEntity)mEntity; }

        public DeducibilitaQuoteAmmtoReportManager()
        {
        }

        public ControlDescriptor NonDeducibili { get; protected set; }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
           // This override replaces the base handler and does not call it, so the Classe case
           // repeats the base logic here.
           switch (e.Property)
            {
                case nameof(Entity.Dettagliata):
                    if (Entity.Dettagliata)
                    {
                        NonDeducibili.IsReadOnly = false; 
                    }
                    else
                    {
                        // Turning Dettagliata off also resets SoloCespitiNonDeducibili, so a
                        // locked control cannot keep a true value.
                        NonDeducibili.IsReadOnly = true;
                        Entity.SoloCespitiNonDeducibili = false;
                    }
                    break;
                case nameof(Entity.Classe):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    Entity.SottoClasse = string.Empty;
                    break;
                default:
                    break;
            }
        }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void Cespite_BrowserFilter(BrowserFilterArg arg)
        {
            base.Cespite_BrowserFilter(arg);

            // Only assets whose TipoAcquisizione equals TipoAmmortamentoFiscaleFinanziario.Bene
            // are listed; the enum is passed as an Int parameter.
            arg.Filters.Add(new DataParameter("TipoAcquisizione", "TipoAcquisizione", null, DataType.Int, Operator.Equal, TipoAmmortamentoFiscaleFinanziario.Bene));
          }


    }
}
