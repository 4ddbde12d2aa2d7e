/*
 * Part of the operative document engine that holds row checks and authorization defaults.
 * CheckCongruenzaDettagliQuantitaNonFatturata compares each eligible row's non-invoiced quantity
 * with the sum over its movement details and adds one error message per mismatch to the caller's
 * list. ImpostazioniAutorizzazioni sets four things: the operator read from the login, the
 * authorization class named in the EDI properties, a flag for opening due dates still awaiting
 * authorization, and the threshold for a single installment. DecodificaStatoQualita turns a
 * quality state into a sentence fragment for messages.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Trasporti;
using Pellarex.Common;

using Pellarex.Acquisti;
using Pellarex.Anagrafiche;
using Pellarex.Magazzino;
using Pellarex.Vendite;

using Pellarex.Enum;


namespace Pellarex.Operativi
{
    /// <summary> Motore del documento operativo</summary>
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {

        #region Controlli

        /// <summary> Controlla se i dettagli non fatturati delle righe corrispondono. Genera i messaggi se non corrispondono</summary>
        private void CheckCongruenzaDettagliQuantitaNonFatturata(IEnumerable<RigaDocumentoOperativo> righe, MessageList messageList)
        {
            // The user's numeric format is applied to both quantities, so the two numbers in the
            // message are formatted alike.
            FormatInfo numFormat = UserContext.Current.FormatInfoList["Numerico"];

            // Only rows with non-invoiced quantity management enabled are checked.
            foreach (var item in righe.Where(a => a.AbilitaGestioneQuantitaNonFatturata))
            {
                // Rows moving goods from one deposit to another are skipped entirely.
                if(!item.Causale1_MovimentoDaDepositoADeposito ) // Non controlla perchè voluta per forza la gestione a dettagli
                {
                    // Controllo corrispondenza tra quantità di riga e quantità dei dettagli (per le sole righe esplose)
                    var dettagliRiga = Entity.DettagliMovimentazione.Where(a => a.IdRiga == item.IdRiga && a.NrDettaglio == 1);
                    if (dettagliRiga != null)
                    {
                        // A row with no matching detail sums to zero, so it is reported whenever
                        // its own quantity is not zero; e.g. row quantity 5 against details 2 and
                        // 2 gives 4, and an Error message with line -1 is added.
                        if (dettagliRiga.Sum(a=>a.QtaNonFatturata) != item.QuantitaNonFatturata)
                        {
                            messageList.Add(new MessageItem(string.Format("La quantità non fatturata della riga {0} è diversa dalla quantità non fatturata dei dettagli: la quantità di riga è {1} {2} mentre quella dei dettagli è {3} {4}",
                                item.NumeroRiga,
                                item.QuantitaNonFatturata.ToString(numFormat),
                                item.UnitaMisura,
                                dettagliRiga.Sum(a=>a.QtaNonFatturata).ToString(numFormat),
                                item.UnitaMisura),
                                -1,
                                MessageType.Error));
                        }
                    }
                }
            }
        }
       
        #endregion Controlli


        #region Impostazioni valori di default

        /// <summary> Recupera il codice dell'operatore dal login operatore</summary>
        protected virtual string ImpostaOperatoredaLogin()
        {
            // Stays null when the CRM returns an operator that is not valid, so callers receive
            // null rather than a code.
            string operatore = null;
            OperatoreCalendario op = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, false);
            if(op.IsValid)
                operatore = op.Operatore;
            return operatore;
        }

        #endregion Impostazioni valori di default

        #region Generazione DDT da ordine

        /// <summary> Decodifica lo stato della qualità</summary>
        /// <param name="statoQualita">Stato della qualità</param>
        private string DecodificaStatoQualita(StatoQualita statoQualita)
        {
            // Each known state gives an Italian phrase that completes a sentence about an item;
            // any other state gives an empty string.
            switch (statoQualita)
            {
                case StatoQualita.InRilavorazione: return "in rilavorazione nel ciclo della qualità";
                case StatoQualita.Scartato: return "scartato dalla procedura di verifica della qualità";
                case StatoQualita.InCollaudo: return "in fase di collaudo nel ciclo della qualità";
                default: return "";
            }
        }

        
        #endregion

        #region Impostazioni default

        /// <summary>Impostazioni autorizzazioni</summary>
        protected virtual void ImpostazioniAutorizzazioni()
        {

            // -------------------------------------- Autorizzazioni ---------------------------------------------
            // Utente proponente
            Entity.OperatoreDaLogin = ImpostaOperatoredaLogin();

            // Impostazioni autorizzazioni specifico
            ClasseAutorizzazione classeAutorizz = AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, Entity.ProprietaEDI.ClasseAutorizzazione);
            // The class is applied before the threshold logic below, which reads
            // Entity.ClasseAutorizzazione.
            Entity.SetClasseAutorizzazione(classeAutorizz);

            // Impostazioni autorizzazioni sulle scadenze
            Entity.IsScadenzePregresseAutorizzazioni = Entity.ScadenzeApertura != null && Entity.ScadenzeApertura.FirstOrDefault(x => x.StatoAutorizzScad == StatoAutorizzazioneScadenze.DaAutorizzare) != null;

            // Singola scadenza
            if (Entity.ClasseAutorizzazione != null && !string.IsNullOrEmpty(Entity.ClasseAutorizzazione.CodClasse))
            {
                // A class with a non-empty code supplies its own single due-date threshold;
                // otherwise the threshold is taken from the accounting properties of the EDI.
                Entity.SogliaAutorizzazioneSingolaRata = Entity.ClasseAutorizzazione.SogliaSingolaScadenza;
            }
            else
            {
                // When the accounting properties are not a ProprietaDocumentoContabile the cast
                // gives null and the threshold is left unchanged.
                var proprietaPN = Entity.ProprietaEDI.ProprietaPNEDI as ProprietaDocumentoContabile;
                // With an accounting class code the threshold comes from that class; without one
                // it is forced to the fixed value 999999999.
                if (proprietaPN != null)
                {
                    // carica l'autorizzazione del piano dei conti
                    if (!string.IsNullOrEmpty(proprietaPN.ClasseAutorizzazione))
                    {
                        // The accounting class code is looked up through the same table call used
                        // for the EDI class.
                        ClasseAutorizzazione classeAutorizzPNEDI = AlbeTorTabelle.GetClasseAutorizzazione(AlbeTor, proprietaPN.ClasseAutorizzazione);
                        Entity.SogliaAutorizzazioneSingolaRata = classeAutorizzPNEDI.SogliaSingolaScadenza;
                    }
                    else
                        Entity.SogliaAutorizzazioneSingolaRata = 999999999; // meglio forzatura che null
                }
            }
        }
        #endregion

    }
}
