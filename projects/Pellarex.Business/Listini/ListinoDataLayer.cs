/*
 * Validates and saves price lists (listini) by running SQL against temporary working tables and
 * the STDListino* tables. GetSqlStringCommand is the single source of SQL text: it maps a
 * SqlCommand value to a statement and splices up to three temp-table names into it, while callers
 * bind the @ parameters. The Check* methods run those statements through the shared DataDB and
 * turn each returned row into an Italian MessageItem on the caller's MessageList. CheckProdotti
 * also collects the ids and codes of offending rows. The Max*, First* and GetMaxIds* methods read
 * the numbering values used when rows are added. Most check and insert queries skip rows whose
 * TempTableColumnState equals the deleted value, so the named temp tables must already exist with
 * that column.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

using Pellarex.Common;
using static Pellarex.EstroAF.DataParameter;

namespace Pellarex.Listini
{   
    /// <summary>
    /// Base data layer for price-list entities. Its constructor is protected, so it is reached only
    /// through derived classes. Every method is virtual except MaxNrRigaValidita, so a derived
    /// layer can replace a single check or a single SQL text.
    /// </summary>
    public class ListinoDataLayer : DataLayerBase
    {
        /// <summary>
        /// Database access object, created once per instance by the constructor and shared by every
        /// query method; no method here opens or closes it explicitly.
        /// </summary>
        private DataDB db;

        /// <summary>
        /// itemName is passed to DataLayerBase unchanged; db is built here, so it exists before any
        /// check or read method can run.
        /// </summary>
        protected ListinoDataLayer(string itemName) : base(itemName) 
        {
            this.db = DataDBFactory.DBCreate();
        }
        #region CheckProdotti
        /// <summary>
        /// Runs up to four independent checks on the product-row temp table righeProdotti, plus
        /// righeValidita for the last one, and reports every failure rather than stopping at the
        /// first. idRigaErrati and codiciProdotto are caller-owned lists that are only appended to,
        /// so a product failing several checks is added once per failed check. fromImportazione
        /// picks the import variants of the queries. listinoARicarico skips the price check and
        /// changes the unit-of-measure message. fromVariazione skips the validity check.
        /// </summary>
        public virtual void CheckProdotti(MessageList messageList, string righeProdotti, string righeValidita, bool fromImportazione, bool listinoARicarico, List<int> idRigaErrati, bool fromVariazione, List<string> codiciProdotto)
        {
            DataTable dt = new DataTable();
            // This set holds only the deleted-state value and is reused for every check query
            // below, since none of them binds anything else.
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
            // Finds duplicates. CheckArticoli groups by IdValidita, CodArt and CodUnMis, so the
            // same product and unit may repeat across different validities; the import variant
            // leaves out IdValidita and flags any repeat in the whole table. For example, two
            // non-deleted rows with product X and unit PZ in one validity give one result row.
            db.ExecuteRead(dt, GetSqlStringCommand(fromImportazione ? SqlCommand.CheckArticoliImportazione : SqlCommand.CheckArticoli, righeProdotti, string.Empty, string.Empty), pars);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    // A group whose CodArt is null also comes back from the GROUP BY; it is
                    // skipped here, so this step never reports rows without a product code.
                    if (dt.Rows[r].Field<string>("CodArt") != null)
                    {
                        // A null CodUnMis becomes an empty string so the message has a value for
                        // both placeholders.
                        messageList.Add(new MessageItem("L'articolo {0} con unità di misura {1} è presente più volte nella lista degli Articoli.", -1, MessageType.Error, new string[] {dt.Rows[r].Field<string>("CodArt").ToString(),dt.Rows[r].Field<string>("CodUnMis") ?? string.Empty }));
                        if (fromImportazione == true)
                        {
                            StringBuilder sb = new StringBuilder(); ;
                            // The duplicate query returns no row ids, so in import mode a second
                            // query looks up an IdRiga for the product. It matches on CodArt only
                            // and TOP 1 yields a single row, so at most one id per duplicate group
                            // is recorded.
                            sb.AppendFormat("SELECT TOP 1 IdRiga FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted AND CodArt = @CodArt", righeProdotti);
                            // A separate parameter set is needed because this lookup also binds
                            // @CodArt, which the shared set does not carry.
                            DataParameters parsRiga = new DataParameters();
                            parsRiga.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
                            parsRiga.Add(new DataParameter("@CodArt", DataType.String, dt.Rows[r].Field<string>("CodArt")));
                            DataTable dtRiga = new DataTable();
                            db.ExecuteRead(dtRiga, sb.ToString(), parsRiga);
                            if (dtRiga.Rows.Count > 0)
                            {
                                idRigaErrati.Add(dtRiga.Rows[0].Field<int>("IdRiga"));
                            }
                        }
                        // The product code is recorded in both modes, even when the import lookup
                        // found no row id.
                        codiciProdotto.Add(dt.Rows[r].Field<string>("CodArt").ToString());
                    }
                }
            }

            // A fresh DataTable for each query keeps the columns and rows of the previous result
            // from mixing with the next one.
            dt = new DataTable();
            // The value check is skipped for a listino a ricarico, so there a row may carry zero
            // price, zero discounts and zero discount amount without an error.
            if (!listinoARicarico)
            {
                // Both variants select non-deleted rows that have ValoreUnitario, all four
                // PercentualeSconto and ImportoSconto at 0 and UtilizzaScalaQta not equal to 1.
                // Rows with UtilizzaScalaQta = 1 are checked per bracket in CheckQuantita instead.
                db.ExecuteRead(dt, GetSqlStringCommand(fromImportazione ? SqlCommand.CheckArticoli2Importazione : SqlCommand.CheckArticoli2, righeProdotti, string.Empty, string.Empty), pars);
                if (dt.Rows.Count > 0)
                {
                    for (int r = 0; r < dt.Rows.Count; r++)
                    {
                        if (dt.Rows[r].Field<string>("CodArt") != null)
                        {
                            messageList.Add(new MessageItem("Per l'articolo {0} occorre inserire il valore unitario, una percentuale di sconto o lo sconto a valore", -1, MessageType.Error, new string[] { DataTableHelper.GetField<string>(dt.Rows[r], "CodArt") }));
                            idRigaErrati.Add(dt.Rows[r].Field<int>("IdRiga"));
                            codiciProdotto.Add(dt.Rows[r].Field<string>("CodArt").ToString());
                        }
                    }
                }
            }
            dt = new DataTable();
            // Rows with a null or empty CodUnMis come back with their IdRiga. Rows with a null
            // CodArt are skipped, as in the checks above. Only the message text depends on
            // listinoARicarico; the row id and code are collected either way.
            db.ExecuteRead(dt, GetSqlStringCommand(fromImportazione ? SqlCommand.SelectForUpdateCodUnMisImportazione : SqlCommand.CheckUnitaMisura, righeProdotti, string.Empty, string.Empty), pars);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    if (dt.Rows[r].Field<string>("CodArt") != null)
                    {
                        if (!listinoARicarico)
                            messageList.Add(new MessageItem("Per L'articolo {0} non è stata indica l'Unità di Misura.", -1, MessageType.Error, new string[] { dt.Rows[r].Field<string>("CodArt") }));
                        else
                            messageList.Add(new MessageItem("Per L'articolo {0} non è stata indica l'Unità di Misura. Impostare l'unità di misura in anagrafica.", -1, MessageType.Error, new string[] { dt.Rows[r].Field<string>("CodArt") }));

                        idRigaErrati.Add(dt.Rows[r].Field<int>("IdRiga"));
                        codiciProdotto.Add(dt.Rows[r].Field<string>("CodArt").ToString());
                    }
                }
            }
            // The validity check runs only outside a variazione and only when a validity table
            // name is given; an empty or blank name skips it.
            if (!fromVariazione)
            {
                if (!string.IsNullOrWhiteSpace(righeValidita))
                {
                    dt = new DataTable();
                    // CheckPresenzaProdotti joins validities to product rows and returns one row
                    // per non-deleted product row whose CodArt is null or empty, so a validity
                    // with three such rows yields three identical messages. DescrizioneValidita is
                    // built in SQL from the start and end dates in style 103 (dd/mm/yyyy).
                    db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckPresenzaProdotti, righeValidita, righeProdotti, string.Empty), pars);
                    if (dt.Rows.Count > 0)
                    {
                        for (int r = 0; r < dt.Rows.Count; r++)
                        {
                            messageList.Add(new MessageItem("Per la Validità {0} sono presenti righe senza Codice Prodotto.", -1, MessageType.Error, new string[] { dt.Rows[r].Field<string>("DescrizioneValidita") }));
                        }
                    }
                }
            }
        }
        #endregion
                
        #region CheckQuantita
        /// <summary>
        /// Validates the quantity-bracket temp table against its product rows and validities with
        /// three queries, each adding one error per returned row. All three join validity, product
        /// row and bracket on IdValidita and IdRiga, and ignore rows marked deleted at any of the
        /// three levels, so a bracket under a deleted product or validity is never reported.
        /// </summary>
        public virtual void CheckQuantita(MessageList messageList, string tabellaValidita, string tabellaRighe, string tabellaRigheQuantita)
        {
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
            // CheckQuantita1 flags brackets of products with UtilizzaScalaQta = 1 that have zero
            // price, zero discount percentages and zero discount amount; it is the per-bracket
            // counterpart of the CheckArticoli2 test in CheckProdotti.
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckQuantita1, tabellaValidita, tabellaRighe, tabellaRigheQuantita), pars);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    messageList.Add(new MessageItem("Per il prodotto {0} alla riga {1} occorre inserire il valore unitario, una percentuale di sconto o lo sconto a valore", -1,
                                MessageType.Error, new string[] { DataTableHelper.GetField<string>(dt.Rows[r], "CodArt"), DataTableHelper.GetField<int>(dt.Rows[r], "IdRigaQta").ToString() }));
                }
            }
            dt = new DataTable();
            // CheckQuantita2 flags any bracket whose QtaDa is greater than its QtaA, for example
            // 50 to 10; equal bounds pass.
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckQuantita2, tabellaValidita, tabellaRighe, tabellaRigheQuantita), pars);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    messageList.Add(new MessageItem("Per il prodotto {0} alla riga {1} la quantità iniziale è maggiore della quantità finale", -1,
                                MessageType.Error, new string[] { DataTableHelper.GetField<string>(dt.Rows[r], "CodArt"), DataTableHelper.GetField<int>(dt.Rows[r], "IdRigaQta").ToString() }));
                }
            }
            dt = new DataTable();
            // CheckQuantita3 pairs each bracket with the one whose IdRigaQta is one higher in the
            // same product row, and flags the pair when the next QtaDa is not above the current
            // QtaA. Brackets 1–10 and 10–20 are flagged because 10 <= 10; 1–10 and 11–20 pass. The
            // message cites the earlier bracket, IdRigaQtaPrec. The test relies on IdRigaQta
            // following ascending QtaDa, which UpdateIdRigaQtaModale produces.
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckQuantita3, tabellaValidita, tabellaRighe, tabellaRigheQuantita), pars);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    messageList.Add(new MessageItem("Per il prodotto {0} alla riga {1} la quantità finale è maggiore della quantità iniziale della riga successiva", -1,
                                MessageType.Error, new string[] { DataTableHelper.GetField<string>(dt.Rows[r], "CodArt"), DataTableHelper.GetField<int>(dt.Rows[r], "IdRigaQtaPrec").ToString() }));
                }
            }
        }                          
        #endregion
                                
        #region CheckDataValiditaListino
        /// <summary>
        /// Reports validity periods that overlap another non-deleted period of the same listino,
        /// reading the master temp table of RigheListinoMS.
        /// </summary>
        public virtual void CheckDataValiditaListino(MessageList messageList, ListinoEntity listinoEntity)
        {
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
            // The query joins the table to itself on IdListino with a different IdValidita and
            // tests four overlap shapes: start inside the other period and end at or after its
            // end; end inside and start at or before its start; fully contained; fully containing.
            // Periods days 1–90 and 60–180 are both returned. Periods sharing a boundary day, such
            // as 1–90 and 90–180, also overlap, since BETWEEN is inclusive. The start >= end test
            // sits inside the same join, so it applies only when another non-deleted period
            // exists. GROUP BY reports each offending period once.
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckDataValiditaListino, listinoEntity.RigheListinoMS.Master.TableName, string.Empty, string.Empty), pars);
            // decimalData is the current user's FormatInfo, used to format both dates of each
            // message.
            FormatInfo decimalData = CurrentUserContext.Data(UserContext.Current);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    // Every overlap shape compares both of T's dates, so a period with a null date
                    // never matches, and Field<DateTime> always receives a value here.
                    messageList.Add(new MessageItem("La riga validità con data inizio {0} e data fine {1} è incongruente", -1, MessageType.Error, new string[] { dt.Rows[r].Field<DateTime>("DataInizioValidita").ToString(decimalData), dt.Rows[r].Field<DateTime>("DataFineValidita").ToString(decimalData) }));
                }
            }

        }
        #endregion

        #region CheckDataFineValiditaListino
        /// <summary>
        /// Reports non-deleted periods that have a start date but no end date. For an entity still
        /// in Added state the filter uses IdListino 0 rather than the entity's IdListino.
        /// </summary>
        public virtual void CheckDataFineValiditaListino(MessageList messageList, ListinoEntity listinoEntity)
        {
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
            if (listinoEntity.EntityState == CardEntityState.Added)
                pars.Add(new DataParameter("@IdListino", DataType.Int, 0));
            else
                pars.Add(new DataParameter("@IdListino", DataType.Int, listinoEntity.IdListino));
            // isnull(date,0) turns a null into the base date that 0 converts to, so a null and
            // that base date are treated alike: the start must be set and the end must be missing.
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckDataFineValiditaListino, listinoEntity.RigheListinoMS.Master.TableName, string.Empty, string.Empty), pars);
            FormatInfo decimalData = CurrentUserContext.Data(UserContext.Current);
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    messageList.Add(new MessageItem("La riga validità con data inizio {0} ha la data fine validità nulla", -1,
                        MessageType.Error, new string[] { dt.Rows[r].Field<DateTime>("DataInizioValidita").ToString(decimalData) }));
                }
            }
        }
        #endregion

        #region CheckPresenzaDataValidita
        /// <summary>
        /// Adds one error when the validity temp table has no non-deleted period. COUNT always
        /// returns one row, so the Rows.Count test only guards an empty result; the decision rests
        /// on Validita being 0.
        /// </summary>
        public virtual void CheckPresenzaDataValidita(MessageList messageList, ListinoEntity listinoEntity)
        {
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckPresenzaDataListino, listinoEntity.RigheListinoMS.Master.TableName, string.Empty, string.Empty), pars);
            if (dt.Rows.Count > 0)
            {
                if (DataTableHelper.GetField<int>(dt.Rows[0], "Validita") == 0)
                {
                    messageList.Add(new MessageItem("Non sono state specificate Date di Validità per il Listino corrente", -1, MessageType.Error));
                }
            }
        } 
        #endregion

        #region CheckPresenzaRigheProdottiDataValidita
        /// <summary>
        /// Checks each non-deleted period of the listino for product rows. The LEFT JOIN keeps
        /// periods without matches, and COUNT(R.IdValidita) counts only matched rows, so such a
        /// period comes back with NumeroRighe 0. As in CheckDataFineValiditaListino, an Added
        /// entity is filtered on IdListino 0.
        /// </summary>
        public virtual void CheckPresenzaRigheProdottiDataValidita(MessageList messageList, ListinoEntity listinoEntity)
        {
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            if (listinoEntity.EntityState == CardEntityState.Added)
                pars.Add(new DataParameter("@IdListino", DataType.Int, 0));
            else
                pars.Add(new DataParameter("@IdListino", DataType.Int, listinoEntity.IdListino));
            pars.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, (int)TempTableColumnState.Deleted));
            db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckPresenzaRigheProdottiDataListino, listinoEntity.RigheListinoMS.Master.TableName, listinoEntity.RigheListinoMS.Slave.TableName, string.Empty), pars);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (DataTableHelper.GetField<int>(row, "NumeroRighe") == 0)
                    {
                        // Only this check adds a Warning rather than an Error, so a period without
                        // product rows is reported but not as an error.
                        messageList.Add(new MessageItem("Non sono state inserite righe per la Data di Validità {0}", -1, MessageType.Warning, new string[] { DataTableHelper.GetField<string>(row, "DescrizioneValidita") }));
                    }
                }
            }
        } 
        #endregion

        #region CheckEsistenzaListino
        /// <summary>
        /// Guards against a second listino of the same kind. Listini of type AnagraficoCliente or
        /// AnagraficoFornitore must be unique per type and IdAnagrafica; every other type must be
        /// unique per type and DescrizioneListino. Both queries exclude the listino's own
        /// IdListino, so re-saving an existing listino does not match itself.
        /// </summary>
        public virtual void CheckEsistenzaListino(MessageList messageList, ListinoEntity listinoEntity)
        {
            DataTable dt = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@TipoListino", DataType.Int, listinoEntity.TipoListino));
            pars.Add(new DataParameter("@IdListino", DataType.Int, listinoEntity.IdListino));
            if (listinoEntity.TipoListino == TipoListino.AnagraficoCliente || listinoEntity.TipoListino == TipoListino.AnagraficoFornitore)
            {
                pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, listinoEntity.IdAnagrafica));
                db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckEsistenzaListinoAnagrafico, string.Empty, string.Empty, string.Empty), pars);
            }
            else
            {
                pars.Add(new DataParameter("@DescrizioneListino", DataType.String, listinoEntity.DescrizioneListino));
                db.ExecuteRead(dt, GetSqlStringCommand(SqlCommand.CheckEsistenzaListinoAziendale, string.Empty, string.Empty, string.Empty), pars);
            }
            if (dt.Rows.Count > 0)
            {
                for (int r = 0; r < dt.Rows.Count; r++)
                {
                    if (listinoEntity.TipoListino == TipoListino.AnagraficoCliente || listinoEntity.TipoListino == TipoListino.AnagraficoFornitore)
                    {
                        // For anagraphic types the message names the party kind, cliente or
                        // fornitore, with the RagioneSociale read from STDAnagrafiche; one message
                        // is added per conflicting listino found.
                        messageList.Add(new MessageItem("Il listino per il {0} {1} è già presente", -1, MessageType.Error, new string[] { listinoEntity.TipoListino == TipoListino.AnagraficoCliente ? "cliente" : "fornitore", dt.Rows[r].Field<string>("RagioneSociale") }));
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Il listino {0} è già presente", -1, MessageType.Error, new string[] { dt.Rows[r].Field<string>("DescrizioneListino") }));
                    }
                }
            }
        } 
        #endregion

        #region MaxIdValidita
        public virtual int MaxIdValidita(DataParameters par)
        {
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, this.GetSqlStringCommand(SqlCommand.ReadMaxIdValidita, string.Empty, string.Empty, string.Empty), par);
            if (dt.Rows.Count != 0)
            {
                return DataTableHelper.GetField<int>(dt.Rows[0], "MaxIdValidita");
            }
            return 0;
        }
        #endregion
        #region MaxNrRigaValidita
        /// <summary>
        /// Reads MaxNrRigaValidita from the first result row, or returns 0 when no row comes back.
        /// </summary>
        public int MaxNrRigaValidita(DataParameters par)
        {
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, this.GetSqlStringCommand(SqlCommand.ReadMaxNrRigaValidita, string.Empty, string.Empty, string.Empty), par);
            if (dt.Rows.Count != 0)
            {
                return DataTableHelper.GetField<int>(dt.Rows[0], "MaxNrRigaValidita");
            }
            return 0;
        }
        #endregion
        #region FirstIdValidita
        /// <summary>
        /// Returns the lowest IdValidita of the listino in par. TOP 1 with ORDER BY returns no row
        /// when the listino has no validity, so 0 then means none exists.
        /// </summary>
        public virtual int FirstIdValidita(DataParameters par)
        {
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, this.GetSqlStringCommand(SqlCommand.ReadFirstIdValidita, string.Empty, string.Empty, string.Empty), par);
            if (dt.Rows.Count != 0)
            {
                return DataTableHelper.GetField<int>(dt.Rows[0], "FirstIdValidita");
            }
            return 0;
        }
        #endregion
        #region GetMaxIdsAnagraficheListini
        /// <summary>
        /// Gives the next NrRiga and IdRiga for a new link between the anagrafica and a listino.
        /// The SQL adds 1 to the current maxima, so maxima 4 and 7 give outputs 5 and 8. Any zero
        /// read back is raised to 1, so both outputs are at least 1. An aggregate without GROUP BY
        /// returns one row even when no links exist, so the empty-table branch only covers a result
        /// with no row at all.
        /// </summary>
        public virtual void GetMaxIdsAnagraficheListini(int idAnagrafica, out int nrRiga, out int idRiga)
        {
            int nrRigaOut, idRigaOut;
            nrRigaOut = idRigaOut = 0;
            DataTable dt = new DataTable();
            // A single DataParameter is passed rather than a DataParameters set, since the query
            // binds only @IdAnagrafica.
            DataParameter par = new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica);
            db.ExecuteRead(dt, this.GetSqlStringCommand(SqlCommand.GetMaxIdsAnagrafiche, string.Empty, string.Empty, string.Empty), par);
            if (dt.Rows.Count == 0)
            {
                nrRigaOut = 1;
                idRigaOut = 1;
            }
            else
            {
                nrRigaOut = DataTableHelper.GetField<int>(dt.Rows[0], "NrRiga");
                idRigaOut = DataTableHelper.GetField<int>(dt.Rows[0], "IdRiga");
                if (nrRigaOut == 0)
                    nrRigaOut++;
                if (idRigaOut == 0)
                    idRigaOut++;
            }
            nrRiga = nrRigaOut;
            idRiga = idRigaOut;
        }
        #endregion

        #region GetRigheNuoviArticoliImportati
        /// <summary>
        /// Lists imported rows of tempTable whose product code is missing from
        /// MAGAnagraficaArticoli, mapped onto RigaProdottoListinoCommon. The LEFT JOIN with
        /// A.CodArt IS NULL keeps only unmatched rows, so every column taken from A is null in the
        /// result. Rows with TempTableColumnState 3 are left out.
        /// </summary>
        public virtual List<RigaProdottoListinoCommon> GetRigheNuoviArticoliImportati(string tempTable)
        {
            string sql = $@" SELECT * 
                                          FROM {tempTable} T 
                                          LEFT JOIN  MAGAnagraficaArticoli A ON T.CodArt = A.CodArt
                                          WHERE T.Importato = 1 AND T.TempTableColumnState <> 3 AND A.CodArt IS NULL";
            return db.ExecuteRead<List<RigaProdottoListinoCommon>>(sql);
        }
        #endregion

        #region GetSqlStringCommand        
        /// <summary>
        /// Maps each SqlCommand value to its SQL text. The three table names are substituted where
        /// a case uses {0}, {1} or {2}-style placeholders. Most multi-table cases take the validity
        /// table first, the product-row table second and the bracket table third; single-table
        /// cases use the first slot, and UpdateIdRigaQuantita takes the bracket table first. @
        /// parameters are left for the caller to bind. Short cases return their text directly;
        /// longer ones build it in sb and reach the final return.
        /// </summary>
        public virtual string GetSqlStringCommand(SqlCommand command, string nomeTempTable, string nomeTempTable2, string nomeTempTable3)
        {
            StringBuilder sb = new StringBuilder();
            switch (command)
            {
                case SqlCommand.ReadArticoli:
                    // Copies the stored product rows of @IdListino into a new temp table through
                    // SELECT INTO, adding the working columns Importato and StatoOperazione, both
                    // 0, which later update and insert cases read. The LEFT JOIN keeps rows whose
                    // product is no longer in MAGAnagraficaArticoli, with null Descrizione and
                    // FineValidita.
                    sb.Append("SELECT STDListinoRighe.IdListino, IdValidita, IdRiga, NrRiga, MAGAnagraficaArticoli.TipoArticolo, STDListinoRighe.CodArt, STDListinoRighe.CodUnMis, ValoreUnitario, ");
                    sb.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, UtilizzaScalaQta, ");
                    sb.Append("MAGAnagraficaArticoli.Descrizione, MAGAnagraficaArticoli.FineValidita, CodListino, STDListinoRighe.UltimaModifica, CAST(0 AS BIT) AS Importato, StatoOperazione = 0 ");
                    sb.AppendFormat("INTO {0} ", nomeTempTable);
                    sb.Append("FROM STDListinoRighe  ");
                    sb.Append("LEFT JOIN MAGAnagraficaArticoli ON STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
                    sb.Append("WHERE IdListino = @IdListino ");
                    sb.Append("ORDER BY STDListinoRighe.CodArt ");
                    break;
                case SqlCommand.ReadArticoliImportazione:
                    // Import variant limited to one validity (@IdValidita) and ordered by IdRiga.
                    // Each extra column starts at 0 or empty text and serves as a per-row flag for
                    // the import.
                    sb.Append("SELECT STDListinoRighe.IdListino, STDListinoRighe.IdValidita, STDListinoRighe.IdRiga, STDListinoRighe.NrRiga, ");
                    sb.Append("MAGAnagraficaArticoli.TipoArticolo, ");
                    sb.Append("STDListinoRighe.CodArt, STDListinoRighe.CodUnMis, ValoreUnitario , ");
                    sb.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3 , PercentualeSconto4 , ");
                    sb.Append("ImportoSconto, UtilizzaScalaQta, ");
                    sb.Append("MAGAnagraficaArticoli.Descrizione, MAGAnagraficaArticoli.FineValidita, CAST('' AS TEXT) AS StringaLetturaFile, ");
                    sb.Append("CAST(0 AS BIT) AS Modificato, CAST(0 AS BIT) AS AggiuntoNuovo, CAST(0 AS BIT) AS AggiuntoAListino, ");
                    sb.Append("CAST(0 AS INT) AS OperazioneAnagrafica, CAST(0 AS INT) AS OperazioneListino, CAST(0 AS BIT) AS ArticoloNonPresente, StatoOperazione = 0 ");
                    sb.AppendFormat("INTO {0} ", nomeTempTable);
                    sb.Append("FROM STDListinoRighe  ");
                    sb.Append("LEFT JOIN STDListinoValidita ON STDListinoRighe.IdListino = STDListinoValidita.IdListino AND STDListinoRighe.IdValidita = STDListinoValidita.IdValidita ");
                    sb.Append("LEFT JOIN MAGAnagraficaArticoli ON STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
                    sb.AppendFormat("WHERE STDListinoRighe.IdListino = @IdListino AND STDListinoRighe.IdValidita = @IdValidita ");
                    sb.Append("ORDER BY STDListinoRighe.IdRiga ");
                    break;
                case SqlCommand.ReadQuantita:
                    // Copies the brackets of @IdListino into a temp table. The inner join to
                    // STDListinoRighe brings the product's UtilizzaScalaQta and CodArt and drops
                    // brackets without a product row; UpdateIdRigaQuantita later joins on that
                    // CodArt.
                    sb.Append("SELECT STDListinoRigheQta.IdListino, STDListinoRigheQta.IdValidita, STDListinoRigheQta.IdRiga, STDListinoRigheQta.IdRigaQta, NrRigaQta, QtaDa, QtaA, STDListinoRigheQta.ValoreUnitario, ");
                    sb.Append("STDListinoRigheQta.PercentualeSconto1, STDListinoRigheQta.PercentualeSconto2, STDListinoRigheQta.PercentualeSconto3, STDListinoRigheQta.PercentualeSconto4, ");
                    sb.Append("STDListinoRigheQta.ImportoSconto, UtilizzaScalaQta, STDListinoRigheQta.CodListino, CodArt, StatoOperazione = 0 ");
                    sb.AppendFormat("INTO {0} ", nomeTempTable);
                    sb.Append("FROM STDListinoRigheQta  ");
                    sb.Append("INNER JOIN STDListinoRighe ON STDListinoRigheQta.IdListino = STDListinoRighe.IdListino AND STDListinoRigheQta.IdValidita = STDListinoRighe.IdValidita ");
                    sb.Append("AND STDListinoRigheQta.IdRiga = STDListinoRighe.IdRiga ");
                    sb.AppendFormat("WHERE STDListinoRigheQta.IdListino = @IdListino ");
                    sb.Append("ORDER BY STDListinoRigheQta.IdRiga ");
                    break;
                case SqlCommand.ReadValidita:
                    // MaxIdRigaProdotti holds, per validity, the highest stored product IdRiga, or
                    // 0 when the validity has none; the newest IdValidita comes first.
                    sb.Append("SELECT IdListino, IdValidita, NrRiga, DataInizioValidita, DataFineValidita, ");
                    sb.Append("MaxIdRigaProdotti = ISNULL((SELECT MAX(IDRIGA) FROM STDListinoRighe WHERE STDListinoRighe.IdListino = STDListinoValidita.IdListino AND STDListinoRighe.IdValidita = STDListinoValidita.IdValidita ) ,0), StatoOperazione = 0 ");
                    sb.AppendFormat("INTO {0} ", nomeTempTable);
                    sb.Append("FROM STDListinoValidita  ");
                    sb.AppendFormat("WHERE IdListino = @IdListino ");
                    sb.Append("ORDER BY STDListinoValidita.IdValidita DESC ");
                    break;
                case SqlCommand.ReadMaxIdValidita:
                    // ISNULL sits inside MAX, so with no validity rows the result is still a
                    // single null, not 0.
                    sb.Append("SELECT MAX(ISNULL(STDListinoValidita.IdValidita, 0)) AS MaxIdValidita FROM STDListinoValidita WHERE Idlistino = @IdListino ");
                    break;
                case SqlCommand.ReadFirstIdValidita:
                    sb.Append("SELECT Top 1 ISNULL(STDListinoValidita.IdValidita, 0) AS FirstIdValidita FROM STDListinoValidita WHERE Idlistino = @IdListino ORDER BY IdValidita");
                    break;
                case SqlCommand.ReadListiniAnagrafica:
                    // Lists the listini linked to @IdAnagrafica, restricted to the two types bound
                    // as @TipoListino1 and @TipoListino2. A link whose head row is missing
                    // survives the LEFT JOIN, but the type filter then drops it, since a null
                    // TipoListino matches neither value.
                    sb.Append("SELECT STDAnagraficheListini.IdListino, STDAnagraficheListini.idRiga,STDAnagraficheListini.IdAnagrafica, STDAnagraficheListini.NrRiga, STDListinoTesta.DescrizioneListino, STDListinoTesta.TipoListino FROM STDAnagraficheListini ");
                    sb.Append("LEFT JOIN STDListinoTesta ON STDAnagraficheListini.IdListino = STDListinoTesta.IdListino ");
                    sb.Append("WHERE STDAnagraficheListini.IdAnagrafica = @IdAnagrafica AND (TipoListino = @TipoListino1 OR  TipoListino = @TipoListino2)");
                    break;
                case SqlCommand.ReadListinoRiga:
                    // Finds the listino row valid on @DataRiferimento for a product and unit. The
                    // first branch matches the product directly; the second matches a variant
                    // through MAGArticoliDefinizioneVariante, using the row of its base product.
                    // Each branch has its own TOP 1, so up to two rows can come back.
                    sb.Append("SELECT TOP 1 R.CodArt, T.TipoListino, T.TipoPrezzo, V.DescrizioneValidita, R.UtilizzaScalaQta, V.DataInizioValidita, V.DataFineValidita ");
                    sb.Append("FROM STDListinoTesta T ");
                    sb.Append("INNER JOIN STDListinoValidita V ON T.IdListino = V.IdListino AND @DataRiferimento BETWEEN DataInizioValidita AND DataFineValidita ");
                    sb.Append("INNER JOIN STDListinoRighe R ON V.IdListino = R.IdListino AND V.IdValidita = R.IdValidita ");
                    sb.Append("WHERE T.IdListino = @IdListino AND R.CodArt = @CodArt AND R.CodUnMis = @CodUnMis ");
                    sb.Append("UNION ALL ");
                    sb.Append("SELECT TOP 1 MAGArticoliDefinizioneVariante.CodArt, T.TipoListino, T.TipoPrezzo, V.DescrizioneValidita, R.UtilizzaScalaQta, V.DataInizioValidita, V.DataFineValidita ");
                    sb.Append("FROM STDListinoTesta T ");
                    sb.Append("INNER JOIN STDListinoValidita V ON T.IdListino = V.IdListino AND @DataRiferimento BETWEEN DataInizioValidita AND DataFineValidita ");
                    sb.Append("INNER JOIN STDListinoRighe R ON V.IdListino = R.IdListino AND V.IdValidita = R.IdValidita ");
                    sb.Append("INNER JOIN MAGArticoliDefinizioneVariante ON R.CodArt = MAGArticoliDefinizioneVariante.CodArtBaseVariante ");
                    sb.Append("WHERE T.IdListino = @IdListino and MAGArticoliDefinizioneVariante.CodArt = @CodArt and R.CodUnMis = @CodUnMis ");
                    break;
                case SqlCommand.GetMaxIdsAnagrafiche:
                    sb.Append("SELECT MAX(ISNULL(NrRiga, 0)) + 1 AS NrRiga, MAX(ISNULL(IdRiga, 0)) + 1 AS IdRiga FROM STDAnagraficheListini WHERE IdAnagrafica = @IdAnagrafica");
                    break;
                case SqlCommand.ReadListinoRigaDettaglioMaster:
                    // The UNION ALL is wrapped in the derived table x so that a single SELECT INTO
                    // can create the table named by base.TempTablePlaceHolder. The second branch
                    // returns the rows of a base product when @CodArt is one of its variants.
                    sb.AppendFormat("SELECT x.* INTO {0} ", base.TempTablePlaceHolder);
                    sb.Append("FROM ( ");
                    // ListinoValido is 0 when @DataRiferimento falls within the period, 1 when it
                    // is past the start but outside the period, and 2 otherwise. For a period of
                    // days 10–20, day 15 gives 0, day 25 gives 1 and day 5 gives 2. Binding
                    // @IdAnagrafica or @IdListino as 0 switches that filter off.
                    sb.Append("SELECT DISTINCT CASE WHEN @DataRiferimento BETWEEN STDListinoValidita.DataInizioValidita AND STDListinoValidita.DataFineValidita THEN 0 WHEN @DataRiferimento > STDListinoValidita.DataInizioValidita THEN 1 ELSE 2 END AS ListinoValido,  ");
                    sb.Append("STDListinoTesta.IdListino, STDListinoValidita.IdValidita, STDListinoTesta.CodDivisa, STDListinoRighe.IdRiga,STDListinoTesta.TipoListino, ");
                    sb.Append("STDListinoRighe.CodListino,	STDListinoTesta.DescrizioneListino,	DescrizioneValidita,STDListinoRighe.ImportoSconto, ");
                    sb.Append("STDListinoRighe.PercentualeSconto1, STDListinoRighe.CodUnMis, STDListinoRighe.PercentualeSconto2, STDListinoRighe.PercentualeSconto3, ");
                    sb.Append("STDListinoRighe.PercentualeSconto4, STDListinoRighe.UtilizzaScalaQta, STDListinoRighe.ValoreUnitario, MAGAnagraficaArticoli.FineValidita ");
                    sb.Append("FROM STDAnagraficheListini ");
                    sb.Append("INNER JOIN STDListinoTesta ON STDAnagraficheListini.IdListino = STDListinoTesta.IdListino ");
                    sb.Append("INNER JOIN STDListinoValidita ON STDListinoTesta.IdListino = STDListinoValidita.IdListino ");
                    sb.Append("INNER JOIN STDListinoRighe ON STDListinoTesta.IdListino = STDListinoRighe.IdListino AND STDListinoValidita.IdValidita = STDListinoRighe.IdValidita ");
                    sb.Append("INNER JOIN MAGAnagraficaArticoli on STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
                    sb.Append("WHERE STDListinoRighe.CodArt = @CodArt AND STDListinoRighe.CodUnMis = @CodUnMis AND (STDAnagraficheListini.IdAnagrafica = @IdAnagrafica OR @IdAnagrafica = 0) AND ");
                    sb.Append("(@IdListino = 0 OR STDListinoTesta.IdListino = @IdListino) ");
                    sb.Append("UNION ALL ");
                    sb.Append("SELECT DISTINCT CASE WHEN @DataRiferimento BETWEEN STDListinoValidita.DataInizioValidita AND STDListinoValidita.DataFineValidita THEN 0 WHEN @DataRiferimento > STDListinoValidita.DataInizioValidita THEN 1 ELSE 2 END AS ListinoValido,  ");
                    sb.Append("STDListinoTesta.IdListino, STDListinoValidita.IdValidita, STDListinoTesta.CodDivisa, STDListinoRighe.IdRiga,STDListinoTesta.TipoListino, ");
                    sb.Append("STDListinoRighe.CodListino,	STDListinoTesta.DescrizioneListino,	DescrizioneValidita,STDListinoRighe.ImportoSconto, ");
                    sb.Append("STDListinoRighe.PercentualeSconto1, STDListinoRighe.CodUnMis, STDListinoRighe.PercentualeSconto2, STDListinoRighe.PercentualeSconto3, ");
                    sb.Append("STDListinoRighe.PercentualeSconto4, STDListinoRighe.UtilizzaScalaQta, ");
                    sb.Append("STDListinoRighe.ValoreUnitario, MAGAnagraficaArticoli.FineValidita ");
                    sb.Append("FROM STDAnagraficheListini ");
                    sb.Append("INNER JOIN STDListinoTesta ON STDAnagraficheListini.IdListino = STDListinoTesta.IdListino ");
                    sb.Append("INNER JOIN STDListinoValidita ON STDListinoTesta.IdListino = STDListinoValidita.IdListino ");
                    sb.Append("INNER JOIN STDListinoRighe ON STDListinoTesta.IdListino = STDListinoRighe.IdListino AND STDListinoValidita.IdValidita = STDListinoRighe.IdValidita ");
                    sb.Append("INNER JOIN MAGAnagraficaArticoli on STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
                    sb.Append("INNER JOIN MAGArticoliDefinizioneVariante ON STDListinoRighe.CodArt = MAGArticoliDefinizioneVariante.CodArtBaseVariante ");
                    sb.Append("WHERE MAGArticoliDefinizioneVariante.CodArt = @CodArt AND STDListinoRighe.CodUnMis = @CodUnMis AND (STDAnagraficheListini.IdAnagrafica = @IdAnagrafica OR @IdAnagrafica = 0) AND ");
                    sb.Append("(@IdListino = 0 OR STDListinoTesta.IdListino = @IdListino) ");
                    sb.Append(" ) x ");
                    break;
                case SqlCommand.ReadListinoRigaDettaglioSlave:
                    // Copies the quantity brackets from the STDViewListiniRigheQta view into the
                    // placeholder table, filtered only by @CodArt.
                    sb.Append("SELECT * ");
                    sb.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
                    sb.Append("FROM STDViewListiniRigheQta WHERE CodArt = @CodArt ");
                    break;
                case SqlCommand.ReadListinoRigaDettaglioSelezioneMaster:
                    // Like the direct branch of the master query, but without the variant branch
                    // or a unit filter, and limited to listini with a matching Ivato, TipoPrezzo 1
                    // and currency @Divisa. Here INTO follows the column list instead of wrapping
                    // a derived table.
                    sb.Append("SELECT DISTINCT CASE WHEN @DataRiferimento BETWEEN STDListinoValidita.DataInizioValidita AND STDListinoValidita.DataFineValidita THEN 0 WHEN @DataRiferimento > STDListinoValidita.DataInizioValidita THEN 1 ELSE 2 END AS ListinoValido,  ");
                    sb.Append("STDListinoTesta.IdListino, STDListinoValidita.IdValidita, STDListinoTesta.CodDivisa, STDListinoRighe.IdRiga,STDListinoTesta.TipoListino, ");
                    sb.Append("STDListinoRighe.CodListino,	STDListinoTesta.DescrizioneListino,	DescrizioneValidita,STDListinoRighe.ImportoSconto, ");
                    sb.Append("STDListinoRighe.PercentualeSconto1, STDListinoRighe.CodUnMis, STDListinoRighe.PercentualeSconto2, STDListinoRighe.PercentualeSconto3, ");
                    sb.Append("STDListinoRighe.PercentualeSconto4, STDListinoRighe.UtilizzaScalaQta, STDListinoRighe.ValoreUnitario, MAGAnagraficaArticoli.FineValidita ");
                    sb.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
                    sb.Append("FROM STDAnagraficheListini ");
                    sb.Append("INNER JOIN STDListinoTesta ON STDAnagraficheListini.IdListino = STDListinoTesta.IdListino ");
                    sb.Append("INNER JOIN STDListinoValidita ON STDListinoTesta.IdListino = STDListinoValidita.IdListino ");
                    sb.Append("INNER JOIN STDListinoRighe ON STDListinoTesta.IdListino = STDListinoRighe.IdListino AND STDListinoValidita.IdValidita = STDListinoRighe.IdValidita ");
                    sb.Append("INNER JOIN MAGAnagraficaArticoli on STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
                    sb.Append("WHERE STDListinoRighe.CodArt = @CodArt AND (STDAnagraficheListini.IdAnagrafica = @IdAnagrafica OR @IdAnagrafica = 0) AND ");
                    sb.Append("(@IdListino = 0 OR STDListinoTesta.IdListino = @IdListino) AND STDListinoTesta.Ivato = @Ivato ");
                    sb.Append("AND STDListinoTesta.TipoPrezzo = 1 AND STDListinoTesta.CodDivisa = @Divisa ");
                    break;
                case SqlCommand.ReadListinoRigaDettaglioSelezioneLeadsMaster:
                    // Same as ReadListinoRigaDettaglioSelezioneMaster, except that the links come
                    // from CRMAnagraficheListini instead of STDAnagraficheListini.
                    sb.Append("SELECT DISTINCT CASE WHEN @DataRiferimento BETWEEN STDListinoValidita.DataInizioValidita AND STDListinoValidita.DataFineValidita THEN 0 WHEN @DataRiferimento > STDListinoValidita.DataInizioValidita THEN 1 ELSE 2 END AS ListinoValido,  ");
                    sb.Append("STDListinoTesta.IdListino, STDListinoValidita.IdValidita, STDListinoTesta.CodDivisa, STDListinoRighe.IdRiga,STDListinoTesta.TipoListino, ");
                    sb.Append("STDListinoRighe.CodListino,	STDListinoTesta.DescrizioneListino,	DescrizioneValidita,STDListinoRighe.ImportoSconto, ");
                    sb.Append("STDListinoRighe.PercentualeSconto1, STDListinoRighe.CodUnMis, STDListinoRighe.PercentualeSconto2, STDListinoRighe.PercentualeSconto3, ");
                    sb.Append("STDListinoRighe.PercentualeSconto4, STDListinoRighe.UtilizzaScalaQta, STDListinoRighe.ValoreUnitario, MAGAnagraficaArticoli.FineValidita ");
                    sb.AppendFormat("INTO {0} ", base.TempTablePlaceHolder);
                    sb.Append("FROM CRMAnagraficheListini ");
                    sb.Append("INNER JOIN STDListinoTesta ON CRMAnagraficheListini.IdListino = STDListinoTesta.IdListino ");
                    sb.Append("INNER JOIN STDListinoValidita ON STDListinoTesta.IdListino = STDListinoValidita.IdListino ");
                    sb.Append("INNER JOIN STDListinoRighe ON STDListinoTesta.IdListino = STDListinoRighe.IdListino AND STDListinoValidita.IdValidita = STDListinoRighe.IdValidita ");
                    sb.Append("INNER JOIN MAGAnagraficaArticoli on STDListinoRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
                    sb.Append("WHERE STDListinoRighe.CodArt = @CodArt AND (CRMAnagraficheListini.IdAnagrafica = @IdAnagrafica OR @IdAnagrafica = 0) AND ");
                    sb.Append("(@IdListino = 0 OR STDListinoTesta.IdListino = @IdListino) AND STDListinoTesta.Ivato = @Ivato ");
                    sb.Append("AND STDListinoTesta.TipoPrezzo = 1 AND STDListinoTesta.CodDivisa = @Divisa ");
                    break;
                case SqlCommand.AlterArticoli:
                    // Makes IdListino and CodArt nullable in the product temp table, since SELECT
                    // INTO copies each column's nullability from the source; both statements go
                    // out as one batch.
                    return string.Format("ALTER TABLE {0} ALTER COLUMN IdListino int NULL; ALTER TABLE {0} ALTER COLUMN CodArt VARCHAR(50) NULL", nomeTempTable);
                case SqlCommand.AlterQuantita:
                    // Returns empty text, as no statement is defined for the bracket table.
                    return string.Empty;
                case SqlCommand.DeleteSlave:
                    // Removes every stored validity of @IdListino, not only those marked deleted
                    // in a temp table.
                    return "DELETE FROM STDListinoValidita WHERE IdListino = @IdListino";
                case SqlCommand.DeleteRigheCancellateListino:
                    // Deletes stored product rows whose temp counterpart is marked deleted.
                    // Because of the join with the validity temp table, only product rows of
                    // validities present there are touched, whatever the validity's own state.
                    sb.Append("DELETE LR ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.Append(" INNER JOIN STDListinoRighe LR ON R.IdListino = LR.Idlistino AND R.IdValidita = LR.IdValidita AND R.IdRiga = LR.IdRiga ");
                    sb.Append("WHERE R.IdListino = @IdListino ");
                    sb.Append("AND R.TempTableColumnState = @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.DeleteRigheValidita:
                    // Deletes stored validities whose temp row is marked deleted; this statement
                    // touches only STDListinoValidita.
                    sb.Append("DELETE LV ");
                    sb.AppendFormat("FROM {0} V ", nomeTempTable);
                    sb.Append("INNER JOIN STDListinoValidita LV ON V.IdValidita = LV.IdValidita AND V.IdListino = LV.IdListino ");
                    sb.Append("WHERE V.IdListino = @IdListino ");
                    sb.Append("AND V.TempTableColumnState = @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.DeleteRigheQuantita:
                    // Deletes stored brackets whose temp row is marked deleted, matched on the
                    // full key IdListino, IdValidita, IdRiga and IdRigaQta, part in the join and
                    // part in WHERE. The join with the product temp table requires the product row
                    // to be present there.
                    sb.Append("DELETE LQ ");
                    sb.AppendFormat("FROM {0} Q ", nomeTempTable3);
                    sb.Append("INNER JOIN STDListinoRigheQta LQ ON Q.IdValidita = LQ.IdValidita AND Q.IdListino = LQ.IdListino ");
                    sb.AppendFormat(" INNER JOIN {0} R ON R.IdValidita = Q.IdValidita AND R.IdRiga = Q.IdRiga ", nomeTempTable2);
                    sb.Append("WHERE Q.IdListino = @IdListino AND Q.IdValidita = LQ.IdValidita AND Q.IdRiga = LQ.IdRiga AND Q.IdRigaQta = LQ.IdRigaQta ");
                    sb.Append("AND Q.TempTableColumnState = @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.InsertArticoli:
                    // Full-save insert: copies every non-deleted product row whose validity is
                    // also non-deleted. The statement does not exclude rows already stored.
                    sb.Append("INSERT INTO STDListinoRighe ");
                    sb.Append("(IdListino, IdValidita, IdRiga ,NrRiga, CodArt, CodUnMis, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, ");
                    sb.Append("PercentualeSconto4, ImportoSconto, UtilizzaScalaQta, UltimaModifica) ");
                    sb.Append("SELECT R.IdListino, R.IdValidita, R.IdRiga, R.NrRiga, R.CodArt, R.CodUnMis, R.ValoreUnitario, R.PercentualeSconto1, R.PercentualeSconto2, R.PercentualeSconto3, ");
                    sb.Append("R.PercentualeSconto4, R.ImportoSconto, R.UtilizzaScalaQta, R.UltimaModifica ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.Append("WHERE V.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND R.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.InsertValidita:
                    // Inserts every non-deleted validity of the temp table, with no check against
                    // stored rows.
                    sb.Append("INSERT INTO STDListinoValidita ");
                    sb.Append("(IdListino, IdValidita, NrRiga, DataInizioValidita, DataFineValidita ) ");
                    sb.Append("SELECT IdListino, IdValidita, NrRiga, DataInizioValidita, DataFineValidita ");
                    sb.AppendFormat("FROM {0} ", nomeTempTable);
                    sb.Append("WHERE TempTableColumnState <> @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.InsertListinoInAnagrafica:
                    // Links a listino to an anagrafica; NrRiga and IdRiga can come from
                    // GetMaxIdsAnagraficheListini.
                    sb.Append("INSERT INTO STDAnagraficheListini ( IdAnagrafica, IdListino, TipoAnagrafica, NrRiga, IdRiga ) ");
                    sb.Append("VALUES (@IdAnagrafica, @IdListino, @TipoAnagrafica, @NrRiga, @IdRiga ) ");
                    break;
                case SqlCommand.InsertQuantita:
                    // A bracket is inserted only when its validity, its product row and the
                    // bracket itself are all non-deleted.
                    sb.Append("INSERT INTO STDListinoRigheQta ");
                    sb.Append("(IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto) ");
                    sb.Append("SELECT Q.IdListino, Q.IdValidita, Q.IdRiga, Q.IdRigaQta, Q.NrRigaQta, Q.QtaDa, Q.QtaA, Q.ValoreUnitario, Q.PercentualeSconto1, Q.PercentualeSconto2, Q.PercentualeSconto3, Q.PercentualeSconto4, Q.ImportoSconto ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.AppendFormat(" INNER JOIN {0} Q ON R.IdValidita = Q.IdValidita AND R.IdRiga = Q.IdRiga ", nomeTempTable3);
                    sb.Append("WHERE V.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND R.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.InsertRigheProdotti:
                    // Incremental-save insert: only rows whose StatoOperazione equals
                    // @TempTableColumnStateAdded, such as those marked by
                    // UpdateColumnStateImportAdded. The deleted state is not consulted here.
                    sb.Append("INSERT INTO STDListinoRighe ");
                    sb.Append("(IdListino, IdValidita, IdRiga ,NrRiga, CodArt, CodUnMis, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, ");
                    sb.Append("PercentualeSconto4, ImportoSconto, UtilizzaScalaQta, UltimaModifica) ");
                    sb.Append("SELECT R.IdListino, R.IdValidita, R.IdRiga, R.NrRiga, R.CodArt, R.CodUnMis, R.ValoreUnitario, R.PercentualeSconto1, R.PercentualeSconto2, R.PercentualeSconto3, ");
                    sb.Append("R.PercentualeSconto4, R.ImportoSconto, R.UtilizzaScalaQta, R.UltimaModifica ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.Append("WHERE R.StatoOperazione = @TempTableColumnStateAdded ");
                    break;
                case SqlCommand.InsertRigheValidita:
                    // Same pattern for validities: only rows whose StatoOperazione is the added
                    // state are inserted.
                    sb.Append("INSERT INTO STDListinoValidita ");
                    sb.Append("(IdListino, IdValidita, NrRiga, DataInizioValidita, DataFineValidita ) ");
                    sb.Append("SELECT IdListino, IdValidita, NrRiga, DataInizioValidita, DataFineValidita ");
                    sb.AppendFormat("FROM {0} ", nomeTempTable);
                    sb.Append("WHERE StatoOperazione = @TempTableColumnStateAdded ");
                    break;
                case SqlCommand.InsertRigheQuantita:
                    // Brackets marked as added are inserted when they join a validity and a
                    // product row in the temp tables; the states of the parent rows are not
                    // checked.
                    sb.Append("INSERT INTO STDListinoRigheQta ");
                    sb.Append("(IdListino, IdValidita, IdRiga, IdRigaQta, NrRigaQta, QtaDa, QtaA, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto) ");
                    sb.Append("SELECT Q.IdListino, Q.IdValidita, Q.IdRiga, Q.IdRigaQta, Q.NrRigaQta, Q.QtaDa, Q.QtaA, Q.ValoreUnitario, Q.PercentualeSconto1, Q.PercentualeSconto2, Q.PercentualeSconto3, Q.PercentualeSconto4, Q.ImportoSconto ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.AppendFormat(" INNER JOIN {0} Q ON R.IdValidita = Q.IdValidita AND R.IdRiga = Q.IdRiga ", nomeTempTable3);
                    sb.Append("WHERE Q.StatoOperazione = @TempTableColumnStateAdded ");
                    break;
                case SqlCommand.CheckArticoli:
                    // Duplicate check within each validity: the same CodArt and CodUnMis appearing
                    // more than once among non-deleted rows. CheckProdotti does not read the
                    // unnamed COUNT(*) column.
                    return string.Format("SELECT CodArt, CodUnMis, COUNT(*) FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted GROUP BY IdValidita, CodArt, CodUnMis HAVING COUNT(*) > 1 ", nomeTempTable);
                case SqlCommand.CheckArticoliImportazione:
                    // Import variant: duplicates are counted across the whole table, regardless of
                    // IdValidita.
                    return string.Format("SELECT CodArt, CodUnMis, COUNT(*) FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted GROUP BY CodArt, CodUnMis HAVING COUNT(*) > 1 ", nomeTempTable);
                case SqlCommand.CheckArticoli2:
                    // A row with UtilizzaScalaQta = 1 is exempt; its brackets are checked by
                    // CheckQuantita1 instead.
                    sb.AppendFormat("SELECT IdRiga ,CodArt FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted AND ValoreUnitario = 0 AND ", nomeTempTable);
                    sb.Append("(PercentualeSconto1 = 0 AND PercentualeSconto2 = 0 AND PercentualeSconto3 = 0 AND PercentualeSconto4 = 0) AND ImportoSconto = 0 AND ");
                    sb.Append("UtilizzaScalaQta <> 1");
                    break;
                case SqlCommand.CheckArticoli3:
                    // Same zero-value test as CheckArticoli2, but returns full rows and applies
                    // only to listini whose TipoPrezzo is 1 in STDListinoTesta, so the temp rows
                    // need an IdListino present there.
                    sb.AppendFormat("SELECT T.* FROM {0} T ", nomeTempTable);
                    sb.Append("INNER JOIN STDListinoTesta ON T.IdListino =  STDListinoTesta.IdListino ");
                    sb.Append("WHERE TempTableColumnState <> @TempTableColumnStateDeleted AND T.ValoreUnitario = 0 AND ");
                    sb.Append("(T.PercentualeSconto1 = 0 AND T.PercentualeSconto2 = 0 AND T.PercentualeSconto3 = 0 AND T.PercentualeSconto4 = 0) AND T.ImportoSconto = 0 AND ");
                    sb.Append("T.UtilizzaScalaQta <> 1 AND STDListinoTesta.TipoPrezzo = 1 ");
                    break;
                case SqlCommand.CheckArticoli2Importazione:
                    // Text identical to CheckArticoli2.
                    sb.AppendFormat("SELECT IdRiga , CodArt FROM {0} WHERE TempTableColumnState <> @TempTableColumnStateDeleted AND ValoreUnitario = 0 AND ", nomeTempTable);
                    sb.Append("(PercentualeSconto1 = 0 AND PercentualeSconto2 = 0 AND PercentualeSconto3 = 0 AND PercentualeSconto4 = 0) AND ImportoSconto = 0 AND ");
                    sb.Append("UtilizzaScalaQta <> 1");
                    break;
                case SqlCommand.CheckQuantita1:
                    // NrRigaQta is selected as well, but CheckQuantita reads only IdRigaQta and
                    // CodArt.
                    sb.AppendFormat("SELECT Q.NrRigaQta, Q.IdRigaQta, R.CodArt ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.AppendFormat(" INNER JOIN {0} Q ON R.IdValidita = Q.IdValidita AND R.IdRiga = Q.IdRiga ", nomeTempTable3);
                    sb.Append("WHERE V.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND R.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q.ValoreUnitario = 0 AND ");
                    sb.Append("(Q.PercentualeSconto1 = 0 AND Q.PercentualeSconto2 = 0 AND Q.PercentualeSconto3 = 0 AND Q.PercentualeSconto4 = 0) AND Q.ImportoSconto = 0 ");
                    sb.Append("AND R.UtilizzaScalaQta = 1");
                    break;
                case SqlCommand.CheckQuantita2:
                    sb.Append("SELECT Q.NrRigaQta, Q.IdRigaQta, R.CodArt ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.AppendFormat(" INNER JOIN {0} Q ON R.IdValidita = Q.IdValidita AND R.IdRiga = Q.IdRiga ", nomeTempTable3);
                    sb.Append("WHERE V.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND R.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q.QtaDa > Q.QtaA");
                    break;
                case SqlCommand.CheckQuantita3:
                    sb.Append("SELECT Q1.IdListino, Q1.IdRigaQta AS IdRigaQtaPrec , Q2.IdRigaQta AS IdRigaQtaSucc, R.CodArt ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita ", nomeTempTable, nomeTempTable2);
                    sb.AppendFormat(" INNER JOIN {0} Q1 ON R.IdValidita = Q1.IdValidita AND R.IdRiga = Q1.IdRiga ", nomeTempTable3);
                    sb.AppendFormat("INNER JOIN {0} AS Q2 ON R.IdValidita = Q2.IdValidita AND R.IdRiga = Q2.IdRiga ", nomeTempTable3);
                    sb.Append("WHERE V.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND R.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q1.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND Q2.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append(" AND Q2.IdRigaQta = Q1.IdRigaQta + 1 ");
                    sb.Append(" AND Q2.QTADA <= Q1.QTAA ");
                    break;
                    case SqlCommand.CheckDataValiditaListino:
                    sb.Append("SELECT T.IdListino, T.DataInizioValidita, T.DataFineValidita ");
                    // Both aliases name the same validity temp table, which is joined to itself.
                    sb.AppendFormat("FROM {0} T INNER JOIN {0} T1 ", nomeTempTable);
                    sb.Append("ON t.IdListino = t1.IdListino and t.idvalidita <> t1.idvalidita AND T.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND T1.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("AND (((t.DataInizioValidita between t1.DataInizioValidita AND t1.DataFineValidita AND t.DataFineValidita >= t1.DataFineValidita) ");
                    sb.Append("OR (t.DataInizioValidita <= t1.DataInizioValidita AND t.DataFineValidita between t1.DataInizioValidita and t1.DataFineValidita) ");
                    sb.Append("OR t.DataInizioValidita >= t.DataFineValidita ) ");
                    sb.Append("or (t.DataInizioValidita >= t1.DataInizioValidita and t.DataFineValidita <= t1.DataFineValidita) or (t.DataInizioValidita <= t1.DataInizioValidita and t.DataFineValidita >= t1.DataFineValidita)) ");
                    sb.Append("GROUP BY T.IdListino, T.DataInizioValidita, T.DataFineValidita ");
                    break;
                case SqlCommand.CheckDataFineValiditaListino:
                    sb.AppendFormat("SELECT T.IdListino, T.DataInizioValidita, T.DataFineValidita ");
                    sb.AppendFormat("FROM {0} T ", nomeTempTable);
                    sb.Append("WHERE T.IdListino = @IdListino AND T.TempTableColumnState <> @TempTableColumnStateDeleted AND isnull(T.DataInizioValidita,0) <> 0 AND isnull(T.DataFineValidita,0) = 0");
                    break;
                case SqlCommand.CheckPresenzaDataListino:
                    // COUNT(IdValidita) skips rows with a null IdValidita, so such rows do not
                    // count as a period.
                    sb.AppendFormat("SELECT COUNT(IdValidita) AS Validita FROM {0} ", nomeTempTable);
                    sb.AppendFormat("WHERE TempTableColumnState <> @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.CheckPresenzaRigheProdottiDataListino:
                    // Style 103 formats each date as dd/mm/yyyy. Grouping also by IdValidita keeps
                    // two periods with the same dates as separate rows.
                    sb.Append("SELECT CONVERT(varchar,T.DataInizioValidita,103)+' - '+CONVERT(varchar,T.DataFineValidita,103) AS DescrizioneValidita, COUNT(R.IdValidita) AS NumeroRighe ");
                    sb.AppendFormat("FROM {0} T ", nomeTempTable);
                    sb.AppendFormat("LEFT JOIN {0} R ON T.IdListino = R.IdListino AND T.IdValidita = R.IdValidita ", nomeTempTable2);
                    sb.Append("WHERE T.IdListino = @IdListino AND T.TempTableColumnState <> @TempTableColumnStateDeleted ");
                    sb.Append("GROUP BY T.IdValidita, CONVERT(varchar,T.DataInizioValidita,103)+' - '+CONVERT(varchar,T.DataFineValidita,103) ");
                    break;
                case SqlCommand.CheckPresenzaProdotti:
                    sb.Append("SELECT CONVERT(varchar,T.DataInizioValidita,103)+' - '+CONVERT(varchar,T.DataFineValidita,103) AS DescrizioneValidita, CodArt ");
                    sb.AppendFormat("FROM {0} T INNER JOIN {1} R ", nomeTempTable, nomeTempTable2);
                    sb.Append("ON T.IdValidita = R.IdValidita ");
                    sb.Append("WHERE ISNULL(CodArt, '') = '' AND R.TEMPTABLECOLUMNSTATE <> @TempTableColumnStateDeleted ");
                    break;
                case SqlCommand.CheckEsistenzaListinoAnagrafico:
                    // Joins STDAnagrafiche to get the RagioneSociale for the message; a listino
                    // whose IdAnagrafica has no STDAnagrafiche row is not found by this query.
                    sb.Append("SELECT RagioneSociale ");
                    sb.Append("FROM STDListinoTesta ");
                    sb.Append("INNER JOIN STDAnagrafiche ON STDListinoTesta.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
                    sb.Append("WHERE TipoListino = @TipoListino AND STDAnagrafiche.IdAnagrafica = @IdAnagrafica AND IdListino <> @IdListino");
                    break;
                case SqlCommand.CheckEsistenzaListinoAziendale:
                    // Requires an exact match on DescrizioneListino; whether case matters depends
                    // on the column collation.
                    sb.Append("SELECT DescrizioneListino ");
                    sb.Append("FROM STDListinoTesta ");
                    sb.Append("WHERE TipoListino = @TipoListino AND DescrizioneListino = @DescrizioneListino AND IdListino <> @IdListino");
                    break;
                case SqlCommand.CheckUnitaMisura:
                    // Returns all columns, so CheckProdotti can read both CodArt and IdRiga from
                    // the same result.
                    sb.AppendFormat("SELECT * FROM {0} WHERE ISNULL(CodUnMis,'') = '' AND TempTableColumnState <> @TempTableColumnStateDeleted ", nomeTempTable);
                    break;
                case SqlCommand.UpdateListino:
                case SqlCommand.UpdateQuantita:
                case SqlCommand.UpdateValidita:
                    // Three commands share one statement: every row of the named temp table,
                    // whatever its state, gets @IdListino.
                    return string.Format("UPDATE {0} SET IdListino = @IdListino ", nomeTempTable);
                case SqlCommand.UpdateListinoImportazione:
                    // The import variant also stamps @IdValidita on every row.
                    return string.Format("UPDATE {0} SET IdListino = @IdListino, IdValidita = @IdValidita ", nomeTempTable);
                case SqlCommand.UpdateRigheProdotti:
                    // Copies the values of rows marked as modified in StatoOperazione onto stored
                    // product rows matched by IdListino, IdValidita and IdRiga; NrRiga is not
                    // updated.
                    sb.Append("UPDATE LR ");
                    sb.Append("SET LR.CodArt = R.CodArt, ");
                    sb.Append("LR.CodUnMis = R.CodUnMis, LR.ValoreUnitario = R.ValoreUnitario, ");
                    sb.Append("LR.PercentualeSconto1 = R.PercentualeSconto1, LR.PercentualeSconto2 = R.PercentualeSconto2, ");
                    sb.Append("LR.PercentualeSconto3 = R.PercentualeSconto3, LR.PercentualeSconto4 = R.PercentualeSconto4, ");
                    sb.Append("LR.ImportoSconto = R.ImportoSconto, LR.UtilizzaScalaQta = R.UtilizzaScalaQta, ");
                    sb.Append("LR.UltimaModifica = R.UltimaModifica ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita AND V.idListino = R.IdListino", nomeTempTable, nomeTempTable2);
                    sb.Append(" INNER JOIN STDListinoRighe LR ON R.IdListino = LR.Idlistino AND R.IdValidita = LR.IdValidita AND R.IdRiga = LR.IdRiga ");
                    sb.Append("WHERE R.IdListino = @IdListino ");
                    sb.Append("AND R.StatoOperazione = @TempTableColumnStateModified ");
                    break;
                case SqlCommand.UpdateRigheValidita:
                    // Updates NrRiga and both dates of stored validities whose temp row is marked
                    // as modified.
                    sb.Append("UPDATE LV ");
                    sb.Append("SET LV.NrRiga = V.NrRiga, LV.DataInizioValidita = V.DataInizioValidita, LV.DataFineValidita = V.DataFineValidita ");
                    sb.AppendFormat("FROM {0} V ", nomeTempTable);
                    sb.Append(" INNER JOIN STDListinoValidita LV ON V.IdValidita = LV.IdValidita AND V.IdListino = LV.IdListino ");
                    sb.Append("WHERE V.IdListino = @IdListino ");
                    sb.Append("AND V.StatoOperazione = @TempTableColumnStateModified ");
                    break;
                case SqlCommand.UpdateRigheQuantita:
                    // Updates stored brackets matched on the full four-part key when they are
                    // marked as modified; IdRigaQta itself never changes here.
                    sb.Append("UPDATE LQ ");
                    sb.Append("SET LQ.NrRigaQta = Q.NrRigaQta , LQ.QtaDa = Q.QtaDa , LQ.QtaA = Q.QtaA, ");
                    sb.Append("LQ.ValoreUnitario = Q.ValoreUnitario , LQ.PercentualeSconto1 = Q.PercentualeSconto1 , LQ.PercentualeSconto2 = Q.PercentualeSconto2, ");
                    sb.Append("LQ.PercentualeSconto3 = Q.PercentualeSconto3 , LQ.PercentualeSconto4 = Q.PercentualeSconto4, LQ.ImportoSconto = Q.ImportoSconto ");
                    sb.AppendFormat("FROM {0} Q ", nomeTempTable3);
                    sb.Append(" INNER JOIN STDListinoRigheQta LQ ON Q.IdListino = LQ.IdListino AND Q.IdValidita = LQ.IdValidita AND Q.IdRiga = LQ.IdRiga AND Q.IdRigaQta = LQ.IdRigaQta ");
                    sb.Append("WHERE Q.IdListino = @IdListino ");
                    sb.Append("AND Q.StatoOperazione = @TempTableColumnStateModified ");
                    break;
                case SqlCommand.UpdateUltimaModifica:
                    // Sets UltimaModifica to the server time on stored product rows that have at
                    // least one bracket marked as added, modified or deleted in StatoOperazione.
                    // Because of the inner joins, a product row with untouched brackets keeps its
                    // old value.
                    sb.Append("UPDATE LR ");
                    sb.Append("SET LR.UltimaModifica = GETDATE() ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita AND V.IdListino = R.IdListino", nomeTempTable, nomeTempTable2);
                    sb.Append(" INNER JOIN STDListinoRighe LR ON R.IdListino = LR.Idlistino AND R.IdValidita = LR.IdValidita AND R.IdRiga = LR.IdRiga ");
                    sb.AppendFormat(" INNER JOIN {0} Q ON Q.IdListino = V.Idlistino AND Q.IdValidita = V.IdValidita AND Q.IdRiga = R.IdRiga ", nomeTempTable3);
                    sb.Append("WHERE R.IdListino = @IdListino ");
                    sb.Append("AND (Q.StatoOperazione = @TempTableColumnStateModified OR Q.StatoOperazione = @TempTableColumnStateAdded OR Q.StatoOperazione = @TempTableColumnStateDeleted) ");
                    break;
                case SqlCommand.UpdateColumnStateImportModified:
                    // Marks imported rows (Importato = 1) as modified unless they are already
                    // marked as added, so a row added during the import keeps that state.
                    sb.Append("UPDATE R ");
                    sb.Append("SET R.StatoOperazione = @TempTableColumnStateModified ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita AND V.IdListino = R.IdListino ", nomeTempTable, nomeTempTable2);
                    sb.Append("WHERE R.IdListino = @IdListino AND R.Importato = 1 and R.StatoOperazione <> @TempTableColumnStateAdded ");
                    break;
                case SqlCommand.UpdateColumnStateImportAdded:
                    // Marks rows as added when no stored product row shares their IdListino,
                    // IdValidita and IdRiga, or when the stored one has an empty CodArt. It
                    // overwrites any earlier state, including modified.
                    sb.Append("UPDATE R ");
                    sb.Append("SET R.StatoOperazione = @TempTableColumnStateAdded ");
                    sb.AppendFormat("FROM {0} V INNER JOIN {1} R ON V.IdValidita = R.IdValidita AND V.IdListino = R.IdListino", nomeTempTable, nomeTempTable2);
                    sb.Append(" LEFT JOIN STDListinoRighe LR ON R.IdListino = LR.Idlistino AND R.IdValidita = LR.IdValidita AND R.IdRiga = LR.IdRiga ");
                    sb.Append("WHERE R.IdListino = @IdListino AND isnull(LR.CodArt,'') = '' ");
                    break;
                case SqlCommand.SelectForUpdateCodUnMis:
                    // This command and its import variant return the same text: rows with a null
                    // or empty unit of measure, with their CodArt and IdRiga.
                    return string.Format("SELECT CodArt, IdRiga FROM {0} WHERE (CodUnMis IS NULL OR CodUnMis = '' ) AND TempTableColumnState <> @TempTableColumnStateDeleted ", nomeTempTable);
                case SqlCommand.SelectForUpdateCodUnMisImportazione:
                    return string.Format("SELECT CodArt, IdRiga FROM {0} WHERE (CodUnMis IS NULL OR CodUnMis = '' ) AND TempTableColumnState <> @TempTableColumnStateDeleted ", nomeTempTable);
                case SqlCommand.UpdateIdRigaArticolo:
                    // Numbers the rows whose IdRiga is 0. ROW_NUMBER restarts at 1 in each
                    // IdValidita and is added to that validity's highest non-zero IdRiga. A
                    // validity holding rows 1 to 5 plus three rows at 0 gives them 6, 7 and 8; a
                    // validity with only new rows starts at 1. Idcolumn identifies each temp row,
                    // so the table must have that column.
                    sb.Append("WITH Rinumerazione( IdColumn,IdRiga) AS (SELECT Idcolumn,ROW_NUMBER() OVER (PARTITION BY IdValidita ORDER BY IdValidita)");
                    sb.AppendFormat(" FROM {0} WHERE IdRiga =0 )", nomeTempTable);
                    sb.AppendFormat(" UPDATE T SET T.idriga =  R.idriga +  ISNULL((SELECT MAX(IDRIGA) FROM {0} RN WHERE RN.IDVALIDITA = T.IDVALIDITA AND RN.IDRIGA <> 0),0)", nomeTempTable);
                    sb.AppendFormat(" FROM {0} T ", nomeTempTable);
                    sb.Append(" INNER JOIN Rinumerazione R On R.Idcolumn = T.Idcolumn");
                    break;
                case SqlCommand.UpdateIdRigaQtaModale:
                    // Renumbers every bracket, not only new ones, from 1 within each IdValidita
                    // and IdRiga in ascending QtaDa, so brackets starting at 50, 1 and 20 become
                    // 3, 1 and 2. CheckQuantita3 depends on this order.
                    sb.Append("WITH Rinumerazione( IdColumn,IdRigaQta) AS (SELECT Idcolumn,ROW_NUMBER() OVER (PARTITION BY IdValidita, IdRiga ORDER BY IdValidita,QtaDa)");
                    sb.AppendFormat(" FROM {0} )", nomeTempTable);
                    sb.AppendFormat(" UPDATE T SET T.IdRigaQta =  R.IdRigaQta ");
                    sb.AppendFormat(" FROM {0} T ", nomeTempTable);
                    sb.Append(" INNER JOIN Rinumerazione R On R.Idcolumn = T.Idcolumn");
                    break;
                case SqlCommand.UpdateIdRigaQuantita:
                    // Gives each bracket the IdRiga of the product row with the same IdValidita
                    // and CodArt.
                    sb.Append("UPDATE Q SET Q.IdRiga = R.IdRiga ");
                    sb.AppendFormat(" FROM {0} Q INNER JOIN {1} R ON Q.IdValidita = R.IdValidita AND Q.CodArt = R.CodArt ", nomeTempTable, nomeTempTable2);
                    break;
                case SqlCommand.ReadArticoliListini:
                    // Lists every listino period with a row for @Articolo, with its prices and
                    // discounts; style 3 formats the dates as dd/mm/yy.
                    sb.Append("SELECT STDListinoTesta.IdListino, STDListinoTesta.TipoListino, STDListinoTesta.DescrizioneListino,( CONVERT(varchar, STDListinoValidita.DataFineValidita, 3) + ' - ' + CONVERT(varchar, STDListinoValidita.DataFineValidita, 3))  as DescrizioneDataValidita, ");
                    sb.Append("STDListinoRighe.ImportoSconto,STDListinoRighe.PercentualeSconto1, STDListinoRighe.PercentualeSconto2, STDListinoRighe.PercentualeSconto3, STDListinoRighe.PercentualeSconto4, ");
                    sb.Append("STDListinoRighe.UtilizzaScalaQta, STDListinoRighe.ValoreUnitario ");
                    sb.Append("FROM STDListinoTesta INNER JOIN STDListinoValidita ");
                    sb.Append("ON STDListinoTesta.IdListino = STDListinoValidita.IdListino ");
                    sb.Append("INNER JOIN STDListinoRighe ");
                    sb.Append("ON STDListinoTesta.IdListino = STDListinoRighe.IdListino AND STDListinoValidita.IdValidita = STDListinoRighe.IdValidita ");
                    sb.Append("WHERE STDListinoRighe.CodArt = @Articolo ");
                    break;
                case SqlCommand.MaxIdRigaSTDListinoRighe:
                    // Both maxima come from one aggregate row and are null when the validity has
                    // no stored rows.
                    sb.Append("SELECT MAX(IdRiga) AS MaxIdRiga, MAX(NrRiga) as MaxNrRiga ");
                    sb.Append("FROM STDListinoRighe ");
                    sb.Append("WHERE IdListino = @IdListino AND IdValidita = @IdValidita ");
                    break;
                case SqlCommand.AGGIORNAMENTO_DESCRIZIONE_ARTICOLO_SIMULAZIONE_IMPORTAZIONE_LISTINI:
                    // Simulation rows left without a description take the one of the product master.
                    sb.Append("UPDATE RS ");
                    sb.Append("SET RS.Descrizione = AA.Descrizione ");
                    sb.AppendFormat("FROM {0} RS INNER JOIN MAGAnagraficaArticoli AA ON RS.CodArt = AA.CodArt ", nomeTempTable);
                    // The CAST to VARCHAR(MAX) lets ISNULL and the comparison work on text-typed
                    // columns, which SQL Server cannot compare directly; empty and null
                    // descriptions both count as missing.
                    sb.Append("WHERE ISNULL(CAST(RS.Descrizione AS VARCHAR(MAX)), '') = '' ");
                    break;
                case SqlCommand.AGGIORNA_FLAG_PRODOTTO_MODIFICATO_SIMULAZIONE_IMPORZAZIONE_LISTINI:
                    // A simulation row whose description differs from the product master is
                    // flagged Modificato, so the product is updated too.
                    sb.Append("UPDATE RS ");
                    sb.Append("SET RS.Modificato = 1 ");
                    sb.AppendFormat("FROM {0} RS INNER JOIN MAGAnagraficaArticoli AA ON RS.CodArt = AA.CodArt ", nomeTempTable);
                    // Both sides go through the same CAST and ISNULL, so a null description and an
                    // empty one count as equal. Rows whose product is not in the master are left
                    // untouched by the inner join.
                    sb.Append("WHERE ISNULL(CAST(RS.Descrizione AS VARCHAR(MAX)), '') <> ISNULL(CAST(AA.Descrizione AS VARCHAR(MAX)), '') ");
                    break;
                default:
                    // Any SqlCommand value without a case here yields an empty string.
                    return string.Empty;
            }
            // Cases that break rather than return reach this point with their text built in sb.
            return sb.ToString();
        }
        #endregion
    }
}
