/*
 * Card engine for the CentraleRischi entity that adds no behaviour of its own. Save checks and
 * keyed reads go straight to DigitalHubServicesEngine, and the loaded entity is exposed through a
 * typed view of the shared business entity.
 */
#region Namespace
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Interfaces;
using Pellarex.Anagrafiche;
using Pellarex.Contabilita;
using Pellarex.Analitica;
using Pellarex.Common;

#endregion

namespace Pellarex.Anagrafiche
{
    public class CentraleRischiEngine : DigitalHubServicesEngine
    {
        #region Constructors

        protected CentraleRischiEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is a cast of the base field, so it is null when the loaded entity is of another
        /// type.
        /// </summary>
        protected CentraleRischiEntity Entity => mBusinessEntity as CentraleRischiEntity;

        #endregion

        #region Public and protected methods

        protected override void CheckUpdate(MessageList messageList)
        {
            #region Controlli base

            base.CheckUpdate(messageList);

            #endregion
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            return Entity;
        }

        #endregion
    }
}
