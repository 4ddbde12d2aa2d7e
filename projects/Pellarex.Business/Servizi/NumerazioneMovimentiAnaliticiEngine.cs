using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneMovimentiAnaliticiEngine : CardEngineBase
    {
        protected NumerazioneMovimentiAnaliticiEngine(string item) : base(item) { }

        /// <summary>
        /// The cast uses as, so an entity of another type yields null and Read then throws.
        /// </summary>
        public NumerazioneMovimentiAnaliticiEntity Entity => mBusinessEntity as NumerazioneMovimentiAnaliticiEntity;

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The default Esercizio is the current one's code rather than a calendar year.
            Entity.Esercizio = AlbeTorCommon.GetEsercizio(base.AlbeTor).CodiceEsercizio;
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (Entity.EntityState == CardEntityState.Added && EsisteNumerazione())
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
        }

        /// <summary>
        /// Returns false by default, so no duplicate error is raised unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual bool EsisteNumerazione() => false;
    }
}
