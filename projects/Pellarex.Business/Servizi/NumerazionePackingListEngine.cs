/*
 * Manages a yearly numbering record for packing-list classes, identified by year and CodClasse. A
 * new record takes the year of the application date. A record copied from a template or from
 * another entity has its year, last date and last number cleared, and is not marked as in use.
 * Opening a saved record for editing asks ControlliNumerazioniDataLayer whether the class is used
 * in that year. Saving a new record reports a duplicate when STDClassiPackingList already holds
 * the same year and class code.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazionePackingListEngine : CardEngineBase
    {
        protected NumerazionePackingListEngine(string item)
            : base(item)
        {
        }
        /// <summary>
        /// Casts mBusinessEntity each time it is read; the cast throws if the stored entity has
        /// another type.
        /// </summary>
        protected NumerazionePackingListEntity Entity
        {
            get
            {
                return (NumerazionePackingListEntity)mBusinessEntity;
            }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The cast to short cannot overflow because a calendar year is at most 9999.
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
            // Only a new record can collide with an existing year and class, so only the Added
            // state runs the check.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Applied after the template is loaded, so the template's year and counter values are
            // discarded.
            SvuotaCampi();
            // A freshly copied record has not been saved and so is not in use.
            Entity.ClassePackingListUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClassePackingListUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The lookup is skipped in browse mode to avoid a query for each browsed record.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer controlliDataLayer = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                // This entity exposes the class as CodClasse, which is passed with the year
                // widened to int.
                Entity.ClassePackingListUtilizzata = controlliDataLayer.ClassePackingListUtilizzata((int)Entity.Anno, Entity.CodClasse);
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
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodClasse));
            // TOP 1 is enough because only existence is tested.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM STDClassiPackingList ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // False whenever the list is not empty, including messages added before this method
            // ran.
            return messageList.IsEmpty;
        }
        private void SvuotaCampi()
        {
            // Year 0, DBHelper.NullDateValue and last number 0 leave the copy with no counter
            // history.
            Entity.Anno = (short)0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
