/*
 * Publishes this document's calculation methods to the EstroAF VBScript layer and decides whether
 * delivery-note grids show the non-invoiced quantity column. GetVBScriptAccountMethods extends the
 * descriptor list built by the base class, and the script side sees the combined list.
 * CheckAbilitazioneQuantitaNonFatturata reads TipoDocumento, TipoDocumentoCollegato and
 * Accompagnatoria. It returns whether the column applies and, as a side effect, sets
 * AbilitaEditingQuantitaNonFatturata.
 */
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;
using Pellarex.Trasporti;
using System;
using System.Collections.Generic;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Base Entity per documenti operativi
    /// </summary>
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        #region Metodi

        #region EstroAF

        /// <summary>
        /// Builds the method catalogue for scripts by taking the base list and appending this
        /// document's descriptors, so the base entries come first and these follow in the order
        /// written.
        /// </summary>
        protected override List<Pellarex.EstroAF.AccountMethodInfo> GetVBScriptAccountMethods()
        {
            // The base result is extended in place rather than replaced, so entries contributed by
            // DocumentoCommonEntity and its ancestors stay visible to scripts.
            List<Pellarex.EstroAF.AccountMethodInfo> methods = base.GetVBScriptAccountMethods();
            // Each descriptor holds a method name, a comma-separated parameter list, a flag and a
            // description. In every entry here the flag is true exactly when the parameter list
            // starts with Entity.
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaConai", "Entity, riga, cambioDocumentoEDI, tipoDocumento", true, "Effettua calcola importo CONAI"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaImponbile", "Entity, riga, cambioDocumentoEDI", true, "Effettua il calcolo dell'imponibile nella valuta del documento e in valuta base"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaImposta", "Entity, riga, cambioDocumentoEDI, valoreUnitarioIvato, quadraImpostaInValuta, aliquotaIva", true, "Effettua il calcolo dell'imposta"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaValoreUnitarioNetto", "Entity, riga, cambioDocumentoEDI", true, "Effettua il calcolo del valore unitario netto"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("RicalcolaRighe", "", false, "Ricalcola tutte le righe di un documento, e si occupa di calcolare i totali del documento."));
            // CalcolaTotali, ApplicaScontoMaggiorazione, CalcolaImballaggiAutomatici and
            // CalcolaTotaleImballaggio are each registered twice under the same name: once without
            // the Entity parameter with the flag false, and once with Entity first and the flag
            // true. Removing one entry of a pair drops that overload only.
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotali", "check", false, "Effettua il calcolo dei totali del documento."));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotali", "Entity, check", true, "Effettua il calcolo dei totali del documento."));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaScontoCoda", "Entity", true, "Calcola lo sconto del documento."));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaMaggiorazioneCoda", "Entity", true, "Calcola la maggiorazione del documento."));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotaleImporto", "", false, "Richiama il metodo di calcolo del totale del documento al netto degli omaggi"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotaliRiga", "riga", false, "Effettua i calcoli dei totali per una Riga del Documento"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("ApplicaScontoMaggiorazione", "importoDaRipartire, segno", false, "Applica lo sconto o la maggiorazione di coda al totale del documenti"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("ApplicaScontoMaggiorazione", "Entity, importoDaRipartire, segno", true, "Applica lo sconto o la maggiorazione di coda al totale del documenti"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaImballaggiAutomatici", "riga", false, "Effettua il calcolo del totale degli imballaggi del documento"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaImballaggiAutomatici", "Entity, riga", true, "Effettua il calcolo del totale degli imballaggi del documento"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotaleImballaggio", "", false, "Effettua il calcolo del totale imballaggio del documento"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaTotaleImballaggio", "Entity", true, "Effettua il calcolo del totale imballaggio del documento"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("SetDatePresuntaConsegna", "dataPresuntaConsegna, isConsegnaRichiesta", false, "Imposta la Data Presunta Consegna Confermata o Richiesta sulle righe del documento dove non impostata"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("SommaRighe", "Entity", true, "Somma le righe di un documento per calcolarne il totale"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaCompetenzeRisconti", "dataField, competenzaDaDocumento, riga", false, "Effettua il calcolo delle competenze dei risconti. Il metodo viene richiamato alla modifica di un valore sulla griglia del documento di uno dei seguenti campi: NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("ImpostaRateiRisconti", "riga, generaRateiRisconti, numeroGiorniRateiRisconti", false, "Imposta le informazioni relative ai ratei e risconti della riga del documento"));
            methods.Add(new Pellarex.EstroAF.AccountMethodInfo("CalcolaScontoRiga", "riga, calcolaSconti", false, "Effettua il calcolo degli sconti sulla riga del documento"));
            return methods;
        }

        /// <summary>
        /// Analizza le condizioni necessarie a determinare se la griglia dei documenti
        /// di tipo bolla debba contenere o meno la colonna della quantita non fatturata
        /// </summary>
        public bool CheckAbilitazioneQuantitaNonFatturata()
        {
            // Delivery-note and transit types always need the column and always allow editing it,
            // whatever the linked document is.
            if (TipoDocumento == Pellarex.Enum.TipologiaDocumento.DDTEmesso ||
                TipoDocumento == Pellarex.Enum.TipologiaDocumento.BollaReso ||
                TipoDocumento == Pellarex.Enum.TipologiaDocumento.DDT ||
                TipoDocumento == Pellarex.Enum.TipologiaDocumento.TransitoVendita
                || TipoDocumento == Pellarex.Enum.TipologiaDocumento.TransitoVenditaEsterno)
            {
                // Setting the flag before returning matters because callers may read
                // AbilitaEditingQuantitaNonFatturata instead of the return value.
                AbilitaEditingQuantitaNonFatturata = true;
                return true;
            }
            else if (TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa ||
                     TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaVenditaAllegato ||
                     TipoDocumento == Pellarex.Enum.TipologiaDocumento.RifDocVendAllegatoSenzaValori ||
                     TipoDocumento == Pellarex.Enum.TipologiaDocumento.RifDocVenditaAllegato ||
                    TipoDocumento == Pellarex.Enum.TipologiaDocumento.VenditaAppCliente ||
                     TipoDocumento == Pellarex.Enum.TipologiaDocumento.VenditaAppClienteStampaCompleta ||
                      TipoDocumento == Pellarex.Enum.TipologiaDocumento.OrdineVenditaOboe ||
                      TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaAccompagnatoria)
            {
                // For invoice and sale types the column is shown, but editing depends on the
                // source document. For example, a FatturaEmessa linked to a DDTEmesso enables
                // editing here.
                if (TipoDocumentoCollegato == Pellarex.Enum.TipologiaDocumento.DDTEmesso || TipoDocumentoCollegato == Pellarex.Enum.TipologiaDocumento.BollaReso)
                {
                    //se è stata fatturata una bolla (non accompagnatoria) abilita la colonna della quantita non fatturata
                    AbilitaEditingQuantitaNonFatturata = true;
                }
                else
                {
                    // Any other linked type falls back to Accompagnatoria. For example, a
                    // FatturaEmessa linked to an order with Accompagnatoria false returns true
                    // with editing disabled.
                    AbilitaEditingQuantitaNonFatturata = this.Accompagnatoria; //solo se collegata a una bolla accompagnatoria abilita la visualizzazione della qta non fatturata
                }
                // Both invoice branches return true, so the return value only says that the column
                // exists. Whether it can be edited is carried by the flag.
                return true;
            }
            // For every other document type the method returns false and leaves
            // AbilitaEditingQuantitaNonFatturata at whatever value it already had.
            return false;
        }

        #endregion EstroAF

        #endregion Metodi
    }
}
