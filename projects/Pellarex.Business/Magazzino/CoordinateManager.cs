/*
 * Exposes the loaded data as CoordinateEntity through a direct cast and creates a CardCommand at
 * initialisation; data loading only runs the base behaviour.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class CoordinateManager : UIManagerBase
	{
		public CoordinateEntity Entity { get { return (CoordinateEntity)mEntity; } }
		protected CardCommand mServerCommand;

		public CoordinateManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}
	}
}
