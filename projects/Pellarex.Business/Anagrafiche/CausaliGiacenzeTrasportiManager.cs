/*
 * Minimal card manager for CausaliGiacenzeTrasportiEntity: OnInit runs the base initialization and
 * then creates the CardCommand kept in mServerCommand.
 */
using Pellarex.Enum;
using System.Web;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	public class CausaliGiacenzeTrasportiManager : UIManagerBase
	{
		private CardCommand mServerCommand;

		public CausaliGiacenzeTrasportiManager()
		{
		}
		public CausaliGiacenzeTrasportiEntity Entity {
			get{ return this.mEntity as CausaliGiacenzeTrasportiEntity; }
		}

		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<CardCommand>();
		}
	}
}
