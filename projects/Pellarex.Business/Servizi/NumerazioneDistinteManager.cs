/*
 * Card screen for a Distinte numbering record that locks its key fields according to the last edit
 * action. OnDataLoaded only points the Esercizio picker at its browse view. OnAfterAction passes
 * Insert, Duplicate or Modify to AbilitaControlli, which opens Esercizio, ClasseNumerazione and
 * Prefisso for new or copied records and freezes them on Modify. Locks set here stay in place
 * across later actions outside those three.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioneDistinteManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public NumerazioneDistinteManager() { }

        #endregion

        #region Properties
        public NumerazioneDistinteEntity Entity
        {
            // Direct cast, so an entity of another type throws InvalidCastException instead of
            // returning null.
            get { return (NumerazioneDistinteEntity)mEntity; }
        }

        /// <summary>
        /// Picker whose browse view is set to Esercizi on each load.
        /// </summary>
        public CodeControlDescriptor Esercizio
        {
            get;
            protected set;
        }

        public ControlDescriptor ClasseNumerazione
        {
            get;
            protected set;
        }

        public ControlDescriptor Prefisso
        {
            get;
            protected set;
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The Esercizio browse view is set again on every load.
            Esercizio.ViewName = "Esercizi";
        }

        protected override void OnAfterAction(string action)
        {
            // Only Insert, Duplicate and Modify change locks; other actions leave them as they are.
            if (action == "Insert" || action == "Duplicate" || action == "Modify")
            {
                this.AbilitaControlli(action);
            }
        }

        private void AbilitaControlli(string action)
        {
            // Duplicate is handled like a new record, so all three fields open, Prefisso included,
            // whatever NumerazioneDistintaUtilizzata holds on the copied record.
            if (action == "Insert" || action == "Duplicate")
            {
                Esercizio.IsReadOnly = false;
                ClasseNumerazione.IsReadOnly = false;
                Prefisso.IsReadOnly = false;
            }
            else
            {
                Esercizio.IsReadOnly = true; ;
                ClasseNumerazione.IsReadOnly = true; ;
                // On Modify, the key fields are frozen, and Prefisso stays editable only while
                // NumerazioneDistintaUtilizzata is false.
                Prefisso.IsReadOnly = this.Entity.NumerazioneDistintaUtilizzata;
            }

        }

        #endregion
    }
}
