/*
 * Handles the filter form of a report on effects: it sets up the bank, customer and payment-type
 * lookups, and copies each description picked in a browser into the entity. It toggles the
 * valuation date and the controls between read-only and editable. It also disables some options of
 * ControlliConsideraEffetti, depending on the chosen effect list.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Windows.Forms;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    public class SituazioneEffettiManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public SituazioneEffettiEntity Entity => mEntity as SituazioneEffettiEntity;

        public SituazioneEffettiManager()
        {

        }

        public CodeControlDescriptor BancheDitta { get; protected set; }

        public ControlDescriptor DataValutazione { get; protected set; }

        public CodeControlDescriptor Cliente { get; protected set; }

        public CodeControlDescriptor TipologiaPagamento { get; protected set; }

        public ControlDescriptor Controlli { get; protected set; }

        public RadiolistControlDescriptor ControlliConsideraEffetti { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            BancheDitta.ViewName = "BancheDitta";
            Cliente.ViewName = "AnagraficaClienti";
            TipologiaPagamento.ViewName = "TipologiePagamento";
            TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;
            Cliente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        void TipologiaPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits payment types to those marked as effects.
            arg.Filters.Add(new DataParameter("SoloEffetti", "Effetto", null, DataType.Boolean, Operator.Equal, true));
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Every option starts enabled on load, whatever ListaEffetti holds, until that
            // property changes.
            AbilitaControlli(true);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(SituazioneEffettiEntity.IdAnagrafica):

                    // A code of 0 means the field was cleared, and then the old RagioneSociale is
                    // left as it is.
                    if (Entity.IdAnagrafica == 0)
                        return;

                    // The description comes from the last browser result of the lookup, so it
                    // matches only when the code was picked through that browser.
                    Entity.RagioneSociale = Cliente.LastBrowserResult.Description;
                    return;

                case nameof(SituazioneEffettiEntity.BancheDitta):

                    if (Entity.BancheDitta == 0)
                        return;

                    Entity.DescrizioneBanca = BancheDitta.LastBrowserResult.Description;
                    return;

                case nameof(SituazioneEffettiEntity.ValutaRischio):

                    // With risk valuation on, the valuation date follows DataFine and stays
                    // editable; with it off, the date is set to the null date and locked.
                    DataValutazione.IsReadOnly = !Entity.ValutaRischio;

                    if (Entity.ValutaRischio)
                        Entity.DataValutazione = Entity.DataFine;
                    else
                        Entity.DataValutazione = DBHelper.NullDateValue;

                    return;

                case nameof(SituazioneEffettiEntity.TipoStampa):

                    // A summary print locks the controls, and only a detailed print turns on the
                    // per-due-date totals.
                    Controlli.IsReadOnly = Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica;
                    Entity.StampaTotaliScadenza = Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata;

                    return;

                case nameof(SituazioneEffettiEntity.ListaEffetti):
                    // Options stay enabled only when ListaEffetti is -1 or Tutti; any other value
                    // disables the Cessione and both Sbf options.
                    AbilitaControlli((int)Entity.ListaEffetti == -1 || Entity.ListaEffetti == ListaStatoEffetti.Tutti);
                    return;

                case nameof(SituazioneEffettiEntity.DataFine):
                    
                    // Keeps the valuation date in step with the end date while risk valuation is
                    // on.
                    if (Entity.ValutaRischio)
                        Entity.DataValutazione = Entity.DataFine;

                    return;

                case nameof(SituazioneEffettiEntity.TipologiePagamento):

                    // As with customers and banks, the description is copied only for a non-zero
                    // code, taken from the lookup's last browser result.
                    if (Entity.TipologiePagamento != 0)
                        Entity.DescrizioneTipologiaPagamento = TipologiaPagamento.LastBrowserResult.Description;

                    return;
            }
        }

        /// <summary>
        /// Starts from an empty read-only list, so passing true leaves every option selectable.
        /// </summary>
        void AbilitaControlli(bool abilita)
        {
            ControlliConsideraEffetti.ReadonlyValues.Clear();

            if (!abilita)
            {
                ControlliConsideraEffetti.ReadonlyValues.Add((int)TipoDistinta.Cessione);
                ControlliConsideraEffetti.ReadonlyValues.Add((int)TipoDistinta.SbfPerCasse);
                ControlliConsideraEffetti.ReadonlyValues.Add((int)TipoDistinta.SbfTramiteBanca);
            }
            else
            {
                ControlliConsideraEffetti.ReadonlyValues.Remove((int)TipoDistinta.Cessione);
                ControlliConsideraEffetti.ReadonlyValues.Remove((int)TipoDistinta.SbfPerCasse);
                ControlliConsideraEffetti.ReadonlyValues.Remove((int)TipoDistinta.SbfTramiteBanca);
            }
        }
    }
}
