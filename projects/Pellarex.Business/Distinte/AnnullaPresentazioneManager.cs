/*
 * After a Yes, sends the entity to the server's "AnnullaPresentazione" action and stores the
 * returned result on it. OnAction uses the command that OnInit creates, so OnInit must run first.
 */
using System.Xml.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Contabilita;

namespace Pellarex.Distinte
{
	public class AnnullaPresentazioneManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;

		public AnnullaPresentazioneEntity Entity { get { return this.mEntity as AnnullaPresentazioneEntity; } }

		public override void OnInit()
		{
			// The command is kept for the lifetime of the manager and reused by every later
			// confirmed Ok.
			this.mServerCommand = base.CreateCommand<ModalCommand>();
		}

		protected override void OnAction(string action)
		{
			if(action == "Ok")
			{
				// Posting is cancelled only after a Yes. On No, Result is left unchanged and the
				// base handler still runs.
				if(base.ClientCommand.ShowUserMessage(new TextItem("Si desidera cancellare la prima nota di presentazione? \r\n Lo stato degli effetti in distinta ritornerà 'Da emettere'."),UserMessageButton.YesNo) == UserMessageResult.Yes)
				{
					ResultEntity re = this.mServerCommand.ExecuteAction("AnnullaPresentazione",this.Entity);

					// Result is set before base.OnAction runs.
					this.Entity.Result = re;

				}
			}
			base.OnAction(action);
		}




	}

}
