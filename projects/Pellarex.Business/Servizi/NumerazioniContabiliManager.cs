/*
 * Card screen for an accounting numbering record. Init points the CodEsercizio picker at the
 * Esercizi view. Every action afterwards recomputes the read-only state of CodEsercizio and
 * Sezionale from whether that action was Modify.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioniContabiliManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public NumerazioniContabiliManager() { }

        #endregion

        #region Properties
        public NumerazioniContabiliEntity Entity
        {
            // Direct cast, so an entity of another type throws instead of returning null.
            get { return (NumerazioniContabiliEntity)mEntity; }
        }

        public CodeControlDescriptor CodEsercizio
        {
            get;
            protected set;
        }

        public ControlDescriptor Sezionale
        {
            get;
            protected set;
        }

        #endregion        

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();

            this.CodEsercizio.ViewName = "Esercizi";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Runs on every action. Exercise and ledger section lock only on Modify, and any other
        /// action makes both editable again.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            // Example: Modify makes both read-only, and any following action other than Modify
            // makes both editable again.
            this.CodEsercizio.IsReadOnly = action == "Modify";
            this.Sezionale.IsReadOnly = action == "Modify";
        }

        #endregion
    }
}
