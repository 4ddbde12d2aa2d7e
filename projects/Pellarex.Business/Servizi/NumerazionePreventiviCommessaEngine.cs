/*
 * Manages a yearly numbering record for job-quote classes, identified by year and class code. A
 * new record takes the year of the application date. Copies made from a template or from another
 * entity have their year, last date and last number cleared by SvuotaCampi, and the in-use flag
 * set to false. Opening a saved record for editing checks through ControlliNumerazioniDataLayer
 * whether the class is already used in that year. Saving a new record reports a duplicate when
 * ANAClassiPreventiviPerCommessa already contains the same year and class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazionePreventiviCommessaEngine : CardEngineBase
    {
        protected NumerazionePreventiviCommessaEngine(string item)
            : base(item)
        {
        }
        /// <summary>
        /// Typed view of mBusinessEntity; it throws if the stored entity is of another type.
        /// </summary>
        protected NumerazionePreventiviCommessaEntity Entity
        {
            get
            {
                return (NumerazionePreventiviCommessaEntity)mBusinessEntity;
            }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Defaults a new record to the application date's year; the value is at most 9999, so
            // it fits in a short.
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
            // Updates to an existing record skip the duplicate query; only new records run it.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Runs after base.ReadFromTemplate so the copied counter fields are overwritten.
            SvuotaCampi();
            // The copy has not been saved, so it cannot be in use yet.
            Entity.ClassePreventivoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClassePreventivoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // While browsing, the lookup is skipped and the flag keeps the value from base.Read.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer controlliDataLayer = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                // Passes the year as int and the class code; true means the class is already in
                // use for that year.
                Entity.ClassePreventivoUtilizzata = controlliDataLayer.ClassePreventivoPerCommessaUtilizzata((int)Entity.Anno, Entity.Classe);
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
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.Classe));
            // Only existence is tested; the returned IdClasse is never read.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM ANAClassiPreventiviPerCommessa ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // Reflects the whole list, so any earlier message also makes the result false.
            return messageList.IsEmpty;
        }
        private void SvuotaCampi()
        {
            // Clears year, last date and last number so the copied numbering restarts from zero.
            Entity.Anno = (short)0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
