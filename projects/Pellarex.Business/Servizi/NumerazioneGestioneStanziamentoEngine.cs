/*
 * Manages a yearly numbering record for allocation-management classes, identified by year and
 * class code. A new record takes the year of the application date. A record copied from a template
 * or from another entity has its year, last date and last number cleared by SvuotaCampi, and its
 * in-use flag reset. Opening a saved record for editing asks ControlliNumerazioniDataLayer whether
 * the class is already used in that year. Saving a new record reports a duplicate when
 * BDGClassiGestioneStanziamento already holds the same year and class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneGestioneStanziamentoEngine : CardEngineBase
    {
        protected NumerazioneGestioneStanziamentoEngine(string item)
            : base(item)
        {
        }
        /// <summary>
        /// Casts mBusinessEntity on every access; it throws if the base engine holds an entity of
        /// another type.
        /// </summary>
        protected NumerazioneGestioneStanziamentoEntity Entity
        {
            get
            {
                return (NumerazioneGestioneStanziamentoEntity)mBusinessEntity;
            }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The year of the application date always fits in a short, so the cast is lossless.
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
            // The duplicate check applies only to new records; updates to an existing row are not
            // checked.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Called after the base copy, so the reset values replace whatever the template
            // carried.
            SvuotaCampi();
            // The copy is a new record, so it is not marked as already in use.
            Entity.ClasseInterventoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseInterventoUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Skipped while browsing, so listing records costs no extra query per row.
            if (!onlyBrowsing)
            {
                ControlliNumerazioniDataLayer controlliDataLayer = CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
                // The year is widened from short to int for the data-layer call; the result marks
                // whether the class already appears in use for that year.
                Entity.ClasseInterventoUtilizzata = controlliDataLayer.ClasseContrattoStanziamentoUtilizzata((int)Entity.Anno, Entity.Classe);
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
            // Only whether a row exists matters; TOP 1 stops at the first match.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM BDGClassiGestioneStanziamento ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // The result is IsEmpty of the whole list, so it is false as soon as any message is
            // present, not only the duplicate one.
            return messageList.IsEmpty;
        }
        private void SvuotaCampi()
        {
            // Clears the year, the last date (set to DBHelper.NullDateValue) and the last number,
            // so numbering for the copy starts from zero.
            Entity.Anno = (short)0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
