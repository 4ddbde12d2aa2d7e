/*
 * Card screen for an OrdiniLavorazione numbering record. Init bounds the Anno control.
 * OnAfterAction routes Insert, Modify and Duplicate to AbilitaControlli, which opens CodClasse and
 * Anno for new or copied records and freezes them on Modify. Whatever the action, Numerazione is
 * then locked whenever ClasseOrdineUtilizzata is set.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioneOrdiniLavorazioneManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        #endregion

        #region Properties
        public NumerazioneOrdiniLavorazioneEntity Entity
        {
            get { return (NumerazioneOrdiniLavorazioneEntity)mEntity; }
        }

        public NumerazioneOrdiniLavorazioneManager() { }

        public NumericControlDescriptor Anno
        {
            get;
            protected set;
        }

        public ControlDescriptor Numerazione
        {
            get;
            protected set;
        }


        public ControlDescriptor CodClasse
        {
            get;
            protected set;
        }
        #endregion

        #region Methods

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();

            // The Anno control accepts only 1900 to 2100.
            Anno.MaxValue = 2100;
            // Set once at init; nothing in this class changes these bounds afterwards.
            Anno.MinValue = 1900;
        }

        

        protected override void OnAfterAction(string action)
        {
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
            {
                this.AbilitaControlli(action);
            }
        }

        /// <summary>
        /// Example: Modify on a record with ClasseOrdineUtilizzata true locks CodClasse, Anno and
        /// Numerazione. Insert with the same flag opens CodClasse and Anno but still locks
        /// Numerazione.
        /// </summary>
        private void AbilitaControlli(string action)
        {
            // Duplicate unlocks class and year just as Insert does.
            if (action == "Insert" || action == "Duplicate")
            {
                CodClasse.IsReadOnly = false;
                Anno.IsReadOnly = false;
            }
            else
            {
                CodClasse.IsReadOnly = true;
                Anno.IsReadOnly = true;
            }

            // Numerazione is only ever locked here, never reopened, once ClasseOrdineUtilizzata is
            // set.
            if (this.Entity.ClasseOrdineUtilizzata)
            {
                Numerazione.IsReadOnly = true;
            }

        }
        #endregion
    }
}
