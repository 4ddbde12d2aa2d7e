/*
 * Manages a yearly contract numbering record, identified by year and class code. A new record
 * takes the year of the application date. A record copied from a template or from another entity
 * keeps its copied fields, except that SvuotaCampi clears the year, last date and last number.
 * Opening a saved record for editing asks ControlliNumerazioniDataLayer whether the class is
 * already used in that year. Saving a new record adds a message when CRMClassiContratti already
 * has the same year and class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneContrattiEngine : CardEngineBase
    {
        protected NumerazioneContrattiEngine(string item)
            : base(item)
        {
        }
        /// <summary>
        /// Typed view of mBusinessEntity; the cast throws InvalidCastException if the base engine
        /// holds an entity of another type.
        /// </summary>
        protected NumerazioneContrattiEntity Entity
        {
            get
            {
                return (NumerazioneContrattiEntity)mBusinessEntity;
            }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // DataApplicazione.Year lies between 1 and 9999, so the cast to short cannot overflow.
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
            // Only records in the Added state are checked for duplicates; saving an existing
            // record skips the query.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Runs after the base copy so the copied year, last date and last number are
            // overwritten rather than inherited from the source.
            SvuotaCampi();
            // A copy has not been saved yet, so its class cannot already be in use.
            Entity.ClasseContrattoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseContrattoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The usage query runs only when the record is opened for editing; in browse mode the
            // flag keeps whatever base.Read left.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer controlliDataLayer = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                Entity.ClasseContrattoUtilizzata = controlliDataLayer.ClasseInterventoUtilizzata((int)Entity.Anno, Entity.Classe);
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
            // TOP 1 because only the existence of a matching row matters; IdClasse itself is never
            // read.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM CRMClassiContratti ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // The result is false if the list holds any message, including messages added before
            // this check.
            return messageList.IsEmpty;
        }
        private void SvuotaCampi()
        {
            // With year 0, no last date and UltimoNumero 0, the copy carries no counter state from
            // its source.
            Entity.Anno = (short)0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
