/*
 * Serves ActiveCard items by building an engine with EngineFactory.CreateActiveCard on each call
 * and forwarding to it. Only Update passes the entity to the factory. Update checks the entity and
 * saves only when the check leaves it validated, then adds the check's informational messages to
 * the save result. CheckAllowAction can lock the row by its key text once the checks pass, and
 * CancelUpdate unlocks it. No state is kept between calls.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pellarex.EstroAF.Services
{
    /// <summary>
    /// Servizio di base per tutte le Card
    /// </summary>
    public class ActiveCardService
    {
        /// <summary>
        /// Legge la configurazione
        /// </summary>
        public ActiveCardConfig GetConfig(string itemName)
        {
            return AppConfigEngine.GetActiveCardConfig(itemName);
        }

        /// <summary>
        /// Esegue la lettura del Master
        /// </summary>
        public AbstractActiveCardEntity Read(string itemName)
        {
            // The master read takes no key, so the engine is created without an entity.
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            return hub.ExecuteRead();

        }
        /// <summary>
        /// Esegue la lettura del dettaglio del Master
        /// </summary>
        public AbstractActiveCardEntity Read(string itemName, object pkValue, bool onlyBrowsing)
        {
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            var entity = hub.ExecuteRead(pkValue, onlyBrowsing);
            // The read entity is forced to Unchanged whatever state the engine left on it; the
            // other read methods do not reset it.
            entity.State = EntityState.Unchanged;
            return entity;
        }

        /// <summary>
        /// Legge la nuova entity proveniente dalla entity passata come parametro
        /// </summary>
        public AbstractActiveCardEntity ReadFromEntity(string itemName, object pk)
        {
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            return hub.ExecuteReadFromEntity(pk);
        }

        /// <summary>
        /// Aggiorna l'entity
        /// </summary>
        public ResultEntity Update(string itemName, AbstractActiveCardEntity entity)
        {
            // The entity is given to the factory so that ExecuteCheckEntity and ExecuteUpdate both
            // act on it.
            var hub = EngineFactory.CreateActiveCard(itemName, entity);
            // The check returns its messages and records the outcome in entity.IsValidated, which
            // picks the branch below.
            var scheduleMessageList = hub.ExecuteCheckEntity();
            if (entity.IsValidated)
            {
                var res = hub.ExecuteUpdate();
                // Only Info messages from a passing check are copied onto the save result; any
                // other check messages are not.
                if (scheduleMessageList.HasInfos)
                {
                    res.MessageList.AddRange(scheduleMessageList.Where(a => a.Type == MessageType.Info));
                }
                // The trace is written only after ExecuteUpdate returns, and only when security is
                // on in the user context and the engine reports its log service enabled.
                if (UserContextCore.Current.SecurityEnabled && hub.LogServiceEnabled())
                {
                    EngineUtility.TraceLogCardService(itemName, entity);
                }
                return res;
            }
            else
            {
                // A failed check returns all of its messages, with no update and no trace.
                return new ResultEntity(scheduleMessageList);
            }
        }

        /// <summary>
        /// Verifica preventiva
        /// </summary>
        public ResultEntity CheckAllowAction(string itemName, CardEntityState entityState, object pkValue, bool lockEntity)
        {
            var messageList = new MessageList();
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            // The engine adds any objections for this state and key to messageList.
            hub.CheckAllowAction(entityState, pkValue, messageList);
            if (!messageList.HasErrors && !messageList.HasWarnings)
            {
                // Locking is tried only when the checks raised no errors or warnings and the
                // caller asked for it. pkValue must then be non-null, because ToString is called
                // on it.
                if (lockEntity)
                {
                    var lockResult = EngineUtility.LockRow(itemName, pkValue.ToString());
                    if (!lockResult.LockAcquired)
                    {
                        // If another operator holds the lock, an error with code -1 is added, and
                        // lockResult.UserName fills the {0} placeholder.
                        messageList.Add(new MessageItem("Record impegnato dall'operatore {0}", -1, MessageType.Error, lockResult.UserName));
                        return new ResultEntity(messageList);
                    }
                }
            }
            // Reached with no lock when the checks failed or no lock was asked for, and with the
            // lock held when it succeeded.
            return new ResultEntity(messageList);
        }

        /// <summary>
        /// Ripristina lo stato della riga master dopo un annullamento dell'inserimento/modifica(Pulsante ESC)
        /// </summary>
        public ResultEntity CancelUpdate(string itemName, object pkValue)
        {
            // Convert.ToString turns a null key into an empty string instead of throwing, unlike
            // the ToString call in CheckAllowAction. The result is always an empty ResultEntity.
            EngineUtility.UnlockRow(itemName, Convert.ToString(pkValue));
            return new ResultEntity();
        }

        /// <summary>
        /// Apre il memo e legge il testo
        /// </summary>
        public string ReadMemoField(string itemName, int idMemo)
        {
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            return hub.ReadMemoField(idMemo);
        }

        /// <summary>
        /// Aggiorna la colonna del memo
        /// </summary>
        public int UpdateMemoField(string itemName, object pkValue, int idMemo, string memoValue)
        {
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            // Returns the engine's integer result unchanged.
            return hub.UpdateMemoField(pkValue, idMemo, memoValue);
        }


        /// <summary>
        /// Legge gli elementi recenti
        /// </summary>
        public List<RecentItem> ReadRecentItems(string itemName)
        {
            var hub = EngineFactory.CreateActiveCard(itemName, null);
            return hub.ReadRecents();
        }
    }
}
