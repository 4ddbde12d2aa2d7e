/*
 * Card screen for an asset movement numbering record that freezes its class and fiscal year while
 * a record is being modified. The Esercizio picker's browse view is set once at init.
 * OnAfterAction recomputes both locks whenever Insert, Modify or Duplicate runs and leaves them
 * untouched for any other action.
 */
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class NumerazioneMovimentiCespitiManager : UIManagerBase
    {
        #region Member Variables

        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public NumerazioneMovimentiCespitiManager() { }

        #endregion
        #region Properties
        public NumerazioneMovimentiCespitiEntity Entity
        {
            // Direct cast: an entity of another type throws instead of yielding null.
            get { return (NumerazioneMovimentiCespitiEntity)mEntity; }
        }

        public CodeControlDescriptor Esercizio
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
            Esercizio.ViewName = "Esercizi";
        }

        protected override void OnAfterAction(string action)
        {
            // Any other action keeps whatever lock the last of these three set.
            if (action == "Insert" || action == "Modify" || action == "Duplicate")
            {
                // Class and year lock only on Modify. Insert and Duplicate leave them editable, so
                // a copy can target another class or year.
                this.CodClasse.IsReadOnly = action == "Modify";
                this.Esercizio.IsReadOnly = action == "Modify";
            }
        }

        #endregion
    }
}
