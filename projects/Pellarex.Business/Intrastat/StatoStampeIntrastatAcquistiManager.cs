/*
 * Purchases print-status manager that reuses the base action rules and exposes the entity as the
 * purchases type.
 */
namespace Pellarex.Intrastat
{
    public class StatoStampeIntrastatAcquistiManager : StatoStampeIntrastatManager
    {
        public StatoStampeIntrastatAcquistiEntity Entity
        {
            get
            {
                return this.mEntity as StatoStampeIntrastatAcquistiEntity;
            }
        }
    }
}
