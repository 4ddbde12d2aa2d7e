/*
 * Refreshes the picking-list selection and fills the head and tail of each sales document produced
 * from it. EseguiRefresh turns the filters into stored-procedure parameters and builds temp tables
 * for the origin rows, the evadible movement details and an empty movement-details table. It
 * stores these on the result and on the picking-list entity. CompilaTestaDestinazione and
 * CompilaCodaDestinazione then copy data from the source document and from the user-editable entry
 * in DatiModificabili that matches each simulation row. Both read the pickingListEntity field,
 * which this file assigns only in EseguiRefresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using System.ComponentModel;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// Copies every ATTDocRighe row whose IdDoc/IdRiga pair appears in tmpRigheArticoli into
        /// tmpATTDocRighe with one set-based insert. Keys with no matching ATTDocRighe row are
        /// dropped by the inner join. A key listed twice in tmpRigheArticoli is inserted twice.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void CompilaTempATTDocRighe(TempTable tmpATTDocRighe, TempTable tmpRigheArticoli)
        {
            // The INSERT column list and the SELECT list are matched by position, so adding a
            // column means adding it to both in the same place.
            string sql = "INSERT INTO " + tmpATTDocRighe.TableName + @" (IdDoc, IdRiga, TipoRiga, Priorita, CodArt, Descrizione, InTrasformazione, CodCommessa, CodSottoCommessa, DataPresConsegnaRichiesta, DataPresConsegna)
                            SELECT R.IdDoc, R.IdRiga, R.TipoRiga, R.Priorita, R.CodArt, R.Descrizione, R.InTrasformazione, R.CodCommessa, R.CodSottoCommessa, R.DataPresConsegnaRichiesta, R.DataPresConsegna
                            FROM " + tmpRigheArticoli.TableName + @" RA
	                        INNER JOIN ATTDocRighe R ON RA.IdDoc = R.IdDoc AND RA.IdRiga = R.IdRiga ";

            DataDBFactory.DBCreate().ExecuteCommand(sql);
        }

        /// <summary>
        /// Writes the in-memory rows into the articles temp table. Each item is marked as added, so
        /// the update inserts it. An empty list reaches ExecuteUpdate with nothing to write.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void InsersciRigheArticoli(List<RigheArticoli> righeArticoli, TempTable tmpRigheArticoli)
        {
            foreach (var item in righeArticoli)
            {
                item.State = EntityState.Added;
            }

            // The SELECT * over the temp table gives ExecuteUpdate the target table and its
            // columns.
            DataDBFactory.DBCreate().ExecuteUpdate(righeArticoli, "SELECT * FROM " + tmpRigheArticoli.TableName);
        }

        protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            // mResult keeps the base result, and every value below is appended to its Data.
            mResult = base.EseguiRefresh(currentState, entity);

            // The entity must be a PickingListEntity. With any other type the cast gives null and
            // the next line throws.
            pickingListEntity = entity as PickingListEntity;
            
            var tipoDocumentoDestinazione = pickingListEntity.TipoDocumentoDestinazione;
            var codTipoDocumento = pickingListEntity.ProprietaDestinazione;

            // With no property code chosen, a DDT destination falls back to "PDDT" and any other
            // destination to "PFEM".
            if(string.IsNullOrWhiteSpace(codTipoDocumento))
            {
                if (tipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                    codTipoDocumento = "PDDT";
                else
                    codTipoDocumento = "PFEM";
            }

            var proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, codTipoDocumento);

            // The default numbering class is the bollettario for DDTs and the VAT sezionale
            // otherwise. CompilaTestaDestinazione writes the chosen ClasseNumerazione into the
            // same two fields.
            if (tipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                mResult.Data.Add("ClasseNumerazioneDefault", proprieta.Bollettario);
            else
                mResult.Data.Add("ClasseNumerazioneDefault", proprieta.SezionaleIva);

            // These three property flags go back unchanged. The scan-index type is sent as a
            // short.
            mResult.Data.Add("DettagliMovimentazioneObbligatori", proprieta.DettagliMovimentazioneObbligatori);
            mResult.Data.Add("ScaricaDettagliAutomatici", proprieta.ScaricaDettagliAutomatici);
            mResult.Data.Add("TipoIndiceScaricoAutomatico", (short)proprieta.TipoIndiceScaricoAutomatico);


            // CodBetween resolves the from/to article codes against MAGAnagraficaArticoli.CodArt,
            // using the length of the ArticoloDa field. Index 0 is read as the lower bound and
            // index 1 as the upper bound.
            var listCodArt = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(pickingListEntity.ArticoloDa, pickingListEntity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            // With an empty list neither article parameter is added. A non-empty list is read as
            // having at least two entries.
            if (listCodArt.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, listCodArt[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, listCodArt[1]));
            }


            // Same range resolution for document numbers, against ATTDocTeste.NumeroDocumento.
            var listCodNumeroDocumento = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(pickingListEntity.NumeroDocumentoDa, pickingListEntity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true,"ATTDocTeste", "NumeroDocumento");

            if (listCodNumeroDocumento.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, listCodNumeroDocumento[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, listCodNumeroDocumento[1]));
            }


            // Only the analytic causal, job, sub-job, prepaid type, invoicing flag, detail flags
            // and carrier come from the entity. The parameters after them are sent as fixed empty,
            // zero, false or null-date values.
            mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
            mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
            mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
            mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
            mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
            mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@ClasseIntervento", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@CodFornitura", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@RegistraMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataCompetenzaDa", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@DataCompetenzaA", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, Entity.IsFatturazione));
            mParameters.Add(new DataParameter("@DettagliDisponibili", DataType.Boolean, Entity.DettagliDisponibili));
            mParameters.Add(new DataParameter("@DettagliEvadibili", DataType.Boolean, Entity.DettagliEvadibili));
            mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));
            mParameters.Add(new DataParameter("@TipoDocumentoPA", DataType.String, string.Empty));

            // Holds one ORDER BY list for each generated table, in the same order as the table
            // names passed at the stored-procedure call.
            string[] order = null;

            // Ordinamento 0 sorts by article and depot first. Any other value sorts by document
            // date, number, id and row number.
            if (pickingListEntity.Ordinamento == 0)
            {
                // Without DettagliDisponibili, QtaRichiesta is added as a sort key right after
                // DataPresuntaConsegna.
                if (Entity.DettagliDisponibili)
                    order = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna, DataDocumento, NumeroDocumento", "CodArt" };
                else
                    order = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna, QtaRichiesta, DataDocumento, NumeroDocumento", "CodArt" };
            }
            else
            {
                order = new string[] { "DataDocumento, NumeroDocumento, IdDoc, NrRiga", "CodArt" };
            }

            // The ATTDocumentMorphing procedure fills two temp tables. Index 0 holds the origin
            // document rows and index 1 the evadible movement details.
            var tmpTables = CreateTempTableSP<RigaDocumentoOrigine, DettagliMovimentazioneEvadibili>(new string[] { "DocumentMorphingDocumenti", "DocumentMorphingDettagliEvadibili"}, "ATTDocumentMorphing", mParameters, order);

            mResult.Data.Add("TabellaDettagliEvadibili", tmpTables[1].TableName);

            // The documents table goes into the result both as an object and by name under
            // TabellaSelezioni.
            mResult.Data.Add(tmpTables[0]);
            mResult.Data.Add("TabellaSelezioni", tmpTables[0].TableName);

            StringBuilder sql = new StringBuilder();
            // Selects every ATTDocDettaglioMovimentazione column plus extra typed columns with
            // zero, empty or NULL values. These give the new table the fields used for lots,
            // serials, linked documents and production dates.
            sql.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            var paramAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // The attribute columns exist only when the company enables detail attributes. The
            // leading comma joins them to the previous list, and the last one has no trailing
            // comma, so INTO follows directly.
            if (paramAzienda.AbilitaGestioneAttributiDettagli)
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
            
            // WHERE 1=0 copies the column layout with no rows, so the movement-details table
            // always starts empty.
            sql.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
        
            var tmpDettagliMovimentazione = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sql.ToString());

            mResult.Data.Add(tmpDettagliMovimentazione);

            // The same tables are stored on the picking-list entity for the later phases that read
            // them from there.
            pickingListEntity.DocumentMorphingDocumenti = tmpTables[0];
            pickingListEntity.TabellaSelezioni = tmpTables[0].TableName;
            pickingListEntity.TabellaDettagliMovimentazione = tmpDettagliMovimentazione;

            // When the procedure found no documents, an info message is added and CurrentState is
            // set to the filters phase, so the wizard goes back to the filters.
            if (tmpTables[0].IsEmpty)
            {
                this.mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Info));
                this.mResult.Data.Add("CurrentState", this.RitornaFase());
            }

            return mResult;
        }

        /// <summary>
        /// Gives the phase name used at the empty-result check to go back to the filters.
        /// </summary>
        protected override string RitornaFase()
        {
            return "Filtri";
        }

        /// <summary>
        /// Base options are set first, so the criterion's RegistraMagazzino overwrites whatever the
        /// base assigned.
        /// </summary>
        protected override void ImpostaOpzioniDocumento(DocumentoOperativoEntity entityDestinazione, Common.DocumentMorphingEntity documentMorphingEntity, Common.CriterioTrasformazioneInfo criterioTraformazione)
        {
            base.ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);

            entityDestinazione.OpzioniDocumento.RegistraMagazzino = criterioTraformazione.RegistraMagazzino;
        }

        protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, Common.DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, Common.CriterioTrasformazioneInfo criterioTraformazione)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            FormatInfo format = CurrentUserContext.Data(UserContext.Current);

            // Reloads the full source head from ATTDocTeste into testaSorgenteEntity, overwriting
            // what was passed in. GeneraAutofattura is added as a constant false bit.
            sql.Append("SELECT *, CONVERT(bit, 0) AS GeneraAutofattura  ");
            sql.Append("FROM ATTDocTeste ");
            sql.Append("WHERE IdDoc = @IdDoc");

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));
            db.ExecuteRead(testaSorgenteEntity, sql.ToString(), param);

            // IdDocRelationInfo is 1-based. A value of 3 reads DatiModificabili[2]. The tail
            // method uses the same index.
            int idxRow = rigaSimulazione.GetField<int>("IdDocRelationInfo") - 1;
            // Dates and the property code are set before the base call, so the base fill runs with
            // the user's values in place.
            entityDestinazione.DataDocumento = pickingListEntity.DatiModificabili[idxRow].DataDocumento;
            entityDestinazione.DataRegistrazione = pickingListEntity.DataRegistrazione;
            entityDestinazione.CodiceProprieta = pickingListEntity.DatiModificabili[idxRow].Proprieta;
            // The property code is set first, and its sales-document properties are then loaded
            // and applied.
            entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, entityDestinazione.CodiceProprieta), true);
            entityDestinazione.SetCastellettoIva(entityDestinazione.CastellettoIvaEDI);
            entityDestinazione.Accompagnatoria = true;

            // The base fill runs here. The causal and depot lines after it overwrite what it set
            // with the source head's values.
            base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

            entityDestinazione.CausaleMagazzino = testaSorgenteEntity.CausaleMagazzino;
            entityDestinazione.Deposito = testaSorgenteEntity.Deposito;

            // A blank causal skips the lookup. SegueFattura is copied only when the destination is
            // a DDT.
            if (!string.IsNullOrWhiteSpace(entityDestinazione.CausaleMagazzino))
            {
                CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, entityDestinazione.CausaleMagazzino);
                entityDestinazione.SetCausaleMagazzinoTesta(causale, false);

                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                {
                    entityDestinazione.SegueFattura = testaSorgenteEntity.SegueFattura;
                }
            }

            ((DocumentoVenditaEntity)entityDestinazione).Agente = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente;
            ((DocumentoVenditaEntity)entityDestinazione).Agente2 = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente2;
            ((DocumentoVenditaEntity)entityDestinazione).CapoArea1 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea1;
            ((DocumentoVenditaEntity)entityDestinazione).CapoArea2 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea2;
            ((DocumentoVenditaEntity)entityDestinazione).GestioneAgentiinTesta = ((DocumentoVenditaEntity)testaSorgenteEntity).GestioneAgentiinTesta;

            ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.IncludiClientiFidoBloccante = Entity.IncludiClienteFidoBloccato;
            
            CompilaDettaglioAgenti(entityDestinazione, documentMorphingEntity, rigaSimulazione);

            // The comment uses the application date, formatted with the current user's format.
            if (Entity.GeneraCommentoAutomatico)
            {
                entityDestinazione.Commento = "Picking List del: " + UserContext.Current.DataApplicazione.ToString(format);
            }

            // Competence date comes from the document date or the registration date, as the
            // settings say.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            else
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;

            // With deferred VAT chargeability, DataIva is left as the earlier steps set it.
            if (!entityDestinazione.IvaEsigibilitaDifferita)
            {
                if (entityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento)
                    entityDestinazione.DataIva = entityDestinazione.DataDocumento;
                else
                    entityDestinazione.DataIva = entityDestinazione.DataRegistrazione;
            }

            // A blank source invoicing type leaves the destination's value unchanged.
            if (!string.IsNullOrWhiteSpace(((DocumentoVenditaEntity)testaSorgenteEntity).TipologiaFatturazione))
            {
                ((DocumentoVenditaEntity)entityDestinazione).TipologiaFatturazione = ((DocumentoVenditaEntity)testaSorgenteEntity).TipologiaFatturazione;
            }

            CompilaCodaPA(entityDestinazione, ((DocumentoVenditaEntity)testaSorgenteEntity).CodaPA, rigaSimulazione);

            // A Prepagato filter forces Prepagato on every document. Otherwise the source value is
            // copied.
            if (Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Prepagato)
            {
                ((DocumentoVenditaEntity)entityDestinazione).TipoDocumentoPrepagati = ((DocumentoVenditaEntity)testaSorgenteEntity).TipoDocumentoPrepagati;
            }
            else
            {
                ((DocumentoVenditaEntity)entityDestinazione).TipoDocumentoPrepagati = TipoOrdinePrepagati.Prepagato;
            }

            // Any destination that is not a DDT is cast to FatturaEmessaEntity, so only those two
            // types are expected here.
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.DDTEmesso)
            {
                ((DDTEmessoEntity)entityDestinazione).Bollettario = pickingListEntity.DatiModificabili[idxRow].ClasseNumerazione;
            }
            else
            {
                ((FatturaEmessaEntity)entityDestinazione).SezionaleIva = pickingListEntity.DatiModificabili[idxRow].ClasseNumerazione;
            }

            if (entityDestinazione.TipoDocumento != TipologiaDocumento.DDTEmesso)
            {
                if (!string.IsNullOrWhiteSpace(((FatturaEmessaEntity)entityDestinazione).SezionaleIva))
                {
                    // The sezionale is looked up in the sales register for the year of the
                    // registration date. A blank sezionale skips this step.
                    var sezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, TipoRegistro.Vendite, (short)entityDestinazione.DataRegistrazione.Year, ((FatturaEmessaEntity)entityDestinazione).SezionaleIva);
                    ((FatturaEmessaEntity)entityDestinazione).Impostazioni.SetSezionaleIva(sezionaleIva);
                }
            }

            // Payment situation and date are copied only for accompanying invoices whose source
            // order was paid in advance.
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria &&
                ((DocumentoVenditaEntity)testaSorgenteEntity).SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.PagatoAnticipato)
            {
                ((DocumentoVenditaEntity)entityDestinazione).SituazionePagamentoOrdine = ((DocumentoVenditaEntity)testaSorgenteEntity).SituazionePagamentoOrdine;
                ((DocumentoVenditaEntity)entityDestinazione).DataPagamentoOrdine = ((DocumentoVenditaEntity)testaSorgenteEntity).DataPagamentoOrdine;
            }

            // Numbering is resolved after bollettario or sezionale has been set, because
            // CodiceNumerazione and the registration date drive it.
            var numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
            entityDestinazione.SetNumerazioneDocumento(numerazione, true, false);

            ((DocumentoVenditaEntity)entityDestinazione).SoggettoSuperBonus = ((DocumentoVenditaEntity)testaSorgenteEntity).SoggettoSuperBonus;

            entityDestinazione.NostroRiferimento = testaSorgenteEntity.NostroRiferimento;
            entityDestinazione.VostroRiferimento = testaSorgenteEntity.VostroRiferimento;
        }

        /// <summary>
        /// The base tail is filled first. The transport, packaging and carrier fields are then
        /// overwritten from the user-editable entry for this simulation row.
        /// </summary>
        protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
        {
            base.CompilaCodaDestinazione(entityDestinazione, codaSorgenteEntity, rigaSimulazione);
            int idxRow = rigaSimulazione.GetField<int>("IdDocRelationInfo") - 1;
            entityDestinazione.CodaDocumento.ImballaggioAutomatico = pickingListEntity.DatiModificabili[idxRow].ImballaggioAutomatico;
            entityDestinazione.CodaDocumento.TotaleNumeroColli = pickingListEntity.DatiModificabili[idxRow].TotaleNumeroColli;
            entityDestinazione.CodaDocumento.TotalePesoNetto = pickingListEntity.DatiModificabili[idxRow].TotalePesoNetto;
            entityDestinazione.CodaDocumento.TotalePesoLordo = pickingListEntity.DatiModificabili[idxRow].TotalePesoLordo;
            entityDestinazione.CodaDocumento.TotaleCubaggio = pickingListEntity.DatiModificabili[idxRow].TotaleCubaggio;
            entityDestinazione.CodaDocumento.Aspetto = pickingListEntity.DatiModificabili[idxRow].Aspetto;
            entityDestinazione.CodaDocumento.Porto = pickingListEntity.DatiModificabili[idxRow].Porto;
            entityDestinazione.CodaDocumento.CausaleTrasporto = pickingListEntity.DatiModificabili[idxRow].CausaleTrasporto;
            entityDestinazione.CodaDocumento.Trasporto = pickingListEntity.DatiModificabili[idxRow].Trasporto;
            entityDestinazione.CodaDocumento.OraTrasporto = pickingListEntity.DatiModificabili[idxRow].OraTrasporto;
            entityDestinazione.CodaDocumento.DataTrasporto = pickingListEntity.DatiModificabili[idxRow].DataTrasporto;
            entityDestinazione.CodaDocumento.Vettore1 = pickingListEntity.DatiModificabili[idxRow].Vettore1;
            entityDestinazione.CodaDocumento.Vettore2 = pickingListEntity.DatiModificabili[idxRow].Vettore2;
            entityDestinazione.CodaDocumento.Vettore3 = pickingListEntity.DatiModificabili[idxRow].Vettore3;
            // The goods address id is stored as a short.
            entityDestinazione.CodaDocumento.IndirizzoMerce = (short)pickingListEntity.DatiModificabili[idxRow].IdIndirizzoMerce;

            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).SoggettoARitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).SoggettoARitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).PercentualeRitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).PercentualeRitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).RitenutaAccontoManuale = ((CodaDocumentoVendita)codaSorgenteEntity).RitenutaAccontoManuale;

            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaRiferimento;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaSpedizione = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaSpedizione;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).NumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).NumeroOrdineCliente;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DataNumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).DataNumeroOrdineCliente;
        }
    }
}
