/*
 * Loads, checks and saves a sales receipt and can produce a linked warehouse movement from it. The
 * read paths prepare the entity in three ways: as a new record, as an existing record, or as a
 * copy of another entity or template. Each way loads parameters, the exchange, the VAT breakdown
 * and the numbering in a set order. On save, CheckUpdate validates the header and the rows,
 * PrepareUpdate settles return payments and totals, and GenerateLinkedEntity builds the movement
 * or marks it deleted. Update then assigns the number, stores the movement id and copies lot and
 * serial ids into the movement by SQL. The movement entity is held in a field that only
 * GenerateLinkedEntity assigns in this class, so that call must come before Update and
 * UpdateRiferimenti use it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Listini;
using Pellarex.Magazzino;

namespace Pellarex.Magazzino
{
/// <summary>
/// Engine for receipt cards. The protected constructor passes the item string unchanged to
/// DocumentoCommonEngine, and all receipt-specific behaviour comes from the overrides below.
/// </summary>
public class ScontrinoEngine : DocumentoCommonEngine
{
	/// <summary>
	/// Numbering chosen by UpdateRiferimenti during a save. It holds one of three things: a freshly
	/// assigned next number, the entity's own edited numbering, or the numbering currently read
	/// from the data layer.
	/// </summary>
	protected NumerazioneDocumento mNumeroCompleto;
	/// <summary>
	/// Engine for the linked warehouse movement, created in GenerateLinkedEntity only when a
	/// movement has to be generated or removed.
	/// </summary>
	protected MovimentiMagazzinoEngine mMovimentoMagazzinoEngine;
	/// <summary>
	/// Movement entity read by GenerateLinkedEntity. UpdateRiferimenti writes the protocol and
	/// number into it, and Update reads its IdDocumento, so it must not be null when
	/// GeneraMagazzino is true.
	/// </summary>
	protected MovimentiMagazzinoEntity mMovimentoMagazzinoEntity;
	protected List<MovimentiMagazzinoEngine> mListMovimentoMagazzinoEngine;


	protected ScontrinoEngine(
		string item)
		: base(item)
	{
	}

	/// <summary>
	/// Typed view of the base business entity. The cast throws InvalidCastException if the base
	/// holds an entity of another type.
	/// </summary>
	protected ScontrinoEntity Entity
	{
		get { return (ScontrinoEntity) mBusinessEntity; }
	}

	#region Metodi di Ereditarietà

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override AbstractCardEntity Read()
	{
		// New-record path. The base read runs first so that the defaults (true) and the
		// validity-date flag are applied to the freshly created entity.
		base.Read();

		ImpostaDocumentoInNuovo(true);

		ImpostaParametri();

		return mBusinessEntity;
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
	{
		// Existing-record path. onlyBrowsing is forwarded so the edit setup knows whether the
		// record is only being viewed.
		base.Read(pkValue, onlyBrowsing);

		ImpostaDocumentoInModifica(onlyBrowsing);

		ImpostaParametri();

		return mBusinessEntity;
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
	{
		// Copy path. Defaults are not applied (false). The template cleanup then resets the linked
		// ids to -1, so GenerateLinkedEntity treats the copy as having no movement and builds a
		// new one.
		base.ReadFromEntity(entity);

		ImpostaDocumentoInNuovo(false);

		ImpostaDocumentoDaTemplate_Entity();

		return mBusinessEntity;
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override AbstractCardEntity ReadFromTemplate(string templateName)
	{
		// Same sequence as ReadFromEntity, for a named template.
		base.ReadFromTemplate(templateName);

		ImpostaDocumentoInNuovo(false);

		ImpostaDocumentoDaTemplate_Entity();

		return mBusinessEntity;
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override void CheckUpdate(
		MessageList messageList)
	{
		// Only Added, Duplicate and Modified receipts are validated. Deleted or unchanged ones
		// skip every check below, including the closed-warehouse check.
		CardEntityState state = Entity.EntityState;
		if (state == CardEntityState.Added ||
		    state == CardEntityState.Duplicate ||
		    state == CardEntityState.Modified)
		{
			base.CheckUpdate(messageList);

			// The fiscal year is looked up by registration date. A closed warehouse adds a message
			// with code -1 but does not stop the master and row checks that follow.
			Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
			if (esercizio.MagazzinoChiuso == true)
			{
				messageList.Add(new MessageItem("Impossibile registrare lo scontrino in quanto l'esercizio della data di registrazione ha il magazzino chiuso.", -1));
			}

			// checkDuplicatoDoc is passed as true here; the row checks run after the header
			// checks, into the same message list.
			CheckUpdateMaster(messageList, true);

			CheckUpdateSlaves(messageList);
		}
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override void PrepareUpdate()
	{
		base.PrepareUpdate();

		// Return handling and the total recalculation apply only to new or duplicated receipts. A
		// modified receipt keeps the payment it already had.
		CardEntityState state = Entity.EntityState;

		if (state == CardEntityState.Added ||
		    state == CardEntityState.Duplicate)
		{
			// With return rows, payment is forced to cash for the sum of their TotaleNetto. For
			// example, return rows of 10.00 and 5.50 give ImportoTipoPagamento 15.50, and
			// CalcolaTotali then runs on the updated entity.
			if (Entity.RigheDocumento.Where(a => a.Reso).Count() > 0)
			{
				Entity.TipologiaPagamento = TipoPagamento.Contante;
				Entity.ImportoTipoPagamento = Entity.RigheDocumento.Where(a => a.Reso).Sum(a => a.TotaleNetto);
			}

			Entity.CalcolaTotali();
		}
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override void Update(
		DataDB db)
	{
		CardEntityState state = Entity.EntityState;

		// Only new or duplicated receipts get a number, a movement link and positive document
		// links. Any other state falls through to the plain base save.
		if (state == CardEntityState.Added ||
			state == CardEntityState.Duplicate)
		{
			// The number is assigned before base.Update so that the saved receipt, and the
			// movement fields UpdateRiferimenti fills, carry the final number.
			UpdateRiferimenti(db);

			// MagazzinoAggiornato records whether a movement was generated. It is set before the
			// base save because UpdateDataBag writes it, and ImpostaDocumentoInModifica later uses
			// it to reload the movement id.
			Entity.MagazzinoAggiornato = Entity.GeneraMagazzino;

			base.Update(db);

			if (Entity.GeneraMagazzino == true)
			{
				// The movement id is taken from the linked movement entity after the base save. A
				// receipt without a movement gets 0.
				Entity.IdMovimentoMagazzino = mMovimentoMagazzinoEntity.IdDocumento;

				// The SQL reads the receipt's stored detail rows, so it has to run after
				// base.Update.
				UpdateDettagliMovimentoLinked(db);
			}
			else
			{
				Entity.IdMovimentoMagazzino = 0;
			}

			AggiornaRigheDocLink(db, Pellarex.Enum.Segno.Positivo, false, Entity.DataRegistrazione, Entity.IdDocumento);

			return;
		}

		base.Update(db);
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override void DeletePreviousData(
		DataDB db,
		object primaryKeyValue)
	{
		// Reverses the document links with Segno.Negativo, mirroring the Positivo call in Update,
		// before the base removes the previous data.
		AggiornaRigheDocLink(db, Pellarex.Enum.Segno.Negativo, false, Entity.DataRegistrazione, Entity.IdDocumento);

		base.DeletePreviousData(db, primaryKeyValue);
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override void UpdateDataBag(
		DataBag dataBag)
	{
		base.UpdateDataBag(dataBag);

		// Receipt-specific columns added on top of the base bag. The VB-suffixed cash and change
		// amounts are saved as they stand on the entity.
		dataBag.Add("NumeroDocumento", Entity.NumeroDocumento);
		dataBag.Add("MagazzinoAggiornato", Entity.MagazzinoAggiornato);
		dataBag.Add("Stampato", Entity.Stampato);
		dataBag.Add("IdMovimentoMagazzino", Entity.IdMovimentoMagazzino);
		dataBag.Add("ContanteVersatoVB", Entity.ContanteVersatoVB);
		dataBag.Add("RestoVB", Entity.RestoVB);
		dataBag.Add("ContanteVersatoVisualizzatoVB", Entity.ContanteVersatoVisualizzatoVB);
		dataBag.Add("RestoVisualizzatoVB", Entity.RestoVisualizzatoVB);
	}

	/// <summary>
	/// Metodo di Ereditarietà
	/// </summary>
	protected override List<CardEngineBase> GenerateLinkedEntity()
	{
		List<CardEngineBase> engines = new List<CardEngineBase>();

		// The condition reduces to GeneraMagazzino or an existing movement id above 0. For
		// example, GeneraMagazzino false with IdMovimentoMagazzino 42 loads movement 42 so it can
		// be removed, while GeneraMagazzino false with 0 or -1 creates nothing.
		if (Entity.GeneraMagazzino == true ||
		    (Entity.GeneraMagazzino == false && Entity.IdMovimentoMagazzino > 0))
		{
			mMovimentoMagazzinoEngine = CreateEngine<MovimentiMagazzinoEngine>("MovimentiMagazzino");
			mMovimentoMagazzinoEngine.LinkedEngineName = "Movimento di Magazzino collegato al documento corrente";
			// An existing movement (id above 0) is read for regeneration. Otherwise a new empty
			// movement is read, as happens after a template copy sets -1.
			if (Entity.IdMovimentoMagazzino > 0)
			{
				mMovimentoMagazzinoEntity = mMovimentoMagazzinoEngine.ExecuteReadRegenerate<MovimentiMagazzinoEntity>(Entity.IdMovimentoMagazzino);
			}
			else
			{
				mMovimentoMagazzinoEntity = mMovimentoMagazzinoEngine.ExecuteRead<MovimentiMagazzinoEntity>();
			}

			// For a receipt being deleted, the movement is read and returned but left as read.
			// Otherwise a movement that is no longer wanted is marked Deleted, and a wanted one is
			// refilled from the receipt.
			if (Entity.EntityState != CardEntityState.Deleted)
			{
				if (Entity.GeneraMagazzino == false && Entity.IdMovimentoMagazzino > 0)
				{
					mMovimentoMagazzinoEntity.EntityState = CardEntityState.Deleted;
				}
				else
				{
					FillMovimentoMagazzinoEntity(Entity, mMovimentoMagazzinoEntity);
				}
			}

			engines.Add(mMovimentoMagazzinoEngine);
		}

		// Returns null rather than an empty list when there is no linked engine.
		if (engines.Count > 0)
		{
			return engines;
		}

		return null;
	}

	#endregion Metodi di Ereditarietà



	/// <summary>
	/// Esecuzione dei controlli preliminari al salvataggio sul documento corrente (MASTER).
	/// </summary>
	/// <param name="messageList">Lista degli eventuali messaggi</param>
	/// <param name="checkDuplicatoDoc">Flag per i controlli sui duplicati</param>
	protected virtual void CheckUpdateMaster(MessageList messageList, Boolean checkDuplicatoDoc)
	{
		//verifico l'anagrafica prevista dalla causale di magazzino
		if (Entity.CausaleMagazzinoEDI != null &&
		    Entity.CausaleMagazzinoEDI.IsValid &&
		    Entity.IdAnagrafica != 0)
		{
			// Maps only customer, supplier and carrier counterparts. Any other TipoControparte
			// leaves Nessuna, and that type is passed to the lookup as it is.
			TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
			switch (Entity.CausaleMagazzinoEDI.TipoControparte)
			{
				case TipoAnagraficaOperativa.Cliente:
					tipoAnagrafica = TipoAnagraficaOperativa.Cliente;
					break;
				case TipoAnagraficaOperativa.Fornitore:
					tipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
					break;
				case TipoAnagraficaOperativa.Vettore:
					tipoAnagrafica = TipoAnagraficaOperativa.Vettore;
					break;
			}

			// The anagrafica must exist for the type the causale requires. A mismatch adds a
			// warning formatted with the causale code.
			AnagraficaOperativa res = Pellarex.Common.AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, tipoAnagrafica, Entity.IdAnagrafica);
			if (!res.IsValid)
			{
				messageList.Add(new MessageItem("Impossibile salvare lo scontrino, è stata impostata una anagrafica incongruente con la Causale di Magazzino: {0}.", -1, MessageType.Warning, new string[] { Entity.CausaleMagazzino }));
			}
		}

		//verifico se ci sono righe di reso, controlli aggiuntivi per lo scontrino
		if (Entity.RigheDocumento.Count > 0)
		{
			// Any return row makes three receipt fields required. A missing register serial number
			// is an error, while a missing progressivo or date is only a warning.
			if (Entity.RigheDocumento.Where(a => a.Reso).Count() > 0)
			{
				if (string.IsNullOrWhiteSpace(Entity.MatricolaRegistratore))
				{
					messageList.Add(new MessageItem("Impostare la matricola del registratore di cassa del reso.", -1, "MatricolaRegistratore", MessageType.Error));
				}

				if (string.IsNullOrWhiteSpace(Entity.ProgressivoScontrino))
				{
					messageList.Add(new MessageItem("Impostare il progressivo dello scontrino di reso.", -1, "ProgressivoScontrino", MessageType.Warning));
				}
				else
				{
					// The progressivo must fill the mask of four digits, a dash and four digits. A
					// value such as 0012-0345 completes it, while anything that does not supply
					// all eight digits leaves MaskCompleted false and adds a warning.
					MaskedTextProvider maskProvider = new MaskedTextProvider("0000-0000");
					maskProvider.Set(Entity.ProgressivoScontrino);
					if (maskProvider.MaskCompleted == false)
					{
						messageList.Add(new MessageItem("Progressivo dello scontrino di reso non corretto.", -1, "ProgressivoScontrino", MessageType.Warning));
					}
				}

				if (DBHelper.IsNullDate(Entity.DataScontrino))
				{
					messageList.Add(new MessageItem("Impostare la data dello scontrino di reso.", -1, "DataScontrino", MessageType.Warning));
				}
			}
		}
	}

	/// <summary>
	/// Esecuzione dei controlli preliminari al salvataggio sulle righe del documento corrente (SLAVES).
	/// </summary>
	/// <param name="messageList">Lista degli eventuali messaggi</param>
	protected virtual void CheckUpdateSlaves(MessageList messageList)
	{
		// The data layer's calculation date is derived from the document and registration dates
		// before any availability check uses it.
		ArticoloMagazzinoDataLayer articoloMagDL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
		articoloMagDL.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);

		ParametriAziendaMagazzino parAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

		//flag per indicare che quanto sotto è gia stato controllato
		bool isVerificaConferma = false;

		// Availability and currency checks are skipped when warnings are turned off or when this
		// engine runs as a linked engine.
		if (Entity.WarningOff == false && LinkedEngine == false)
		{
			//Verifico Sottoscorta Conferma
			if (parAziendaMagazzino.ControlliMagazzinoConferma == true)
			{
				//Prendo le righe da verificare
				var righeDocumentoVerif = Entity.GetRigheDocumento<RigaDocumentoScontrino>()
				                                .Cast<RigaDocumentoScontrino>()
				                                .Where(righeDocumento => righeDocumento.TipoRiga == TipoRigaDocumento.Articolo &&
				                                                         righeDocumento.TipoDistinta != TipoDistintaBase.Padre &&
				                                                         righeDocumento.TipoDistinta != TipoDistintaBase.Variante &&
				                                                         (righeDocumento.State != EntityState.Unchanged ||
				                                                          (righeDocumento.State == EntityState.Unchanged && Entity.NumerazioneGiaAssegnata == false)));

				articoloMagDL.CheckDisponibile(Entity, righeDocumentoVerif, TipoControlloDisponibilita.DaArticoli, parAziendaMagazzino.ControlloSottoscortaSalvataggio, messageList);

				// Marks that the article availability check has run, which suppresses the separate
				// serial-number check below.
				isVerificaConferma = true;
			}

			// Each row whose price list uses a currency other than the base currency adds its own
			// warning, so several such rows give repeated messages.
			foreach (RigaDocumentoScontrino rigaDoc in Entity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.IdListino != 0))
			{
				if (AlbeTorListini.GetListino(AlbeTor, rigaDoc.IdListino).CodDivisa != Entity.CambioDocumentoEDI.ValutaBase.Divisa)
				{
					messageList.Add(new MessageItem("Nei movimenti di magazzino è possibile utilizzare solo listini in valuta base", -1, "Listino", MessageType.Warning));
				}
			}
		}

		//Verifico matricole se gestite
		if (LinkedEngine == false && isVerificaConferma == false)
		{
			// Runs when the receipt is not linked and the confirmation check did not run, even
			// with WarningOff set. It uses the same row filter as above, but on serial-managed
			// rows instead of article rows.
			var righeDocumentoVerif = Entity.GetRigheDocumento<RigaDocumentoScontrino>()
			                                .Cast<RigaDocumentoScontrino>()
			                                .Where(righeDocumento => righeDocumento.GestitoMatricole == true &&
			                                                         righeDocumento.TipoDistinta != TipoDistintaBase.Padre &&
			                                                         righeDocumento.TipoDistinta != TipoDistintaBase.Variante &&
			                                                         (righeDocumento.State != EntityState.Unchanged ||
			                                                          (righeDocumento.State == EntityState.Unchanged && Entity.NumerazioneGiaAssegnata == false)));

			articoloMagDL.CheckDisponibile(Entity, righeDocumentoVerif, TipoControlloDisponibilita.DaArticoli, parAziendaMagazzino.ControlloSottoscortaSalvataggio, messageList);
		}
	}

	/// <summary>
	/// Metodo richiamato per alimentare la matricola del movimento di magazzino a partire da quella del documento di vendita
	/// </summary>
	/// <param name="documentoSorgenteEntity"></param>
	/// <param name="magazzinoEntity"></param>
	protected virtual void FillMovimentoMagazzinoEntity(
		ScontrinoEntity documentoSorgenteEntity,
		MovimentiMagazzinoEntity magazzinoEntity)
	{
		// The movement header is filled before its rows, and the rows are then totalled into the
		// header by PrepareRigheOperative.
		PrepareTestaMovimentoMagazzino(documentoSorgenteEntity, magazzinoEntity);
		PrepareRigheOperative(documentoSorgenteEntity, magazzinoEntity);
	}

	/// <summary>
	/// Metodo richiamato per alimentare la testata del movimento di magazzino a partire da quella di vendita.
	/// </summary>
	/// <param name="documentoSorgenteEntity">Scontrino</param>
	/// <param name="magazzinoEntity">MovimentoMagazzino</param>
	protected virtual void PrepareTestaMovimentoMagazzino(
		ScontrinoEntity documentoSorgenteEntity,
		MovimentiMagazzinoEntity magazzinoEntity)
	{
		magazzinoEntity.CausaleMagazzino = documentoSorgenteEntity.CausaleMagazzino;
		// The causale is resolved at the receipt's registration date, and the result sets the
		// movement header's causale fields.
		CausaleMagazzinoResult causale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, documentoSorgenteEntity.CausaleMagazzinoEDI.Causale, documentoSorgenteEntity.DataRegistrazione, false);
		magazzinoEntity.SetCausaleMagazzinoTesta(causale, false);

		//verifico se collegato ad una controparte
		magazzinoEntity.IdAnagrafica = documentoSorgenteEntity.IdAnagrafica;
		// Counterpart data and DataDocumento are copied only when the receipt has an anagrafica.
		// Without one, the movement's DataDocumento stays as it was read.
		if (magazzinoEntity.IdAnagrafica != 0)
		{
			ControparteMagazzinoResult controparte = AlbeTorCommon.GetControparteMagazzinoResult(AlbeTor, magazzinoEntity.TipologiaControparte, magazzinoEntity.IdAnagrafica);
			magazzinoEntity.SetControparte(controparte, false);

			magazzinoEntity.DataDocumento = documentoSorgenteEntity.DataRegistrazione;
		}

		// The type and id link the movement back to this receipt. The SQL in
		// UpdateDettagliMovimentoLinked joins on the same IdDoc and TipoDocumento pair.
		magazzinoEntity.TipoDocumentoCollegato = documentoSorgenteEntity.TipoDocumento;
		magazzinoEntity.IdDocumentoCollegato = documentoSorgenteEntity.IdDocumento;

		magazzinoEntity.DataRegistrazione = documentoSorgenteEntity.DataRegistrazione;

		// The movement takes the company's current exchange from GetCambio, not the receipt's own
		// exchange.
		magazzinoEntity.SetCambioDocumento(Pellarex.Common.AlbeTorCommon.GetCambio(AlbeTor));

		//magazzino
		magazzinoEntity.Deposito = documentoSorgenteEntity.Deposito;

		//numerazione
		magazzinoEntity.Bollettario = Entity.CausaleMagazzinoEDI.Bollettario;
		// Receipt numbering is copied only when the causale defines a bollettario. The receipt
		// number itself is copied only when that numbering is manual.
		if (string.IsNullOrWhiteSpace(magazzinoEntity.Bollettario) == false)
		{
			magazzinoEntity.SetNumerazioneDocumento(documentoSorgenteEntity.NumerazioneDocumentoEDI, true, true);
			if (magazzinoEntity.NumerazioneDocumentoEDI.NumerazioneManuale == true)
			{
				magazzinoEntity.NumeroDocumento = documentoSorgenteEntity.NumeroDocumento;
			}
		}

		//origine
		magazzinoEntity.Origine = documentoSorgenteEntity.TipoDocumento;

		// The comment is built from the receipt number as it stands when this runs.
		magazzinoEntity.Commento = "Scontrino N° " + documentoSorgenteEntity.NumeroDocumento;

		magazzinoEntity.GeneraPrimaNota = documentoSorgenteEntity.GeneraPrimaNota;
		magazzinoEntity.GeneraMovimentoCentroDiCosto = documentoSorgenteEntity.GeneraMovimentoCentroDiCosto;
		magazzinoEntity.GeneraMovimentoCommessa = documentoSorgenteEntity.GeneraMovimentoCommessa;
	}

	protected virtual void PrepareRigheOperative(
		ScontrinoEntity documentoSorgenteEntity,
		MovimentiMagazzinoEntity magazzinoEntity)
	{
		CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

		// Only warehouse rows are moved, and bill-of-materials parents and variants are excluded,
		// matching the filters in CheckUpdateSlaves.
		var righeDocumento = documentoSorgenteEntity.GetRigheDocumento<RigaDocumentoScontrino>()
		                                            .Cast<RigaDocumentoScontrino>()
		                                            .Where(a => a.IsRigaDiMagazzino == true &&
		                                                        a.TipoDistinta != TipoDistintaBase.Padre &&
		                                                        a.TipoDistinta != TipoDistintaBase.Variante);

		foreach (RigaDocumentoScontrino riga in righeDocumento)
		{
			// The row is created from the movement's row collection and added to it before it is
			// filled.
			RigaDocumento newRiga = (RigaDocumento) magazzinoEntity.GetRigheDocumento<RigaDocumento>().CreateRow();
			magazzinoEntity.GetRigheDocumento<RigaDocumento>().Add(newRiga);

			newRiga.IdDocumento = magazzinoEntity.IdDocumento;
			newRiga.Articolo = riga.Articolo;
			newRiga.Descrizione = riga.Descrizione;

			newRiga.Causale1 = riga.Causale1;
			newRiga.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
			newRiga.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;

			newRiga.Causale2 = riga.Causale2;
			newRiga.Causale2_FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
			newRiga.Causale2_MovimentoDaDepositoADeposito = riga.Causale2_MovimentoDaDepositoADeposito;

			//lotti
			newRiga.GestitoLotti = riga.GestitoLotti;
			newRiga.LottiAutomatici = riga.LottiAutomatici;
			newRiga.GeneraCodiceLottoPreSalvataggio = riga.GeneraCodiceLottoPreSalvataggio;
			newRiga.LottiCaricoAutomatico = riga.LottiCaricoAutomatico;
			newRiga.LottiScaricoAutomatico = riga.LottiScaricoAutomatico;
			newRiga.ClasseNumerazioneLotti = riga.ClasseNumerazioneLotti;

			//matricole
			newRiga.GestitoMatricole = riga.GestitoMatricole;
			newRiga.MatricoleAutomatiche = riga.MatricoleAutomatiche;
			newRiga.GeneraCodiceMatricolaPreSalvataggio = riga.GeneraCodiceMatricolaPreSalvataggio;
			newRiga.MatricoleCaricoAutomatico = riga.MatricoleCaricoAutomatico;
			newRiga.MatricoleScaricoAutomatico = riga.MatricoleScaricoAutomatico;
			newRiga.MatricolaEsterna = riga.MatricolaEsterna;
			newRiga.MatricolaEsternaObbligatoria = riga.MatricolaEsternaObbligatoria;
			newRiga.ClasseNumerazioneMatricole = riga.ClasseNumerazioneMatricole;

			//locations
			newRiga.Deposito1 = riga.Deposito1;
			newRiga.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
			newRiga.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
			newRiga.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;

			newRiga.Deposito2 = riga.Deposito2;
			newRiga.Deposito2_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
			newRiga.Deposito2_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
			newRiga.Deposito2_UbicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;

			newRiga.Quantita = riga.Quantita;
			newRiga.QuantitaBase = riga.QuantitaBase;
			newRiga.FattoreConversione = riga.FattoreConversione;
			newRiga.UnitaMisura = riga.UnitaMisura;

			newRiga.GestitoVarianti = riga.GestitoVarianti;
			newRiga.NumeroVarianti = riga.NumeroVarianti;

			// For VAT-inclusive prices, valIva is the tax separated from the unit value after
			// converting it to base currency. The non-deductible and at-cost shares are then
			// removed from valIva, so those shares stay inside the movement's unit cost. For
			// example, with a unit value of 122.00, a separated tax of 22.00 and a non-deductible
			// share of 11.00, valIva becomes 11.00 and the unit value becomes 111.00.
			decimal valIva = decimal.Zero;
			// Only VAT-inclusive receipts need the tax removed. Otherwise the unit value is just
			// converted to base currency.
			if (documentoSorgenteEntity.ValoreUnitarioIvato == true)
			{
				valIva = documentoSorgenteEntity.CambioDocumentoEDI.ValutaBase.ScorporaImposta(
					documentoSorgenteEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario),
					documentoSorgenteEntity.CastellettoIvaEDI.LeggiAliquota(riga.Iva));

				AliquotaIva aliquota = Pellarex.Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.Iva);
				if (aliquota.IsValid)
				{
					decimal impostaIndetraibile = decimal.Zero;
					decimal impostaACosto = decimal.Zero;

					if (aliquota.AliquotaIndetraibile != decimal.Zero)
					{
						impostaIndetraibile = documentoSorgenteEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(valIva, aliquota.AliquotaIndetraibile);
					}

					if (aliquota.AliquotaACosto != decimal.Zero)
					{
						impostaACosto = documentoSorgenteEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaImposta(valIva, aliquota.AliquotaACosto);
					}

					valIva = valIva - impostaIndetraibile - impostaACosto;
				}

				// The stored unit value is the base-currency value minus the VAT portion left in
				// valIva.
				newRiga.ValoreUnitario = documentoSorgenteEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario) - valIva;
			}
			else
			{
				newRiga.ValoreUnitario = documentoSorgenteEntity.CambioDocumentoEDI.ControValoreUnitarioVB(riga.ValoreUnitario);
			}

			newRiga.Sconto1 = riga.Sconto1;
			newRiga.Sconto2 = riga.Sconto2;
			newRiga.Sconto3 = riga.Sconto3;
			newRiga.Sconto4 = riga.Sconto4;
			newRiga.ScontoAValore = riga.ScontoAValore;

			//se collegato al documento corrente importo i riferimenti
			newRiga.IdRigaDocumentoCollegato = riga.IdRiga;

			// Price list, purchase list and supplier references are carried over only when prices
			// are not VAT-inclusive.
			if (documentoSorgenteEntity.ValoreUnitarioIvato == false)
			{
				//lettura sconti/listini
				newRiga.IdListino = riga.IdListino;
				newRiga.IdListinoAcquisto = riga.IdListinoAcquisto;
				newRiga.IdAnagraficaFornitore = riga.IdAnagraficaFornitore;
			}

			//Promozioni
			newRiga.IdPromozione = riga.IdPromozione;
			newRiga.QuantitaPagata = riga.QuantitaPagata;
			newRiga.QuantitaTotale = riga.QuantitaTotale;

			//totali
			magazzinoEntity.CalcolaTotaliRiga(newRiga);

			//carico le righe dettaglio movimentazione
			RigaDettaglioMovimentazioneBase newRowDettMov = null;

			// Takes the receipt's details for this row that are either unsaved (IdDocumento 0) or
			// belong to this receipt. ToList fixes the set before new details are added to the
			// movement.
			foreach (RigaDettaglioMovimentazioneBase dettaglioMovimentazione in
				documentoSorgenteEntity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == documentoSorgenteEntity.IdDocumento)
				                                                          && a.IdRiga == riga.IdRiga).ToList())
			{
				newRowDettMov = new RigaDettaglioMovimentazioneBase();

				newRowDettMov.IdDocumento = magazzinoEntity.IdDocumento;
				newRowDettMov.IdRiga = newRiga.IdRiga;
				newRowDettMov.NrDettaglio = dettaglioMovimentazione.NrDettaglio;
				newRowDettMov.NrDettaglioMovimentazione = dettaglioMovimentazione.NrDettaglioMovimentazione;
				newRowDettMov.NrDettaglioMovimentazioneLink = dettaglioMovimentazione.NrDettaglioMovimentazioneLink;
				newRowDettMov.NrRigaDettaglioFiltrato = dettaglioMovimentazione.NrRigaDettaglioFiltrato;
				newRowDettMov.QtaDettaglio = dettaglioMovimentazione.QtaDettaglio;
				newRowDettMov.QtaDettaglioBase = dettaglioMovimentazione.QtaDettaglioBase;

				newRowDettMov.QtaGiacenza = dettaglioMovimentazione.QtaGiacenza;
				newRowDettMov.QtaGiacenzaBase = dettaglioMovimentazione.QtaGiacenzaBase;

				newRowDettMov.FattoreConversione = dettaglioMovimentazione.FattoreConversione;

				//lotti
				newRowDettMov.IdLotto = dettaglioMovimentazione.IdLotto;
				newRowDettMov.Lotto = dettaglioMovimentazione.Lotto;

				//matricole
				newRowDettMov.IdMatricola = dettaglioMovimentazione.IdMatricola;
				newRowDettMov.Matricola = dettaglioMovimentazione.Matricola;
				newRowDettMov.MatricolaEsterna = dettaglioMovimentazione.MatricolaEsterna;

				//locations
				newRowDettMov.Anno = dettaglioMovimentazione.Anno;

				newRowDettMov.IdCoordinataX = dettaglioMovimentazione.IdCoordinataX;
				newRowDettMov.IdCoordinataY = dettaglioMovimentazione.IdCoordinataY;
				newRowDettMov.IdCoordinataZ = dettaglioMovimentazione.IdCoordinataZ;
				newRowDettMov.IdCoordinataW = dettaglioMovimentazione.IdCoordinataW;

				newRowDettMov.CoordinataX = dettaglioMovimentazione.CoordinataX;
				newRowDettMov.CoordinataY = dettaglioMovimentazione.CoordinataY;
				newRowDettMov.CoordinataZ = dettaglioMovimentazione.CoordinataZ;
				newRowDettMov.CoordinataW = dettaglioMovimentazione.CoordinataW;

				//varianti
				newRowDettMov.IdVariante1 = dettaglioMovimentazione.IdVariante1;
				newRowDettMov.IdVariante2 = dettaglioMovimentazione.IdVariante2;
				newRowDettMov.IdVariante3 = dettaglioMovimentazione.IdVariante3;
				newRowDettMov.IdVariante4 = dettaglioMovimentazione.IdVariante4;
				newRowDettMov.IdVariante5 = dettaglioMovimentazione.IdVariante5;

				newRowDettMov.Variante1 = dettaglioMovimentazione.Variante1;
				newRowDettMov.Variante2 = dettaglioMovimentazione.Variante2;
				newRowDettMov.Variante3 = dettaglioMovimentazione.Variante3;
				newRowDettMov.Variante4 = dettaglioMovimentazione.Variante4;
				newRowDettMov.Variante5 = dettaglioMovimentazione.Variante5;

				newRowDettMov.Attributo = dettaglioMovimentazione.Attributo;
				newRowDettMov.Commessa = dettaglioMovimentazione.Commessa;
				newRowDettMov.SottoCommessa = dettaglioMovimentazione.SottoCommessa;

				newRowDettMov.RigaSostituita = dettaglioMovimentazione.RigaSostituita;

				newRowDettMov.FlagQtaDisponibile = dettaglioMovimentazione.FlagQtaDisponibile;

				magazzinoEntity.DettagliMovimentazione.Add(newRowDettMov);
			}

			// Marks every detail in the movement as Added, not only those just created for this
			// row.
			magazzinoEntity.DettagliMovimentazione.ForEach(a => a.State = EntityState.Added);
		}

		// Header totals are recalculated once, after all rows have been added.
		magazzinoEntity.CalcolaTotali();
	}

	protected override IEnumerable<RigheFittizie> GetRigheFittizie()
	{
		// Rows are joined to their movement details with NrDettaglio fixed at 1, so only first
		// details match. Both SelectMany calls act as inner joins, dropping rows with no detail or
		// no fulfilment record. The nested a.a.a.a chain reaches back to the receipt row.
		return Entity.GetRigheDocumento<RigaDocumentoBase>().GroupJoin(Entity.DettagliMovimentazione,
			righeDocumento => new
			{
				righeDocumento.IdDocumento,
				righeDocumento.IdRiga,
				NrDettaglio = 1
			},
			dettaglioMovimentazione => new
			{
				dettaglioMovimentazione.IdDocumento,
				dettaglioMovimentazione.IdRiga,
				dettaglioMovimentazione.NrDettaglio
			},
			(righeDocumento, dettaglioRigheJoin) => new
			{
				righeDocumento,
				dettaglioRigheJoin
			}).SelectMany(a => a.dettaglioRigheJoin,
				(a, dettaglioRighe) => new
				{
					a,
					dettaglioRighe
				}).GroupJoin(Entity.DettaglioEvasione,
					dettaglioMovimentazione => new
					                           {
						                           dettaglioMovimentazione.dettaglioRighe.IdDocumento,
						                           dettaglioMovimentazione.dettaglioRighe.IdRiga,
						                           dettaglioMovimentazione.dettaglioRighe.NrDettaglio,
						                           dettaglioMovimentazione.dettaglioRighe.NrDettaglioMovimentazione
					                           },
					dettaglioEvasione => new
					                     {
						                     dettaglioEvasione.IdDocumento,
						                     dettaglioEvasione.IdRiga,
						                     dettaglioEvasione.NrDettaglio,
						                     dettaglioEvasione.NrDettaglioMovimentazione
					                     },
					(a, dettaglioEvasioneJoin) => new
					{
						a,
						dettaglioEvasioneJoin
					}).SelectMany(a => a.dettaglioEvasioneJoin, (a, dettaglioEvasione) => new
					{
						a,
						dettaglioEvasione
					}).Where(a => a.a.a.a.righeDocumento.RigaImportata &&
					              (a.a.a.a.righeDocumento.GestitoDettagliOrUbicazioni || a.a.a.a.righeDocumento.GestitoVarianti) &&
					              a.a.a.dettaglioRighe.DettaglioSostituzione == 0 &&
					              a.a.a.dettaglioRighe.IsDettaglioFittizio == false)
					.Select(a => new RigheFittizie
					             {
						             IdDocumento = a.a.a.a.righeDocumento.IdDocumento,
						             IdRiga = a.a.a.a.righeDocumento.IdRiga,
						             NrDettaglio = a.a.a.dettaglioRighe.NrDettaglio,
						             GestitoMatricole = a.a.a.a.righeDocumento.GestitoMatricole,
						             NrDettaglioMovimentazione = a.a.a.dettaglioRighe.NrDettaglioMovimentazione,
						             IdDocumentoCollegato =
							             a.dettaglioEvasione.IdDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.IdDocumentoCollegato : a.dettaglioEvasione.IdDocumentoCollegato,
						             IdRigaDocumentoCollegato =
							             a.dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.IdRigaDocumentoCollegata : a.dettaglioEvasione.IdRigaDocumentoCollegato,
						             TipoDocumentoCollegato =
							             a.dettaglioEvasione.TipoDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.TipoDocumentoCollegato : a.dettaglioEvasione.TipoDocumentoCollegato,
						             State = a.a.a.a.righeDocumento.State
					             });
	}

	protected override IEnumerable<int> GetRigheDaInserire(RigheFittizie riga)
	{
		// Detail numbers to insert for one fictitious row: details flagged
		// DettaglioFittizioDaImportazione that have a matching fulfilment record and are not
		// substitutions. The where clause fixes NrDettaglioMovimentazione to the row's own value,
		// so the distinct result has at most one element.
		return (from dettaglioMovimentazione in Entity.DettagliMovimentazione
					join dettaglioEvasione in Entity.DettaglioEvasione
						on new
						   {
							   dettaglioMovimentazione.IdDocumento,
							   dettaglioMovimentazione.IdRiga,
							   dettaglioMovimentazione.NrDettaglio,
							   dettaglioMovimentazione.NrDettaglioMovimentazione
						   } equals new
								    {
									    dettaglioEvasione.IdDocumento,
									    dettaglioEvasione.IdRiga,
									    dettaglioEvasione.NrDettaglio,
									    dettaglioEvasione.NrDettaglioMovimentazione
								    }
					where dettaglioMovimentazione.IdDocumento == riga.IdDocumento &&
					      dettaglioMovimentazione.IdRiga == riga.IdRiga &&
					      dettaglioMovimentazione.DettaglioSostituzione == 0 &&
					      dettaglioMovimentazione.DettaglioFittizioDaImportazione == true &&
					      dettaglioMovimentazione.NrDettaglio == riga.NrDettaglio &&
					      dettaglioMovimentazione.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione
					select dettaglioMovimentazione.NrDettaglioMovimentazione)
			.Distinct().GroupBy(p => p).Select(g => g.First());
	}

	protected override void ImpostaDocumentoDaTemplate_Entity()
	{
		base.ImpostaDocumentoDaTemplate_Entity();

		// -1 marks the movement and accounting links as absent. GenerateLinkedEntity treats ids at
		// or below 0 as having no movement.
		Entity.IdMovimentoMagazzino = -1;
		Entity.IdPrimaNota = -1;
		Entity.IdPrimaNotaIva = -1;

		// The copied payment amounts are cleared so the new receipt starts with no amounts paid.
		Entity.ImportoTipoPagamento = decimal.Zero;
		Entity.ImportoTipoPagamento2 = decimal.Zero;
	}

	/// <summary>
	/// Prepara un nuovo record
	/// </summary>
	/// <param name="applicaDefault">Indica se applicare o meno i default</param>
	protected override void ImpostaDocumentoInNuovo(Boolean applicaDefault)
	{
		base.ImpostaDocumentoInNuovo(applicaDefault);

		// The registration date is set first because LeggiParametri resolves the causale at this
		// date and picks the numbering class by its year.
		Entity.DataRegistrazione = UserContext.Current.DataApplicazione;

		Entity.TipologiaPagamento = TipoPagamento.Contante;
		Entity.TipologiaPagamento2 = TipoPagamento.Nessuno;

		LeggiParametri(applicaDefault);

		// The VAT breakdown is created after LeggiParametri, since it uses the exchange that
		// LeggiParametri set on the entity.
		Entity.SetCastellettoIva(CreaCastellettoIva());
		Entity.CalcolaTotali();

		ParametriAziendaVendite parDM = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
		Entity.Impostazioni.NumeroSconti = parDM.NumeroScontiVendita;
		Entity.Impostazioni.CaricaDettagliAutomatici = true;
		Entity.Impostazioni.ScaricaDettagliAutomatici = true;

		NumerazioneDocumento numerazione = GetNumerazioneDocumento();
		// true applies the numbering to the new receipt.
		Entity.SetNumerazioneDocumento(numerazione, true);

		// The operator is defaulted from the current user's point-of-sale staff record, only when
		// defaults apply and the record is valid and not disabled.
		if (applicaDefault == true)
		{
			PersonalePuntoVendita pers = AlbeTorAnagrafica.GetPersonalePuntoVendita(AlbeTor,UserContext.Current.User,string.Empty);
			if (pers.IsValid && !pers.Disattivo)
			{
				Entity.Operatore = pers.Operatore;
			}


		}
	}

	protected override void ImpostaDocumentoInModifica(Boolean onlyBrowsing)
	{
		base.ImpostaDocumentoInModifica(onlyBrowsing);

		// false keeps the stored numbering class and VAT-inclusive flag instead of the parameter
		// defaults.
		LeggiParametri(false);

		// A second payment with no amount is reset to Nessuno.
		if (Entity.ImportoTipoPagamento2 == decimal.Zero)
		{
			Entity.TipologiaPagamento2 = TipoPagamento.Nessuno;
		}

		Entity.SetCastellettoIva(CreaCastellettoIva());
		Entity.CalcolaTotali();

		#region ricerca informazioni mancanti sulle testate

		//controparte
		if (Entity.IdAnagrafica != 0)
		{
			// The counterpart is re-applied only when the lookup finds a valid record.
			ControparteMagazzinoResult controparte = AlbeTorCommon.GetControparteMagazzinoResult(AlbeTor, Entity.TipologiaControparte, Entity.IdAnagrafica);
			if (controparte.IsValid)
			{
				Entity.SetControparte(controparte, false);
			}
		}

		//causale
		CausaliMagazzino causale = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
		Entity.SetCausaleMagazzinoTesta(causale, false);

		//numerazione
		ParametriAziendaVendite parAziendaVendite = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
		Entity.Impostazioni.NumeroSconti = parAziendaVendite.NumeroScontiVendita;

		// Numbering is reapplied with false only when the data layer returns one. A null result
		// leaves the loaded numbering as it is.
		NumerazioneDocumento numerazione = GetNumerazioneDocumento();
		if (numerazione != null)
		{
			Entity.SetNumerazioneDocumento(numerazione, false);
		}

		// The movement id is reloaded for receipts that generated one, so GenerateLinkedEntity can
		// find and regenerate or remove that movement.
		if (Entity.MagazzinoAggiornato == true)
		{
			MagazzinoDataLayer magazzinoDL = CreateDataLayer<MagazzinoDataLayer>("MagazzinoDataLayer");
			Entity.IdMovimentoMagazzino = magazzinoDL.GetIdMovMag(Entity.TipoDocumento, Entity.IdDocumento);
		}

		Entity.Impostazioni.CaricaDettagliAutomatici = true;
		Entity.Impostazioni.ScaricaDettagliAutomatici = true;

		#endregion ricerca informazioni mancanti sulle testate

	}

	private void ImpostaParametri()
	{
		// Copies the company's validity-date setting. This runs on the new and existing read paths
		// but not on the copy paths.
		ParametriAziendaMagazzino parMag = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

		Entity.AbilitaGestioneDateValidita = parMag.AbilitaGestioneDateValidita;
	}

	private void UpdateRiferimenti(
		DataDB db)
	{
		// Three cases: a receipt still to be numbered gets the next number within the save's db;
		// an edited number keeps the entity's numbering; otherwise the current numbering is read.
		if (Entity.NumerazioneDaAssegnare == true)
		{
			mNumeroCompleto = SetProssimoNumero(db);
			Entity.SetNumerazioneDocumento(mNumeroCompleto, true);
		}
		else if (Entity.NumeroDocumentoModificato == true)
		{
			mNumeroCompleto = Entity.NumerazioneDocumentoEDI;
		}
		else
		{
			mNumeroCompleto = GetNumerazioneDocumento();
		}


		// Protocol and number go into the movement only when it is generated and the receipt has
		// an anagrafica. This uses the field set by GenerateLinkedEntity.
		if (Entity.GeneraMagazzino == true && Entity.IdAnagrafica != 0)
		{
			mMovimentoMagazzinoEntity.Protocollo = Entity.NumerazioneDocumentoEDI.UltimoNumero;
			mMovimentoMagazzinoEntity.NumeroDocumento = Entity.NumeroDocumento;
		}
	}

	/// <summary>
	///  Aggiorna i dettagli movimenti associati all'eventuale movimento di magazzino collegato a documento.
	/// </summary>
	/// <param name="db"></param>
	private void UpdateDettagliMovimentoLinked(
		DataDB db)
	{
		StringBuilder sb = new StringBuilder();
		DataParameters param = new DataParameters();

		string objTeste;
		string objRighe;
		string objDettagliRighe;
		string objDettagliMovimentazione;

		objTeste = "MAGScontriniTeste";
		objRighe = "MAGScontriniRighe";
		objDettagliRighe = "MAGScontriniDettaglioRighe";
		objDettagliMovimentazione = "MAGScontriniDettaglioMovimentazione";

		if (string.IsNullOrWhiteSpace(objTeste) == false)
		{
			param.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));

			sb.Clear();
			// Copies IdMatricola and IdLotto from the receipt's movement details to the warehouse
			// movement's details. The header is matched by IdDoc and TipoDocumento, rows by
			// RigaLinkDoc, then by detail and movement-detail numbers, for this receipt's id only.
			sb.Append("UPDATE MDM ");
			sb.Append("SET MDM.IdMatricola = DDM.IdMatricola, ");
			sb.Append("MDM.IdLotto = DDM.IdLotto ");
			sb.AppendFormat("From {0} DT ", objTeste);
			sb.AppendFormat("INNER JOIN {0} DR ON DT.IdDoc = DR.IdDoc ", objRighe);
			sb.AppendFormat("INNER JOIN {0} DDR ON DR.IdDoc = DDR.IdDoc AND DR.IdRiga = DDR.IdRiga ", objDettagliRighe);
			sb.AppendFormat("INNER JOIN {0} DDM ON DDR.IdDoc = DDM.IdDoc AND DDR.IdRiga = DDM.IdRiga AND DDR.NrDettaglio = DDM.NrDettaglio ", objDettagliMovimentazione);
			sb.Append("INNER JOIN MAGMovTeste MT ON DT.IdDoc = MT.IdDoc AND DT.TipoDocumento = MT.TipoDocumento ");
			sb.Append("INNER JOIN MAGMovRighe MR ON MT.IdMovMag = MR.IdMovMag AND DR.IdRiga = MR.RigaLinkDoc ");
			sb.Append("INNER JOIN MAGMovDettaglioRighe MDR ON MR.IdMovMag = MDR.IdMovMag AND MR.IdRiga = MDR.IdRiga AND DDR.NrDettaglio = MDR.NrDettaglio ");
			sb.Append("INNER JOIN MAGMovDettaglioMovimentazione MDM ON MDR.IdMovMag = MDM.IdDoc AND MDR.IdRiga = MDM.IdRiga AND MDR.NrDettaglio = MDM.NrDettaglio AND DDM.NrDettaglioMov = MDM.NrDettaglioMov ");
			sb.Append("WHERE DT.IdDoc = @IdDocumento ");

			db.ExecuteCommand(sb.ToString(), param);
		}
	}

	private CastellettoIva CreaCastellettoIva()
	{
		// Builds an active-cycle VAT breakdown from the entity's current exchange and the company
		// VAT rate table.
		return new CastellettoIva(TipoFamigliaDocumento.CicloAttivo, Entity.CambioDocumentoEDI, Pellarex.Common.AlbeTorCommon.GetAliquotaIvaArray(AlbeTor));
	}

	private NumerazioneDocumento SetProssimoNumero(DataDB db)
	{
		NumerazioneDocumentoDataLayer ndDl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
		// Obtains the next number through the save's db, unlike GetNumerazioneDocumento, which
		// takes no db.
		return ndDl.SetProssimoNumero(db, Entity, Entity.TipoRegistro);
	}

	private NumerazioneDocumento GetNumerazioneDocumento()
	{
		NumerazioneDocumentoDataLayer ndDl = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
		return ndDl.GetNumerazioneDocumento(Entity, Entity.TipoRegistro);
	}

	/// <summary>
	/// Metodo per settare i parametri per le impostazioni
	/// </summary>
	private void LeggiParametri(Boolean applicaDefault)
	{
		ParametriAziendaMagazzino parMagaz = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
		Entity.Impostazioni.SetParametriMagazzino(parMagaz);
		Entity.Impostazioni.SetParametriDisponibileDettagli(parMagaz);

		Entity.SetCambioDocumento(Pellarex.Common.AlbeTorCommon.GetCambio(AlbeTor));
		Entity.TipoControlloDisponibilita = TipoControlloDisponibilita.DaArticoli;

		ParametriAzienda parAz = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor);
		Entity.Impostazioni.SetParametriScontoAValore(parAz);

		ParametriScontrini parScontrini = Pellarex.Common.AlbeTorCommon.GetParametriScontrini(AlbeTor);
		// Uses the cash-register settings row for the current workstation. FirstOrDefault passes
		// null when none matches.
		Entity.Impostazioni.SetImpostazioniCassa(parScontrini.RigheCassa.Where(a => a.Workstation == UserContext.Current.Client).FirstOrDefault());
		Entity.SetParametriScontrino(parScontrini, applicaDefault);

		CausaleMagazzinoResult causale = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, Entity.CausaleMagazzino, Entity.DataRegistrazione, false);
		Entity.SetCausaleMagazzinoTesta(causale, false);

		// The numbering class and VAT-inclusive pricing are taken from parameters only when
		// defaults are applied.
		if (applicaDefault == true)
		{
			Entity.ClasseScontrino = LeggiClasseNumerazione();
			Entity.ValoreUnitarioIvato = parScontrini.ListinoIvato;
		}
	}

	private string LeggiClasseNumerazione()
	{
		// Opens its own DB rather than using a save's db. It returns CodClasse from the first row
		// for the registration year, or an empty string when there is none; without ORDER BY,
		// which of several rows comes first is not defined.
		DataDB db = DataDBFactory.DBCreate();
		StringBuilder query = new StringBuilder();

		DataParameter param = new DataParameter("@Anno", DataType.Int, Entity.DataRegistrazione.Year);

		query.Append("SELECT CodClasse FROM MAGScontriniNumerazioni WHERE Anno = @Anno ");

		DataTable dt = new DataTable();
		db.ExecuteRead(dt, query.ToString(), param);

		if (dt.Rows.Count > 0)
		{
			return DataTableHelper.GetField<string>(dt.Rows[0], "CodClasse");
		}

		return string.Empty;
	}
}
}
