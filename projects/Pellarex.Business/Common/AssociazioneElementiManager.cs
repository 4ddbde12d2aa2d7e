/*
 * Lets the user pick rows in a modal selection list and returns the choice through the entity's
 * Result. OnInit creates the modal command. OnAction then fills Result from the rows on "Ok" and
 * sets it to null on "Cancel", so a caller can tell a cancel from an empty selection.
 */
namespace Pellarex.Common
{
	using System.Linq;
	using Pellarex.Magazzino;

	using Pellarex.EstroAF;
	using Pellarex.Enum;

    public class AssociazioneElementiManager : UIManagerBase
    {
        #region DataProperties

        protected ModalCommand mServerCommand;

        #endregion

        #region Properties
        public AssociazioneElementiEntity Entity
        {
            get
            {
                return (AssociazioneElementiEntity)mEntity;
            }
        }

        #endregion

        #region Constructors
        public AssociazioneElementiManager()
        {
        }

        #endregion

        #region Public Methods
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ModalCommand>();

        }
        #endregion

        #region Private Methods

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // Only rows whose IsSelected equals Selected are kept. If nothing is ticked,
                    // Result is an empty list, not null.
                    this.Entity.Result = this.Entity.RigheAssociazioneElementi.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
                    break;
                case "Cancel":
                    // Null marks the cancel. Any action other than these two leaves Result as it
                    // was.
                    this.Entity.Result = null;
                    break;
            }
        }
        #endregion
    }
}
