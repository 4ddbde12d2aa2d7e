/*
 * Manages the Intrastat print-status card: it creates a card command, keeps the caption read-only
 * and limits which card actions may run.
 */
using Pellarex.EstroAF;

namespace Pellarex.Intrastat
{
    public class StatoStampeIntrastatManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public StatoStampeIntrastatManager()
        {
        }

        public StatoStampeIntrastatEntity Entity
        {
            get
            {
                return this.mEntity as StatoStampeIntrastatEntity;
            }
        }

        public ControlDescriptor Caption { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
            Caption.IsReadOnly = true;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Insert":
                case "Delete":
                    return false;

                case "Modify":
                case "Print":
                    // Modify and Print are refused for a quarterly entity whose month is 5 to 12,
                    // so Mese 4 is allowed and Mese 5 is refused. With a null entity or in any
                    // other case, the base class decides.
                    if (Entity != null && Entity.Trimestrale && Entity.Mese > 4 && Entity.Mese <= 12)
                        return false;
                    break;
            }
            return base.OnAllowAction(action);
        }
    }
}
