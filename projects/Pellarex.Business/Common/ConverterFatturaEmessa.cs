/*
 * Builds an issued invoice from a client order, a provisional invoice, a transport document or a
 * credit note, using the base sales-document converter and adding steps specific to invoices.
 * Convert applies the parameters first. It then runs the header, rows, footer and transport-row
 * steps in that order, or only the rows step. ConvertRighe walks the source rows in order and
 * creates one destination row for each. It carries over cost-centre, job and agent links and
 * places a reference note for each originating document according to posizioneNoteRiferimento.
 * Every step reads and writes the same source and destination entities held by the base class.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Vendite;
using Pellarex.Terzisti;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Magazzino;


namespace Pellarex.Common
{
	public class ConverterFatturaEmessa : ConverterDocumentoVendita
	{
		#region Costruttori
		public ConverterFatturaEmessa(OrdineDaClienteEntity entitySorgente, FatturaEmessaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}

		public ConverterFatturaEmessa(FatturaEmessaProvvisoriaEntity entitySorgente, FatturaEmessaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}

		public ConverterFatturaEmessa(DDTEmessoEntity entitySorgente, FatturaEmessaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}

		public ConverterFatturaEmessa(NotaDiCreditoEmessaEntity entitySorgente, FatturaEmessaEntity entityDestinazione) :
			base(entitySorgente, entityDestinazione)
		{
		}
		#endregion

		/// <summary>
		/// Metodo principale di conversione
		/// </summary>
		public FatturaEmessaEntity Convert(DataParameters param)
		{
			// Runs before any conversion step, so every later step uses the passed parameters.
			SetParametriCoverter(param);

			// When soloRighe is set, the header, footer and transport rows are not touched and
			// only rows are appended to the destination.
			if (!this.soloRighe)
			{
				this.ConvertTesta();
				this.ConvertRighe();
				this.ConvertCoda();
				this.ConvertRigheTrasporto();
			}
			else
				this.ConvertRighe();

			// Returns the same destination entity passed to the constructor, cast back to its
			// concrete type.
			return (FatturaEmessaEntity)this.mEntityDestinazione;
		}

		/// <summary>
		/// Metodo di copia della testa del documeto
		/// </summary>
		public override void ConvertTesta()
		{
			base.ConvertTesta();

			if (this.importaDatiTestaCodaDocumento)
			{
				// For an accompanying invoice built from a transport document, the warehouse
				// causale, its header setting and the deposit are taken from the source.
				if (this.mEntitySorgente.TipoDocumento == TipologiaDocumento.DDTEmesso &&
					((FatturaEmessaEntity)this.mEntityDestinazione).Accompagnatoria)
				{
					this.mEntityDestinazione.CausaleMagazzino = mEntitySorgente.CausaleMagazzino;
					this.mEntityDestinazione.SetCausaleMagazzinoTesta(this.mEntitySorgente.CausaleMagazzinoEDI, true);
					this.mEntityDestinazione.Deposito = mEntitySorgente.Deposito;
				}

				if (this.mEntitySorgente.TipoDocumento == TipologiaDocumento.OrdineDaCliente &&
					((DocumentoVenditaEntity)this.mEntityDestinazione).TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
				{
					((FatturaEmessaEntity)this.mEntityDestinazione).IdDocScontrino = ((DDTEmessoEntity)this.mEntitySorgente).IdDocScontrino;
				}

				// The billing type is copied for every source type whenever header and footer
				// import is enabled.
				this.mEntityDestinazioneVendita.TipologiaFatturazione = this.mEntitySorgenteVendita.TipologiaFatturazione;
			}
		}

		/// <summary>
		/// Metodo di copia delle righe documento
		/// </summary>
		public override void ConvertRighe()
		{
			// The base step runs before the loop below, so anything it adds to the destination
			// comes before the rows created here.
			base.ConvertRighe();

			// First() throws on a source with no rows. The first row's number, date and numbering
			// code seed the reference note for the first originating document.
			RigaDocumentoOperativo rigaSorgente = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First();

			int idEntitySorgente = rigaSorgente.IdDocumento;
			string numeroDocumento = rigaSorgente.ImportatoreNumeroDocumento;
			DateTime dataDocumento = rigaSorgente.ImportatoreDataDocumento;
			string codiceNumerazione = rigaSorgente.ImportatoreCodiceNumerazione;

			RigaDocumentoFatturaEmessa rigaDestinazione;

			// Before the loop, RigheInizio inserts the first document's note ahead of all rows.
			// InFondo only stores it until RegistraCommenti runs at the end.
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
				// Rows are grouped by a change of IdDocumento. For example, with source ids 7, 7,
				// 9 under RigheFine, row 3 triggers the note for document 7 and then switches to
				// document 9's data. The note for 9 is added after the loop. A later return to id
				// 7 starts a new group with a new note.
				if (idEntitySorgente != rigaPartenza.IdDocumento)
				{
					switch (this.posizioneNoteRiferimento)
					{
						case TipoPosizioneNote.RigheFine:
							this.InserisciCommento(numeroDocumento, dataDocumento, codiceNumerazione);

							numeroDocumento = rigaPartenza.ImportatoreNumeroDocumento;
							dataDocumento = rigaPartenza.ImportatoreDataDocumento;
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

				// The row is created from the destination collection and added right away, before
				// the links and the copy fill it in.
				rigaDestinazione = (RigaDocumentoFatturaEmessa)((DocumentoCommonEntity)this.mEntityDestinazione).GetRigheDocumento<RigaDocumentoFatturaEmessa>().CreateRow();
				((DocumentoCommonEntity)this.mEntityDestinazione).GetRigheDocumento<RigaDocumentoFatturaEmessa>().Add(rigaDestinazione);

				this.AggiornaLinkRigaMovimentoCdcCollegato(rigaPartenza, rigaDestinazione);
				this.AggiornaLinkRigaMovimentoCommessaCollegato(rigaPartenza, rigaDestinazione);
				this.AggiornaLinkRigaMovimentoCdcDettagliCollegato(rigaPartenza, rigaDestinazione);

				// RigaCollegata is carried over only for source rows with a positive IdRiga.
				if (rigaPartenza.IdRiga > 0)
				{
					rigaDestinazione.RigaCollegata = rigaPartenza.RigaCollegata;
				}

				// copy della riga
				if (!this.crossArea)
				{
					// Non-note rows get a full entity copy. Note rows, and every row when
					// crossArea is set, are copied with CopiaRigaNota.
					if (rigaPartenza.TipoRiga != TipoRigaDocumento.Nota)
						CopiaRigaEntity(rigaDestinazione, rigaPartenza);
					else
						CopiaRigaNota(rigaDestinazione, rigaPartenza);
				}
				else
					CopiaRigaNota(rigaDestinazione, rigaPartenza);

				this.ConvertDettagliMovimentazione(rigaDestinazione, rigaPartenza);

				// Agent details are gathered by source document and row id, then pointed at the
				// new row before the row is recalculated.
				this.AssegnaDettagliAgenti(rigaPartenza.IdDocumento, rigaPartenza.IdRiga);
				this.AggiornaIdRigaDettaglioAgenti(rigaDestinazione, rigaPartenza.IdDocumento, rigaPartenza.IdRiga);
				this.RicalcoliRiga(rigaDestinazione, rigaPartenza);

				// Agent details, provisions and discount totals are updated only outside
				// cross-area conversion.
				if (!this.crossArea)
				{
					this.AggiornaDettaglioAgenti(rigaDestinazione);
					this.mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(rigaDestinazione, this.mEntityDestinazioneVendita.DettaglioAgentiEDI);
				}
			}

			this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			this.AggiungiRigheSpeseMovimentoCommessaCollegato();

			// This second pass runs after the loop, once all destination rows exist, and fixes
			// parent links only for source rows with RigaCollegata > 0.
			foreach (RigaDocumentoOperativo rigaPartenza in ((DocumentoCommonEntity)this.mEntitySorgente).GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0))
			{
				this.AggiornaLinkPadre(this.mEntityDestinazione, rigaPartenza);
			}

			// RigheFine closes the last group with its note. InFondo writes every note stored
			// during the loop.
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

			// The withholding type and payment causale are copied only when the source is a web
			// client delivery order.
			if (this.mEntitySorgenteVendita.TipoDocumento == TipologiaDocumento.WebOrdineClienteConsegna)
			{
				this.mEntityDestinazioneVendita.CodaDocumento.TipoRitenuta       = this.mEntitySorgenteVendita.CodaDocumento.TipoRitenuta;
				this.mEntityDestinazioneVendita.CodaDocumento.CausalePagamento   = this.mEntitySorgenteVendita.CodaDocumento.CausalePagamento;
			}
		}
	}
}
