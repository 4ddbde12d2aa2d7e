/*
 * Runs a modal grid where the user picks several products at once and returns the chosen rows.
 * OnInit creates the server command and fixes the grid rows. After data loads,
 * ImpostaVisibilitaColonne hides stock and detail columns based on the entity flags. Edits on the
 * "Prodotti" slave keep IsSelected and Quantita in step. Selecting a row sets a starting quantity;
 * a nonzero quantity selects the row and may be rounded up to a multiple or capped at 1; zero
 * deselects it. On "Ok", the entity goes to the server and, if no messages come back, the
 * "RigheResult" list becomes Entity.Result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.Common
{
    public class InserimentoMultiploProdottiManager : UIManagerBase
    {
        #region Membri

        /// <summary>
        /// Comando specifico del Modal.
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region Constructors

        public InserimentoMultiploProdottiManager()
        {
        }

        #endregion

        #region Proprietà
        /// <summary>
        /// Descrittore per la lista articoli.
        /// </summary>
        public GridControlDescriptor RigheArticoli { get; protected set; }

        /// <summary>
        /// Ottiene l'entità che ha standardizzato il manager.
        /// E' il punto di accesso ai dati del client.
        /// </summary>
        public InserimentoMultiploProdottiEntity Entity
        {
            get { return mEntity as InserimentoMultiploProdottiEntity; }
        }

        #endregion

        #region Metodi Generali
        public override void OnInit()
        {
            // Dati Iniziali
            this.mServerCommand = this.CreateCommand<ModalCommand>();
            // The grid shows only the rows loaded from the entity. The user edits those rows but
            // cannot add or remove any.
            this.RigheArticoli.AllowAddNew = false;
            this.RigheArticoli.AllowDelete = false;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base load, so the entity flags it reads are filled in.
            this.ImpostaVisibilitaColonne();
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                // The action name itself, "Ok", is sent as the server action.
                ResultEntity result = this.mServerCommand.ExecuteAction(action, this.Entity);

                // If the server returns any message, Result is left as it was.
                if (!result.HasMessages)
                {
                    this.Entity.Result = (List<RigaDocumentoBaseResult>)result.Data["RigheResult"];
                }
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "Prodotti")
            {
                // The "as" cast gives null if the current item is not a
                // RigaInserimentoMultiploProdotti.
                RigaInserimentoMultiploProdotti riga = e.CurrentItem as RigaInserimentoMultiploProdotti;
                switch (e.Property)
                {
                    case "IsSelected":
                        // Selecting a row sets a starting quantity; deselecting resets it to 0.
                        if (riga.IsSelected == TempTableColumnIsSelected.Selected)
                        {
                            // Se devo aggiungere righe a quantità 0, metto 0 anziché 1
                            if (this.Entity.NuovaRigaQtaZero == true)
                            {
                                // NuovaRigaQtaZero takes priority over the document type, so
                                // selection adds a zero-quantity row.
                                riga.Quantita = 0;
                            }
                            // Se è un ordine cliente, o un carrello, o una fattura, o un ddt metto la quantità minima ordinabile del prodotto,
                            // altrimenti metto sempre 1
                            else if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.OrdineDaCliente ||
                                this.Entity.TipoDocumento == Enum.TipologiaDocumento.Carrello ||
                                this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa ||
                                this.Entity.TipoDocumento == Enum.TipologiaDocumento.DDTEmesso)
                            {
                                // Looks up purchase data for this product and the entity's
                                // IdAnagrafica and TipoAnagrafica. If nothing valid is found, the
                                // quantity is left unchanged.
                                ProdottiClientiFornitori infoAcquisto = AlbeTorCommon.GetProdottiClientiFornitori(this.mServerCommand.AlbeTor,
                                    riga.Prodotto, this.Entity.IdAnagrafica, this.Entity.TipoAnagrafica);
                                if (infoAcquisto != null && infoAcquisto.IsValid)
                                {
                                    // A minimum of 0 counts as no minimum and gives 1. For
                                    // example, a minimum of 6 sets the quantity to 6.
                                    riga.Quantita = infoAcquisto.QuantitaMinimaOrdinabile != 0 ? infoAcquisto.QuantitaMinimaOrdinabile : 1;
                                }
                            }
                            else
                            {
                                riga.Quantita = 1;
                            }
                        }
                        else
                        {
                            // Deselecting always clears the quantity.
                            riga.Quantita = 0;
                        }
                        break;
                    case "Quantita":
                        // Se ho messo una quantità maggiore di zero, metto anche la scelta a selezionato
                        if (riga.Quantita != 0)
                        {
                            riga.IsSelected = TempTableColumnIsSelected.Selected;

                            ProdottiClientiFornitori infoAcquisto = AlbeTorCommon.GetProdottiClientiFornitori(this.mServerCommand.AlbeTor,
                                    riga.Prodotto, this.Entity.IdAnagrafica, this.Entity.TipoAnagrafica);
                            if (infoAcquisto != null && infoAcquisto.IsValid)
                            {
                                // When multiples are managed, the message is shown first. The
                                // quantity is then rounded up to a multiple of
                                // QuantitaMinimaOrdinabile, and stays the same if it already is
                                // one.
                                if (infoAcquisto.GestisciMultipli)
                                {
                                    MessageList listAttenzione = new MessageList();
                                    listAttenzione.Add(new MessageItem("Esiste la Gestione Multipli per questo articolo. E' stata cambiata la quantità al multiplo superiore", -1, MessageType.Info));
                                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), listAttenzione);
                                    riga.Quantita = this.CalcoloMultiplo(riga.Prodotto, this.Entity.IdAnagrafica, riga.Quantita, infoAcquisto.QuantitaMinimaOrdinabile);
                                }
                            }

                            // Articoli a matricola
                            if (this.Entity.CalcolaIndiciMagazzinoDettagliato == true)
                            {
                                ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(this.mServerCommand.AlbeTor, riga.Prodotto);
                                // This check runs only when detailed stock indices are computed,
                                // and after any rounding to a multiple. It can therefore bring a
                                // rounded quantity back down to 1.
                                if (articolo.GestitoMatricole == true)
                                {
                                    // An item tracked by serial number allows at most 1 per row,
                                    // so larger values are reset to 1 after the message.
                                    if (riga.Quantita > 1)
                                    {
                                        this.ClientCommand.ShowUserMessage(new TextItem("L'articolo è gestito a matricola. Non è possibile impostare una quantità maggiore di 1.", -1));
                                        riga.Quantita = 1;
                                    }
                                }
                            }
                        }
                        // Altrimenti metto anche la scelta a non selezionato
                        else
                        {
                            // Setting the quantity to 0 deselects the row, which mirrors the
                            // IsSelected case above.
                            riga.IsSelected = TempTableColumnIsSelected.Unselected;
                        }
                        break;

                }
            }
        }
        #endregion

        #region Metodi Manager
        /// <summary>
        /// Imposta la visibilità delle colonne
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {
            // When stock indices are off, every stock, lot, variant and coordinate column is
            // hidden, whatever the other display flags say.
            if (this.Entity.CalcolaIndiciMagazzino == false)
            {
                this.RigheArticoli.HiddenColumns.Add("Disponibile");
                this.RigheArticoli.HiddenColumns.Add("PresuntoDisponibile");
                this.RigheArticoli.HiddenColumns.Add("Vendibile");

                this.RigheArticoli.HiddenColumns.Add("Lotto");
                this.RigheArticoli.HiddenColumns.Add("Matricola");
                this.RigheArticoli.HiddenColumns.Add("MatricolaEsterna");
                this.RigheArticoli.HiddenColumns.Add("Variante1");
                this.RigheArticoli.HiddenColumns.Add("Variante2");
                this.RigheArticoli.HiddenColumns.Add("Variante3");
                this.RigheArticoli.HiddenColumns.Add("Variante4");
                this.RigheArticoli.HiddenColumns.Add("Variante5");

                this.RigheArticoli.HiddenColumns.Add("CoordinataX");
                this.RigheArticoli.HiddenColumns.Add("CoordinataY");
                this.RigheArticoli.HiddenColumns.Add("CoordinataZ");
                this.RigheArticoli.HiddenColumns.Add("CoordinataW");
            }
            else
            {
                if (this.Entity.VisualizzaDisponibile == false)
                {
                    this.RigheArticoli.HiddenColumns.Add("Disponibile");
                }

                if (this.Entity.VisualizzaPresuntoDisponibile == false)
                {
                    this.RigheArticoli.HiddenColumns.Add("PresuntoDisponibile");
                }

                if (this.Entity.VisualizzaVendibile == false)
                {
                    this.RigheArticoli.HiddenColumns.Add("Vendibile");
                }

                // The detail columns follow CalcolaIndiciMagazzinoDettagliato: they are hidden
                // when it is false and removed from HiddenColumns, so shown again, when it is
                // true.
                if (this.Entity.CalcolaIndiciMagazzinoDettagliato == false)
                {
                    this.RigheArticoli.HiddenColumns.Add("Lotto");
                    this.RigheArticoli.HiddenColumns.Add("Matricola");
                    this.RigheArticoli.HiddenColumns.Add("MatricolaEsterna");
                    this.RigheArticoli.HiddenColumns.Add("Variante1");
                    this.RigheArticoli.HiddenColumns.Add("Variante2");
                    this.RigheArticoli.HiddenColumns.Add("Variante3");
                    this.RigheArticoli.HiddenColumns.Add("Variante4");
                    this.RigheArticoli.HiddenColumns.Add("Variante5");

                    this.RigheArticoli.HiddenColumns.Add("CoordinataX");
                    this.RigheArticoli.HiddenColumns.Add("CoordinataY");
                    this.RigheArticoli.HiddenColumns.Add("CoordinataZ");
                    this.RigheArticoli.HiddenColumns.Add("CoordinataW");
                }
                else
                {
                    this.RigheArticoli.HiddenColumns.Remove("Lotto");
                    this.RigheArticoli.HiddenColumns.Remove("Matricola");
                    this.RigheArticoli.HiddenColumns.Remove("MatricolaEsterna");
                    this.RigheArticoli.HiddenColumns.Remove("Variante1");
                    this.RigheArticoli.HiddenColumns.Remove("Variante2");
                    this.RigheArticoli.HiddenColumns.Remove("Variante3");
                    this.RigheArticoli.HiddenColumns.Remove("Variante4");
                    this.RigheArticoli.HiddenColumns.Remove("Variante5");

                    this.RigheArticoli.HiddenColumns.Remove("CoordinataX");
                    this.RigheArticoli.HiddenColumns.Remove("CoordinataY");
                    this.RigheArticoli.HiddenColumns.Remove("CoordinataZ");
                    this.RigheArticoli.HiddenColumns.Remove("CoordinataW");
                }
            }
        }

        /// <summary>
        /// Rounds the entered quantity up to the next multiple of the minimum order quantity. For
        /// example, 7 with a multiple of 5 gives a remainder of 2, so 7 + 5 - 2 = 10. A quantity of
        /// 10 stays 10, and a multiple of 0 returns the quantity unchanged.
        /// </summary>
        private decimal CalcoloMultiplo(string articolo, int idAnagrafica, decimal qtaInserita, decimal qtaMinimaOrdinabile)
        {
            if (qtaMinimaOrdinabile != 0)
            {
                if (qtaInserita % qtaMinimaOrdinabile == 0 || qtaInserita == 0)
                {
                    return qtaInserita;
                }
                else
                {
                    decimal rest = qtaInserita % qtaMinimaOrdinabile;
                    return qtaInserita + qtaMinimaOrdinabile - rest;
                }
            }
            return qtaInserita;
        }
        #endregion
    }
}
