/*
 * Turns a customer order into a receipt. Convert reads the SoloRighe and AggiornaSoloRighe flags,
 * runs ConvertTesta unless only rows are wanted, then runs ConvertRighe, and returns the
 * destination held by ConverterBase. ConvertRighe copies each source row through EntityMapper.Copy
 * and converts its movement details. RicalcoliRiga then resets the quantities and discount amount,
 * assigns the receipt's warehouse cause and deposit, and recomputes row totals. Parent links are
 * updated only after all rows have been added.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System.Linq;

namespace Pellarex.Common
{
    public class ConverterScontrino : ConverterBase
    {
        /// <summary>
        /// Se true, copia solo le righe da sorgente a destinazione.
        /// </summary>
        private bool soloRighe;

        /// <summary>
        /// True when AggiornaSoloRighe is false; it controls the payment-terms and discount copy in
        /// ConvertTesta but not the counterparty copy.
        /// </summary>
        private bool importaDatiTestaCodaDocumento;

        /// <summary>
        /// Inizializza le variabili d'istanza.
        /// </summary>
        public ConverterScontrino(OrdineDaClienteEntity entitySorgente, ScontrinoEntity entityDestinazione) :
            base(entitySorgente, entityDestinazione)
        {
        }

        protected OrdineDaClienteEntity mEntitySorgenteOrdCliente
        {
            get { return (OrdineDaClienteEntity)this.mEntitySorgenteBase; }
        }

        protected ScontrinoEntity mEntityDestinazione
        {
            get { return (ScontrinoEntity)this.mEntityDestinazioneBase; }
        }

        /// <summary>
        /// Metodo di interfaccia che avvia la conversione.
        /// </summary>
        public ScontrinoEntity Convert(DataParameters param)
        {
            // Both entries are unboxed to bool, so each must hold a boolean Value;
            // AggiornaSoloRighe is stored inverted.
            this.soloRighe = (bool)param["SoloRighe"].Value;
            this.importaDatiTestaCodaDocumento = !(bool)param["AggiornaSoloRighe"].Value;

            if (!soloRighe)
            {
                this.ConvertTesta();
                this.ConvertRighe();
            }
            else
            {
                this.ConvertRighe();
            }

            return (ScontrinoEntity)this.mEntityDestinazioneBase;
        }

        /// <summary>
        /// Converte i dati di testata.
        /// </summary>
        public virtual void ConvertTesta()
        {
            // The counterparty type and id are copied together, and only while the receipt has no
            // IdAnagrafica (0). This happens even when AggiornaSoloRighe is true.
            if (this.mEntityDestinazione.IdAnagrafica == 0)
            {
                //Serve per creare il valore vecchio prima di aggiornarlo
                this.mEntityDestinazione.TipologiaControparte = this.mEntitySorgenteOrdCliente.TipologiaControparte;
                this.mEntityDestinazione.IdAnagrafica = mEntitySorgenteOrdCliente.IdAnagrafica;
            }
            // Payment terms and discounts are copied only when AggiornaSoloRighe is false.
            if (this.importaDatiTestaCodaDocumento)
            {
                this.mEntityDestinazione.CondizionePagamento = this.mEntitySorgenteOrdCliente.CondizionePagamento;
                this.mEntityDestinazione.PercentualeAbbuono = this.mEntitySorgenteOrdCliente.CodaDocumento.Sconto;
                // The order's discount amount is added to the amount already on the receipt. For
                // example, 5 + 10 gives 15.
                this.mEntityDestinazione.AbbuonoVB = this.mEntityDestinazione.AbbuonoVB + this.mEntitySorgenteOrdCliente.CodaDocumento.ImportoSconto;
            }
        }

        public override void ConvertRighe()
        {
            // First needs at least one source row, so an order with no rows throws here.
            var firstOrdineDaClienteRow = this.mEntitySorgenteOrdCliente.GetRigheDocumento<RigaDocumentoOperativo>().First();
            int currentIdDocumento = firstOrdineDaClienteRow.IdDocumento;
            string currentNumeroDocumento = firstOrdineDaClienteRow.ImportatoreNumeroDocumento;
            DateTime currentDataDocumento = firstOrdineDaClienteRow.ImportatoreDataDocumento;
            string currentCodiceNumerazione = firstOrdineDaClienteRow.ImportatoreCodiceNumerazione;

            RigaDocumentoScontrino newRiga = null;

            foreach (var rigaOrdCli in this.mEntitySorgenteOrdCliente.GetRigheDocumento<RigaDocumentoOperativo>())
            {
                if (currentIdDocumento != rigaOrdCli.IdDocumento)
                {
                    currentIdDocumento = rigaOrdCli.IdDocumento;
                }

                newRiga = (RigaDocumentoScontrino)this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();

                this.mEntityDestinazione.GetRigheDocumento<RigaDocumentoScontrino>().Add(newRiga);

                // Source rows with IdRiga > 0 pass on their RigaCollegata; all others get -1.
                if (rigaOrdCli.IdRiga > 0)
                {
                    newRiga.RigaCollegata = rigaOrdCli.RigaCollegata;
                }
                else
                {
                    newRiga.RigaCollegata = -1;
                }

                // These property names are passed to EntityMapper.Copy along with the source row
                // and the new row; the list is rebuilt for every row.
                var fieldNotCopy = new System.Collections.Generic.List<string>()
                {
                    "IdDocumento", "IdRiga", "NumeroRiga", "ChiudiRigaCollegata", "LinkMovimentoAnaliticoCdc", "RigaChiusa"
                };

                EntityMapper.Copy(rigaOrdCli, newRiga, fieldNotCopy);

                // Reparto is set after the copy, from the order row's ImportatoreReparto. The cast
                // requires every source row to be a RigaDocumentoOrdineDaCliente and throws
                // otherwise.
                newRiga.Reparto = ((RigaDocumentoOrdineDaCliente)(object)rigaOrdCli).ImportatoreReparto;

                newRiga.RigaImportata = true;

                ConvertDettagliMovimentazione(newRiga, rigaOrdCli);
                // RicalcoliRiga runs after the details are converted and replaces the copied
                // quantities and discount amount.
                this.RicalcoliRiga(newRiga, rigaOrdCli);
            }

            var righeOrdineDaCliente = this.mEntitySorgenteOrdCliente.GetRigheDocumento<RigaDocumentoOperativo>();
            // Each source row that points to a parent (RigaCollegata > 0) is passed to
            // AggiornaLinkPadre once every receipt row exists.
            var righeCollegate = righeOrdineDaCliente.Where(a => a.RigaCollegata > 0);
            foreach (var row in righeCollegate)
            {
                this.AggiornaLinkPadre(mEntityDestinazione, row);
            }
        }

        protected void RicalcoliRiga(RigaDocumentoScontrino rigaDest, RigaDocumentoOperativo riga)
        {
            // Any non-zero percentage discount (Sconto1 to Sconto4) clears the copied
            // ImportoSconto before totals are computed. When all four are zero, the amount is
            // kept.
            if (riga.Sconto1 != 0 || riga.Sconto2 != 0 || riga.Sconto3 != 0 || riga.Sconto4 != 0)
            {
                rigaDest.ImportoSconto = 0;
            }
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                rigaDest.Quantita = riga.QuantitaDaEvadere;
                rigaDest.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.QuantitaDaEvadere * riga.FattoreConversione);
            }

            // Data and note rows keep their copied warehouse fields. Other rows take the receipt's
            // CausaleMagazzino and Deposito as the first pair before SetCausale1Magazzino applies
            // CausaleMagazzinoEDI.
            if (riga.TipoRiga != TipoRigaDocumento.Dato && riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                rigaDest.Causale1 = this.mEntityDestinazione.CausaleMagazzino;
                rigaDest.Deposito1 = this.mEntityDestinazione.Deposito;

                this.mEntityDestinazione.SetCausale1Magazzino(rigaDest, this.mEntityDestinazione.CausaleMagazzinoEDI);
                // With an EDI cause that moves goods between deposits, the second cause and
                // deposit are filled from it only where they are blank. With any other EDI cause,
                // both are cleared.
                if (this.mEntityDestinazione.CausaleMagazzinoEDI != null)
                {
                    if (this.mEntityDestinazione.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                    {
                        if (string.IsNullOrWhiteSpace(rigaDest.Causale2))
                        {
                            rigaDest.Causale2 = this.mEntityDestinazione.CausaleMagazzinoEDI.Causale2;
                        }
                        if (string.IsNullOrWhiteSpace(rigaDest.Deposito2))
                        {
                            rigaDest.Deposito2 = this.mEntityDestinazione.CausaleMagazzinoEDI.Deposito2;
                        }
                    }
                    else
                    {
                        rigaDest.Causale2 = string.Empty;
                        rigaDest.Deposito2 = string.Empty;
                    }
                }
                else
                {
                    //Caso del così detto documento indipendente o indipendente doppio
                    if (!rigaDest.Causale1_MovimentoDaDepositoADeposito)
                    {
                        // Without an EDI cause, the second pair is kept only if the first cause is
                        // itself a deposit-to-deposit movement.
                        rigaDest.Causale2 = string.Empty;
                        rigaDest.Deposito2 = string.Empty;
                    }
                }
            }

            if (rigaDest.TipoRiga != TipoRigaDocumento.Nota)
            {
                // Totals are computed for every non-note row, data rows included. The VAT rate is
                // looked up in CastellettoIvaEDI by the row's Iva code, and the receipt's
                // ValoreUnitarioIvato setting is passed along.
                this.mEntityDestinazione.CalcolaTotaliRiga(rigaDest, this.mEntityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDest.Iva), this.mEntityDestinazione.ValoreUnitarioIvato);
            }
        }
    }
}
