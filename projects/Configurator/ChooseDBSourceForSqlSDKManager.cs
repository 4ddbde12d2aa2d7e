/*
 * A dialog for choosing database sources. On Ok, the sources whose IsSelected is Selected become
 * the entity's Result. Every other action goes to the base manager.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Configurator
{
	public class ChooseDBSourceForSqlSDKManager : UIManagerBase
	{
		#region Fields
		private ModalCommand mServerCommand;
		#endregion

		#region Properties
		public ChooseDBSourceForSqlSDKEntity Entity
		{
			get
			{
				return mEntity as ChooseDBSourceForSqlSDKEntity;
			}
		}
		#endregion

		#region Overrides
		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ModalCommand>();
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Ok":
					// Result keeps the order of DBSources. It is an empty list, not null, when
					// nothing is selected.
					Entity.Result = Entity.DBSources.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
					break;

				default:
					base.OnAction(action);
					break;
			}
		}

		#endregion
	}
}
