/*
 * Creates a CardCommand at initialisation and exposes the loaded data as CategorieServiziEntity,
 * or null when it is another type.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class CategorieServiziManager : UIManagerBase
	{
		protected CardCommand mCommand;
		public CategorieServiziManager()
		{
		}

		public override void OnInit()
		{
			mCommand = CreateCommand<CardCommand>();
		}

		public CategorieServiziEntity Entity
		{
			get { return mEntity as CategorieServiziEntity; }
		}
	}

}
