/*
 * Edits a warehouse causale card whose per-index actions are stored as columns prefixed "Flag" in
 * MAGCausaliMagazzino. Both Read overloads find these columns from the table schema and build
 * Entity.Indici. On save, UpdateProgressivi writes each index back with one UPDATE per column.
 * Explosion parameters are kept in STDParametriEsplosioneDistinta, keyed by causale code and the
 * Stampante family; they are read with the card and deleted before it. CheckUpdate validates the
 * second causale of depot-to-depot moves and raises warnings. Whether the causale is in use comes
 * from queries on movement and document rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Magazzino
{
    public class CausaliMagazzinoEngine : CardEngineBase
    {
        protected CausaliMagazzinoEngine(string item): base(item) { }

        protected CausaliMagazzinoEntity Entity { get { return (CausaliMagazzinoEntity)mBusinessEntity; } }

        /// <summary>
        /// A new card reads one row only to get the column schema. Every Flag column becomes an
        /// index whose action is ConvertiAzione(0), so an empty table still yields the indexes.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            var sqlString = new StringBuilder();
            var DetailTable = new DataTable();

            var db = DataDBFactory.DBCreate();

            sqlString.Append("SELECT TOP 1 * FROM MAGCausaliMagazzino");
            db.ExecuteRead(DetailTable, sqlString.ToString());

            foreach (DataColumn col in DetailTable.Columns)
            {
                // For a column named FlagXyz, the test sees the prefix (Caption defaults to
                // ColumnName) and the index is named Xyz, because Remove(0, 4) strips the
                // four-character prefix.
                if (col.Caption.Substring(0, 4) == "Flag")
                {
                    Entity.Indici.Add(new IndiciCausaleMagazzino(col.ColumnName.Remove(0, 4), Entity.ConvertiAzione(0)));
                }
            }
            // These are defaults for a new card: the explosion parameters use the Stampante family
            // and the causale is shown.
            Entity.CodaParametriEsplosioneDB.Famiglia = TipoFamigliaDocumento.Stampante;
            Entity.MostraCausale = true;
            return mBusinessEntity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            var db = DataDBFactory.DBCreate();
            var sqlString = new StringBuilder();
            sqlString.Append("SELECT * FROM MAGCausaliMagazzino WHERE CodCausale = @codCausale");
            var dtCausale = new DataTable();
            // pkValue is cast to string, so the key must be a string. Rows[0] below requires that
            // the code matches a row.
            db.ExecuteRead(dtCausale, sqlString.ToString(), new DataParameter("@codCausale", DataType.String, (string)pkValue));
            foreach (DataColumn col in dtCausale.Columns)
            {
                if (col.Caption.Substring(0, 4) == "Flag")
                {
                    // Here the stored integer in each Flag column is converted with
                    // ConvertiAzione, instead of the 0 used for a new card.
                    Entity.Indici.Add(new IndiciCausaleMagazzino(col.ColumnName.Remove(0, 4), Entity.ConvertiAzione(dtCausale.Rows[0].GetField<int>(col.ColumnName))));
                }
            }

            // The explosion parameters and the in-use flag are reloaded from the database on each
            // read of an existing card.
            Entity.CodaParametriEsplosioneDB = LeggiParametriEsplosioneDistinta();
            Entity.CausaleUtilizzata = CheckCausaleMovimentata();
            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // A card built from another entity always starts as not used, without querying
            // movements.
            Entity.CausaleUtilizzata = false;
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // The second causale is checked only for depot-to-depot moves that name one. These
            // messages are errors, unlike the warnings below.
            if (Entity.MovimentoDaDepositoADeposito
                && !String.IsNullOrWhiteSpace(Entity.Causale2))
            {
                var Causale2 = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.Causale2);

                // The second causale must act on availability with a sign that is set and differs
                // from the first. For example, equal signs, or Nessuno on the second causale,
                // produce the error.
                if (Entity.FlagQtaDisponibile == Causale2.FlagQtaDisponibile
                    || Causale2.FlagQtaDisponibile == Segno.Nessuno)
                {
                    messageList.Add(new MessageItem("L'azione sul disponibile della Seconda Causale di Magazzino non è congruente con l'azione sul disponibile della Prima Causale.", -1, MessageType.Error));
                }

                if (Causale2.MovimentoDaDepositoADeposito == true)
                {
                    messageList.Add(new MessageItem("La Seconda Causale di Magazzino non può essere Movimento da Deposito a Deposito.", -1, MessageType.Error));
                }
            }

            // Warnings are raised only when WarningOff is false. The error checks above run in
            // every case.
            if (!Entity.WarningOff)
            {
                // The warning fires for DaData against ANumero, and for ANumero against DaData or
                // DaNumero. Other combinations pass.
                if ((Entity.IncrementaBollettario == TipoControparte.DaData && Entity.TipoControparte == TipoControparte.ANumero)
                    || (Entity.IncrementaBollettario == TipoControparte.ANumero && (Entity.TipoControparte == TipoControparte.DaData || Entity.TipoControparte == TipoControparte.DaNumero)))
                {
                    messageList.Add(new MessageItem("Il Tipo di Bollettario è opposto al Tipo di Controparte", -1, "TipoControparte", MessageType.Warning));
                }

                if (Entity.MovimentoDaDepositoADeposito)
                {
                    if (String.IsNullOrWhiteSpace(Entity.Causale2))
                    {
                        messageList.Add(new MessageItem("Manca la Causale di Default Secondaria", -1, "Causale2", MessageType.Warning));
                    }
                    if (String.IsNullOrWhiteSpace(Entity.Deposito2))
                    {
                        messageList.Add(new MessageItem("Manca il Deposito di Default Secondario", -1, "Deposito2", MessageType.Warning));
                    }
                }
            }
            CheckCausaleMovimentata();
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // These keys are set after base.PrepareUpdate, so they override base values. The
            // explosion parameters are saved under the current causale code, in the Stampante
            // family, never as default.
            Entity.CodaParametriEsplosioneDB.Proprieta = Entity.Causale;
            Entity.CodaParametriEsplosioneDB.Famiglia = TipoFamigliaDocumento.Stampante;
            Entity.CodaParametriEsplosioneDB.Predefinito = false;
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
            // UpdateProgressivi updates the causale row through the same db, so it runs after
            // base.Update has written the card.
            UpdateProgressivi(db);
        }

        protected override void Delete(DataDB db)
        {
            // Explosion parameters for this causale are removed first, on the same db, and then
            // the card itself is deleted.
            DeleteParametriEsplosioneDistinta(db, TipoFamigliaDocumento.Stampante, Entity.Causale);
            base.Delete(db);
        }

        protected void DeleteParametriEsplosioneDistinta(DataDB db, TipoFamigliaDocumento famiglia, string codProprieta)
        {
            StringBuilder SQLString = new StringBuilder();
            DataParameters dataparams = new DataParameters();

            dataparams.Add(new DataParameter("@CodProprieta", DataType.String, codProprieta));
            dataparams.Add(new DataParameter("@Famiglia", DataType.String, famiglia));

            SQLString.Append("DELETE FROM STDParametriEsplosioneDistinta ");
            SQLString.Append("WHERE CodProprieta = @CodProprieta AND Famiglia = @Famiglia ");

            db.ExecuteCommand(SQLString.ToString(), dataparams);
        }

        /// <summary>
        /// The column name is rebuilt as "Flag" plus the index name, which reverses the prefix
        /// stripped in Read. ConvertiAzioneReverse turns the action back into the stored integer,
        /// and one UPDATE runs per index.
        /// </summary>
        private void UpdateProgressivi(DataDB db)
        {
            string prefisso = String.Empty;
            string sqlString;
            foreach (IndiciCausaleMagazzino indice in Entity.Indici)
            {
                prefisso = "Flag" + indice.QtaValDeposito;
                sqlString = "UPDATE MAGCausaliMagazzino SET " + prefisso + " = @TipoAzione WHERE CodCausale = @CodCausale";
                var dataparams = new DataParameters();
                dataparams.Add(new DataParameter("CodCausale", DataType.String, Entity.Causale));
                dataparams.Add(new DataParameter("TipoAzione", DataType.Int, Entity.ConvertiAzioneReverse(indice.TipoAzione)));
                db.ExecuteCommand(sqlString, dataparams);
            }
        }

        private ParametriEsplosioneDistintaBaseCausaliMagazzinoEntity LeggiParametriEsplosioneDistinta()
        {
            var result = new ParametriEsplosioneDistintaBaseCausaliMagazzinoEntity();
            var SQLString = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            var dataparams = new DataParameters();
            dataparams.Add(new DataParameter("@Causale", DataType.String, Entity.Causale));
            dataparams.Add(new DataParameter("@Famiglia", DataType.Int, TipoFamigliaDocumento.Stampante));
            SQLString.Append("SELECT * FROM STDParametriEsplosioneDistinta ");
            SQLString.Append("WHERE CodProprieta = @Causale AND Famiglia = @Famiglia ");

            // The row matching this causale and the Stampante family is read into the entity
            // object.
            db.ExecuteRead(result, SQLString.ToString(), dataparams);
            return result;
        }

        /// <summary>
        /// Tests three pairs of row and detail tables in order: warehouse movements, then ATT
        /// document rows, then PAS document rows. It stops at the first pair that has a row with
        /// this causale, and TOP 1 keeps each query to an existence test.
        /// </summary>
        private bool CheckCausaleMovimentata()
        {
            bool causaleMovimentata = false;
            var sqlString = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var dt = new DataTable();
            var dataparams = new DataParameters();
            dataparams.Add(new DataParameter("@Causale", DataType.String, Entity.Causale));
            sqlString.Append("SELECT TOP 1 CodCausale FROM MAGMovRighe ");
            sqlString.Append("INNER JOIN MAGMovDettaglioRighe ON MAGMovRighe.IdMovMag = MAGMovDettaglioRighe.IdMovMag AND MAGMovRighe.IdRiga = MAGMovDettaglioRighe.IdRiga ");
            sqlString.Append("WHERE CodCausale = @Causale");
            db.ExecuteRead(dt, sqlString.ToString(), dataparams);
            if (dt.Rows.Count > 0)
            {
                causaleMovimentata = true;
            }
            else
            {
                // The same DataTable and parameters are reused. A later query is reached only when
                // dt returned no rows, so leftover rows cannot give a false match.
                sqlString.Clear();
                sqlString.Append("SELECT TOP 1 CodDep FROM ATTDocRighe ");
                sqlString.Append("INNER JOIN ATTDocDettaglioRighe ON ATTDocRighe.IdDoc = ATTDocDettaglioRighe.IdDoc AND ATTDocRighe.IdRiga = ATTDocDettaglioRighe.IdRiga ");
                sqlString.Append("WHERE CodCausale = @Causale");
                db.ExecuteRead(dt, sqlString.ToString(), dataparams);
                if (dt.Rows.Count > 0)
                {
                    causaleMovimentata = true;
                }
                else
                {
                    sqlString.Clear();
                    sqlString.Append("SELECT TOP 1 CodDep FROM PASDocRighe ");
                    sqlString.Append("INNER JOIN PASDocDettaglioRighe ON PASDocRighe.IdDoc = PASDocDettaglioRighe.IdDoc AND PASDocRighe.IdRiga = PASDocDettaglioRighe.IdRiga ");
                    sqlString.Append("WHERE CodCausale = @Causale");
                    db.ExecuteRead(dt, sqlString.ToString(), dataparams);
                    if (dt.Rows.Count > 0)
                    {
                        causaleMovimentata = true;
                    }
                }
            }
            return causaleMovimentata;
        }
    }
}
