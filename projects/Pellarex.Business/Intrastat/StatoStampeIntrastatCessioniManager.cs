/*
 * Sales print-status manager that reuses the base action rules and exposes the entity as the sales
 * type.
 */
namespace Pellarex.Intrastat
{
    public class StatoStampeIntrastatCessioniManager : StatoStampeIntrastatManager
    {
        public StatoStampeIntrastatCessioniEntity Entity
        {
            get
            {
                return this.mEntity as StatoStampeIntrastatCessioniEntity;
            }
        }
    }
}
