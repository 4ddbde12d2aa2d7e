/*
 * Handles the card for offer numbering. New records default to the application year. Full reads
 * flag whether the offer class is already in use. Copies from a template or from another entity
 * have their counters cleared. On insert, STDClassiOfferte is searched for a row with the same
 * year, offer type and class. Every override calls the base implementation first and then adjusts
 * the typed Entity view of mBusinessEntity.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneOfferteEngine : CardEngineBase
    {
        #region Construttori

        protected NumerazioneOfferteEngine(string item) : base(item) { }
        
        #endregion
        #region Proprietà

        /// <summary>
        /// Casts mBusinessEntity on each access, so it throws if the base holds any other entity
        /// type.
        /// </summary>
        protected NumerazioneOfferteEntity Entity
        {
            get { return (NumerazioneOfferteEntity)mBusinessEntity; }
        }

        #endregion
        #region Metodi

        protected override AbstractCardEntity Read()
        {
            // The current context is taken before base.Read, but only its application year is
            // used, after the base has filled the entity.
            UserContext context = UserContext.Current;
            base.Read();
            // The application year is narrowed to Int16; any year up to 32767 fits.
            Entity.Anno = (Int16)context.DataApplicazione.Year;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // The usage lookup runs only for full reads. Browsing leaves ClasseOffertaUtilizzata
            // as the base read set it.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer dl = base.CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                Entity.ClasseOffertaUtilizzata = dl.ClasseOffertaUtilizzata(Entity.TipoOfferta, (int)Entity.Anno, Entity.Classe);
            }

            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // A copy starts with year 0, no last date and last number 0, and is marked not in use,
            // so it does not inherit the source's counter or lock state.
            SvuotaCampi();
            Entity.ClasseOffertaUtilizzata = false;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseOffertaUtilizzata = false;
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Only inserts are checked, so an edited record is never compared against its own
            // stored row.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }

        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            DataParameters parameters = new DataParameters();
            StringBuilder sbQueryWhere = new StringBuilder();

            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.Classe));
            parameters.Add(new DataParameter("@TipoOfferta", DataType.Int, Entity.TipoOfferta));

            sbQueryWhere.Append("SELECT TOP 1 IdClasse ");
            sbQueryWhere.Append("FROM STDClassiOfferte ");
            sbQueryWhere.Append("WHERE Anno = @Anno ");
            sbQueryWhere.Append("AND TipoOfferta = @TipoOfferta ");
            sbQueryWhere.Append("AND CodClasse = @CodClasse");

            db.ExecuteRead(dt, sbQueryWhere.ToString(), parameters);
            // TOP 1 returns at most one row. Any row means the year, offer type and class
            // combination already exists, and a single error with code -1 is added.
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }

            // True only when the list holds no messages at all, including any added by
            // base.CheckUpdate before this call.
            return messageList.IsEmpty;
        }

        private void SvuotaCampi()
        {
            Entity.Anno = 0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }



        #endregion
    }
}
