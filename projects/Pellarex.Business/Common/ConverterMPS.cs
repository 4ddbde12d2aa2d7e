/*
 * Builds a PianoMPSEntity from an OrdineDaClienteEntity. Convert fills the header with
 * ConvertTesta, then the rows with ConvertRighe, and returns the destination entity given to the
 * base constructor. The order matters because ConvertRighe uses the header's Commessa and
 * SottoCommessa as fallbacks, and ConvertTesta may just have set them. Each source row becomes one
 * new destination row. Any causal, depot, priority, delivery date or job code the source row lacks
 * is taken from the plan's Impostazioni or header. Parent-row links are updated in a last pass,
 * once every row exists.
 */
using System;
using Pellarex.Produzione;
using Pellarex.EstroAF;
using Pellarex.Vendite;
using Pellarex.Operativi;
using System.Linq;

namespace Pellarex.Common
{
	// STD- ReachExtended 
	public class ConverterMPS : ConverterBase
	{
		#region Constructor


		public ConverterMPS(OrdineDaClienteEntity entitySorgente, PianoMPSEntity entityDestinazione) : base(entitySorgente, entityDestinazione)
		{

		}

		public PianoMPSEntity Convert(DataParameters param)
		{
			// Runs the header step before the rows so that the row fallbacks see the Commessa and
			// SottoCommessa it may set.
			ConvertTesta();
			ConvertRighe();
			return (PianoMPSEntity)mEntityDestinazioneBase;
		}

		/// <summary>
		/// A source value that is null or only spaces leaves the plan's existing Commessa or
		/// SottoCommessa as it was instead of clearing it. Each of the two fields is decided on its
		/// own.
		/// </summary>
		public virtual void ConvertTesta()
		{
			// Commessa/Sottocommessa
			string comm = ((DocumentoOperativoEntity)(DocumentoVenditaEntity)mEntitySorgenteBase).Commessa;
			string subComm = ((DocumentoOperativoEntity)(DocumentoVenditaEntity)mEntitySorgenteBase).Sottocommessa;

			((PianoMPSEntity)mEntityDestinazioneBase).Commessa = (!String.IsNullOrWhiteSpace(comm)) ? comm : ((PianoMPSEntity)mEntityDestinazioneBase).Commessa;
			((PianoMPSEntity)mEntityDestinazioneBase).SottoCommessa = (!String.IsNullOrWhiteSpace(subComm)) ? subComm : ((PianoMPSEntity)mEntityDestinazioneBase).SottoCommessa;
		}

		// STD-14                                                            
		public override void ConvertRighe()
		{
			RigaDocumentoPianoMPS destinationRiga = null;
			int idDocSorgente = mEntitySorgenteBase.GetRigheDocumento<RigaDocumentoBase>().First().IdDocumento;
			foreach (RigaDocumentoBase sourceRiga in mEntitySorgenteBase.GetRigheDocumento<RigaDocumentoBase>())
			{
				// A fresh row is created and added to the destination collection before any of its
				// fields are set.
				destinationRiga = (RigaDocumentoPianoMPS)mEntityDestinazioneBase.GetRigheDocumento<RigaDocumentoPianoMPS>().CreateRow();
				mEntityDestinazioneBase.GetRigheDocumento<RigaDocumentoPianoMPS>().Add(destinationRiga);
				// RigaCollegata is copied only when the source row has a positive IdRiga.
				// Otherwise the new row keeps the value CreateRow gave it.
				if (sourceRiga.IdRiga > 0)
				{
					destinationRiga.RigaCollegata = sourceRiga.RigaCollegata;
				}

				destinationRiga.Articolo = sourceRiga.Articolo;
				destinationRiga.Descrizione = sourceRiga.Descrizione;
				destinationRiga.UnitaMisura = sourceRiga.UnitaMisura;
				destinationRiga.UnitaMisuraBase = sourceRiga.UnitaMisuraBase;
				// Quantita takes the source's quantity still to fulfil, not its ordered quantity.
				destinationRiga.Quantita = ((RigaDocumentoOperativo)sourceRiga).QuantitaDaEvadere;
				// The base quantity is the quantity to fulfil times the conversion factor, then
				// rounded. For example, 4 to fulfil with factor 12 gives ArrotondaQuantita(48).
				destinationRiga.QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumentoOperativo)sourceRiga).QuantitaDaEvadere * sourceRiga.FattoreConversione);
				destinationRiga.FattoreConversione = sourceRiga.FattoreConversione;
				destinationRiga.FattoreConversioneVariabile = sourceRiga.FattoreConversioneVariabile;

				// The causal and its three flags are taken as one block, either all from the
				// source row or all from the plan's Impostazioni, so the flags always belong to
				// the causal that was chosen.
				if (!String.IsNullOrWhiteSpace(sourceRiga.Causale1))
				{
					destinationRiga.Causale1 = sourceRiga.Causale1;
					destinationRiga.Causale1_FlagQtaDisponibile = sourceRiga.Causale1_FlagQtaDisponibile;
					destinationRiga.Causale1_MovimentoAValore = sourceRiga.Causale1_MovimentoAValore;
					destinationRiga.Causale1_MovimentoDaDepositoADeposito = sourceRiga.Causale1_MovimentoDaDepositoADeposito;
				}
				else
				{
					destinationRiga.Causale1 = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Causale;
					destinationRiga.Causale1_FlagQtaDisponibile = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Causale_FlagQtaDisponibile;
					destinationRiga.Causale1_MovimentoAValore = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Causale_MovimentoAValore;
					destinationRiga.Causale1_MovimentoDaDepositoADeposito = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Causale_MovimentoDaDepositoADeposito;

				}

				// The depot and its location settings follow the same rule: all from the source
				// row, or all from Impostazioni when the source depot is blank.
				if (!String.IsNullOrWhiteSpace(sourceRiga.Deposito1))
				{
					destinationRiga.Deposito1 = sourceRiga.Deposito1;
					destinationRiga.Deposito1_GestisceUbicazioni = sourceRiga.Deposito1_GestisceUbicazioni;
					destinationRiga.Deposito1_NumeroCoordinate = sourceRiga.Deposito1_NumeroCoordinate;
					destinationRiga.Deposito1_UbicazioniFacoltative = sourceRiga.Deposito1_UbicazioniFacoltative;
				}
				else
				{
					destinationRiga.Deposito1 = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Deposito;
					destinationRiga.Deposito1_GestisceUbicazioni = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Deposito_GestisceUbicazioni;
					destinationRiga.Deposito1_NumeroCoordinate = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Deposito_NumeroCoordinate;
					destinationRiga.Deposito1_UbicazioniFacoltative = ((PianoMPSEntity)mEntityDestinazioneBase).Impostazioni.Deposito_UbicazioniFacoltative;
				}

				destinationRiga.GestitoLotti = sourceRiga.GestitoLotti;
				destinationRiga.GestitoVarianti = sourceRiga.GestitoVarianti;
				destinationRiga.NumeroVarianti = sourceRiga.NumeroVarianti;
				
				destinationRiga.LottiAutomatici = sourceRiga.LottiAutomatici;
				destinationRiga.GeneraCodiceLottoPreSalvataggio = sourceRiga.GeneraCodiceLottoPreSalvataggio;
				destinationRiga.ClasseNumerazioneLotti = sourceRiga.ClasseNumerazioneLotti;

				destinationRiga.GestitoMatricole = sourceRiga.GestitoMatricole;
				destinationRiga.MatricoleAutomatiche = sourceRiga.MatricoleAutomatiche;
				destinationRiga.GeneraCodiceMatricolaPreSalvataggio = sourceRiga.GeneraCodiceMatricolaPreSalvataggio;
				destinationRiga.ClasseNumerazioneMatricole = sourceRiga.ClasseNumerazioneMatricole;

				destinationRiga.IdRevisioneSemilavorato = ((RigaDocumentoOperativo)sourceRiga).IdRevisioneSemilavorato;


				// The source row must also be a RigaDocumentoOrdineDaCliente. With any other type
				// the as-cast yields null and reading the property throws.
				destinationRiga.DepositoDefault = (sourceRiga as RigaDocumentoOrdineDaCliente).DepositoDefault;

				// A source priority of 0 falls back to the plan header's Priorita, but only when
				// that is non-zero. If both are 0, the row keeps its created value. For example,
				// source 0 and header 3 give 3, while source 5 gives 5.
				if ((sourceRiga as RigaDocumentoOrdineDaCliente).Priorita == 0)
				{
					if (((PianoMPSEntity)mEntityDestinazioneBase).Priorita != 0)
					{
						destinationRiga.Priorita = ((PianoMPSEntity)mEntityDestinazioneBase).Priorita;
					}
				}
				else
				{
					destinationRiga.Priorita = (sourceRiga as RigaDocumentoOrdineDaCliente).Priorita;
				}
				destinationRiga.Provenienza = (sourceRiga as RigaDocumentoOrdineDaCliente).Provenienza;


				// Delivery date precedence is the confirmed date, then the requested date, then
				// the plan header's DataPresConsegna. If all three are null dates, the row's date
				// is left unset.
				if (DBHelper.IsNullDate(((RigaDocumentoOperativo)sourceRiga).DataPresConsegnaConfermata))
				{
					if (DBHelper.IsNullDate(((RigaDocumentoOperativo)sourceRiga).DataPresConsegnaRichiesta))
					{
						if (!DBHelper.IsNullDate(((PianoMPSEntity)mEntityDestinazioneBase).DataPresConsegna))
						{
							destinationRiga.DataPresConsegna = ((PianoMPSEntity)mEntityDestinazioneBase).DataPresConsegna;
						}
					}
					else
					{
						destinationRiga.DataPresConsegna = ((RigaDocumentoOperativo)sourceRiga).DataPresConsegnaRichiesta;
					}
				}
				else
				{
					destinationRiga.DataPresConsegna = ((RigaDocumentoOperativo)sourceRiga).DataPresConsegnaConfermata;
				}

				// The row's own job code wins over the header's. If both are blank, the field
				// keeps its created value. Commessa and SottoCommessa are resolved independently,
				// so a row can take one from itself and the other from the header.
				if (!String.IsNullOrWhiteSpace(((RigaDocumentoOperativo)sourceRiga).Commessa))
				{
					destinationRiga.Commessa = ((RigaDocumentoOperativo)sourceRiga).Commessa;
				}
				else if (!String.IsNullOrWhiteSpace(((PianoMPSEntity)mEntityDestinazioneBase).Commessa))
				{
					destinationRiga.Commessa = ((PianoMPSEntity)mEntityDestinazioneBase).Commessa;
				}
				if (!String.IsNullOrWhiteSpace(((RigaDocumentoOperativo)sourceRiga).Sottocommessa))
				{
					destinationRiga.SottoCommessa = ((RigaDocumentoOperativo)sourceRiga).Sottocommessa;
				}
				else if (!String.IsNullOrWhiteSpace(((PianoMPSEntity)mEntityDestinazioneBase).SottoCommessa))
				{
					destinationRiga.SottoCommessa = ((PianoMPSEntity)mEntityDestinazioneBase).SottoCommessa;
				}

				// The flag is set only on the movement details added for this row. The
				// source's full Quantita is used here, not the
				// quantity to fulfil.
				if (sourceRiga.DettaglioFittizio)
				{
					// Counting first lets Skip select only what AggiungiDettagli appended. For
					// example, with 7 details already present and 2 added, only the 8th and 9th
					// are flagged.
					int numDettagliPrecedenti = mEntityDestinazioneBase.DettagliMovimentazione.Count();
					mEntityDestinazioneBase.AggiungiDettagli(destinationRiga);
					mEntityDestinazioneBase.DettagliMovimentazione.Skip(numDettagliPrecedenti).ToList().ForEach(a => a.DettaglioFittizioDaImportazione = true);
					ConvertDettagliEvasione(destinationRiga, sourceRiga, sourceRiga.Quantita, sourceRiga.QuantitaBase, 1, 1, 1, 1);
				}
				else
				{
					// A row that is not fictitious has its movement details converted from the
					// source row instead.
					ConvertDettagliMovimentazione(destinationRiga, sourceRiga);
				}
			}

			// The parent links run as a second pass, after all destination rows exist, and only
			// for source rows whose RigaCollegata is greater than 0.
			var righeAggregate = mEntitySorgenteBase.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.RigaCollegata > 0);
			foreach (RigaDocumentoBase sRiga in righeAggregate)
			{
				AggiornaLinkPadre(mEntityDestinazioneBase, sRiga);
			}
		}
		#endregion
	}
}
