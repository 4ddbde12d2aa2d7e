/*
 * Backs the price-list category card: OnInit creates the card command, and Entity exposes the
 * loaded data as a CategorieListiniEntity, or null otherwise.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
namespace Pellarex.Listini
{
    public class CategorieListiniManager : UIManagerBase
    {
        protected CardCommand mCommand;
        public CategorieListiniManager()
        {

        }
        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();
        }
        public CategorieListiniEntity Entity
        {
            get
            {
                return mEntity as CategorieListiniEntity;
            }
        }
    }
}
