/*
 * Builds and runs the SQL that feeds document morphing, and turns its results into destination
 * data. It reads editable values from a temp table, and copies saved selections into temp tables,
 * either flat or as a master/detail pair. It also sets up the exchange rate and simulated rows.
 * For one IdDocRelationInfo, CompilaEvasioneDocumenti fills mEvasioneDocumenti and
 * CompilaDettaglioEvasione fills mDettaglioEvasione. AggiornaDettagliEvasione then joins those two
 * lists, so both must be loaded for the same relation before it runs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Operativi
{
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        /// <summary>
        /// Composes a SELECT over tempTable and maps the rows to List&lt;T&gt; through ExecuteRead.
        /// The fixed key columns come first, then extra columns taken from the Select-type
        /// transformation criteria for all tables, then the totals columns.
        /// </summary>
        protected List<T> LeggiDatiModificabili<T>(string tempTable, DocumentMorphingEntity entity) where T : DocumentMorphingDatiModificabili
        {
            StringBuilder sb = new StringBuilder();
            string sbx = string.Empty;
            // The criteria string can be empty, in which case no separator is appended after the
            // key columns.
            sbx = UtilityCriteriTrasformazione.GetCriterioTrasformazione(entity.CriteriTrasformazioneInfoList, TipoCriterio.Select, TipoTabellaCriterio.Tutte);

            sb.AppendFormat("SELECT IdDocRelationInfo, TipoDocumento ");
            if (!String.IsNullOrWhiteSpace(sbx))
            {
                sb.Append(", ");
            }

            // For an order to a supplier turned into a Nota, the input anagrafica is exposed as
            // IdAnagrafica, and both delivery date columns are filled with 1900-01-01 (style 112
            // parses the yyyymmdd literal).
            if (entity.TipoDocumentoOrigine == Enum.TipologiaDocumento.OrdineAFornitore && entity.TipoDocumentoDestinazione == Enum.TipologiaDocumento.Nota)
            {
                sb.Append(", IdAnagraficaInput as IdAnagrafica, convert(datetime,'19000101',112) AS DataPresuntaConsegnaRichiesta, ");
                sb.Append("convert(datetime,'19000101',112) AS DataPresuntaConsegnaConfermata ");
            }

            sb.Append(sbx);

            // The TS alias on the temp table is what the optional join and the ORDER BY below
            // refer to.
            sb.AppendFormat(" ,TotaleNrColli, TotalePesoNetto, TotalePesoLordo, TotaleCubaggio FROM {0} TS ", tempTable);

            // STDAnagrafiche is joined only when invoicing with destinations enabled, the same
            // condition under which the ORDER BY uses A.RagioneSociale.
            if (entity.IsFatturazione && entity.AbilitaGestioneDestini)
            {
                sb.Append(@"INNER JOIN STDAnagrafiche A ON TS.IdAnagrafica = A.IdAnagrafica ");
            }

            // The first branch wins, so a PropostaDiAcquisto origin is ordered by
            // IdDocRelationInfo and RagioneSocialeFornitore even when invoicing with destinations
            // is enabled.
            if ((entity.TipoDocumentoOrigine == Enum.TipologiaDocumento.OrdineAFornitore && entity.TipoDocumentoDestinazione == Enum.TipologiaDocumento.Nota)
                || entity.TipoDocumentoOrigine == Enum.TipologiaDocumento.PropostaDiAcquisto)

                sb.Append("ORDER BY IdDocRelationInfo, RagioneSocialeFornitore");
            else if (entity.IsFatturazione && entity.AbilitaGestioneDestini)
                sb.Append("ORDER BY IdDocRelationInfo, TS.RagioneSociale, A.RagioneSociale ");
            else
                sb.Append("ORDER BY RagioneSociale");

            // The query runs without parameters; every varying part has already been written into
            // the text.
            return DataDBFactory.DBCreate().ExecuteRead<List<T>>(sb.ToString());
        }

        /// <summary>
        /// Loads the company accounting parameters into impostazioniDocumento and picks the
        /// exchange rate for the document from the row's CodDivisa. If the currency equals the
        /// user's base currency, the default rate is used. Otherwise the rate for that currency is
        /// read at a date. That date is DataDocumento when DataCambioDaDataDocumento is set and the
        /// document date is not null, and DataRegistrazione in every other case.
        /// </summary>
        protected virtual void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento,
            Enum.TipologiaDocumento tipoDocumento, DataRow dr,
            bool quadraImpostaInValuta)
        {
            ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            impostazioniDocumento.SetParametriContabili(parametri);
            quadraImpostaInValuta = parametri.QuadraImpostaInValuta;

            if (dr.GetField<string>("CodDivisa") == CurrentUserContext.DivisaBase(UserContext.Current))
                cambioDocumento = AlbeTorCommon.GetCambio(this.AlbeTor);
            else
                cambioDocumento = AlbeTorCommon.GetCambio(this.AlbeTor, dr.GetField<string>("CodDivisa"),
                    (impostazioniDocumento.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
        }
        /// <summary>
        /// Instantiates the concrete row type R and fills article, unit, quantities, unit value and
        /// discount. It is virtual so derived engines can build richer simulated rows.
        /// </summary>
        protected virtual RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile,
            decimal importoScontoTotale, bool quadraImpostaInValuta, Enum.TipologiaDocumento tipoDocumentoDestinazione,
            decimal qtaNonFatturata) where R : RigaDocumentoOperativo, new()
        {
            RigaDocumentoOperativo riga = new R();

            riga.Articolo = dr.GetField<string>("CodArt");
            riga.UnitaMisura = dr.GetField<string>("CodUnMis");
            // The quantity comes from the caller's evadible quantity, not from a column of dr,
            // while the unit value is read from the row.
            riga.Quantita = qtaEvadibile;
            riga.QuantitaNonFatturata = qtaNonFatturata;

            riga.ValoreUnitario = dr.GetField<decimal>("ValoreUnitario");
            riga.ImportoSconto = importoScontoTotale;
            return riga;
        }
        #region Tabelle Temporanee
        /// <summary>
        /// Copies the SSTTrasformazioneDocumentiRighe rows of one transformation into a new temp
        /// table and returns it through selezioni.
        /// </summary>
        protected virtual void LeggiSelezioni<T>(out TempTable selezioni, DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)
            where T : AbstractTempTableItem, new()
        {
            // Legge le righe della temptable contenente i documenti collegati
            StringBuilder sql = new StringBuilder();
            DataParameters parameters = new DataParameters(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

            // The placeholder stands in for the temp table name that CreateTempTable generates,
            // which is why the SQL is built as SELECT INTO.
            sql.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiRighe ", this.TempTablePlaceHolder);
            sql.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");

            TempTable documenti = this.CreateTempTable<T>("DocumentMorphingDocumenti", sql.ToString(), parameters, true);
            // The table name only exists after CreateTempTable returns, so propagation and refresh
            // must follow it.
            this.PropagaSelezioni(documenti.TableName);
            this.Refresh(documenti);

            selezioni = documenti;
            return;
        }
        /// <summary>
        /// Master/detail variant of the method above. Anagrafiche rows of the transformation become
        /// the master table typed by TM. Teste rows become the slave table typed by TS, and the two
        /// are linked by IdAnagrafica.
        /// </summary>
        protected virtual void LeggiSelezioni<T, TM, TS>(out TempTable1N selezioni, DocumentMorphingEntity documentMorphingEntity, int idTrasformazione)
            where T : AbstractTempTableItem, new()
            where TM : AbstractTempTableItem, new()
            where TS : AbstractTempTableItem, new()
        {
            // Legge le righe della temptable contenente i documenti collegati
            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();
            // One parameter collection serves both queries, because both filter on the same
            // @IdTrasformazioneDocumenti value.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdTrasformazioneDocumenti", DataType.Int, idTrasformazione));

            sqlMaster.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiAnagrafiche ", this.TempTablePlaceHolder);
            sqlMaster.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");

            sqlSlave.AppendFormat("SELECT * INTO {0} FROM SSTTrasformazioneDocumentiTeste ", this.TempTablePlaceHolder);
            sqlSlave.Append(" WHERE IdTrasformazioneDocumenti = @IdTrasformazioneDocumenti ");

            // Master and slave rows are paired on IdAnagrafica, an int on both sides.
            PropertyRelation relazione = new PropertyRelation("IdAnagrafica", "IdAnagrafica", DataType.Int);
            TempTable1N documenti = this.CreateTempTable1N<TM, TS>("DDTDaFatturare",
                sqlMaster.ToString(), parameters, sqlSlave.ToString(), parameters, relazione, true);
            // Master and slave are separate temp tables, so each name is propagated on its own.
            this.PropagaSelezioni(documenti.Master.TableName);
            this.PropagaSelezioni(documenti.Slave.TableName);
            this.Refresh(documenti);

            selezioni = documenti;
            return;
        }
        #endregion

        /// <summary>
        /// Reads the fulfilment details of the source rows that appear in the link table for this
        /// row's IdDocRelationInfo, and stores them in mDettaglioEvasione, replacing any earlier
        /// list.
        /// </summary>
        protected void CompilaDettaglioEvasione(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity,
            DataRow rigaSimulazione)
        {
            StringBuilder sql = new StringBuilder();
            DataDB df = DataDBFactory.DBCreate();
            //seleziona dalla tabella DocDettaglioEvasione senza riferimento alla colonna IdRigaElaborazione
            sql.Append("SELECT D.* ");
            sql.Append("FROM {D} D ");
            // Joining on IdDoc and IdRiga keeps only detail rows whose source row is listed in the
            // link temp table.
            sql.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDoc AND D.IdRiga = Simulazione.IdRiga ", documentMorphingEntity.TabelleLinkEvasioneDocumenti.TableName);
            sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            // The {D} token picks the details table by the origin's family. Ciclo attivo and
            // Service read ATTDocDettaglioEvasione, and every other family reads
            // PASDocDettaglioEvasione.
            sql.Replace("{D}", UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine) == Enum.TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine) == Enum.TipoFamigliaDocumento.Service ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            this.mDettaglioEvasione = df.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sql.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
        }

        /// <summary>
        /// Creates new fulfilment details on entityDestinazione from the loaded source details that
        /// match the link rows of idRigaElaborazione and the old movement detail's key. Each new
        /// row is numbered from nrDettaglioEvasione, and the counter is advanced through the ref
        /// parameter so numbering continues across calls. For example, a counter of 3 with two
        /// matches yields rows 3 and 4 and leaves the caller with 5. With no match nothing is added
        /// and the counter is unchanged.
        /// </summary>
        protected void AggiornaDettagliEvasione(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga,
            int idRigaElaborazione, RigaDettaglioMovimentazioneBase oldRigaDettaglioMovimentazione, RigaDettaglioMovimentazioneBase newRigaDettaglioMovimentazione,
            ref int nrDettaglioEvasione)
        {
            // A source detail qualifies only if a link row ties its document and row to this
            // elaboration row. It must also match the old movement detail on
            // NrDettaglioMovimentazione, IdDocumento, IdRiga and NrDettaglio.
            var righe = from righeL in  this.mDettaglioEvasione
                        join evasioneL in this.mEvasioneDocumenti on righeL.IdDocumento equals evasioneL.IdDoc
                        where evasioneL.IdRigaElaborazione == idRigaElaborazione && righeL.IdRiga == evasioneL.IdRiga
                        where righeL.NrDettaglioMovimentazione == oldRigaDettaglioMovimentazione.NrDettaglioMovimentazione
                        && righeL.IdDocumento == oldRigaDettaglioMovimentazione.IdDocumento && righeL.IdRiga == oldRigaDettaglioMovimentazione.IdRiga
                        && righeL.NrDettaglio == oldRigaDettaglioMovimentazione.NrDettaglio
                        select new RigaDettaglioEvasioneCommon
                        {
                            IdDocumento = righeL.IdDocumento,
                            IdRiga = righeL.IdRiga,
                            NrDettaglio = righeL.NrDettaglio,
                            NrDettaglioMovimentazione = righeL.NrDettaglioMovimentazione,
                            NrDettaglioEvasione = righeL.NrDettaglioEvasione,
                            TipoDocumentoCollegato = righeL.TipoDocumentoCollegato,
                            IdDocumentoCollegato = righeL.IdDocumentoCollegato,
                            IdRigaDocumentoCollegato = righeL.IdRigaDocumentoCollegato,
                            NrDettaglioDocumentoCollegato = righeL.NrDettaglioDocumentoCollegato,
                            NrDettaglioMovimentazioneDocumentoCollegato = righeL.NrDettaglioMovimentazioneDocumentoCollegato,
                            NrDettaglioEvasioneDocumentoCollegato = righeL.NrDettaglioEvasioneDocumentoCollegato,
                            QtaDettaglio = righeL.QtaDettaglio,
                            QtaDettaglioBase = righeL.QtaDettaglioBase,
                            QtaEvasa = righeL.QtaEvasa,
                            QtaEvasaBase = righeL.QtaEvasaBase,
                            QtaCrossAreaEvasa = righeL.QtaCrossAreaEvasa,
                            QtaCrossAreaEvasaBase = righeL.QtaCrossAreaEvasaBase,
                            Chiusa = righeL.Chiusa,
                        };

            List<RigaDettaglioEvasioneCommon> listaDettagliEvasione = new List<RigaDettaglioEvasioneCommon>();
            RigaDettaglioEvasioneCommon rigaDettaglioEvasione = null;
            foreach (var schema in righe.ToList())
            {
                rigaDettaglioEvasione = new RigaDettaglioEvasioneCommon();
                // Marked Added so saving the destination entity inserts it rather than updating.
                rigaDettaglioEvasione.State = EntityState.Added;

                rigaDettaglioEvasione.IdDocumento = 0; //imposta IdDocumento a zero per effettuare l'insert
                // The row and movement detail keys point at the destination row and its new
                // movement detail, while NrDettaglio is kept from the source.
                rigaDettaglioEvasione.IdRiga = rigaDest.IdRiga;
                rigaDettaglioEvasione.NrDettaglio = schema.NrDettaglio;
                rigaDettaglioEvasione.NrDettaglioMovimentazione = newRigaDettaglioMovimentazione.NrDettaglioMovimentazione;
                rigaDettaglioEvasione.NrDettaglioEvasione = nrDettaglioEvasione;

                //reference verso il doc origine
                rigaDettaglioEvasione.TipoDocumentoCollegato = this.Entity.TipoDocumentoOrigine;
                // These fields carry the full key of the source detail, so the new row points back
                // to exactly what it fulfils.
                rigaDettaglioEvasione.IdDocumentoCollegato = schema.IdDocumento;
                rigaDettaglioEvasione.IdRigaDocumentoCollegato = schema.IdRiga;
                rigaDettaglioEvasione.NrDettaglioDocumentoCollegato = schema.NrDettaglio;
                rigaDettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = schema.NrDettaglioMovimentazione;
                rigaDettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = schema.NrDettaglioEvasione;

                //salvo le quantita
                rigaDettaglioEvasione.QtaDettaglio = schema.QtaDettaglio;
                rigaDettaglioEvasione.QtaDettaglioBase = schema.QtaDettaglioBase;
                // A freshly created detail starts with nothing evaded and open; only the detail
                // quantities carry over from the source.
                rigaDettaglioEvasione.QtaEvasa = decimal.Zero;
                rigaDettaglioEvasione.QtaEvasaBase = decimal.Zero;
                rigaDettaglioEvasione.QtaCrossAreaEvasa = decimal.Zero;
                rigaDettaglioEvasione.QtaCrossAreaEvasaBase = decimal.Zero;
                rigaDettaglioEvasione.Chiusa = false;

                nrDettaglioEvasione = nrDettaglioEvasione + 1;
                listaDettagliEvasione.Add(rigaDettaglioEvasione);
            }

            // Matching rows are appended to the entity's existing details; nothing already present
            // is removed.
            entityDestinazione.DettaglioEvasione.AddRange(listaDettagliEvasione);
        }

        /// <summary>
        /// Loads the link rows for this row's IdDocRelationInfo into mEvasioneDocumenti.
        /// AggiornaDettagliEvasione joins them with mDettaglioEvasione to map each elaboration row
        /// to its source rows.
        /// </summary>
        protected void CompilaEvasioneDocumenti(DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
        {
            StringBuilder sql = new StringBuilder();
            DataDB df = DataDBFactory.DBCreate();
            //seleziona dalla tabella LinkEvasioneDocumenti
            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} ", documentMorphingEntity.TabelleLinkEvasioneDocumenti.TableName);
            sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");
            this.mEvasioneDocumenti = df.ExecuteRead<List<RigaEvasioneDocumenti>>(sql.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
        }
    }
}
