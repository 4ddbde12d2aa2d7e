/*
 * Card engine for BL parameters. After the base read, its parameterless Read always replaces Anno
 * with the year of the current user's application date, narrowed to short.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    public class ParametriBLEngine : CardEngineBase
    {
        #region Costruttori

        protected ParametriBLEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Proprietà pubbliche

        protected ParametriBLEntity Entity => mBusinessEntity as ParametriBLEntity;

        #endregion

        #region Public and protected methods

        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.Anno = (short) UserContext.Current.DataApplicazione.Year;

            return Entity;
        }

        #endregion
    }
}
