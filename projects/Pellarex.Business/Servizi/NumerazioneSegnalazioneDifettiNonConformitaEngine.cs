/*
 * Manages a yearly numbering record for defect or non-conformity report classes, identified by
 * year and CodiceClasse. A new record takes the year of the application date and starts as not in
 * use. Opening a saved record for editing sets ClasseOrdineUtilizzata by querying production
 * document headers in PRDDocTeste. Saving a new record reports a duplicate found in
 * QLTClassiSegnalazioneDifettiNonConformita. Copies made from a template or from another entity
 * keep the source year, while their last date and last number are cleared.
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
    public class NumerazioneSegnalazioneDifettiNonConformitaEngine : CardEngineBase
    {
        protected NumerazioneSegnalazioneDifettiNonConformitaEngine(string item) : base(item) { }

        /// <summary>
        /// Casts mBusinessEntity on each access; it throws if the stored entity has another type.
        /// </summary>
        protected NumerazioneSegnalazioneDifettiNonConformitaEntity Entity
        {
            get { return (NumerazioneSegnalazioneDifettiNonConformitaEntity)mBusinessEntity; }
        }
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The cast to short is lossless because a year never exceeds 9999.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            // A record not yet saved has no production documents, so it starts as not in use.
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The usage query runs only on an editing read, so browsing costs no extra query per
            // row.
            if (!onlyBrowsing)
            {
                Entity.ClasseOrdineUtilizzata = ProduzioniEsistenti();
            }
            return Entity;
        }
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Only a new record can duplicate an existing year and class, so only the Added state
            // runs the check.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Clears the template's counter fields after the base has copied them.
            SvuotaCampi();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            SvuotaCampi();
            // The copy has not been saved yet, so it cannot be in use.
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }

        /// <summary>
        /// A duplicate is reported if a row has the same year and CodClasse.
        /// </summary>
        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            System.Data.DataTable dsSql = new System.Data.DataTable();
            DataParameters parameters = new DataParameters();
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            parameters.Add(new DataParameter("@Anno", DataType.Decimal, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            // TOP 1 is enough because only existence is tested; the selected IdClasse is never
            // read.
            sql.Append("SELECT TOP 1 IdClasse ");
            sql.Append("FROM QLTClassiSegnalazioneDifettiNonConformita ");
            sql.Append("WHERE Anno = @Anno ");
            sql.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(dsSql, sql.ToString(), parameters);
            if (dsSql.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }
            // The result is false when the list holds any message, including messages added by
            // base.CheckUpdate.
            return messageList.IsEmpty;
        }

        /// <summary>
        /// Returns true if at least one PRDDocTeste header of type
        /// ProduzioneDaSegnalazioneDifettiRichiestaConformita has this CodiceClasse and a
        /// DataRegistrazione falling in year Anno. YEAR() compares only the calendar year, so the
        /// date within the year does not matter. With no rows the result stays false.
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
            // Each call opens its own DataDB from DataDBFactory rather than using a connection
            // passed in.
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
        /// Only the last date and last number are cleared; the copied Anno is left as it is.
        /// </summary>
        private void SvuotaCampi()
        {
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
    }
}
