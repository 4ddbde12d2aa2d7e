namespace Pellarex.Common
{
	using Pellarex.EstroAF;
	using System;
	using System.Linq;
	using System.Linq.Expressions;

	/// <summary>
	/// Classe di conversione di documenti d'acquisito.
	/// </summary>
	public class ConverterNotaDiCreditoRicevuta : ConverterDocumentoAcquisto
	{
		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="ConverterNotaDiCreditoRicevuta"/> class.
		/// </summary>
		/// <param name="entitySorgente">documento origine della conversione.</param>
		/// <param name="entityDestinazione">documento destinazione della conversione.</param>
		public ConverterNotaDiCreditoRicevuta(Acquisti.FatturaRicevutaEntity entitySorgente, Acquisti.NotaDiCreditoRicevutaEntity entityDestinazione)
			: base(entitySorgente, entityDestinazione)
		{
		}

		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="ConverterNotaDiCreditoRicevuta"/> class.
		/// </summary>
		/// <param name="entitySorgente">documento origine della conversione.</param>
		/// <param name="entityDestinazione">documento destinazione della conversione.</param>
		public ConverterNotaDiCreditoRicevuta(Acquisti.NotaDiCreditoRicevutaProvvisoriaEntity entitySorgente, Acquisti.NotaDiCreditoRicevutaEntity entityDestinazione)
			: base(entitySorgente, entityDestinazione)
		{
		}

		/// <summary>
		/// Converte il documento.
		/// </summary>
		/// <param name="param">parametri necessari per la lettura dei dati.</param>
		public Acquisti.NotaDiCreditoRicevutaEntity Convert(EstroAF.DataParameters param)
		{
			// imposta parametri della conversione
			this.SetParametriCoverter(param);

			// With soloRighe set, only rows are added. Otherwise the transport rows are always
			// converted as well.
			if (!soloRighe)
			{
				this.ConvertTesta();
				this.ConvertRighe();
				this.ConvertCoda();
				this.ConvertRigheTrasporto();
			}
			else
			{
				this.ConvertRighe();
			}
			return (Acquisti.NotaDiCreditoRicevutaEntity)this.mEntityDestinazione;
		}

		/// <summary>
		/// Converte la testata del documento.
		/// </summary>
		public override void ConvertTesta()
		{
			base.ConvertTesta();
			// verifica se possibile importare dati di testa e coda
			if (this.importaDatiTestaCodaDocumento && string.IsNullOrWhiteSpace(this.mEntityDestinazione.SezionaleIva))
			{
				// The sezionale is copied only when importing header data is enabled and the note
				// has none yet.
				this.mEntityDestinazione.SezionaleIva = this.mEntitySorgente.SezionaleIva;
			}

			if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.IvaMargine))
			{
				// For a deferred received invoice on an AlMargine sezionale, the source sezionale
				// overrides the note's value. SezionaleAlMargine is set only when the value
				// actually changes.
				if (this.mEntitySorgenteAcquisto.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferitaRicevuta && this.mEntitySorgente.SezionaleAlMargine)
				{
					if (this.mEntityDestinazioneAcquisto.SezionaleIva != this.mEntitySorgenteAcquisto.SezionaleIva)
					{
						this.mEntityDestinazioneAcquisto.SezionaleIva = this.mEntitySorgenteAcquisto.SezionaleIva;
						this.mEntityDestinazione.SezionaleAlMargine = true;
					}
				}
			}
		}

		/// <summary>
		/// Converte le righe del documento.
		/// </summary>
		public override void ConvertRighe()
		{
			// First() throws when the source has no rows. This method does not run the base row
			// conversion before adding rows.
			Pellarex.Operativi.RigaDocumentoOperativo rigaFirst = this.mEntitySorgente.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().First();

			int idDocumentoPrecedente = rigaFirst.IdDocumento;
			string numeroDocOrigine = rigaFirst.ImportatoreNumeroDocumento;
			DateTime dataDocOrigine = rigaFirst.ImportatoreDataDocumento;
			string codiceNumDocumentoOrigine = rigaFirst.ImportatoreCodiceNumerazione;

			switch (this.posizioneNoteRiferimento)
			{
				case Pellarex.Enum.TipoPosizioneNote.RigheInizio:
					this.InserisciCommento(numeroDocOrigine, dataDocOrigine, codiceNumDocumentoOrigine);
					break;
				case Pellarex.Enum.TipoPosizioneNote.InFondo:
					this.MemorizzaCommento(numeroDocOrigine, dataDocOrigine, codiceNumDocumentoOrigine);
					break;
				case Pellarex.Enum.TipoPosizioneNote.RigheFine:
					break;
			}

			Acquisti.RigaDocumentoNotaDiCreditoRicevuta newRiga = null;
			foreach (Operativi.RigaDocumentoOperativo riga in this.mEntitySorgente.GetRigheDocumento<Operativi.RigaDocumentoOperativo>())
			{
				// A change of IdDocumento is detected only against the previous row, so source
				// rows must arrive grouped by document.
				if (idDocumentoPrecedente != riga.IdDocumento)
				{
					switch (this.posizioneNoteRiferimento)
					{
						case Pellarex.Enum.TipoPosizioneNote.RigheInizio:
							this.InserisciCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
							break;
						case Pellarex.Enum.TipoPosizioneNote.InFondo:
							this.MemorizzaCommento(riga.ImportatoreNumeroDocumento, riga.ImportatoreDataDocumento, riga.ImportatoreCodiceNumerazione);
							break;
						case Pellarex.Enum.TipoPosizioneNote.RigheFine:
							// InCoda writes the reference of the finished document, then tracks
							// the new one. The last document's reference is written after the
							// loop.
							this.InserisciCommento(numeroDocOrigine, dataDocOrigine, codiceNumDocumentoOrigine);
							numeroDocOrigine = riga.ImportatoreNumeroDocumento;
							dataDocOrigine = riga.ImportatoreDataDocumento;
							codiceNumDocumentoOrigine = riga.ImportatoreCodiceNumerazione;
							break;
					}
					idDocumentoPrecedente = riga.IdDocumento;
				}

				// INSERIMENTO RIGA
				newRiga = (Acquisti.RigaDocumentoNotaDiCreditoRicevuta)this.mEntityDestinazione.GetRigheDocumento<Acquisti.RigaDocumentoNotaDiCreditoRicevuta>().CreateRow();
				this.mEntityDestinazione.GetRigheDocumento<Acquisti.RigaDocumentoNotaDiCreditoRicevuta>().Add(newRiga);

				// VERIFICA COLLEGAMENTO CDC/CDC
				this.AggiornaLinkRigaMovimentoCdcCollegato(riga, newRiga);
				this.AggiornaLinkRigaMovimentoCommessaCollegato(riga, newRiga);
				this.AggiornaLinkRigaMovimentoCdcDettagliCollegato(riga, newRiga);

				// link riga parcella
				this.AggiornaLinkRigaParcella(riga, newRiga);

				// copia righe CPZ in riga documento
				if (riga.IdRiga > 0)
				{
					// The link is copied only for source rows with a positive IdRiga.
					newRiga.RigaCollegata = riga.RigaCollegata;
				}

				// When crossArea is set, every row gets only the note copy, whatever its type.
				if (!this.crossArea)
				{
					if (riga.TipoRiga != Pellarex.Enum.TipoRigaDocumento.Nota)
					{
						this.CopiaRigaEntity(newRiga, riga);
					}
					else
					{
						this.CopiaRigaNota(newRiga, riga);
					}
				}
				else
				{
					// copia solo le note cross area
					this.CopiaRigaNota(newRiga, riga);
				}

				// ricalcolo di controllo totali riga
				this.RicalcoliRiga(newRiga, riga);

				// COPIA DETTAGLIO MOVIMENTAZIONE
				this.ConvertDettagliMovimentazione(newRiga, riga);
			}

			// aggiunta linea riga spese per riga documento
			this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			this.AggiungiRigheSpeseMovimentoCommessaCollegato();

			// Parent links are fixed only after all destination rows exist, and only for source
			// rows with a positive RigaCollegata.
			var righe = this.mEntitySorgente.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0);
			foreach (var rigaP in righe)
			{
				this.AggiornaLinkPadre(this.mEntityDestinazione, rigaP);
			}

			#region // REGISTRAZIONE COMMENTO

			// This writes the references held back by InRiga, and the last document's reference
			// for InCoda.
			switch (this.posizioneNoteRiferimento)
			{
				case Pellarex.Enum.TipoPosizioneNote.RigheInizio:
					break;
				case Pellarex.Enum.TipoPosizioneNote.InFondo:
					this.RegistraCommenti();
					break;
				case Pellarex.Enum.TipoPosizioneNote.RigheFine:
					this.InserisciCommento(numeroDocOrigine, dataDocOrigine, codiceNumDocumentoOrigine);
					break;
			}

			#endregion
		}

		/// <summary>
		/// Converte la coda del documento.
		/// </summary>
		public override void ConvertCoda()
		{
			base.ConvertCoda();
		}
	}
}
