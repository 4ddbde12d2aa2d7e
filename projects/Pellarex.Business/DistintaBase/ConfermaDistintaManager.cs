/*
 * Drives a confirmation dialog: the "Ok" action stores the entity as its own Result so the caller
 * gets it back, while "Close" leaves Result as it was.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.DistintaBase
{
	public class ConfermaDistintaManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;
		public ConfermaDistintaEntity Entity => (ConfermaDistintaEntity)mEntity;

		public ConfermaDistintaManager() { }

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Ok":
					Entity.Result = Entity;
					break;
				case "Close":
					break;
			}
		}
	}
}
