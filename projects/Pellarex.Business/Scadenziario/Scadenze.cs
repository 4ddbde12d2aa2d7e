using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Scadenziario {
    /// <summary>
    /// Holds the opening, closing and statement instalment rows of one schedule as plain lists.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class Scadenze : EntityDataInfoBase {

        [DataMember]
        public List<RigaScadenza> Aperture { get; set; }

        [DataMember]
        public List<RigaScadenza> Chiusure { get; set; }

        [DataMember]
        public List<RigaScadenza> Estratto { get; set; }

        /// <summary>
        /// DataContractSerializer does not run this constructor, so a list missing from the payload
        /// stays null after deserialisation even though it is never null after new.
        /// </summary>
        public Scadenze() {
            IsValid = true;
            Aperture = new List<RigaScadenza>();
            Chiusure = new List<RigaScadenza>();
            Estratto = new List<RigaScadenza>();
        }

    }

    /// <summary>
    /// Logiche condivise per la apertura e chiusura di scadenze
    /// </summary>
    public static class UtilityScadenze {

        /// <summary>
        /// Effettua il controllo se nelle aperture sono stati valorizzati importi di chiusura
        /// </summary>
        /// <param name="aperture">Scadenze di apertura</param>
        /// <param name="chiusure">Scadenze di chiusura</param>
        /// <returns>True se ci sono chiusure collegate, False altrimenti</returns>
        public static bool ChiusureCollegate(List<RigaScadenza> aperture, List<RigaScadenza> chiusure) {
            // Zero VAT amounts select the per-row check, which ignores instalment number 0 and
            // treats any non-zero closed amount as linked.
            return ChiusureCollegate(aperture, chiusure, 0, 0);
        }

        /// <summary>
        /// Effettua il controllo se nelle aperture sono stati valorizzati importi di chiusura
        /// </summary>
        /// <param name="aperture">Scadenze di apertura</param>
        /// <param name="chiusure">Scadenze di chiusura</param>
        /// <returns>True se ci sono chiusure collegate, False altrimenti</returns>
        public static bool ChiusureCollegate(List<RigaScadenza> aperture, List<RigaScadenza> chiusure, decimal ivaDaEscludereDaChiusure, decimal ivaDaEscludereDaChiusureVB) {

            //Se non ci sono importi di iva da escludere da tenere in considerazione.
            if (ivaDaEscludereDaChiusure == 0 && ivaDaEscludereDaChiusureVB == 0) {
                //Controllo chiusure collegate in valuta e VB
                if (aperture.FindAll(a => a.NumeroRata != 0 && (a.ImportoChiusura != 0 || a.ImportoChiusuraVB != 0 || a.ImportoChiusuraNoProvv != 0 || a.ImportoChiusuraNoProvvVB != 0)).Count > 0) {
                    // Any one of the four closed amounts, in either currency and with or without
                    // provisional documents, being non-zero counts as a link. An empty list
                    // returns false.
                    return true;
                }
            }
            else {
                //Si confronta l'importo chiuso (in valuta e in valuta base) con l'iva da escludere dalle chiusure
                var totale = aperture.Sum(b => b.ImportoChiusura);
                // Here every row is summed regardless of NumeroRata. A total equal to the VAT to
                // exclude means the closings cover only that VAT and count as not linked. For
                // example, VAT 22 with 22 closed gives no link, but 30 closed does.
                if (totale != 0 && totale != ivaDaEscludereDaChiusure) {
                    return true;
                }
                var totaleVB = aperture.Sum(b => b.ImportoChiusuraVB);
                if (totaleVB != 0 && totaleVB != ivaDaEscludereDaChiusureVB) {
                    return true;
                }

                // The amounts without provisional documents are compared with the same VAT values
                // as the ordinary ones.
                var totale2 = aperture.Sum(b => b.ImportoChiusuraNoProvv);
                if (totale2 != 0 && totale2 != ivaDaEscludereDaChiusure) {
                    return true;
                }
                var totaleVB2 = aperture.Sum(b => b.ImportoChiusuraNoProvvVB);
                if (totaleVB2 != 0 && totaleVB2 != ivaDaEscludereDaChiusureVB) {
                    return true;
                }
            }

            // Reached when nothing is closed, or when every non-zero total matches the excluded
            // VAT exactly.
            return false;
        }

        /// <summary>
        /// Correzione dei campi Annotazioni delle scadenze che sono collegate ad un documento di vendita per la modifica 
        /// del documento provvisorio al salvataggio, in quanto il numero del documento definitivo e la data documento 
        /// sono cambiati
        /// </summary>
        /// <param name="causaleContabile">Causale Contabile del documento</param>
        /// <param name="dataDocumento">Data del documento</param>
        /// <param name="numeroDocumento">Numero documento. Inserire stringa vuota se il documento è nullo</param>
        /// <param name="scadenzeDaModificare">Scadenze di Apertura da modificare</param>
        /// <param name="dataRegistrazione">Data di registrazione da utilizzare se il campo dataDocumento è nullo</param>
        public static void CorreggiAnnotazioneProvvisoria(string causaleContabile, DateTime dataDocumento, string numeroDocumento, List<RigaScadenza> scadenzeDaModificare, DateTime dataRegistrazione) {

            //Si estrae la stessa annotazione della scadenza inserita dalle vendite nella funzione GetScadenze
            var annotazionePrecedente = GeneraAnnotazioneAutomatica(TipologiaDocumento.DocumentoVendita, causaleContabile, dataDocumento, dataRegistrazione, numeroDocumento);

            //se l'annotazione è rimasta invariata allora deve settare "Da Assegnare"
            foreach (var item in scadenzeDaModificare) {
                // Only a note still exactly equal to the generated one is replaced, so notes the
                // user has edited are kept. The generated text uses the current user's date
                // format, so a note written under another format will not match.
                if (item.Annotazioni == annotazionePrecedente) {
                    item.Annotazioni = "Da Assegnare";
                }
            }
        }

        /// <summary>
        /// Types not listed, including those that use the causale code instead, give an empty
        /// string, so the note then starts directly with " n.".
        /// </summary>
        private static String GetDescrizioneDocumento(TipologiaDocumento tipoDocumento) {

            switch (tipoDocumento) {
                case TipologiaDocumento.OffertaDiVendita:
                    return "Offerta di Vendita";
                case TipologiaDocumento.OrdineDaCliente:
                    return "Ordine da Cliente";
                case TipologiaDocumento.DDTEmesso:
                    return "Ddt Emesso";
                case TipologiaDocumento.FatturaEmessa:
                    return "Fattura Emessa";
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    return "Nota di Credito Emessa";
                case TipologiaDocumento.RicevutaFiscale:
                    return "Ricevuta Fiscale";
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    return "Fattura Emessa Provvisoria";
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    return "Nota di Credito Emessa Provvisoria";
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    return "Ricevuta Fiscale Provvisoria";
                case TipologiaDocumento.DDTEmessoAFornitore:
                    return "Ddt Emesso a Fornitore";
                case TipologiaDocumento.OrdineAFornitore:
                    return "Ordine a Fornitore";
                case TipologiaDocumento.DDTRicevuto:
                    return "Ddt Ricevuto";
                case TipologiaDocumento.FatturaRicevuta:
                    return "Fattura Ricevuta";
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    return "Nota di Credito Ricevuta";
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    return "Fattura Ricevuta Provvisoria";
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    return "Nota di Credito Ricevuta Provvisoria";
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    return "Ddt Ricevuto da Cliente";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Restituisce una stringa da inserire nel campo Annotazioni di una Scadenza 
        /// nel formato "<DescrizioneDocumento> n.<numeroDocumento> del <dataDocumento>"
        /// </summary>
        /// <param name="tipoDocumento">Tipologia del documento</param>
        /// <param name="CausaleContabile">Codice causale del documento</param>
        /// <param name="dataDocumento">Data del documento</param>
        /// <param name="dataRegistrazione">Data di registrazione da utilizzare se il campo dataDocumento è nullo</param>
        /// <param name="numeroDocumento">Numero del documento. Lasciare null se il documento non è stato ancora salvato</param>
        /// <returns>Stringa descrittiva del documento</returns>
        public static string GeneraAnnotazioneAutomatica(TipologiaDocumento tipoDocumento, string CausaleContabile, DateTime dataDocumento, DateTime dataRegistrazione, string numeroDocumento) {
            var annotazione = new StringBuilder();
            // A null document date falls back to the registration date. If both are null, the "
            // del" part is left out.
            var dataScelta = DBHelper.IsNullDate(dataDocumento) ? dataRegistrazione : dataDocumento;

            switch (tipoDocumento) {
                // Returns empty even when a number and a date are given.
                case TipologiaDocumento.Nessuno:
                    return string.Empty;
                // Accounting-document types show the causale code rather than a fixed description.
                // For example, causale "FV" and number "12" give "FV n.12 del " followed by the
                // date.
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.RicevutaFiscale:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.DocumentoAcquisto:
                case TipologiaDocumento.DocumentoVendita:
                case TipologiaDocumento.DocumentoContabile:
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    annotazione.Append(CausaleContabile);
                    break;
                default:
                    annotazione.Append(GetDescrizioneDocumento(tipoDocumento));
                    break;
            }

            // A null, empty or whitespace-only number is left out entirely.
            if (!String.IsNullOrWhiteSpace(numeroDocumento)) {
                annotazione.Append(" n.");
                annotazione.Append(numeroDocumento);
            }

            if (!DBHelper.IsNullDate(dataScelta)) {
                // The date text follows the current user's format settings, so the same inputs can
                // give different notes for different users.
                var formatinfo = CurrentUserContext.Data(UserContext.Current);
                annotazione.Append(" del ");
                annotazione.Append(TypeExtensions.ToString(dataScelta, formatinfo));
            }

            return annotazione.ToString();
        }
    }

}
