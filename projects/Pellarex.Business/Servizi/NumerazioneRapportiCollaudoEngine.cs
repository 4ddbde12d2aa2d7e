/*
 * Manages a yearly numbering record for test-report classes, identified by year and CodiceClasse.
 * A new record takes the year of the application date and starts as not in use. Opening a saved
 * record for editing sets ClasseOrdineUtilizzata by querying PRDDocTeste directly instead of a
 * data layer. Saving a new record reports a duplicate found in STDClassiRapportiCollaudo. Copies
 * made from a template or from another entity keep the copied year, while their last date and last
 * number are cleared.
 */
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    public class NumerazioneRapportiCollaudoEngine : CardEngineBase
    {
        protected NumerazioneRapportiCollaudoEngine(string item) : base(item) { }

        /// <summary>
        /// Casts mBusinessEntity on each access; it throws if the stored entity is of another type.
        /// </summary>
        protected NumerazioneRapportiCollaudoEntity Entity
        {
            get { return (NumerazioneRapportiCollaudoEntity)mBusinessEntity; }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // A calendar year is at most 9999, so the cast to short is lossless.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            // A new record has no production documents yet, so it starts as not in use.
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The PRDDocTeste query runs only when the record is opened for editing, not while
            // browsing.
            if (!onlyBrowsing)
            {
                Entity.ClasseOrdineUtilizzata = ProduzioniEsistenti();
            }
            return Entity;
        }
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Only new records can clash with an existing year and class, so only the Added state
            // is checked.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Runs after the template copy, so the template's last date and last number are
            // replaced by empty values.
            SvuotaCampi();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            // The copy is unsaved and therefore not in use, whatever the source entity's flag was.
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }

        /// <summary>
        /// A duplicate is reported if the year and CodClasse match one row. The
        /// return value is false if any message is present, including earlier ones.
        /// </summary>
        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dsSql = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            parameters.Add(new DataParameter("@Anno", DataType.Decimal, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            // TOP 1 is enough because only the existence of a row is tested.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM STDClassiRapportiCollaudo ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            return messageList.IsEmpty;
        }

        /// <summary>
        /// Returns true when PRDDocTeste holds at least one document of type
        /// ProduzioneDaSegnalazioneDifettiRichiestaConformita with this CodiceClasse, registered in
        /// year Anno. YEAR() compares only the calendar year of DataRegistrazione, so a document
        /// registered on any day of that year matches. With no rows, retVal stays false.
        /// </summary>
        private bool ProduzioniEsistenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dsSql = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder sql = new StringBuilder();
            bool retVal = false;

            parameters.Add(new DataParameter("@Anno", DataType.Decimal, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Decimal, TipologiaDocumento.ProduzioneDaSegnalazioneDifettiRichiestaConformita));
            // The query opens a new DataDB from DataDBFactory; it does not use a connection from
            // the save path.
            sql.Append("SELECT TOP 1 IdDoc ");
            sql.Append("FROM PRDDocTeste ");
            sql.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            sql.Append("AND TipoDocumento = @TipoDocumento ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Only the last date and last number are cleared; Anno keeps the value copied from the
        /// source.
        /// </summary>
        private void SvuotaCampi()
        {
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
