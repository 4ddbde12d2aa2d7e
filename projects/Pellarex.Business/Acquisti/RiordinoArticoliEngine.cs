/*
 * Turns selected reorder rows into supplier orders through the generic document-morphing wizard,
 * one override for each wizard step. EseguiRefresh fills the selection temp tables from the
 * ATTDocumentMorphing procedure, and CheckRigheSelezionate checks the selection before moving on.
 * Simulazione builds the simulated documents and one editable record per document
 * (DatiModificabili). Esito generates the orders: the base calls back into the head, footer and
 * row overrides here, then ElaboraDocumento and SalvaDocumento, and CancellaRefresh removes the
 * processed rows from the selection. Most steps share mRiordinoArticoliEntity, and mLineaBusiness
 * is written when a head is compiled and read when that head's rows are created, so a document's
 * head must be compiled before its rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Tabelle;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Every destination document is cast to OrdineAFornitoreEntity or filled with purchase
    /// settings, so the destination type used with this engine must be a supplier order.
    /// </summary>
    public class RiordinoArticoliEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// Typed copy of the wizard entity, reassigned in Read, Simulazione, Esito and
        /// EseguiRefresh. CompilaTestaDestinazione reads its DatiModificabili list, so it must hold
        /// the same entity whose simulation built that list.
        /// </summary>
        RiordinoArticoliEntity mRiordinoArticoliEntity;
        /// <summary>
        /// Business unit taken from the head's job in CompilaTestaDestinazione and copied onto
        /// every article row by CreaRigaDocumento. It is reset to null for each head when the
        /// Analitica module is licensed, so a document without a job gets null rather than the
        /// previous document's value.
        /// </summary>
        string mLineaBusiness;

        #region Costruttori
        /// <summary>
        /// <para>Costruttore.</para>
        /// <para>Viene passato il nome con cui viene associata la form nei i setting dell'utente e per l'hostbar. 
        /// Tale procedura ha questa forma E_...</para>
        /// </summary>
        /// <param name="itemName">Voce di menù.</param>
        protected RiordinoArticoliEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        /// <summary>
        /// Uses an 'as' cast, so this returns null when the base holds another entity type. Most
        /// members below dereference it without a check.
        /// </summary>
        protected RiordinoArticoliEntity Entity
        {
            get { return base.Entity as RiordinoArticoliEntity; }
        }
        #endregion

        /// <summary>
        /// Adds reorder defaults on top of the base read: the company's validity-date setting,
        /// IncludiClienteFidoBloccato switched off, and a new empty list for simulation messages.
        /// If the base result is not a RiordinoArticoliEntity, the cast gives null and the first
        /// assignment throws.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mRiordinoArticoliEntity = base.Read() as RiordinoArticoliEntity;
            mRiordinoArticoliEntity.AbilitaGestioneDateValidita = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
            mRiordinoArticoliEntity.IncludiClienteFidoBloccato = false;
            mRiordinoArticoliEntity.MessageListSimulazione = new List<MessageItem>();
            return mRiordinoArticoliEntity;
        }

        /// <summary>
        /// Runs the generic simulation with the reorder head and row types and purchase settings.
        /// It then takes the master table of the "Simulazione" temp table to build the editable
        /// per-document data that Esito depends on, so simulation must run before generation.
        /// </summary>
        protected override ResultEntity Simulazione(AbstractWizardEntity entity)
        {
            mResult = base.Simulazione(entity);
            mRiordinoArticoliEntity = entity as RiordinoArticoliEntity;
            EseguiSimulazione<TestaSimulazioneDocumentoRiordino, RigaSimulazioneDocumentoRiordino, ImpostazioniAcquisto, RigaDocumentoOrdineAFornitore>(mResult, Entity.CriteriTrasformazioneInfoList);
            // The result must already contain the "Simulazione" temp table produced by
            // EseguiSimulazione; its master holds one row per simulated document.
            TempTable1N dataTab = mResult.Data.Get<TempTable1N>("Simulazione");
            ImpostaDatiTrasporto(dataTab.Master.TableName, mResult, mRiordinoArticoliEntity);
            return mResult;
        }

        /// <summary>
        /// Generation goes through DocumentoAcquistoEngine with supplier-order entities and rows.
        /// The per-document work is done by the overrides below, which the base calls for each
        /// document.
        /// </summary>
        protected override ResultEntity Esito(AbstractWizardEntity entity)
        {
            mResult = base.Esito(entity);
            mRiordinoArticoliEntity = entity as RiordinoArticoliEntity;
            GeneraDocumenti<OrdineDaClienteEntity, OrdineAFornitoreEntity, RigaDocumentoOrdineAFornitore, CodaDocumentoAcquisto, DocumentoAcquistoEngine>(mRiordinoArticoliEntity, mResult, Entity.CriteriTrasformazioneInfoList);
            return mResult;
        }

        /// <summary>
        /// Fills one destination order head from a simulated document row. It reloads the source
        /// head, applies the dates, supplier, property, numbering class and delivery dates from the
        /// editable data, and sets competence and VAT dates. It then applies the criterion options
        /// and numbering, fills evasion and movement details, and copies matching extension fields.
        /// </summary>
        protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            #region ********************************* Dati Copiati da Sorgente ************************************

            // A separate DataDB instance is used for this read, as the existing comment notes, so
            // the source head load stays outside the connections the base factory keeps.
            StringBuilder sql = new StringBuilder();

            // utilizzo una DB distinti per non mischiare le riconnessioni iinterne ad EDIAbstractFactoryBase
            DataDB dbCopia = DataDBFactory.DBCreate();

            // The source head is read by the IdDoc stored on the simulated row, passed as a
            // parameter.
            sql.Append("SELECT * FROM ATTDocTeste ");
            sql.Append("WHERE IdDoc = @IdDoc");

            DataParameters ppCopia = new DataParameters();
            ppCopia.Add(new DataParameter("@IdDoc", DataType.Int, (DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc"))));

            dbCopia.ExecuteRead(testaSorgenteEntity, sql.ToString(), ppCopia);

            #endregion

            #region ********************************* Dati Singolo documento ************************************

            // IdDocRelationInfo is 1-based and DatiModificabili is a 0-based list, so the document
            // with IdDocRelationInfo 3 reads DatiModificabili[2]. This assumes the list built in
            // ImpostaDatiTrasporto is in the same order as the simulated documents.
            int idDocRelationInfo = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo");
            int ultIndex = idDocRelationInfo - 1;

            entityDestinazione.DataDocumento = mRiordinoArticoliEntity.DatiModificabili[ultIndex].DataDocumento;
            entityDestinazione.DataRegistrazione = mRiordinoArticoliEntity.DatiModificabili[ultIndex].DataRegistrazione;
            // IdAnagrafica must be set before the counterpart lookup below, which resolves the
            // supplier from the entity.
            entityDestinazione.IdAnagrafica = DataTableHelper.GetField<int>(rigaSimulazione, "IdAnagraficaInput");

            // The third argument is the negation of WarningBloccanti. When the lookup returns
            // null, the head keeps whatever counterpart fields it already had.
            ControparteResult controparte = Pellarex.Operativi.AlbeTorOperativo.GetControparteResult(AlbeTor, entityDestinazione, !Entity.WarningBloccanti);
            if (controparte != null)
            {
                entityDestinazione.SetControparte(controparte, true);
            }

            // The source head's comment is copied only when automatic comments are enabled.
            // Otherwise the destination keeps its own.
            if (Entity.GeneraCommentoAutomatico)
            {
                entityDestinazione.Commento = testaSorgenteEntity.Commento;
            }

            // ImpostaDatiTrasporto sets both delivery dates to the null date, so they stay null
            // unless the user edited them between simulation and generation.
            entityDestinazione.DataPresConsRichiesta = mRiordinoArticoliEntity.DatiModificabili[ultIndex].DataPresuntaConsegnaRichiesta;
            entityDestinazione.DataPresConsConfermata = mRiordinoArticoliEntity.DatiModificabili[ultIndex].DataPresuntaConsegnaConfermata;

            // Competence follows the document date or the registration date, as chosen by the
            // destination settings. Impostazioni must therefore already be populated on the entity
            // when this runs.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            }
            else
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
            }

            // With deferred VAT eligibility, DataIva is not assigned here and keeps its existing
            // value.
            if (!entityDestinazione.IvaEsigibilitaDifferita)
            {
                if (entityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    entityDestinazione.DataIva = entityDestinazione.DataDocumento;
                }
                else
                {
                    entityDestinazione.DataIva = entityDestinazione.DataRegistrazione;
                }
            }

            // Codice proprietà
            entityDestinazione.CodiceProprieta = mRiordinoArticoliEntity.DatiModificabili[ultIndex].Proprieta;
            // The property code comes from the editable data. When the lookup finds nothing, the
            // head settings are left unchanged.
            ProprietaDocumentoAcquisto proprietaAcquisti = AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, entityDestinazione.CodiceProprieta);
            if (proprietaAcquisti != null)
            {
                entityDestinazione.SetProprieta(proprietaAcquisti, false);
            }

            // Classe Numerazione
            ((OrdineAFornitoreEntity)entityDestinazione).ClasseOrdine = mRiordinoArticoliEntity.DatiModificabili[ultIndex].ClasseNumerazione;
            entityDestinazione.IdScadenza = -1;

            // Imposta varie opzioni sul documento (Impostazioni, Tipologia, Trasportatore, Porto, Aspetto esteriore beni...)
            //   in base a quanto definito nel criterio trasformazione selezionato.
            ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);

            // The numbering lookup reads the type, family, register and numbering code, which
            // ImpostaOpzioniDocumento may just have changed, so it has to stay after that call.
            // When the numbering is not valid, SetNumerazioneDocumento is skipped.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
            if (numerazione.IsValid)
            {
                entityDestinazione.SetNumerazioneDocumento(numerazione, true, false);
            }
            // Evasion, movement and evasion-detail data all come from the same simulated row,
            // after the head is fully set.
            CompilaEvasioneDocumenti(documentMorphingEntity, rigaSimulazione);
            CompilaDettaglioMovimentazione(entityDestinazione, documentMorphingEntity, rigaSimulazione);
            CompilaDettaglioEvasione(entityDestinazione, documentMorphingEntity, rigaSimulazione);

            // Without the Analitica license, mLineaBusiness is not reset here, and
            // CreaRigaDocumento does not read it either.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                mLineaBusiness = null;
                if (!string.IsNullOrWhiteSpace(entityDestinazione.Commessa))
                {
                    // The job's UnitaBusinessDaCliente becomes the business unit that
                    // CreaRigaDocumento puts on every article row of this document.
                    Commessa commessa = AlbeTorAnalitica.GetCommessa(this.AlbeTor, entityDestinazione.Commessa);
                    mLineaBusiness = commessa.UnitaBusinessDaCliente;
                }
            }

            // Extension values are copied by field name, only when cross-area NCP import is
            // enabled and both sides have extensions. Source fields with no matching name on the
            // destination are ignored.
            if (Entity.CriteriTrasformazioneEDI.ImportaCampiNCPCrossArea && entityDestinazione.Extensions != null && testaSorgenteEntity.Extensions != null)
            {
                foreach (EstroAF.Core.FieldColumnInfo info in testaSorgenteEntity.Extensions.Definitions)
                {
                    if (entityDestinazione.Extensions.Contains(info.Name))
                    {
                        entityDestinazione.Extensions[info.Name] = testaSorgenteEntity.Extensions[info.Name];
                    }
                }
            }

            #endregion        
        }

        /// <summary>
        /// Copies footer extension fields from the source document. When ImportaCampiNCPCrossArea
        /// is off, nothing is read and the destination footer keeps what the base filled in.
        /// </summary>
        protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
        {
            if(Entity.CriteriTrasformazioneEDI.ImportaCampiNCPCrossArea)
            {
                #region ********************************* Dati Copiati da Sorgente ************************************

                StringBuilder sql = new StringBuilder();

                // utilizzo una DB distinti per non mischiare le riconnessioni iinterne ad EDIAbstractFactoryBase
                DataDB dbCopia = DataDBFactory.DBCreate();

                // Loads the source footer from ATTDocCoda for the simulated row's IdDoc, using a
                // separate DataDB instance as the head does.
                sql.Append("SELECT * FROM ATTDocCoda ");
                sql.Append("WHERE IdDoc = @IdDoc");

                DataParameters ppCopia = new DataParameters();
                ppCopia.Add(new DataParameter("@IdDoc", DataType.Int, (DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc"))));

                dbCopia.ExecuteRead(codaSorgenteEntity, sql.ToString(), ppCopia);

                // Only names present in both footers are copied, and only when both footers have
                // extensions.
                if(entityDestinazione.CodaDocumento.Extensions != null && codaSorgenteEntity.Extensions != null )
                {
                    foreach(EstroAF.Core.FieldColumnInfo info in codaSorgenteEntity.Extensions.Definitions)
                    {
                        if (entityDestinazione.CodaDocumento.Extensions.Contains(info.Name))
                        {
                            entityDestinazione.CodaDocumento.Extensions[info.Name] = codaSorgenteEntity.Extensions[info.Name];
                        }
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Reads the simulated rows of one destination document from the simulation slave temp
        /// table and creates one destination row for each, in NrRiga order. The LEFT JOINs add
        /// not-invoiced quantities from the source order row and the product line from the article
        /// master, and leave those columns null when no match exists. Returns the
        /// IdRigaElaborazione of each created row.
        /// </summary>
        protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            StringBuilder stb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            #region Compilazione Righe Ordine

            stb.Remove(0, stb.Length);

            // The aliases map temp-table columns onto RigaDocumentoRiordinoArticoli properties,
            // e.g. T.Qta becomes QtaUtilizzata and T.IdRiga becomes IdRigaLink. DISTINCT removes
            // identical duplicate rows produced by the joins.
            stb.Append("SELECT DISTINCT T.IdRigaElaborazione, T.CodArt, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, T.ImportoSconto As ImportoScontoTotale, T.NrColli As NumeroColliTotale, ");
            stb.Append("T.PesoNetto As PesoNettoTotale, T.PesoLordo As PesoLordoTotale, T.Cubaggio as CubaggioTotale, ");
            stb.Append("M.CodLineaProdotto, T.CodCommessa, T.CodSottocommessa, ATTDocRighe.QtaNonFatturata, ATTDocRighe.QtaNonFatturataBase, T.QtaNonFatturata As QtaUtilizzataNonFatturata  ");
            stb.AppendFormat(" FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
            stb.Append("LEFT JOIN ATTDocRighe ON T.IdDoc = ATTDocRighe.IdDoc AND T.IdRigaLinkDoc = ATTDocRighe.IdRiga ");
            stb.Append("LEFT JOIN MAGAnagraficaArticoli M ON (T.CodArt = M.CodArt) ");
            stb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo ");
            stb.Append("ORDER BY T.NrRiga ");

            List<RigaDocumentoRiordinoArticoli> righeOrdine = db.ExecuteRead<List<RigaDocumentoRiordinoArticoli>>(stb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            List<int> righeConsolidateDocumento = new List<int>();

            foreach (RigaDocumentoRiordinoArticoli rigaOrdine in righeOrdine)
            {
                // The same object is passed both as the source row and as the simulated row, and
                // its IdRigaLink is used as the processing id for the movement-detail update.
                CreaRigaDocumento<R>(entityDestinazione, rigaOrdine, rigaOrdine, righeConsolidateDocumento, rigaOrdine.IdRigaLink, criterioTrasformazione);
            }
            return righeConsolidateDocumento;
            #endregion
        }

        /// <summary>
        /// Appends a new row to the destination and sets its warehouse cause and row type. Article
        /// and kit rows get quantities, parcels, weights and volume from the simulated row, then
        /// price and VAT data from the purchase lookup, then row and document totals, then analytic
        /// fields when licensed. Other row types get only the description. Every row's processing
        /// id is recorded and its movement details updated.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // The row is added to the document before it is filled, so the CalcolaTotali call
            // below already includes it.
            RigaDocumentoOperativo rigaPF = (RigaDocumentoOperativo)entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
            entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>().Add(rigaPF);
            // The warehouse cause is resolved from the row's Causale1 and applied through the
            // entity, so dependent row fields are set with it.
            CausaliMagazzino causaleMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, riga.Causale1);
            entityDestinazione.SetCausale1Magazzino(rigaPF, causaleMagazzino);
            rigaPF.TipoRiga = riga.TipoRiga;

            if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Kit)
            {
                rigaPF.Articolo = riga.Articolo;
                rigaPF.Descrizione = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).Descrizione;
                rigaPF.Quantita = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).QtaUtilizzata;

                rigaPF.QuantitaNonFatturata = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).QtaUtilizzataNonFatturata;

                rigaPF.NumeroColli = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).NumeroColliTotale;
                rigaPF.PesoNetto = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).PesoNettoTotale;
                rigaPF.PesoLordo = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).PesoLordoTotale;
                rigaPF.Cubaggio = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).CubaggioTotale;
                rigaPF.RigaImportata = true;
                rigaPF.QuantitaNonFatturata = riga.QuantitaNonFatturata;
                rigaPF.QuantitaNonFatturataBase = riga.QuantitaNonFatturataBase;

                // A merged simulated row sets the shared mRigheAccorpate flag. This method only
                // ever sets it to true.
                if (((RigaDocumentoRiordinoArticoli)rigaSimulazione).RigaAccorpata)
                {
                    mRigheAccorpate = true;
                }

                // The purchase-row lookup supplies price, VAT and other article data for this
                // supplier order. When it is not valid, the row keeps only the values copied
                // above.
                RigaDocumentoAcquistoResult ripResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.AlbeTor, rigaPF, (OrdineAFornitoreEntity)entityDestinazione, true, true);
                int numeroRiga = rigaPF.NumeroRiga;

                if (ripResult.IsValid)
                {
                    entityDestinazione.SetRigaDocumento(rigaPF, ripResult, ref numeroRiga);
                }

                // Row totals use the document's exchange rate, the VAT rate of the row's code, the
                // agent detail and the discount settings. Document totals are then recalculated
                // after every added row.
                entityDestinazione.CalcolaTotaliRiga(rigaPF, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaPF.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
                entityDestinazione.CalcolaTotali(false);

                // Cost centre and subcentre come from the head, job and subjob from the simulated
                // row, and the business unit from the head's job resolved in
                // CompilaTestaDestinazione.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    rigaPF.CentroDiCosto = entityDestinazione.CentroDiCosto;
                    rigaPF.Sottocentro = entityDestinazione.SottocentroDiCosto;

                    rigaPF.Commessa = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).Commessa;
                    rigaPF.Sottocommessa = ((RigaDocumentoRiordinoArticoli)rigaSimulazione).Sottocommessa;

                    rigaPF.UnitaBusiness = mLineaBusiness;
                }
            }
            else
            {
                rigaPF.Descrizione = riga.Descrizione;
            }

            // Records the simulation IdRigaElaborazione. After saving, these ids are what
            // CancellaRefresh deletes from the selection table.
            righeConsolidateDocumento.Add(((RigaDocumentoRiordinoArticoli)rigaSimulazione).IdRigaElaborazione);
            AggiornaDettaglioMovimentazione(entityDestinazione, rigaPF, riga, idRigaElaborazione);
            return rigaPF;
        }

        /// <summary>
        /// After the base processing, the not-created-documents temp table is prepared. A document
        /// is saved only when it validated with no error messages and the run is not a control
        /// list. A failing document is recorded as not created. A valid document in a control-list
        /// run is neither saved nor recorded.
        /// </summary>
        protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento, Pellarex.Common.DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList,tipoAnagraficaSorgente, criterioTrasformazione);
            CreaTempTableDocNonCreati(documentMorphingEntity);
            if (entityDestinazione.IsValidated && !messageList.HasErrors)
            {
                if (!documentMorphingEntity.ListaControllo)
                {
                    SalvaDocumento<TestaSimulazioneDocumentoRiordino, RigaSimulazioneDocumentoRiordino>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
                }
            }
            else
            {
                AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
            }
        }

        /// <summary>
        /// After the base save, this document's processed row ids are appended to the run-wide
        /// consolidated list that CancellaRefresh later removes from the selection.
        /// </summary>
        protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);
            righeConsolidate.AddRange(righeConsolidateDocumento);
        }

        /// <summary>
        /// Builds a simulated row through the base, then adds CONAI values and converts the
        /// quantity to the article's purchase unit where possible. It then sets the VAT code and
        /// prices for the row's supplier and computes the row totals through a new
        /// OrdineAFornitoreEntity, which is used only for that calculation.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Pellarex.Operativi.Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
        {
            OrdineAFornitoreEntity ordineAFornitoreEntity = new OrdineAFornitoreEntity();

            RigaDocumentoOperativo rigaPF = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);

            // The VAT rate for the totals comes from the data row's CodIva column.
            AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));

            rigaPF.PercentualeEsenzioneConai = DataTableHelper.GetField<decimal>(dr, "PercEsenzConai");
            rigaPF.ImportoContributoConaiTONEURO = DataTableHelper.GetField<decimal>(dr, "ImportoContributoConaiTONEURO");
            ProdottiOperativi prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, rigaPF.Articolo);
            // The conversion factors stay 0 when the article's product data is not valid, and then
            // quantity and unit are left as the base built them.
            decimal fattConvUnitaMisura = 0;
            if (prodottiArticoli.IsValid)
            {
                ArticoloMagazzinoDataLayer magazzinoDataLayer = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

                // The factor from the purchase unit to the row's unit is 1 when they are the same
                // unit; otherwise it is read from the article's unit conversions.
                if (prodottiArticoli.UnitaMisuraAcquisto == rigaPF.UnitaMisura)
                {
                    fattConvUnitaMisura = 1;
                }
                else
                {
                    fattConvUnitaMisura = magazzinoDataLayer.FattConvUnMis(rigaPF.Articolo, prodottiArticoli.UnitaMisuraAcquisto, rigaPF.UnitaMisura);
                }

                decimal fattConUMBase = 0;

                // The base-unit factor is set to 1 only when the purchase unit equals the base
                // unit. Otherwise it stays 0 and the conversion below is skipped.
                if (prodottiArticoli.UnitaMisuraAcquisto == prodottiArticoli.UnitaMisuraBase)
                {
                    if (prodottiArticoli.UnitaMisuraAcquisto == prodottiArticoli.UnitaMisuraBase)
                    {
                        fattConUMBase = 1;
                    }
                    else
                    {
                        fattConUMBase = magazzinoDataLayer.FattConvUnMis(rigaPF.Articolo, prodottiArticoli.UnitaMisuraAcquisto);
                    }
                }

                // Worked example: Quantita 10, fattConvUnitaMisura 12 and fattConUMBase 1 give
                // Quantita 120 and QuantitaBase 120 / 1 = 120, each rounded by ArrotondaQuantita,
                // and the row switches to the purchase unit. QuantitaBase is derived from the
                // already converted quantity.
                if (fattConvUnitaMisura > 0 && fattConUMBase > 0)
                {
                    rigaPF.Quantita = ProdottiOperativi.ArrotondaQuantita(rigaPF.Quantita * fattConvUnitaMisura);
                    rigaPF.QuantitaBase = ProdottiOperativi.ArrotondaQuantita(rigaPF.Quantita / fattConUMBase);
                    rigaPF.UnitaMisura = prodottiArticoli.UnitaMisuraAcquisto;
                    rigaPF.FattoreConversione = fattConUMBase;
                }
            }
            // The VAT code and the prices below both use the supplier id held on the data row.
            rigaPF.Iva = GetCodiceIva(prodottiArticoli, DataTableHelper.GetField<int>(dr, "IdAnagraficaFornitore"));

            ImpostaListini(rigaPF, DataTableHelper.GetField<int>(dr, "IdAnagraficaFornitore"));

            Pellarex.Common.AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.OrdineFornitore, Entity.ProprietaDestinazione);

            // Uses the document type from the wizard entity, ValoreUnitarioIvato from the data
            // row, and no agent detail.
            ordineAFornitoreEntity.CalcolaTotaliRiga(rigaPF, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquotaIva, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

            return rigaPF;
        }

        /// <summary>
        /// After the base has created the exchange rate, the company's purchase parameters are
        /// loaded into the document settings. The cast requires the settings to be
        /// ImpostazioniAcquisto.
        /// </summary>
        protected override void CreaEdi(out Cambio cambioDocumento, Pellarex.Operativi.Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
        {
            base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
            ParametriAziendaAcquisti parametriAziendaAcquisti = Pellarex.Common.AlbeTorCommon.GetParametriAziendaAcquisti(this.AlbeTor);
            ((ImpostazioniAcquisto)impostazioniDocumento).SetParametriAcquisti(parametriAziendaAcquisti);
        }

        /// <summary>
        /// Returns a warning that stops the wizard, or null when the selection can proceed. Checks
        /// run in order and only the first failure is reported: nothing selected, then a
        /// non-description row with reorder quantity of zero or less, then a row without a
        /// supplier.
        /// </summary>
        protected override MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            StringBuilder stb = new StringBuilder();
            MessageItem mesItem = null;

            // Grouping gives one row per distinct quantity, supplier and row type among the
            // selected rows. With an empty selection the query returns no rows, and the else
            // branch reports that case.
            stb.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
            stb.Append(", QtaEvadibile, IdAnagraficaFornitore, TipoRiga ");
            stb.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
            stb.Append("GROUP BY QtaEvadibile, IdAnagraficaFornitore, TipoRiga ");

            db.ExecuteRead(dt, stb.ToString());

            // DataTable.Select filters the grouped rows in memory, so each check looks at every
            // selected combination rather than only the first.
            if (dt.Rows.Count > 0)
            {
                if (DataTableHelper.GetField<int>(dt.Rows[0], "TotSelect") <= 0)
                {
                    mesItem = new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
                }
                // Se la riga è di descrizione la quantità può essere a 0
                else if (dt.Select("QtaEvadibile <= 0 AND TipoRiga <> 3").Count() > 0)
                {
                    mesItem = new MessageItem("Non è possibile procedere, sono presenti righe con Quantità Riordino uguale a zero.", -1, MessageType.Warning);
                }
                else if (dt.Select("IdAnagraficaFornitore = 0").Count() > 0)
                {
                    mesItem = new MessageItem("Non è possibile procedere, sono presenti righe senza Fornitore.", -1, MessageType.Warning);
                }
            }
            else
            {
                mesItem = new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
            }
            return mesItem;
        }

        /// <summary>
        /// Builds the selection data. It resolves the default numbering class for supplier orders,
        /// turns the article and document-number ranges into bounds, and fills the stored-procedure
        /// parameters, many of them fixed to false, zero, empty or the null date. It then fills two
        /// temp tables and an empty movement-detail table and stores them on the entity. When
        /// nothing matches, it warns and sends the wizard back to Impostazioni.
        /// </summary>
        protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mResult = base.EseguiRefresh(currentState, entity);
            mRiordinoArticoliEntity = entity as RiordinoArticoliEntity;

            string tipoProprieta = string.Empty;
            tipoProprieta = "PORD";

            ProprietaDocumentoOperativo proprietaAcquisti = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, TipoFamigliaDocumento.OrdineFornitore, tipoProprieta);
            // The default numbering class is returned to the caller through the result data.
            mResult.Data.Add("ClasseNumerazioneDefault", proprietaAcquisti.ClasseOrdine);

            // CodBetween turns the From/To values into lower and upper bounds using the field
            // length and the CodArt column of MAGAnagraficaArticoli. The parameters are added only
            // when it returns a list with entries.
            List<string> rangeCodice = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mRiordinoArticoliEntity.ArticoloDa, mRiordinoArticoliEntity.ArticoloA
                                                                                                                       , EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa")
                                                                                                                       , true, "MAGAnagraficaArticoli", "CodArt");

            if (rangeCodice.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, (rangeCodice[0])));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, (rangeCodice[1])));
            }

            // Same bound handling for document numbers, using the NumeroDocumento column of
            // PASDocTeste.
            List<string> rangeNumero = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mRiordinoArticoliEntity.NumeroDocumentoDa, mRiordinoArticoliEntity.NumeroDocumentoA
                                                                                                                       , EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa")
                                                                                                                       , true, "PASDocTeste", "NumeroDocumento");

            if (rangeNumero.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, (rangeNumero[0])));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, (rangeNumero[1])));
            }

            // The wizard's document date is used as the date for the lowest-price calculation.
            mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, mRiordinoArticoliEntity.DataDocumento));
            mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
            mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
            mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
            mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
            mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@TipologiaFatturazione", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraArticoliDisponibili", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@UsaQuantitaRichiesta", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
            mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ClasseIntervento", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@CodFornitura", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@RegistraMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataCompetenzaDa", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@DataCompetenzaA", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@IsFatturazione", DataType.Boolean, Entity.IsFatturazione));
            mParameters.Add(new DataParameter("@DettagliDisponibili", DataType.Boolean, Entity.DettagliDisponibili));
            mParameters.Add(new DataParameter("@DettagliEvadibili", DataType.Boolean, Entity.DettagliEvadibili));
            mParameters.Add(new DataParameter("@TipoDocumentoPA", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@Vettore", DataType.Int, Entity.Vettore));

            string[] orderColumns = null;

            // Ordinamento 0 orders by article first (then deposit, priority descending, earliest
            // expected delivery, document). Any other value orders by document date and number
            // first. The second element, CodArt, is the same in both cases.
            if (mRiordinoArticoliEntity.Ordinamento == 0)
            {
                orderColumns = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna ASC, DataDocumento, NumeroDocumento", "CodArt" };
            }
            else
            {
                orderColumns = new string[] { "DataDocumento, NumeroDocumento, CodArt, Deposito, Priorita DESC, DataPresuntaConsegna ASC", "CodArt" };
            }

            // The procedure fills two temp tables. The first, typed as
            // RigaDocumentoRiordinoArticoliSimulazione, is returned and becomes the selection
            // table. The second is typed as DettagliMovimentazioneEvadibili.
            TempTable[] tables = CreateTempTableSP<RigaDocumentoRiordinoArticoliSimulazione, DettagliMovimentazioneEvadibili>(new string[] { "DocumentMorphingDocumenti", "DocumentMorphingDettagliEvadibili" }, "ATTDocumentMorphing", mParameters, orderColumns);
            mResult.Data.Add(tables[0]);
            mResult.Data.Add("TabellaSelezioni", tables[0].TableName);

            //impostazione dei TempTable per il dettaglio movimentazione ----------
            StringBuilder sqlTempTableMov = new StringBuilder();
            // WHERE 1=0 copies the column layout of PASDocDettaglioMovimentazione with no rows,
            // plus extra columns set to zero, empty strings or null.
            sqlTempTableMov.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sqlTempTableMov.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");
            // The attribute columns are added only when the company enables detail attributes. The
            // leading comma is needed because the base column list ends without one.
            if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                sqlTempTableMov.Append(",");

                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText1, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText2, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText3, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText4, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText5, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText6, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText7, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText8, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText9, ");
                sqlTempTableMov.Append("CAST('' AS varchar(max)) As AttText10, ");
                sqlTempTableMov.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sqlTempTableMov.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sqlTempTableMov.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sqlTempTableMov.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sqlTempTableMov.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                sqlTempTableMov.Append("CAST(NULL AS datetime) As AttDate1, ");
                sqlTempTableMov.Append("CAST(NULL AS datetime) As AttDate2, ");
                sqlTempTableMov.Append("CAST(NULL AS datetime) As AttDate3, ");
                sqlTempTableMov.Append("CAST(NULL AS datetime) As AttDate4, ");
                sqlTempTableMov.Append("CAST(NULL AS datetime) As AttDate5, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool1, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool2, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool3, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool4, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool5, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool6, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool7, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool8, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool9, ");
                sqlTempTableMov.Append("CAST(0 AS bit) As AttBool10 ");
            }
            
            sqlTempTableMov.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione WHERE 1=0 ", this.TempTablePlaceHolder);
            TempTable tempTableMov = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sqlTempTableMov.ToString());
            mResult.Data.Add(tempTableMov);

            // The entity keeps the table references so that CheckRigheSelezionate and
            // CancellaRefresh later query the same temp tables.
            mRiordinoArticoliEntity.DocumentMorphingDocumenti = tables[0];
            mRiordinoArticoliEntity.TabellaSelezioni = tables[0].TableName;
            mRiordinoArticoliEntity.TabellaDettagliMovimentazione = tempTableMov;

            // Setting CurrentState to Impostazioni returns the wizard to the settings step instead
            // of showing an empty selection.
            if (tables[0].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Impostazioni");
            }
            return mResult;
        }

        /// <summary>
        /// Deletes the consolidated rows from the selection temp table and refreshes it. It then
        /// reports RigheTrasformate as false when rows remain and true when none do. When the
        /// consolidated list is empty, nothing is deleted, refreshed or reported.
        /// </summary>
        protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
        {
            RiordinoArticoliEntity r = Entity;
            StringBuilder sqlWhereIn = new StringBuilder();
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // Ids are deduplicated and joined into an IN list such as (12,15,40). As soon as the
            // text passes 3500 characters, that chunk is closed and deleted and a new list starts,
            // so each statement stays near that length.
            foreach (int key in righeConsolidate.Distinct())
            {
                if (sqlWhereIn.Length > 0)
                {
                    sqlWhereIn.Append(",");
                }
                else
                {
                    sqlWhereIn.Append("(");
                }
                sqlWhereIn.Append(key);

                // Esegue la DELETE se la stringa ha raggiunto la lunghezza massima
                if (sqlWhereIn.Length > 3500)
                {
                    sqlWhereIn.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, sqlWhereIn);
                    sqlWhereIn = new StringBuilder();
                }
            }

            // Esegue la DELETE
            if (righeConsolidate.Count > 0)
            {
                // Deletes the ids left after the last full chunk. The length test skips the call
                // when the last id itself closed a chunk and the list is empty.
                if (sqlWhereIn.Length > 0)
                {
                    sqlWhereIn.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, sqlWhereIn);
                }

                // TempTable Documenti...
                Refresh(r.DocumentMorphingDocumenti);
                // The refreshed selection table is returned so the wizard shows only the rows
                // still to process.
                resultEntity.Data.Add(r.DocumentMorphingDocumenti);

                // Verifica se ci sono ancora righe evadibili...
                sql.Remove(0, sql.Length);
                // Counts the rows left in the selection table after the deletes.
                sql.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", r.DocumentMorphingDocumenti.TableName);

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sql.ToString());
                // An empty result is also reported as everything transformed.
                if (dt.Rows.Count > 0)
                {
                    if (DataTableHelper.GetField<int>(dt.Rows[0], "TotaleRighe") > 0)
                        resultEntity.Data.Add("RigheTrasformate", false);
                    else
                        resultEntity.Data.Add("RigheTrasformate", true);
                }
                else
                {
                    resultEntity.Data.Add("RigheTrasformate", true);
                }
            }
        }

        /// <summary>
        /// Expects sqlWhereIn to be a closed, parenthesised list such as (1,2,3). The text is
        /// appended as is to the DELETE on the selection temp table.
        /// </summary>
        protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
        {
            RiordinoArticoliEntity r = Entity;
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", r.DocumentMorphingDocumenti.TableName);
            sql.Append(sqlWhereIn.ToString());
            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Prices one simulated row. It builds a transient supplier order for the given supplier,
        /// dated with the wizard's document date, and applies the counterpart, its currency, the
        /// exchange rate and the destination property. It then asks for the article's prices and
        /// discounts. When none are valid, the unit value, discount amount and all four discounts
        /// are zeroed.
        /// </summary>
        void ImpostaListini(RigaDocumentoOperativo riga, int idAnagrafica)
        {
            PrezziScontiProdottoRigaDocumento prezziRigaDocumento = null;

            // A fresh supplier-order entity is read through DocumentoAcquistoEngine only to give
            // the price lookup a document context; it is not saved here.
            OrdineAFornitoreEntity documento = CreateEngine<DocumentoAcquistoEngine>(Pellarex.Common.ItemName.GetItemName(TipologiaDocumento.OrdineAFornitore)).ExecuteRead<OrdineAFornitoreEntity>();
            documento.IdAnagrafica = idAnagrafica;
            documento.DataDocumento = Entity.DataDocumento;

            ControparteResult controparte = Pellarex.Operativi.AlbeTorOperativo.GetControparteResult(this.AlbeTor, documento, true);
            documento.SetControparte(controparte, false);
            documento.Divisa = controparte.Divisa;

            ParametriAziendaContabili parametriAziendaContabili = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            // The exchange rate date is the document date when the company takes the exchange from
            // the document date and that date is not null. Otherwise it is the registration date.
            Cambio cambio = Pellarex.Common.AlbeTorCommon.GetCambio(this.AlbeTor, documento.Divisa, parametriAziendaContabili.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione);
            documento.SetCambio(cambio, true);

            documento.SetProprieta(Pellarex.Common.AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, Entity.ProprietaDestinazione), true);
            prezziRigaDocumento = Pellarex.Operativi.AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(this.AlbeTor, documento, riga);

            if (prezziRigaDocumento.IsValid)
            {
                documento.SetPrezziArticolo(riga, prezziRigaDocumento);
            }
            else
            {
                riga.ValoreUnitario = 0;
                riga.ImportoSconto = 0;
                riga.Sconto1 = 0;
                riga.Sconto2 = 0;
                riga.Sconto3 = 0;
                riga.Sconto4 = 0;
            }
        }

        /// <summary>
        /// Picks the VAT code in order of priority: the company's exempt VAT code, then the
        /// supplier's rate when the supplier id is non-zero and valid, then the article's rate.
        /// Returns an empty string when all are blank.
        /// </summary>
        private string GetCodiceIva(ProdottiOperativi prodottiArticoli, int idAnagrafica)
        {
            string codIva = string.Empty;
            codIva = Pellarex.Common.AlbeTorCommon.GetParametriAziendaConti(AlbeTor).IvaEsente;
            if (string.IsNullOrWhiteSpace(codIva) && idAnagrafica != 0)
            {
                AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, idAnagrafica);
                if (anagraficaFornitore.IsValid)
                {
                    codIva = anagraficaFornitore.AliquotaIva;
                }
            }
            if (string.IsNullOrWhiteSpace(codIva) && prodottiArticoli.IsValid)
            {
                codIva = prodottiArticoli.AliquotaIva;
            }
            return codIva;
        }

        /// <summary>
        /// Builds one editable record per simulated document from the master temp table. It fills
        /// property, numbering class, VAT section, dates and null delivery dates, serialises the
        /// list into the result, and stores it on the entity, where CompilaTestaDestinazione reads
        /// it by index.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, ResultEntity resultEntity, RiordinoArticoliEntity riordinoArticoliEntity)
        {
            List<RiordinoDatiModificabili> ret = LeggiDatiModificabili<RiordinoDatiModificabili>(tempTable, riordinoArticoliEntity);

            // Gestione della classe numerazione per la destinazione Ordine a fornitore
            ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, TipoFamigliaDocumento.OrdineFornitore, riordinoArticoliEntity.ProprietaDestinazione);
            // The fallback VAT section starts from the destination property and is replaced by the
            // supplier's own section when that is not blank.
            string tipoSezionaleIva = proprieta.SezionaleIva;

            foreach (RiordinoDatiModificabili r in ret)
            {
                r.Proprieta = riordinoArticoliEntity.ProprietaDestinazione;

                // Lettura tipo sezionale iva dall'anagrafica fornitore
                AnagraficaOperativa anag = AlbeTorCommon.GetAnagraficaOperativa(this.AlbeTor, TipoAnagraficaOperativa.Fornitore, r.IdAnagrafica);

                if (anag.IsValid)
                {
                    tipoSezionaleIva = string.IsNullOrWhiteSpace(anag.SezionaleIva) ? tipoSezionaleIva : anag.SezionaleIva;
                }

                // Every record gets the property's order class, or an empty string when the
                // property has none.
                r.ClasseNumerazione = !string.IsNullOrWhiteSpace(proprieta.ClasseOrdine) ? proprieta.ClasseOrdine : string.Empty;
                // A VAT section already on the record is kept. Only a blank one takes the
                // fallback.
                r.SezionaleIva = !string.IsNullOrWhiteSpace(r.SezionaleIva) ? r.SezionaleIva : tipoSezionaleIva;
                r.DataDocumento = riordinoArticoliEntity.DataDocumento;
                r.DataRegistrazione = riordinoArticoliEntity.DataRegistrazione;
                // Both delivery dates start as the null date. Values entered later in the editable
                // data are what CompilaTestaDestinazione copies to the head.
                r.DataPresuntaConsegnaRichiesta = DBHelper.NullDateValue;
                r.DataPresuntaConsegnaConfermata = DBHelper.NullDateValue;
            }

            // The list is serialised with DataContract into the result data so the caller can show
            // and edit it.
            resultEntity.Data.Add("DatiCreazioneDocumentoRiordino", SerializeHelper.DataContractSerialize(ret, false));

            riordinoArticoliEntity.DatiModificabili = ret;
        }
    }
}
