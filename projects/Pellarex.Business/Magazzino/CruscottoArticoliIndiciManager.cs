/*
 * Types the base entity as CruscottoArticoliIndiciEntity, the entity that
 * CruscottoArticoliDettagliManager fills before opening this detail.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Magazzino
{
    public class CruscottoArticoliIndiciManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public new CruscottoArticoliIndiciEntity Entity
        {
            get { return (CruscottoArticoliIndiciEntity)mEntity; }
        }

    }
}
