/*
 * Drives the parameter form of the requirements-analysis report. OnInit creates a ReportCommand
 * and binds the Articolo lookup to the AnagraficaArticoli view. On load, the exclusion option is
 * locked when it arrives already set, and the two preview actions are withheld from the form.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    public class AnalisiFabbisogniReportManager : UIManagerBase
    {
        #region Membri Privati
        protected ReportCommand mServerCommand;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Entità della form
        /// </summary>
        public AnalisiFabbisogniReportEntity Entity
        {
            // A direct cast, so an entity of another type throws InvalidCastException instead of
            // yielding null.
            get { return (AnalisiFabbisogniReportEntity)this.mEntity; }
        }
        #endregion

        #region Controlli

        public CodeControlDescriptor Articolo
        {
            get;
            protected set;
        }

        public ControlDescriptor EscludiFabbisogniAZero
        {
            get;
            protected set;
        }
        #endregion

        #region Inizialization

        /// <summary>
        /// Inizalizzazione della form
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Articolo.ViewName = "AnagraficaArticoli";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The control is read-only exactly when the loaded entity has the flag true. If it
            // loads as false, the user can still switch it on.
            EscludiFabbisogniAZero.IsReadOnly = Entity.EscludiFabbisogniAZero;
        }

        /// <summary>
        /// Permette di inibire le azioni contestuali della maschera
        /// </summary>
        /// <param name="action">azione da controllare</param>
        protected override bool OnAllowAction(string action)
        {
            // Both preview actions are refused here; every other action is decided by the base
            // class.
            if (action == "Preview" || action == "PreviewNew")
                return false;
            return base.OnAllowAction(action);
        }
        #endregion
    }
}
