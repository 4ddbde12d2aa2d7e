/*
 * Minimal card manager: OnInit creates its card command, and Entity exposes mEntity through an as
 * cast that yields null for any other entity type.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	public class CausaliTrasportoManager: UIManagerBase
	{
		protected CardCommand mCommand;

		public CausaliTrasportoManager() : base()
		{
		}

		public override void OnInit()
		{
			mCommand = CreateCommand<CardCommand>();
		}

		/// <summary>
		/// Entità UIManager
		/// </summary>
		public CausaliTrasportoEntity Entity
		{
			get => mEntity as CausaliTrasportoEntity;
		}
	}
}
