/*
 * Backs a modal details form whose behaviour comes mostly from the base manager. OnInit calls the
 * base and creates a server command, while OnAction and OnDataLoaded add nothing beyond their base
 * calls.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	public class DettagliPraticaSignBookManager : UIManagerBase
	{
		#region Fields

		private ModalCommand mServerCommand;

		#endregion
		#region Properties

		public DettagliPraticaSignBookEntity Entity { get { return (DettagliPraticaSignBookEntity)mEntity; } }

		#endregion
		#region DettagliPraticaSignBookManager
		public DettagliPraticaSignBookManager()
		{

		}
		#endregion
		#region OnInit
		public override void OnInit()
		{
			base.OnInit();

			this.mServerCommand = this.CreateCommand<ModalCommand>();
		}
		#endregion
		#region OnAction
		protected override void OnAction(string action)
		{
			ResultEntity lResult = new ResultEntity();
			base.OnAction(action);
		}
		#endregion
		#region OnDataLoaded
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
		#endregion
	}
}
