/*
 * Manages a yearly numbering record for expense-note classes, identified by year and class code. A
 * new record defaults to the year of the application date. Copies made from a template or from
 * another entity have their year, last date and last number cleared, and their in-use flag set to
 * false. Opening a saved record for editing fills ClasseNoteSpeseUtilizzata through
 * ControlliNumerazioniDataLayer. Saving a new record adds "Numerazione già inserita" when
 * TSHClassiNoteSpese already contains the same year and class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneNoteSpeseEngine : CardEngineBase
    {
        protected NumerazioneNoteSpeseEngine(string item)
            : base(item)
        {
        }
        /// <summary>
        /// Typed access to mBusinessEntity; an entity of another type makes the cast throw.
        /// </summary>
        protected NumerazioneNoteSpeseEntity Entity
        {
            get
            {
                return (NumerazioneNoteSpeseEntity)mBusinessEntity;
            }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Year is in the range 1–9999, so the conversion to short keeps the value.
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
            // Existing records are saved without the duplicate query; only the Added state
            // triggers it.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Must follow the base call, which fills the entity from the template; clearing first
            // would be undone by the copy.
            SvuotaCampi();
            // The copy is not saved yet, so it is not in use.
            Entity.ClasseNoteSpeseUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseNoteSpeseUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Browse reads skip the usage lookup and leave the flag as base.Read set it.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer controlliDataLayer = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                // Anno is passed as int together with Classe; true means the class is already in
                // use for that year.
                Entity.ClasseNoteSpeseUtilizzata = controlliDataLayer.ClasseNotaSpeseUtilizzata((int)Entity.Anno, Entity.Classe);
            }
            return Entity;
        }
        protected override void Update(DataDB db)
        {
            base.Update(db);
        }
        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dsSql = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            parameters.Add(new DataParameter("@Anno", DataType.Decimal, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.Classe));
            // The selected column is not used; only the row count after the read is inspected.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM TSHClassiNoteSpese ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // Returns false when the list holds any message, including messages added by
            // base.CheckUpdate before this call.
            return messageList.IsEmpty;
        }
        private void SvuotaCampi()
        {
            // Resets the counter fields so that a copied numbering does not continue from its
            // source's last number and date.
            Entity.Anno = (short)0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
