/*
 * Card engine for cash-register records identified by IdAnagrafica, with all numbering and
 * movement lookups going through AnagraficheDataLayer. Every read path copies two company settings
 * onto the entity. New, template and copied cards show the last id plus one. When ids are
 * automatic, Update replaces that value on insert with the data layer's next id. Delete removes
 * the linked anagrafica of type Cliente before the base delete.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using System.Data;

namespace Pellarex.Anagrafiche
{
    public class CasseCorrispettiviEngine : CardEngineBase
    {
        protected CasseCorrispettiviEngine(string item)
            : base(item)
        {
        }

        protected CasseCorrispettiviEntity Entity
        {
            get { return (CasseCorrispettiviEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();

            LeggiParametriAzienda();

            // New cards take the base currency of the current user context.
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);

            // The id shown is only provisional, e.g. a last id of 120 shows 121. On insert with
            // automatic ids, Update overwrites it.
            Entity.IdAnagrafica = LeggiUltimoIdAnagrafica() + 1;

            return mBusinessEntity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // The movement check runs before the company parameters are copied; the two steps do
            // not depend on each other.
            ImpostaAnagraficaInModifica(onlyBrowsing);
            LeggiParametriAzienda();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            LeggiParametriAzienda();

            Entity.IdAnagrafica = LeggiUltimoIdAnagrafica() + 1;
            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            LeggiParametriAzienda();

            Entity.IdAnagrafica = LeggiUltimoIdAnagrafica() + 1;
            return Entity;
        }

        protected override void Update(DataDB db)
        {
            // Assigns the id from the data layer within the same db and propagates the new key
            // before base.Update, so the record is saved with the final id.
            if (Entity.EntityState == CardEntityState.Added && !Entity.IdAnagraficaManuale)
            {
                Entity.IdAnagrafica = ProssimoIdAnagrafica(db);
                PropagatePrimaryKey();
            }
            else
            {
                // Covers both inserts with manual ids and modifications; the counter is updated
                // with the current IdAnagrafica.
                AggiornaSysCounter(db);
            }

            base.Update(db);
        }

        protected override void Delete(DataDB db)
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            // The linked anagrafica is removed first, then the base delete removes the card
            // itself, both through the same db.
            dataLayer.DeleteAnagrafica(db, TipoAnagrafica.Cliente, Entity.IdAnagrafica);
            base.Delete(db);
        }

        private void AggiornaSysCounter(DataDB db)
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            dataLayer.AggiornaSysCounter(db, Entity.IdAnagrafica);
        }

        private int ProssimoIdAnagrafica(DataDB db)
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return dataLayer.ProssimoIdAnagrafica(db);
        }

        private int LeggiUltimoIdAnagrafica()
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return dataLayer.LeggiUltimoIdAnagrafica();
        }

        protected void ImpostaAnagraficaInModifica(bool onlyBrowsing)
        {
            // When the card is opened only for browsing, the movement query is skipped and
            // Movimentata keeps whatever the base read set.
            if (!onlyBrowsing)
            {
                AnagraficaMovimentata();
            }
        }

        private void AnagraficaMovimentata()
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            Entity.Movimentata = dataLayer.CassaCorrispettiviMovimentata(Entity.IdAnagrafica);
        }

        private void LeggiParametriAzienda()
        {
            //IdAnagraficaManuale
            ParametriAziendaConti pa = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            // IdAnagraficaManuale decides in Update whether the user-entered id is kept.
            Entity.IdAnagraficaManuale = pa.IdAnagraficaManuale;

            ParametriAziendaContabili paContab = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            Entity.AltriDati.GestisciPrimeNoteInfragruppo = paContab.GestisciPrimeNoteInfragruppo;
        }
    }
}
