/*
 * Validates the finished-product (head) movement details of a production order and fills phase
 * rows with preventive times and costs. CheckCongruenzaDettagliTesta groups the head detail rows
 * per document row and side, then passes them through up to three validation sets, each run by
 * CheckValidationRules into the shared messageList. The checkOnIsValid flag chooses which rows are
 * grouped and which rules apply. The phase helpers copy values from a work centre, machine or
 * person onto a RigaFaseOrdineProduzione, and the cost helpers rescale an hourly cost after a time
 * change. SetNumerazioneDocumento attaches a numbering and derives the protocol and document
 * number from it.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Pellarex.Produzione
{
    public partial class OrdineProduzioneEntity : DocumentoCommonEntity
    {
        /// <summary>
        /// Checks that the head detail quantities match the head row quantity and that required
        /// lots, serials and details are set, adding errors to messageList; checkOnIsValid switches
        /// between the validation-time rule set and the alternative rule set.
        /// </summary>
        public void CheckCongruenzaDettagliTesta(List<RigaDocumentoDettagliata> righeDettagliateTesta, MessageList messageList, bool checkOnIsValid)
        {
            // With checkOnIsValid true, a row is kept only if it has a non-zero movement detail
            // number, is not deleted, and has details, locations or variants to check under the
            // current settings. With checkOnIsValid false, the trailing !checkOnIsValid term keeps
            // every row, deleted ones included. Rows are then grouped by IdRiga and NrDettaglio,
            // so every detail of one row and side becomes a single row. Most fields are copied
            // from the group's first element, while the quantities are summed across the group.
            var nuoveRighe = righeDettagliateTesta.Where(a => checkOnIsValid && a.NrDettaglioMovimentazione != 0 && a.State != Pellarex.EstroAF.EntityState.Deleted &&
                                                        ((!Impostazioni.DettagliMovimentazioneObbligatori && (a.GestitoDettagliOrUbicazioni || a.GestitoVarianti)) ||  //se non sono obbligotori i dettagli controllo qui se ci sono
                                                        (Impostazioni.DettagliMovimentazioneObbligatori && (a.GestitoDettagli || a.GestitoVarianti)) ||                //se sono obbligatori e non ho ancora inserito dettagli e varianti segnalo l'errore
                                                        (TipoDocumento == TipologiaDocumento.OrdineProduzione && string.IsNullOrWhiteSpace(a.Deposito2) && (a.GestitoDettagliOrUbicazioni || a.GestitoVarianti))) || !checkOnIsValid).GroupBy(a=>new {a.IdRiga,a.NrDettaglio}).Select(b => new RigaDocumentoDettagliata
                                                        {
                                                                IdRiga = b.First().IdRiga,
                                                                NumeroRiga = b.First().NumeroRiga,
                                                                Articolo = b.First().Articolo,
                                                                Deposito1 = b.First().Deposito1,
                                                                Deposito2 = b.First().Deposito2,
                                                                Causale1 = b.First().Causale1,
                                                                Causale2 = b.First().Causale2,
                                                                Causale1_MovimentoDaDepositoADeposito = b.First().Causale1_MovimentoDaDepositoADeposito,
                                                                Causale2_MovimentoDaDepositoADeposito = b.First().Causale2_MovimentoDaDepositoADeposito,
                                                                Causale1_FlagQtaDisponibile = b.First().Causale1_FlagQtaDisponibile,
                                                                Causale2_FlagQtaDisponibile = b.First().Causale2_FlagQtaDisponibile,
                                                                Deposito1_GestisceUbicazioni = b.First().Deposito1_GestisceUbicazioni,
                                                                Deposito2_GestisceUbicazioni = b.First().Deposito2_GestisceUbicazioni,
                                                                Deposito1_UbicazioniFacoltative = b.First().Deposito1_UbicazioniFacoltative,
                                                                Deposito2_UbicazioniFacoltative = b.First().Deposito2_UbicazioniFacoltative,
                                                                Deposito1_NumeroCoordinate = b.First().Deposito1_NumeroCoordinate,
                                                                Deposito2_NumeroCoordinate = b.First().Deposito1_NumeroCoordinate,
                                                                Causale1_MovimentoAValore = b.First().Causale1_MovimentoAValore,
                                                                GestitoMatricole = b.First().GestitoMatricole,
                                                                MatricoleAutomatiche = b.First().MatricoleAutomatiche,
                                                                GestitoLotti = b.First().GestitoLotti,
                                                                LottiAutomatici = b.First().LottiAutomatici,
                                                                LottiCaricoAutomatico = b.First().LottiCaricoAutomatico,
                                                                LottiScaricoAutomatico = b.First().LottiScaricoAutomatico,
                                                                MatricoleCaricoAutomatico = b.First().MatricoleCaricoAutomatico,
                                                                MatricoleScaricoAutomatico = b.First().MatricoleScaricoAutomatico,
                                                                GestitoVarianti = b.First().GestitoVarianti,
                                                                NumeroVarianti = b.First().NumeroVarianti,
                                                                NrDettaglio = b.First().NrDettaglio,
                                                                NrDettaglioMovimentazione = b.First().NrDettaglioMovimentazione,
                                                                UnitaMisura = b.First().UnitaMisura,
                                                                QuantitaRiga = b.First().QuantitaRiga,
                                                                QuantitaRigaBase = b.First().QuantitaRigaBase,
                                                                QuantitaDettaglio = b.Sum(c => c.QuantitaDettaglio),
                                                                QuantitaDettaglioBase = b.Sum(c => c.QuantitaDettaglioBase),
                                                                SoloDettagliFittizi = b.Sum(c => c.IdLotto) + b.Sum(c => c.IdMatricola) + b.Sum(c => c.IdVariante1) + b.Sum(c => c.IdVariante2) + b.Sum(c => c.IdVariante3) + b.Sum(c => c.IdVariante4) + b.Sum(c => c.IdVariante5) +
                                                                                        b.Sum(c => c.IdCoordinataW) + b.Sum(c => c.IdCoordinataX) + b.Sum(c => c.IdCoordinataY) + b.Sum(c => c.IdCoordinataZ) +
                                                                                        b.Sum(c => !string.IsNullOrWhiteSpace(c.Attributo) ? 1 : 0) + b.Sum(c => !string.IsNullOrWhiteSpace(c.Commessa) ? 1 : 0) + b.Sum(c => !string.IsNullOrWhiteSpace(c.SottoCommessa) ? 1 : 0) == 0,
                                                                RigaImportata = b.First().RigaImportata

                                                        }).ToList();

            // Numeric format of the current user, used only to print quantities inside the error
            // messages.
            var formatNumber = UserContext.Current.FormatInfoList["Numerico"];

            var val = new RowValidationsDettagli();

            val = new RowValidationsDettagli();
            if (checkOnIsValid)
            {
                val.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                {
                    Predicate = a => ((!a.MatricoleScaricoAutomatico && !a.LottiScaricoAutomatico && a.Causale1_FlagQtaDisponibile == Segno.Negativo && !a.RigaImportata) ||
                                      (!a.MatricoleCaricoAutomatico && !a.LottiCaricoAutomatico && a.Causale1_FlagQtaDisponibile == Segno.Positivo && !a.RigaImportata) ||
                                      a.QuantitaRiga > a.QuantitaDettaglio) && !a.SoloDettagliFittizi && a.QuantitaRiga != a.QuantitaDettaglio,
                    Message = row => new MessageItem("La quantità del Prodotto Finito {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità del Prodotto Finito è {2} {4} mentre quella dei dettagli è {3} {4}",
                                                  -1,
                                                  MessageType.Error,
                                                  row.Articolo,
                                                  row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2,
                                                  row.QuantitaRiga.ToString(formatNumber),
                                                  row.QuantitaDettaglio.ToString(formatNumber),
                                                  row.UnitaMisura)
                });
            }
            else
            {
                // Applies only to loading causals (positive sign) that have automatic serials or
                // lots, and flags any quantity mismatch.
                val.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                {
                        Predicate = a => (a.MatricoleCaricoAutomatico || a.LottiCaricoAutomatico) && a.Causale1_FlagQtaDisponibile == Segno.Positivo && a.QuantitaRiga != a.QuantitaDettaglio,
                        Message = row => new MessageItem("La quantità del Prodotto Finito {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità del Prodotto Finito è {2} {4} mentre quella dei dettagli è {3} {4}",
                                                      -1,
                                                      MessageType.Error,
                                                      row.Articolo,
                                                      row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2,
                                                      row.QuantitaRiga.ToString(formatNumber),
                                                      row.QuantitaDettaglio.ToString(formatNumber),
                                                      row.UnitaMisura)
                });
                // Covers loading causals where serials or lots are not both automatic. Together
                // with the previous rule, it can report the same row twice when only one of the
                // two is automatic.
                val.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                {
                        Predicate = a => (!a.MatricoleCaricoAutomatico || !a.LottiCaricoAutomatico) && a.Causale1_FlagQtaDisponibile == Segno.Positivo && a.QuantitaRiga != a.QuantitaDettaglio,
                        Message = row => new MessageItem("La quantità del Prodotto Finito {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità del Prodotto Finito è {2} {4} mentre quella dei dettagli è {3} {4}",
                                                      -1,
                                                      MessageType.Error,
                                                      row.Articolo,
                                                      row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2,
                                                      row.QuantitaRiga.ToString(formatNumber),
                                                      row.QuantitaDettaglio.ToString(formatNumber),
                                                      row.UnitaMisura)
                });
            }
            // Runs the quantity rules on the grouped rows only, not on the raw input list.
            CheckValidationRules(val, messageList, nuoveRighe);

            // A fresh rule set is needed here because this check runs on the ungrouped rows, where
            // Lotto and Matricola are still per detail.
            val = new RowValidationsDettagli();
            // Raised for every loading detail of a managed article when head details are mandatory
            // and the row has neither a lot nor a serial. It applies for both values of
            // checkOnIsValid.
            val.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
            {
                Predicate = a => a.GestitoDettagli && (!a.MatricoleCaricoAutomatico || !a.LottiCaricoAutomatico) && a.Causale1_FlagQtaDisponibile == Segno.Positivo && DettagliMovimentazioneObbligatoriTestaOP && string.IsNullOrWhiteSpace(a.Lotto) && string.IsNullOrWhiteSpace(a.Matricola),
                Message = row => new MessageItem("Impostare sul Prodotto Finito i dettagli",
                                              -1,
                                              MessageType.Error)
            });
            // Uses the raw list, so one error is added for each detail row that matches, not for
            // each group.
            CheckValidationRules(val, messageList, righeDettagliateTesta);

            val = new RowValidationsDettagli();
            // These rules run only on the alternative path, and only when head details are
            // mandatory for production orders.
            if (!checkOnIsValid && DettagliMovimentazioneObbligatoriTestaOP)
            {
                // Flags an unloading (negative sign) head detail of a lot-managed article that has
                // no lot id.
                val.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                {
                    Predicate = a => a.GestitoLotti && a.IdLotto == 0 && a.Causale1_FlagQtaDisponibile == Segno.Negativo,
                    Message = row => new MessageItem("Impostare sulla testa il lotto dell'articolo {0} relativo al dettaglio {1} nel deposito {2}",
                                                      -1,
                                                      MessageType.Error,
                                                      row.Articolo,
                                                      row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(),
                                                      row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                });
                // Same check as the lot rule, for serial-managed articles that have no serial id.
                val.Add(new RowValidationDettagli<RigaDocumentoDettagliata>
                {
                    Predicate = a => a.GestitoMatricole && a.IdMatricola == 0 && a.Causale1_FlagQtaDisponibile == Segno.Negativo,
                    Message = row => new MessageItem("Impostare sulla testa la matricola dell'articolo {0} relativo al dettaglio {1} nel deposito {2}",
                                                      -1,
                                                      MessageType.Error,
                                                      row.Articolo,
                                                      row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(),
                                                      row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                });
            }
            // Checks lots and serials on the raw detail rows, one message per matching row.
            CheckValidationRules(val, messageList, righeDettagliateTesta);
        }

        /// <summary>
        /// Copies the work centre's default machine and person, together with their preventive
        /// times and costs, onto the phase. Each of these fields is overwritten, even when the work
        /// centre value is empty.
        /// </summary>
        public void SetCentroLavoroFasiInterne(RigaFaseOrdineProduzione rigaFase, CentroLavoroResult centroLavoro)
        {
            rigaFase.Macchina = centroLavoro.MacchinarioStandard;
            rigaFase.TempoLavorazionePreventivo = centroLavoro.Macchinario_TempoLavorazione;
            rigaFase.CostoLavorazionePreventivo = centroLavoro.Macchinario_CostoLavorazione;

            rigaFase.Personale = centroLavoro.PersonaleStandard;
            rigaFase.TempoManodoperaPreventivo = centroLavoro.Personale_TempoManodopera;
            rigaFase.CostoManodoperaPreventivo = centroLavoro.Personale_CostoManodopera;
        }

        /// <summary>
        /// Sets the phase's preventive machining time and cost from the machine. A blank machine
        /// work centre leaves the phase's current work centre unchanged.
        /// </summary>
        public void SetMacchinarioFasiInterne(RigaFaseOrdineProduzione rigaFase, Macchinario macchinario)
        {
            if (!string.IsNullOrWhiteSpace(macchinario.CentroLavoro))
                rigaFase.CentroLavoro = macchinario.CentroLavoro;

            // Assembly phases take the machine's setup time and cost, while all other phase types
            // take its machining time and cost.
            if (rigaFase.TipoRiga == TipoFaseProduzione.Montaggio)
            {
                rigaFase.TempoLavorazionePreventivo = macchinario.TempoAttrezzaggio;
                rigaFase.CostoLavorazionePreventivo = macchinario.CostoAttrezzaggio;
            }
            else
            {
                rigaFase.TempoLavorazionePreventivo = macchinario.TempoLavorazione;
                rigaFase.CostoLavorazionePreventivo = macchinario.CostoLavorazione;
            }
        }

        /// <summary>
        /// Sets the preventive labour time and cost from the person, keeping the phase work centre
        /// when the person has none.
        /// </summary>
        public void SetPersonaleFasiInterne(RigaFaseOrdineProduzione rigaFase, Personale personale)
        {
            if (!string.IsNullOrWhiteSpace(personale.CentroLavoro))
                rigaFase.CentroLavoro = personale.CentroLavoro;

            rigaFase.TempoManodoperaPreventivo = personale.TempoManodopera;
            rigaFase.CostoManodoperaPreventivo = personale.CostoManodopera;
        }

        /// <summary>
        /// For hourly-cost phases, rescales the labour cost by the ratio of the new time to the
        /// previous time oldValue. The time must already be updated before this is called.
        /// </summary>
        public void SetCostoManodopera(RigaFaseOrdineProduzione rigaFase, int oldValue)
        {
            if (rigaFase.CostiOrari)
            {
                // A guard against division by zero or a negative old time. Example: old time 60,
                // new time 90, cost 10 gives 90/60*10 = 15. With oldValue 0 the cost stays as it
                // is.
                if (oldValue > 0)
                    rigaFase.CostoManodoperaPreventivo = (rigaFase.TempoManodoperaPreventivo / (decimal)oldValue) * rigaFase.CostoManodoperaPreventivo;
            }
        }

        /// <summary>
        /// Machine-side counterpart of SetCostoManodopera, using the preventive machining time and
        /// cost.
        /// </summary>
        public void SetCostoLavorazione(RigaFaseOrdineProduzione rigaFase, int oldValue)
        {
            if (rigaFase.CostiOrari)
            {
                // Example: old time 120, new time 60, cost 40 gives 60/120*40 = 20. A non-positive
                // oldValue leaves the cost unchanged.
                if (oldValue > 0)
                    rigaFase.CostoLavorazionePreventivo = (rigaFase.TempoLavorazionePreventivo / (decimal)oldValue) * rigaFase.CostoLavorazionePreventivo;
            }
        }

        /// <summary>
        /// Attaches the numbering used for the document and derives its numbers from it. A null or
        /// invalid numbering only clears the reference and leaves Protocollo and the numbers
        /// untouched.
        /// </summary>
        public virtual void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento, bool assegnaProtocollo)
        {
            if (numerazione == null || !numerazione.IsValid)
            {
                NumerazioneDocumentoEDI = null;
            }
            else
            {
                NumerazioneDocumentoEDI = numerazione;
                // The protocol takes the numbering's UltimoNumero only when the caller asks for
                // it.
                if (assegnaProtocollo)
                {
                    Protocollo = NumerazioneDocumentoEDI.UltimoNumero;
                }
                // With manual numbering, NumeroDocumento is left as the user entered it, even when
                // assignment is requested.
                if (assegnaNumeroDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale)
                {
                    NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
                }
                // The proposed number is refreshed for any valid numbering, whatever the two flags
                // say.
                NumeroDocumentoProposto = NumerazioneDocumentoEDI.NumeroCompleto;
            }
        }
    }
}
