/*
 * A manager for the package description dialog. Its overrides only call the base, so its own work
 * is the typed Entity and the ModalCommand created at init.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
	public class PackageDescriptionManager : UIManagerBase
	{
		#region Fields
		private ModalCommand mServerCommand;
		#endregion

		#region Properties

		public PackageDescriptionEntity Entity
		{
			get
			{
				// The as cast gives null instead of throwing when the entity is of another type.
				return mEntity as PackageDescriptionEntity;
			}
		}

		#endregion

		#region Overrides
		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ModalCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
		}

		protected override bool OnAllowAction(string action)
		{
			return base.OnAllowAction(action);
		}
		#endregion
	}
}
