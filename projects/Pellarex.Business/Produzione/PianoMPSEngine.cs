using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Produzione
{
	/// <summary>
	/// This engine handles production schedule plan documents. Numbering, the issued flag and the
	/// link quantities are all kept in step through the read, copy and save paths below.
	/// </summary>
	public class PianoMPSEngine : DocumentoCommonEngine
	{
		protected PianoMPSEntity Entity { get { return (PianoMPSEntity)mBusinessEntity; } }

		protected PianoMPSEngine(string item)
			: base(item)
		{
		}

		protected override AbstractCardEntity Read()
		{
			base.Read();
			// A blank document applies the company defaults, including ClasseMPS and a number
			// preview.
			this.ImpostaDocumentoInNuovo(true);

			//***** ANALITICA *****
			this.ImpostaDefaultAnalitica();

			// Gestione di parametri, non associati direttamente alla entity ma comunque necessari alla gestione
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.GenerazioneArticoliSeparatore1 = parametriMagazzino.GenerazioneArticoliSeparatore1;

			return mBusinessEntity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			this.ImpostaDocumentoInModifica(onlyBrowsing);

			// Gestione di parametri, non associati direttamente alla entity ma comunque necessari alla gestione
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.GenerazioneArticoliSeparatore1 = parametriMagazzino.GenerazioneArticoliSeparatore1;

			return this.Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			DateTime dataApplicazione = UserContext.Current.DataApplicazione;

			this.Entity.DataRegistrazione = dataApplicazione;

			this.ImpostaDocumentoInModifica(false);

			// This must run after ImpostaDocumentoInModifica. That call sets Emesso to true, and
			// this one resets it to false, so a copy is always saved as not issued.
			this.ImpostaDocumentoDaTemplate_Entity();

			if (!string.IsNullOrWhiteSpace(this.Entity.ClasseMPS) && this.Entity.EntityState == CardEntityState.Added)
			{
				this.Entity.NumeroDocumento = this.GetNumeroDocumento(false);
			}

			// Gestione di parametri, non associati direttamente alla entity ma comunque necessari alla gestione
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.GenerazioneArticoliSeparatore1 = parametriMagazzino.GenerazioneArticoliSeparatore1;

			return this.Entity;
		}

		// Metodo chiamato nel caso di "bottone Nuovo"
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			mBusinessEntity = base.ReadFromTemplate(templateName);

			DateTime dataApplicazione = UserContext.Current.DataApplicazione;

			this.Entity.DataRegistrazione = dataApplicazione;

			this.ImpostaDocumentoInModifica(false);

			this.ImpostaDocumentoDaTemplate_Entity();

			// Gestione di parametri, non associati direttamente alla entity ma comunque necessari alla gestione
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.GenerazioneArticoliSeparatore1 = parametriMagazzino.GenerazioneArticoliSeparatore1;
			
			return mBusinessEntity;
		}

		// Il documento in input non sara' quasi mai in database. E' una copia piu' o meno estesa di tale documento. Di questo se ne occupa il servizio di Generazione del documento di proposta.
		protected override void ImpostaDocumentoDaTemplate_Entity()
		{
			base.ImpostaDocumentoDaTemplate_Entity();

			// Se la classe MPS e` impostata significa che in questo momento il documento sara' frutto della trasformazione di una proposta,
			// quindi dovra' tentare di caricare la numerazione del documento di produzione.
			if (!string.IsNullOrWhiteSpace(this.Entity.ClasseMPS))
			{
				NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, this.Entity.TipoDocumento, this.Entity.DataRegistrazione, this.Entity.TipoFamiglia, this.Entity.TipoRegistro, this.Entity.CodiceNumerazione);
				// When no numbering record exists or it is not valid, ClasseMPS is emptied.
				// ReadFromEntity checks ClasseMPS only after this method runs, so the copy then
				// gets no document number.
				if (numerazione == null || !numerazione.IsValid)
				{
					// Se il record di numerazione non esiste oppure e` in stato "Non Valido" significa che non vi deve essere alcun tipo di numerazione sul documento di produzione
					this.Entity.ClasseMPS = string.Empty;
				}
			}
			// FINE   Se la classe MPS e` impostata significa che in questo momento il documento sara' frutto della trasformazione di una proposta, quindi dovra' tentare di caricare la numerazione del documento di produzione.

			// Non mi interessa se il documento e`stato emesso o meno
			this.Entity.Emesso = false;
			// FINE Non mi interessa se il documento e`stato emesso o meno

			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.QuantitaEvasa != 0).ToList().ForEach(a => { a.QuantitaEvasa = 0; });
			// A copied plan starts with no fulfilment history: the line above zeroes
			// QuantitaEvasa, and this block clears the closing-of-origin lock in both current and
			// Old form, plus every Old article, quantity, base quantity, conversion factor and
			// unit. Only lines holding a non-default value are touched.
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.BloccataDaChiusuraProduzioneOrigine).ToList().ForEach(a => { a.BloccataDaChiusuraProduzioneOrigine = false; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.OldBloccataDaChiusuraProduzioneOrigine).ToList().ForEach(a => { a.OldBloccataDaChiusuraProduzioneOrigine = false; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => !string.IsNullOrWhiteSpace(a.OldArticolo)).ToList().ForEach(a => { a.OldArticolo = string.Empty; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.OldQuantita != 0).ToList().ForEach(a => { a.OldQuantita = 0; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.OldQuantitaBase != 0).ToList().ForEach(a => { a.OldQuantitaBase = 0; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => a.OldFattoreConversione != 0).ToList().ForEach(a => { a.OldFattoreConversione = 0; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => !string.IsNullOrWhiteSpace(a.OldUnitaMisura)).ToList().ForEach(a => { a.OldUnitaMisura = string.Empty; });
			this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().Where(a => !string.IsNullOrWhiteSpace(a.OldUnitaMisuraBase)).ToList().ForEach(a => { a.OldUnitaMisuraBase = string.Empty; });
		}

		protected override AbstractCardEntity ReadRegenerate(object pkValue)
		{
			// A regenerated document is always read as editable, never in browse-only mode.
			mBusinessEntity = (PianoMPSEntity)Read(pkValue, false);
			return this.Entity;
		}

		// Rimozione dei dati precedenti nel caso di modifica
		protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
		{
			// Controllo dei link e reset sulla base dei delta prima di cancellare le righe
			this.AggiornaRigheDocLink(db, Segno.Negativo, false, this.Entity.DataRegistrazione, this.Entity.IdDocumento);
			// FINE Controllo dei link e reset sulla base dei delta prima di cancellare le righe
			base.DeletePreviousData(db, primaryKeyValue);
		}
		// FINE Rimozione dei dati precedenti nel caso di modifica

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Each line whose Provenienza is Nessuna adds its own error, showing the line number.
			// With no such line, no message is added.
			List<RigaDocumentoPianoMPS> righe = this.Entity.GetRigheDocumento<RigaDocumentoPianoMPS>().ToList().Where(a => a.Provenienza == TipoProvenienza.Nessuno).ToList();
			if (righe.Count() > 0)
				righe.ForEach(a => messageList.Add(new MessageItem("Riga: {0} - Non è stata impostata la Provenienza", -1, MessageType.Error, new string[] { a.NumeroRiga.ToString() })));
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
		}

		// Update e inserimento delle nuove righe
		protected override void Update(DataDB db)
		{
			// Numerazione del documento
			this.UpdateNumerazione(db);

			// This runs after UpdateNumerazione, so the numbering choice sees Emesso as it was
			// loaded. Emesso is only ever raised here, never lowered.
			if (this.Entity.OpzioniDocumento.NumeraDocumento)
				this.Entity.Emesso = this.Entity.OpzioniDocumento.NumeraDocumento;

			base.Update(db);

			// This is the counterpart of the negative pass in DeletePreviousData. Link quantities
			// are removed before the old rows are deleted and added back once the new rows are
			// written.
			this.AggiornaRigheDocLink(db, Segno.Positivo, false, this.Entity.DataRegistrazione, this.Entity.IdDocumento);
		}

		/// <summary>
		/// The outcome depends on NumeraDocumento, Emesso and the entity state. A new document with
		/// NumeraDocumento takes the next number. Without NumeraDocumento, a document not issued
		/// loses its number and an issued one keeps it. With NumeraDocumento, an existing document
		/// takes a new number only if it is not issued yet.
		/// </summary>
		private void UpdateNumerazione(DataDB db)
		{
			// Se il documento e` nuovo ed e` previsto che venga assegnata una numerazione auto, assegno NumeroDocumento, NumerazioneDaNumeratore e SetProgressivo
			if (this.Entity.EntityState == CardEntityState.Added && this.Entity.OpzioniDocumento.NumeraDocumento)
			{
				NumerazioneDocumento numerazione = this.SetProssimoNumero(db);
				this.Entity.NumeroDocumento = numerazione.NumeroCompleto;
			}
			// Fine   Se il documento e` nuovo ed e` previsto che venga assegnata una numerazione auto, assegno NumeroDocumento, NumerazioneDaNumeratore e SetProgressivo
			// Se il documento non e` previsto ne manuale ne automatico e non e` nemmeno
			else if (!this.Entity.OpzioniDocumento.NumeraDocumento && !this.Entity.Emesso)
			{
				this.Entity.NumeroDocumento = string.Empty;
			}
			// Fine   Se il documento non e` previsto ne manuale ne automatico e non e` nemmeno
			// Se il documento non è ancora numerato e deve ancora essere emesso, assereggo il primo num disponibile
			else if (!this.Entity.Emesso)
			{
				NumerazioneDocumento numerazione = this.SetProssimoNumero(db);
				this.Entity.NumeroDocumento = numerazione.NumeroCompleto;
			}
			// FINE   Se il documento non è ancora numerato e deve ancora essere emesso, assereggo il primo num disponibile
		}

		// L'update del datbag va fatto dopo l'update, perche` se il preUpdate crea dati successivi a quelli del'entity, questi vanno aggioranti nel databag
		protected override void UpdateDataBag(DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);

			dataBag.Add("NumeroDocumento", this.Entity.NumeroDocumento);
			dataBag.Add("Emesso", this.Entity.Emesso);
		}
		// Update e inserimento delle nuove righe

		protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
		{
			base.ImpostaDocumentoInNuovo(applicaDefault);

			ParametriAziendaProduzione parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor);
			// ClasseMPS is taken from the production parameters only when defaults are applied.
			// Otherwise the value already on the entity is kept.
			if (applicaDefault)
			{
				this.Entity.ClasseMPS = parametriProduzione.ClasseMPS;
			}

			this.ImpostaParametri(parametriProduzione);

			// Imposto gestione di parametri del documento
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.Impostazioni.SetParametriMagazzino(parametriMagazzino);
			// FINE   Imposto gestione di parametri del documento

			DateTime dataApplicazione = UserContext.Current.DataApplicazione;
			this.Entity.DataRegistrazione = dataApplicazione;

			// A number preview is only fetched for new documents that have a class. The preview
			// does not reserve a number; the final one is assigned in UpdateNumerazione.
			if (!string.IsNullOrWhiteSpace(this.Entity.ClasseMPS) && this.Entity.EntityState == CardEntityState.Added)
			{
				this.Entity.NumeroDocumento = this.GetNumeroDocumento(false);
			}
		}

		protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
		{
			base.ImpostaDocumentoInModifica(onlyBrowsing);

			ParametriAziendaProduzione parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(this.AlbeTor);
			this.ImpostaParametri(parametriProduzione);

			// Imposto gestione di parametri del documento
			ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
			this.Entity.Impostazioni.SetParametriMagazzino(parametriMagazzino);
			// FINE   Imposto gestione di parametri del documento

			// Cerco di individuare il completamento del documento per capire se lo puo' modificare
			this.Entity.Emesso = true;
			// FINE Cerco di individuare il completamento del documento per capire se lo puo' modificare

			// Se il campo della classe non e' spuntato vuol dire che il documento e' ancora in proposta
			if (!string.IsNullOrWhiteSpace(this.Entity.ClasseMPS))
			{
				// Passing true keeps the protocol already stored on the document instead of
				// assigning a new one.
				this.Entity.NumeroDocumento = this.GetNumeroDocumento(true);
			}
		}

		protected override IEnumerable<RigheFittizie> GetRigheFittizie()
		{
			// Only movement detail number 1 of each line joins here. Both joins are inner joins,
			// so a line with no such detail or no matching evasion detail gives no result. Linked
			// document, line and type come from the evasion detail, and fall back to the movement
			// detail when those are zero or Nessuno.
			var righeFittizie =
				from righeDocumento in this.Entity.GetRigheDocumento<RigaDocumentoBase>()
				join dettagliMovimentazione in this.Entity.DettagliMovimentazione on
					new { IdDocumento = righeDocumento.IdDocumento, IdRiga = righeDocumento.IdRiga, NR = 1 } equals
					new { IdDocumento = dettagliMovimentazione.IdDocumento, IdRiga = dettagliMovimentazione.IdRiga, NR = dettagliMovimentazione.NrDettaglioMovimentazione }
					into dettaglioRigheJoin
				from dettagliRighe in dettaglioRigheJoin
				join dettaglioEvasione in this.Entity.DettaglioEvasione on
					new { IdDocumento = dettagliRighe.IdDocumento, IdRiga = dettagliRighe.IdRiga, NrDettaglio = dettagliRighe.NrDettaglio, NrDettaglioMovimentazione = dettagliRighe.NrDettaglioMovimentazione } equals
					new { IdDocumento = dettaglioEvasione.IdDocumento, IdRiga = dettaglioEvasione.IdRiga, NrDettaglio = dettaglioEvasione.NrDettaglio, NrDettaglioMovimentazione = dettaglioEvasione.NrDettaglioMovimentazione }
					into dettaglioEvasioneJoin
				from dettaglioEvasione in dettaglioEvasioneJoin
				where righeDocumento.RigaImportata && (righeDocumento.GestitoDettagliOrUbicazioni || righeDocumento.GestitoVarianti) &&
					dettagliRighe.DettaglioSostituzione == 0 && !dettagliRighe.IsDettaglioFittizio
				select new RigheFittizie
				{
					IdDocumento = righeDocumento.IdDocumento,
					IdRiga = righeDocumento.IdRiga,
					NrDettaglio = dettagliRighe.NrDettaglio,
					GestitoMatricole = righeDocumento.GestitoMatricole,
					NrDettaglioMovimentazione = dettagliRighe.NrDettaglioMovimentazione,
					IdDocumentoCollegato = dettaglioEvasione.IdDocumentoCollegato == 0 ? dettagliRighe.IdDocumentoCollegato : dettaglioEvasione.IdDocumentoCollegato,
					IdRigaDocumentoCollegato = dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? dettagliRighe.IdRigaDocumentoCollegata : dettaglioEvasione.IdRigaDocumentoCollegato,
					TipoDocumentoCollegato = dettaglioEvasione.TipoDocumentoCollegato == TipologiaDocumento.Nessuno ? dettagliRighe.TipoDocumentoCollegato : dettaglioEvasione.TipoDocumentoCollegato,
					State = righeDocumento.State
				};

			return righeFittizie;
		}

		protected override IEnumerable<int> GetRigheDaInserire(RigheFittizie riga)
		{
			// Grouping by the detail number and taking the first item removes duplicates. Because
			// the filter also fixes NrDettaglioMovimentazione to the row's value, at most one
			// number comes back. Nothing comes back when no evasion detail matches.
			var righeDaInserire =
				from dettaglioMovimentazione in this.Entity.DettagliMovimentazione
				join dettaglioEvasione in this.Entity.DettaglioEvasione on
					new { IdDocumento = dettaglioMovimentazione.IdDocumento, IdRiga = dettaglioMovimentazione.IdRiga, NrDettaglio = dettaglioMovimentazione.NrDettaglio, NrDettaglioMovimentazione = dettaglioMovimentazione.NrDettaglioMovimentazione } equals
					new { IdDocumento = dettaglioEvasione.IdDocumento, IdRiga = dettaglioEvasione.IdRiga, NrDettaglio = dettaglioEvasione.NrDettaglio, NrDettaglioMovimentazione = dettaglioEvasione.NrDettaglioMovimentazione }
					into dettaglioEvasioneJoin
				from dettaglioEvasione in dettaglioEvasioneJoin
				where
					dettaglioMovimentazione.IdDocumento == riga.IdDocumento && dettaglioMovimentazione.IdRiga == riga.IdRiga &&
					dettaglioMovimentazione.DettaglioSostituzione == 0 && dettaglioMovimentazione.DettaglioFittizioDaImportazione &&
					dettaglioMovimentazione.NrDettaglio == riga.NrDettaglio && dettaglioMovimentazione.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione
				select dettaglioMovimentazione.NrDettaglioMovimentazione into dettagliRighe
				group dettagliRighe by dettagliRighe into g
				select g.First();

			return righeDaInserire;
		}

		private void ImpostaDefaultAnalitica()
		{
			// Analytic defaults are applied only when the accounting module is licensed and the
			// analytic parameters are valid. Otherwise the fields keep their values.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
			{
				ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);
				if (parametriAnalitica.IsValid)
				{
					Entity.CausaleAnalitica = parametriAnalitica.CodCausaleComDefault;
					Entity.Commessa = parametriAnalitica.CodCommessaDefault;
					Entity.SottoCommessa = parametriAnalitica.CodSottoCommessaDefault;
				}
			}
		}

		private void ImpostaParametri(ParametriAziendaProduzione parametriProduzione)
		{
			Entity.AbilitaGestioneDateValidita = parametriProduzione.AbilitaGestioneDateValidita;
			Entity.Impostazioni.SetParametriProduzione(parametriProduzione);

			// The causale flags are loaded only when a causale is set. With an empty causale they
			// keep their previous values.
			if (!string.IsNullOrWhiteSpace(this.Entity.Impostazioni.Causale))
			{
				CausaliMagazzino causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, this.Entity.Impostazioni.Causale);
				this.Entity.Impostazioni.Causale_FlagQtaDisponibile = causaliMagazzino.FlagQtaDisponibile;
				this.Entity.Impostazioni.Causale_MovimentoDaDepositoADeposito = causaliMagazzino.MovimentoDaDepositoADeposito;
				this.Entity.Impostazioni.Causale_MovimentoAValore = causaliMagazzino.MovimentoAValore;
			}

			ParametriAziendaDistintaBase parametriDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
			this.Entity.GestioneRevisioni = parametriDistintaBase.GestioneRevisioni;
		}

		/// <summary>
		/// This also writes the numbering into the entity through SetNumerazioneDocumento, so
		/// calling it changes more than the return value.
		/// </summary>
		protected string GetNumeroDocumento(bool mantieniProtocollo)
		{
			NumerazioneDocumento numerazione =
				AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, this.Entity.TipoDocumento, this.Entity.DataRegistrazione, this.Entity.TipoFamiglia, this.Entity.TipoRegistro, this.Entity.CodiceNumerazione, this.Entity.NumeroDocumento, this.Entity.Protocollo, mantieniProtocollo);
			this.Entity.SetNumerazioneDocumento(numerazione, true, false);

			return numerazione.NumeroCompleto;
		}

		private NumerazioneDocumento SetProssimoNumero(DataDB db)
		{
			NumerazioneDocumentoDataLayer datalayer = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
			return datalayer.SetProssimoNumero(db, this.Entity);
		}
	}
}
