/*
 * Validates bank code cards before they are saved. On insert or update, after the base checks, the
 * data layer checks the card's ABI/CAB id and codes. Any message it returns is added to the shared
 * list.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Card engine for bank codes.
    /// </summary>
    public class BancheEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        protected BancheEngine(string item)
            :base(item)
        {
            
        }

        #region proprietà specifiche della ExCardEngineBase
        /// <summary>
        /// This casts the shared base entity to BancheEntity. It throws if mBusinessEntity holds
        /// another type.
        /// </summary>
        protected BancheEntity Entity
        {
            get
            {
                return (BancheEntity)this.mBusinessEntity;
            }
        }
        #endregion proprietà specifiche della ExCardEngineBase

        #region CheckUpdate e funzioni di check

        protected override void CheckUpdate(MessageList messageList)
        {
            // The base checks run first, so their messages come before the ABI/CAB one in the
            // list.
            base.CheckUpdate(messageList);

            var state = this.Entity.EntityState;
            if (state == CardEntityState.Added || state == CardEntityState.Modified)
            {
                // CheckAbiCab returns a ready message or null. Null means the ABI/CAB pair passed.
                // Deletions are not checked.
                var tabelleDAL = this.CreateDataLayer<TabelleDataLayer>("TabelleDataLayer");
                var checkAbiCab=tabelleDAL.CheckAbiCab(Entity.IdAbiCab, Entity.Abi, Entity.Cab);
                if (checkAbiCab != null)
                {
                    messageList.Add(checkAbiCab);
                }
            }
        }

        #endregion
    }
}
