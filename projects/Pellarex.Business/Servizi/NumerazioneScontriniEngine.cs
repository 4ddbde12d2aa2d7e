/*
 * Manages a yearly receipt numbering record. A new record takes the year of the application date.
 * Copies made from a template or from another entity have their year and counters cleared and are
 * not marked as in use. Opening a saved record for editing asks ControlliNumerazioniDataLayer
 * whether the class is used in that year. Saving a new record is checked against
 * MAGScontriniNumerazioni by year alone.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneScontriniEngine : CardEngineBase
    {
        protected NumerazioneScontriniEngine(string item)
            : base(item)
        {
        }
        /// <summary>
        /// Typed access to mBusinessEntity; the cast throws if the entity is of another type.
        /// </summary>
        protected NumerazioneScontriniEntity Entity
        {
            get
            {
                return (NumerazioneScontriniEntity)mBusinessEntity;
            }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The application date's year always fits in a short.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            return Entity;
        }
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Existing records skip the check; only the Added state runs OkAggiorna.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Follows the base copy so the template's year, last date and last number are
            // discarded.
            SvuotaCampi();
            // The copy is unsaved, so it is not in use.
            Entity.ClasseScontrinoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseScontrinoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Skipped while browsing to avoid a query per listed record.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer controlliDataLayer = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                // The class is read from CodClasse, and the year is widened to int for the call.
                Entity.ClasseScontrinoUtilizzata = controlliDataLayer.ClasseScontrinoUtilizzata((int)Entity.Anno, Entity.CodClasse);
            }
            return Entity;
        }

        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dsSql = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            parameters.Add(new DataParameter("@Anno", DataType.Decimal, Entity.Anno));
            // The WHERE clause filters only by Anno, so any existing row for that year triggers
            // the message, whatever its class.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM MAGScontriniNumerazioni ");
            sql.Append("WHERE Anno = @Anno ");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // The result is false when the list holds any message, including earlier ones.
            return messageList.IsEmpty;
        }
        private void SvuotaCampi()
        {
            // Year 0, no last date and last number 0 leave the copy without numbering history.
            Entity.Anno = (short)0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
