/*
 * Backs a modal whose "Ok" action returns the modal's own DocumentMorphingSaveStateEntity as its
 * Result. The caller therefore reads the values edited in the window directly from that same
 * entity.
 */
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class DocumentMorphingSaveStateManager : UIManagerBase
    {
        #region Costructor

        public DocumentMorphingSaveStateManager()
        {
        }

        public DocumentMorphingSaveStateEntity Entity => mEntity as DocumentMorphingSaveStateEntity;

        #endregion

        #region
        protected ModalCommand mServerCommand;
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }
        #endregion

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    Entity.Result = Entity;
                    break;
            }
        }
    }
}
