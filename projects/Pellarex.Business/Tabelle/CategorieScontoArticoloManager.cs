using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Card for item discount categories. It only creates the card command.
    /// </summary>
    public class CategorieScontoArticoloManager : UIManagerBase
    {
        protected CardCommand mCommand;
        public CategorieScontoArticoloManager() { }

        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
        }

        public CategorieScontoArticoloEntity Entity => mEntity as CategorieScontoArticoloEntity;


    }
}
