/*
 * Reads machine records through the base card engine and, on every read, copies the company-level
 * validity-date setting onto the entity. Saving is left entirely to the base engine.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Tabelle
{
    public class MacchinariEngine : CardEngineBase
    {
        #region Properties
        /// <summary>
        /// Casts the base engine's current entity; an entity of another type would throw an invalid
        /// cast here.
        /// </summary>
        protected MacchinariEntity Entity { get { return (MacchinariEntity)mBusinessEntity; } }
        #endregion

        #region Constructors
        protected MacchinariEngine(string item) : base(item) { }
        #endregion

        #region Methods
        #region Read
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // A blank record also gets the company flag, so the validity-end option matches the
            // company setting before anything is loaded.
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The flag is read again on each load rather than stored, so a change to the company
            // parameters shows up on the next read.
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
        #endregion
        #endregion
    }
}
