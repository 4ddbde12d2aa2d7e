/*
 * Loads, checks and saves a bill of materials of the bundle kind by extending the shared
 * bill-of-materials engine. Reading a card also pulls in the link lines of earlier revisions, and
 * every read fixes the valuation type to reading by phase. Before save, the base line checks run,
 * then added or modified link lines get warnings for missing quantities and questions for missing
 * source warehouses.
 */
using Pellarex.Enum;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    public class GestioneDistintaBaseBundleEngine : GestioneDistintaBaseEngineBase
    {
        protected GestioneDistintaBaseBundleEngine(string item) : base(item)
        {
        }

        protected override AbstractCardEntity Read()
        {
            // The base result is cast with `as`, so any entity of another type leaves
            // mBusinessEntity null.
            mBusinessEntity = base.Read() as GestioneDistintaBaseBundleEntity;
            Entity.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavorati.LeggiFase;
            return Entity;
        }

        protected GestioneDistintaBaseBundleEntity Entity => (GestioneDistintaBaseBundleEntity)mBusinessEntity;

        public override IList GetDeletedLegami()
        {
            return Entity.RigheLegami.GetDeleted<RigaLegameDistintaBaseBundle>();
        }

        public override IList GetDeletedFasi()
        {
            return null;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Runs after the base read has loaded the card, and reads the previous revisions' link
            // lines using the bundle line type.
            LeggiRigheLegamiRevisioniPrecedenti<RigaLegameDistintaBaseBundle>();

            return Entity;
        }

        protected override void CheckUpdateRigheLegami(MessageList messageList)
        {
            base.CheckUpdateRigheLegami(messageList);
            // Only lines added or changed in this session are checked, so untouched saved lines
            // raise no messages.
            var righe = Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.State == EntityState.Modified || a.State == EntityState.Added).ToList();
            // `&&` binds tighter than `||`: raw materials and semi-finished items are flagged only
            // when numeric with quantity 0, while a finished product with quantity 0 is flagged
            // whatever its quantity type. For example, a raw material with a non-numeric quantity
            // type and quantity 0 is not flagged.
            var quantita0 = righe.Where(a => ((a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima) || (a.TipoFiglio == TipoRigaLegameDistintaBase.SemilavoratoProdotto)) && a.TipoQuantita == TipoQuantitaDistinta.Numerica && a.Quantita == 0 || a.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito && a.Quantita == 0).ToList();
            if (quantita0.Count() > 0)
            {
                quantita0.ForEach(a =>
                {
                    messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Quantità", -1, MessageType.Warning, a.Sequenza.ToString()));
                });
            }

            var depositoNull = righe.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima || a.TipoFiglio == TipoRigaLegameDistintaBase.SemilavoratoProdotto) && string.IsNullOrWhiteSpace(a.DepositoProvenienza)).ToList();
            if (depositoNull.Count() > 0)
            {
                depositoNull.ForEach(a =>
                    {
                        // A missing warehouse is raised as a Question rather than a Warning.
                        messageList.Add(new MessageItem("Legami - Sequenza: {0} - Non è stato impostato un deposito", -1, MessageType.Question, a.Sequenza.ToString()));
                    });
            }
        }

        protected override string GetNomeDistinta()
        {
            return "un Bundle";
        }

        protected override void AggiornaRevisioniLegamiFasi(DataDB db)
        {
            // Base revision updates run first, then the link lines are updated.
            base.AggiornaRevisioniLegamiFasi(db);
            AggiornaLegami();
        }
    }
}
