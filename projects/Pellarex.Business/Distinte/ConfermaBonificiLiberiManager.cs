/*
 * Backs a modal confirmation form whose Ok action stores the entity itself as its own Result and
 * whose Cancel action stores null, before the base action handling runs.
 */
using System.Xml.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Contabilita;

namespace Pellarex.Distinte
{
	public class ConfermaBonificiLiberiManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public ConfermaBonificiLiberiEntity Entity { get { return this.mEntity as ConfermaBonificiLiberiEntity; } }

		public override void OnInit()
		{
			this.mServerCommand = base.CreateCommand<ModalCommand>();
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
			case "Ok":
				this.Entity.Result = Entity;
				break;
			case "Cancel":
				this.Entity.Result = null;
				break;
			}
			base.OnAction(action);
		}

	}

}
