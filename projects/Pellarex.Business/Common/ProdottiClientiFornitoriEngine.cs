/*
 * Maintains the customer or supplier links of one article, chosen by Entity.TipoAnagrafica.
 * Cliente uses MAGArticoliClienti and RigaProdottiClienti rows; any other value uses
 * MAGArticoliFornitori and RigaProdottiFornitori. Both Read overloads load the discount count and
 * quantity precisions from company parameters, then fill ProdottiCliFor either as paged data for
 * browsing or as a temp table built from GetSqlString. CheckUpdate queries that temp table and
 * adds errors or warnings. DeletePreviousData removes the article's stored links, and Update
 * stamps the article code on the temp rows and copies back every row not marked Deleted.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Qualita;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Common
{
    public class ProdottiClientiFornitoriEngine : ActiveCardEngineBase
    {
        protected ProdottiClientiFornitoriEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// A direct cast, so it throws if mBusinessEntity holds another type.
        /// </summary>
        protected ProdottiClientiFornitoriEntity Entity 
        { 
            get 
            { 
                return (ProdottiClientiFornitoriEntity)mBusinessEntity; 
            } 
        }

        protected override AbstractActiveCardEntity Read()
        {
            base.Read();
            // Discounts come from the sales parameters for customers and from the purchase
            // parameters otherwise. GetUpdateSqlString later uses this count to decide how many
            // PercUltimoSconto columns are copied.
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                ParametriAziendaVendite parAzVen = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
                Entity.NumeroSconti = parAzVen.NumeroScontiVendita;
            }
            else
            {
                ParametriAziendaAcquisti parAzAcq = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
                Entity.NumeroSconti = parAzAcq.NumeroScontiAcquisto;
            }

            ParametriAziendaMagazzino parAziendaMag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.PrecisioneQuantita = parAziendaMag.PrecisioneQuantita;
            Entity.PrecisioneQuantitaMagazzino = parAziendaMag.PrecisioneQuantitaMagazzino;

            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                // The row type must match the SELECT, so the same TipoAnagrafica branch picks both
                // the typed row and the query text.
                Entity.ProdottiCliFor = CreateTempTable<RigaProdottiClienti>("ProdottiCliFor", GetSqlString(),
                    new DataParameter("Articolo", DataType.String, string.Empty));
            }
            else
            {
                Entity.ProdottiCliFor = CreateTempTable<RigaProdottiFornitori>("ProdottiCliFor", GetSqlString(),
                    new DataParameter("Articolo", DataType.String, string.Empty));
            }

            return mBusinessEntity;
        }

        /// <summary>
        /// When onlyBrowsing is set, the rows are a paged read of ProdottiClienti or
        /// ProdottiFornitori filtered by the article. Otherwise they go into the writable temp
        /// table that the checks and the save path query.
        /// </summary>
        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            string tableName = string.Empty;
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                ParametriAziendaVendite parAzVen = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
                Entity.NumeroSconti = parAzVen.NumeroScontiVendita;
                tableName = "ProdottiClienti";
            }
            else
            {
                ParametriAziendaAcquisti parAzAcq = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
                Entity.NumeroSconti = parAzAcq.NumeroScontiAcquisto;
                tableName = "ProdottiFornitori";
            }

            ParametriAziendaMagazzino parAziendaMag = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.PrecisioneQuantita = parAziendaMag.PrecisioneQuantita;
            Entity.PrecisioneQuantitaMagazzino = parAziendaMag.PrecisioneQuantitaMagazzino;

            // Only the temp-table branch gives ProdottiCliFor a TableName that the SQL in
            // CheckUpdate, PrepareUpdate and Update can use.
            if(onlyBrowsing)
            {
                if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
                {
                    Entity.ProdottiCliFor = CreatePagedData<RigaProdottiClienti>(tableName,
                        new DataParameters(new DataParameter("Articolo", DataType.String, Entity.Articolo)));
                }
                else
                {
                    Entity.ProdottiCliFor = CreatePagedData<RigaProdottiFornitori>(tableName,
                        new DataParameters(new DataParameter("Articolo", DataType.String, Entity.Articolo)));
                }
            }
            else
            {
                if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
                {
                    Entity.ProdottiCliFor = CreateTempTable<RigaProdottiClienti>("ProdottiCliFor", GetSqlString(),
                        new DataParameter("Articolo", DataType.String, Entity.Articolo));
                }
                else
                {
                    Entity.ProdottiCliFor = CreateTempTable<RigaProdottiFornitori>("ProdottiCliFor", GetSqlString(),
                        new DataParameter("Articolo", DataType.String, Entity.Articolo));
                }
            }
            return mBusinessEntity;
        }

        /// <summary>
        /// Every check appends to messageList. The duplicate check instead returns a flag and adds
        /// a single error, however many duplicates there are.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            if (CheckClienteFornitoreDuplicato())
            {
                messageList.Add(new MessageItem("Anagrafica duplicata", -1, MessageType.Error));
            }

            CheckClienteFornitoreAssente(messageList);

            CheckClienteFornitoreGestisciMultipli(messageList);

            // The cross-article code check only raises warnings, so WarningOff skips it
            // completely.
            if (!Entity.WarningOff)
            {
                CheckProdottoClienteFornitoreDuplicato(messageList);
            }
            // The qualification class checks run only when the Qualita module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                CheckClasseQualificazione(messageList);
            }
        }

        /// <summary>
        /// Stamps the current article code on every row of the temp table, with no WHERE clause, so
        /// rows added in the grid carry it as well. It uses its own DataDB instead of the db passed
        /// to Update.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodArt", DataType.String, Entity.Articolo));
            sb.AppendFormat("UPDATE {0} SET CodArt = @CodArt", Entity.ProdottiCliFor.TableName);
            db.ExecuteCommand(sb.ToString(), parameters);
        }

        /// <summary>
        /// Deletes all stored links of this article from the real table chosen by TipoAnagrafica.
        /// The rows still in the temp table are written back by Update.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            StringBuilder sb = new StringBuilder();
            string tableName = string.Empty;
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                tableName = "MAGArticoliClienti";
            }
            else
            {
                tableName = "MAGArticoliFornitori";
            }

            DataParameter parameter = new DataParameter("Articolo", "Articolo", tableName, DataType.String, Operator.Equal, Entity.Articolo);
            sb.AppendFormat("DELETE FROM {0} WHERE CodArt = @Articolo", tableName);
            db.ExecuteCommand(sb.ToString(), parameter);
        }

        /// <summary>
        /// When the card is Deleted, nothing is inserted back.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);
            if (Entity.EntityState != CardEntityState.Deleted)
            {
                // Repeats the stamp from PrepareUpdate, this time on the db that the save passes
                // in.
                db.ExecuteCommand(UpdateRigheArticoli(), new DataParameter("CodArt", DataType.String, Entity.Articolo));
                DataParameters parameters = new DataParameters();
                // Rows whose TempTableColumnState equals Deleted are left out of the
                // INSERT…SELECT. @UltimaModifica gives every copied row the same current time.
                parameters.Add(new DataParameter("TempTableColumnState", DataType.Int, CardEntityState.Deleted));
                parameters.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));
                db.ExecuteCommand(GetUpdateSqlString(), parameters);
            }
        }

        /// <summary>
        /// Virtual so derived engines can replace it; the statement has no WHERE clause and changes
        /// every temp row.
        /// </summary>
        protected virtual string UpdateRigheArticoli()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} ", Entity.ProdottiCliFor.TableName);
            sb.Append("SET CodArt = @CodArt ");
            return sb.ToString();
        }

        protected virtual string GetSqlString()
        {
            StringBuilder sb = new StringBuilder();
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("SELECT MAGArticoliClienti.CodArt,MAGArticoliClienti.IDAnagrafica,MAGArticoliClienti.CostoSped, ");
                sb.Append("MAGArticoliClienti.QtaMin,MAGArticoliClienti.ArtCliente,MAGArticoliClienti.QtaUltVen,MAGArticoliClienti.CodUnMis,MAGArticoliClienti.ImpUltVen,");
                sb.Append("MAGArticoliClienti.DataUltVen,MAGArticoliClienti.UltCodPag,MAGArticoliClienti.UltSconto,MAGArticoliClienti.PercUltimoSconto1, ");
                sb.Append("MAGArticoliClienti.PercUltimoSconto2,MAGArticoliClienti.PercUltimoSconto3,MAGArticoliClienti.PercUltimoSconto4,MAGArticoliClienti.IdMemoNote,");
                sb.Append("MAGArticoliClienti.CodUltDivisa,MAGArticoliClienti.TipoArticolo,MAGArticoliClienti.TipoDocumento,MAGArticoliClienti.IdDocumento,MAGArticoliClienti.IdRiga, ");
                sb.Append("STDAnagrafiche.RagioneSociale, MAGAnagraficaArticoli.CodUnMisBase, ");
                sb.Append("MAGArticoliClienti.GestisciMultipli ");
                sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                sb.Append("FROM MAGArticoliClienti ");
                sb.Append("INNER JOIN STDAnagrafiche ON MAGArticoliClienti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
                sb.Append("INNER JOIN MAGAnagraficaArticoli ON MAGArticoliClienti.CodArt = MAGAnagraficaArticoli.CodArt ");
                sb.AppendFormat("WHERE MAGAnagraficaArticoli.CodArt = @Articolo ");
                sb.Append("ORDER BY STDAnagrafiche.RagioneSociale ");
            }
            else
            {
                // Unlike the customer query, the supplier query also brings Tempo, the validity
                // dates, LottoRiordino, LeadTime and CodClasseQualificazione.
                sb.Append("SELECT MAGArticoliFornitori.CodArt,MAGArticoliFornitori.IDAnagrafica,MAGArticoliFornitori.UltSconto,MAGArticoliFornitori.PercUltimoSconto1,MAGArticoliFornitori.PercUltimoSconto2,");
                sb.Append("MAGArticoliFornitori.PercUltimoSconto3,MAGArticoliFornitori.PercUltimoSconto4,MAGArticoliFornitori.QtaMin,MAGArticoliFornitori.CostoSped,MAGArticoliFornitori.QtaUltAcq,");
                sb.Append("MAGArticoliFornitori.CodUnMis, ");
                sb.Append("MAGArticoliFornitori.ImpUltAcq,MAGArticoliFornitori.CodUltDivisa,MAGArticoliFornitori.DataUltAcq,MAGArticoliFornitori.UltCodPag,MAGArticoliFornitori.ArtFornitore,");
                sb.Append("MAGArticoliFornitori.Tempo,MAGArticoliFornitori.UltTempo,MAGArticoliFornitori.DataInValidita,MAGArticoliFornitori.DataFinValidita,MAGArticoliFornitori.LottoRiordino,");
                sb.Append("MAGArticoliFornitori.IdMemoNote,MAGArticoliFornitori.LeadTime,MAGArticoliFornitori.CodClasseQualificazione, ");
                sb.Append("MAGArticoliFornitori.TipoArticolo,MAGArticoliFornitori.TipoDocumento,MAGArticoliFornitori.IdDocumento,MAGArticoliFornitori.IdRiga, ");
                sb.Append("STDAnagrafiche.RagioneSociale, MAGAnagraficaArticoli.CodUnMisBase, ");
                sb.Append("MAGArticoliFornitori.GestisciMultipli ");
                sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                sb.Append("FROM MAGArticoliFornitori ");
                sb.Append("INNER JOIN STDAnagrafiche ON MAGArticoliFornitori.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
                sb.Append("INNER JOIN MAGAnagraficaArticoli ON MAGArticoliFornitori.CodArt = MAGAnagraficaArticoli.CodArt ");
                sb.AppendFormat("WHERE MAGAnagraficaArticoli.CodArt = @Articolo ");
                sb.Append("ORDER BY STDAnagrafiche.RagioneSociale ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds INSERT INTO the real table (columns) SELECT the same columns FROM the temp table.
        /// The column list and the select list come from mirrored branches and must stay in the
        /// same order, or values land in the wrong columns. For a supplier with NumeroSconti 2, the
        /// columns end with "GestisciMultipli, UltimaModifica, UltSconto, PercUltimoSconto1,
        /// PercUltimoSconto2)".
        /// </summary>
        protected virtual string GetUpdateSqlString()
        {
            StringBuilder sb = new StringBuilder();
            string tableName = string.Empty;
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                tableName = "MAGArticoliClienti";
            }
            else
            {
                tableName = "MAGArticoliFornitori";
            }
            sb.AppendFormat("INSERT INTO {0} ", tableName);
            sb.Append("(CodArt, IdAnagrafica, ");
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("ArtCliente, ");
            }
            else
            {
                sb.Append("ArtFornitore, ");
            }

            // LeadTime and CodClasseQualificazione exist only on supplier rows.
            if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                sb.Append("LeadTime, CodClasseQualificazione, ");
            }

            sb.Append("CostoSped, QtaMin, ");
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("DataUltVen, ");
            }
            else
            {
                sb.Append("DataUltAcq, ");
            }
            sb.Append("UltCodPag, ");
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("QtaUltVen, ImpUltVen, ");
            }
            else
            {
                sb.Append("QtaUltAcq, ImpUltAcq, ");
            }
            sb.Append("GestisciMultipli, UltimaModifica, ");
            // When NumeroSconti is zero or negative, only UltSconto is copied, and it closes the
            // column list.
            if (Entity.NumeroSconti > 0)
            {
                sb.Append("UltSconto, ");
                for (int i = 0; i < Entity.NumeroSconti; i++)
                {
                    // Only the last discount column closes the parenthesis instead of taking a
                    // comma. For example, NumeroSconti 3 gives "PercUltimoSconto1,
                    // PercUltimoSconto2, PercUltimoSconto3)".
                    if ((i + 1) < Entity.NumeroSconti)
                    {
                        sb.AppendFormat("PercUltimoSconto{0}, ", i + 1);
                    }
                    else
                    {
                        sb.AppendFormat("PercUltimoSconto{0}) ", i + 1);
                    }
                }
            }
            else
            {
                sb.Append("UltSconto) ");
            }
            sb.Append("SELECT CodArt, IdAnagrafica, ");
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("ArtCliente, ");
            }
            else
            {
                sb.Append("ArtFornitore, ");
            }

            if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                sb.Append("LeadTime, CodClasseQualificazione, ");
            }

            sb.Append("CostoSped, QtaMin, ");
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("DataUltVen, ");
            }
            else
            {
                sb.Append("DataUltAcq, ");
            }
            sb.Append("UltCodPag, ");
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("QtaUltVen, ImpUltVen, ");
            }
            else
            {
                sb.Append("QtaUltAcq, ImpUltAcq, ");
            }
            // UltimaModifica takes the parameter value, not a column of the temp table.
            sb.Append("GestisciMultipli, @UltimaModifica, ");
            if (Entity.NumeroSconti > 0)
            {
                sb.Append("UltSconto, ");
                for (int i = 0; i < Entity.NumeroSconti; i++)
                {
                    if ((i + 1) < Entity.NumeroSconti)
                    {
                        sb.AppendFormat("PercUltimoSconto{0}, ", i + 1);
                    }
                    else
                    {
                        // The select list has no closing parenthesis, so the last column only ends
                        // with a space before FROM.
                        sb.AppendFormat("PercUltimoSconto{0} ", i + 1);
                    }
                }
            }
            else
            {
                sb.Append("UltSconto ");
            }
            // Rows marked Deleted in the temp table are not written back.
            sb.AppendFormat("FROM {0} WHERE TempTableColumnState <> @TempTableColumnState", Entity.ProdottiCliFor.TableName);
            return sb.ToString();
        }

        /// <summary>
        /// Controlla che non ci siano duplicati del codice Articolo del fornitore/cliente
        /// </summary>
        /// <returns>Se ci sono duplicati ritorna true</returns>
        private bool CheckClienteFornitoreDuplicato()
        {
            // Groups the temp rows by article and anagrafica, skipping rows marked Deleted. Any
            // group with more than one row means the same customer or supplier appears twice; for
            // example, two rows with IdAnagrafica 5 count as 2, and the method returns true.
            bool result = false;

            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("TempTableColumnState", DataType.Int, CardEntityState.Deleted);
            DataTable dtRead = new DataTable();

            sb.Append("SELECT CodArt, COUNT(IdAnagrafica) ");
            sb.AppendFormat("FROM {0}", Entity.ProdottiCliFor.TableName);
            sb.Append("WHERE TempTableColumnState <> @TempTableColumnState ");
            sb.Append("GROUP BY CodArt, IdAnagrafica ");
            sb.Append("HAVING COUNT(IdAnagrafica) > 1");

            db.ExecuteRead(dtRead, sb.ToString(), parameter);

            if (dtRead.Rows.Count > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Controlla che non ci siano righe vuote all'interno della gridview
        /// </summary>
        private void CheckClienteFornitoreAssente(MessageList msgList)
        {
            // Adds one error per temp row that has an item code for the customer or supplier but
            // IdAnagrafica 0. Each row is identified by its IdColumn.
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtRead = new DataTable();
            //Controllo cliente/Fornitore assente
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
            {
                sb.Append("SELECT ArtCliente, IdAnagrafica, IdColumn ");
                sb.AppendFormat("FROM {0}", Entity.ProdottiCliFor.TableName);
                sb.Append("WHERE ArtCliente <> '' and IdAnagrafica = 0");
            }
            else
            {
                sb.Append("SELECT ArtFornitore, IdAnagrafica, IdColumn ");
                sb.AppendFormat("FROM {0}", Entity.ProdottiCliFor.TableName);
                sb.Append("WHERE ArtFornitore <> '' and IdAnagrafica = 0");
            }
            db.ExecuteRead(dtRead, sb.ToString());
            if (dtRead.Rows.Count > 0)
            {
                foreach (DataRow dr in dtRead.Rows)
                {
                    // IdColumn fills the {0} placeholder of the message.
                    msgList.Add(new MessageItem("Inserire Anagrafica alla riga {0}", -1, MessageType.Error, new string[] { dr["IdColumn"].ToString() }));
                }
            }
        }

        /// <summary>
        /// Controlla che sulle righe non sia stata attivata l'opzione Gestisci Multipli se la quantità vendibile/ordinabile è a zero
        /// </summary>
        private void CheckClienteFornitoreGestisciMultipli(MessageList msgList)
        {
            // Adds one error per temp row that has GestisciMultipli set while QtaMin is zero.
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtRead = new DataTable();

            sb.Append("SELECT QtaMin, GestisciMultipli, IdColumn ");
            sb.AppendFormat("FROM {0}", Entity.ProdottiCliFor.TableName);
            sb.Append("WHERE QtaMin = 0 and GestisciMultipli = 1");
            db.ExecuteRead(dtRead, sb.ToString());
            if (dtRead.Rows.Count > 0)
            {
                foreach (DataRow dr in dtRead.Rows)
                {
                    msgList.Add(new MessageItem("Non è possibile Gestire i Multipli se quantità vendibile/ordinabile è a zero, alla riga {0}", -1, MessageType.Error, new string[] { dr["IdColumn"].ToString() }));
                }
            }
        }

        /// <summary>
        /// Controlla che il codice articolo del Cliente/Fornitore non sia già associato a un altro prodotto
        /// </summary>
        private void CheckProdottoClienteFornitoreDuplicato(MessageList msgList)
        {
            // Warns when an item code of the customer or supplier in the temp table is already
            // stored for the same IdAnagrafica on a different article. Null and empty codes are
            // ignored, and each matching stored row gives one warning.
            DataDB db = DataDBFactory.DBCreate();
            DataParameter parameter = new DataParameter("CodArt", DataType.String, Entity.Articolo);
            DataTable dt = new DataTable();
            string sqlString;

            string tableName = "MAGArticoliClienti";
            string anagFields = "ArtCliente";
            if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                tableName = "MAGArticoliFornitori";
                anagFields = "ArtFornitore";
            }

            // The table and column names inserted here come only from the fixed literals above and
            // from the temp table name.
            sqlString = $@"SELECT ACF.{anagFields}, ACF.CodArt, T.RagioneSociale 
                     FROM {tableName} ACF
                     INNER JOIN {Entity.ProdottiCliFor.TableName} T
	                     ON ACF.{anagFields} = T.{anagFields}  AND ACF.IDAnagrafica = T.IDAnagrafica
                     WHERE ACF.CodArt <> @CodArt AND ISNULL(ACF.{anagFields}, '') <> ''";

            db.ExecuteRead(dt, sqlString.ToString(), parameter);

            if (dt.Rows.Count > 0)
            {
                string anag = "Cliente";
                if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
                {
                    anag = "Fornitore";
                }

                foreach (DataRow dr in dt.Rows)
                {
                    msgList.Add(new MessageItem("Il Codice Articolo " + anag + " associato a " + dr["RagioneSociale"].ToString() +
                        " è già utilizzato per l'articolo " + dr["CodArt"].ToString(), -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Returns the supplier's own CodClasseQualificazione from STDAnagraficaFornitori, or an
        /// empty string when there is no row for it.
        /// </summary>
        private string GetClasseQualificazioneFornitore(int idAnagrafica)
        {
            string result = "";

            DataDB db = DataDBFactory.DBCreate();
            DataTable dtRead = new DataTable();

            string sqlString = "SELECT CodClasseQualificazione FROM STDAnagraficaFornitori WHERE IdAnagrafica = @IdAnagrafica";

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, idAnagrafica));

            db.ExecuteRead(dtRead, sqlString.ToString(), parameters);

            if (dtRead.Rows.Count > 0)
            {
                result = dtRead.Rows[0].GetField<string>("CodClasseQualificazione");
            }

            return result;
        }

        /// <summary>
        /// Suppliers only. For each temp row, compares the class set on the row with the supplier's
        /// own class. A row class on a supplier without a class is an error. Otherwise, when both
        /// classes are valid, the row may not grant Qualificato, AmmetteOrdini or AmmetteRDO that
        /// the supplier's class lacks, and at most one such error is reported per row.
        /// </summary>
        private void CheckClasseQualificazione(MessageList messageList)
        {
            if (Entity.TipoAnagrafica == TipoAnagrafica.Fornitore)
            {
                foreach (RigaProdottiFornitori rigaProdottiClienti in Entity.ProdottiCliFor)
                {
                    // Runs one database query per row.
                    string classeQualificazioneFornitore = GetClasseQualificazioneFornitore(rigaProdottiClienti.IDAnagrafica);

                    // When both classes are blank, control goes to the else branch, and the
                    // IsValid checks decide whether anything is reported.
                    if (string.IsNullOrWhiteSpace(classeQualificazioneFornitore) && !string.IsNullOrWhiteSpace(rigaProdottiClienti.ClasseQualificazione))
                    {
                        messageList.Add(new MessageItem($"La classe di qualificazione del fornitore {rigaProdottiClienti.RagioneSociale} non è presente in anagrafica, impossibile impostare la classe {rigaProdottiClienti.ClasseQualificazione} sulla riga", -1, MessageType.Error));
                    }
                    else
                    {
                        ClasseQualificazioneFornitore classeQualifica = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(AlbeTor, classeQualificazioneFornitore);
                        ClasseQualificazioneFornitore classeQualificazioneRiga = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(AlbeTor, rigaProdottiClienti.ClasseQualificazione);
                        // For example, a supplier class that is not qualified with a row class
                        // that is qualified gives the first error. If both are qualified but only
                        // the row admits orders, the second error is given instead.
                        if (classeQualifica.IsValid && classeQualificazioneRiga.IsValid && !classeQualifica.Qualificato && classeQualificazioneRiga.Qualificato)
                        {
                            messageList.Add(new MessageItem($"Il fornitore {rigaProdottiClienti.RagioneSociale} secondo la sua classe di qualificazione non risulta qualificato, impossibile impostare la classe {rigaProdottiClienti.ClasseQualificazione} sulla riga, perché incongruente", -1, MessageType.Error));
                        }
                        else if (classeQualifica.IsValid && classeQualificazioneRiga.IsValid && !classeQualifica.AmmetteOrdini && classeQualificazioneRiga.AmmetteOrdini)
                        {
                            messageList.Add(new MessageItem($"Il fornitore {rigaProdottiClienti.RagioneSociale} secondo la sua classe di qualificazione non può emettere ordini, impossibile impostare la classe {rigaProdottiClienti.ClasseQualificazione} sulla riga, perché incongruente", -1, MessageType.Error));
                        }
                        else if (classeQualifica.IsValid && classeQualificazioneRiga.IsValid && !classeQualifica.AmmetteRDO && classeQualificazioneRiga.AmmetteRDO)
                        {
                            messageList.Add(new MessageItem($"Il fornitore {rigaProdottiClienti.RagioneSociale} secondo la sua classe di qualificazione non può emettere RDA e RDO, impossibile impostare la classe {rigaProdottiClienti.ClasseQualificazione} sulla riga, perché incongruente", -1, MessageType.Error));
                        }
                    }
                }
            }
        }
    }
}
