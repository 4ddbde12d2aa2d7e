/*
 * Builds a received invoice from a supplier order, a provisional received invoice, a received
 * transport document or a work order, on top of the base purchase-document converter. Convert
 * applies the parameters, then runs the header, rows, footer and transport-row steps in order, or
 * only the rows step. ConvertRighe creates one destination row per source row in order. It carries
 * over cost-centre, job and parcel links and adds a reference note for each originating document
 * at the configured position. All steps share the source and destination entities kept by the base
 * class.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Acquisti;
using Pellarex.Terzisti;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Magazzino;


namespace Pellarex.Common
{
	public class ConverterFatturaRicevuta : ConverterDocumentoAcquisto
	{
		#region Costruttori
		public ConverterFatturaRicevuta(OrdineAFornitoreEntity entitySorgente, FatturaRicevutaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}

		public ConverterFatturaRicevuta(FatturaRicevutaProvvisoriaEntity entitySorgente, FatturaRicevutaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}

		public ConverterFatturaRicevuta(DDTRicevutoEntity entitySorgente, FatturaRicevutaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}

		public ConverterFatturaRicevuta(OrdineDiLavorazioneEntity entitySorgente, FatturaRicevutaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}
		#endregion

		/// <summary>
		/// Metodo principale di conversione
		/// </summary>
		public FatturaRicevutaEntity Convert(DataParameters param)
		{
			// Applies the parameters before any step reads them.
			SetParametriCoverter(param);

			// When soloRighe is set, only rows are appended and the header, footer and transport
			// rows are left as they are.
			if (!this.soloRighe)
			{
				this.ConvertTesta();
				this.ConvertRighe();
				this.ConvertCoda();
				this.ConvertRigheTrasporto();
			}
			else
				this.ConvertRighe();

			return (FatturaRicevutaEntity)this.mEntityDestinazione;
		}

		public override void ConvertTesta()
		{
			base.ConvertTesta();

			if (this.importaDatiTestaCodaDocumento)
			{
				// An accompanying invoice built from a received transport document takes its
				// warehouse causale and deposit from the source.
				if (this.mEntitySorgente.TipoDocumento == TipologiaDocumento.DDTRicevuto &&
					((FatturaRicevutaEntity)this.mEntityDestinazione).Accompagnatoria)
				{
					this.mEntityDestinazione.CausaleMagazzino = mEntitySorgente.CausaleMagazzino;
					this.mEntityDestinazione.SetCausaleMagazzinoTesta(this.mEntitySorgente.CausaleMagazzinoEDI, true);
					this.mEntityDestinazione.Deposito = this.mEntitySorgente.Deposito;
				}
				((DocumentoAcquistoEntity)this.mEntityDestinazione).TipoRipartoCausaleAnalitica = ((DocumentoAcquistoEntity)this.mEntitySorgente).TipoRipartoCausaleAnalitica;
			}
		}

		/// <summary>
		/// Metodo di copia delle righe documento
		/// </summary>
		public override void ConvertRighe()
		{
			// No base ConvertRighe call is made here. First() throws on a source with no rows, and
			// the first row seeds the first document's reference data.
			RigaDocumentoOperativo rigaSorgente = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();

			int idEntitySorgente = rigaSorgente.IdDocumento;
			string numeroDocumento = rigaSorgente.ImportatoreNumeroDocumento;
			DateTime dataDocumento = rigaSorgente.ImportatoreDataDocumento;
			string codiceNumerazione = rigaSorgente.ImportatoreCodiceNumerazione;

			// For a transport document coming from a subcontractor, the position is forced to
			// Inizio. None of the switches in this method handle Inizio, so this method inserts or
			// stores no reference note. Because the value is stored in a field, it stays changed
			// after this call.
			if (this.mDDTProvienteTerzista)
			{
				this.posizioneNoteRiferimento = TipoPosizioneNote.Inizio;
			}

			RigaDocumentoFatturaRicevuta rigaDestinazione;

			switch (this.posizioneNoteRiferimento)
			{
				case TipoPosizioneNote.InFondo:
					this.MemorizzaCommento(numeroDocumento, dataDocumento, codiceNumerazione);
					break;

				case TipoPosizioneNote.RigheInizio:
					this.InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);
					break;
			}
			rigaDestinazione = null;

			foreach (RigaDocumentoOperativo rigaPartenza in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
			{
				// A change of IdDocumento starts a new group. For example, with ids 4, 4, 6 under
				// RigheFine, row 3 adds the note for document 4 and then switches to document 6's
				// data. The note for document 6 follows the loop.
				if (idEntitySorgente != rigaPartenza.IdDocumento)
				{
					switch (this.posizioneNoteRiferimento)
					{
						case TipoPosizioneNote.RigheFine:
							this.InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);

							numeroDocumento = rigaPartenza.ImportatoreNumeroDocumento;
							dataDocumento = rigaPartenza.ImportatoreDataDocumento ;
							codiceNumerazione = rigaPartenza.ImportatoreCodiceNumerazione;
							break;

						case TipoPosizioneNote.InFondo:
							int idDocumento = rigaPartenza.IdDocumento;

							this.MemorizzaCommento(rigaPartenza.ImportatoreNumeroDocumento,
							rigaPartenza.ImportatoreDataDocumento, rigaPartenza.ImportatoreCodiceNumerazione);
							break;

						case TipoPosizioneNote.RigheInizio:
							idDocumento = rigaPartenza.IdDocumento;

							this.InserisciCommento(rigaPartenza.ImportatoreNumeroDocumento,
							rigaPartenza.ImportatoreDataDocumento, rigaPartenza.ImportatoreCodiceNumerazione);
							break;

					}
					idEntitySorgente = rigaPartenza.IdDocumento;
				}

				// The new row is added to the destination collection before it is linked and
				// filled in.
				rigaDestinazione = (RigaDocumentoFatturaRicevuta)((DocumentoCommonEntity)this.mEntityDestinazione).GetRigheDocumento<RigaDocumentoFatturaRicevuta>().CreateRow();
				((DocumentoCommonEntity)this.mEntityDestinazione).GetRigheDocumento<RigaDocumentoFatturaRicevuta>().Add(rigaDestinazione);

				this.AggiornaLinkRigaMovimentoCdcCollegato(rigaPartenza, rigaDestinazione);
				this.AggiornaLinkRigaMovimentoCommessaCollegato(rigaPartenza, rigaDestinazione);
				this.AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaPartenza, rigaDestinazione);
				// Parcel links are updated here in addition to the cost-centre and job links.
				this.AggiornaLinkRigaParcella(rigaPartenza, rigaDestinazione);

				// RigaCollegata is carried over only when the source row has a positive IdRiga.
				if (rigaPartenza.IdRiga > 0)
				{
					rigaDestinazione.RigaCollegata = rigaPartenza.RigaCollegata;
				}

				// copy della riga
				if (rigaPartenza.TipoRiga != TipoRigaDocumento.Nota)
					CopiaRigaEntity(rigaDestinazione, rigaPartenza);
				else
					CopiaRigaNota(rigaDestinazione, rigaPartenza);

				// Here the row is recalculated before its movement details are converted.
				this.RicalcoliRiga(rigaDestinazione, rigaPartenza);

				this.ConvertDettagliMovimentazione(rigaDestinazione, rigaPartenza);
			}

			this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			this.AggiungiRigheSpeseMovimentoCommessaCollegato();

			// Parent links are fixed after every destination row exists, only for source rows with
			// RigaCollegata > 0.
			foreach (RigaDocumentoOperativo rigaPartenza in ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
			{
				this.AggiornaLinkPadre(this.mEntityDestinazione, rigaPartenza);
			}

			// RigheFine adds the note for the last group. InFondo writes all notes stored during
			// the loop.
			switch (this.posizioneNoteRiferimento)
			{
				case TipoPosizioneNote.RigheFine:
					this.InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);
					break;

				case TipoPosizioneNote.InFondo:
					this.RegistraCommenti();
					break;
			}
		}

		/// <summary>
		/// Metodo di copia della coda documento
		/// </summary>
		public override void ConvertCoda()
		{
			base.ConvertCoda();
		}
	}
}
