/*
 * Builds and runs the SQL that fills the document transformation's work tables. It groups the
 * selected source rows into master rows, one per group of party and break criteria, and inserts
 * header note rows that cite the source documents. It also records each created document in the
 * positive-result table and empties the negative-result tables. CreaStrutturaMaster only composes
 * an empty SELECT INTO whose columns must match what InserisciRigheMaster later inserts.
 * IdDocRelationInfo is the shared key: InserisciRigheMaster numbers new master rows after the
 * incoming counter and writes the table maximum back through its ref parameter, so repeated calls
 * continue the numbering.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Operativi
{
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Legge la descrizione associata al codice di numerazione
        /// </summary>
        /// <param name="tipoDocumento"></param>
        /// <param name="classeNumerazione"></param>
        /// <param name="anno"></param>
        /// <returns></returns>
        private string LeggiRiferimentoNumerazione(TipologiaDocumento tipoDocumento, string classeNumerazione, int anno)
        {
            // Returns the Descrizione of the numbering class for the given document type and year,
            // or an empty string when no row matches; CreaRigaNota treats that empty result as a
            // signal to build the reference without a label.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sbQuery = new StringBuilder();
            DataParameters dp = new DataParameters();

            //Configura la query in base al tipo di documento
            sbQuery.Append("SELECT Descrizione ");
            sbQuery.Append("FROM ");

            // Each document type reads a different table and key column; orders and sales DDTs
            // also filter on the family type, while intervention reports filter on the class only.
            switch (tipoDocumento)
            {
                case TipologiaDocumento.Ordine:
                    sbQuery.Append("STDClassiOrdini ");
                    sbQuery.Append("WHERE CodClasse = @ClasseNumerazione ");
                    sbQuery.Append(" AND TipoOrdine = @TipoFamiglia ");
                    break;
                case TipologiaDocumento.DDTEmesso:
                    sbQuery.Append("STDBollettari ");
                    sbQuery.Append("WHERE CodBollettario = @ClasseNumerazione ");
                    sbQuery.Append(" AND Vendite = @TipoFamiglia ");
                    break;
                case TipologiaDocumento.RapportoIntervento:
                    sbQuery.Append("CRMClassiInterventi ");
                    sbQuery.Append("WHERE CodClasse = @ClasseNumerazione ");
                    break;
            }
            // The year filter is appended after the switch, so it closes the WHERE clause of
            // whichever branch ran; every branch ends with a space so the clauses stay separated.
            sbQuery.Append("AND Anno = @Anno ");

            dp.Add(new DataParameter("@ClasseNumerazione", DataType.String, classeNumerazione));
            dp.Add(new DataParameter("@Anno", DataType.Int, anno));
            // The family parameter is always the active cycle; it is bound for every type, but
            // only the order and DDT queries reference it.
            dp.Add(new DataParameter("@TipoFamiglia", DataType.Int, TipoFamigliaDocumento.CicloAttivo));
            DataTable dtRiferimento = new DataTable();
            // Reads into a fresh DataTable, so the row check below sees only this query's result.
            db.ExecuteRead(dtRiferimento, sbQuery.ToString(), dp);

            string riferimentoNumerazione = string.Empty;
            // Only the first row is read; if several rows match, the others are ignored.
            if (dtRiferimento.Rows.Count > 0)
                riferimentoNumerazione = dtRiferimento.Rows[0].GetField<string>("Descrizione");
            return riferimentoNumerazione;
        }

        /// <summary>
        /// Inserts one row into the table named by EsitoPositivo, linking the master key
        /// idDocRelationInfo to the created document's id, number, date, total, company name and
        /// type, so each generated document can be listed as a positive outcome.
        /// </summary>
        private void AddDocumentoCreato(int idDocRelationInfo, string ragioneSociale, DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, TipologiaDocumento tipoDocumento)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            dp.Add(new DataParameter("@idDocumento", DataType.Int, entityDestinazione.IdDocumento));
            dp.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            dp.Add(new DataParameter("@numeroDocumento", DataType.String, entityDestinazione.NumeroDocumento));
            dp.Add(new DataParameter("@dataDocumento", DataType.Date, entityDestinazione.DataDocumento));
            dp.Add(new DataParameter("@totaleDocumento", DataType.Decimal, entityDestinazione.TotaleDocumento));
            dp.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            DataDB db = DataDBFactory.DBCreate();
            string strParam = "@idDocRelationInfo, @idDocumento, @ragioneSociale, @numeroDocumento, @dataDocumento, @totaleDocumento, @tipoDocumento";
            // Only the table name is formatted into the statement text; every value is passed as a
            // parameter.
            string queryInsert = string.Format("INSERT INTO {0} (IdDocRelationInfo, IdDocumento, RagioneSociale, NumeroDocumento, DataDocumento, TotaleDocumento, TipoDocumento) VALUES ({1})", documentMorphingEntity.EsitoPositivo.TableName, strParam);
            db.ExecuteCommand(queryInsert, dp);
        }
        /// <summary>
        /// Returns a new list on each call, so a caller that adds or removes names does not affect
        /// later calls; the entries are column names to be left out by the caller.
        /// </summary>
        private List<string> GetListCampiDaEscludere()
        {
            List<string> campiDaEscludere = new List<string>
            {
                "IdDocumento",
                "TipoDocumento",
                "IdRiga",
                "NumeroRiga",
                "DaMatricola",
                "ChiudiRigaCollegata",
                "DataRegistrazione",
                "InTrasformazione",
                "State",
                "LinkMovimentoAnaliticoCdc"
            };
            return campiDaEscludere;
        }
        /// <summary>
        /// Empties the master table and then the slave table of one result set: the control-list
        /// negatives when Entity.ListaControllo is set, otherwise the ordinary negatives. Nothing
        /// happens when the chosen set is null, and the other set is left as it is.
        /// </summary>
        private void PulisciEsito()
        {
            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo != null)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    // DELETE with only a table name and no WHERE clause removes every row of that
                    // table.
                    string cancellaRigheExceptionList = string.Format("DELETE {0}", this.Entity.ListaControlloNegativo.Master.TableName);
                    db.ExecuteCommand(cancellaRigheExceptionList);

                    cancellaRigheExceptionList = string.Format("DELETE {0}", this.Entity.ListaControlloNegativo.Slave.TableName);
                    db.ExecuteCommand(cancellaRigheExceptionList);
                }
            }
            else
            {
                if (Entity.EsitoNegativo != null)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    string cancellaRigheExceptionList = string.Format("DELETE {0}", this.Entity.EsitoNegativo.Master.TableName);
                    db.ExecuteCommand(cancellaRigheExceptionList);

                    cancellaRigheExceptionList = string.Format("DELETE {0}", this.Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(cancellaRigheExceptionList);
                }
            }
        }
        /// <summary>
        /// Writes one header note per entry of righe into tempTable, numbered from numeroRiga
        /// upward in the dictionary's enumeration order. For example, starting at 5 with three
        /// entries gives rows 5, 6 and 7. Since numeroRiga is passed by value, the caller's counter
        /// does not move.
        /// </summary>
        protected virtual void InserisciRigaNota(Dictionary<int, RigaNota> righe, short numeroRiga, string tempTable, TipologiaDocumento tipoDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {

            // PROFORMA //

            //Se non è il carica progetto
            if (!((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto)))
            {
                // No notes are written when an order is loaded into a project. The statement is
                // built once and reused for every note, with only the parameters changing.
                StringBuilder sqlInsert = new StringBuilder();
                sqlInsert.Remove(0, sqlInsert.Length);
                sqlInsert.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione)", tempTable);
                sqlInsert.Append("VALUES (@idDoc, @idRiga, @nrRiga, @idRottura, @tipoRiga, @descrizione)");

                foreach (RigaNota rigaNota in righe.Values)
                {
                    //Creazione dei commenti di testata
                    CreaRigaNota(rigaNota.IdDocumento, numeroRiga, rigaNota.IdRottura, rigaNota.NumeroDocumento, rigaNota.DataDocumento, sqlInsert, tipoDocumento, classeNumerazione, riferimentoNumerazione, parametriAziendaConti);
                    // Advances only the local copy, giving each following note the next number.
                    numeroRiga++;
                }
            }
        }
        /// <summary>
        /// Single-document form of the previous method. Because numeroRiga is passed by reference,
        /// the caller's counter is one higher after a note is written, and unchanged when the
        /// order-to-project case skips the note.
        /// </summary>
        protected virtual void InserisciRigaNota(int idDocumento, ref short numeroRiga, int idRottura, string numeroDocumento, DateTime dataDocumento, string tempTable, TipologiaDocumento tipoDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {
            // PROFORMA //
            //Se non è il carica progetto
            if (!((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto)))
            {
                //Simboleggia le righe di testata utilizzate per inserire le note
                //mentre si fa la selezione di un documento per la trasformazione
                StringBuilder sqlInsert = new StringBuilder();
                sqlInsert.Remove(0, sqlInsert.Length);
                sqlInsert.AppendFormat("INSERT INTO {0} (IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, Descrizione)", tempTable);
                sqlInsert.Append("VALUES (@idDoc, @idRiga, @nrRiga, @idRottura, @tipoRiga, @descrizione)");

                //Creo le note di testata da visualizzare nel wizard
                CreaRigaNota(idDocumento, numeroRiga, idRottura, numeroDocumento, dataDocumento, sqlInsert, tipoDocumento, classeNumerazione, riferimentoNumerazione, parametriAziendaConti);
                numeroRiga++;
            }
        }
        /// <summary>
        /// Composes the reference text for one source document and inserts it as a Nota row, using
        /// the INSERT text passed in sql, which must declare the six parameters bound below.
        /// </summary>
        private void CreaRigaNota(int idDocumento, short numeroRiga, int idRottura, string numeroDocumento, DateTime dataDocumento, StringBuilder sql, TipologiaDocumento tipoDocumento, string classeNumerazione, bool riferimentoNumerazione, ParametriAziendaConti parametriAziendaConti)
        {
            string riferimentoNumerazioneLabel = string.Empty;
            string noteRiga = string.Empty;
            // The numbering-class description is looked up only when requested, using the year of
            // dataDocumento as the Anno filter.
            if (riferimentoNumerazione)
            {
                riferimentoNumerazioneLabel = LeggiRiferimentoNumerazione(tipoDocumento, classeNumerazione, dataDocumento.Year);
            }
            // A blank or missing description falls back to the overload without a label, so a
            // lookup that finds nothing still yields a reference text.
            if (!string.IsNullOrWhiteSpace(riferimentoNumerazioneLabel))
            {
                noteRiga = UtilityGestionale.ComponiRiferimentoDocumento(tipoDocumento, numeroDocumento, dataDocumento, classeNumerazione, riferimentoNumerazioneLabel, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }
            else
            {
                noteRiga = UtilityGestionale.ComponiRiferimentoDocumento(tipoDocumento, numeroDocumento, dataDocumento, classeNumerazione, parametriAziendaConti.CodiceNumerazioneInRiferimento, parametriAziendaConti.DataDocumentoInRiferimento);
            }

            DataParameters dpNote = new DataParameters();
            dpNote.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            // IdRiga and NrRiga both receive the same running number numeroRiga.
            dpNote.Add(new DataParameter("@idRiga", DataType.Int, numeroRiga));
            dpNote.Add(new DataParameter("@nrRiga", DataType.Int, numeroRiga));
            dpNote.Add(new DataParameter("@idRottura", DataType.Int, idRottura));
            dpNote.Add(new DataParameter("@tipoRiga", DataType.Int, TipoRigaDocumento.Nota));
            dpNote.Add(new DataParameter("@descrizione", DataType.String, noteRiga));

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sql.ToString(), dpNote);
        }
        /// <summary>
        /// Controlla se ci sono righe salvate nella tabella contenente le righe da salvare
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private bool CheckEsistenzaRigheSelezione(DataDB db)
        {
            //Controlla se ci sono righe nella tabella delle selezioni così da saltare la parte di trasformazione se non ce ne sono
            if (!string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
            {
                // Returns false only when a selection table is named and its count of IdDoc is
                // zero or less; with no table name the check is skipped and true is returned, so
                // the transformation goes ahead.
                StringBuilder sb = new StringBuilder();
                DataTable dtRighe = new DataTable();
                sb.AppendFormat("SELECT COUNT(IdDoc) FROM {0}", Entity.TabellaSelezioni);
                int righe = db.ExecuteScalar<int>(sb.ToString());
                if (righe <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True when the positive-result table holds at least one row with a non-null
        /// IdDocRelationInfo, since COUNT on a column ignores nulls.
        /// </summary>
        private bool CheckRigheEsitoPositivo(DocumentMorphingEntity documentMorphingEntity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT COUNT(IdDocRelationInfo) FROM {0}", documentMorphingEntity.EsitoPositivo.TableName);
            // ExecuteScalar reads the single count value produced by the query.
            int righe = db.ExecuteScalar<int>(sb.ToString());
            return (righe > 0) ? true : false;
        }
        /// <summary>
        /// Same test against the master table of the negative results; the slave table is not
        /// counted.
        /// </summary>
        private bool CheckRigheEsitoNegativo(DocumentMorphingEntity documentMorphingEntity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT COUNT(IdDocRelationInfo) FROM {0}", documentMorphingEntity.EsitoNegativo.Master.TableName);
            int righe = db.ExecuteScalar<int>(sb.ToString());
            return (righe > 0) ? true : false;
        }
        /// <summary>
        /// Same test against the master table of the control-list negatives.
        /// </summary>
        private bool CheckRigheListaControllo(DocumentMorphingEntity documentMorphingEntity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT COUNT(IdDocRelationInfo) FROM {0}", documentMorphingEntity.ListaControlloNegativo.Master.TableName);
            int righe = db.ExecuteScalar<int>(sb.ToString());
            return (righe > 0) ? true : false;
        }
        /// <summary>
        /// Builds, without running it, a SELECT ... INTO TempTablePlaceHolder ending in WHERE 0 =
        /// 1. That query returns no rows, so running it creates an empty table with the same
        /// columns and types as the rows InserisciRigheMaster inserts. The constant casts set those
        /// types, for example varchar(10) for ClasseNumerazione and decimal(19,8) for the weight
        /// and cubage totals, because the real values come only from the grouped insert.
        /// </summary>
        private StringBuilder CreaStrutturaMaster(List<CriterioTrasformazioneInfo> criteriTrasformazione)
        {
            //Legge l'insert per le colonne di T_Selezioni da usare nella create
            string criteriRotturaInsertInto = string.Empty;
            string criteriRotturaSelect = string.Empty;
            // Supplies the break-criteria column list that is added after the fixed key columns.
            LeggiCriteriTraformazione(criteriTrasformazione, ref criteriRotturaInsertInto, ref criteriRotturaSelect);

            // Order-to-project and internal-load flows key the master on the supplier, with
            // RagioneSocialeFornitore and the supplier anagrafica as IdAnagraficaInput; all other
            // flows use the customer. InserisciRigheMaster must apply the same condition so that
            // the column names match.
            StringBuilder sqlInsert = new StringBuilder();
            // PROFORMA //
            if (((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto)) || (Entity.TipoDocumentoOrigine == TipologiaDocumento.CarichiInterni))
                sqlInsert.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSocialeFornitore) As Int), TipoDocumento, RagioneSocialeFornitore, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagraficaFornitore, ");
            else
                sqlInsert.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int), TipoDocumento, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ");

            sqlInsert.AppendFormat(criteriRotturaInsertInto);
            // The comma is added only when break columns exist, so an empty list leaves no doubled
            // comma before ClasseNumerazione.
            if (!string.IsNullOrWhiteSpace(criteriRotturaInsertInto))
                sqlInsert.Append(", ");
            sqlInsert.Append(" CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
            sqlInsert.Append("CAST(0 As int) As TotaleNrColli, CAST(0 As decimal(19,8)) As TotalePesoNetto, CAST(0 As decimal(19,8)) As TotalePesoLordo, CAST(0 As decimal(19,8)) As TotaleCubaggio ");

            //Se il documento è di tipo Fattura o Proforma
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma)
            {
                // RotturaDocumento splits invoices. For prepaid proforma it is the constant 0, so
                // rows are never split by source document. Otherwise a customer whose
                // FattureRiepilogate is 0 gets the source IdDoc, so each source document forms its
                // own group, and any other value gives 0, which lets documents merge.
                if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Proforma)
                {
                    sqlInsert.Append(", 0 AS RotturaDocumento ");
                }
                else
                {
                    sqlInsert.Append(", CASE STDAnagraficaClienti.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END AS RotturaDocumento ");
                }
            }

            // PROFORMA //
            sqlInsert.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            // For invoices and proformas a LEFT JOIN to STDAnagraficaClienti follows, because the
            // RotturaDocumento CASE reads that table.
            sqlInsert.Append("FROM " + Entity.TabellaSelezioni + " TS ");

            //Se il documento è di tipo Fattura o Proforma
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma)
            {
                //Fa il join per capire se deve venire discriminato per Lotto Fatturazione
                sqlInsert.AppendFormat("LEFT JOIN STDAnagraficaClienti ON TS.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            }
            sqlInsert.Append("WHERE 0 = 1");
            return sqlInsert;
        }
        /// <summary>
        /// Fills the master temp table with one row per group of selected rows and advances
        /// idDocRelationInfo. The inserted column list and its order must match
        /// CreaStrutturaMaster. New keys are ROW_NUMBER plus the incoming counter. With
        /// idDocRelationInfo at 4 and three groups, the rows get 5, 6 and 7, and the counter is
        /// then set to the table maximum, here 7, so the next call continues from 8.
        /// </summary>
        private void InserisciRigheMaster(string criteriRotturaInsertInto, string criteriRotturaSelect, string criteriRotturaGroupBy, string tempTableMaster, TipologiaDocumento tipoDocumentoDestinazione, ref int idDocRelationInfo)
        {
            StringBuilder sqlInsert = new StringBuilder();
            // PROFORMA //
            if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto) || Entity.TipoDocumentoOrigine == TipologiaDocumento.CarichiInterni)
            {
                sqlInsert.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, TipoDocumento, RagioneSocialeFornitore, NrProgressivoRiga, IdAnagraficaInput, ", tempTableMaster);
            }
            else
            {
                sqlInsert.AppendFormat("INSERT INTO {0} (IdDocRelationInfo, TipoDocumento, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput, ", tempTableMaster);
            }
            sqlInsert.AppendFormat(criteriRotturaInsertInto);
            if (!string.IsNullOrWhiteSpace(criteriRotturaInsertInto))
            {
                sqlInsert.Append(", ");
            }
            sqlInsert.Append("ClasseNumerazione, DataDocumentoInput, TotaleNrColli, TotalePesoNetto, TotalePesoLordo, TotaleCubaggio ");

            //Se il documento è di tipo Fattura o Proforma
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma)
            {
                sqlInsert.Append(", RotturaDocumento ");
            }
            sqlInsert.Append(") ");

            // PROFORMA //
            if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto) || Entity.TipoDocumentoOrigine == TipologiaDocumento.CarichiInterni)
            {
                // TipoDocumento is written as the destination type's integer value instead of
                // being read from the selection rows.
                sqlInsert.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSocialeFornitore) As Int) + {0}, TipoDocumento = {1},  RagioneSocialeFornitore, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagraficaFornitore, ", idDocRelationInfo, ((int)tipoDocumentoDestinazione));
            }
            else if (this.Entity.IsFatturazione && this.Entity.AbilitaGestioneDestini)
            {
                // When invoicing with destinations, the stored name is that of the reference
                // anagrafica A, and both names order the numbering.
                sqlInsert.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY TS.RagioneSociale, A.RagioneSociale) As Int) + {0} , TipoDocumento = {1}, A.RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ", idDocRelationInfo, ((int)tipoDocumentoDestinazione));
            }
            else
            {
                sqlInsert.AppendFormat("SELECT IdDocRelationInfo = CAST(ROW_NUMBER() OVER (ORDER BY RagioneSociale) As Int) + {0} , TipoDocumento = {1}, RagioneSociale, NrProgressivoRiga, IdAnagraficaInput = TS.IdAnagrafica, ", idDocRelationInfo, ((int)tipoDocumentoDestinazione));
            }

            // The select list of break criteria must line up position by position with the
            // insert-into list added above.
            sqlInsert.AppendFormat(criteriRotturaSelect);
            if (!string.IsNullOrWhiteSpace(criteriRotturaSelect))
            {
                sqlInsert.Append(", ");
            }
            // ClasseNumerazione and DataDocumentoInput get the same fixed values as in the
            // structure; they are not taken from the selection here.
            sqlInsert.Append(" CAST('' As varchar(10)) As ClasseNumerazione, CAST('01/01/1900' As datetime) As DataDocumentoInput, ");
            // Packages, net and gross weight and cubage are summed per group, with nulls counted
            // as zero, in place of the zero placeholders used for the structure.
            sqlInsert.Append("SUM(IsNull(NrColli, 0)) As TotaleNrColli, SUM(IsNull(PesoNetto, 0)) As TotalePesoNetto, SUM(IsNull(PesoLordo, 0)) As TotalePesoLordo, SUM(IsNull(Cubaggio, 0)) As TotaleCubaggio ");

            //Se il documento è di tipo Fattura
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma)
            {
                if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Proforma)
                {
                    sqlInsert.Append(", 0 AS RotturaDocumento ");
                }
                else
                {
                    sqlInsert.Append(", CASE STDAnagraficaClienti.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END AS RotturaDocumento ");
                }
            }

            // The STDAnagraficaClienti join is needed whenever the RotturaDocumento CASE is
            // selected; as a LEFT JOIN it keeps selected rows whose customer has no row there.
            sqlInsert.Append("FROM " + Entity.TabellaSelezioni + " TS ");

            //Se il documento è di tipo Fattura
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma)
            {
                //Fa il join per capire se deve venire discriminato per Lotto Fatturazione
                sqlInsert.AppendFormat("LEFT JOIN STDAnagraficaClienti ON TS.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            }
            //Lotti di fatturazione
            if (this.Entity.IsFatturazione && this.Entity.AbilitaGestioneDestini)
            {
                // Joins the reference anagrafica whose name is selected, grouped and ordered on
                // when destinations are managed.
                sqlInsert.AppendFormat("LEFT JOIN STDAnagrafiche A ON TS.IdAnagraficaRiferimento = A.IdAnagrafica ");
            }

            // Only selected rows with a positive quantity still to process are grouped; with
            // ConsideraNoteDocumento, rows with TipoRiga 3 are also taken whatever their quantity.
            if (this.Entity.ConsideraNoteDocumento)
            {
                sqlInsert.Append("WHERE IsSelected <> 0 AND (QtaEvadibile > 0 Or TipoRiga = 3)");
            }
            else
            {
                sqlInsert.Append("WHERE IsSelected <> 0 AND QtaEvadibile > 0 ");
            }

            //Se doc origine è carico interno
            if (Entity.TipoDocumentoOrigine == TipologiaDocumento.CarichiInterni)
            {
                // For internal loads only rows aimed at the given destination type are kept, so
                // each destination type needs its own call.
                sqlInsert.AppendFormat(" AND TS.TipoDocumentoDestinazione = {0} ", ((int)tipoDocumentoDestinazione));
            }
            // PROFORMA //
            if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto) || Entity.TipoDocumentoOrigine == TipologiaDocumento.CarichiInterni)
            {
                // The GROUP BY follows the non-aggregated columns of the matching SELECT branch;
                // the break criteria follow after a comma only when present.
                sqlInsert.Append("GROUP BY IdAnagraficaFornitore, RagioneSocialeFornitore, NrProgressivoRiga  ");
            }
            else if (this.Entity.IsFatturazione && this.Entity.AbilitaGestioneDestini)
            {
                sqlInsert.Append("GROUP BY TS.RagioneSociale, A.RagioneSociale, NrProgressivoRiga ");
            }
            else
            {
                sqlInsert.Append("GROUP BY TS.RagioneSociale, NrProgressivoRiga ");
            }

            if (!string.IsNullOrWhiteSpace(criteriRotturaGroupBy))
            {
                sqlInsert.Append(", ");
            }
            sqlInsert.Append(criteriRotturaGroupBy);

            //Se il documento è di tipo Fattura o Proforma e l'anagrafica non è discriminata per lotto
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaProforma)
            {
                if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Proforma)
                {
                    // The CASE is repeated in the GROUP BY because RotturaDocumento is selected
                    // without aggregation; the proforma constant 0 needs no grouping entry.
                    sqlInsert.Append(", CASE STDAnagraficaClienti.FattureRiepilogate WHEN 0 THEN IdDoc ELSE 0 END ");
                }
            }
            // PROFORMA //
            if ((Entity.TipoDocumentoOrigine == TipologiaDocumento.Ordine) && (Entity.TipoDocumentoDestinazione == TipologiaDocumento.Progetto) || Entity.TipoDocumentoOrigine == TipologiaDocumento.CarichiInterni)
            {
                // The ORDER BY uses the same names as the ROW_NUMBER ordering of the chosen
                // branch.
                sqlInsert.Append("ORDER BY RagioneSocialeFornitore ");
            }
            else if (this.Entity.IsFatturazione && this.Entity.AbilitaGestioneDestini)
            {
                sqlInsert.Append("ORDER BY TS.RagioneSociale, A.RagioneSociale ");
            }
            else
            {
                sqlInsert.Append("ORDER BY TS.RagioneSociale ");
            }

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(sqlInsert.ToString());

            // The counter is read back from the table instead of being computed, so it reflects
            // every row present, including those from earlier calls.
            idDocRelationInfo = LeggiMaxIdDocRealationInfo(tempTableMaster);
        }
        /// <summary>
        /// Returns the highest IdDocRelationInfo currently in the given master table, or 0 when the
        /// read returns no rows.
        /// </summary>
        private int LeggiMaxIdDocRealationInfo(string tempTableMaster)
        {
            int maxIdDocRealation = 0;
            //Calcolo del valore dell'ultimo IdDoc utilizzato nel master
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlSelect = new StringBuilder();
            sqlSelect.AppendFormat("SELECT MAX(IdDocRelationInfo) AS MaxIdDocRealationInfo FROM {0} ", tempTableMaster);
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlSelect.ToString());
            if (dt.Rows.Count > 0)
            {
                maxIdDocRealation = dt.Rows[0].GetField<int>("MaxIdDocRealationInfo");
            }

            return maxIdDocRealation;
        }
    }
}
