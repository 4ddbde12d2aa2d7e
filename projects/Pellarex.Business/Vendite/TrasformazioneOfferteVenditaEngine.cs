/*
 * Converts sales offers into customer orders, as a wizard engine on top of DocumentMorphingEngine.
 * EseguiRefresh runs the ATTDocumentMorphing procedure with the filter parameters and keeps the
 * candidate documents in temp tables. Simulazione runs the generic simulation and stamps each
 * planned document with property, numbering class and dates. Esito calls GeneraDocumenti, and the
 * overridden hooks below fill header, lines and footer of each order from the offer rows.
 * CompilaTestaDestinazione loads mDettaglioAgenti and mLineaBusiness, which CreaRigaDocumento then
 * reads, so each header must be compiled before its lines. Lead customers can be turned into
 * clients on the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.Common;
using Pellarex.Anagrafiche;
using Pellarex.Operativi;
using Pellarex.Agenti;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    public class TrasformazioneOfferteVenditaEngine : DocumentMorphingEngine
    {
        #region Private Members

        /// <summary>
        /// Working entity, reassigned from the argument at the start of Read, Simulazione,
        /// EseguiRefresh and Esito. CompilaTestaDestinazione reads DataRegistrazione and the
        /// per-document DatiModificabili list from it, so that list must be filled by Simulazione
        /// before documents are generated.
        /// </summary>
        private TrasformazioneOfferteVenditaEntity mTrasformazioneOfferteEntity;
        /// <summary>
        /// Business unit of the customer of the destination document being built. It is overwritten
        /// by every header compile and applied to the lines of that same document.
        /// </summary>
        private string mLineaBusiness;
        /// <summary>
        /// Agent rows of every source line behind the current destination document, reloaded by
        /// CompilaDettaglioAgenti for each header. AssegnaDettagliAgenti filters this list by
        /// document and line id, so it stays null until the first header has been compiled.
        /// </summary>
        private List<RigaDettaglioAgenti> mDettaglioAgenti;
        #endregion Private Members

        #region Constructor
        protected TrasformazioneOfferteVenditaEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Typed view of the base class's mEntity through an "as" cast, so it yields null if
        /// mEntity is of another type. Several methods mix it with mTrasformazioneOfferteEntity,
        /// which is the entity passed to the current step.
        /// </summary>
        private TrasformazioneOfferteVenditaEntity Entity
        {
            get
            {
                return mEntity as TrasformazioneOfferteVenditaEntity;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Relies on the base read returning a TrasformazioneOfferteVenditaEntity: the cast is not
        /// checked before the next line writes to it. The company-wide validity-date switch is
        /// copied onto the entity so later steps can read it from there.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mTrasformazioneOfferteEntity = base.Read() as TrasformazioneOfferteVenditaEntity;
            mTrasformazioneOfferteEntity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            return mTrasformazioneOfferteEntity;
        }

        /// <summary>
        /// Runs the generic simulation with the offer-to-order type arguments (simulation header
        /// and row, sales settings, order line) over the conversion criteria. It then turns the
        /// simulation's master table into the modifiable per-document data that
        /// CompilaTestaDestinazione indexes later.
        /// </summary>
        protected override ResultEntity Simulazione(AbstractWizardEntity entity)
        {
            mResult = base.Simulazione(entity);
            mTrasformazioneOfferteEntity = entity as TrasformazioneOfferteVenditaEntity;

            EseguiSimulazione<TestaSimulazioneTrasformazioneOfferteVendita, RigaSimulazioneTrasformazioneOfferteVendita, ImpostazioniVendite, RigaDocumentoOrdineDaCliente>(mResult, Entity.CriteriTrasformazioneInfoList);

            // Only the master table name of the simulation result is passed on.
            // ImpostaDatiTrasporto stores the serialized per-document data in mResult and sets it
            // on the working entity.
            TempTable1N simulazione = mResult.Data.Get<TempTable1N>("Simulazione");
            ImpostaDatiTrasporto(simulazione.Master.TableName, mResult, mTrasformazioneOfferteEntity);

            return mResult;
        }

        /// <summary>
        /// Collects the filters into mParameters, runs the shared morphing procedure into two temp
        /// tables and adds an empty movement-detail table. All of these are published in mResult
        /// and recorded on the entity for the later steps.
        /// </summary>
        protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mResult = base.EseguiRefresh(currentState, entity);
            mTrasformazioneOfferteEntity = entity as TrasformazioneOfferteVenditaEntity;

            // The order numbering class of property PORD in the active-cycle family becomes the
            // default class offered to the wizard.
            string proprietaDefault = "PORD";
            ProprietaDocumentoOperativo proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, proprietaDefault);
            mResult.Data.Add("ClasseNumerazioneDefault", proprietaDocumento.ClasseOrdine);

            // CodBetween works on the article range, using the field length of ArticoloDa and the
            // CodArt column of MAGAnagraficaArticoli. Its first two items become the from/to
            // parameters. When it returns no items, neither article parameter is added.
            List<string> articoli = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mTrasformazioneOfferteEntity.ArticoloDa, mTrasformazioneOfferteEntity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            if (articoli.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, articoli[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, articoli[1]));
            }

            // Same range handling for document numbers, checked against
            // ATTDocTeste.NumeroDocumento. No items means no document-number parameters.
            List<string> numeriDocumento = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mTrasformazioneOfferteEntity.NumeroDocumentoDa, mTrasformazioneOfferteEntity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "ATTDocTeste", "NumeroDocumento");
            if (numeriDocumento.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, numeriDocumento[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, numeriDocumento[1]));
            }

            // The remaining parameters of the shared procedure are either read from the entity or
            // fixed to an empty string, false or DBHelper.NullDateValue. Only the entity-driven
            // ones change the selection between runs.
            mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
            mParameters.Add(new DataParameter("@Commessa", DataType.String, mTrasformazioneOfferteEntity.Commessa));
            mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, mTrasformazioneOfferteEntity.Sottocommessa));
            mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@TipologiaFatturazione", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraArticoliDisponibili", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@UsaQuantitaRichiesta", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@TipoPrepagati", DataType.Int, Entity.TipoDocumentoPrepagati));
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

            string[] ordinamento;
            // Ordinamento 0 groups by article, then deposit, higher priority first and earliest
            // expected delivery. Any other value puts document date and number first. The second
            // entry, CodArt, is the ordering passed for the second table.
            if (mTrasformazioneOfferteEntity.Ordinamento == 0)
            {
                ordinamento = new string[] { "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna ASC, DataDocumento, NumeroDocumento", "CodArt" };
            }
            else
            {
                ordinamento = new string[] { "DataDocumento, NumeroDocumento, CodArt, Deposito, Priorita DESC, DataPresuntaConsegna ASC", "CodArt" };
            }

            // Names, generic type arguments and ordering entries line up by position: index 0 is
            // the document table (RigaDocumentoOrigine) and index 1 the evadible details.
            string[] nomiTabelle = new string[] { "DocumentMorphingDocumenti", "DocumentMorphingDettagliEvadibili" };
            TempTable[] tabelle = CreateTempTableSP<RigaDocumentoOrigine, DettagliMovimentazioneEvadibili>(nomiTabelle, "ATTDocumentMorphing", mParameters, ordinamento);

            // The evadible-details table is published by name only, while the document table is
            // added both as an object and as TabellaSelezioni.
            mResult.Data.Add("TabellaDettagliEvadibili", tabelle[1].TableName);
            mResult.Data.Add(tabelle[0]);
            mResult.Data.Add("TabellaSelezioni", tabelle[0].TableName);

            StringBuilder sb = new StringBuilder();
            // SELECT ... INTO with WHERE 1=0 (appended below) copies the column layout of
            // ATTDocDettaglioMovimentazione with no rows. Extra typed columns are added with
            // neutral defaults: 0, empty string or NULL dates.
            sb.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sb.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            // Attribute columns exist only when the company enables detail attributes. Without
            // them the select list ends at StatoQualita.
            if (AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
            {
                // The base list ends at StatoQualita without a comma, so this comma opens the
                // attribute block.
                sb.Append(",");
                for (int i = 1; i <= 10; i++)
                {
                    sb.AppendFormat("CAST('' AS varchar(max)) As AttText{0}, ", i);
                }
                for (int i = 1; i <= 5; i++)
                {
                    sb.AppendFormat("CAST(0 AS decimal(19,8)) As AttNum{0}, ", i);
                }
                for (int i = 1; i <= 5; i++)
                {
                    sb.AppendFormat("CAST(NULL AS datetime) As AttDate{0}, ", i);
                }
                // This loop stops at 9 because every formatted column ends with ", ". AttBool10 is
                // appended without a trailing comma so the list closes cleanly before INTO. In
                // total that makes 10 text, 5 numeric, 5 date and 10 bit columns.
                for (int i = 1; i < 10; i++)
                {
                    sb.AppendFormat("CAST(0 AS bit) As AttBool{0}, ", i);
                }
                sb.Append("CAST(0 AS bit) As AttBool10 ");
            }

            sb.AppendFormat("INTO {0} FROM ATTDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);

            // The temp table name replaces TempTablePlaceHolder inside CreateTempTable.
            TempTable tabellaDettagliMovimentazione = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sb.ToString());
            mResult.Data.Add(tabellaDettagliMovimentazione);

            // The entity keeps these tables. CancellaRefresh later deletes from
            // DocumentMorphingDocumenti by its TableName, and the header and line hooks read the
            // simulation tables.
            mTrasformazioneOfferteEntity.DocumentMorphingDocumenti = tabelle[0];
            mTrasformazioneOfferteEntity.TabellaSelezioni = tabelle[0].TableName;
            mTrasformazioneOfferteEntity.TabellaDettagliMovimentazione = tabellaDettagliMovimentazione;

            // When no offers match the filters, a warning is added and CurrentState is set to
            // "Filtri".
            if (tabelle[0].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Filtri");
            }

            return mResult;
        }

        /// <summary>
        /// Generation uses offers as source, customer orders with their lines and sales footer as
        /// destination, and DocumentoVenditaEngine as the engine for the new documents.
        /// </summary>
        protected override ResultEntity Esito(AbstractWizardEntity entity)
        {
            mResult = base.Esito(entity);
            mTrasformazioneOfferteEntity = entity as TrasformazioneOfferteVenditaEntity;

            GeneraDocumenti<OffertaDiVenditaEntity, OrdineDaClienteEntity, RigaDocumentoOrdineDaCliente, CodaDocumentoVendita, DocumentoVenditaEngine>(mTrasformazioneOfferteEntity, mResult, Entity.CriteriTrasformazioneInfoList);

            return mResult;
        }
        #endregion

        #region Private Methods

        /// <summary>
        ///     Compila i campi propri del Documento di destinazione
        /// </summary>
        /// <param name="entityDestinazione"></param>
        /// <param name="testaSorgenteEntity"></param>
        /// <param name="documentMorphingEntity"></param>
        /// <param name="rigaSimulazione"></param>
        /// <param name="criterioTraformazione"></param>
        protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            // Reloads the full source header from ATTDocTeste for the IdDoc of the simulation row.
            // The extra GeneraAutofattura column is always 0.
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sb.Append("SELECT *, CONVERT(bit, 0) AS GeneraAutofattura  ");
            sb.Append("FROM ATTDocTeste ");
            sb.Append("WHERE IdDoc = @IdDoc");

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
            db.ExecuteRead(testaSorgenteEntity, sb.ToString(), parametri);

            // IdDocRelationInfo is 1-based while DatiModificabili is a list. For example, relation
            // 3 reads DatiModificabili[2]. The list order must therefore match the relation
            // numbering produced by the simulation.
            int index = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo") - 1;

            // Document date, property and numbering class come from the per-document modifiable
            // data. The registration date comes from the wizard entity and is the same for every
            // document.
            entityDestinazione.DataDocumento = mTrasformazioneOfferteEntity.DatiModificabili[index].DataDocumento;
            entityDestinazione.DataRegistrazione = mTrasformazioneOfferteEntity.DataRegistrazione;
            entityDestinazione.CodiceProprieta = mTrasformazioneOfferteEntity.DatiModificabili[index].Proprieta;
            // The property is applied before the base call, so the base compile already sees the
            // destination property's settings.
            entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, entityDestinazione.CodiceProprieta), true);
            entityDestinazione.SetCastellettoIva(entityDestinazione.CastellettoIvaEDI);

            // Everything assigned after this call runs later than the base compile and overrides
            // any value it set for the same fields.
            base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

            // The warehouse reason is taken from the offer only when the offer has one. Otherwise
            // the destination keeps whatever the property or the base compile assigned.
            if (!String.IsNullOrWhiteSpace(((DocumentoCommonEntity)testaSorgenteEntity).CausaleMagazzino))
            {
                ((DocumentoCommonEntity)entityDestinazione).CausaleMagazzino = ((DocumentoCommonEntity)testaSorgenteEntity).CausaleMagazzino;
                CausaliMagazzino causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, ((DocumentoCommonEntity)entityDestinazione).CausaleMagazzino);
                ((DocumentoCommonEntity)entityDestinazione).SetCausaleMagazzinoTesta(causaliMagazzino, false);
            }

            // Same rule for the deposit: a blank source deposit leaves the destination's deposit
            // unchanged.
            if (!String.IsNullOrWhiteSpace(((DocumentoCommonEntity)testaSorgenteEntity).Deposito))
            {
                ((DocumentoCommonEntity)entityDestinazione).Deposito = ((DocumentoCommonEntity)testaSorgenteEntity).Deposito;
            }

            ((DocumentoVenditaEntity)entityDestinazione).Agente = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente;
            ((DocumentoVenditaEntity)entityDestinazione).Agente2 = ((DocumentoVenditaEntity)testaSorgenteEntity).Agente2;
            ((DocumentoVenditaEntity)entityDestinazione).CapoArea1 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea1;
            ((DocumentoVenditaEntity)entityDestinazione).CapoArea2 = ((DocumentoVenditaEntity)testaSorgenteEntity).CapoArea2;
            ((DocumentoVenditaEntity)entityDestinazione).GestioneAgentiinTesta = ((DocumentoVenditaEntity)testaSorgenteEntity).GestioneAgentiinTesta;

            ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.IncludiClientiFidoBloccante = Entity.IncludiClienteFidoBloccato;

            // Must run before any line is created, because CreaRigaDocumento reads
            // mDettaglioAgenti through AssegnaDettagliAgenti.
            CompilaDettaglioAgenti(entityDestinazione, documentMorphingEntity, rigaSimulazione);

            // The automatic comment carries the application date formatted for the current user.
            if (Entity.GeneraCommentoAutomatico)
            {
                ((DocumentoCommonEntity)entityDestinazione).Commento = "Picking List del: " + TypeExtensions.ToString(UserContext.Current.DataApplicazione, CurrentUserContext.Data(UserContext.Current));
            }

            // Competence date follows the document date or the registration date, depending on the
            // destination settings.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            }
            else
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
            }

            // For deferred VAT the IVA date is left as it is. Otherwise it follows the document
            // date or the registration date, depending on the settings.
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

            // Copies the public-administration reference block of the source offer; see
            // CompilaCodaPA.
            CompilaCodaPA(entityDestinazione, ((DocumentoVenditaEntity)testaSorgenteEntity).CodaPA, rigaSimulazione);

            //Leggo la classe di numerazione e la proprietà in testa al documento
            ((OrdineDaClienteEntity)entityDestinazione).ClasseOrdine = mTrasformazioneOfferteEntity.DatiModificabili[index].ClasseNumerazione;

            // Only orders whose offer uses an advance-payment condition start in the
            // waiting-for-advance-payment state. Other conditions leave the payment situation
            // untouched.
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                CondizionePagamento condizioniPagamento = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, testaSorgenteEntity.CondizionePagamento);
                if (condizioniPagamento.PagamentoAnticipato)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).SituazionePagamentoOrdine = TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato;
                }
            }

            // Numbering is resolved from type, registration date, family, register and numbering
            // code, so it must come after the dates and property above.
            NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
            entityDestinazione.SetNumerazioneDocumento(numerazioneDocumento, true, false);

            //Da Linea Business leggo i campi legati alla Linea di Prodotto
            mLineaBusiness = null;

            // Customer master data is read here because its business unit is stored in
            // mLineaBusiness below.
            AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, entityDestinazione.IdAnagrafica);
            // A destination with no customer account falls back to the company's default customer
            // account.
            if (string.IsNullOrWhiteSpace(((DocumentoOperativoEntity)entityDestinazione).ContoClienteFornitore))
            {
                ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
                ((DocumentoOperativoEntity)entityDestinazione).ContoClienteFornitore = parametriAziendaConti.ContoClienti;
            }
            // CreaRigaDocumento reads this for every line of the document when
            // ModuliGestionali.Commesse is licensed.
            mLineaBusiness = anagraficaCliente.CodUnitaBusiness;

            ((DocumentoVenditaEntity)entityDestinazione).SoggettoSuperBonus = ((DocumentoVenditaEntity)testaSorgenteEntity).SoggettoSuperBonus;
        }

        /// <summary>
        ///     Utilizza il log delle righe simulate per trasformare in documento le righe
        /// </summary>
        /// <param name="documentMorphingEntity"></param>
        /// <param name="entityDestinazione"></param>
        /// <param name="testaSorgenteEntity"></param>
        /// <param name="idDocRelationInfo"></param>
        /// <param name="criterioTrasformazione"></param>
        /// <returns></returns>
        protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // Builds one query that returns, for a single destination document, every simulated
            // line joined with its source offer line and the article, deposit, lot, serial,
            // price-list, CONAI and customer data the line hooks need.
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sb.Remove(0, sb.Length);
            sb.Append("SELECT DISTINCT ");
            sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            sb.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
            sb.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
            sb.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");
            sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            sb.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT, CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
            sb.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
            sb.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
            sb.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
            sb.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
            sb.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            sb.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            sb.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            sb.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            sb.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sb.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            sb.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
            sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
            sb.Append("T.IdMovCdcManuale, T.IdMovComManuale, T.IdMovCdcDettagliManuale, MAGAnagraficaArticoli.CodLineaProdotto, STDAnagraficaClienti.CodUnitaBusiness, ");
            sb.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
            sb.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
            sb.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
            sb.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ");
            sb.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
            sb.Append("ISNULL(AC.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
            sb.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            sb.Append("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata,  T.QtaNonFatturata As QtaUtilizzataNonFatturata, ");
            sb.Append("ISNULL(MAGArticoliClienti.GestisciMultipli,0) as GestisciMultipli, MAGAnagraficaArticoli.IdClasseCollaudo, ");

            sb.Append("ATTDocRighe.* ");
            // T is the simulation slave table holding the simulated lines. Its IdRigaLinkDoc
            // points to the source line in ATTDocRighe, and QtaUtilizzata is the quantity to
            // convert.
            sb.AppendFormat("FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
            sb.Append("LEFT JOIN ATTDocRighe ON T.IdDoc = ATTDocRighe.IdDoc AND T.IdRigaLinkDoc = ATTDocRighe.IdRiga ");
            // The simulation master row MS supplies the destination customer, used below for
            // customer-specific article data and the customer's CONAI flag.
            sb.AppendFormat("LEFT JOIN {0} MS ON T.IdDocRelationInfo = MS.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName);
            // Movement details 1 and 2 of each source line are joined separately, each with its
            // own reason and deposit, giving the columns suffixed 1 and 2.
            sb.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
            sb.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
            sb.Append("LEFT JOIN STDPianoDeiConti ON ATTDocRighe.CodConto = STDPianoDeiConti.CodConto ");
            sb.Append("LEFT JOIN MAGAnagraficaArticoli ON ATTDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
            sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            sb.Append("LEFT JOIN STDListinoTesta Listino ON ATTDocRighe.IdListino = Listino.IdListino ");
            sb.Append("LEFT JOIN STDAnagrafiche ON ATTDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
            sb.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica  = STDAnagraficaClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN STDListinoTesta LF ON ATTDocRighe.IdListinoAcquisto = LF.IdListino ");
            sb.Append("LEFT JOIN STDPromozioneTesta ON ATTDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
            sb.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
            sb.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
            sb.Append("LEFT JOIN MAGArticoliClienti ON MAGAnagraficaArticoli.CodArt = MAGArticoliClienti.CodArt AND MS.IdAnagrafica = MAGArticoliClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN STDAnagraficaClienti AC ON MS.IdAnagrafica  = AC.IdAnagrafica ");
            // Only lines of this destination document are read, in NrRiga order. The pairing loop
            // below depends on that order.
            sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo ");
            sb.Append("ORDER BY T.NrRiga ");

            DataTable tableRigheSimulazione = new DataTable();
            db.ExecuteRead(tableRigheSimulazione, sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            List<RigaDocumentoTrasformazione> righeSimulazioneTrasformazione = new List<RigaDocumentoTrasformazione>();

            // Each row becomes a new offer line appended to the source header's collection and a
            // parallel RigaDocumentoTrasformazione. Both get the same 1-based row number and the
            // same excluded properties.
            foreach (DataRow dr in tableRigheSimulazione.Rows)
            {
                RigaDocumentoOfferteDiVendita rigaOfferta = (RigaDocumentoOfferteDiVendita)((DocumentoVenditaEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOfferteDiVendita>().CreateRow();
                ((DocumentoVenditaEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOfferteDiVendita>().Add(rigaOfferta);
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaOfferta, dr, tableRigheSimulazione.Rows.IndexOf(dr) + 1, mProprietaEscluse);

                RigaDocumentoTrasformazione rigaTrasformazione = new RigaDocumentoTrasformazione();
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaTrasformazione, dr, tableRigheSimulazione.Rows.IndexOf(dr) + 1, mProprietaEscluse);
                righeSimulazioneTrasformazione.Add(rigaTrasformazione);
            }

            // Collects IdRigaElaborazione of the goods lines consumed by this document.
            // CreaRigaDocumento fills it.
            List<int> righeConsolidate = new List<int>();

            int i = 0;
            // Source lines and simulation rows are paired by position. This assumes the source
            // collection holds exactly the rows added above, in the same order.
            foreach (RigaDocumentoOfferteDiVendita riga in ((DocumentoVenditaEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOfferteDiVendita>())
            {
                // The simulation row's IdRigaLink is passed as the element id.
                CreaRigaDocumento<R>(entityDestinazione, riga, righeSimulazioneTrasformazione[i], righeConsolidate, righeSimulazioneTrasformazione[i].IdRigaLink, criterioTrasformazione);
                i++;
            }

            ((DocumentoVenditaEntity)entityDestinazione).CalcolaRitenutaAccontoAttiva();

            // Parent links are fixed only after all lines exist, so every line with a positive
            // RigaCollegata can find its parent in the destination.
            foreach (RigaDocumentoOfferteDiVendita riga in ((DocumentoVenditaEntity)testaSorgenteEntity).GetRigheDocumento<RigaDocumentoOfferteDiVendita>().Where(a => ((RigaDocumentoBase)a).RigaCollegata > 0))
            {
                AggiornaLinkPadre(entityDestinazione, riga);
            }

            return righeConsolidate;
        }

        /// <summary>
        /// After the base footer copy, withholding-tax settings and the reference and shipping
        /// anagrafiche are taken straight from the offer footer.
        /// </summary>
        protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
        {
            base.CompilaCodaDestinazione(entityDestinazione, codaSorgenteEntity, rigaSimulazione);
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).SoggettoARitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).SoggettoARitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).PercentualeRitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).PercentualeRitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).RitenutaAccontoManuale = ((CodaDocumentoVendita)codaSorgenteEntity).RitenutaAccontoManuale;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaRiferimento;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaSpedizione = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaSpedizione;
        }

        /// <summary>
        ///     Crea un riga relativa alla trasformazione del documento
        /// </summary>
        /// <param name="entityDestinazione"></param>
        /// <param name="riga"></param>
        /// <param name="rigaSimulazione"></param>
        /// <param name="righeConsolidateDocumento"></param>
        /// <param name="idRigaElaborazione"></param>
        /// <param name="criterioTrasformazione"></param>
        /// <returns></returns>
        protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // The base creates the order line. Its quantities are then replaced with what the
            // simulation actually used, so a partial conversion gets the simulated amount rather
            // than the offer's.
            RigaDocumentoOperativo rigaDocumento = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);
            rigaDocumento.Quantita = ((RigaDocumentoTrasformazione)rigaSimulazione).QtaUtilizzata;
            rigaDocumento.QuantitaNonFatturata = ((RigaDocumentoTrasformazione)rigaSimulazione).QtaUtilizzataNonFatturata;
            // Existing source lines keep their parent link. Lines with no positive IdRiga get -1.
            if (riga.IdRiga > 0)
            {
                rigaDocumento.RigaCollegata = riga.RigaCollegata;
            }
            else
            {
                rigaDocumento.RigaCollegata = -1;
            }

            // Only goods lines get a base quantity and are recorded as consumed. For example, 4
            // units with factor 12 give ArrotondaQuantita(48). The recorded ids are later removed
            // from the selection table.
            if (riga.TipoRiga == TipoRigaDocumento.MERCEALTRU || riga.TipoRiga == TipoRigaDocumento.MERCEPROPRIO)
            {
                rigaDocumento.FattoreConversione = riga.FattoreConversione;
                rigaDocumento.QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoTrasformazione)rigaSimulazione).QtaUtilizzata * riga.FattoreConversione);
                righeConsolidateDocumento.Add(((RigaDocumentoTrasformazione)rigaSimulazione).IdRigaElaborazione);
            }
            ImpostaCONAI(rigaDocumento, (RigaDocumentoTrasformazione)rigaSimulazione);

            // Agent rows must be cloned, re-keyed to the new line and then recomputed, in that
            // order. AggiornaDettaglioAgenti selects rows by the new line's IdRiga, which only
            // matches after the re-keying.
            AssegnaDettagliAgenti((DocumentoVenditaEntity)entityDestinazione, riga.IdDocumento, riga.IdRiga);
            AggiornaIdRigaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDocumento);
            AggiornaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDocumento);

            ((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliRiga(rigaDocumento, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumento.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
            ((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliProvvigioniSconti((RigaDocumentoVendita)rigaDocumento, entityDestinazione.DettaglioAgentiEDI);

            // With the Commesse module licensed, every line except DATIVARI takes cost centre and
            // project from the header and the business unit stored by CompilaTestaDestinazione.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                if (riga.TipoRiga != TipoRigaDocumento.DATIVARI)
                {
                    rigaDocumento.CentroDiCosto = entityDestinazione.CentroDiCosto;
                    rigaDocumento.Sottocentro = entityDestinazione.SottocentroDiCosto;
                    rigaDocumento.Commessa = entityDestinazione.Commessa;
                    rigaDocumento.Sottocommessa = entityDestinazione.Sottocommessa;
                    rigaDocumento.UnitaBusiness = mLineaBusiness;
                }
            }

            return rigaDocumento;
        }

        /// <summary>
        /// Removes the consumed offer lines from the selection table and reports whether any
        /// remain. An empty list deletes nothing and adds no RigheTrasformate entry.
        /// </summary>
        protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
        {
            TrasformazioneOfferteVenditaEntity trasformazioneOfferteEntity = documentMorphingEntity as TrasformazioneOfferteVenditaEntity;

            StringBuilder whereIdRigaElaborazione = new StringBuilder();

            // Builds a parenthesised id list. For example, ids 5, 8 and 9 give "(5,8,9)": the
            // first id opens the bracket and later ids are preceded by a comma.
            foreach (int riga in righeConsolidate)
            {
                if (whereIdRigaElaborazione.Length > 0)
                {
                    whereIdRigaElaborazione.Append(",");
                }
                else
                {
                    whereIdRigaElaborazione.Append("(");
                }

                whereIdRigaElaborazione.Append(riga);
            }

            if (whereIdRigaElaborazione.Length > 0)
            {
                whereIdRigaElaborazione.Append(")");

                StringBuilder sb = new StringBuilder();

                sb.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", trasformazioneOfferteEntity.DocumentMorphingDocumenti.TableName);
                sb.Append(whereIdRigaElaborazione.ToString());

                DataDB db = DataDBFactory.DBCreate();

                db.ExecuteCommand(sb.ToString());

                // The refreshed table is added to the result so the wizard shows only what is left
                // to convert.
                Refresh(trasformazioneOfferteEntity.DocumentMorphingDocumenti);
                resultEntity.Data.Add(trasformazioneOfferteEntity.DocumentMorphingDocumenti);

                sb.Remove(0, sb.Length);
                sb.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", trasformazioneOfferteEntity.DocumentMorphingDocumenti.TableName);

                DataTable dtb = new DataTable();
                db.ExecuteRead(dtb, sb.ToString());

                // RigheTrasformate is true when no selection rows remain (count 0, or no result
                // row) and false while some are still pending.
                if (dtb.Rows.Count > 0)
                {
                    if (DataTableHelper.GetField<int>(dtb.Rows[0], "TotaleRighe") > 0)
                    {
                        resultEntity.Data.Add("RigheTrasformate", false);
                    }
                    else
                    {
                        resultEntity.Data.Add("RigheTrasformate", true);
                    }
                }
                else
                {
                    resultEntity.Data.Add("RigheTrasformate", true);
                }
            }
        }

        /// <summary>
        /// After the base save, the lines consumed by this document are merged into the cumulative
        /// list that drives CancellaRefresh.
        /// </summary>
        protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);

            righeConsolidate.AddRange(righeConsolidateDocumento);
        }

        /// <summary>
        ///     Azzera l'idDocumento per identificare un nuevo documento
        /// </summary>
        /// <param name="entityDestinazione"></param>
        protected override void AzzeraIdDocumento(DocumentoOperativoEntity entityDestinazione)
        {
            // Agent rows also lose their document id, so they follow the new document rather than
            // the one the id was copied from.
            base.AzzeraIdDocumento(entityDestinazione);
            if (entityDestinazione.DettaglioAgentiEDI != null)
            {
                entityDestinazione.DettaglioAgentiEDI.ForEach(a => a.IdDocumento = 0);
            }
        }

        /// <summary>
        ///     Esegue la trasformazione dei documenti
        /// </summary>
        /// <param name="documentoOperativoEngine"></param>
        /// <param name="entityDestinazione"></param>
        /// <param name="idRottura"></param>
        /// <param name="righeConsolidate"></param>
        /// <param name="ragioneSociale"></param>
        /// <param name="righeConsolidateDocumento"></param>
        /// <param name="documentMorphingEntity"></param>
        /// <param name="resultEntity"></param>
        /// <param name="messageList"></param>
        /// <param name="tipoAnagraficaSorgente"></param>
        /// <param name="criterioTrasformazione"></param>
        protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento, DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // The not-created table is prepared before the outcome is known. A document that is
            // validated and has no errors is saved unless this is a check-list run, in which case
            // it is neither saved nor listed as not created. Any other document is recorded as not
            // created with its messages.
            base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);

            CreaTempTableDocNonCreati(documentMorphingEntity);

            if (entityDestinazione.IsValidated && !messageList.HasErrors)
            {
                //Se ho la lista controlli non creo i documenti
                if (!documentMorphingEntity.ListaControllo)
                {
                    SalvaDocumento<TestaSimulazioneTrasformazioneOfferteVendita, RigaSimulazioneTrasformazioneOfferteVendita>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
                }
            }
            else
            {
                AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
            }
        }

        /// <summary>
        ///     Crea l'oggetto dati iva
        /// </summary>
        /// <param name="cambioDocumento"></param>
        /// <param name="impostazioniDocumento"></param>
        /// <param name="tipoDocumento"></param>
        /// <param name="dr"></param>
        /// <param name="quadraImpostaInValuta"></param>
        protected override void CreaEdi(out Cambio cambioDocumento, Pellarex.Operativi.Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
        {
            // After the base builds exchange and settings, the settings are completed with the
            // company sales parameters for the destination type. They are cast to
            // ImpostazioniVendite for that.
            base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
            ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
            ((ImpostazioniVendite)impostazioniDocumento).SetParametriVendite(tipoDocumento, parametriAziendaVendite);
        }

        /// <summary>
        ///     Crea un oggetto RigaDocumentoOperativo per eseguire delle valutazioni durante la simulazione
        /// </summary>
        /// <param name="dr"></param>
        /// <param name="cambioDocumento"></param>
        /// <param name="impostazioni"></param>
        /// <param name="qtaEvadibile"></param>
        /// <param name="importoScontoTotale"></param>
        /// <param name="quadraImpostaInValuta"></param>
        /// <param name="tipoDocumentoDestinazione"></param>
        /// <param name="qtaNonFatturata"></param>
        /// <returns></returns>
        protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Pellarex.Operativi.Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
        {
            // A scratch order entity is used only to call CalcolaTotaliRiga. It is never saved.
            OrdineDaClienteEntity ordineDaClienteEntity = new OrdineDaClienteEntity();

            RigaDocumentoOperativo rigaDocumento = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);
            // The VAT rate comes from the row's CodIva, and the CONAI exemption and per-ton
            // contribution are copied onto the line before totals are computed.
            AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));

            ((RigaDocumentoVendita)rigaDocumento).PercentualeEsenzioneConai = DataTableHelper.GetField<decimal>(dr, "PercEsenzConai");
            ((RigaDocumentoVendita)rigaDocumento).ImportoContributoConaiTONEURO = DataTableHelper.GetField<decimal>(dr, "ImportoContributoConaiTONEURO");

            AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaDestinazione);

            ((DocumentoOperativoEntity)ordineDaClienteEntity).CalcolaTotaliRiga(rigaDocumento, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquotaIva, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

            return rigaDocumento;
        }

        /// <summary>
        ///     Elimina il link del padre del documento precedente dai documenti appena creati
        /// </summary>
        /// <param name="entityDestinazione"></param>
        protected override void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
        {
            // Every evasion detail of the new document is cleared: no linked type, and every
            // linked id and detail number set to 0.
            foreach (RigaDettaglioEvasioneCommon dettaglio in ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione)
            {
                dettaglio.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
                dettaglio.IdDocumentoCollegato = 0;
                dettaglio.IdRigaDocumentoCollegato = 0;
                dettaglio.NrDettaglioDocumentoCollegato = 0;
                dettaglio.NrDettaglioMovimentazioneDocumentoCollegato = 0;
                dettaglio.NrDettaglioEvasioneDocumentoCollegato = 0;
            }
        }

        /// <summary>
        ///     Converte i Lead in cliente
        /// </summary>
        /// <param name="db"></param>
        /// <param name="result"></param>
        /// <param name="idAnagrafica"></param>
        /// <param name="tipoAnagraficaSorgente"></param>
        /// <param name="soloControlli"></param>
        /// <param name="abilitaGestioneDateValidita"></param>
        /// <param name="dataControllo"></param>
        /// <returns></returns>
        protected override int ConvertiLeadsInCliente(DataDB db, ResultEntity result, int idAnagrafica, TipoAnagrafica tipoAnagraficaSorgente, bool soloControlli, bool abilitaGestioneDateValidita, DateTime dataControllo)
        {
            // Returns the client id to use for the new document. A conversion happens only when
            // the source type is Lead and the data layer confirms the id is a lead; any other case
            // returns the id unchanged.
            base.ConvertiLeadsInCliente(db, result, idAnagrafica, tipoAnagraficaSorgente, soloControlli, abilitaGestioneDateValidita, dataControllo);

            if (tipoAnagraficaSorgente == TipoAnagrafica.Lead)
            {
                if (CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").IsLeads(db, idAnagrafica))
                {
                    // With soloControlli set, only checks run. Linked records are repointed only
                    // when saving for real and no error was reported.
                    int idAnagraficaCliente = CreateDataLayer<OfferteDataLayer>("OfferteDataLayer").TrasformaLeadsInCliente(db, result, idAnagrafica, soloControlli, abilitaGestioneDateValidita, dataControllo);

                    if (!soloControlli && !result.MessageList.HasErrors)
                        AggiornaOfferta(db, idAnagrafica, idAnagraficaCliente);

                    return idAnagraficaCliente;
                }
                else
                {
                    return idAnagrafica;
                }
            }
            else
            {
                return idAnagrafica;
            }
        }

        /// <summary>
        /// Attachments of the lead are copied to the client it became, through the offers data
        /// layer.
        /// </summary>
        protected override void CopiaAllegatiLeads(int idAnagraficaLead, int idAnagraficaCliente)
        {
            CreateDataLayer<OfferteDataLayer>("OfferteDataLayer").CopiaAllegatiLeads(idAnagraficaLead, idAnagraficaCliente);
        }

        /// <summary>
        /// Transport-sheet data is copied only when both the destination and the offer enable the
        /// sheet. Each field moves only when the offer holds a meaningful value (positive id,
        /// non-blank text, a type other than Nessuno, non-zero quantity or weight), so destination
        /// defaults otherwise survive.
        /// </summary>
        protected override void CompilaCodaSchedaTrasporto(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
        {
            if (((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.AbilitaSchedaDiTrasporto && ((CodaDocumentoVendita)codaSorgenteEntity).AbilitaSchedaDiTrasporto)
            {
                if (((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto > 0)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.VettoreSchedaTrasporto = ((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.DatiVettore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore;

                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente != TipoAnagraficaSchedaTrasporto.Nessuno)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.TipoCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente;

                if (((CodaDocumentoVendita)codaSorgenteEntity).Committente > 0)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.Committente = ((CodaDocumentoVendita)codaSorgenteEntity).Committente;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.DatiCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente;

                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore != TipoAnagraficaSchedaTrasporto.Nessuno)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.TipoCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore;

                if (((CodaDocumentoVendita)codaSorgenteEntity).Caricatore > 0)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.Caricatore = ((CodaDocumentoVendita)codaSorgenteEntity).Caricatore;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.DatiCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore;

                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Nessuno)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.TipoProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce;

                if (((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce > 0)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.ProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.DatiProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.Dichiarazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.TipologiaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce;

                if (((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce != 0)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.QuantitaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce;

                if (((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce != 0)
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.PesoMerce = ((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.LuogoCarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.LuogoScarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.Osservazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni;

                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni))
                    ((DocumentoVenditaEntity)(OrdineDaClienteEntity)entityDestinazione).CodaDocumento.Istruzioni = ((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni;
            }
        }

        protected override TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            return base.LeggiPosizioneNote(idAnagrafica);
        }
        #region Private Methods
        /// <summary>
        /// Reads the ATTDocPA row of the source IdDoc into the given CodaPA and then copies its
        /// four reference blocks and the recipient code into the destination.
        /// </summary>
        private void CompilaCodaPA(DocumentoOperativoEntity entityDestinazione, CodaPA codaPAEntity, DataRow rigaSimulazione)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sb.Append("SELECT * FROM ATTDocPA ");
            sb.Append("WHERE IdDoc = @IdDoc");

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
            db.ExecuteRead(codaPAEntity, sb.ToString(), parametri);

            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento = codaPAEntity.RiferimentoTipoDocumento;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento = codaPAEntity.RiferimentoDataDocumento;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento = codaPAEntity.RiferimentoNumeroDocumento;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione = codaPAEntity.RiferimentoCommessaConvenzione;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento2 = codaPAEntity.RiferimentoTipoDocumento2;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento2 = codaPAEntity.RiferimentoDataDocumento2;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento2 = codaPAEntity.RiferimentoNumeroDocumento2;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione2 = codaPAEntity.RiferimentoCommessaConvenzione2;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento3 = codaPAEntity.RiferimentoTipoDocumento3;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento3 = codaPAEntity.RiferimentoDataDocumento3;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento3 = codaPAEntity.RiferimentoNumeroDocumento3;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione3 = codaPAEntity.RiferimentoCommessaConvenzione3;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento4 = codaPAEntity.RiferimentoTipoDocumento4;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento4 = codaPAEntity.RiferimentoDataDocumento4;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento4 = codaPAEntity.RiferimentoNumeroDocumento4;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione4 = codaPAEntity.RiferimentoCommessaConvenzione4;
            ((DocumentoVenditaEntity)entityDestinazione).CodaPA.CodiceDestinatario = codaPAEntity.CodiceDestinatario;
        }

        /// <summary>
        /// Repoints records held by the lead to the client. Rows with TipoAnagrafica 3 and the lead
        /// id become TipoAnagrafica 1 with the client id, in offers, CRM activities, CRM
        /// opportunities and project estimates.
        /// </summary>
        private void AggiornaOfferta(DataDB db, int idAnagraficaLeads, int idAnagraficaCliente)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters parametri = new DataParameters();
            string codConto = string.Empty;
            DataTable tabellaCodConto = new DataTable();

            sb.Append("SELECT CodConto FROM STDAnagraficaClienti WHERE IdAnagrafica = @IdAnagrafica");
            parametri.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagraficaCliente));
            db.ExecuteRead(tabellaCodConto, sb.ToString(), parametri);

            // A client with no account leaves codConto empty, and the account column is then not
            // updated.
            if (tabellaCodConto.Rows.Count > 0)
            {
                codConto = DataTableHelper.GetField<string>(tabellaCodConto.Rows[0], "CodConto");
            }

            sb.Clear();
            sb.AppendFormat("UPDATE ATTDocTeste SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 ");

            if (!string.IsNullOrWhiteSpace(codConto))
            {
                parametri.Add(new DataParameter("@CodConto", DataType.String, codConto));
                sb.Append(", CodConto = @CodConto ");
            }
            sb.AppendFormat("WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");
            // The same parameter collection, now holding the client id, the lead id and possibly
            // the account, is reused by all four statements.
            parametri.Add(new DataParameter("@IdAnagraficaLeads", DataType.Int, idAnagraficaLeads));

            db.ExecuteCommand(sb.ToString(), parametri);

            sb.Clear();
            sb.AppendFormat("UPDATE CRMAttivita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");
            db.ExecuteCommand(sb.ToString(), parametri);

            sb.Clear();
            sb.AppendFormat("UPDATE CRMOpportunita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");
            db.ExecuteCommand(sb.ToString(), parametri);

            sb.Clear();
            sb.AppendFormat("UPDATE ANAPreventiviCommessa SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");
            db.ExecuteCommand(sb.ToString(), parametri);
        }

        /// <summary>
        /// Imposta i dati di trasporto per le righe delle offerte 
        /// </summary>
        /// <param name="tableSimulazione"> nome della table che contiene le righe dei documenti da impostare</param>
        /// <param name="trasformazioneOfferteVenditaEntity"></param>
        private void ImpostaDatiTrasporto(string tableSimulazione, TrasformazioneOfferteVenditaEntity trasformazioneOfferteVenditaEntity)
        {
            // Runs the main overload with a scratch result, then rebuilds DatiModificabili by
            // deserializing the string that overload stored under
            // DatiCreazioneDocumentoTrasformazione.
            ResultEntity res = new ResultEntity();
            ImpostaDatiTrasporto(tableSimulazione, res, trasformazioneOfferteVenditaEntity);
            trasformazioneOfferteVenditaEntity.DatiModificabili = SerializeHelper.DataContractDeserialize(res.Data.Get<string>("DatiCreazioneDocumentoTrasformazione")) as List<DocumentMorphingDatiModificabili>;
        }

        /// <summary>
        /// Imposta i dati di trasporto per le righe delle offerte
        /// </summary>
        /// <param name="tableSimulazione">nome della table che contiene le righe dei documenti da impostare</param>
        /// <param name="resultEntity">result entity</param>
        /// <param name="trasformazioneOfferteVenditaEntity"></param>
        private void ImpostaDatiTrasporto(string tableSimulazione, ResultEntity resultEntity, TrasformazioneOfferteVenditaEntity trasformazioneOfferteVenditaEntity)
        {
            // Every planned document gets the same destination property, the order numbering class
            // of that property, and the document and registration dates from the wizard. Users can
            // change these values per document later.
            List<DocumentMorphingDatiModificabili> righeModificabili = LeggiDatiModificabili<DocumentMorphingDatiModificabili>(tableSimulazione, trasformazioneOfferteVenditaEntity);
            ProprietaDocumentoOperativo proprietaDocumentoEntity = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, trasformazioneOfferteVenditaEntity.ProprietaDestinazione);

            foreach (DocumentMorphingDatiModificabili rigaModificabile in righeModificabili)
            {
                string classeNumerazione = proprietaDocumentoEntity.ClasseOrdine;
                rigaModificabile.Proprieta = trasformazioneOfferteVenditaEntity.ProprietaDestinazione;
                rigaModificabile.ClasseNumerazione = classeNumerazione;
                rigaModificabile.DataDocumento = trasformazioneOfferteVenditaEntity.DataDocumento;
                rigaModificabile.DataRegistrazione = trasformazioneOfferteVenditaEntity.DataRegistrazione;
            }

            // The list is published serialized for the client and also kept on the entity, where
            // CompilaTestaDestinazione indexes it.
            resultEntity.Data.Add("DatiCreazioneDocumentoTrasformazione", SerializeHelper.DataContractSerialize(righeModificabili, false));
            trasformazioneOfferteVenditaEntity.DatiModificabili = righeModificabili;

        }

        /// <summary>
        /// Replaces mDettaglioAgenti with the agent rows of every source line behind this
        /// document's IdDocRelationInfo. Each row gets the agent's company name and the source line
        /// id aliased as NrRiga.
        /// </summary>
        private void CompilaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
        {
            StringBuilder sb = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            sb.Remove(0, sb.Length);
            sb.AppendFormat("SELECT ATTDocRigheAgenti.*, STDAnagrafiche.RagioneSociale, {0}.IdRigaLinkDoc AS NrRiga FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
            sb.AppendFormat("INNER JOIN ATTDocRigheAgenti ON {0}.IdDoc = ATTDocRigheAgenti.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRigheAgenti.IdRiga ", documentMorphingEntity.Simulazione.Slave.TableName + " ");
            sb.AppendFormat("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sb.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            mDettaglioAgenti = db.ExecuteRead<List<RigaDettaglioAgenti>>(sb.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
        }

        /// <summary>
        /// Matching rows are cloned, so re-keying them to the new line leaves mDettaglioAgenti
        /// intact for other lines.
        /// </summary>
        private void AssegnaDettagliAgenti(DocumentoVenditaEntity entityDestinazione, int idDoc, int idRiga)
        {
            List<RigaDettaglioAgenti> dettagliAgentiRigaDocumento = new List<RigaDettaglioAgenti>();
            foreach (RigaDettaglioAgenti dettaglioAgenti in mDettaglioAgenti.Where(a => ((RigaDettaglioAgenti)a).IdDocumento == idDoc && ((RigaDettaglioAgenti)a).IdRiga == idRiga).ToList())
            {
                RigaDettaglioAgenti riga = ((AbstractBindableEntity)dettaglioAgenti).Clone() as RigaDettaglioAgenti;
                dettagliAgentiRigaDocumento.Add(riga);
            }
            entityDestinazione.AddDettaglioAgenti(dettagliAgentiRigaDocumento);
        }

        /// <summary>
        /// Finds the agent rows of the source lines evaded by this order line and moves them onto
        /// it. Evasion details are grouped by linked document, type and row, then joined by linked
        /// document and row id. Nothing happens when the document has no agent rows.
        /// </summary>
        private void AggiornaIdRigaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            if (entityDestinazione.DettaglioAgentiEDI.Count > 0)
            {
                foreach (RigaDettaglioAgenti rigaAgentiCollegata in from rigaEvasa in ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(evasione => (evasione.IdRiga == riga.IdRiga))
                                                       .GroupBy(evasione => new { evasione.TipoDocumentoCollegato, evasione.IdDocumentoCollegato, evasione.IdRigaDocumentoCollegato}).Select(c => new DocumentiCollegati { TipoDocumentoCollegato = c.Key.TipoDocumentoCollegato, IdDocumentoCollegato = c.Key.IdDocumentoCollegato, IdRigaDocumentoCollegato = c.Key.IdRigaDocumentoCollegato}).Cast<DocumentiCollegati>().ToList()
                                                       join rigaAgenti in ((DocumentoOperativoEntity)entityDestinazione).DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>()
                                                       on rigaEvasa.IdDocumentoCollegato equals rigaAgenti.IdDocumento
                                                       where rigaEvasa.IdRigaDocumentoCollegato == rigaAgenti.IdRiga
                                                       select rigaAgenti)
                {
                    rigaAgentiCollegata.IdDocumento = riga.IdDocumento;
                    rigaAgentiCollegata.IdRiga = riga.IdRiga;
                    rigaAgentiCollegata.NumeroRiga = riga.NumeroRiga;
                }
            }
        }

        /// <summary>
        /// For each agent row of the line, discount is recomputed from quantity, unit value and
        /// customer discount, then commission from taxable amount and CONAI in both currency
        /// values.
        /// </summary>
        private void AggiornaDettaglioAgenti(DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            foreach (RigaDettaglioAgenti rigaAgenti in ((DocumentoOperativoEntity)entityDestinazione).DettaglioAgentiEDI.Where(a => ((RigaDettaglioAgenti)a).IdRiga == ((RigaDocumentoBase)riga).IdRiga))
            {
                rigaAgenti.CalcolaSconto(entityDestinazione.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)entityDestinazione).CalcolaScontoRigaCliente(riga, entityDestinazione.CambioDocumentoEDI, true, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario));
                rigaAgenti.CalcolaProvvigione(entityDestinazione.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
            }
        }

        /// <summary>
        /// CONAI quantity applies only when both the customer and the line are subject. For
        /// example, net weight 250 with 20% exemption gives (250 / 100) * 80 = 200.
        /// </summary>
        private void ImpostaCONAI(RigaDocumentoOperativo riga, RigaDocumentoTrasformazione rigaFatturazione)
        {
            if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
            {
                riga.QuantitaConai = (riga.PesoNetto / 100) * (100 - riga.PercentualeEsenzioneConai);
            }

            // A non-zero exemption is cleared together with quantity and contribution when either
            // flag is off. It is then aligned with the simulation row's exemption whenever the two
            // differ.
            if (riga.PercentualeEsenzioneConai != 0)
            {
                if (!rigaFatturazione.FlagSoggettoConaiAnagrafico || !rigaFatturazione.SoggettoConai)
                {
                    riga.PercentualeEsenzioneConai = 0;
                    riga.QuantitaConai = 0;
                    riga.ImportoContributoConaiTONEURO = 0;
                }

                if (riga.PercentualeEsenzioneConai != ((RigaDocumentoOperativo)rigaFatturazione).PercentualeEsenzioneConai)
                {
                    riga.PercentualeEsenzioneConai = ((RigaDocumentoOperativo)rigaFatturazione).PercentualeEsenzioneConai;
                }
            }

            // For subject lines, the per-ton contribution follows the material value read from
            // MAGContributiCONAI in the simulation query.
            if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai && riga.ImportoContributoConaiTONEURO != rigaFatturazione.MAGImportoContributoConaiTONEURO)
            {
                riga.ImportoContributoConaiTONEURO = rigaFatturazione.MAGImportoContributoConaiTONEURO;
            }
        }

        #endregion
        #endregion
    }
}
