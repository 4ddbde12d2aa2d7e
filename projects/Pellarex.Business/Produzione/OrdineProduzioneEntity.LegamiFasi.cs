/*
 * Fills the production order's rows from bill-of-materials data and builds the movement-detail
 * parameters for them. SetProdottofinitoCompleto calls SetProdottofinito to copy finished-product
 * data onto the entity, then sets revision, valuation and deposit. PreparaRigaLegameTesta later
 * reads those entity fields to build head row 1, whose unit value is derived back from
 * TotaleCostoOrdine. SetRigaLegamiDocumentoOrdineProduzione and
 * SetRigaFasiDocumentoOrdineProduzione copy a result object onto a component or phase row and both
 * end with CalcolaTotali(null); the phase setter also re-points a component row that still refers
 * to the source phase. The entity's PrelievoWIP flag decides which deposit goes on side 2 of
 * component rows and whether GeneraParametriDettagli rewrites the base parameters.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Produzione;
using Pellarex.Tabelle;

namespace Pellarex.Produzione
{
    public partial class OrdineProduzioneEntity : DocumentoCommonEntity
    {
		#region Funzioni

		/// <summary>
		/// Returns the base parameters unchanged when PrelievoWIP is true. Otherwise it turns them
		/// into a single-sided unload of the component: side 1 gets the row's raw-material unload
		/// causale and a deposit chosen by cambioDepositi, and side 2 is blanked. In that branch
		/// the row must be a RigaLegamiDocumentoOrdineProduzione, or the cast below throws
		/// InvalidCastException.
		/// </summary>
		public ParametriDettagli GeneraParametriDettagli(RigaDocumentoBase rigaDocumentoBase, Boolean cambioDepositi)
		{
			// The base always receives false, so cambioDepositi never reaches it; any deposit swap
			// happens only in the non-PrelievoWIP branch here.
			ParametriDettagli parametriDettagli = base.GeneraParametriDettagli(rigaDocumentoBase, false);

			if (!PrelievoWIP)
			{
				//causale dalla riga e deposito diverso in base se c'è l'accettazione
				parametriDettagli.Causale1 = ((RigaLegamiDocumentoOrdineProduzione)rigaDocumentoBase).CausaleScaricoMateriePrime;
				// The unload is a plain movement out of one deposit, not a transfer, and its
				// available-quantity flag is Negativo.
				parametriDettagli.Causale1_MovimentoDaDepositoADeposito = false;
				parametriDettagli.Causale1_FlagQtaDisponibile = Segno.Negativo;

				// With cambioDepositi the unload reads the row's Deposito2 side. When the row was
				// last filled by SetRigaLegamiDocumentoOrdineProduzione with PrelievoWIP false,
				// Deposito2 is a copy of the result's Deposito1, so both choices name the same
				// deposit.
				if (cambioDepositi)
				{
					parametriDettagli.Deposito1 = rigaDocumentoBase.Deposito2;
					parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito2_GestisceUbicazioni;
					parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito2_NumeroCoordinate;
				}
				else
				{
					parametriDettagli.Deposito1 = rigaDocumentoBase.Deposito1;
					parametriDettagli.Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito1_GestisceUbicazioni;
					parametriDettagli.Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito1_NumeroCoordinate;
				}
				//Tutto vuoto
				parametriDettagli.Causale2 = "";
				// Side 2 is emptied so that only one movement, out of Deposito1, is described.
				parametriDettagli.Causale2_MovimentoDaDepositoADeposito = false;
				parametriDettagli.Causale2_FlagQtaDisponibile = Segno.Nessuno;
				parametriDettagli.Deposito2 = "";
				parametriDettagli.Deposito2_GestisceUbicazioni = false;
				parametriDettagli.Deposito2_NumeroCoordinate = 0;
			}
			return parametriDettagli;
		}

		/// <summary>
		/// Builds head-row parameters from scratch without calling the base. Detail collections and
		/// flags come from the entity's head-level properties, and item, quantity, lot, serial and
		/// variant data come from the row. Side 1 is copied straight from the row's side 1 and side
		/// 2 is always blank. IsReadOnly is true only when EntityState is None; fromImportazione is
		/// passed through and FromMorphing is always false.
		/// </summary>
		public ParametriDettagli GeneraParametriDettagliTesta(RigaDocumentoBase rigaDocumentoBase, Boolean fromImportazione)
		{
			/*
			 * I parametri della testata vengono impostati all'inverso rispetto al carico del prodotto finito/semilavorato
			 * Esempio: se dentro la riga di testata Deposito1 ha valore impostato vuol dire che nella riga di testata 
			 * Deposito1 andrò a mettere quel valore come Deposito2 e viceversa, questo perchè per legarli alla testata 
			 * devo invertirli in modo che quando viene letta la distinta si prendono le causali in giusto ordine
			 * */
			ParametriDettagli parametriDettagli = new ParametriDettagli
			{
				DettagliDiTesta = true,
				DettagliMovimentazione = this.DettagliMovimentazioneTesta,
				DettagliEvasione = this.DettaglioEvasioneTesta,
				DettagliMovimentazioneObbligatori = this.DettagliMovimentazioneObbligatoriTestaOP,
				CaricaDettagliAutomatici = this.CaricaDettagliAutomaticiTestaOP,

				IsReadOnly = EntityState == CardEntityState.None,

				TipoFamiglia = TipoFamiglia,
				TipoDocumento = TipoDocumento,
				FromMorphing = false,
				FromImportazione = fromImportazione,

				IdDocumento = rigaDocumentoBase.IdDocumento,
				DataRegistrazione = DataRegistrazione,

				IdRiga = rigaDocumentoBase.IdRiga,
				Articolo = rigaDocumentoBase.Articolo,
				Quantita = rigaDocumentoBase.Quantita,
				QuantitaBase = rigaDocumentoBase.QuantitaBase,
				FattoreConversione = rigaDocumentoBase.FattoreConversione,
				FattoreConversioneVariabile = rigaDocumentoBase.FattoreConversioneVariabile,
				UnitaMisura = rigaDocumentoBase.UnitaMisura,
				UnitaMisuraBase = rigaDocumentoBase.UnitaMisuraBase,
				ValoreUnitario = rigaDocumentoBase.ValoreUnitario,

				//Causale di carico prodotto finito
				Causale1 = rigaDocumentoBase.Causale1,
				Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito,
				Causale1_FlagQtaDisponibile = rigaDocumentoBase.Causale1_FlagQtaDisponibile,
				Deposito1 = rigaDocumentoBase.Deposito1,
				Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito1_GestisceUbicazioni,
				Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito1_NumeroCoordinate,

				//su deposito testa di ordine produzione solo Deposito1 e Deposito1_GestisceUbicazioni sono popolate
				Causale2 = "",
				Causale2_MovimentoDaDepositoADeposito = false,
				Causale2_FlagQtaDisponibile = Segno.Nessuno,
				Deposito2 = "",
				Deposito2_GestisceUbicazioni = false,
				Deposito2_NumeroCoordinate = 0,

				#region Gestione Lotti/Matricole/Varianti
				GestitoLotti = rigaDocumentoBase.GestitoLotti,
				LottiAutomatici = rigaDocumentoBase.LottiAutomatici,
				LottiCaricoAutomatico = rigaDocumentoBase.LottiCaricoAutomatico,
				LottiScaricoAutomatico = rigaDocumentoBase.LottiScaricoAutomatico,
				GeneraCodiceLottoPreSalvataggio = rigaDocumentoBase.GeneraCodiceLottoPreSalvataggio,
				ClasseNumerazioneLotti = rigaDocumentoBase.ClasseNumerazioneLotti,
				GestitoMatricole = rigaDocumentoBase.GestitoMatricole,
				MatricoleAutomatiche = rigaDocumentoBase.MatricoleAutomatiche,
				MatricoleCaricoAutomatico = rigaDocumentoBase.MatricoleCaricoAutomatico,
				MatricoleScaricoAutomatico = rigaDocumentoBase.MatricoleScaricoAutomatico,
				GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoBase.GeneraCodiceMatricolaPreSalvataggio,
				ClasseNumerazioneMatricole = rigaDocumentoBase.ClasseNumerazioneMatricole,
				MatricolaEsterna = rigaDocumentoBase.MatricolaEsterna,
				MatricolaEsternaObbligatoria = rigaDocumentoBase.MatricolaEsternaObbligatoria,
				GestitoVarianti = rigaDocumentoBase.GestitoVarianti,
				NumeroVarianti = rigaDocumentoBase.NumeroVarianti,
				#endregion

				DettaglioFittizio = rigaDocumentoBase.DettaglioFittizio,
			};

			// The linked document is taken from the first head fulfilment detail; with a null or
			// empty DettaglioEvasioneTesta the three link fields stay at their defaults.
			if (DettaglioEvasioneTesta != null && DettaglioEvasioneTesta.Count > 0)
			{
				parametriDettagli.TipoDocumentoCollegato = DettaglioEvasioneTesta.FirstOrDefault().TipoDocumentoCollegato;
				parametriDettagli.IdDocumentoCollegato = DettaglioEvasioneTesta.FirstOrDefault().IdDocumentoCollegato;
				parametriDettagli.IdRigaDocumentoCollegata = DettaglioEvasioneTesta.FirstOrDefault().IdRigaDocumentoCollegato;
			}

			return parametriDettagli;
		}

		/// <summary>
		/// Builds head row 1 from the entity's finished-product fields, so
		/// SetProdottofinitoCompleto and QuantitaDaProdurre should be set first. Quantity and base
		/// quantity are both QuantitaDaProdurre, with factor 1 and the same unit on both. Unit
		/// value is TotaleCostoOrdine divided by QuantitaDaProdurre, e.g. 250 over 10 gives 25;
		/// with a zero quantity the whole total is used so there is no division by zero. Side 1
		/// carries the warehouse causale and deposit; side 2 is blank.
		/// </summary>
		public RigaLegamiDocumentoOrdineProduzione PreparaRigaLegameTesta()
		{
            return new RigaLegamiDocumentoOrdineProduzione
            {
				IdDocumento = IdDocumento,
				IdRiga = 1,

				Articolo = ProdottoFinito,
                IdRevisioneSemilavorato = IdRevisioneProdottoFinito,
				Quantita = QuantitaDaProdurre,
				QuantitaBase = QuantitaDaProdurre,
				FattoreConversione = decimal.One,
				FattoreConversioneVariabile = false,
				UnitaMisura = UnitaMisura,
				UnitaMisuraBase = UnitaMisura,
				ValoreUnitario = (QuantitaDaProdurre != 0 ? TotaleCostoOrdine / QuantitaDaProdurre : TotaleCostoOrdine),

				//Causale di carico prodotto finito
				Causale1 = CausaleMagazzino,
				Causale1_MovimentoDaDepositoADeposito = CausaleMagazzino_MovimentoDaDepositoADeposito,
				Causale1_FlagQtaDisponibile = CausaleMagazzino_FlagQtaDisponibile,
				Deposito1 = Deposito,
				Deposito1_GestisceUbicazioni = Deposito_GestisceUbicazioni,
				Deposito1_NumeroCoordinate = Deposito_NumeroCoordinate,
				Deposito1_UbicazioniFacoltative = Deposito_UbicazioniFacoltative,

				//Tutto vuoto
				Causale2 = "",
				Causale2_MovimentoDaDepositoADeposito = false,
				Causale2_FlagQtaDisponibile = Segno.Nessuno,
				Deposito2 = "",
				Deposito2_GestisceUbicazioni = false,
				Deposito2_NumeroCoordinate = 0,
				Deposito2_UbicazioniFacoltative = false,

				#region Gestione Lotti/Matricole/Varianti
				GestitoLotti = GestitoLotti,
				LottiAutomatici = LottiAutomatici,
				LottiCaricoAutomatico = LottiCaricoAutomatico,
				LottiScaricoAutomatico = LottiScaricoAutomatico,
				GeneraCodiceLottoPreSalvataggio = GeneraCodiceLottoPreSalvataggio,
				ClasseNumerazioneLotti = ClasseNumerazioneLotti,
				GestitoMatricole = GestitoMatricole,
				MatricoleAutomatiche = MatricoleAutomatiche,
				MatricoleCaricoAutomatico = MatricoleCaricoAutomatico,
				MatricoleScaricoAutomatico = MatricoleScaricoAutomatico,
				GeneraCodiceMatricolaPreSalvataggio = GeneraCodiceMatricolaPreSalvataggio,
				ClasseNumerazioneMatricole = ClasseNumerazioneMatricole,
				GestitoVarianti = GestitoVarianti,
				NumeroVarianti = NumeroVarianti
				#endregion
			};
		}

		/// <summary>
		/// Imposta le informazioni del prodotto finito anche sulle riga della testata dell'ordine di produzione
		/// </summary>
		/// <param name="mDistintaBaseInfo"></param>
		public void SetProdottofinitoCompleto(DistintaBaseInfo mDistintaBaseInfo)
        {
            // Runs first. For an invalid info it only sets IdRevisioneProdottoFinito to 1, which
            // the next statement then replaces with mDistintaBaseInfo.IdRevisione in every case.
            SetProdottofinito(mDistintaBaseInfo);

            //la revisione viene aggiornata solo al cambio dell'articolo
            IdRevisioneProdottoFinito = mDistintaBaseInfo.IdRevisione;

            //distinta base di default 
            TipoValorizzazioneProdottoFinito = mDistintaBaseInfo.TipoValorizzazioneProdottoFinito;

			//depositi presi dalla navigazione locale o dall'impostazione della distinta di default
			if (!String.IsNullOrWhiteSpace(mDistintaBaseInfo.Deposito)) //se il codice dell'eventuale deposito è vuoto allora TUTTI IDati dei depositi dall'entità sono di tipo struttura
			{
				// Reached only for a non-blank deposit code; a blank code leaves all four deposit
				// fields and DepositoDefault as they were.
				Deposito = mDistintaBaseInfo.Deposito;
				Deposito_GestisceUbicazioni = mDistintaBaseInfo.Deposito_GestisceUbicazioni;
				Deposito_NumeroCoordinate = mDistintaBaseInfo.Deposito_NumeroCoordinate;
				Deposito_UbicazioniFacoltative = mDistintaBaseInfo.Deposito_UbicazioniFacoltative;

                DepositoDefault = Deposito;
			}

			// Copied whether or not a deposit code was supplied.
			UtilizzaDepositoAccettazione = mDistintaBaseInfo.UtilizzaDepositoAccettazione;
		}

        /// <summary>
        /// Copies unit, lot, serial, variant and valuation data from the info onto the entity only
        /// when IsValid is true; otherwise the only change is the revision reset to 1. Existing
        /// component and phase rows are not removed here.
        /// </summary>
        public void SetProdottofinito(DistintaBaseInfo mDistintaBaseInfo)
        {
            //NON CANCELLO TUTTE LE RIGHE LEGAME E LE RIGHE FASI
            //SE SONO ARRIVATO QUA, LA DISTINTA, LA NEUTRA, ED EVENTUALI IMPOSTAZIONI DI TESTA SUL PRODOTTO FINITO SONO STATE RICONTROLLATE E COMPLETATE CON GERARCHIA

            bool valida = mDistintaBaseInfo.IsValid;
            if (valida)
            {
                IsDistintaBase = mDistintaBaseInfo.IsDistintaBase;

                ProdottoFinitoNeutra = mDistintaBaseInfo.DistintaNeutra;
                UnitaMisura = mDistintaBaseInfo.UnitaMisura;
                GestitoLotti = mDistintaBaseInfo.GestitoLotti;
                LottiAutomatici = mDistintaBaseInfo.LottiAutomatici;
                GeneraCodiceLottoPreSalvataggio = mDistintaBaseInfo.GeneraCodiceLottoPreSalvataggio;
                ClasseNumerazioneLotti = mDistintaBaseInfo.ClasseNumerazioneLotti;
                GestitoMatricole = mDistintaBaseInfo.GestitoMatricole;
                MatricoleAutomatiche = mDistintaBaseInfo.MatricoleAutomatiche;
                GeneraCodiceMatricolaPreSalvataggio = mDistintaBaseInfo.GeneraCodiceMatricolaPreSalvataggio;
                ClasseNumerazioneMatricole = mDistintaBaseInfo.ClasseNumerazioneMatricole;
                GestitoVarianti = mDistintaBaseInfo.GestitoVarianti;
                NumeroVarianti = mDistintaBaseInfo.NumeroVarianti;

                LottiCaricoAutomatico = mDistintaBaseInfo.LottiCaricoAutomatico;
                LottiScaricoAutomatico = mDistintaBaseInfo.LottiScaricoAutomatico;
                MatricoleCaricoAutomatico = mDistintaBaseInfo.MatricoleCaricoAutomatico;
                MatricoleScaricoAutomatico = mDistintaBaseInfo.MatricoleScaricoAutomatico;

                // Total cost is the unit value times the quantity already on the entity, e.g. 12.5
                // × 8 = 100, so QuantitaDaProdurre must be set before this call;
                // PreparaRigaLegameTesta later divides it back to 12.5.
                TotaleCostoOrdine = mDistintaBaseInfo.ValoreUnitario * QuantitaDaProdurre;
                QuantitaRapportoDistinta = mDistintaBaseInfo.QuantitaRapportoDistinta;

                IdClasseCollaudo = mDistintaBaseInfo.IdClasseCollaudo;
            }
            else
            {
                // All other finished-product fields keep their previous values.
                IdRevisioneProdottoFinito = 1; 
            }
        }

		/// <summary>
		/// With a null result the row is left alone and only CalcolaTotali(null) runs. Otherwise
		/// the row's existing movement details are cleared first, since they belonged to the
		/// previous item. Then the item, lot/serial/variant flags, description, units, quantities
		/// and price are copied. Service rows stop there. Every other type also gets valuation,
		/// semi-finished link, scrap, conversion, phase link, causali and deposits, and non-note
		/// rows also get the expected usage date.
		/// </summary>
		public virtual void SetRigaLegamiDocumentoOrdineProduzione(RigaLegamiDocumentoOrdineProduzione rigaLegame, RigaDocumentoOrdineProduzioneLegamiResult result)
		{
            if (result != null)
            {
				//Nel caso di cambio articolo devo cancellare le eventuali 
				//movimentazioni/matricole/variabili/garanzie etc ecc
				CancellaDettagliMovimentazione(rigaLegame);

                //sempre distinta base
				rigaLegame.TipoFiglio = result.TipoFiglio;
				rigaLegame.Articolo = result.Articolo;
				rigaLegame.GestitoLotti = result.GestitoLotti;
				rigaLegame.LottiAutomatici = result.LottiAutomatici;
				rigaLegame.ClasseNumerazioneLotti = result.ClasseNumerazioneLotti;
				rigaLegame.LottiCaricoAutomatico = result.LottiCaricoAutomatico;
				rigaLegame.LottiScaricoAutomatico = result.LottiScaricoAutomatico;
				rigaLegame.GestitoMatricole = result.GestitoMatricole;
				rigaLegame.MatricoleAutomatiche = result.MatricoleAutomatiche;
				rigaLegame.ClasseNumerazioneMatricole = result.ClasseNumerazioneMatricole;
				rigaLegame.MatricoleCaricoAutomatico = result.MatricoleCaricoAutomatico;
				rigaLegame.MatricoleScaricoAutomatico = result.MatricoleScaricoAutomatico;
				rigaLegame.GestitoVarianti = result.GestitoVarianti;
				rigaLegame.NumeroVarianti = result.NumeroVarianti;

                rigaLegame.Descrizione = result.Descrizione;
				rigaLegame.UnitaMisura = result.UnitaMisura;
				rigaLegame.UnitaMisuraBase = result.UnitaMisuraBase;
				rigaLegame.Quantita = result.Quantita;
				rigaLegame.QuantitaBase = result.QuantitaBase;
				rigaLegame.ValoreUnitario = result.ValoreUnitario;
				// Total is the unit value times the quantity, e.g. 4.5 × 3 = 13.5.
				rigaLegame.Totale = (result.ValoreUnitario * result.Quantita);

				// The check uses the TipoFiglio just copied from the result.
				if (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Servizio)	//magari servono ancora alcuni parametri della testata.
                {
					rigaLegame.TipoValorizzazione = result.TipoValorizzazione;
					rigaLegame.TipoProvenienza = result.Provenienza;

					rigaLegame.IdRevisioneSemilavorato = result.IdRevisioneSemilavorato;
					rigaLegame.IdDistintaSemilavorato = result.IdDistintaSemilavorato;

					// A non-zero semi-finished distinta id marks the row as a semi-finished bill
					// of materials. A zero id does not reset TipoDistinta or IsDistintaBase, which
					// keep whatever the row already had.
					if (result.IdDistintaSemilavorato != 0)
					{
						rigaLegame.TipoDistinta = TipoDistintaBase.Semilavorato;
						rigaLegame.IsDistintaBase = true;
					}

					rigaLegame.PercentualeSfrido = result.PercentualeSfrido;
					rigaLegame.FattoreConversione = result.FattoreConversione;
					rigaLegame.FattoreConversioneVariabile = result.FattoreConversioneVariabile;

					rigaLegame.IdDistintaFase = result.IdDistintaFase;
					rigaLegame.IdRigaFase = result.IdRigaFase;
					rigaLegame.SequenzaFase = result.SequenzaFase;
					rigaLegame.CodiceFase = result.CodiceFase;
					rigaLegame.Nota = result.Nota;

					// The raw-material unload causale stored here is what GeneraParametriDettagli
					// puts on side 1 when PrelievoWIP is false.
					rigaLegame.CausaleScaricoMateriePrime = result.CausaleScaricoMateriePrime;
					rigaLegame.CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito = result.CausaleScaricoMateriePrime_MovimentoDaDepositoADeposito;
					rigaLegame.CausaleScaricoMateriePrime_FlagQtaDisponibile = result.CausaleScaricoMateriePrime_FlagQtaDisponibile;

					//Causale di carico prodotto finito
					rigaLegame.Causale1 = result.Causale1;
					rigaLegame.Causale1_MovimentoDaDepositoADeposito = result.Causale1_MovimentoDaDepositoADeposito;
					rigaLegame.Causale1_FlagQtaDisponibile = result.Causale1_FlagQtaDisponibile;
					rigaLegame.Deposito1 = result.Deposito1;
					rigaLegame.Deposito1_GestisceUbicazioni = result.Deposito1_GestisceUbicazioni;
					rigaLegame.Deposito1_NumeroCoordinate = result.Deposito1_NumeroCoordinate;
					rigaLegame.Deposito1_UbicazioniFacoltative = result.Deposito1_UbicazioniFacoltative;
					//scarico Prodotto Finito
					rigaLegame.Causale2 = result.Causale2;
					rigaLegame.Causale2_MovimentoDaDepositoADeposito = result.Causale2_MovimentoDaDepositoADeposito;
					rigaLegame.Causale2_FlagQtaDisponibile = result.Causale2_FlagQtaDisponibile;

					// With PrelievoWIP, side 2 takes the result's own Deposito2; without it, side
					// 2 repeats Deposito1, so the row's two deposit sides match.
					if (PrelievoWIP)
                    {
						rigaLegame.Deposito2 = result.Deposito2;
						rigaLegame.Deposito2_GestisceUbicazioni = result.Deposito2_GestisceUbicazioni;
						rigaLegame.Deposito2_NumeroCoordinate = result.Deposito2_NumeroCoordinate;
						rigaLegame.Deposito2_UbicazioniFacoltative = result.Deposito2_UbicazioniFacoltative;
					}
                    else
                    {
						rigaLegame.Deposito2 = result.Deposito1;
						rigaLegame.Deposito2_GestisceUbicazioni = result.Deposito1_GestisceUbicazioni;
						rigaLegame.Deposito2_NumeroCoordinate = result.Deposito1_NumeroCoordinate;
						rigaLegame.Deposito2_UbicazioniFacoltative = result.Deposito1_UbicazioniFacoltative;
					}

                    // Note rows get no expected usage date; other rows take the order's expected
                    // production start.
                    if (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Nota)
                        rigaLegame.DataPresuntoUtilizzo = DataPresuntoInizioProduzione;
                }
			}
            //ricalcolo totali ecc ecc

			//Custom
            CalcolaTotali(null);
		}

        /// <summary>
        /// Imposta la sequenza fase o imposta a 0 il riferimento tra la riga fase e la riga legame di produzione
        /// </summary>
        /// <param name="rigaLegame">Riga produzione</param>
        /// <param name="rigaFaseCollegata">La riga distinta da cui impostare la sequenza fase</param>
        public virtual void SetRigaLegameSequenzaFase(RigaLegamiDocumentoOrdineProduzione rigaLegame, RigaFaseOrdineProduzione rigaFaseCollegata)
        {
            // There are three cases. A non-zero sequence with a phase found copies the phase's row
            // id and code and keeps the sequence. A non-zero sequence with no phase clears id,
            // code and sequence. A zero sequence clears id and code and leaves the sequence at 0.
            if (rigaLegame.SequenzaFase != 0)
            {
                if (rigaFaseCollegata != null)
                {
                    rigaLegame.IdRigaFase = rigaFaseCollegata.IdRiga;
                    rigaLegame.CodiceFase = rigaFaseCollegata.CodiceFase;
                }
                else
                {
                    rigaLegame.IdRigaFase = 0;
                    rigaLegame.SequenzaFase = 0;
                    rigaLegame.CodiceFase = string.Empty;
                }
            }
            else
            {
                rigaLegame.IdRigaFase = 0;
                rigaLegame.CodiceFase = string.Empty;
            }
        }

        /// <summary>
        /// Inserts one note row per entry of note, linked to idRiga, and returns the running row
        /// number. With numeroRigaCorrente 0 the rows are added with numbers 1, 2, … and 0 is
        /// returned unchanged. Otherwise each note pre-increments the counter, so three notes after
        /// row 5 are added as 6, 7, 8 and 8 is returned. An empty list adds nothing and returns the
        /// input.
        /// </summary>
        public int InserisciNote(List<Nota> note, int numeroRigaCorrente, int idRiga)
        {
            RigaLegamiDocumentoOrdineProduzione newRowtry = null;

            for (int i = 0; i < note.Count; i++)
            {
                // The row is created from the entity's component row collection and added before
                // its fields are set.
                newRowtry = (RigaLegamiDocumentoOrdineProduzione)this.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().CreateRow();

                if (this.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Count() == 0 || this.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Count() <= numeroRigaCorrente || numeroRigaCorrente == 0)
                {
                    if (numeroRigaCorrente == 0)
                        this.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Add(newRowtry, i + 1);
                    else
                        this.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Add(newRowtry, ++numeroRigaCorrente);
                }
                else
                {
                    this.GetRigheDocumento<RigaLegamiDocumentoOrdineProduzione>().Add(newRowtry, ++numeroRigaCorrente);
                }

                // Every inserted row is an open Nota row whose RigaCollegata is idRiga, tying it
                // to the row that owns the notes.
                newRowtry.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                newRowtry.Descrizione = note[i].Descrizione;
                newRowtry.RigaChiusa = false;
                newRowtry.RigaChiusaManuale = false;
                newRowtry.RigaCollegata = idRiga;
            }

            return numeroRigaCorrente;
        }
        #endregion

        #region Funzioni Fasi Distinta

        /// <summary>
        /// Imposta le informazioni della fase di distinta base sulla fase di ordine di produzione, deve essere gestito il controllo se il lavoro è di tipo collaudo.<br/>Acquisto. L'entità Riga fase ordine produzione, rappresenta tutte queste tipologie (lavorazioni, trasferimenti, ecc...).
        /// </summary>
        /// <param name="result">Rappresenta i dati letti dalla distinta base in base all'articolo, le revisioni, eventuali fasi specificate, deposito utilizzato da questa riga e se utilizzate o no il deposito accettazione.</param>
        public virtual void SetRigaFasiDocumentoOrdineProduzione(RigaFaseOrdineProduzione rigaFase, RigaFaseDistintaBaseResult result)
        {
            // With a null result only CalcolaTotali(null) runs. Otherwise the phase gets its type,
            // source distinta ids, code and description, and its state is reset to NonIniziata.
            // The type decides the rest: Acquisto takes unit, unit cost and quantity; Collaudo and
            // Collegamento take resources, times, costs and quantity; any other type gets only the
            // common fields.
            if (result != null)
            {
                rigaFase.TipoRiga = result.TipoFaseProduzione;
                rigaFase.IdDistintaOriginale = result.IdDistintaOriginale;
                rigaFase.IdRigaDistintaOriginale = result.IdRigaDistintaOriginale;
                // Reset on every call, even for a phase that was already under way.
                rigaFase.StatoFase = StatoFaseProduzione.NonIniziata;

                rigaFase.CodiceFase = result.CodiceFase;
                rigaFase.Descrizione = result.Descrizione;

                switch (rigaFase.TipoRiga)
                {
                    case TipoFaseProduzione.Acquisto:
                        rigaFase.UnitaMisura = result.UnitaMisuraBase;
                        rigaFase.CostoUnitario = result.CostoUnitario;
                        // On explosion the result's quantity is used; otherwise the whole order
                        // quantity QuantitaDaProdurre.
                        if (result.EsplosioneDistinta)
                           rigaFase.QuantitaDaLavorare = result.Quantita; 
                        else
                            rigaFase.QuantitaDaLavorare = QuantitaDaProdurre;
                        break;
                    case TipoFaseProduzione.Collaudo:
                    case TipoFaseProduzione.Collegamento:
                        rigaFase.CentroLavoro = result.CentroLavoro;
                        rigaFase.Macchina = result.Macchina;
                        rigaFase.Personale = result.Operaio;
                        rigaFase.CostiOrari = result.ConsideraCostiOrari;
                        /*SE PROVENGO DALL'ESPLOSIONE DISTINTA ALLORA RININOMI IL TEMPO ED IL COSTO CON QUELLI DELLA DISTINTA*/
                        if (result.EsplosioneDistinta)
                        {
                            // Explosion values are taken as they stand, with no scaling by the
                            // order quantity.
                            rigaFase.QuantitaDaLavorare = result.Quantita;
                            rigaFase.TempoManodoperaPreventivo = result.TempoManodopera;
                            rigaFase.TempoLavorazionePreventivo = result.TempoLavorazione;
                            rigaFase.CostoManodoperaPreventivo = result.CostoManodopera;
                            rigaFase.CostoLavorazionePreventivo = result.CostoLavorazione;
                        }
                        else
                        {
                            /*Se prelevo dalla distinta e la fase è di tipo Collaudo ho necessità di fargli moltiplicare per il rapporto dei semilavorati
                             * questo perchè collaudo viaggia su queste aliquote */

                            if (rigaFase.TipoRiga == TipoFaseProduzione.Collaudo)
                            {
                                // For Collaudo read from the distinta, the times are multiplied by
                                // the order quantity and rounded half away from zero to an int,
                                // e.g. 12.5 × 3 = 37.5 becomes 38.
                                rigaFase.TempoManodoperaPreventivo = (int)Math.Round(result.TempoManodopera * QuantitaDaProdurre, MidpointRounding.AwayFromZero);
                                rigaFase.TempoLavorazionePreventivo = (int)Math.Round(result.TempoLavorazione * QuantitaDaProdurre, MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                // Collegamento times are taken unscaled.
                                rigaFase.TempoManodoperaPreventivo = result.TempoManodopera;
                                rigaFase.TempoLavorazionePreventivo = result.TempoLavorazione;
                            }

                            // Hourly costs are derived from the times just set. Non-hourly costs
                            // are copied, and for Collaudo they are scaled by the order quantity.
                            if (result.ConsideraCostiOrari)
                            {
                                if (result.EsplosioneDistinta)
                                {
                                    rigaFase.CostoManodoperaPreventivo = result.CostoManodopera;
                                    rigaFase.CostoLavorazionePreventivo = result.CostoLavorazione;
                                }
                                else
                                {
                                    // The time is cast to decimal before dividing by 3600 so the
                                    // division is not done on integers. A rate of 36 with a time
                                    // of 600 gives 36 × 600 / 3600 = 6, whereas 600 / 3600 in
                                    // integers would be 0.
                                    rigaFase.CostoManodoperaPreventivo = result.CostoManodopera * ((decimal)rigaFase.TempoManodoperaPreventivo / 3600);
                                    rigaFase.CostoLavorazionePreventivo = result.CostoLavorazione * ((decimal)rigaFase.TempoLavorazionePreventivo / 3600);
                                }
                            }
                            else
                            {
                                /*Se prelevo dalla distinta e la fase è di tipo Collaudo ho necessità di fargli moltiplicare per il rapporto dei semilavorati
                                 * questo perchè collaudo viaggia su queste aliquote */

                                if (rigaFase.TipoRiga == TipoFaseProduzione.Collaudo)
                                {
                                    // Collaudo flat costs scale with the order quantity, e.g. 2 ×
                                    // 10 = 20.
                                    rigaFase.CostoManodoperaPreventivo = result.CostoManodopera * QuantitaDaProdurre;
                                    rigaFase.CostoLavorazionePreventivo = result.CostoLavorazione * QuantitaDaProdurre;
                                }
                                else
                                {
                                    rigaFase.CostoManodoperaPreventivo = result.CostoManodopera;
                                    rigaFase.CostoLavorazionePreventivo = result.CostoLavorazione;
                                }

                            }
                            // A non-zero result quantity wins. With zero, Collegamento works 1 and
                            // Collaudo works the whole order quantity.
                            if (result.Quantita != 0)
                            {
                                rigaFase.QuantitaDaLavorare = result.Quantita;
                            }
                            else
                            {
                                if (rigaFase.TipoRiga == TipoFaseProduzione.Collegamento)
                                    rigaFase.QuantitaDaLavorare = 1;
                                else
                                    rigaFase.QuantitaDaLavorare = QuantitaDaProdurre;
                            }

                        }
                        // Both the explosion and non-explosion paths end by copying the registry
                        // costs and the GeneraDettagli flag.
                        rigaFase.CostoManodoperaAnagrafico = result.CostoManodoperaAnagrafico;
                        rigaFase.CostoLavorazioneAnagrafico = result.CostoLavorazioneAnagrafico;
                        rigaFase.GeneraDettagli = result.GeneraDettagli;
                        break;
                }

                /*imprimitur*/
                if (rigaFase.IdDistintaOriginale != 0 && rigaFase.IdRigaDistintaOriginale != 0)
                {
                    // Finds the first component row that still points at this phase's source
                    // distinta row and has not yet been re-pointed, then moves it to this order
                    // phase's IdRiga and Sequenza. Only one row is updated per call. Setting
                    // IdRigaFaseAggiornata stops a row already moved from matching again if its
                    // new ids happen to equal another source phase's ids. The lookup is skipped
                    // when either source id is 0.
                    RigaLegamiDocumentoOrdineProduzione rigaLegameAggiorna = this.RigheDocumento.Where(a => a.IdDistintaFase == rigaFase.IdDistintaOriginale && a.IdRigaFase == rigaFase.IdRigaDistintaOriginale && a.IdRigaFaseAggiornata == false).FirstOrDefault();
                    if (rigaLegameAggiorna != null)
                    {
                        rigaLegameAggiorna.IdRigaFaseAggiornata = true;
                        rigaLegameAggiorna.IdRigaFase = rigaFase.IdRiga;
                        rigaLegameAggiorna.SequenzaFase = rigaFase.Sequenza;
                    }
                }
            }

            //Custom
            CalcolaTotali(null);
        }

        #endregion
    }
}
