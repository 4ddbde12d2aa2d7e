/*
 * Turns selected purchase-request rows (RichiestaDiAcquisto) into new supplier orders, requests
 * for quotation or subcontract work orders, through a multi-step wizard. EseguiRefresh loads
 * candidate rows into temp tables through a stored procedure. CheckEntity and
 * CheckRigheSelezionate reject invalid selections. Simulazione builds the simulation and the
 * per-document editable data in DatiModificabili, and Esito hands the selection to
 * GeneraDocumenti. The overrides below fill in the base class's document-building steps: header,
 * tail and rows, then validation, saving and removal of consumed rows. Each phase entry point
 * reassigns the shared mRiordinoArticoliDaRDAEntity, and CompilaTestaDestinazione reads
 * DatiModificabili at position IdDocRelationInfo - 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Text;
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Enum;
using TipologiaDocumento = Pellarex.Enum.TipologiaDocumento;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Wizard engine that specialises DocumentMorphingEngine for reordering from purchase requests;
	/// destination type is decided per criterion among RichiestaDiOffertaFornitore,
	/// OrdineAFornitore and OrdineLavorazione.
	/// </summary>
	public class RiordinoArticoliDaRDAEngine : DocumentMorphingEngine
	{
		/// <summary>
		/// Typed copy of the wizard entity, reassigned on entry to Read, Simulazione, Esito and
		/// EseguiRefresh; header and row compilation read DatiModificabili from it, so it must hold
		/// the entity of the current phase.
		/// </summary>
		private RiordinoArticoliDaRDAEntity mRiordinoArticoliDaRDAEntity;

		/// <summary>
		/// Reset to null for every compiled header when the Analitica module is enabled, then set
		/// from the job's UnitaBusinessDaCliente if the header carries a job code.
		/// </summary>
		private string mLineaBusiness;
		/// <summary>
		/// Protected, so instances come from a derived type or a factory that passes the item name
		/// through to the base engine.
		/// </summary>
		protected RiordinoArticoliDaRDAEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Casts the base entity; yields null if the base holds a different entity type, and every
		/// Entity.X access below then throws.
		/// </summary>
		protected RiordinoArticoliDaRDAEntity Entity => base.Entity as RiordinoArticoliDaRDAEntity;

		/// <summary>
		/// Lets the base read the entity, then forces the reorder-specific defaults; the cast
		/// result is used without a null check, so the base must return a
		/// RiordinoArticoliDaRDAEntity.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			mRiordinoArticoliDaRDAEntity = base.Read() as RiordinoArticoliDaRDAEntity;

			// Validity-date handling follows the company parameters rather than anything stored on
			// the entity.
			mRiordinoArticoliDaRDAEntity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
			// Customers with a blocked credit line are always excluded and the supplier on the
			// order row is always considered, whatever was saved before.
			mRiordinoArticoliDaRDAEntity.IncludiClienteFidoBloccato = false;
			mRiordinoArticoliDaRDAEntity.ConsideraFornitoreRigaOrdine = true;

			// A fresh list on every read, so simulation messages from an earlier run are not
			// carried over.
			mRiordinoArticoliDaRDAEntity.MessageListSimulazione = new List<MessageItem>();

			return mRiordinoArticoliDaRDAEntity;
		}

		/// <summary>
		/// After the base loads a saved template, rebuilds the second and third transformation
		/// setups when their criterion codes are non-zero; a code of 0 leaves that document
		/// disabled and untouched.
		/// </summary>
		protected override AbstractWizardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			// For each active criterion the steps are: load its transformation criteria, build
			// default operations from the wizard's numbering, registration and print flags, store
			// them on the entity, apply them, and switch generation on.
			if (Entity.CriterioTrasformazione2 != 0)
			{
				Entity.SetCriteriTraformazione2(AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.CriterioTrasformazione2));
				OperazioniDocumenti generazioneDocumento2 = new OperazioniDocumenti();
				generazioneDocumento2.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
				Entity.OperazioniDocumenti2 = generazioneDocumento2;
				Entity.SetOperazioniDocumenti2(Entity.OperazioniDocumenti2);
				Entity.GeneraDocumento2 = true;
			}

			if (Entity.CriterioTrasformazione3 != 0)
			{
				Entity.SetCriteriTraformazione3(AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.CriterioTrasformazione3));
				OperazioniDocumenti generazioneDocumento3 = new OperazioniDocumenti();
				generazioneDocumento3.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
				Entity.OperazioniDocumenti3 = generazioneDocumento3;
				Entity.SetOperazioniDocumenti3(Entity.OperazioniDocumenti3);
				Entity.GeneraDocumento3 = true;
			}
			return Entity;
		}

		/// <summary>
		/// Runs the base simulation, lets EseguiSimulazione build simulation header and rows typed
		/// for purchase settings and supplier-order rows, then derives the editable per-document
		/// data.
		/// </summary>
		protected override ResultEntity Simulazione(AbstractWizardEntity entity)
		{
			mResult = base.Simulazione(entity);
			mRiordinoArticoliDaRDAEntity = entity as RiordinoArticoliDaRDAEntity;

			EseguiSimulazione<TestaSimulazioneDocumentoRiordino, RigaSimulazioneDocumentoRiordino, ImpostazioniAcquisto, RigaDocumentoOrdineAFornitore>(
				mResult, this.Entity.CriteriTrasformazioneInfoList);

			// The result must contain a TempTable1N named "Simulazione"; its master table holds
			// one row per document to be generated and feeds ImpostaDatiTrasporto.
			var slaveMater = mResult.Data.Get<TempTable1N>("Simulazione");
			ImpostaDatiTrasporto(slaveMater.Master.TableName, mResult, mRiordinoArticoliDaRDAEntity);

			return mResult;
		}

		/// <summary>
		/// Final step: generates the destination documents from purchase requests, typing them as
		/// supplier orders with acquisition tail and engine, according to each transformation
		/// criterion.
		/// </summary>
		protected override ResultEntity Esito(AbstractWizardEntity entity)
		{
			mResult = base.Esito(entity);
			mRiordinoArticoliDaRDAEntity = entity as RiordinoArticoliDaRDAEntity;

			GeneraDocumenti<RichiestaDiAcquistoEntity, OrdineAFornitoreEntity, RigaDocumentoOrdineAFornitore, CodaDocumentoAcquisto, DocumentoAcquistoEngine>(mRiordinoArticoliDaRDAEntity, mResult, Entity.CriteriTrasformazioneInfoList);

			return mResult;
		}

		/// <summary>
		/// Builds the header of one destination document. It reloads the source request header,
		/// takes dates, property and numbering class from the editable data the user confirmed, and
		/// sets the supplier from the simulation row. It then copies analytic data when that module
		/// is licensed. Numbering is requested only after property and options are set, because it
		/// reads type, family, register and numbering code from the entity.
		/// </summary>
		protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity,
			DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
		{
			StringBuilder sql = new StringBuilder();
			var db = DataDBFactory.DBCreate();

			sql.Append("SELECT * FROM PASDocTeste ");
			sql.Append("WHERE IdDoc = @IdDoc");

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));

			// Fills testaSorgenteEntity with the PASDocTeste row of the source document; its
			// comment and cost-accounting fields are copied below.
			db.ExecuteRead(testaSorgenteEntity, sql.ToString(), parameters);

			// DatiModificabili is zero-based while IdDocRelationInfo starts at 1: a simulation row
			// with IdDocRelationInfo 3 reads DatiModificabili[2]. A value outside the list throws.
			int indice = rigaSimulazione.GetField<int>("IdDocRelationInfo") - 1;

			entityDestinazione.DataDocumento = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].DataDocumento;
			entityDestinazione.DataRegistrazione = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].DataRegistrazione;
			// The supplier comes from the simulation column IdAnagraficaInput, not from the source
			// header, so rows of one request can end up on different suppliers' documents.
			entityDestinazione.IdAnagrafica = rigaSimulazione.GetField<int>("IdAnagraficaInput");
			entityDestinazione.SetControparte(AlbeTorOperativo.GetControparteResult(AlbeTor, entityDestinazione), true);

			// The source comment is copied only when automatic comment generation is enabled;
			// otherwise the destination keeps whatever default it has.
			if (Entity.GeneraCommentoAutomatico)
			{
				entityDestinazione.Commento = testaSorgenteEntity.Commento;
			}

			entityDestinazione.DataPresConsRichiesta = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].DataPresuntaConsegnaRichiesta;
			entityDestinazione.DataPresConsConfermata = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].DataPresuntaConsegnaConfermata;

			// The competence date follows the document date or the registration date according to
			// the destination settings; for example, with CompetenzaDaDataDocumento false it
			// equals DataRegistrazione.
			if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
				entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
			else
				entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;

			// The VAT date is set only when VAT is not deferred; for deferred VAT it is left as
			// the entity already had it.
			if (!entityDestinazione.IvaEsigibilitaDifferita)
			{
				if (entityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento)
					entityDestinazione.DataIva = entityDestinazione.DataDocumento;
				else
					entityDestinazione.DataIva = entityDestinazione.DataRegistrazione;
			}

			entityDestinazione.CodiceProprieta = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].Proprieta;
			// The property code typed by the user is resolved and applied without the second flag
			// set, unlike the counterpart call above.
			entityDestinazione.SetProprieta(AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, entityDestinazione.CodiceProprieta), false);

			// The numbering class goes to the field of the concrete type; every type other than
			// supplier order and request for quotation is cast to OrdineDiLavorazioneEntity, which
			// throws for any other type.
			if (entityDestinazione.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
				((OrdineAFornitoreEntity)entityDestinazione).ClasseOrdine = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].ClasseNumerazione;
			else if (entityDestinazione.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
				((RichiestaDiOffertaFornitoreEntity)entityDestinazione).ClasseOfferta = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].ClasseNumerazione;
			else
				((Terzisti.OrdineDiLavorazioneEntity)entityDestinazione).ClasseOrdine = mRiordinoArticoliDaRDAEntity.DatiModificabili[indice].ClasseNumerazione;

			// -1 is assigned to IdScadenza for every generated header.
			entityDestinazione.IdScadenza = -1;

			ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);

			// Numbering depends on type, registration date, family, register and numbering code,
			// so a change of registration date in the editable data can select a different
			// sequence.
			NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor,
				entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro,
				entityDestinazione.CodiceNumerazione);
			entityDestinazione.SetNumerazioneDocumento(numerazioneDocumento, true, false);

			// Links between source and destination, movement details and fulfilment details are
			// prepared here from the same simulation row.
			CompilaEvasioneDocumenti(documentMorphingEntity, rigaSimulazione);
			CompilaDettaglioMovimentazione(entityDestinazione, documentMorphingEntity, rigaSimulazione);
			CompilaDettaglioEvasione(entityDestinazione, documentMorphingEntity, rigaSimulazione);

			// Cost centre, sub-centre, details, job causal and job fields are copied from the
			// request only when the Analitica module is licensed; the causal is re-resolved so the
			// destination gets the full causal settings.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
			{
				entityDestinazione.CentroDiCosto = testaSorgenteEntity.CentroDiCosto;
				entityDestinazione.SottocentroDiCosto = testaSorgenteEntity.SottocentroDiCosto;
				entityDestinazione.DettagliCdc = testaSorgenteEntity.DettagliCdc;
				entityDestinazione.CodCausaleCommessa = testaSorgenteEntity.CodCausaleCommessa;
				var causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, entityDestinazione.CodCausaleCommessa);
				entityDestinazione.SetCausaleAnalitica(causale, true);

				entityDestinazione.Commessa = testaSorgenteEntity.Commessa;
				entityDestinazione.Sottocommessa = testaSorgenteEntity.Sottocommessa;

				mLineaBusiness = null;

				// A blank or null job leaves mLineaBusiness null; otherwise the job is read and
				// its business unit is kept.
				if (!String.IsNullOrWhiteSpace(entityDestinazione.Commessa))
				{
					var commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, entityDestinazione.Commessa);
					mLineaBusiness = commessa.UnitaBusinessDaCliente;
				}
			}
		}

		/// <summary>
		/// Copies the tail of the source request: reads its note fields, merges the notes into the
		/// destination, then copies the extension columns present on both sides.
		/// </summary>
		protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione,
			CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
		{
			DataDB db = DataDBFactory.DBCreate();
			string sql =
				"SELECT NoteTesta, NoteCoda, StampaNoteCoda, StampaNoteTesta FROM PASDocCoda WHERE IdDoc = @IdDoc";

			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));

			// Only NoteTesta, NoteCoda and the two print flags are read, so the other tail fields
			// of codaSorgenteEntity keep their prior values.
			db.ExecuteRead(codaSorgenteEntity, sql, parameters);

			LeggiNoteDocumentiSorgente(entityDestinazione, codaSorgenteEntity);

			// Extension values are copied by column name, and only for names the destination also
			// defines; source columns absent there are skipped.
			if (entityDestinazione.CodaDocumento.Extensions != null && codaSorgenteEntity.Extensions != null)
			{
				foreach (FieldColumnInfo colonnaCopiata in codaSorgenteEntity.Extensions.Definitions)
				{
					if (entityDestinazione.CodaDocumento.Extensions.Contains(colonnaCopiata.Name))
					{
						entityDestinazione.CodaDocumento.Extensions[colonnaCopiata.Name] = codaSorgenteEntity.Extensions[colonnaCopiata.Name];
					}
				}
			}
		}

		/// <summary>
		/// Builds the destination rows for one relation group. One query joins the simulation rows
		/// with the source request rows and their article, warehouse, lot, serial,
		/// bill-of-materials, price-list, promotion, job and supplier data. Each result row becomes
		/// both a request row on the source entity and a transformation row. The two lists are then
		/// walked in step to create the destination rows. Returns the IdRigaElaborazione of every
		/// row created.
		/// </summary>
		protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity,
			DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo,
			CriterioTrasformazioneInfo criterioTrasformazione)
		{
			StringBuilder sql = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			sql.Remove(0, sql.Length);
			// DISTINCT drops duplicate rows that the joins might produce. Columns from the
			// simulation table carry fixed aliases such as QtaUtilizzata and NrColliSimulazione,
			// so they do not collide with the PASDocRighe.* columns at the end.
			sql.Append("SELECT DISTINCT ");
			sql.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
			sql.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
			sql.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");
			sql.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
			sql.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
			// A NoMagazzino of 0 gives IsRigaDiMagazzino 1; 1 or null (article not found) gives 0.
			sql.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT,CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
			sql.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
			sql.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
			sql.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
			sql.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
			sql.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
			sql.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
			sql.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
			sql.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
			sql.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
			sql.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
			sql.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
			sql.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
			// A bill of materials exists when a PRDDistintaTesta row has the article code as its
			// code; with none, IsDistintaBase is 0 and TipoDistinta is 0.
			sql.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
			sql.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
			sql.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
			sql.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
			sql.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
			sql.Append("MAGAnagraficaArticoli.TipoAcquisizione, MAGAnagraficaArticoli.CodLineaProdotto, STDAnagraficaClienti.CodUnitaBusiness, ");
			// The CONAI columns, kit and bundle flags are constant zeros, only so that the row
			// objects filled below find these fields.
			sql.Append("convert(money,0) As PercEsenzConai, convert(bit,0) AS FlagSoggettoConaiAnagrafico,");
			sql.Append("convert(money,0) As ImportoContributoConaiTONEURO, ");
			sql.Append("convert(money,0) As ImportoConai, convert(money,0) As ImportoConaiVB, convert(decimal(19,8),0) As qtaConai, ");
			sql.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ");
			sql.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, ");
			sql.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
			// QtaNetta is the source quantity minus its uninvoiced part; for example Qta 10 and
			// QtaNonFatturata 2 give 8.
			sql.Append("QtaNetta = PASDocRighe.Qta - PASDocRighe.QtaNonFatturata,  T.QtaNonFatturata As QtaUtilizzataNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ");
			sql.Append("PASDocRighe.* ");
			// The FROM table is the slave simulation table named by the morphing entity, so the
			// query only sees rows the simulation produced.
			sql.AppendFormat("FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
			sql.Append("LEFT JOIN PASDocRighe ON T.IdDoc = PASDocRighe.IdDoc AND T.IdRigaLinkDoc = PASDocRighe.IdRiga ");
			sql.Append("LEFT JOIN PASDocDettaglioRighe Dettaglio1 ON (PASDocRighe.IdDoc = Dettaglio1.IdDoc AND PASDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
			sql.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
			sql.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
			sql.Append("LEFT JOIN PASDocDettaglioRighe Dettaglio2 ON (PASDocRighe.IdDoc = Dettaglio2.IdDoc AND PASDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
			sql.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
			sql.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
			sql.Append("LEFT JOIN STDPianoDeiConti ON PASDocRighe.CodConto = STDPianoDeiConti.CodConto ");
			sql.Append("LEFT JOIN MAGAnagraficaArticoli ON PASDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
			sql.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
			sql.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
			sql.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
			sql.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
			sql.Append("LEFT JOIN STDListinoTesta Listino ON PASDocRighe.IdListino = Listino.IdListino ");
			sql.Append("LEFT JOIN STDPromozioneTesta ON PASDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
			sql.Append("LEFT JOIN ANACommesse ON PASDocRighe.CodCommessa = ANACommesse.CodCommessa ");
			sql.Append("LEFT JOIN STDAnagraficaClienti ON ANACommesse.IdCliente = STDAnagraficaClienti.IdAnagrafica ");
			sql.Append("LEFT JOIN STDAnagrafiche ON PASDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
			sql.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
			// Only rows of the requested relation group are read, in source row-number order; that
			// order decides the pairing in the loop further down.
			sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
			sql.Append("ORDER BY T.NrRiga ");

			DataTable rows = new DataTable();
			db.ExecuteRead(rows, sql.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

			List<RigaDocumentoTrasformazione> righeSimulazione = new List<RigaDocumentoTrasformazione>();
			// Each data row is loaded twice, into a new request row appended to the source entity
			// and into a RigaDocumentoTrasformazione, passing the 1-based position and the
			// properties to exclude.
			foreach (DataRow riga in rows.Rows)
			{
				// The new row is created by the source entity's own row collection and added to
				// it, so the collection enumerated below contains these rows.
				RigaDocumentoRichiestaDiAcquisto rigaNew = (RigaDocumentoRichiestaDiAcquisto) testaSorgenteEntity.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>().CreateRow();
				testaSorgenteEntity.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>().Add(rigaNew);

				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaNew, riga, rows.Rows.IndexOf(riga) + 1, mProprietaEscluse);

				RigaDocumentoTrasformazione rigaSimulazioneTrasformazione = new RigaDocumentoTrasformazione();
				Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaSimulazioneTrasformazione, riga, rows.Rows.IndexOf(riga) + 1,
					mProprietaEscluse);

				righeSimulazione.Add(rigaSimulazioneTrasformazione);
			}

			// righeSimulazione[progress] is matched to the progress-th row of the source entity,
			// so the source row collection must contain exactly the rows added above and in the
			// same order; extra rows there would shift the pairing or overrun the list.
			List<int> righeConsolidateDocumento = new List<int>();
			int progress = 0;
			foreach (RigaDocumentoRichiestaDiAcquisto rigaSorgente in testaSorgenteEntity
				.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>())
			{
				// The simulation row's IdRigaLink (the source row id) is passed as the row id used
				// when updating the movement detail.
				CreaRigaDocumento<R>(entityDestinazione, rigaSorgente, righeSimulazione[progress], righeConsolidateDocumento, righeSimulazione[progress].IdRigaLink, criterioTrasformazione);
				progress++;
			}

			return righeConsolidateDocumento;
		}

		/// <summary>
		/// Creates one destination row from a source request row and its simulation row. Goods rows
		/// get article, description and quantity from the simulation, prices from the purchase
		/// lookup and recalculated totals; other rows keep only the description. Each created row's
		/// IdRigaElaborazione is appended to righeConsolidateDocumento.
		/// </summary>
		protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga,
			RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			RigaDocumentoOperativo rigaNew = (RigaDocumentoOperativo) entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>()
				.CreateRow();
			entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>().Add(rigaNew);

			// The first warehouse causal is taken from the source row and applied to the new row
			// before any other field.
			CausaliMagazzino causale1 = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, riga.Causale1);
			entityDestinazione.SetCausale1Magazzino(rigaNew, causale1);

			// For work-order destinations a plain row becomes a row whose description comes from
			// the product; every other combination keeps the source row type.
			if (criterioTrasformazione.TipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione
				&& riga.TipoRiga == TipoRigaDocumento.Normale)
			{
				rigaNew.TipoRiga = TipoRigaDocumento.Normale_DescrizioneDaProdotto;
			}
			else
			{
				rigaNew.TipoRiga = riga.TipoRiga;
			}

			// riga merceologica
			if (riga.TipoRiga == TipoRigaDocumento.Normale || riga.TipoRiga == TipoRigaDocumento.Merce ||
				 riga.TipoRiga == TipoRigaDocumento.Servizio)
			{
				rigaNew.Articolo = riga.Articolo;
				// Description and quantities come from the simulation row, so changes the user
				// made to the reorder quantity in the wizard reach the document.
				rigaNew.Descrizione = (rigaSimulazione as RigaDocumentoTrasformazione).Descrizione;
				rigaNew.Quantita = (rigaSimulazione as RigaDocumentoTrasformazione).QtaUtilizzata;
				rigaNew.QuantitaNonFatturata = (rigaSimulazione as RigaDocumentoTrasformazione).QtaUtilizzataNonFatturata;
				rigaNew.RigaImportata = true;
				// One merged simulation row is enough to raise mRigheAccorpate for the whole run;
				// it is never cleared here.
				if ((rigaSimulazione as RigaDocumentoTrasformazione).RigaAccorpata) //ho accorpato almeno una riga
					mRigheAccorpate = true;

				// The purchase-row lookup is typed by destination; the casts throw if
				// entityDestinazione does not match the criterion's destination type.
				RigaDocumentoAcquistoResult rigaResult = null;
				if (criterioTrasformazione.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
					rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, rigaNew, (OrdineAFornitoreEntity) entityDestinazione, true, true);
				else if (criterioTrasformazione.TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
					rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, rigaNew, (RichiestaDiOffertaFornitoreEntity) entityDestinazione, true, true);
				else
					rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(AlbeTor, rigaNew, (Terzisti.OrdineDiLavorazioneEntity) entityDestinazione, true, true);

				// An invalid lookup result leaves the row with the values copied above; totals are
				// still recalculated below.
				if (rigaResult.IsValid)
				{
					if (criterioTrasformazione.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore ||
						 criterioTrasformazione.TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
					{
						// When none of the four EDI price slots is configured, the lookup's
						// product prices are marked invalid so SetRigaDocumento does not apply
						// them.
						if (entityDestinazione.ProprietaEDI.Prezzo1 == TipoPrezzoProdotto.Nessuno
							 && entityDestinazione.ProprietaEDI.Prezzo2 == TipoPrezzoProdotto.Nessuno
							 && entityDestinazione.ProprietaEDI.Prezzo3 == TipoPrezzoProdotto.Nessuno
							 && entityDestinazione.ProprietaEDI.Prezzo4 == TipoPrezzoProdotto.Nessuno)
						{
							rigaResult.PrezziProdotto.IsValid = false;

							//ripristino i valori della riga per non perdere i listini aziendali sui documenti in cui non sono parametrizzati prezzi per Quantita.
							rigaNew.ValoreUnitario = riga.ValoreUnitario;
							rigaNew.Sconto1 = riga.Sconto1;
							rigaNew.Sconto2 = riga.Sconto2;
							rigaNew.Sconto3 = riga.Sconto3;
							rigaNew.Sconto4 = riga.Sconto4;
						}

						// Work orders skip the price-slot test and always take the full lookup
						// result.
						entityDestinazione.SetRigaDocumento(rigaNew, rigaResult);
					}
					else
					{
						entityDestinazione.SetRigaDocumento(rigaNew, rigaResult);
					}
				}

				// These overwrite the uninvoiced quantity set from the simulation row, so the
				// final value is the source row's.
				rigaNew.QuantitaNonFatturata = riga.QuantitaNonFatturata;
				rigaNew.QuantitaNonFatturataBase = riga.QuantitaNonFatturataBase;
				// Ricalcolo la riga sulla base delle quantità riordino impostate in maschera
				entityDestinazione.CalcolaTotaliRiga(rigaNew, entityDestinazione.CambioDocumentoEDI,
					entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento,
					entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaNew.Iva),
					entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta,
					entityDestinazione.DettaglioAgentiEDI,
					entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
				// Document totals are recalculated after every row, so they stay current while the
				// rows are added one by one.
				entityDestinazione.CalcolaTotali(false);

				// With Analitica licensed, each goods row inherits the header's cost centre and
				// sub-centre, already copied from the request header.
				if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
				{
					rigaNew.CentroDiCosto = entityDestinazione.CentroDiCosto;
					rigaNew.Sottocentro = entityDestinazione.SottocentroDiCosto;
				}
			}
			else //annotazioni e nuove
			{
				// Annotation and other non-goods rows carry only the description and are not
				// priced.
				rigaNew.Descrizione = riga.Descrizione;
			}

			// The row's requested delivery date is taken from the source row only when the header
			// has none.
			if (DBHelper.IsNullDate(entityDestinazione.DataPresConsRichiesta))
				rigaNew.DataPresConsegnaRichiesta = riga.DataPresConsegnaRichiesta;

			// The id recorded is the simulation row's IdRigaElaborazione; SalvaDocumento later
			// adds these ids to the consolidated list that CancellaRefresh deletes.
			righeConsolidateDocumento.Add((rigaSimulazione as RigaDocumentoTrasformazione).IdRigaElaborazione);
			AggiornaDettaglioMovimentazione(entityDestinazione, rigaNew, riga, idRigaElaborazione);

			return rigaNew;
		}

		/// <summary>
		/// After the base processes the document, records the documents not created and either
		/// saves or rejects this one.
		/// </summary>
		protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine,
			DocumentoOperativoEntity entityDestinazione, int idRottura,
			List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento,
			DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity,
			out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale,
				righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);

			// The temp table of documents not created is prepared on every call, before the
			// outcome is known.
			CreaTempTableDocNonCreati(documentMorphingEntity);

			// Saving requires both a validated entity and a message list free of errors; any error
			// sends the document to the not-created list with its messages.
			if (entityDestinazione.IsValidated && !messageList.HasErrors)
			{
				// In check-list mode a valid document is neither saved nor recorded as not
				// created, so nothing is written.
				if (!documentMorphingEntity.ListaControllo)
				{
					SalvaDocumento<TestaSimulazioneDocumentoRiordino, RigaSimulazioneDocumentoRiordino>(
						 documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity,
						 righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
				}

			}
			else
			{
				AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
			}
		}

		/// <summary>
		/// Saves through the base, then adds this document's row ids to the running consolidated
		/// list.
		/// </summary>
		protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura,
			string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate,
			List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
		{
			base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity,
				righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);

			// Runs after the base save, so only rows of documents that reached this point are
			// later removed from the selection table by CancellaRefresh.
			righeConsolidate.AddRange(righeConsolidateDocumento);
		}

		/// <summary>
		/// Builds an in-memory destination row for the simulation. It converts quantity to the
		/// purchase unit when conversion factors are available, resolves VAT and prices for the
		/// supplier, and computes the row totals. The typed entity is used only to call
		/// CalcolaTotaliRiga.
		/// </summary>
		protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento,
			Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
		{
			DocumentoAcquistoEntity entityDestinazione = null;
			RigaDocumentoOperativo rigaSimulazione = null;
			// Only the three destination types are handled; any other leaves both variables null,
			// and the first assignment to rigaSimulazione throws.
			if (tipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
			{
				entityDestinazione = new RichiestaDiOffertaFornitoreEntity();
				rigaSimulazione = new RigaDocumentoRichiestaDiOffertaFornitore();
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
			{
				entityDestinazione = new OrdineAFornitoreEntity();
				rigaSimulazione = new RigaDocumentoOrdineAFornitore();
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
			{
				entityDestinazione = new Terzisti.OrdineDiLavorazioneEntity();
				rigaSimulazione = new Terzisti.RigaDocumentoOrdineDiLavorazione();
			}

			// Article, unit, quantity, unit value and discount start from the selection row and
			// parameters; unit and quantity may be replaced below.
			rigaSimulazione.Articolo = dr.GetField<string>("CodArt");
			rigaSimulazione.UnitaMisura = dr.GetField<string>("CodUnMis");
			rigaSimulazione.Quantita = qtaEvadibile;
			rigaSimulazione.QuantitaNonFatturata = qtaNonFatturata;
			rigaSimulazione.ValoreUnitario = dr.GetField<decimal>("ValoreUnitario");
			rigaSimulazione.ImportoSconto = importoScontoTotale;
			AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, dr.GetField<string>("CodIva"));
			ProdottiOperativi prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaSimulazione.Articolo);
			// Stays 0 when the article is not found, and then quantity and unit are left as read.
			decimal fattoreConversione = 0;
			if (prodottiArticoli.IsValid)
			{
				Magazzino.ArticoloMagazzinoDataLayer magazzinoDataLayer = CreateDataLayer<Magazzino.ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

				// The factor is 1 when the purchase unit equals the row unit; otherwise it is read
				// from the article's unit conversions.
				if (prodottiArticoli.UnitaMisuraAcquisto == rigaSimulazione.UnitaMisura)
				{
					fattoreConversione = 1;
				}
				else
				{
					fattoreConversione =
						magazzinoDataLayer.FattConvUnMis(rigaSimulazione.Articolo,
							prodottiArticoli.UnitaMisuraAcquisto, rigaSimulazione.UnitaMisura);
				}

				// Same rule for the purchase-to-base factor: 1 when purchase and base units
				// coincide, otherwise read from the article.
				decimal fattoreConversioneBase = 0;
				if (prodottiArticoli.UnitaMisuraAcquisto ==
					 prodottiArticoli.UnitaMisuraBase)
				{
					fattoreConversioneBase = 1;
				}
				else
				{
					fattoreConversioneBase =
						magazzinoDataLayer.FattConvUnMis(rigaSimulazione.Articolo,
							prodottiArticoli.UnitaMisuraAcquisto);
				}

				// Both factors must be positive. Example: quantity 10 with fattoreConversione 2
				// becomes 20; with fattoreConversioneBase 4 QuantitaBase becomes 20 / 4 = 5; the
				// unit becomes the purchase unit and the base factor 4 is stored.
				if (fattoreConversione > 0 && fattoreConversioneBase > 0)
				{
					rigaSimulazione.Quantita =
						ProdottiOperativi.ArrotondaQuantita(rigaSimulazione.Quantita * fattoreConversione);
					rigaSimulazione.QuantitaBase =
						ProdottiOperativi.ArrotondaQuantita(rigaSimulazione.Quantita / fattoreConversioneBase);
					rigaSimulazione.UnitaMisura = prodottiArticoli.UnitaMisuraAcquisto;
					rigaSimulazione.FattoreConversione = fattoreConversioneBase;
				}
			}

			// VAT and price lookups use the row's supplier, IdAnagraficaFornitore, not the
			// header's.
			rigaSimulazione.Iva = GetCodiceIva(prodottiArticoli, dr.GetField<int>("IdAnagraficaFornitore"));
			// The original ValoreUnitario is passed so ImpostaListini can restore it when the
			// destination property configures no prices.
			ImpostaListini(rigaSimulazione, dr.GetField<int>("IdAnagraficaFornitore"), tipoDocumentoDestinazione, dr.GetField<decimal>("ValoreUnitario"));

			// Requires a criterion for this destination type; otherwise FirstOrDefault yields null
			// and the member access throws.
			var propDocDestinazione = Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == tipoDocumentoDestinazione ).
				FirstOrDefault().ProprietaDocumentoDestinazione;

			var propDocDestinazioneOperativo = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo,
				propDocDestinazione);

			// No agent details are passed, so agent commissions play no part in the simulated row
			// totals.
			entityDestinazione.CalcolaTotaliRiga(rigaSimulazione, cambioDocumento, impostazioni.NoScontoSuOmaggio,
				Entity.TipoDocumentoDestinazione, aliquotaIva, dr.GetField<bool>("ValoreUnitarioIvato"), quadraImpostaInValuta,
				null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

			return rigaSimulazione;
		}

		/// <summary>
		/// After the base creates exchange and settings, loads the company purchase parameters into
		/// them; the cast throws if the settings are not ImpostazioniAcquisto.
		/// </summary>
		protected override void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento,
			TipologiaDocumento tipoDocumento,
			DataRow dr, bool quadraImpostaInValuta)
		{
			base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);

			// The parameters are read again on each call, not cached on the engine.
			ParametriAziendaAcquisti parametri = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
			((ImpostazioniAcquisto) impostazioniDocumento).SetParametriAcquisti(parametri);

		}

		/// <summary>
		/// On top of the base checks, runs four extra checks only when the user saves the
		/// "Selezione" state.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			base.CheckEntity(messageList, operation);

			// All four checks run and each non-null warning is added, so several can be reported
			// at once.
			if (Entity.CurrentState == "Selezione" && operation == WizardOperation.SaveState)
			{
				MessageItem message = CheckNumeroDocumenti();

				if (message != null)
					messageList.Add(message);

				message = CheckServiziInOrdiniLavorazione();

				if (message != null)
					messageList.Add(message);

				message = CheckTerzistiInOrdiniLavorazione();

				if (message != null)
					messageList.Add(message);

				message = CheckChiusuraAValore();

				if (message != null)
					messageList.Add(message);

			}
		}

		/// <summary>
		/// Groups the selected rows by reorder quantity, supplier, destination type and row type,
		/// then checks the groups in memory; the first failing rule returns its warning and null
		/// means the selection is acceptable.
		/// </summary>
		protected override MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
		{
			var db = DataDBFactory.DBCreate();
			DataTable temp = new DataTable();

			StringBuilder sql = new StringBuilder();

			// Only rows with IsSelected non-zero are counted, so any group that exists has a count
			// of at least 1.
			sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");

			sql.Append(", QtaEvadibile, IdAnagraficaFornitore, TipoDocumentoDestinazione, TipoRiga ");

			sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);

			sql.Append("GROUP BY QtaEvadibile, IdAnagraficaFornitore, TipoDocumentoDestinazione, TipoRiga ");

			db.ExecuteRead(temp, sql.ToString());

			// No groups means nothing is selected, which falls through to the final warning.
			if (temp.Rows.Count > 0)
			{
				// Only the first group's count is checked.
				if (temp.Rows[0].GetField<int>("TotSelect") <= 0)
				{
					return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
				}

				// DataTable.Select filters in memory: a quantity of 0 or less is rejected unless
				// the row type is 3.
				if (temp.Select("QtaEvadibile <= 0 AND TipoRiga <> 3").Count() > 0)
				{
					return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità Riordino uguale a zero.", -1, MessageType.Warning);
				}

				// A supplier id of 0 blocks the step, and so does a destination type of 0 below.
				if (temp.Select("IdAnagraficaFornitore = 0").Count() > 0)
				{
					return new MessageItem("Non è possibile procedere, sono presenti righe senza Fornitore.", -1, MessageType.Warning);
				}

				if (temp.Select("TipoDocumentoDestinazione = 0").Count() > 0)
				{
					return new MessageItem("Non è possibile procedere, sono presenti righe Tipo Documento Destinazione.", -1, MessageType.Warning);
				}

				return null;
			}

			// Reached when the query returns no groups.
			return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Warning);
		}

		/// <summary>
		/// Loads the candidate rows for the current filters. It binds ranges and fixed parameters,
		/// drops the agent-related ones, picks the stored procedure and ordering, then creates the
		/// selection and movement-detail temp tables and publishes them on the result and the
		/// entity. When nothing matches it warns and sends the wizard back to "Impostazioni".
		/// </summary>
		protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
		{
			mResult = base.EseguiRefresh(currentState, entity);
			mRiordinoArticoliDaRDAEntity = entity as RiordinoArticoliDaRDAEntity;

			string classeNumerazione = String.Empty;

			// The default numbering class returned to the caller is the ClasseOrdine of the
			// passive-cycle property "PORD".
			classeNumerazione = "PORD";

			var propDocTraformazione = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo,
				classeNumerazione);
			mResult.Data.Add("ClasseNumerazioneDefault", propDocTraformazione.ClasseOrdine);

			// CodBetween returns the bounds used for the article range; when it returns any, the
			// code reads two entries, index 0 as start and index 1 as end.
			var codBet = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
				.CodBetween(mRiordinoArticoliDaRDAEntity.ArticoloDa, mRiordinoArticoliDaRDAEntity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true,
					"MAGAnagraficaArticoli", "CodArt");

			// With no bounds returned, @ArticoloDa and @ArticoloA are not added at all.
			if (codBet.Count > 0)
			{
				mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codBet[0]));
				mParameters.Add(new DataParameter("@ArticoloA", DataType.String, codBet[1]));
			}

			var numDocBet = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
				.CodBetween(mRiordinoArticoliDaRDAEntity.NumeroDocumentoDa, mRiordinoArticoliDaRDAEntity.NumeroDocumentoA, Entity.GetStringLenFromAttribute("NumeroDocumentoDa"), true,
					"PASDocTeste", "NumeroDocumento");

			if (numDocBet.Count > 0)
			{
				mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, numDocBet[0]));
				mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, numDocBet[1]));
			}

			// Beyond the user's filters, bollettario, order and quotation state, class, DDT,
			// availability and value-closing parameters are passed with fixed empty, zero or false
			// values.
			mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
			mParameters.Add(new DataParameter("@Commessa", DataType.String, mRiordinoArticoliDaRDAEntity.Commessa));
			mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, mRiordinoArticoliDaRDAEntity.Sottocommessa));
			mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, mRiordinoArticoliDaRDAEntity.DataDocumento));
			mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@StatoOrdine", DataType.Int, 0));
			mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
			mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ConsideraArticoliDisponibili", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
			mParameters.Add(new DataParameter("@ConsideraMateriePrimeDisponibiliTerzista", DataType.Boolean, false));
			mParameters.Add(new DataParameter("@ChiusuraAValore", DataType.Boolean, false));
			// Agent, area-manager and party-type parameters are removed by name, so the procedure
			// receives none of these.
			mParameters.Remove(mParameters.FindByName("Agente"));
			mParameters.Remove(mParameters.FindByName("TipoAnagrafica"));
			mParameters.Remove(mParameters.FindByName("Agente2"));
			mParameters.Remove(mParameters.FindByName("CapoArea1"));
			mParameters.Remove(mParameters.FindByName("CapoArea2"));

			// Three ordering clauses accompany the three table names; they differ only in the
			// first, which sorts by article and deposit when Ordinamento is 0 and by document date
			// and number otherwise.
			string[] orderBy = null;
			if (mRiordinoArticoliDaRDAEntity.Ordinamento == 0)
			{
				orderBy = new string[]
				{
					"CodArt, Deposito, DataPresuntaConsegna DESC, DataDocumento, NumeroDocumento",
					"RagioneSociale",
					"DataDocumento, NumeroDocumento"
				};
			}
			else
			{
				orderBy = new string[]
				{
					"DataDocumento, NumeroDocumento, CodArt, Deposito, DataPresuntaConsegna DESC",
					"RagioneSociale",
					"DataDocumento, NumeroDocumento"
				};
			}

			// Names of the three temp tables the stored procedure fills; only the first one, the
			// selection table, is used afterwards.
			string[] tables = new string[] { "DocumentMorphingDocumenti", "DocumentMorphingMaster", "DocumentMorphingSlave" };

			TempTable[] temps;

			// When suppliers are taken from product-supplier data, the procedure
			// PASDocumentMorphingRDAFornitori is used instead of PASDocumentMorphing, with the
			// same parameters and tables.
			if (mRiordinoArticoliDaRDAEntity.ReperisciFornitoriDaProdottiFornitori)
			{
				temps = CreateTempTableSP<RigaDocumentoRiordinoArticoliDaRDASimulazione, RigaDocumentoRiordinoArticoliDaRDASimulazione, RigaDocumentoRiordinoArticoliDaRDASimulazione>(
					tables, "PASDocumentMorphingRDAFornitori", mParameters, orderBy);
			}
			else
			{
				temps = CreateTempTableSP<RigaDocumentoRiordinoArticoliDaRDASimulazione, RigaDocumentoRiordinoArticoliDaRDASimulazione, RigaDocumentoRiordinoArticoliDaRDASimulazione>(
					tables, "PASDocumentMorphing", mParameters, orderBy);
			}

			// The selection table's name is published as "TabellaSelezioni" and stored on the
			// entity; every Check method queries that name.
			mResult.Data.Add(temps[0]);

			mResult.Data.Add("TabellaSelezioni", temps[0].TableName);

			StringBuilder sql = new StringBuilder();

			// SELECT ... INTO with WHERE 1=0 creates an empty table shaped like
			// PASDocDettaglioMovimentazione plus extra lot, serial, date and link columns, all
			// with fixed defaults.
			sql.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
			sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

			// The ten text, five numeric, five date and ten boolean attribute columns are added
			// only when detail attributes are enabled in company parameters; the comma appended
			// first joins them to the preceding list.
			if (AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneAttributiDettagli)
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
		
			// TempTablePlaceHolder stands in for the temp table name in the SQL passed to
			// CreateTempTable.
			sql.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);

			TempTable tempDettaglio = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sql.ToString());

			mResult.Data.Add(tempDettaglio);

			// The entity keeps the selection table, its name and the detail table, so later steps
			// and the Check methods reach them without the result.
			mRiordinoArticoliDaRDAEntity.DocumentMorphingDocumenti = temps[0];
			mRiordinoArticoliDaRDAEntity.TabellaSelezioni = temps[0].TableName;
			mRiordinoArticoliDaRDAEntity.TabellaDettagliMovimentazione = tempDettaglio;

			// An empty selection adds a warning and forces CurrentState back to "Impostazioni", so
			// the wizard returns to the filter page.
			if (temps[0].IsEmpty)
			{
				mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Warning));
				mResult.Data.Add("CurrentState", "Impostazioni");
			}

			return mResult;
		}

		/// <summary>
		/// Removes the consumed rows from the selection table in batches, refreshes it and reports
		/// whether every row has been transformed; does nothing when righeConsolidate is empty.
		/// </summary>
		protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity,
			ResultEntity resultEntity, List<int> righeConsolidate)
		{
			RiordinoArticoliDaRDAEntity servizioRiordinoCollettivoArticoli = Entity;

			StringBuilder sqlWhereIn = new StringBuilder();
			StringBuilder sql = new StringBuilder();

			DataDB db = DataDBFactory.DBCreate();

			// Duplicates are removed first, so an id appears once in the IN list.
			foreach (int idRigaDoc in righeConsolidate.Distinct())
			{
				if (sqlWhereIn.Length > 0)
					sqlWhereIn.Append(",");
				else
					sqlWhereIn.Append("(");

				sqlWhereIn.Append(idRigaDoc);

				// A batch is flushed once the list passes 3500 characters; with ids of about six
				// digits plus a comma, that is roughly 500 ids per DELETE.
				if (sqlWhereIn.Length > 3500)
				{
					sqlWhereIn.Append(")");
					EseguiDeleteConsolidati(documentMorphingEntity, sqlWhereIn);
					sqlWhereIn = new StringBuilder();
				}
			}

			// The leftover partial batch is closed and deleted only when it holds at least one id.
			if (righeConsolidate.Count > 0)
			{
				if (sqlWhereIn.Length > 0)
				{
					sqlWhereIn.Append(")");
					EseguiDeleteConsolidati(documentMorphingEntity, sqlWhereIn);
				}

				// The selection table is refreshed and put back into the result so the caller sees
				// the remaining rows.
				Refresh(servizioRiordinoCollettivoArticoli.DocumentMorphingDocumenti);
				resultEntity.Data.Add(servizioRiordinoCollettivoArticoli.DocumentMorphingDocumenti);

				sql.Remove(0, sql.Length);
				sql.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ",
					servizioRiordinoCollettivoArticoli.DocumentMorphingDocumenti.TableName);

				DataTable dt = new DataTable();

				db.ExecuteRead(dt, sql.ToString());

				// RigheTrasformate is true when no rows remain, and also when the count query
				// returns no row; false when any row is left.
				if (dt.Rows.Count > 0)
				{
					if (dt.Rows[0].GetField<int>("TotaleRighe") > 0)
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
		/// Deletes from the selection table the rows whose IdRigaElaborazione is in the given list,
		/// which must already be a parenthesised, comma-separated list such as (4,7,9).
		/// </summary>
		protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
		{
			RiordinoArticoliDaRDAEntity servizioRiordinoCollettivoArticoli = Entity;
			StringBuilder sql = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			//cancello le righe
			sql.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", servizioRiordinoCollettivoArticoli.DocumentMorphingDocumenti.TableName);
			// The list is built only from int values in CancellaRefresh, so it contains digits and
			// commas.
			sql.Append(sqlWhereIn.ToString());

			db.ExecuteCommand(sql.ToString());
		}

		/// <summary>
		/// Looks up the notes position for the given id as a customer record; if that lookup is not
		/// valid, returns Nessuna.
		/// </summary>
		protected override TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
		{
			AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, idAnagrafica);

			if (anagrafica.IsValid)
			{
				return anagrafica.PosizioneNote;
			}

			return TipoPosizioneNote.Nessuna;
		}

		/// <summary>
		/// Reads a new empty destination entity of the concrete type for the destination; other
		/// types yield null.
		/// </summary>
		protected override DocumentoOperativoEntity GeneraEntitaDestinazione<T>(TipologiaDocumento tipoDocumentoDestinazione, DocumentoOperativoEngine documentoOperativoEngine)
		{
			if (tipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
			{
				return documentoOperativoEngine.ExecuteRead<RichiestaDiOffertaFornitoreEntity>();
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
			{
				return documentoOperativoEngine.ExecuteRead<OrdineAFornitoreEntity>();
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
			{
				return documentoOperativoEngine.ExecuteRead<Terzisti.OrdineDiLavorazioneEntity>();
			}

			// Any type other than the three handled ones falls through to null.
			return null;
		}

		/// <summary>
		/// Clones the master destination entity cast to the concrete type; null for unhandled types
		/// or if the clone is of another type.
		/// </summary>
		protected override DocumentoOperativoEntity ClonaEntitaDestinazione<T>(TipologiaDocumento tipoDocumentoDestinazione, DocumentoOperativoEntity entityDestinazioneMaster)
		{
			if (tipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
			{
				return entityDestinazioneMaster.Clone() as RichiestaDiOffertaFornitoreEntity;
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
			{
				return entityDestinazioneMaster.Clone() as OrdineAFornitoreEntity;
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
			{
				return entityDestinazioneMaster.Clone() as Terzisti.OrdineDiLavorazioneEntity;
			}

			return null;
		}

		/// <summary>
		/// Default operations for the extra generated documents: none already issued, registered,
		/// stored or printed. Numbering, registration and printing follow the wizard flags, and
		/// FromPickingFatturazione is true.
		/// </summary>
		private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			return new OperazioniDocumentiParamEntity()
			{
				TipoDocumento = Entity.TipoDocumentoDestinazione,
				DocumentoEmesso = false,
				DocumentoRegistrato = false,
				DocumentoRegistratoMagazzino = false,
				DocumentoStampato = false,
				AggiornaValoriMagazzino = false,
				NumeraDocumento = Entity.NumeraDocumento,
				RegistraDocumento = Entity.RegistraDocumento,
				StampaDocumento = Entity.StampaDocumento,
				StampaSchedaTrasporto = Entity.StampaSchedaTrasporto,
				FromPickingFatturazione = true,
				FromOperazioniDifferite = false
			};
		}

		/// <summary>
		/// Warns when one source row, identified by IdDoc and IdRiga, is selected more than once
		/// for the destination types in the filter, matching the one-order-per-request-row rule
		/// stated in the message.
		/// </summary>
		private MessageItem CheckNumeroDocumenti()
		{
			var db = DataDBFactory.DBCreate();
			DataTable temp = new DataTable();

			StringBuilder sql = new StringBuilder();

			sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");

			sql.Append(", TipoDocumentoDestinazione ");
			sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);

			// Grouping by IdDoc, IdRiga and destination type makes TotSelect the number of
			// selections of the same source row for the same type.
			sql.Append("GROUP BY IdDoc, IdRiga, TipoDocumentoDestinazione ");

			db.ExecuteRead(temp, sql.ToString());

			if (temp.Rows.Count > 0)
			{
				// For example, a request row selected twice for one of the listed types gives
				// TotSelect 2 and triggers the warning.
				if (temp.Select("(TipoDocumentoDestinazione = 11 OR TipoDocumentoDestinazione = 17) AND TotSelect > 1").Count() > 0)
				{
					return new MessageItem("E' possibile creare un solo Ordine Fornitore/Lavorazione per ogni riga di RDA.", -1, MessageType.Warning);
				}
			}

			return null;
		}

		/// <summary>
		/// Warns when any selected row has row type 2 with the destination type the query filters
		/// on; the message text describes the case.
		/// </summary>
		private MessageItem CheckServiziInOrdiniLavorazione()
		{
			var db = DataDBFactory.DBCreate();
			DataTable temp = new DataTable();

			StringBuilder sql = new StringBuilder();

			sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");

			sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
			sql.Append("AND TipoDocumentoDestinazione = 17 AND TipoRiga = 2 ");

			sql.Append("GROUP BY IdDoc, IdRiga ");

			db.ExecuteRead(temp, sql.ToString());

			if (temp.Rows.Count > 0)
			{
				return new MessageItem("Non è possibile selezionare righe di tipo Servizio con Documento di Destinazione uguale a Ordine di Lavorazione Terzista.", -1, MessageType.Warning);
			}

			return null;
		}

		/// <summary>
		/// Warns when a selected row for the filtered destination type belongs to a supplier whose
		/// Terzista flag is 0.
		/// </summary>
		private MessageItem CheckTerzistiInOrdiniLavorazione()
		{
			var db = DataDBFactory.DBCreate();
			DataTable temp = new DataTable();

			StringBuilder sql = new StringBuilder();

			sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
			sql.AppendFormat("FROM {0} S ", Entity.TabellaSelezioni);
			// The inner joins keep only rows whose supplier exists in both registries, so rows
			// without a supplier record are not counted here.
			sql.Append("INNER JOIN STDAnagrafiche A ON S.IdAnagraficaFornitore = A.IdAnagrafica ");
			sql.Append("INNER JOIN STDAnagraficaFornitori AF ON A.IdAnagrafica = AF.IdAnagrafica ");
			sql.Append("WHERE IsSelected <> 0 AND TipoDocumentoDestinazione = 17  AND AF.Terzista = 0 ");

			sql.Append("GROUP BY IdDoc, IdRiga ");

			db.ExecuteRead(temp, sql.ToString());

			if (temp.Rows.Count > 0)
			{
				return new MessageItem("Sono presenti dei Fornitori non Terzisti nelle righe con Documento di Destinazione uguale a Ordine di Lavorazione Terzista.", -1, MessageType.Warning);
			}

			return null;
		}

		/// <summary>
		/// Runs only when a supplier-order criterion exists and its purchase property is valid with
		/// ChiusuraAValore set. It first rejects selected rows for the filtered type whose row type
		/// is outside (2,3), then rows of those types with a quantity above 1.
		/// </summary>
		private MessageItem CheckChiusuraAValore()
		{
			MessageItem message = null;

			// Count() > 0 already guarantees FirstOrDefault finds a criterion; the null test below
			// is a second guard.
			if (Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore).Count() > 0)
			{
				var criterioTrasformazione = Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore).FirstOrDefault();

				if (criterioTrasformazione != null)
				{
					var propOrdFornitore = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, criterioTrasformazione.ProprietaDocumentoDestinazione);

					// An invalid property or value closing disabled skips both queries and returns
					// null.
					if (propOrdFornitore.IsValid && propOrdFornitore.ChiusuraAValore)
					{
						var db = DataDBFactory.DBCreate();
						DataTable temp = new DataTable();

						StringBuilder sql = new StringBuilder();

						sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
						sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);

						// Rows whose type is outside (2,3) are counted first; any such row is
						// enough for the first warning.
						sql.Append("AND TipoDocumentoDestinazione = 11 AND TipoRiga NOT IN (2,3) ");

						sql.Append("GROUP BY IdDoc, IdRiga ");

						db.ExecuteRead(temp, sql.ToString());

						if (temp.Rows.Count > 0)
						{
							message = new MessageItem("L'Ordine a Fornitore che verrà generato ha la Chiusura a Valore abilitata. E' quindi possibile inserire solo righe di tipo servizio o nota.", -1, MessageType.Warning);
						}
						else
						{
							// The same DataTable is reused for the second query, which only runs
							// after the first returned no rows.
							sql.Clear();

							sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");
							sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);

							// The quantity test is strictly greater than 1: 1 passes, while 1.5 or
							// 2 trigger the second warning.
							sql.Append("AND TipoDocumentoDestinazione = 11 AND TipoRiga IN (2,3) AND QtaEvadibile > 1 ");

							sql.Append("GROUP BY IdDoc, IdRiga ");

							db.ExecuteRead(temp, sql.ToString());

							if (temp.Rows.Count > 0)
							{
								message = new MessageItem("L'Ordine a Fornitore che verrà generato ha la Chiusura a Valore abilitata. E' quindi possibile inserire solo righe di tipo servizio o nota con quantità 1.", -1, MessageType.Warning);
							}
						}
					}
				}
			}

			return message;
		}

		/// <summary>
		/// Prices a simulation row as the destination document would. It builds a throwaway
		/// destination entity for the supplier with currency, exchange and property, asks for the
		/// product's prices and discounts, and applies them or keeps the original unit value
		/// according to the property's price slots. An invalid lookup zeroes value and discounts.
		/// </summary>
		private void ImpostaListini(RigaDocumentoOperativo riga, int idAnagrafica, TipologiaDocumento tipoDocumentoDestinazione,
			decimal valoreUnitario)
		{
			PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaOrdineAFornitore = null;
			// The engine is created from the item name of the destination type, so it reads the
			// matching document kind.
			DocumentoAcquistoEngine documentoAcquistoEngine = CreateEngine<DocumentoAcquistoEngine>(Common.ItemName.GetItemName(tipoDocumentoDestinazione));
			DocumentoAcquistoEntity entityDestinazione = null;
			if (tipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
			{
				entityDestinazione = documentoAcquistoEngine.ExecuteRead<RichiestaDiOffertaFornitoreEntity>();
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore)
			{
				entityDestinazione = documentoAcquistoEngine.ExecuteRead<OrdineAFornitoreEntity>();
			}
			else if (tipoDocumentoDestinazione == TipologiaDocumento.OrdineLavorazione)
			{
				entityDestinazione = documentoAcquistoEngine.ExecuteRead<Terzisti.OrdineDiLavorazioneEntity>();
			}

			// Only supplier, document date, counterpart, currency, exchange and property are set;
			// the price lookup uses nothing else from the entity.
			entityDestinazione.IdAnagrafica = idAnagrafica;
			entityDestinazione.DataDocumento = Entity.DataDocumento;
			ControparteResult controparteResult = AlbeTorOperativo.GetControparteResult(AlbeTor, entityDestinazione, true);
			entityDestinazione.SetControparte(controparteResult, false);
			entityDestinazione.Divisa = controparteResult.Divisa;

			// Carico il cambio per la divisa
			ParametriAziendaContabili parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			// The exchange date is the wizard's document date when company parameters say so and
			// that date is set; otherwise it is the registration date.
			Cambio cambioDocumento =
				 AlbeTorCommon.GetCambio(AlbeTor, entityDestinazione.Divisa,
					  parametriAzienda.DataCambioDaDataDocumento && !DBHelper.IsNullDate(Entity.DataDocumento) ?
						Entity.DataDocumento : Entity.DataRegistrazione);
			entityDestinazione.SetCambio(cambioDocumento, true);

			// Requires a criterion for this destination type; otherwise FirstOrDefault yields null
			// and the member access throws.
			var propDocDestinazione = Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == tipoDocumentoDestinazione ).
				FirstOrDefault().ProprietaDocumentoDestinazione;

			entityDestinazione.CodiceProprieta = propDocDestinazione;
			ProprietaDocumentoAcquisto propDocumentoAcquisto = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, propDocDestinazione);
			entityDestinazione.SetProprieta(propDocumentoAcquisto, true);

			prezziScontiProdottoRigaOrdineAFornitore =
				AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(AlbeTor, entityDestinazione, riga);

			// With a valid lookup, request-for-quotation and supplier-order rows get the computed
			// prices only if the property configures at least one price slot; work orders always
			// get them.
			if (prezziScontiProdottoRigaOrdineAFornitore.IsValid)
			{
				// The criterion is found by the same type it is compared on, so this holds exactly
				// when tipoDocumentoDestinazione is a supplier order or a request for quotation.
				if (Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == tipoDocumentoDestinazione).FirstOrDefault().TipoDocumentoDestinazione == TipologiaDocumento.OrdineAFornitore
					|| Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == tipoDocumentoDestinazione).FirstOrDefault().TipoDocumentoDestinazione == TipologiaDocumento.RichiestaDiOffertaFornitore)
				{
					// At least one of the four price slots must be set to something other than
					// Nessuno for the computed prices to be applied.
					if (propDocumentoAcquisto.Prezzo1 != TipoPrezzoProdotto.Nessuno
						 || propDocumentoAcquisto.Prezzo2 != TipoPrezzoProdotto.Nessuno
						 || propDocumentoAcquisto.Prezzo3 != TipoPrezzoProdotto.Nessuno
						 || propDocumentoAcquisto.Prezzo4 != TipoPrezzoProdotto.Nessuno)
					{
						entityDestinazione.SetPrezziArticolo(riga, prezziScontiProdottoRigaOrdineAFornitore);
					}
					else
					{
						//Se parametrizzo prezzi sulla proprietà allora carico il prezzo dalla funzione, altrimenti ripristino i valori della riga per non perdere i listini aziendali.
						riga.ValoreUnitario = valoreUnitario;
					}
				}
				else
				{
					entityDestinazione.SetPrezziArticolo(riga, prezziScontiProdottoRigaOrdineAFornitore);
				}
			}
			else
			{
				// A failed lookup clears value, discount amount and all four discounts, so the row
				// is simulated at zero price.
				riga.ValoreUnitario = 0;
				riga.ImportoSconto = 0;
				riga.Sconto1 = 0;
				riga.Sconto2 = 0;
				riga.Sconto3 = 0;
				riga.Sconto4 = 0;
			}
		}

		/// <summary>
		/// Picks the VAT code by priority: the company exempt code, then the supplier's rate, then
		/// the article's. For example, with no exempt code and a supplier whose rate is blank, the
		/// article's code is used.
		/// </summary>
		private string GetCodiceIva(ProdottiOperativi prodottiArticoli, int idAnagrafica)
		{
			string IVACalcolata = string.Empty;
			IVACalcolata = AlbeTorCommon.GetParametriAziendaConti(AlbeTor).IvaEsente;
			// The supplier is read only when no code is set yet and the id is non-zero.
			if (string.IsNullOrWhiteSpace(IVACalcolata) && idAnagrafica != 0)
			{
				AnagraficaFornitore anagrafica = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, idAnagrafica);
				if (anagrafica.IsValid)
					IVACalcolata = anagrafica.AliquotaIva;
			}
			// The article's rate is the last resort; if all three are blank, the returned code is
			// blank too.
			if (string.IsNullOrWhiteSpace(IVACalcolata) && prodottiArticoli.IsValid)
			{
				IVACalcolata = prodottiArticoli.AliquotaIva;
			}

			return IVACalcolata;
		}

		/// <summary>
		/// Completes the editable data of each document to be generated. It sets property,
		/// numbering class and VAT section from the destination criterion and the party record,
		/// copies the wizard dates and clears the delivery dates. The list is returned serialised
		/// and kept on the entity for CompilaTestaDestinazione.
		/// </summary>
		private void ImpostaDatiTrasporto(String tempTable, ResultEntity resultEntity, RiordinoArticoliDaRDAEntity riordinoArticoliEntity)
		{
			var datiModificabili = LeggiDatiModificabili<RiordinoDatiModificabili>(tempTable, riordinoArticoliEntity);

			foreach (RiordinoDatiModificabili datiTrasporto in datiModificabili)
			{
				// Requires a criterion for each document's type; otherwise FirstOrDefault yields
				// null and the member access throws.
				var propDocDestinazione = Entity.CriteriTrasformazioneInfoList.Where(a => a.TipoDocumentoDestinazione == datiTrasporto.TipoDocumento).
					FirstOrDefault().ProprietaDocumentoDestinazione;

				string sezionaleIva =
					 AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, propDocDestinazione).SezionaleIva;

				datiTrasporto.Proprieta = propDocDestinazione;

				// The party is read as a customer record; when valid, its non-blank VAT section
				// replaces the one from the property.
				AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, datiTrasporto.IdAnagrafica);

				if (anagraficaOperativa.IsValid)
				{
					sezionaleIva = !string.IsNullOrWhiteSpace(anagraficaOperativa.SezionaleIva) ?
						anagraficaOperativa.SezionaleIva : sezionaleIva;
				}

				// Requests for quotation use the property's ClasseOfferta and every other type its
				// ClasseOrdine; a blank value becomes an empty string.
				if (datiTrasporto.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
				{
					datiTrasporto.ClasseNumerazione =
						!string.IsNullOrWhiteSpace(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, propDocDestinazione).ClasseOfferta) ?
							AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, propDocDestinazione).ClasseOfferta : String.Empty;
				}
				else
				{
					datiTrasporto.ClasseNumerazione =
						!string.IsNullOrWhiteSpace(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, propDocDestinazione).ClasseOrdine) ?
							AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, propDocDestinazione).ClasseOrdine : String.Empty;
				}
				// A VAT section already present on the row is kept; only a blank one takes the
				// value computed above.
				datiTrasporto.SezionaleIva =
					!string.IsNullOrWhiteSpace(datiTrasporto.SezionaleIva) ? datiTrasporto.SezionaleIva : sezionaleIva;
				datiTrasporto.DataDocumento = riordinoArticoliEntity.DataDocumento;
				datiTrasporto.DataRegistrazione = riordinoArticoliEntity.DataRegistrazione;
				// Both delivery dates start as the null date, so CompilaTestaDestinazione writes
				// null dates unless the user fills them in.
				datiTrasporto.DataPresuntaConsegnaRichiesta = DBHelper.NullDateValue;
				datiTrasporto.DataPresuntaConsegnaConfermata = DBHelper.NullDateValue;
			}

			// The list is added to the result as a serialised DataContract string for the caller,
			// and the same objects are kept on the entity.
			resultEntity.Data.Add("DatiCreazioneDocumentoRiordino", SerializeHelper.DataContractSerialize(datiModificabili, false));
			riordinoArticoliEntity.DatiModificabili = datiModificabili;
		}
	}
}
