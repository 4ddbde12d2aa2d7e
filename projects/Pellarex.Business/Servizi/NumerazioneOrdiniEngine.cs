/*
 * Handles the card for order numbering. New records default to the application year. Full reads
 * flag whether the order class is already used. Copies from a template or another entity have
 * their counters reset. Before saving, a manual numbering loses its prefix, suffix and counters.
 * On insert, STDClassiOrdini is searched for the same year, order type and class. Each override
 * first delegates to the base engine and then patches the typed Entity.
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
    public class NumerazioneOrdiniEngine : CardEngineBase
    {
        #region Construttori

        protected NumerazioneOrdiniEngine(string item) : base(item) { }

        #endregion
        #region Proprietà

        /// <summary>
        /// Casts mBusinessEntity on every access, so it throws if the base holds another entity
        /// type.
        /// </summary>
        protected NumerazioneOrdiniEntity Entity
        {
            get { return (NumerazioneOrdiniEntity)mBusinessEntity; }
        }

        #endregion
        #region Metodi

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The year comes from the user's application date and fits the Int16 field for any
            // value up to 32767.
            Entity.Anno = (Int16)UserContext.Current.DataApplicazione.Year;
            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // With manual numbering, prefix and suffix become empty, the last date becomes the
            // database null date, and the last number becomes 0. A record switched to manual
            // therefore keeps no automatic counter state.
            if (Entity.NumerazioneManuale)
            {
                Entity.Prefisso = string.Empty;
                Entity.Suffisso = string.Empty;
                Entity.UltimaData = DBHelper.NullDateValue;
                Entity.UltimoNumero = 0;
            }
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Restricting the duplicate search to added records avoids matching the row being
            // edited.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            SvuotaCampi();
            // Copied records start with year 0 and zero counters, and are not flagged as used,
            // whatever the source held.
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // The data layer query is skipped when only browsing, so ClasseOrdineUtilizzata is
            // computed only for full reads.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer dl = base.CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                Entity.ClasseOrdineUtilizzata = dl.ClasseOrdineUtilizzata(Entity.TipoOrdine, (int)Entity.Anno, Entity.Classe);
            }

            return Entity;
        }

        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            DataParameters parameters = new DataParameters();
            StringBuilder sbQueryWhere = new StringBuilder();

            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.Classe));
            parameters.Add(new DataParameter("@TipoOrdine", DataType.Int, Entity.TipoOrdine));

            sbQueryWhere.Append("SELECT TOP 1 IdClasse ");
            sbQueryWhere.Append("FROM STDClassiOrdini ");
            sbQueryWhere.Append("WHERE Anno = @Anno ");
            sbQueryWhere.Append("AND TipoOrdine = @TipoOrdine ");
            sbQueryWhere.Append("AND CodClasse = @CodClasse");

            db.ExecuteRead(dt, sbQueryWhere.ToString(), parameters);
            // Any matching row, at most one because of TOP 1, adds "Numerazione già inserita" with
            // code -1.
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }

            // Reports success only if the list is empty, which also reflects messages added
            // earlier by base.CheckUpdate.
            return messageList.IsEmpty;
        }

        private void SvuotaCampi()
        {
            // Year, last date and last number are reset. Prefix, suffix and class are kept from
            // the source.
            Entity.Anno = 0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }


        #endregion
    }
}
