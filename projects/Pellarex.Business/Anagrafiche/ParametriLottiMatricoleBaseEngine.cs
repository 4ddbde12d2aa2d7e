/*
 * Shared engine for lot and serial-number parameter cards. After a stored card is read, it calls
 * an overridable hook that reports whether the numbering class is in use. It also records the
 * progressive-number length as loaded. Copies and template-based cards are always treated as
 * unused, since no article can reference them yet. The Old length is recorded on every read path
 * here, so it holds the value the card was opened with.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Anagrafiche
{
    public class ParametriLottiMatricoleBaseEngine : EstroAF.Engines.CardEngineBase
    {
        protected ParametriLottiMatricoleBaseEngine(string item) : base(item) { }

        /// <summary>
        /// Typed view of mBusinessEntity; derived engines hide it with their own type over the same
        /// object.
        /// </summary>
        protected ParametriLottiMatricoleBaseEntity Entity { get { return (ParametriLottiMatricoleBaseEntity)mBusinessEntity; } }

        protected override AbstractCardEntity Read()
        {
            return base.Read();
        }

        /// <summary>
        /// The order matters: the base read fills the entity first, then the hook sets the in-use
        /// flag, then the loaded length is copied to the Old field.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            LeggiClasseNumerazioneUtilizzata(pkValue);

            Entity.LunghezzaNumeroProgressivoOld = Entity.LunghezzaNumeroProgressivo;

            // Returning mBusinessEntity returns the same object that Entity casts.
            return mBusinessEntity;
        }

        /// <summary>
        /// A copy is a new card, so no article can use its class yet and the flag is reset.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity.ClasseNumerazioneUtilizzata = false;

            Entity.LunghezzaNumeroProgressivoOld = Entity.LunghezzaNumeroProgressivo;

            return mBusinessEntity;
        }


        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.ClasseNumerazioneUtilizzata = false;

            Entity.LunghezzaNumeroProgressivoOld = Entity.LunghezzaNumeroProgressivo;

            return mBusinessEntity;
        }

        /// <summary>
        /// Extension point called from the keyed Read with the card key; derived engines query
        /// articles and set ClasseNumerazioneUtilizzata.
        /// </summary>
        protected virtual void LeggiClasseNumerazioneUtilizzata(object pkValue)
        {

        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
        }

    }
}
