/*
 * Edit card for CBI causal records, where three flags, EscludiDaLettura, Effetto and
 * ContropartitaAnagrafica, decide which other inputs can be edited. OnInit creates the card
 * command and sets views, mask and browser filters on the code pickers. Load and each flag change
 * go through GestioneCampi, which recomputes read-only states from the flags and rebuilds the
 * checklist's locked values. The flag handlers then empty the fields that the new flag value has
 * just locked.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CausaliCBIManager : UIManagerBase
    {

        #region Protected members

        protected CardCommand mServerCommand;

        #endregion

        #region Public
        #region Properties

        public CausaliCBIEntity Entity => (CausaliCBIEntity)this.mEntity;
        public ControlDescriptor TipoEffetto { get; protected set; }
        public ChecklistControlDescriptor CheckFlag { get; protected set; }
        public CodeControlDescriptor CodCausale { get; protected set; }
        public CodeControlDescriptor ContoContropartita { get; protected set; }
        public CodeControlDescriptor TipologiaPagamento { get; protected set; }
        public TextControlDescriptor Commento { get; protected set; }

        #endregion
        #region Construction

        public CausaliCBIManager()
        {

        }

        #endregion

        #region Override

        /// <summary>
        /// Causal codes are browsed from "CausaliContabili" filtered to TipoRegIva 0, and counter
        /// accounts from "PianoDeiContiSoloSottoconti" filtered to GeneraScadenze false, using the
        /// user's account mask.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();

            this.CodCausale.ViewName = "CausaliContabili";
            this.CodCausale.BrowserFilter = this.CodCausale_BrowserFilter;

            this.ContoContropartita.BrowserFilter = this.ContoContropartita_BrowserFilter;
            this.ContoContropartita.ViewName = "PianoDeiContiSoloSottoconti";
            this.ContoContropartita.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            this.ContoContropartita.BrowserStart = UIUtility.BrowserStartPDC;
            this.TipologiaPagamento.ViewName = "TipologiePagamento";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.GestioneCampi();
        }
        /// <summary>
        /// Only these three properties are handled, each by its own method, and the first match
        /// returns; any other property change leaves field states untouched.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            var property = e.Property;

            if (property == nameof(this.Entity.EscludiDaLettura))
            {
                this.OnDataChanged_EscludiDaLettura();
                return;
            }
            if (property == nameof(this.Entity.Effetto))
            {
                this.OnDataChanged_Effetto();
                return;
            }
            if (property == nameof(this.Entity.ContropartitaAnagrafica))
            {
                this.OnDataChanged_ContropartitaAnagrafica();
                return;
            }

        }

        #endregion
        #endregion

        #region Private members

        #region Member-functions

        /// <summary>
        /// GestioneCampi runs first so that editability follows the new value. Then the field that
        /// just became read-only is emptied: turning ContropartitaAnagrafica on clears the counter
        /// account, and turning it off resets the payment type id to 0.
        /// </summary>
        private void OnDataChanged_ContropartitaAnagrafica()
        {
            this.GestioneCampi();
            if (this.Entity.ContropartitaAnagrafica)
            {
                this.Entity.CodContoContropartita = string.Empty;
            }
            else
            {
                this.Entity.IdTipologiaPagamento = 0;
            }
        }

        /// <summary>
        /// Turning Effetto on locks the counter-account group, so its flag, account, comment and
        /// payment type are reset. Turning it off resets TipoEffetto to None, which GestioneCampi
        /// has just made read-only.
        /// </summary>
        private void OnDataChanged_Effetto()
        {
            this.GestioneCampi();
            if (this.Entity.Effetto)
            {
                this.Entity.ContropartitaAnagrafica = false;
                this.Entity.CodContoContropartita = string.Empty;
                this.Entity.Commento = string.Empty;
                this.Entity.IdTipologiaPagamento = 0;
                return;
            }
            this.Entity.TipoEffetto = Enum.TipoCausaleCBIEffetto.None;
        }

        /// <summary>
        /// Turning exclusion on empties every other input and both flags; turning it off clears
        /// nothing and only unlocks fields.
        /// </summary>
        private void OnDataChanged_EscludiDaLettura()
        {
            this.GestioneCampi();
            if (this.Entity.EscludiDaLettura)
            {
                this.Entity.CodCausale = string.Empty;
                this.Entity.CodContoContropartita = string.Empty;
                this.Entity.IdTipologiaPagamento = 0;
                this.Entity.Commento = string.Empty;
                this.Entity.ContropartitaAnagrafica = false;
                this.Entity.Effetto = false;
                this.Entity.TipoEffetto = Enum.TipoCausaleCBIEffetto.None;
            }
        }

        /// <summary>
        /// ContoContropartita is editable only with all three flags false. TipologiaPagamento is
        /// editable only with ContropartitaAnagrafica true and the other two false. Commento is
        /// editable unless EscludiDaLettura or Effetto is set, CodCausale unless EscludiDaLettura
        /// is set, and TipoEffetto only with Effetto true and EscludiDaLettura false.
        /// </summary>
        private void GestioneCampi()
        {
            this.ContoContropartita.IsReadOnly =
                this.Entity.EscludiDaLettura || this.Entity.Effetto || this.Entity.ContropartitaAnagrafica;
            this.TipologiaPagamento.IsReadOnly = this.Entity.EscludiDaLettura || this.Entity.Effetto || !this.Entity.ContropartitaAnagrafica;
            this.Commento.IsReadOnly = this.Entity.EscludiDaLettura || this.Entity.Effetto;
            this.CodCausale.IsReadOnly = this.Entity.EscludiDaLettura;
            this.TipoEffetto.IsReadOnly = this.Entity.EscludiDaLettura || !this.Entity.Effetto;

            // The list is rebuilt from empty on each call, so locks from a previous flag state do
            // not carry over. With exclusion on, both flags are locked; otherwise Effetto and
            // ContropartitaAnagrafica lock each other. For example, Effetto true and
            // ContropartitaAnagrafica false leave just "ContropartitaAnagrafica". EscludiDaLettura
            // is never added.
            this.CheckFlag.ReadonlyValues.Clear();
            if (this.Entity.EscludiDaLettura)
            {
                this.CheckFlag.ReadonlyValues.Add("ContropartitaAnagrafica");
                this.CheckFlag.ReadonlyValues.Add("Effetto");
            }
            else
            {

                this.CheckFlag.ReadonlyValues.Remove("Effetto");
                if (this.Entity.Effetto)
                {
                    this.CheckFlag.ReadonlyValues.Add("ContropartitaAnagrafica");
                }
                else
                {
                    this.CheckFlag.ReadonlyValues.Remove("ContropartitaAnagrafica");
                }

                if (this.Entity.ContropartitaAnagrafica)
                {
                    this.CheckFlag.ReadonlyValues.Add("Effetto");
                }
                else
                {
                    this.CheckFlag.ReadonlyValues.Remove("Effetto");
                }
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Offers only accounts whose GeneraScadenze value in STDPianoDeiConti equals false.
        /// </summary>
        private void ContoContropartita_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
            "GeneraScadenze",
            "GeneraScadenze",
            "STDPianoDeiConti",
            DataType.Boolean,
            Operator.Equal,
            false));
        }

        /// <summary>
        /// Offers only causals whose TipoRegIva in COGViewCausaliContabili equals 0.
        /// </summary>
        private void CodCausale_BrowserFilter(
                BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "TipoRegIva",
                "TipoRegIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                0));
        }
        #endregion
        #endregion

    }
}
