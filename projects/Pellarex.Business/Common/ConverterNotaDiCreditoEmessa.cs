namespace Pellarex.Common
{
	using Pellarex.EstroAF;
	using System;
	using System.Linq;
	using System.Linq.Expressions;

	/// <summary>
	/// classe di conversione di documenti di vendite.
	/// </summary>
	public class ConverterNotaDiCreditoEmessa : ConverterDocumentoVendita
	{
		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="ConverterNotaDiCreditoEmessa"/> class.
		/// </summary>
		/// <param name="entitySorgente">documento origine della conversione.</param>
		/// <param name="entityDestinazione">documento destinazione della conversione.</param>
		public ConverterNotaDiCreditoEmessa(Vendite.FatturaEmessaEntity entitySorgente, Vendite.NotaDiCreditoEmessaEntity entityDestinazione)
			: base(entitySorgente, entityDestinazione)
		{
		}

		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="ConverterNotaDiCreditoEmessa"/> class.
		/// </summary>
		/// <param name="entitySorgente">documento origine della conversione.</param>
		/// <param name="entityDestinazione">documento destinazione della conversione.</param>
		public ConverterNotaDiCreditoEmessa(Vendite.NotaDiCreditoEmessaProvvisoriaEntity entitySorgente, Vendite.NotaDiCreditoEmessaEntity entityDestinazione)
			: base(entitySorgente, entityDestinazione)
		{
		}
		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="ConverterNotaDiCreditoEmessa"/> class.
		/// </summary>
		/// <param name="entitySorgente">documento origine della conversione.</param>
		/// <param name="entityDestinazione">documento destinazione della conversione.</param>
		public ConverterNotaDiCreditoEmessa(Acquisti.DDTRicevutoDaClienteEntity entitySorgente, Vendite.NotaDiCreditoEmessaEntity entityDestinazione)
			: base(entitySorgente, entityDestinazione)
		{
			// Only a customer's returned-goods source sets crossArea. This makes the conversion
			// skip transport rows, copy non-note rows field by field, keep only the notes in the
			// footer, and skip recalculating agent details.
			this.crossArea = true;
		}

		/// <summary>
		/// Converte il documento.
		/// </summary>
		/// <param name="param">parametri necessari per la lettura dei dati.</param>
		public Vendite.NotaDiCreditoEmessaEntity Convert(EstroAF.DataParameters param)
		{
			// imposta parametri della conversione
			this.SetParametriCoverter(param);

			// With soloRighe set, only rows are added. The header, footer and transport rows of
			// the destination are left as they are.
			if (!soloRighe)
			{
				this.ConvertTesta();
				this.ConvertRighe();
				this.ConvertCoda();
				if (!this.crossArea)
				{
					this.ConvertRigheTrasporto();
				}
			}
			else
			{
				this.ConvertRighe();
			}

			return (Vendite.NotaDiCreditoEmessaEntity)this.mEntityDestinazione;
		}

		/// <summary>
		/// Converte la testata del documento.
		/// </summary>
		public override void ConvertTesta()
		{
			// conversione testata base
			base.ConvertTesta();

			// verifica se possibile importare dati di testa e coda
			if (this.importaDatiTestaCodaDocumento && string.IsNullOrWhiteSpace(this.mEntityDestinazione.SezionaleIva))
			{
				// The sezionale is copied only when importing header data is enabled and the
				// destination has none yet. A value already on the note always wins.
				this.mEntityDestinazione.SezionaleIva = this.mEntitySorgente.SezionaleIva;
				if (!this.crossArea)
				{
					// The split-payment flag is read from the sales view of the source, so it is
					// skipped for a returned-goods source.
					this.mEntityDestinazioneVendita.Impostazioni.IsSezionaleIvaSplitPayment = this.mEntitySorgenteVendita.Impostazioni.IsSezionaleIvaSplitPayment;
				}
			}
			if (LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.IvaMargine))
			{
				// For a deferred invoice on an AlMargine sezionale, the source sezionale overrides
				// whatever the steps above left on the note.
				if (!this.crossArea && this.mEntitySorgenteVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita)
				{
					if (this.mEntitySorgente.SezionaleAlMargine)
					{
						// SezionaleAlMargine is set only when the sezionale actually changes here.
						// If the two values already match, the flag is left untouched.
						if (this.mEntityDestinazioneVendita.SezionaleIva != this.mEntitySorgenteVendita.SezionaleIva)
						{
							this.mEntityDestinazioneVendita.SezionaleIva = this.mEntitySorgenteVendita.SezionaleIva;
							this.mEntityDestinazione.SezionaleAlMargine = true;
						}
						this.mEntityDestinazioneVendita.EscludiRegistroIvaAlMargine = this.mEntitySorgenteVendita.EscludiRegistroIvaAlMargine;
						// A zero cost on the source never overwrites the note's value.
						if (this.mEntitySorgenteVendita.CostoBeneEsportato != decimal.Zero)
						{
							this.mEntityDestinazioneVendita.CostoBeneEsportato = this.mEntitySorgenteVendita.CostoBeneEsportato;
						}
					}
				}
			}
		}

		/// <summary>
		/// Converte le righe del documento.
		/// </summary>
		public override void ConvertRighe()
		{
			base.ConvertRighe();

			// First() throws when the source has no rows, so a source without rows cannot be
			// converted.
			Operativi.RigaDocumentoOperativo rigaFirst = this.mEntitySorgente.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().First();

			// Source rows are expected to be grouped by IdDocumento. A change is detected only
			// against the previous row, so a document that appears again after another one gets a
			// second reference.
			int idDocumentoPrecedente = rigaFirst.IdDocumento;
			string numeroDocOrigine = rigaFirst.ImportatoreNumeroDocumento;
			DateTime dataDocOrigine = rigaFirst.ImportatoreDataDocumento;
			string codiceNumDocumentoOrigine = rigaFirst.ImportatoreCodiceNumerazione;

			// InTesta writes the first reference before any row. InRiga stores it and writes it
			// once the rows are done. InCoda writes nothing until the source document changes.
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

			Vendite.RigaDocumentoNotaDiCreditoEmessa newRiga = null;
			foreach (Operativi.RigaDocumentoOperativo riga in this.mEntitySorgente.GetRigheDocumento<Operativi.RigaDocumentoOperativo>())
			{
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
							// InCoda writes the reference of the document just finished, then
							// starts tracking the new one. With source rows A, A, B, the reference
							// to A goes before B's rows and the reference to B is written after
							// the loop.
							this.InserisciCommento(numeroDocOrigine, dataDocOrigine, codiceNumDocumentoOrigine);
							numeroDocOrigine = riga.ImportatoreNumeroDocumento;
							dataDocOrigine = riga.ImportatoreDataDocumento;
							codiceNumDocumentoOrigine = riga.ImportatoreCodiceNumerazione;
							break;
					}
					idDocumentoPrecedente = riga.IdDocumento;
				}
				// The row is added to the destination before any field is set, and every source
				// row gets one, notes included.
				newRiga = (Vendite.RigaDocumentoNotaDiCreditoEmessa)this.mEntityDestinazione.GetRigheDocumento<Vendite.RigaDocumentoNotaDiCreditoEmessa>().CreateRow();
				this.mEntityDestinazione.GetRigheDocumento<Vendite.RigaDocumentoNotaDiCreditoEmessa>().Add(newRiga);

				this.AggiornaLinkRigaMovimentoCdcCollegato(riga, newRiga);
				this.AggiornaLinkRigaMovimentoCommessaCollegato(riga, newRiga);
				this.AggiornaLinkRigaMovimentoCdcDettagliCollegato(riga, newRiga);

				// copia righe CPZ in riga documento
				if (riga.IdRiga > 0)
				{
					// The link is copied only for source rows with a positive IdRiga.
					newRiga.RigaCollegata = riga.RigaCollegata;
				}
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
					if (riga.TipoRiga == Pellarex.Enum.TipoRigaDocumento.Nota)
					{
						this.CopiaRigaNota(newRiga, riga);
					}
					else
					{
						// TIPO RIGA
						newRiga.TipoRiga = riga.TipoRiga;
						// CODICE ARTICOLO
						newRiga.Articolo = riga.Articolo;
						// DESCRIZIONE
						newRiga.Descrizione = riga.Descrizione;
						// UNITA DI MISURA
						newRiga.UnitaMisura = riga.UnitaMisura;
						// CAUSALE MAGAZZINO
						newRiga.Causale1 = riga.Causale1;
						// DEPOSITO COLLEGATO
						newRiga.Deposito1 = riga.Deposito1;
						// FLAG DISPONIBILITA DA COLLEGARE
						newRiga.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
						// FLAG MOVIMENTATA DA UN DEPOSITO A UN DEPOSITO
						newRiga.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
						// FLAG MOVIMENTO AL VALORE
						newRiga.Causale1_MovimentoAValore = riga.Causale1_MovimentoAValore;
						// FATTORE DI CONVERSIONE
						newRiga.FattoreConversione = riga.FattoreConversione;
						// QUANTITà
						newRiga.Quantita = riga.Quantita;
						// The base quantity is the source base quantity, already converted,
						// then rounded.
						newRiga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.QuantitaBase);

						// VALORE UNITARIO
						newRiga.ValoreUnitario = riga.ValoreUnitario;
						// SCONTO 1
						newRiga.Sconto1 = riga.Sconto1;
						// SCONTO 2
						newRiga.Sconto2 = riga.Sconto2;
						// SCONTO 3
						newRiga.Sconto3 = riga.Sconto3;
						// SCONTO 4
						newRiga.Sconto4 = riga.Sconto4;
						// CODICE IVA
						newRiga.Iva = riga.Iva;
						// CONTO CONTABILE RELATIVO AL CLIENTE/FORNITORE
						newRiga.ContoContabile = riga.ContoContabile;
						// NUMERO COLLI
						newRiga.NumeroColli = riga.NumeroColli;
						// PESO NETTO
						newRiga.PesoNetto = riga.PesoNetto;
						// PESO LORDO
						newRiga.PesoLordo = riga.PesoLordo;
						// CUBATURA
						newRiga.Cubaggio = riga.Cubaggio;
						// NON STAMPARE LA RIGA
						newRiga.NonStampa = riga.NonStampa;
						// CHIUSURA RIGA
						newRiga.RigaChiusa = false;
						// IMPEDISCI CHIUSURA RIGA IN AUTOMATICO
						newRiga.RigaChiusaManuale = false;
						// RIGA IMPORTATA
						newRiga.RigaImportata = true;
						// RIGA DA GESTIRE IN AUTOMATICO
						newRiga.IsRigaDiMagazzino = riga.IsRigaDiMagazzino;
						// DICHIARAZIONE ESENZIONE CONAI
						newRiga.PercentualeEsenzioneConai = riga.PercentualeEsenzioneConai;
						// CONAI values are copied as they are and are not recalculated from the
						// quantity.
						newRiga.ImportoContributoConaiTONEURO = riga.ImportoContributoConaiTONEURO;
						newRiga.ImportoConai = riga.ImportoConai;
						newRiga.ImportoConaiVB = riga.ImportoConaiVB;
						newRiga.QuantitaConai = riga.QuantitaConai;
						newRiga.GestitoLotti = riga.GestitoLotti;
						newRiga.GestitoMatricole = riga.GestitoMatricole;
						newRiga.IsContributoRAEE = riga.IsContributoRAEE;
						newRiga.CausaleAnalitica = riga.CausaleAnalitica;
						newRiga.Commessa = riga.Commessa;
						newRiga.Sottocommessa = riga.Sottocommessa;
						newRiga.ContoAnaliticoCOM = riga.ContoAnaliticoCOM;
						newRiga.CentroDiCosto = riga.CentroDiCosto;
						newRiga.Sottocentro = riga.Sottocentro;
						newRiga.ContoAnaliticoCDC = riga.ContoAnaliticoCDC;
						newRiga.UnitaBusiness = riga.UnitaBusiness;
						newRiga.LineaProdotto = riga.LineaProdotto;
						// generazione movimenti analitici
						newRiga.GeneraMovimentoAnaliticoCom = !string.IsNullOrEmpty(riga.Commessa);
						// Null and empty both mean no cost centre. A whitespace-only value still
						// turns movement generation on.
						newRiga.GeneraMovimentoAnaliticoCDC = !string.IsNullOrEmpty(riga.CentroDiCosto);
						// importa i campi personalizzati se presenti e necessario
						if (this.mImportaCampiNCPCrossArea && newRiga.Extensions != null && riga.Extensions != null)
						{
							var extProps = riga.Extensions;
							var definitionsRiga = extProps.Definitions;

							foreach (var def in definitionsRiga)
							{
								if (newRiga.Extensions.Contains(def.Name))
								{
									newRiga.Extensions[def.Name] = extProps[def.Name];
								}
							}
						}
					}
				}

				// COPIA DETTAGLIO MOVIMENTAZIONE
				this.ConvertDettagliMovimentazione(newRiga, riga);

				// Agent details are assigned and re-linked for every row, returned goods included,
				// using the source document and row ids.
				this.AssegnaDettagliAgenti(riga.IdDocumento, riga.IdRiga);
				this.AggiornaIdRigaDettaglioAgenti(newRiga, riga.IdDocumento, riga.IdRiga);

				// ricalcolo di controllo totali riga
				this.RicalcoliRiga(newRiga, riga);

				if (!this.crossArea)
				{
					// The agent recalculation and commission totals run only for
					// non-returned-goods sources, after RicalcoliRiga has set the row totals.
					this.AggiornaDettaglioAgenti(newRiga);
					this.mEntityDestinazioneVendita.CalcolaTotaliProvvigioniSconti(newRiga, this.mEntityDestinazioneVendita.DettaglioAgentiEDI);
				}
			}

			// Expense rows are added once, after all converted rows.
			this.AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			this.AggiungiRigheSpeseMovimentoCommessaCollegato();

			// Parent links are fixed only after every destination row exists, and only for source
			// rows with a positive RigaCollegata.
			var righe = this.mEntitySorgente.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0);
			foreach (var rigaP in righe)
			{
				this.AggiornaLinkPadre(this.mEntityDestinazione, rigaP);
			}

			#region // REGISTRAZIONE COMMENTO

			// This writes the references held back by InRiga, and the last document's reference
			// for InCoda. InTesta has already written everything.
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
			// For returned goods, the base footer conversion is skipped entirely and only the
			// header and footer notes are carried over.
			if (this.crossArea)
			{
				// non viene importata alcuna ritenuta, casuale pagamento e movimenti di pagamento
				this.mEntityDestinazione.CodaDocumento.NoteTesta = this.mEntitySorgente.CodaDocumento.NoteTesta;
				this.mEntityDestinazione.CodaDocumento.NoteCoda = this.mEntitySorgente.CodaDocumento.NoteCoda;
			}
			else
			{
				base.ConvertCoda();
				// Withholding type and payment reason are copied only from deferred or
				// accompanying invoices.
				if (this.mEntitySorgenteVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita || this.mEntitySorgenteVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaAccompagnatoria)
				{
					this.mEntityDestinazioneVendita.CodaDocumento.TipoRitenuta = this.mEntitySorgenteVendita.CodaDocumento.TipoRitenuta;
					this.mEntityDestinazioneVendita.CodaDocumento.CausalePagamento = this.mEntitySorgenteVendita.CodaDocumento.CausalePagamento;
				}
			}
		}
	}
}
