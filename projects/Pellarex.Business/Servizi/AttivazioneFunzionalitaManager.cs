/*
 * A screen manager that creates an action-view server command during initialization and adds
 * nothing of its own when data loads; Entity returns the base entity cast with as, so a wrong type
 * gives null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class AttivazioneFunzionalitaManager : UIManagerBase
	{
		protected ActionViewCommand mServerCommand;

		public AttivazioneFunzionalitaManager() : base()
		{
		}

		public AttivazioneFunzionalitaEntity Entity { get { return mEntity as AttivazioneFunzionalitaEntity; } }		


		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<ActionViewCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
	}
}
