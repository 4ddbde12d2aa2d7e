/*
 * Builds and saves a production order for one finished product taken from a source document row.
 * Read fills the entity from the parameters, the finished product's BOM revision, the BOM
 * explosion settings for "ORDP" and the company production settings. On "Ok",
 * GeneraOrdineProduzione asks an OrdineProduzioneEngine for a new order and links it to the source
 * row. It hands the data layer a product descriptor plus movement and evasion detail rows re-keyed
 * to the order's first row, then validates the order. It saves only a validated order, inside a
 * transaction. Check failures and save exceptions are both shown through the RigheErrore grid
 * returned in the result.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Enum;
using Pellarex.Common;

using Pellarex.DistintaBase;



namespace Pellarex.Produzione
{
	public class GeneraOrdineProduzioneEngine : ModalEngineBase
	{
		/// <summary>
		/// Typed view of the base class's mEntity, valid once base.Read has created it.
		/// </summary>
		protected GeneraOrdineProduzioneEntity Entity
		{
			get { return (GeneraOrdineProduzioneEntity)mEntity; }
		}

		protected GeneraOrdineProduzioneEngine(string itemName) :
			base(itemName)
		{
		}

		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			// Must come first, because every following assignment goes through the Entity getter.
			mEntity = base.Read(param);

			GeneraOrdineProduzioneParamEntity paramEntity = param as GeneraOrdineProduzioneParamEntity;

			ParametriAziendaDistintaBase parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
			Entity.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;

			// The BOM revision is looked up by the finished product code from the parameters and
			// passed to SetProdottoFinito before the other parameter values are copied in.
			DistintaBaseInfo revisioneDistintaBaseInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.AlbeTor, paramEntity.ProdottoFinito);
			Entity.SetProdottoFinito(revisioneDistintaBaseInfo);

			// A null document date falls back to the registration date, so the BOM is processed at
			// a concrete date.
			Entity.DataElaborazione = paramEntity.DataDocuemnto.IsNullDate() ? paramEntity.DataRegistrazione : paramEntity.DataDocuemnto;

			Entity.TipoFamigliaDocumento = paramEntity.TipoFamigliaDocumento;
			Entity.TipoDocumento = paramEntity.TipoDocumento;
			Entity.IdDocumento = paramEntity.IdDocumento;
			Entity.IdRiga = paramEntity.IdRiga;
			Entity.TipoDistintaBase = paramEntity.TipoDistintaBase;
			Entity.ProdottoFinito = paramEntity.ProdottoFinito;
			Entity.IdRevisione = paramEntity.IdRevisione;
			Entity.IdConfigurazione = paramEntity.IdConfigurazione;
			// The entity carries the base unit and base quantity. The finished-product row built
			// later uses this unit as both unit and base unit, with conversion factor 1.
			Entity.UnitaMisura = paramEntity.UnitaMisuraBase;
			Entity.Quantita = paramEntity.QuantitaBase;
			Entity.RigheDettaglioMovimentazione = paramEntity.RigheDettaglioMovimentazione;
			Entity.RigheDettaglioEvasione = paramEntity.RigheDettaglioEvasione;
			Entity.DataPresuntaConsegna = paramEntity.DataPresuntaConsegna;
			Entity.Commessa = paramEntity.Commessa;
			Entity.SottoCommessa = paramEntity.SottoCommessa;

			// Explosion settings are read for the "ORDP" document type in the Produzione family,
			// not for the source document's type.
			ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase = AlbeTorDistintaBase.GetParametriEsplosioneDistintaBase(this.AlbeTor, "ORDP", TipoFamigliaDocumento.Produzione);
			Entity.Semilavorati = parametriEsplosioneDistintaBase.Semilavorati;
			Entity.MateriePrime = parametriEsplosioneDistintaBase.MateriePrime;
			Entity.Costi = parametriEsplosioneDistintaBase.Costi;
			Entity.Note = parametriEsplosioneDistintaBase.Note;
			Entity.Fasi = parametriEsplosioneDistintaBase.Fasi;
			Entity.ConsideraDateValidita = parametriEsplosioneDistintaBase.ConsideraDateValidita;
			Entity.ConsideraLivelli = parametriEsplosioneDistintaBase.ConsideraLivelli;
			Entity.LivelloDiEsplosione = parametriEsplosioneDistintaBase.LivelloDiEsplosione;
			Entity.ConsideraPercentualiDiScarto = parametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto;
			Entity.StopEsplosione = parametriEsplosioneDistintaBase.StopEsplosione;
			Entity.ValorizzaProdottoFinito = parametriEsplosioneDistintaBase.ValorizzaProdottoFinito;

			// The generated order is always numbered and registered; no parameter changes these
			// two flags.
			Entity.NumeraDocumento_OP = true;
			Entity.RegistraDocumento_OP = true;

			ParametriAziendaProduzione parametriAziendaProduzione = AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor);
			Entity.PrelievoWIP_OP = parametriAziendaProduzione.GestisciPrelievoWIP;
			Entity.ValorizzaConsuntivoMP_OP = parametriAziendaProduzione.ValorizzaConsuntivoMP;
			Entity.ValorizzaConsuntivoFasi_OP = parametriAziendaProduzione.ValorizzaConsuntivoFasi;

			// A new empty grid on each Read, filled only by PopolaGrigliaMessaggiDiErrore.
			Entity.RigheErrore = new ObservableList<RigaErrore>();

			return Entity;
		}

		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			// Any other action name returns an empty ResultEntity.
			if (actionName == "Ok")
			{
				this.GeneraOrdineProduzione(result);
			}

			return result;
		}

		private void GeneraOrdineProduzione(ResultEntity result)
		{
			DataDB db = DataDBFactory.DBCreate();
			MessageList messages = new MessageList();

			// The order is created and filled through its own engine, so that engine's check and
			// update logic apply to the generated document.
			OrdineProduzioneEngine documentEngine = this.CreateEngine<OrdineProduzioneEngine>("OrdineProduzione");
			documentEngine.LinkedEngineName = "Ordine Produzione generato da Genera Ordine Produzione";

			OrdineProduzioneEntity ordineProduzioneEntity = documentEngine.ExecuteRead<OrdineProduzioneEntity>();
			// Marked Added so the later ExecuteUpdate inserts a new order rather than updating
			// one.
			ordineProduzioneEntity.State = EntityState.Added;

			// The link stores the source document type, id and row; the closing engine follows
			// these link columns to find and block the orders.
			OrdineProduzioneDocumentiLink docLink = new OrdineProduzioneDocumentiLink();
			docLink.IdDocumentoLink = Entity.IdDocumento;
			docLink.IdRigaLink = Entity.IdRiga;
			docLink.TipoDocumentoLink = Entity.TipoDocumento;
			ordineProduzioneEntity.DocumentiLink.Add(docLink);

			GeneraOrdineProdizione generaOrdineProdizione = this.PreparaRigaProdottoFinito();

			List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazioneBase = this.PreparaRigheProdottoFinitoDettagliMovimentazione(ordineProduzioneEntity);
			List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneCommon = this.PreparaRigheProdottoFinitoDettagliEvasione(ordineProduzioneEntity);

			OrdineProduzionePrepare dataLayer = this.CreateDataLayer<OrdineProduzionePrepare>("OrdineProduzionePrepare");
			// The detail lists are built before this call and read
			// ordineProduzioneEntity.IdDocumento as it stands after ExecuteRead.
			dataLayer.FillOrdineProduzioneEntity(ordineProduzioneEntity, generaOrdineProdizione, righeDettaglioMovimentazioneBase, righeDettaglioEvasioneCommon, Entity.PrelievoWIP_OP, Entity.ValorizzaConsuntivoMP_OP, Entity.ValorizzaConsuntivoFasi_OP, Entity.NumeraDocumento_OP, Entity.RegistraDocumento_OP);

			// Warnings are turned off before the check, so IsValidated below depends on what
			// ExecuteCheckEntity reports with WarningOff set.
			ordineProduzioneEntity.WarningOff = true;
			messages = documentEngine.ExecuteCheckEntity();
			if (ordineProduzioneEntity.IsValidated)
			{
				try
				{
					db.Open();
					db.BeginTransaction();

					documentEngine.ExecuteUpdate(db);

					// Both properties are read and the values discarded, inside the transaction
					// and after the update; any effect comes from their getters.
					_ = ordineProduzioneEntity.DettagliMovimentazioneTesta;
					_ = ordineProduzioneEntity.DettaglioEvasioneTesta;

					db.CommitTransaction();
				}
				catch (Exception exc)
				{
					if (db.IsTranctionActive)
						db.RollbackTransaction();

					// The save exception is added to the check messages, so the grid shows it
					// together with anything the check already reported.
					messages.Add(new MessageItem("{0}", -1, MessageType.Error, exc.Message.ToString()));
					PopolaGrigliaMessaggiDiErrore(result, messages);
				}
				finally
				{
					db.Close();
				}
			}
			else
			{
				// A failed check opens no connection and the order is not saved; only the check
				// messages go back to the caller.
				PopolaGrigliaMessaggiDiErrore(result, messages);
			}
		}

		/// <summary>
		/// Describes the finished product as a top-level item (Livello 0) in base units: unit and
		/// base unit are the same and the conversion factor is 1, so QuantitaProposta is already a
		/// base quantity.
		/// </summary>
		private GeneraOrdineProdizione PreparaRigaProdottoFinito()
		{
			GeneraOrdineProdizione generaOrdineProdizione = new GeneraOrdineProdizione();
			generaOrdineProdizione.CodiceFiglio = Entity.ProdottoFinito;
			generaOrdineProdizione.IdRevisioneSemilavorato = Entity.IdRevisione;
			generaOrdineProdizione.IdConfigurazione = Entity.IdConfigurazione;
			generaOrdineProdizione.DataPresuntaConsegna = Entity.DataPresuntaConsegna;
			generaOrdineProdizione.UnitaMisura = Entity.UnitaMisura;
			generaOrdineProdizione.UnitaMisuraBase = Entity.UnitaMisura;
			generaOrdineProdizione.QuantitaProposta = Entity.Quantita;
			generaOrdineProdizione.FattoreConversione = 1;
			generaOrdineProdizione.TipoDocumento = Entity.TipoDocumento;
			generaOrdineProdizione.IdDocumento = Entity.IdDocumento;
			generaOrdineProdizione.IdRigaLink = Entity.IdRiga;
			generaOrdineProdizione.Livello = 0;
			generaOrdineProdizione.IdDistintaSemilavorato = Entity.IdDistinta;
			generaOrdineProdizione.Commessa = Entity.Commessa;
			generaOrdineProdizione.SottoCommessa = Entity.SottoCommessa;

			ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, Entity.ProdottoFinito);
			generaOrdineProdizione.GestitoLotti = prodottiArticoli.GestitoLotti;
			generaOrdineProdizione.LottiAutomatici = prodottiArticoli.LottiAutomatici;
			generaOrdineProdizione.GeneraCodiceLottoPreSalvataggio = prodottiArticoli.GeneraCodiceLottoPreSalvataggio;

			generaOrdineProdizione.ClasseNumerazioneLotti = prodottiArticoli.ClasseNumerazioneLotti;
			// The lot class is looked up only when a class code is set; otherwise the automatic
			// load and unload flags keep their default values. The serial-number class below
			// follows the same rule.
			if (string.IsNullOrWhiteSpace(prodottiArticoli.ClasseNumerazioneLotti) == false)
			{
				ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(this.AlbeTor, prodottiArticoli.ClasseNumerazioneLotti);
				generaOrdineProdizione.LottiCaricoAutomatico = classeNumerazioneLotti.CaricoAutomatico;
				generaOrdineProdizione.LottiScaricoAutomatico = classeNumerazioneLotti.ScaricoAutomatico;
			}

			generaOrdineProdizione.GestitoMatricole = prodottiArticoli.GestitoMatricole;
			generaOrdineProdizione.MatricoleAutomatiche = prodottiArticoli.MatricoleAutomatiche;
			generaOrdineProdizione.GeneraCodiceMatricolaPreSalvataggio = prodottiArticoli.GeneraCodiceMatricolaPreSalvataggio;

			generaOrdineProdizione.ClasseNumerazioneMatricole = prodottiArticoli.ClasseNumerazioneMatricole;
			if (string.IsNullOrWhiteSpace(prodottiArticoli.ClasseNumerazioneMatricole) == false)
			{
				ClasseNumerazioneMatricole classeNumerazioneMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(this.AlbeTor, prodottiArticoli.ClasseNumerazioneMatricole);
				generaOrdineProdizione.MatricoleCaricoAutomatico = classeNumerazioneMatricole.CaricoAutomatico;
				generaOrdineProdizione.MatricoleScaricoAutomatico = classeNumerazioneMatricole.ScaricoAutomatico;
			}

			generaOrdineProdizione.GestitoVarianti = prodottiArticoli.GestitoVarianti;
			generaOrdineProdizione.NumeroVarianti = prodottiArticoli.NumeroVarianti;

			generaOrdineProdizione.TipoValorizzazioneProdottoFinito = Entity.TipoValorizzazioneProdottoFinito;
			generaOrdineProdizione.Semilavorati = Entity.Semilavorati;
			generaOrdineProdizione.MateriePrime = Entity.MateriePrime;
			generaOrdineProdizione.Costi = Entity.Costi;
			generaOrdineProdizione.Note = Entity.Note;
			generaOrdineProdizione.Fasi = Entity.Fasi;
			generaOrdineProdizione.ValorizzaProdottoFinito = Entity.ValorizzaProdottoFinito;
			generaOrdineProdizione.ConsideraPercentualiDiScarto = Entity.ConsideraPercentualiDiScarto;
			generaOrdineProdizione.NonStampa = Entity.NonStampa;
			generaOrdineProdizione.ConsideraDateValidita = Entity.ConsideraDateValidita;
			generaOrdineProdizione.DataElaborazione = Entity.DataElaborazione;

			return generaOrdineProdizione;
		}

		/// <summary>
		/// Copies each source movement detail into a new row re-keyed to row 1, detail 1 of the new
		/// order. The source keys are kept in the ...Collegato fields.
		/// </summary>
		private List<RigaDettaglioMovimentazioneBase> PreparaRigheProdottoFinitoDettagliMovimentazione(OrdineProduzioneEntity ordineProduzioneEntity)
		{
			List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
			foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneEntity in Entity.RigheDettaglioMovimentazione)
			{
				RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneOut = new RigaDettaglioMovimentazioneBase();

				// Key fields and State are excluded from the copy so they are not taken over from
				// the source row; the key fields are then set explicitly below.
				List<string> esclusioniCampiMapper = new List<string>();
				esclusioniCampiMapper.Add("TipoDocumento");
				esclusioniCampiMapper.Add("IdDocumento");
				esclusioniCampiMapper.Add("IdRiga");
				esclusioniCampiMapper.Add("NrDettaglio");
				esclusioniCampiMapper.Add("State");

				EntityMapper.Copy(rigaDettaglioMovimentazioneEntity, rigaDettaglioMovimentazioneOut, esclusioniCampiMapper);

				rigaDettaglioMovimentazioneOut.TipoDocumento = TipologiaDocumento.OrdineProduzione;
				rigaDettaglioMovimentazioneOut.IdDocumento = ordineProduzioneEntity.IdDocumento;
				rigaDettaglioMovimentazioneOut.IdRiga = 1;
				rigaDettaglioMovimentazioneOut.NrDettaglio = 1;
				rigaDettaglioMovimentazioneOut.FattoreConversione = 1;
				// Quantities move to base units: a source detail of 2 boxes with QtaDettaglioBase
				// 24 becomes QtaDettaglio 24 with factor 1.
				rigaDettaglioMovimentazioneOut.QtaDettaglio = rigaDettaglioMovimentazioneEntity.QtaDettaglioBase;
				// Real source details are marked precompiled; fictitious ones are not.
				rigaDettaglioMovimentazioneOut.Precompilato = rigaDettaglioMovimentazioneEntity.IsDettaglioFittizio == false;
				rigaDettaglioMovimentazioneOut.TipoDocumentoCollegato = Entity.TipoDocumento;
				rigaDettaglioMovimentazioneOut.IdDocumentoCollegato = rigaDettaglioMovimentazioneEntity.IdDocumento;
				rigaDettaglioMovimentazioneOut.IdRigaDocumentoCollegata = rigaDettaglioMovimentazioneEntity.IdRiga;
				rigaDettaglioMovimentazioneOut.NrDettaglioCollegato = rigaDettaglioMovimentazioneEntity.NrDettaglio;
				rigaDettaglioMovimentazioneOut.NrDettaglioMovCollegato = rigaDettaglioMovimentazioneEntity.NrDettaglioMovimentazione;

				righeDettaglioMovimentazione.Add(rigaDettaglioMovimentazioneOut);
			}

			return righeDettaglioMovimentazione;
		}

		/// <summary>
		/// Builds the evasion details the same way: re-keyed to row 1, detail 1 of the new order,
		/// with the source keys kept as the linked document. Both quantities receive the source's
		/// base quantity.
		/// </summary>
		private List<RigaDettaglioEvasioneCommon> PreparaRigheProdottoFinitoDettagliEvasione(OrdineProduzioneEntity ordineProduzioneEntity)
		{
			List<RigaDettaglioEvasioneCommon> righeDettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
			foreach (RigaDettaglioEvasioneCommon rigaDettaglioEvasioneEntity in Entity.RigheDettaglioEvasione)
			{
				RigaDettaglioEvasioneCommon rigaDettaglioEvasioneOut = new RigaDettaglioEvasioneCommon();
				rigaDettaglioEvasioneOut.IdDocumento = ordineProduzioneEntity.IdDocumento;
				rigaDettaglioEvasioneOut.IdRiga = 1;
				rigaDettaglioEvasioneOut.NrDettaglio = 1;
				rigaDettaglioEvasioneOut.NrDettaglioMovimentazione = rigaDettaglioEvasioneEntity.NrDettaglioMovimentazione;
				rigaDettaglioEvasioneOut.NrDettaglioEvasione = rigaDettaglioEvasioneEntity.NrDettaglioEvasione;
				rigaDettaglioEvasioneOut.TipoDocumentoCollegato = Entity.TipoDocumento;
				rigaDettaglioEvasioneOut.IdDocumentoCollegato = rigaDettaglioEvasioneEntity.IdDocumento;
				rigaDettaglioEvasioneOut.IdRigaDocumentoCollegato = rigaDettaglioEvasioneEntity.IdRiga;
				rigaDettaglioEvasioneOut.NrDettaglioDocumentoCollegato = rigaDettaglioEvasioneEntity.NrDettaglio;
				rigaDettaglioEvasioneOut.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglioEvasioneEntity.NrDettaglioMovimentazione;
				rigaDettaglioEvasioneOut.NrDettaglioEvasioneDocumentoCollegato = rigaDettaglioEvasioneEntity.NrDettaglioEvasione;
				rigaDettaglioEvasioneOut.QtaDettaglio = rigaDettaglioEvasioneEntity.QtaDettaglioBase;
				rigaDettaglioEvasioneOut.QtaDettaglioBase = rigaDettaglioEvasioneEntity.QtaDettaglioBase;
				rigaDettaglioEvasioneOut.IdDocumentoCollegato = rigaDettaglioEvasioneEntity.IdDocumento;

				righeDettaglioEvasione.Add(rigaDettaglioEvasioneOut);
			}

			return righeDettaglioEvasione;
		}

		/// <summary>
		/// Replaces the error grid with one row per message and adds a single generic error to the
		/// result, so the caller gets a summary message and the details in
		/// result.Data["RigheErrore"].
		/// </summary>
		protected void PopolaGrigliaMessaggiDiErrore(ResultEntity result, MessageList messages)
		{
			MessageList salvataggioResults = new MessageList();

			Entity.RigheErrore.Clear();
			salvataggioResults.Add(new MessageItem("Sono presenti degli errori", -1, MessageType.Error));

			foreach (MessageItem item in messages)
			{
				RigaErrore rigaErrore = Entity.RigheErrore.CreateRow();
				rigaErrore.TipoErrore = item.Type;
				rigaErrore.Messaggio = item.Text;
				Entity.RigheErrore.Add(rigaErrore);
			}

			result.Data.Add("RigheErrore", Entity.RigheErrore);
			result.MessageList.AddRange(salvataggioResults);
		}
	}
}
