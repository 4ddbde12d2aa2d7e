/*
 * Checks whether a document's rows can be unloaded from stock, and supplies purchase-value and
 * depot defaults for those rows. CheckDisponibile first computes availability for each row's
 * calculation depot and date. It then merges the rows with their movement details into signed
 * entries and compares each unload with the matching availability. Entries without serials and
 * placeholder entries are compared by quantity, while serial entries go through a uniqueness
 * check. On request it also totals availability by article and depot and warns when stock is, or
 * will fall, under the minimum. Shortfalls are reported as messages added to the caller's
 * MessageList.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace Pellarex.Magazzino
{
	public partial class ArticoloMagazzinoDataLayer : DataLayerBase
	{
		#region Impostazioni DefaultValori su Inserimento e Aggiornamento

		/// <summary>
		/// Tries the four purchase-value sources of the sales properties in order, 1 to 4, and
		/// returns the first non-zero value that DefaultValoreAcquisto gives. A source yielding 0
		/// passes on to the next, and 0 is returned when all four yield 0. The other arguments are
		/// passed unchanged to each attempt.
		/// </summary>
		public decimal ImpostaValoreAcquisto(ProprietaDocumentoVendita proprietaVendita, DateTime dataDocumento, TipoRigaDocumento tipoRiga,
			string prodotto, string unitaMisuraBase, string unitaMisuraVendita, string unitaMisuraAcquisto,
			decimal fattoreConversioneVendita, string magazzinoDefault)
		{
			decimal valore = default(decimal);
			if (valore == 0)
				valore = DefaultValoreAcquisto(proprietaVendita.ValoreAcquisto1, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			if (valore == 0)
				valore = DefaultValoreAcquisto(proprietaVendita.ValoreAcquisto2, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			if (valore == 0)
				valore = DefaultValoreAcquisto(proprietaVendita.ValoreAcquisto3, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			if (valore == 0)
				valore = DefaultValoreAcquisto(proprietaVendita.ValoreAcquisto4, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			return valore;
		}

		/// <summary>
		/// Same first-non-zero chain as ImpostaValoreAcquisto, but over the four purchase-value
		/// sources of the receipt parameters.
		/// </summary>
		public decimal ImpostaValoreAcquistoScontrino(ParametriScontrini parametriScontrini, DateTime dataDocumento, TipoRigaDocumento tipoRiga,
			string prodotto, string unitaMisuraBase, string unitaMisuraVendita, string unitaMisuraAcquisto,
			decimal fattoreConversioneVendita, string magazzinoDefault)
		{
			decimal valore = default(decimal);
			if (valore == 0)
				valore = DefaultValoreAcquisto(parametriScontrini.ValoreAcquisto1, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			if (valore == 0)
				valore = DefaultValoreAcquisto(parametriScontrini.ValoreAcquisto2, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			if (valore == 0)
				valore = DefaultValoreAcquisto(parametriScontrini.ValoreAcquisto3, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			if (valore == 0)
				valore = DefaultValoreAcquisto(parametriScontrini.ValoreAcquisto4, dataDocumento, tipoRiga, prodotto, unitaMisuraBase, unitaMisuraVendita, unitaMisuraAcquisto, fattoreConversioneVendita, magazzinoDefault);
			return valore;
		}

		#endregion

		/// <summary>
		/// Picks the depot whose availability the row draws down. For a transfer, that is Deposito1
		/// when the first causal's availability flag is negative, otherwise Deposito2 when a second
		/// causal exists with a negative flag. For any other causal, it is Deposito1 when its flag
		/// is negative. An empty string means there is no depot to check, and that includes every
		/// serial-managed row. depositoGestisceUbicazioni is written only when a depot is chosen;
		/// otherwise it keeps the caller's value.
		/// </summary>
		public string DeterminaDepositoCalcolo(RigaDocumentoBase rigaDocumento, ref bool depositoGestisceUbicazioni)
		{
			string res = string.Empty;

			// i depositi di una riga gestita a matricole devono essere calcolati diversamente
			if (rigaDocumento.GestitoMatricole)
				return string.Empty;

			// In a transfer, the second side is considered only when the first side does not have
			// a negative flag.
			if (rigaDocumento.Causale1_MovimentoDaDepositoADeposito)
			{
				if (rigaDocumento.Causale1_FlagQtaDisponibile == Segno.Negativo)
				{
					res = rigaDocumento.Deposito1;
					depositoGestisceUbicazioni = rigaDocumento.Deposito1_GestisceUbicazioni;
				}
				else if (!string.IsNullOrWhiteSpace(rigaDocumento.Causale2) && rigaDocumento.Causale2_FlagQtaDisponibile == Segno.Negativo)
				{
					res = rigaDocumento.Deposito2;
					depositoGestisceUbicazioni = rigaDocumento.Deposito2_GestisceUbicazioni;
				}
			}
			else
				if (rigaDocumento.Causale1_FlagQtaDisponibile == Segno.Negativo)
			{
				res = rigaDocumento.Deposito1;
				depositoGestisceUbicazioni = rigaDocumento.Deposito1_GestisceUbicazioni;
			}
			return res;
		}

		/// <summary>
		/// Overload for an article not managed by serial, so the serial early exit never applies.
		/// </summary>
		public string DeterminaDepositoCalcolo(string causale1, string causale2, string deposito1, string deposito2)
		{
			return this.DeterminaDepositoCalcolo(causale1, causale2, deposito1, deposito2, false);
		}

		/// <summary>
		/// Makes the same choice as the row overload, but from causal codes loaded through
		/// GetCausaliMagazzino. Unlike the row overload, a serial-managed article returns empty
		/// only when the first causal is a transfer. A second causal is loaded only when its code
		/// is not blank, and it counts only when valid. Example: a transfer causal with a positive
		/// flag plus a valid second causal with a negative flag gives deposito2.
		/// </summary>
		public string DeterminaDepositoCalcolo(string causale1, string causale2, string deposito1, string deposito2, bool articoloGestitoMatricole)
		{
			CausaliMagazzino cm1 = null, cm2 = null;
			string res = string.Empty;

			cm1 = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, causale1);

			// i depositi di una riga gestita a matricole devono essere calcolati diversamente
			if (cm1.MovimentoDaDepositoADeposito && articoloGestitoMatricole)
				return string.Empty;

			if (!string.IsNullOrWhiteSpace(causale2))
				cm2 = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, causale2);

			// An invalid first causal leaves the result empty, whatever the second causal is.
			if (cm1.IsValid)
			{
                if (cm1.MovimentoDaDepositoADeposito)
                {
                    if (cm1.FlagQtaDisponibile == Segno.Negativo)
                        res = deposito1;
                    else if (cm2 != null && cm2.IsValid && cm2.FlagQtaDisponibile == Segno.Negativo)
                        res = deposito2;
                }
                else if (cm1.FlagQtaDisponibile == Segno.Negativo)
                    res = deposito1;
			}

			return res;
		}

		/// <summary>
		/// Returns the reference date for stock indices, chosen by the company warehouse parameter.
		/// That is either the document date (or the registration date when the document date is a
		/// null date) or the registration date. Any other setting keeps the application date of the
		/// current user context.
		/// </summary>
		public DateTime DeterminaDataCalcolo(DateTime dataDocumento, DateTime dataRegistrazione)
		{
			var dataRif = UserContext.Current.DataApplicazione;
			switch (Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).TipoDataCalcoloIndiciMagazzino)
			{
				case TipoDataCalcoloIndiciMagazzino.DataDocumento: dataRif = DBHelper.IsNullDate(dataDocumento) ? dataRegistrazione : dataDocumento; break;
				case TipoDataCalcoloIndiciMagazzino.DataRegistrazione: dataRif = dataRegistrazione; break;
			}
			return dataRif;
		}

		/// <summary>
		/// Availability check without the minimum-stock warnings.
		/// </summary>
		public virtual void CheckDisponibile(DocumentoCommonEntity documentoEntity, IEnumerable<RigaDocumentoBase> righeDocumento, TipoControlloDisponibilita tipoControlloDisponibilita, MessageList messageList)
		{
			this.CheckDisponibileCore(documentoEntity, righeDocumento, tipoControlloDisponibilita, false, messageList);
		}

		/// <summary>
		/// Same check; controlloSottoscorta set to true adds the minimum-stock warnings.
		/// </summary>
		public virtual void CheckDisponibile(DocumentoCommonEntity documentoEntity, IEnumerable<RigaDocumentoBase> righeDocumento, TipoControlloDisponibilita tipoControlloDisponibilita, bool controlloSottoscorta, MessageList messageList)
		{
			this.CheckDisponibileCore(documentoEntity, righeDocumento, tipoControlloDisponibilita, controlloSottoscorta, messageList);
		}

		/// <summary>
		/// Availability is computed first, for all rows at once. The rows are then merged with
		/// their details, so several unloads of one lot or serial are checked as a single quantity.
		/// </summary>
		private void CheckDisponibileCore(DocumentoCommonEntity documentoEntity, IEnumerable<RigaDocumentoBase> righeDocumento, TipoControlloDisponibilita tipoControlloDisponibilita, bool controlloSottoscorta, MessageList messageList)
		{
			List<RigaDisponibileDettaglio> disponibileDettagli = this.CalcolaDisponibileDettagliato(documentoEntity, righeDocumento, tipoControlloDisponibilita);
			List<RigaDocumentoDettagliata> righeAccorpate = this.GetRigheAccorpate(righeDocumento, documentoEntity.DettagliMovimentazione);

			// Only unloads (negative net quantity) are compared by quantity here. They must be
			// entries without serials, or placeholder entries of serial articles; loads are not
			// checked by this loop.
			foreach (RigaDocumentoDettagliata rigaDettaglio in righeAccorpate.Where(a => a.QuantitaDettaglioBase < 0 && (!a.GestitoMatricole || (a.GestitoMatricole && a.IsDettaglioFittizio))))
			{
				CheckDisponibileNoMatricole(tipoControlloDisponibilita, messageList, disponibileDettagli, rigaDettaglio);
			}

			// Serial entries that are not placeholders are checked whatever their sign, first
			// within their own depot.
			foreach (RigaDocumentoDettagliata rigaDettaglio in righeAccorpate.Where(a => a.GestitoMatricole && a.IsDettaglioFittizio == false))
			{
				List<RigaDisponibileDettaglio> disponibileDettagliRiferita = disponibileDettagli.Where(a => a.Deposito == rigaDettaglio.Deposito1 && a.Articolo == rigaDettaglio.Articolo && a.Matricola == rigaDettaglio.Matricola).ToList();

				// Entries of one serial can sit on different depots and stay separate after
				// merging, so summing all of them gives the serial's net movement across the
				// document. A transfer of serial S from depot A to depot B gives -1 and +1, net 0,
				// so the transfer flag is needed to still check it.
				bool isMatricolaDeposito = righeAccorpate.Where(a => a.IdMatricola == rigaDettaglio.IdMatricola).Sum(a => a.QuantitaDettaglioBase) != 0 || rigaDettaglio.Causale1_MovimentoDaDepositoADeposito;
				bool matricolaVerificata = false;

				if (isMatricolaDeposito)
				{
					// The check is skipped only for serial id -1 when the linked document is a
					// load document.
					if (documentoEntity.TipoDocumentoCollegato != TipologiaDocumento.DocumentoDicarico || rigaDettaglio.IdMatricola != -1)
						matricolaVerificata = this.CheckUnivocitaMatricole(tipoControlloDisponibilita, messageList, rigaDettaglio, disponibileDettagliRiferita);
				}
				// When the depot check did not verify the serial and the row is not a transfer,
				// the serial is looked up again on every depot of the article. The result of this
				// second check is not used further.
				if (!matricolaVerificata && !rigaDettaglio.Causale1_MovimentoDaDepositoADeposito)
				{
					disponibileDettagliRiferita = disponibileDettagli.Where(a => a.Articolo == rigaDettaglio.Articolo && a.Matricola == rigaDettaglio.Matricola).ToList();

					if (righeAccorpate.Where(a => a.IdMatricola == rigaDettaglio.IdMatricola).Sum(a => a.QuantitaDettaglioBase) != 0)
					{
						if (documentoEntity.TipoDocumentoCollegato != TipologiaDocumento.DocumentoDicarico || rigaDettaglio.IdMatricola != -1)
							this.CheckUnivocitaMatricole(tipoControlloDisponibilita, messageList, rigaDettaglio, disponibileDettagliRiferita);
					}
				}
			}

			// Minimum-stock warnings work on totals per article and depot, ignoring lots, serials,
			// variants and coordinates.
			if (controlloSottoscorta)
			{
				List<RigaDisponibileDettaglio> disponibilitaRiepilogo = (from d in disponibileDettagli
																		 group d by new
																		 {
																			 d.Articolo,
																			 d.Deposito
																		 } into g
																		 select new RigaDisponibileDettaglio
																		 {
																			 Articolo = g.Key.Articolo,
																			 Deposito = g.Key.Deposito,
																			 QtaDisponibile = g.Sum(x => x.QtaDisponibile),
																			 QtaPresuntoDisponibile = g.Sum(x => x.QtaPresuntoDisponibile),
																			 QtaVendibile = g.Sum(x => x.QtaVendibile)
																		 }).ToList();

				foreach (RigaDisponibileDettaglio riga in disponibilitaRiepilogo)
				{
					string deposito = "";
					decimal qtaMovimentata = 0;
					decimal qtaDisponibile = 0;
					// A control type outside the three cases leaves the available quantity at 0.
					switch (tipoControlloDisponibilita)
					{
						case TipoControlloDisponibilita.Disponibile:
							qtaDisponibile = riga.QtaDisponibile;
							break;
						case TipoControlloDisponibilita.PresuntoDisponibile:
							qtaDisponibile = riga.QtaPresuntoDisponibile;
							break;
						case TipoControlloDisponibilita.Vendibile:
							qtaDisponibile = riga.QtaVendibile;
							break;
					}

					// Only the first document row with this article on Deposito1 is used. Its
					// depot is recalculated from its causals, and its unsigned base quantity is
					// taken as the quantity moved. With no such row, the depot stays empty and the
					// moved quantity stays 0.
					RigaDocumentoBase rigaFiltrata = righeDocumento.Where(a => a.Articolo == riga.Articolo && a.Deposito1 == riga.Deposito).FirstOrDefault();
					if (rigaFiltrata != null)
					{
						deposito = this.DeterminaDepositoCalcolo(rigaFiltrata.Causale1, rigaFiltrata.Causale2, rigaFiltrata.Deposito1, rigaFiltrata.Deposito2);
						qtaMovimentata = rigaFiltrata.QuantitaBase;
					}

					decimal scortaMinima;
					// Nothing is reported when no minimum stock is set for the article and depot.
					bool scortaImpostata = this.GetScortaMinima(riga.Articolo, deposito, out scortaMinima);
					if (scortaImpostata)
					{
						// Example: minimum 8, available 10, moved 3. The stock is not already
						// under, but 10 - 3 = 7 < 8, so the second warning is given. With 6
						// available the first warning is given instead; at most one warning is
						// added per article and depot.
						if (qtaDisponibile < scortaMinima)
						{
							messageList.Add(new MessageItem("Attenzione, l'articolo {0} è già in sotto scorta nel deposito {1}", -1, MessageType.Warning, riga.Articolo, deposito));

						}
						else if (qtaDisponibile - qtaMovimentata < scortaMinima)
						{
							messageList.Add(new MessageItem("Attenzione, l'articolo {0} andrà in sotto scorta nel deposito {1}", -1, MessageType.Warning, riga.Articolo, deposito));
						}
					}
				}
			}
		}

		#region Private Methods

		/// <summary>
		/// Builds one request per document row (article, calculation depot, document type and id).
		/// It then asks the availability source matching the control type for its detail rows, at
		/// the date from DeterminaDataCalcolo. A control type outside the three cases returns null.
		/// Rows with no unloading depot are still sent, with an empty depot.
		/// </summary>
		private List<RigaDisponibileDettaglio> CalcolaDisponibileDettagliato(DocumentoCommonEntity documentoEntity, IEnumerable<RigaDocumentoBase> righeDocumento, TipoControlloDisponibilita tipoControlloDisponibilita)
		{
			List<RigaArticoloDeposito> righeArticolo = new List<RigaArticoloDeposito>();
			List<RigaDisponibileDettaglio> righeDisponibili = null;

			foreach (RigaDocumentoBase riga in righeDocumento)
			{
				RigaArticoloDeposito rigaArticolo = new RigaArticoloDeposito();
				rigaArticolo.Articolo = riga.Articolo;
				// The depot's location flag is not needed here and is discarded.
				bool t = false;
				rigaArticolo.Deposito = this.DeterminaDepositoCalcolo(riga, ref t);
				rigaArticolo.TipoDocumento = documentoEntity.TipoDocumento;
				rigaArticolo.IdDocumento = documentoEntity.IdDocumento;
				if (riga is Operativi.RigaDocumentoOperativo)
				{
					var rigaOp = (Operativi.RigaDocumentoOperativo)riga;
					// For operative rows, the expected availability date is the confirmed delivery
					// date, or the requested one when the confirmed date is a null date.
					rigaArticolo.DataPresuntoDisponibile = DBHelper.IsNullDate(rigaOp.DataPresConsegnaConfermata) ? rigaOp.DataPresConsegnaRichiesta : rigaOp.DataPresConsegnaConfermata;
				}
				rigaArticolo.State = EntityState.Added;
				righeArticolo.Add(rigaArticolo);
			}

			switch (tipoControlloDisponibilita)
			{
				case TipoControlloDisponibilita.Disponibile: righeDisponibili = this.GetDisponibileDettagli(righeArticolo, DeterminaDataCalcolo(documentoEntity.DataDocumento, documentoEntity.DataRegistrazione)); break;
				case TipoControlloDisponibilita.PresuntoDisponibile: righeDisponibili = this.GetPresuntoDisponibileDettagli(righeArticolo, DeterminaDataCalcolo(documentoEntity.DataDocumento, documentoEntity.DataRegistrazione)); break;
				case TipoControlloDisponibilita.Vendibile: righeDisponibili = this.GetVendibileDettagli(righeArticolo, DeterminaDataCalcolo(documentoEntity.DataDocumento, documentoEntity.DataRegistrazione)); break;
			}

			return righeDisponibili;
		}

		/// <summary>
		/// The document rows with their movement details, one entry per detail side: side 1 on
		/// Deposito1 signed by the first causal's availability flag, side 2 of a transfer on
		/// Deposito2 signed by the second causal (or opposite to side 1 when there is none), so an
		/// unload is negative. A row with no detail gives one placeholder entry with its own base
		/// quantity. Entries of the same article, depot, lot, serial, variants, coordinates,
		/// attribute and job are merged into one, their quantities summed: two rows unloading 2 and
		/// 3 of one lot are checked as one unload of 5.
		/// </summary>
		private List<RigaDocumentoDettagliata> GetRigheAccorpate(IEnumerable<RigaDocumentoBase> righeDocumento, IEnumerable<RigaDettaglioMovimentazioneBase> dettagliMovimentazione)
		{
			List<RigaDocumentoDettagliata> righeDettagliate = new List<RigaDocumentoDettagliata>();
			// A null detail list is treated as empty, so every row becomes a single entry built
			// from the row alone.
			List<RigaDettaglioMovimentazioneBase> dettagli = dettagliMovimentazione == null ? new List<RigaDettaglioMovimentazioneBase>() : dettagliMovimentazione.ToList();

			foreach (RigaDocumentoBase riga in righeDocumento)
			{
				int segno1 = (int)riga.Causale1_FlagQtaDisponibile;
				int segno2 = !string.IsNullOrWhiteSpace(riga.Causale2) ? (int)riga.Causale2_FlagQtaDisponibile : -segno1;
				// Details are matched to their row by IdRiga.
				List<RigaDettaglioMovimentazioneBase> dettagliRiga = dettagli.Where(a => a.IdRiga == riga.IdRiga).ToList();

				if (dettagliRiga.Count == 0)
				{
					RigaDocumentoDettagliata rigaSenzaDettagli = this.CreaRigaDettagliata(riga, null, riga.Deposito1, riga.Deposito1_NumeroCoordinate);
					rigaSenzaDettagli.QuantitaDettaglio = riga.Quantita * segno1;
					rigaSenzaDettagli.QuantitaDettaglioBase = riga.QuantitaBase * segno1;
					righeDettagliate.Add(rigaSenzaDettagli);
					continue;
				}

				foreach (RigaDettaglioMovimentazioneBase dettaglio in dettagliRiga)
				{
					// Only detail number 2 is the second side; any other number is treated as side
					// 1.
					bool secondoLato = dettaglio.NrDettaglio == 2;
					int segno = secondoLato ? segno2 : segno1;
					RigaDocumentoDettagliata rigaDettagliata = this.CreaRigaDettagliata(riga, dettaglio, secondoLato ? riga.Deposito2 : riga.Deposito1, secondoLato ? riga.Deposito2_NumeroCoordinate : riga.Deposito1_NumeroCoordinate);
					rigaDettagliata.QuantitaDettaglio = dettaglio.QtaDettaglio * segno;
					rigaDettagliata.QuantitaDettaglioBase = dettaglio.QtaDettaglioBase * segno;
					righeDettagliate.Add(rigaDettagliata);
				}
			}

			// Null attribute and job values are grouped with empty ones. The merged entry is the
			// first entry object of its group, with only its quantities overwritten by the sums.
			// Its other fields, such as NrDettaglio and the row number, are those of that first
			// entry.
			return righeDettagliate
				.GroupBy(a => new
				{
					a.Articolo, a.Deposito1, a.IdLotto, a.IdMatricola,
					a.IdVariante1, a.IdVariante2, a.IdVariante3, a.IdVariante4, a.IdVariante5,
					a.IdCoordinataX, a.IdCoordinataY, a.IdCoordinataZ, a.IdCoordinataW,
					Attributo = a.Attributo ?? "", Commessa = a.Commessa ?? "", SottoCommessa = a.SottoCommessa ?? ""
				})
				.Select(g =>
				{
					RigaDocumentoDettagliata prima = g.First();
					prima.QuantitaDettaglio = g.Sum(a => a.QuantitaDettaglio);
					prima.QuantitaDettaglioBase = g.Sum(a => a.QuantitaDettaglioBase);
					return prima;
				})
				.ToList();
		}

		/// <summary>
		/// One entry of GetRigheAccorpate: the row's article, causals and management flags with the
		/// detail's lot, serial, variants, coordinates, attribute and job (all empty without a
		/// detail), on the given depot and its number of coordinates.
		/// </summary>
		private RigaDocumentoDettagliata CreaRigaDettagliata(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase dettaglio, string deposito, int numeroCoordinate)
		{
			// Deposito1 holds the depot of the entry's side, so a side-2 entry carries the row's
			// Deposito2 there. Deposito2 is copied from the row unchanged.
			return new RigaDocumentoDettagliata
			{
				IdRiga = riga.IdRiga,
				NumeroRiga = riga.NumeroRiga,
				Articolo = riga.Articolo,
				UnitaMisura = riga.UnitaMisura,
				Causale1 = riga.Causale1,
				Causale2 = riga.Causale2,
				Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile,
				Causale2_FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile,
				Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito,
				Causale2_MovimentoDaDepositoADeposito = riga.Causale2_MovimentoDaDepositoADeposito,
				Deposito1 = deposito,
				NumeroCoordinate = numeroCoordinate,
				Deposito2 = riga.Deposito2,
				QuantitaRiga = riga.Quantita,
				QuantitaRigaBase = riga.QuantitaBase,
				GestitoLotti = riga.GestitoLotti,
				GestitoMatricole = riga.GestitoMatricole,
				MatricoleAutomatiche = riga.MatricoleAutomatiche,
				MatricoleCaricoAutomatico = riga.MatricoleCaricoAutomatico,
				MatricoleScaricoAutomatico = riga.MatricoleScaricoAutomatico,
				GestitoVarianti = riga.GestitoVarianti,
				NumeroVarianti = riga.NumeroVarianti,
				GestisceUbicazioni = riga.GestisceUbicazioni,
				NrDettaglio = dettaglio != null ? dettaglio.NrDettaglio : 0,
				NrDettaglioMovimentazione = dettaglio != null ? dettaglio.NrDettaglioMovimentazione : 0,
				IdLotto = dettaglio != null ? dettaglio.IdLotto : 0,
				Lotto = dettaglio != null ? dettaglio.Lotto : string.Empty,
				IdMatricola = dettaglio != null ? dettaglio.IdMatricola : 0,
				Matricola = dettaglio != null ? dettaglio.Matricola : string.Empty,
				IdVariante1 = dettaglio != null ? dettaglio.IdVariante1 : 0,
				IdVariante2 = dettaglio != null ? dettaglio.IdVariante2 : 0,
				IdVariante3 = dettaglio != null ? dettaglio.IdVariante3 : 0,
				IdVariante4 = dettaglio != null ? dettaglio.IdVariante4 : 0,
				IdVariante5 = dettaglio != null ? dettaglio.IdVariante5 : 0,
				Variante1 = dettaglio != null ? dettaglio.Variante1 : string.Empty,
				Variante2 = dettaglio != null ? dettaglio.Variante2 : string.Empty,
				Variante3 = dettaglio != null ? dettaglio.Variante3 : string.Empty,
				Variante4 = dettaglio != null ? dettaglio.Variante4 : string.Empty,
				Variante5 = dettaglio != null ? dettaglio.Variante5 : string.Empty,
				IdCoordinataX = dettaglio != null ? dettaglio.IdCoordinataX : 0,
				IdCoordinataY = dettaglio != null ? dettaglio.IdCoordinataY : 0,
				IdCoordinataZ = dettaglio != null ? dettaglio.IdCoordinataZ : 0,
				IdCoordinataW = dettaglio != null ? dettaglio.IdCoordinataW : 0,
				CoordinataX = dettaglio != null ? dettaglio.CoordinataX : string.Empty,
				CoordinataY = dettaglio != null ? dettaglio.CoordinataY : string.Empty,
				CoordinataZ = dettaglio != null ? dettaglio.CoordinataZ : string.Empty,
				CoordinataW = dettaglio != null ? dettaglio.CoordinataW : string.Empty,
				Attributo = dettaglio != null ? dettaglio.Attributo : string.Empty,
				Commessa = dettaglio != null ? dettaglio.Commessa : string.Empty,
				SottoCommessa = dettaglio != null ? dettaglio.SottoCommessa : string.Empty
			};
		}

		/// <summary>
		/// Compares one unload entry with availability of the chosen kind, taking the moved
		/// quantity as the absolute value of the net negative quantity. A placeholder entry is
		/// compared with the sum over all detail rows of its article and depot. Any other entry is
		/// compared with the first detail row matching every key field of the merge, or with 0 when
		/// none matches, so an unmatched combination always falls short.
		/// </summary>
		private void CheckDisponibileNoMatricole(TipoControlloDisponibilita tipoControlloDisponibilita, MessageList messageList, List<RigaDisponibileDettaglio> disponibileDettagli, RigaDocumentoDettagliata rigaDettaglio)
		{
			RigaDisponibileDettaglio disponibileDettaglio = null;
			decimal qtaMovimentata = Math.Abs(rigaDettaglio.QuantitaDettaglioBase);
			decimal qtaDisponibile = default(decimal);
			switch (tipoControlloDisponibilita)
			{
				case TipoControlloDisponibilita.Disponibile:
					// se è un dettaglio fittizio lo trovo senza filtrarlo
					if (rigaDettaglio.IsDettaglioFittizio)
						qtaDisponibile = disponibileDettagli.Where(a => a.Articolo == rigaDettaglio.Articolo && a.Deposito == rigaDettaglio.Deposito1)
							.Sum(a => a.QtaDisponibile);
					else
					{
						disponibileDettaglio = disponibileDettagli.Where(a =>
							 a.Articolo == rigaDettaglio.Articolo && a.Deposito == rigaDettaglio.Deposito1 &&
							 a.IdLotto == rigaDettaglio.IdLotto &&
							 a.IdMatricola == rigaDettaglio.IdMatricola &&
							 a.IdVariante1 == rigaDettaglio.IdVariante1 && a.IdVariante2 == rigaDettaglio.IdVariante2 && a.IdVariante3 == rigaDettaglio.IdVariante3 && a.IdVariante4 == rigaDettaglio.IdVariante4 && a.IdVariante5 == rigaDettaglio.IdVariante5 &&
							 a.IdCoordinataX == rigaDettaglio.IdCoordinataX && a.IdCoordinataY == rigaDettaglio.IdCoordinataY && a.IdCoordinataZ == rigaDettaglio.IdCoordinataZ && a.IdCoordinataW == rigaDettaglio.IdCoordinataW &&
							 (a.Attributo ?? "") == (rigaDettaglio.Attributo ?? "") && (a.Commessa ?? "") == (rigaDettaglio.Commessa ?? "") && (a.SottoCommessa ?? "") == (rigaDettaglio.SottoCommessa ?? "")).FirstOrDefault();
						if (disponibileDettaglio != null)
							qtaDisponibile = disponibileDettaglio.QtaDisponibile;
					}
					break;
				case TipoControlloDisponibilita.PresuntoDisponibile:
					// se è un dettaglio fittizio lo trovo senza filtrarlo
					if (rigaDettaglio.IsDettaglioFittizio)
						qtaDisponibile = disponibileDettagli.Where(a => a.Articolo == rigaDettaglio.Articolo && a.Deposito == rigaDettaglio.Deposito1)
							.Sum(a => a.QtaPresuntoDisponibile);
					else
					{
						disponibileDettaglio = disponibileDettagli.Where(a =>
							 a.Articolo == rigaDettaglio.Articolo && a.Deposito == rigaDettaglio.Deposito1 &&
							 a.IdLotto == rigaDettaglio.IdLotto &&
							 a.IdMatricola == rigaDettaglio.IdMatricola &&
							 a.IdVariante1 == rigaDettaglio.IdVariante1 && a.IdVariante2 == rigaDettaglio.IdVariante2 && a.IdVariante3 == rigaDettaglio.IdVariante3 && a.IdVariante4 == rigaDettaglio.IdVariante4 && a.IdVariante5 == rigaDettaglio.IdVariante5 &&
							 a.IdCoordinataX == rigaDettaglio.IdCoordinataX && a.IdCoordinataY == rigaDettaglio.IdCoordinataY && a.IdCoordinataZ == rigaDettaglio.IdCoordinataZ && a.IdCoordinataW == rigaDettaglio.IdCoordinataW &&
							 (a.Attributo ?? "") == (rigaDettaglio.Attributo ?? "") && (a.Commessa ?? "") == (rigaDettaglio.Commessa ?? "") && (a.SottoCommessa ?? "") == (rigaDettaglio.SottoCommessa ?? "")).FirstOrDefault();
						if (disponibileDettaglio != null)
							qtaDisponibile = disponibileDettaglio.QtaPresuntoDisponibile;
					}
					break;
				case TipoControlloDisponibilita.Vendibile:
					// se è un dettaglio fittizio lo trovo senza filtrarlo
					if (rigaDettaglio.IsDettaglioFittizio)
						qtaDisponibile = disponibileDettagli.Where(a => a.Articolo == rigaDettaglio.Articolo && a.Deposito == rigaDettaglio.Deposito1)
							.Sum(a => a.QtaVendibile);
					else
					{
						disponibileDettaglio = disponibileDettagli.Where(a =>
							 a.Articolo == rigaDettaglio.Articolo && a.Deposito == rigaDettaglio.Deposito1 &&
							 a.IdLotto == rigaDettaglio.IdLotto &&
							 a.IdMatricola == rigaDettaglio.IdMatricola &&
							 a.IdVariante1 == rigaDettaglio.IdVariante1 && a.IdVariante2 == rigaDettaglio.IdVariante2 && a.IdVariante3 == rigaDettaglio.IdVariante3 && a.IdVariante4 == rigaDettaglio.IdVariante4 && a.IdVariante5 == rigaDettaglio.IdVariante5 &&
							 a.IdCoordinataX == rigaDettaglio.IdCoordinataX && a.IdCoordinataY == rigaDettaglio.IdCoordinataY && a.IdCoordinataZ == rigaDettaglio.IdCoordinataZ && a.IdCoordinataW == rigaDettaglio.IdCoordinataW &&
							 (a.Attributo ?? "") == (rigaDettaglio.Attributo ?? "") && (a.Commessa ?? "") == (rigaDettaglio.Commessa ?? "") && (a.SottoCommessa ?? "") == (rigaDettaglio.SottoCommessa ?? "")).FirstOrDefault();
						if (disponibileDettaglio != null)
							qtaDisponibile = disponibileDettaglio.QtaVendibile;
					}
					break;
			}

			// Equal quantities pass. Example: an entry of -5 with 3 available gives 3 < 5 and a
			// message. GeneraMessaggioDettaglio may return null, and then nothing is added.
			if (qtaDisponibile < qtaMovimentata)
			{
				MessageItem messaggio = this.GeneraMessaggioDettaglio(tipoControlloDisponibilita, rigaDettaglio);
				if (messaggio != null)
					messageList.Add(messaggio);
			}
		}

		#endregion

	}
}
