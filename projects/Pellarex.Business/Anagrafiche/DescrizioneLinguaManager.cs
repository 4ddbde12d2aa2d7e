/*
 * A modal dialog manager for a language-description entity that, on Ok, stores the entity itself
 * as its Result; no other action sets Result here.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Dialog that edits language descriptions.
	/// </summary>
	public class DescrizioneLinguaManager : UIManagerBase
	{
		#region mServerCommand Declaration

		protected ModalCommand mServerCommand;

		#endregion

		#region Entity

		public DescrizioneLinguaEntity Entity
		{
			get { return (DescrizioneLinguaEntity)mEntity; }
		}

		#endregion

		#region Construtor

		public DescrizioneLinguaManager()
		{
		}

		#endregion

		#region OnInit

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}
		#endregion

		protected override void OnAction(string action)
		{
			base.OnAction(action);

			// Result refers to the same entity instance, so the caller reads the edited fields
			// directly rather than a copy.
			if (action == UIActions.Command.Ok)
				Entity.Result = Entity;
		}
	}
}
