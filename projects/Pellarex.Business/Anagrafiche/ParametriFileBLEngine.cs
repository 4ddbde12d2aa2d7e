/*
 * Card engine for BL file parameters. After each keyed read, it maps the declarant's sex code to
 * the value of a radio selector.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Sheda parametri BL
    /// </summary>
    public class ParametriFileBLEngine : CardEngineBase
    {
        #region Costruttori

        protected ParametriFileBLEngine(string item) : base(item)
        {

        }

        #endregion

        #region Proprietà pubbliche

        protected ParametriFileBLEntity Entity => mBusinessEntity as ParametriFileBLEntity;

        #endregion

        #region Metodi pubblici e protetti

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            this.SetSessoComboFromObject();

            return Entity;
        }

        /// <summary>
        /// Blank or null gives 0, exactly "M" gives 1, and exactly "F" gives 2. The comparisons are
        /// case-sensitive, so any other value, such as "m", leaves SessoRadio as it was.
        /// </summary>
        private void SetSessoComboFromObject()
        {
            if (string.IsNullOrWhiteSpace(Entity.SessoDichiarante))
            {
                Entity.SessoRadio = 0;
            }

            if (Entity.SessoDichiarante == "M")
            {
                Entity.SessoRadio = 1;
            }

            if (Entity.SessoDichiarante == "F")
            {
                Entity.SessoRadio = 2;
            }
        }

        #endregion
    }
}
