/*
 * Binds a CategorieLifoEntity card to the UI and, after the base initialisation, creates the
 * CardCommand used for server calls.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino {
    public class CategorieLifoManager : UIManagerBase {

        public CategorieLifoManager() {

        }
        public CategorieLifoEntity Entity {
            get { return (CategorieLifoEntity)mEntity; }
        }
        public override void OnInit() {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
        }

        protected CardCommand mServerCommand;
    }
}
