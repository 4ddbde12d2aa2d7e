/*
 * Handles the card for work-order numbering, keyed by year and class code. New records take the
 * application year and start as unused. On a full read, PASDocTeste is queried directly to set
 * ClasseOrdineUtilizzata. Copies clear only the last date and last number, so unlike the other
 * numbering engines they keep the source year. Inserts are rejected as duplicates when
 * STDClassiOrdiniLavorazione already has the year and class. There is no order-type filter, so
 * each year and class pair can hold only one numbering.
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
    public class NumerazioneOrdiniLavorazioneEngine : CardEngineBase
    {
        #region Construttori

        protected NumerazioneOrdiniLavorazioneEngine(string item) : base(item) { }
        
        #endregion
        #region Proprietà

        /// <summary>
        /// Casts mBusinessEntity on each access; a different entity type makes the cast throw.
        /// </summary>
        protected NumerazioneOrdiniLavorazioneEntity Entity
        {
            get { return (NumerazioneOrdiniLavorazioneEntity)mBusinessEntity; }
        }

        #endregion
        #region Metodi

        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.Anno = (Int16)UserContext.Current.DataApplicazione.Year;
            // A new record cannot yet have documents, so the usage flag starts false without a
            // query.
            Entity.ClasseOrdineUtilizzata = false;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            if (!onlyBrowsing)
            {
                // Only full reads pay for the document lookup. Browsed rows keep the flag produced
                // by the base read.
                Entity.ClasseOrdineUtilizzata = LavorazioniEsistenti();
            }
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Running the duplicate search only for added records avoids finding the row being
            // modified.
            if (mBusinessEntity.EntityState == CardEntityState.Added)
            {
                OkAggiorna(messageList);
            }
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // SvuotaCampi leaves Anno untouched, so the copy keeps the source year but restarts
            // from last number 0 and the null date.
            SvuotaCampi();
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


        /// <summary>
        /// Matches year and CodiceClasse; any row adds the duplicate message.
        /// </summary>
        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            DataParameters parameters = new DataParameters();
            StringBuilder sbQueryWhere = new StringBuilder();

            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));

            sbQueryWhere.Append("SELECT TOP 1 IdClasse ");
            sbQueryWhere.Append("FROM STDClassiOrdiniLavorazione ");
            sbQueryWhere.Append("WHERE Anno = @Anno ");
            sbQueryWhere.Append("AND CodClasse = @CodClasse");

            db.ExecuteRead(dt, sbQueryWhere.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }

            return messageList.IsEmpty;
        }

        /// <summary>
        /// Returns true when at least one work-order document registered in the entity's year uses
        /// the entity's class code. The result drives ClasseOrdineUtilizzata.
        /// </summary>
        private bool LavorazioniEsistenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            DataParameters parameters = new DataParameters();
            StringBuilder sbQueryWhere = new StringBuilder();
            bool lavorazioni = false;

            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            // The document type comes from the TipologiaDocumento enum, so only work orders count,
            // not other documents in PASDocTeste sharing the class code.
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, Pellarex.Enum.TipologiaDocumento.OrdineLavorazione));

            sbQueryWhere.Append("SELECT TOP 1 IdDoc ");
            sbQueryWhere.Append("FROM PASDocTeste ");
            // Documents are matched on the year part of DataRegistrazione. For example, a document
            // registered in year 2000 matches only a numbering whose Anno is 2000.
            sbQueryWhere.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            sbQueryWhere.Append("AND TipoDocumento = @TipoDocumento ");
            sbQueryWhere.Append("AND CodClasse = @CodClasse");

            db.ExecuteRead(dt, sbQueryWhere.ToString(), parameters);
            // TOP 1 keeps the read to a single row, since only existence matters.
            if (dt.Rows.Count > 0)
            {
                lavorazioni = true;
            }

            return lavorazioni;
        }

        private void SvuotaCampi()
        {
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }

        #endregion
    }
}
