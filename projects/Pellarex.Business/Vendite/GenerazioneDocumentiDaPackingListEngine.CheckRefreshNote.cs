/*
 * Validation checks, data refresh and row-building helpers for a wizard that turns packing-list
 * rows into sales documents, working mostly through SQL temporary tables. EseguiRefresh runs the
 * stored procedure that fills the selection and packing-list parcel tables, creates an empty
 * movement-detail table, and records the table names both in mResult and on Entity. The Check
 * methods then read those tables: CheckRigheSelezionate uses Entity.TabellaSelezioni, and the
 * other two checks use the simulation's slave table. The remaining helpers compute row totals,
 * exchange rate and settings, and note placement, insert reference note rows, and prepare the
 * master structure query, sharing Entity, mParameters and mResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        #region Metodi protetti:
		#region Metodi:
		/// <summary>
		/// Groups the selected rows by QtaEvadibile and TipoRiga, so each result row holds the
		/// count for one such pair. No group at all means nothing is selected. Otherwise, a row
		/// with nothing to fulfil blocks the wizard unless its type is 3, the type that
		/// CheckDocumentoSoleNote treats as a note. Returns null when the selection may proceed.
		/// </summary>
		protected virtual MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
			sql.Append(", QtaEvadibile, TipoRiga ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
			sql.Append("GROUP BY QtaEvadibile, TipoRiga ");
			db.ExecuteRead(dt, sql.ToString());
            if (dt.Rows.Count > 0)
            {
                // Only the first group's count is read here; COUNT of rows filtered by IsSelected
                // <> 0 is at least 1 for any group that exists.
                if (DataTableHelper.GetField<int>(dt.Rows[0], "TotSelect") <= 0)
                {
                    return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
                }
                else
                {
                    // DataTable.Select filters the in-memory groups; for example, a group with
                    // QtaEvadibile 0 and TipoRiga 1 matches and stops the wizard, while
                    // QtaEvadibile 0 with TipoRiga 3 is let through.
                    if (dt.Select("QtaEvadibile <= 0 AND TipoRiga <> 3").Count() > 0)
                    {
                        return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità in Evasione uguale a zero.", -1, MessageType.Warning);
                    }
                    return null;
                }
            }
            else
            {
                return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
            }
        }
        /// <summary>
        /// Counts the simulated rows per target document (IdDocRelationInfo) and warns if any
        /// document reaches the 20000-row threshold; the comparison is &gt;=, so exactly 20000 rows
        /// already triggers it.
        /// </summary>
        protected virtual MessageItem CheckNumeroRigheDocumento()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            string message = string.Empty;
            sql.Append("SELECT NumeroRighe = COUNT(IdDocRelationInfo) ");
            sql.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
            sql.Append("GROUP BY IdDocRelationInfo ");
            db.ExecuteRead(dt, sql.ToString());
            if (dt.Rows.Count > 0)
            {
                // Every group is scanned, but the message is a single fixed text, so finding
                // several oversized documents gives the same result as finding one.
                foreach (DataRow dr in dt.Rows)
                {
                    if (DataTableHelper.GetField<int>(dr, "NumeroRighe") >= 20000)
                    {
                        message = "Non è possibile procedere, sono presenti documenti con più di 20000 righe.";
                    }
                }
                if (!string.IsNullOrWhiteSpace(message))
                {
                    return new MessageItem(message, -1, MessageType.Warning);
                }
                // Both null returns mean the check passed, including when the slave table is
                // empty.
                return null;
            }
            return null;
        }
        /// <summary>
        /// Returns a warning when the simulated slave table contains at least one document made
        /// only of note rows; otherwise returns null.
        /// </summary>
        protected virtual MessageItem CheckDocumentoSoleNote()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sql = new StringBuilder();
            string message = string.Empty;
			//verifico se ci sono documenti che hanno solo righe di nota
			sql.Append("SELECT IdDocRelationInfo, COUNT(IdDocRelationInfo) ");
            sql.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
			sql.Append("GROUP BY IdDocRelationInfo ");
			// INTERSECT keeps a pair only when a document's total row count equals its count of
			// type-3 rows. Example: a document with 3 rows, all of type 3, gives (id, 3) on both
			// sides and is reported; a document with 4 rows and 1 note gives (id, 4) and (id, 1)
			// and does not match.
			sql.Append("INTERSECT ");
			sql.Append("SELECT IdDocRelationInfo, COUNT(IdDocRelationInfo) ");
            sql.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
			sql.Append("WHERE TipoRiga = 3 ");
			sql.Append("GROUP BY IdDocRelationInfo ");
			db.ExecuteRead(dt, sql.ToString());
			if (dt.Rows.Count > 0)
            {
                return new MessageItem("Non è possibile procedere, sono presenti documenti con sole righe di Nota.\n Modificare il Nr. Righe Massimo nel Documento nella fase di Impostazioni.", -1, MessageType.Warning);
            }
            return null;
        }
        /// <summary>
        /// Fills mParameters from the wizard state and adds the range, carrier and customer-type
        /// filters. It runs the ATTGenerazioneDocumentiDaPackingList procedure into two temp tables
        /// and creates the movement-detail temp table. Because it publishes the table names in
        /// mResult.Data and on Entity, it must run before the Check methods that query those
        /// tables.
        /// </summary>
        protected virtual ResultEntity EseguiRefresh(string currentSate)
        {
            // mParameters is a shared field, so this call replaces whatever parameters an earlier
            // refresh left there.
            mParameters = Entity.GetDataParameters(currentSate);
            //definizione tabelle temporanee per stored procedures
            TempTable[] tempTables;
            // The order of these names decides the indexes used below: tempTables[0] is the
            // selection table and tempTables[1] is the parcel table.
            string[] listaTempTable = new string[2] { "DocumentMorphingDocumenti", "PackingListColli" };
            string classe = Entity.ProprietaDestinazione;
            // With no destination property set, the sales-document properties are read for class
            // PPKL.
            if (string.IsNullOrWhiteSpace(classe))
            {
                classe = "PPKL";
            }
            ProprietaDocumentoVendita proprietaDocVendita = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, classe);
            mResult.Data.Add("ClasseNumerazioneDefault", proprietaDocVendita.ClassePackingList);
            mResult.Data.Add("DettagliMovimentazioneObbligatori", proprietaDocVendita.DettagliMovimentazioneObbligatori);
            mResult.Data.Add("ScaricaDettagliAutomatici", proprietaDocVendita.ScaricaDettagliAutomatici);
            mResult.Data.Add("TipoIndiceScaricoAutomatico", (short)proprietaDocVendita.TipoIndiceScaricoAutomatico);
            // When the filter gives a range, CodBetween returns it as a list with the lower bound
            // at index 0 and the upper bound at index 1. An empty list leaves the procedure
            // parameters unset.
            var lista = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            if (lista.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, lista[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, lista[1]));
            }
            var dl = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            var rangeNumeroDocumento = dl.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");
            if (rangeNumeroDocumento.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, rangeNumeroDocumento[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, rangeNumeroDocumento[1]));
            }
            // The order-number range is resolved against the same length attribute, table and
            // column as the document-number range above.
            var rangeNumeroOrdine = dl.CodBetween(Entity.NumeroOrdineDa, Entity.NumeroOrdineA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");
            if (rangeNumeroOrdine.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroOrdineDa", DataType.String, rangeNumeroOrdine[0]));
                mParameters.Add(new DataParameter("@NumeroOrdineA", DataType.String, rangeNumeroOrdine[1]));
            }
            mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));
            mParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, TipoAnagrafica.Cliente));
            string[] orderBy = null;
            // Ordinamento 0 sorts by article first (deposit, priority, delivery date and so on);
            // any other value sorts by document date and number. The second entry is identical in
            // both branches.
            if (Entity.Ordinamento == 0)
            {
                orderBy = new string[2] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna, QtaRichiesta, DataDocumento, NumeroDocumento", "IdDoc, NrRiga" };
            }
            else
            {
                orderBy = new string[2] { "DataDocumento, NumeroDocumento, IdDoc, NrRiga", "IdDoc, NrRiga" };
            }
            tempTables = CreateTempTableSP<RigaDocumentoOrigineOrdinePacking, PackingListCollo>(listaTempTable, "ATTGenerazioneDocumentiDaPackingList", mParameters, orderBy);
            // The selection and parcel tables are exposed to the caller twice, once as TempTable
            // objects and once by name under fixed keys.
            mResult.Data.Add("TabellaPackingListColli", tempTables[1].TableName);
            mResult.Data.Add(tempTables[0]);
            mResult.Data.Add(tempTables[1]);
            mResult.Data.Add("TabellaSelezioni", tempTables[0].TableName);
            StringBuilder sql = new StringBuilder();
            // SELECT ... INTO with WHERE 1=0 copies the column layout of
            // ATTDocDettaglioMovimentazione plus these extra default-valued columns, and yields an
            // empty table.
            sql.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");
            // The attribute columns are added only when the company setting enables detail
            // attributes. The leading comma continues the column list, which ends above without
            // one.
            if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                sql.Append(",");
                sql.Append("CAST('' AS varchar(max)) As AttText1, ");
                sql.Append("CAST('' AS varchar(max)) As AttText2, ");
                sql.Append("CAST('' AS varchar(max)) As AttText3, ");
                sql.Append("CAST('' AS varchar(max)) As AttText4, ");
                sql.Append("CAST('' AS varchar(max)) As AttText5, ");
                sql.Append("CAST('' AS varchar(max)) As AttText6, ");
                sql.Append("CAST('' AS varchar(max)) As AttText7, ");
                sql.Append("CAST('' AS varchar(max)) As AttText8, ");
                sql.Append("CAST('' AS varchar(max)) As AttText9, ");
                sql.Append("CAST('' AS varchar(max)) As AttText10, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                sql.Append("CAST(NULL AS datetime) As AttDate1, ");
                sql.Append("CAST(NULL AS datetime) As AttDate2, ");
                sql.Append("CAST(NULL AS datetime) As AttDate3, ");
                sql.Append("CAST(NULL AS datetime) As AttDate4, ");
                sql.Append("CAST(NULL AS datetime) As AttDate5, ");
                sql.Append("CAST(0 AS bit) As AttBool1, ");
                sql.Append("CAST(0 AS bit) As AttBool2, ");
                sql.Append("CAST(0 AS bit) As AttBool3, ");
                sql.Append("CAST(0 AS bit) As AttBool4, ");
                sql.Append("CAST(0 AS bit) As AttBool5, ");
                sql.Append("CAST(0 AS bit) As AttBool6, ");
                sql.Append("CAST(0 AS bit) As AttBool7, ");
                sql.Append("CAST(0 AS bit) As AttBool8, ");
                sql.Append("CAST(0 AS bit) As AttBool9, ");
                sql.Append("CAST(0 AS bit) As AttBool10 ");
            }
            // TempTablePlaceHolder is replaced with the real temp-table name by CreateTempTable.
            sql.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            TempTable tbDettagliMov = base.CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sql.ToString());
            mResult.Data.Add(tbDettagliMov);
            // Entity keeps both the TempTable objects and their names, so later steps can query
            // the tables by name through Entity.TabellaSelezioni and
            // Entity.TabellaPackingListColli.
            Entity.DocumentMorphingDocumenti = tempTables[0];
            Entity.TabellaSelezioni = tempTables[0].TableName;
            Entity.PackingListColli = tempTables[1];
            Entity.TabellaPackingListColli = tempTables[1].TableName;
            Entity.TabellaDettagliMovimentazione = tbDettagliMov;
            // An empty selection table still returns mResult, but with a warning and CurrentState
            // set to Filtri, which steers the wizard back to the filter step.
            if (tempTables[0].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Filtri");
            }
            return mResult;
        }
        /// <summary>
        /// TOP 1 is enough to tell an empty table from a non-empty one. An empty table adds the
        /// same warning and Filtri state as EseguiRefresh, and writes them to the shared mResult
        /// field.
        /// </summary>
        protected virtual void CheckPresenzaRighe(ResultEntity result, string tableName)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT TOP 1 * FROM {0}", tableName);
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql.ToString());
            if (dt.Rows.Count == 0)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Filtri");
            }
        }
        /// <summary>
        /// Both fragments are built for the header (Testa) table: one for the SELECT list and one
        /// for the GROUP BY clause. They reach the caller through the ref parameters.
        /// </summary>
        protected virtual void LeggiCriteriTraformazione(List<CriterioTrasformazioneInfo> criteriTrasformazione, ref string criteriRotturaSelect, ref string criteriRotturaGroupBy)
        {
            criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criteriTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Testa);
            criteriRotturaGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criteriTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Testa);
        }
        /// <summary>
        /// Builds a new destination row of type R from a source data row and lets a throwaway DDT
        /// or invoice entity compute its totals. R must also be a RigaDocumentoVendita, because the
        /// CONAI fields are set through that cast and any other type would throw
        /// InvalidCastException.
        /// </summary>
        protected virtual RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata) where R : RigaDocumentoOperativo, new()
        {
            DocumentoVenditaEntity documentoMorfing = null;
            // The document entity is used only for its CalcolaTotaliRiga logic. Any destination
            // other than DDTEmesso is computed as an issued invoice.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
            {
                documentoMorfing = new DDTEmessoEntity();
            }
            else
            {
                documentoMorfing = new FatturaEmessaEntity();
            }
            RigaDocumentoOperativo rigaDestinaz = new R();
            rigaDestinaz.Articolo = DataTableHelper.GetField<string>(dr, "CodArt");
            rigaDestinaz.UnitaMisura = DataTableHelper.GetField<string>(dr, "CodUnMis");
            rigaDestinaz.Quantita = qtaEvadibile;
            rigaDestinaz.QuantitaNonFatturata = qtaNonFatturata;
            rigaDestinaz.ValoreUnitario = DataTableHelper.GetField<decimal>(dr, "ValoreUnitario");
            rigaDestinaz.ImportoSconto = importoScontoTotale;
            // The VAT rate is looked up from the row's CodIva and passed to the totals calculation
            // with the row's VAT-included flag.
            AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));
            ((RigaDocumentoVendita)rigaDestinaz).PercentualeEsenzioneConai = DataTableHelper.GetField<decimal>(dr, "PercEsenzConai");
            ((RigaDocumentoVendita)rigaDestinaz).ImportoContributoConaiTONEURO = DataTableHelper.GetField<decimal>(dr, "ImportoContributoConaiTONEURO");
            documentoMorfing.CalcolaTotaliRiga(rigaDestinaz, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquotaIva, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta,null,impostazioni.TipoScontoListino,impostazioni.ScontoAValoreUnitario);
            return rigaDestinaz;
        }
        /// <summary>
        /// Loads the company accounting and sales parameters into the given settings and sets
        /// cambioDocumento from the row's currency. impostazioniDocumento must be an
        /// ImpostazioniVendite, or the cast at the end throws.
        /// </summary>
        protected virtual void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
        {
            ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            impostazioniDocumento.SetParametriContabili(parametriAziendaContabili);
            quadraImpostaInValuta = parametriAziendaContabili.QuadraImpostaInValuta;
            // A row in the base currency takes the default rate. Any other currency takes the rate
            // at the document date only when the settings ask for it and Entity.DataDocumento is
            // not a null date; otherwise the registration date is used.
            if (DataTableHelper.GetField<string>(dr, "CodDivisa") == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                cambioDocumento = AlbeTorCommon.GetCambio(AlbeTor);
            }
            else
            {
                cambioDocumento = AlbeTorCommon.GetCambio(AlbeTor, DataTableHelper.GetField<string>(dr, "CodDivisa"), impostazioniDocumento.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione);
            }
            ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            ((ImpostazioniVendite)impostazioniDocumento).SetParametriVendite(tipoDocumento, parametriAziendaVendite);
        }
        /// <summary>
        /// Decides where note rows go for a customer. For a valid customer whose position is not
        /// DaImpostazioneAnagrafica and who merges articles, the result is always PrimaRiga.
        /// Otherwise it is the customer's own setting, and an invalid customer falls back to
        /// DaImpostazioneAnagrafica.
        /// </summary>
        protected virtual TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, idAnagrafica);
            if (anagrafica.IsValid)
            {
                if (anagrafica.PosizioneNote != TipoPosizioneNote.DaImpostazioneAnagrafica && anagrafica.AccorpaArticoli)
                {
                    return TipoPosizioneNote.PrimaRiga;
                }
                else
                {
                    return anagrafica.PosizioneNote;
                }
            }
            else
            {
                return TipoPosizioneNote.DaImpostazioneAnagrafica;
            }
        }
        /// <summary>
        /// Inserts one note row for each RigaNota in the dictionary, numbered upward from
        /// numeroRiga in the dictionary's enumeration order. numeroRiga is passed by value, so the
        /// caller's counter does not advance.
        /// </summary>
        protected virtual void InserisciRigaNota(Dictionary<int, RigaNota> righe, short numeroRiga, string tempTable, TipologiaDocumento tipoDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti, bool articoloCollo)
        {
            StringBuilder sql = new StringBuilder();
            sql.Remove(0, sql.Length);
            // The same parameterised INSERT text is reused for every row; CreaRigaNota supplies
            // fresh parameter values each time.
            sql.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione, ArticoloCollo)", tempTable);
            sql.Append("VALUES (@idDoc, @idRiga, @nrRiga, @idRottura, @tipoRiga, @descrizione, @ArticoloCollo)");
            foreach (RigaNota rigaNota in righe.Values)
            {
                //Aggiunta condizione per utilizzo dell'articolo
                CreaRigaNota(rigaNota.IdDocumento, numeroRiga, rigaNota.IdRottura, rigaNota.NumeroDocumento, rigaNota.DataDocumento, sql, tipoDocumento, classeNumerazione, riferimentoNumerazione, parametriAziendaConti, articoloCollo);
                numeroRiga++;
            }
        }
        /// <summary>
        /// Single-row version: inserts one note row and advances the caller's row counter by one
        /// through the ref parameter.
        /// </summary>
        protected virtual void InserisciRigaNota(int idDocumento, ref short numeroRiga, int idRottura, string numeroDocumento, DateTime dataDocumento, string tempTable, TipologiaDocumento tipoDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti, bool articoloCollo)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione, ArticoloCollo)", tempTable);
            sql.Append("VALUES (@idDoc, @idRiga, @nrRiga, @idRottura, @tipoRiga, @descrizione, @ArticoloCollo)");
            //Aggiunta condizione per utilizzo dell'articolo
            CreaRigaNota(idDocumento, numeroRiga, idRottura, numeroDocumento, dataDocumento, sql, tipoDocumento, classeNumerazione, riferimentoNumerazione, parametriAziendaConti, articoloCollo);
            numeroRiga++;
        }
        /// <summary>
        /// Reads the numbering-class description for the given document type, class and year from
        /// the matching table. It returns an empty string when no row matches, and then
        /// CreaRigaNota builds the reference without a description.
        /// </summary>
        private string LeggiRiferimentoNumerazione(TipologiaDocumento tipoDocumento, string classeNumerazione, int anno)
        {
            var db = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            DataParameters parms = new DataParameters();

            sql.Append("SELECT Descrizione ");
            sql.Append("FROM ");
            // Each case picks the table and the first WHERE condition. The year condition appended
            // after the switch starts with AND and relies on that WHERE already being in place.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.OrdineDaCliente:
                    sql.Append("STDClassiOrdini ");
                    sql.Append("WHERE CodClasse = @ClasseNumerazione ");
                    sql.Append(" AND TipoOrdine = @TipoFamiglia ");
                    break;
                case TipologiaDocumento.Bolletta:
                    sql.Append("STDBollettari ");
                    sql.Append("WHERE CodBollettario = @ClasseNumerazione ");
                    sql.Append(" AND Vendite = @TipoFamiglia ");
                    break;
                case TipologiaDocumento.IntervenciCRM:
                    sql.Append("CRMClassiInterventi ");
                    sql.Append("WHERE CodClasse = @ClasseNumerazione ");
                    break;
                case TipologiaDocumento.PackingList:
                    sql.Append("STDClassiPackingList ");
                    sql.Append("WHERE CodClasse = @ClasseNumerazione ");
                    break;
            }

            sql.Append("AND Anno = @Anno ");
            // @TipoFamiglia is added for every type but is referenced only by the order and
            // bolletta queries.
            parms.Add(new DataParameter("@ClasseNumerazione", DataType.String, classeNumerazione));
            parms.Add(new DataParameter("@Anno", DataType.Int, anno));
            //inibito inserimento righe di nota come riferimento numerazione per le fatture di riepilogo
            parms.Add(new DataParameter("@TipoFamiglia", DataType.Int, TipoFamigliaDocumento.Normale));

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql.ToString(), parms);
            string descrizione = string.Empty;

            if (dt.Rows.Count > 0)
            {
                descrizione = DataTableHelper.GetField<string>(dt.Rows[0], "Descrizione");
            }

            return descrizione;
        }
        /// <summary>
        /// Composes the reference text for one note row and executes the INSERT statement prepared
        /// by the caller. The numbering description is looked up only when riferimentoNumerazione
        /// is true.
        /// </summary>
        private void CreaRigaNota(int idDocumento, short numeroRiga, int idRottura, string numeroDocumento, DateTime dataDocumento, StringBuilder sql, TipologiaDocumento tipoDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti, bool articoloCollo)
        {
            string riferimentoNumerazioneDescrizione = string.Empty;
            string descrizione = string.Empty;
            if (riferimentoNumerazione)
            {
                riferimentoNumerazioneDescrizione = LeggiRiferimentoNumerazione(tipoDocumento, classeNumerazione, dataDocumento.Year);
            }

            // A non-blank description selects the overload of ComponiRiferimentoDocumento that
            // includes it. A lookup that was skipped or found nothing uses the shorter overload.
            if (!string.IsNullOrWhiteSpace(riferimentoNumerazioneDescrizione))
            {
                descrizione = UtilityGestionale.ComponiRiferimentoDocumento(tipoDocumento, numeroDocumento, dataDocumento, classeNumerazione, riferimentoNumerazioneDescrizione, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }
            else
            {
                descrizione = UtilityGestionale.ComponiRiferimentoDocumento(tipoDocumento, numeroDocumento, dataDocumento, classeNumerazione, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }

            DataParameters parms = new DataParameters();
            parms.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            // IdRiga and NrRiga both receive the same running row number.
            parms.Add(new DataParameter("@idRiga", DataType.Int, numeroRiga));
            parms.Add(new DataParameter("@nrRiga", DataType.Int, numeroRiga));
            parms.Add(new DataParameter("@idRottura", DataType.Int, idRottura));
            parms.Add(new DataParameter("@tipoRiga", DataType.Int, TipoRigaDocumento.Nota));
            parms.Add(new DataParameter("@descrizione", DataType.String, descrizione));
            //Aggiunta condizione per utilizzo dell'articolo
            parms.Add(new DataParameter("@articoloCollo", DataType.Boolean, articoloCollo));

            // Each note row opens its own command through a new DataDB instance.
            DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parms);
        }
        /// <summary>
        /// Builds, but does not run, a SELECT ... INTO query for the master table. It takes the
        /// selection table as source, and WHERE 0 = 1 makes the query create an empty table with
        /// the right columns. The caller receives the builder to execute or extend.
        /// </summary>
        private StringBuilder CreaStrutturaMaster(List<CriterioTrasformazioneInfo> criteriTrasformazione)
        {
            string criteriRotturaSelect = string.Empty;
            string criteriRotturaGroupBy = string.Empty;
            LeggiCriteriTraformazione(criteriTrasformazione, ref criteriRotturaSelect, ref criteriRotturaGroupBy);
            StringBuilder sql = new StringBuilder();
            // IdDocRelationInfo is numbered by ROW_NUMBER ordered by RagioneSociale and cast to
            // Int.
            sql.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int), TipoDocumento, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ");
            sql.AppendFormat(criteriRotturaSelect);
            // The comma is added only when the criteria fragment is non-blank, so an empty
            // fragment does not leave a stray separator before ClasseNumerazione.
            if (!string.IsNullOrWhiteSpace(criteriRotturaSelect))
            {
                sql.Append(", ");
            }
            sql.Append(" CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
            sql.Append("CAST(0 As int) As TotaleNrColli, CAST(0 As decimal(19,8)) As TotalePesoNetto, CAST(0 As decimal(19,8)) As TotalePesoLordo, CAST(0 As decimal(19,8)) As TotaleCubaggio ");
            // For invoices and credit notes, RotturaDocumento is the source IdDoc when the
            // customer's FattureRiepilogate is 0, and 0 otherwise. For example, a customer with
            // summary invoices gets 0 on every row, while any other customer gets one value per
            // source document.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
            { 
				sql.Append(", CASE STDAnagraficaClienti.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END AS RotturaDocumento ");
            }
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM " + Entity.TabellaSelezioni + " TS ");
            // The customer join is added only for the same two document types, because only the
            // RotturaDocumento column reads STDAnagraficaClienti.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
            {
                sql.AppendFormat("LEFT JOIN STDAnagraficaClienti ON TS.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            }
            sql.Append("WHERE 0 = 1");
            return sql;
        }
        #endregion
        #endregion
    }
}
