using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Vendite;
using Pellarex.Entity;
using Pellarex.EstroAF.Factories;
using Pellarex.Acquisti;
using Pellarex.CRM;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Xml.Linq;
using Pellarex.Trasporti;
using Pellarex.Terzisti;
using Pellarex.Qualita;
using Pellarex.Agenti;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Questa classe contiene tutta la logica che gestisce i Documenti di Vendita
    /// </summary>
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        #region Importa righe
        //-----------------------------------------------------------------------------
        //Copiati i metodi per importare righe da quelle già presenti
        //-----------------------------------------------------------------------------
        private void ImportaRigheProtected(
            List<RigaDocumentoOperativoResult> righeResult,
            Enum.TipoImportazione tipoImportazione)
        {
            // Collects the messages of invalid results only; they are shown together once the loop
            // ends, so one bad row does not stop the others from being imported.
            MessageList itemsError = new MessageList();

            // A current row is required here: new rows go right after it. With no current row,
            // reading NumeroRiga fails.
            int posizione = ((RigaDocumentoOperativo)RigheDocumento.CurrentItem).NumeroRiga + 1;

            foreach (var rigaResult in righeResult)
            {
                if (rigaResult.IsValid)
                {
                    RigaDocumentoOperativo newRiga = (RigaDocumentoOperativo)Entity.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
                    // The row is inserted at its position before it is filled, so it already
                    // belongs to the document when SetRigaDocumento runs.
                    Entity.GetRigheDocumento<RigaDocumentoOperativo>().Add(newRiga, posizione);

                    //Se il dettaglio riga ha dei contributi RAEE collegati li vado a collegare al numero riga corretto a seconda del'ordine
                    //                                   in cui vengono inseriti
                    if (rigaResult.ContributiRaee != null)
                    {
                        // The RAEE contributions are pointed at the new row's IdRiga before
                        // rigaResult is passed on, so they follow the order in which the rows are
                        // inserted.
                        foreach (RigaDocumentoOperativoResult contributoRaee in rigaResult.ContributiRaee)
                        {
                            contributoRaee.RigaCollegata = newRiga.IdRiga;
                        }
                    }

                    if (rigaResult.TipoRiga == Enum.TipoRigaDocumento.Nota)
                    {
                        newRiga.TipoRiga = Enum.TipoRigaDocumento.Nota;
                        newRiga.Descrizione = rigaResult.Descrizione;
                    }
                    else
                    {
                        // posizione is passed by ref, so SetRigaDocumento can move it forward. The
                        // increment at the end of the loop then continues after whatever it
                        // placed.
                        Entity.SetRigaDocumento(newRiga, rigaResult, ref posizione);
                    }


                    #region Campi personalizzati
                    // Se si tratta di un importazione di ordini clienti controllo se mi hanno passato dei CampiNCPRiga
                    if (tipoImportazione == Enum.TipoImportazione.ImportaOrdineCliente)
                    {
                        // For customer order imports, CampiNCPRiga must not be null. Fields not
                        // found among the row's Extensions are skipped without a message.
                        foreach (CampiNCPRigaImportata campo in rigaResult.CampiNCPRiga)
                        {
                            if (newRiga.Extensions != null && newRiga.Extensions.Contains(campo.NomeCampo))
                            {
                                newRiga.Extensions[campo.NomeCampo] = campo.ValoreCampo;
                            }
                        }
                    }
                    #endregion Campi personalizzati
                }
                else if (rigaResult.MessaggiErroreImportazione != null)
                {
                    itemsError.AddRange(rigaResult.MessaggiErroreImportazione);
                }

                // posizione advances for every result, including invalid ones that added no row.
                posizione++;
            }

            // Se rilevati errori in fase di esplosione segnalo in che modo!
            if (itemsError.Count != 0)
            {
                // Ritorno eventuali errori contenuti nella lista passata come parametro di input
                switch (tipoImportazione)
                {
                    case TipoImportazione.ImportazioneDaFile:
                        ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file", -1), itemsError);
                        break;
                    case TipoImportazione.EsplosioneDistintaBase:
                        ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione distinta base", -1), itemsError);
                        break;
                    case TipoImportazione.EsplosioneKit:
                        ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione kit", -1), itemsError);
                        break;
                    case TipoImportazione.EsplosioneBundle:
                        ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione bundle", -1), itemsError);
                        break;
                    // Errors from other import types, such as ImportaOrdineCliente, are collected
                    // but not shown.
                    default:
                        break;
                }
            }

            // Non devo consentire la ricalcolo dei prezzi durante la selezione 
            // dell'articolo nella cella della griglia delle righe e quindi
            // modifico il valore della proprietà mImportaArticoli al termine della sua 
            // gestione.
            mImportaArticoli = false;

            // Devo ricalcolare i totali del documento, infatti se su un articolo in Tab Vendite
            // è stata specificata un'aliquota IVA diversa da quella del codice IVA dell'anagrafica
            // in Tab Contabile essa dovrà essere applicata
            CalcolaTotali(false);
        }
        #endregion

        #region Qta Logic
        /// <summary>
        /// Restituisce o imposta la qta della riga corrente di tipo articolo o distinta base in base al tipo documento
        /// </summary>
        /// <param name="rigaDocumento"></param>
        /// <param name="oldValue"></param>
        protected void OnDataSlaveChanged_Qta(RigaDocumentoBase rigaDocumento, Decimal oldValue)
        {
            OnDataSlaveChanged_Qta((RigaDocumentoOperativo)rigaDocumento, oldValue);

            // Ridimensiono in proporzione le quantità delle righe collegate alla distinta base o al bundle
            RigaDocumentoOperativo rigaCorrente = rigaDocumento as RigaDocumentoOperativo;
            // Only a bill-of-materials row or a bundle row rescales the rows linked to it. Other
            // rows get just the base handling.
            if (rigaCorrente != null && (rigaCorrente.IsDistintaBase || rigaCorrente.TipoRiga == Enum.TipoRigaDocumento.Bundle))
            {
                // The flag stays true while the linked rows are rewritten and is cleared again
                // once they are done.
                mImportaArticoli = true;

                // A zero old quantity is replaced by 1 to avoid dividing by zero. The ratio then
                // equals the new quantity: from 0 to 3 gives 3.
                oldValue = oldValue != decimal.Zero ? oldValue : decimal.One;
                // Example: a parent going from 2 to 5 gives a ratio of 2.5, so a component with
                // quantity 4 becomes 10 before rounding.
                decimal rapporto = rigaCorrente.Quantita / oldValue;

                // Discount rows and RAEE contributions keep their quantity. ToList takes a
                // snapshot, so the loop does not enumerate the live row collection while rows
                // change.
                List<RigaDocumentoOperativo> righeCollegate = Entity.GetRigheDocumento<RigaDocumentoOperativo>()
                    .Where(r => r.RigaCollegata == rigaCorrente.IdRiga && r.TipoRiga != Enum.TipoRigaDocumento.Sconto && !r.IsContributoRAEE)
                    .ToList();

                foreach (RigaDocumentoOperativo rigaCollegata in righeCollegate)
                {
                    decimal quantitaPrecedente = rigaCollegata.Quantita;
                    rigaCollegata.Quantita = ProdottiBase.ArrotondaQuantita(rigaCollegata.Quantita * rapporto);
                    // The recursive call applies the base quantity handling to the component. If
                    // the component is itself a bill of materials or a bundle, it also rescales
                    // that component's own linked rows.
                    OnDataSlaveChanged_Qta(rigaCollegata, quantitaPrecedente);
                    OnDataSlaveChanged_RigheDocumento_Importo(rigaCollegata);
                }

                mImportaArticoli = false;
                // Totals are recalculated once, after all linked rows have changed.
                CalcolaTotali(false);
            }
        }
        #endregion
    }
}
