/*
 * Only exposes the loaded entity as TributiIvaEntity, or null if it is another type. No OnInit
 * override exists, so no command is created here.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class TributiIvaManager : UIManagerBase
    {

        #region Membri

        #endregion

        #region Proprietà

        #endregion

        #region Costruttori

        public TributiIvaManager()
        {
        }

        #endregion

        #region Properties

        public TributiIvaEntity Entity
        {
            get
            {
                return mEntity as TributiIvaEntity;
            }
        }

        #endregion
    }
}
