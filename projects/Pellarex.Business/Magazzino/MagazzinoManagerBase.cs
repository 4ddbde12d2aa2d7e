using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Qualita;

namespace Pellarex.Magazzino
{
    public class MagazzinoManagerBase : Pellarex.EstroAF.UIManagerBase
    {
        #region Protected fields
        /// <summary>
        /// Server command created in OnInit; every depot, causale, quality class and modal-entity
        /// lookup in this class goes through it or its AlbeTor member, so it is null until OnInit
        /// has run.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// Import schema selection shared between ImportaRigheDaFile and derived managers; it is
        /// replaced by whatever the selection modal returns, so it can become null when that modal
        /// yields no result.
        /// </summary>
        protected Pellarex.Common.SelezioneSchemaImportazioneFileEntity mSelezioneSchemaImportazioneFileEntity;
        /// <summary>
        /// While true, OnDataSlaveChanged returns at once without calling the base handler;
        /// ImportaRigheDaFile sets it and ImportaRigheDaFileAsync clears it after the imported rows
        /// are in place.
        /// </summary>
        protected Boolean mImportaArticoli;
        #endregion
        #region Construct
        public MagazzinoManagerBase()
        {

        }
        #endregion

        #region Commodity Properties
        /// <summary>
        /// Hides the base Entity with a typed view of base.mEntity; the hard cast throws
        /// InvalidCastException if the card holds anything other than a DocumentoCommonEntity, and
        /// code holding a base-class reference still sees the base property.
        /// </summary>
        public new DocumentoCommonEntity Entity
        {
            get
            {
                return (DocumentoCommonEntity)base.mEntity;
            }
        }

        /// <summary>
        /// Descriptors of header and row controls; their setters are protected and nothing in this
        /// class assigns them, yet OnInit reads them all, so a derived manager or the framework
        /// must fill them first.
        /// </summary>
        public ControlDescriptor DataReg { get; protected set; }

        public ControlDescriptor NumDoc { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor CodCausale { get; protected set; }

        public CodeControlDescriptor CodDep { get; protected set; }

        public CodeControlDescriptor CodCausale2 { get; protected set; }

        public CodeControlDescriptor CodDep2 { get; protected set; }

        /// <summary>
        /// Row grid; its CurrentItem is taken as the current document row by the row handlers,
        /// OnAllowAction, OnAction and the import methods.
        /// </summary>
        public GridControlDescriptor RigheDocumento { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Articolo { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Causale1 { get; protected set; }

        public CodeControlDescriptor RigheDocumento_Causale2 { get; protected set; }

        /// <summary>
        /// Modal columns for unit value and discounts; their input entities are built in the
        /// BeforeOpen handlers registered in OnInit, from the current row's price and discount
        /// data.
        /// </summary>
        public ModalControlDescriptor RigheDocumento_ValoreUnitario { get; protected set; }

        public ModalControlDescriptor RigheDocumento_Sconti { get; protected set; }

        public CodeControlDescriptor RigheDocumento_DescrizioneListino { get; protected set; }

        public CodeControlDescriptor RigheDocumento_DescrizioneListinoAcquisto { get; protected set; }

        public CodeControlDescriptor RigheDocumento_RagioneSociale { get; protected set; }
        #endregion

        #region Override UIManagerBase

        public override void OnInit()
        {
            // The base initialisation runs first so that CreateCommand and the descriptors are
            // ready before they are configured below.
            base.OnInit();

            // Created here and not in the constructor, so no handler that uses the server command
            // can run before initialisation.
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // The counterparty lookup gets a start view from UIUtility and a filter hook that is
            // empty here, so by default the browser is not narrowed.
            this.IdAnagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            this.IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

            // ViewName picks the lookup view each code control browses; the header and row causali
            // share the same causali view, while their browser filters differ.
            this.CodCausale.ViewName = "CausaliMagazzino";
           
            this.CodDep.ViewName = "Depositi";
            
            this.CodCausale2.ViewName = "CausaliMagazzino";
            // Only the second header causale gets a filter, which limits it to causali moving
            // quantity opposite to the first header causale (see Causale2_BrowserFilter).
            this.CodCausale2.BrowserFilter = Causale2_BrowserFilter;

            this.CodDep2.ViewName = "Depositi";

            // BeforeDataEdit can veto a cell edit through CancelMessage; AfterDelete removes the
            // movement details of a deleted row so none stay behind without their row.
            this.RigheDocumento.BeforeDataEdit = RigheDocumento_BeforeDataEdit;
            this.RigheDocumento.AfterDelete = RigheDocumento_AfterDelete;

            this.RigheDocumento_Causale1.ViewName = "CausaliMagazzino";
            // Row causale 1 is filtered by the header causale's counterparty type, and row causale
            // 2 also by the opposite sign of row causale 1.
            this.RigheDocumento_Causale1.BrowserFilter = RigheDocumento_Causale1_BrowserFilter;

            this.RigheDocumento_Causale2.ViewName = "CausaliMagazzino";
            this.RigheDocumento_Causale2.BrowserFilter = RigheDocumento_Causale2_BrowserFilter;

            // Both modal columns turn ModalValidation off and load their input entity in a
            // BeforeOpen handler; the discount column's ItemName is changed again each time it
            // opens.
            this.RigheDocumento_ValoreUnitario.ModalValidation = false;
            this.RigheDocumento_ValoreUnitario.ItemName = "PrezziArticolo";
            this.RigheDocumento_ValoreUnitario.BeforeOpen = RigheDocumento_ValoreUnitario_BeforeOpen;

            this.RigheDocumento_Sconti.ModalValidation = false;
            this.RigheDocumento_Sconti.ItemName = "ScontiArticolo";
            this.RigheDocumento_Sconti.BeforeOpen = RigheDocumento_Sconti_BeforeOpen;

            // The supplier column browses the supplier view; its filter adds validity-date limits
            // only when the document settings enable validity dates.
            this.RigheDocumento_RagioneSociale.ViewName = "AnagraficaFornitori";
            this.RigheDocumento_RagioneSociale.BrowserFilter = RigheDocumento_RagioneSociale_BrowserFilter;

            // Initial view of the price-list column; ImpostaViewNameListinoVendita switches it per
            // row according to the row's TipoListino.
            this.RigheDocumento_DescrizioneListino.ViewName = "ListinoGriglia";
            this.RigheDocumento_DescrizioneListino.BrowserFilter = RigheDocumento_DescrizioneListino_BrowserFilter;

            // The purchase price-list column keeps its supplier view unless a derived manager
            // overrides ImpostaViewNameListinoAcquisto.
            this.RigheDocumento_DescrizioneListinoAcquisto.ViewName = "ListinoGrigliaFornitore";
            this.RigheDocumento_DescrizioneListinoAcquisto.BrowserFilter = RigheDocumento_DescrizioneListinoAcquisto_BrowserFilter;

            // Dettaglio.
            this.RigheDocumento.DetailItemName = "DettagliMovimentazione";
            // The detail item set just above is only a default: RigheDocumento_OnDetailGetEntity
            // switches to the depot-to-depot item when row causale 1 moves between depots.
            this.RigheDocumento.OnDetailGetEntity = RigheDocumento_OnDetailGetEntity;
            // When the detail modal closes, its result goes to RigheDocumento_OnDetailClose, which
            // merges the details into the row and decides whether the row quantity follows them.
            this.RigheDocumento.OnDetailClose = RigheDocumento_OnDetailClose;
        }

        protected override void OnDataLoaded()
        {
            // Adds nothing to the base handler; derived managers can override it to react after a
            // load.
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first so the entity already holds the new value when the check
            // below reads it.
            base.OnDataChanged(e);

            // devo forzare l'aggiornamento della data perchè non sempre viene aggiunta la variazione corretta alla DataSource
            if (e.Property == "DataRegistrazione" && DBHelper.IsNullDate(Entity.DataRegistrazione) )
            {
                // When the registration date is cleared to the null-date sentinel, it is put back
                // to the application date, so the header never keeps an empty registration date.
                Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // The import code checks and sets row fields itself, so row-change reactions would run
            // twice or against half-filled rows; the early return also skips the base handler.
            if (this.mImportaArticoli == true) //Durante l'importazione dei nuovi prodotti c'è un controllo a monte... Se bisogna intervenire, intervenire sull'import piuttosto che sulla gestione base della griglia
                return;
            base.OnDataSlaveChanged(e);
            // Messages from several checks in one case are gathered here and shown together once,
            // so a single edit opens at most one notice for the Causale1 and Causale2 branches.
            var messageItem = new MessageList();

            // The cast runs before the DataSlave test, so every slave raising this event must
            // carry a RigaDocumentoBase as CurrentItem or an InvalidCastException follows.
            RigaDocumentoBase riga = (RigaDocumentoBase)e.CurrentItem;
            if (e.DataSlave == "RigheDocumento")
            {
                switch (e.Property)
                {
                        // Se cambio articolo
                    case "Articolo":
                        // Special path only when the row is a bill of materials and at least one
                        // other row points to it through RigaCollegata equal to this row's IdRiga;
                        // a row without linked children takes the normal path below.
                        if (riga.IsDistintaBase && Enumerable.Any(Entity.GetRigheDocumento<RigaDocumento>(), a => a.RigaCollegata == riga.IdRiga))
                        {
                            // Label for the confirmation text: "Distinta Base" unless TipoDistinta
                            // is Kit or Bundle; any other type keeps the default label.
                            string tipoDistinta = "Distinta Base";
                            switch (riga.TipoDistinta)
                            {
                                case TipoDistintaBase.DistintaBaseKit:
                                    tipoDistinta = "Kit";
                                    break;
                                case TipoDistintaBase.DistintaBaseBundle:
                                    tipoDistinta = "Bundle";
                                    break;
                            }
                            // On Yes every linked row is detached by setting RigaCollegata to 0
                            // before the new article is processed; on any other answer the article
                            // is reverted to e.OldValue, whose ToString call needs a non-null old
                            // value.
                            if (this.ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a " + tipoDistinta + ", cambiando l'articolo verranno scollegati gli elementi attualmente collegati." + Environment.NewLine + "Si vuole procedere?", 1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                            {
                                foreach (RigaDocumento rigaCollegata in Enumerable.Where(Entity.GetRigheDocumento<RigaDocumento>(), a => a.RigaCollegata == riga.IdRiga))
                                {
                                    rigaCollegata.RigaCollegata = 0;
                                }
                                this.OnDataSlaveChanged_Articolo(riga);
                                this.ImpostaViewNameListini(riga);
                                return;
                            }
                            riga.Articolo = e.OldValue.ToString();
                            return;
                        }
                        // A blank article skips the article hook, but the price-list views are
                        // still reset so the combo falls back to the default view when the row has
                        // no list type.
                        if (!string.IsNullOrWhiteSpace(riga.Articolo))
                        {
                            this.OnDataSlaveChanged_Articolo(riga);
                        }
                        this.ImpostaViewNameListini(riga);
                        break;

                    case "Deposito1":
                        // Clearing depot 1 changes nothing else; no lookup is made for an empty
                        // code.
                        if (String.IsNullOrWhiteSpace(riga.Deposito1))
                        {
                            break;
                        }
                        // Deposito1_GestisceUbicazioni is read below before SetDeposito1 runs, so
                        // it still describes the previous depot when it is compared with the new
                        // one.
                        Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, riga.Deposito1);
                        // Three outcomes: both depots manage locations, so it is applied and old
                        // coordinates cleared; old manages, new does not, and details exist, so it
                        // is reverted; otherwise it is applied as is. Example: with details
                        // present, moving from a location depot to a plain one puts back the old
                        // code.
                        if (riga.Deposito1_GestisceUbicazioni == true && deposito.GestisceUbicazioni == true)
                        {
                            Entity.SetDeposito1(riga, deposito);
                            Entity.AzzeraCoordinate(riga, deposito.CodiceDeposito);

                            messageItem.Add(new MessageItem("Le precedenti ubicazioni sono state eliminate", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageItem);
                        }
                        else if (riga.Deposito1_GestisceUbicazioni == true && deposito.GestisceUbicazioni == false && Enumerable.Count(Enumerable.ToList(Enumerable.Where(Entity.DettagliMovimentazione, a => a.IdRiga == riga.IdRiga))) > 0)
                        {
                            riga.Deposito1 = (string)e.OldValue;
                            messageItem.Add(new MessageItem("Il deposito gestisce le ubicazioni non è possibile sostirlo con un deposito che non le gestisce. Cancellare i dettagli.", -1, MessageType.Info));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageItem);
                        }
                        else
                        {
                            Entity.SetDeposito1(riga, deposito);
                        }

                        // With the quality module on and a depot-to-depot causale 1, a
                        // non-operative source depot cannot feed an operative destination, so
                        // depot 2 is emptied and reset with an empty Deposito.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && riga.Causale1_MovimentoDaDepositoADeposito && riga.Deposito1_TipoDepositoQualita != TipoDepositoQualita.Operativo && riga.Deposito2_TipoDepositoQualita == TipoDepositoQualita.Operativo)
                        {
                            riga.Deposito2 = String.Empty;
                            Entity.SetDeposito2(riga, new Deposito());
                        }
                        break;

                    case "Deposito2":
                        // Clearing depot 2 changes nothing else; no lookup is made for an empty
                        // code.
                        if (String.IsNullOrWhiteSpace(riga.Deposito2))
                        {
                            break;
                        }
                       
                        Deposito deposito2 = Pellarex.Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, riga.Deposito2);
                        // Captured before the first SetDeposito2 call, so the test below compares
                        // the row's previous location setting with the new depot.
                        bool gestisceU = riga.Deposito2_GestisceUbicazioni;
                        Entity.SetDeposito2(riga, deposito2);

                        // Unlike Deposito1, there is no revert branch: a change from a location
                        // depot to one without locations always goes through, and only the
                        // both-manage case clears coordinates and informs the user.
                        if (gestisceU == true && deposito2.GestisceUbicazioni == true)
                        {
                            Entity.SetDeposito2(riga, deposito2);
                            Entity.AzzeraCoordinate(riga, deposito2.CodiceDeposito);

                            messageItem.Add(new MessageItem("Le precedenti ubicazioni sono state eliminate", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageItem);
                        }
                        else
                        {
                            Entity.SetDeposito2(riga, deposito2);
                        }
                        break;

                    case "Causale1":
                        if (String.IsNullOrWhiteSpace(riga.Causale1))
                        {
                            break;
                        }
                        // Causale 1 is looked up with the row's article and the registration date;
                        // the final false is passed through as given.
                        CausaleMagazzinoResult causale1 = AlbeTorCommon.GetCausaleMagazzinoResult(this.mServerCommand.AlbeTor, riga.Causale1, riga.Articolo, Entity.DataRegistrazione, false);

                        // The old sign and depot-to-depot flag are saved before
                        // SetCausale1DepositoRiga overwrites the row's causale fields, so the
                        // change can be detected afterwards.
                        var oldSegno = riga.Causale1_FlagQtaDisponibile;
                        var oldMoveDep = riga.Causale1_MovimentoDaDepositoADeposito;
                        Entity.SetCausale1DepositoRiga(riga, causale1);
                        // Receipts (Scontrini) take their sign from SegnoCausale and every other
                        // document from FlagQtaDisponibile; the same rule recurs in
                        // OnBeforeAction, ImportaRigheDaBarCode and
                        // VisualizzaInserimentoMultiploProdotti.
                        Segno segno = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? causale1.CausaleMagazzino.SegnoCausale : causale1.CausaleMagazzino.FlagQtaDisponibile;
                        // Details are dropped when the sign changes or the depot-to-depot flag
                        // flips. Example: replacing a loading causale with an unloading one
                        // deletes the row's details and any links to source documents, because
                        // they no longer fit the movement.
                        if (oldSegno != segno || oldMoveDep != causale1.CausaleMagazzino.MovimentoDaDepositoADeposito)
                        {
                            // Le causali attribuiscono un carico o uno scarico diversi, cioè implicano un'operazione opposta
                            Entity.CancellaDettagliMovimentazione(riga);
                            messageItem.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Info));
                        }
                        // Quality rules apply only with the module licensed and a row linked to an
                        // inspection class (IdClasseCollaudo not 0); an unloading sign and a
                        // loading sign are handled in separate branches.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && riga.IdClasseCollaudo != 0)
                        {
                            if (segno == Segno.Negativo)
                            {
                                // When unloading, the causale's own depot 1 replaces the row depot
                                // if it is valid; otherwise the depot is emptied, since the
                                // article may not be unloaded from a quality depot.
                                if (causale1.Deposito1 != null && causale1.Deposito1.IsValid)
                                {
                                    Entity.SetDeposito1(riga, causale1.Deposito1);
                                    messageItem.Add(new MessageItem("Il deposito della riga {0} è stato sostituito in quanto non è possibile scaricare l'articolo {1} da un deposito di qualità ", -1, MessageType.Info, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                                }
                                else
                                {
                                    riga.Deposito1 = String.Empty;
                                    Entity.SetDeposito1(riga, new Deposito());
                                    messageItem.Add(new MessageItem("Il deposito della riga {0} è stato eliminato in quanto non è possibile scaricare l'articolo {1} da un deposito di qualità ", -1, MessageType.Info, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                                }
                            }
                            else
                            {
                                // When loading, the inspection class decides: its acceptance depot
                                // is used if valid; an invalid class leaves the row depot as it
                                // is.
                                ClasseCollaudi classeCollaudo = AlbeTorGestioneQualita.GetClasseCollaudo(this.mServerCommand.AlbeTor, riga.IdClasseCollaudo);
                                if (classeCollaudo.IsValid)
                                {
                                    if (classeCollaudo.DepositoAccettazioneEDI != null && classeCollaudo.DepositoAccettazioneEDI.IsValid)
                                    {
                                        Entity.SetDeposito1(riga, classeCollaudo.DepositoAccettazioneEDI);
                                        messageItem.Add(new MessageItem("Il deposito della riga {0} è stato sostituito in quanto l'articolo {1} deve essere caricato su un deposito di qualità ", -1, MessageType.Info, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                                    }
                                    else
                                    {
                                        // Without an acceptance depot the row's depot fields are
                                        // reset one by one instead of through SetDeposito1, and
                                        // the quality type is set to Transito.
                                        riga.Deposito1 = String.Empty;
                                        riga.Deposito1_GestisceUbicazioni = false;
                                        riga.Deposito1_NumeroCoordinate = 0;
                                        riga.Deposito1_UbicazioniFacoltative = false;
                                        riga.Deposito1_TipoDepositoQualita = TipoDepositoQualita.Transito;
                                        messageItem.Add(new MessageItem("Il deposito della riga {0} è stato eliminato in quanto l'articolo {1} deve essere caricato su un deposito di qualità o di transito ", -1, MessageType.Info, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                                    }
                                }
                            }
                        }

                        if (messageItem.Count > 0)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageItem);
                        }

                        // Recomputes which discount columns are visible from the document settings
                        // after the causale change.
                        ImpostaVisibilitaColonne();
                        break;

                    case "Causale2":
                        if (String.IsNullOrWhiteSpace(riga.Causale2))
                        {
                            break;
                        }
                        // Unlike causale 1, causale 2 is looked up without the article, and only a
                        // sign change (not the depot-to-depot flag) triggers detail deletion.
                        CausaleMagazzinoResult causale2 = AlbeTorCommon.GetCausaleMagazzinoResult(this.mServerCommand.AlbeTor, riga.Causale2, Entity.DataRegistrazione, false);
                        var oldSegno2 = riga.Causale2_FlagQtaDisponibile;
                        Entity.SetCausale2DepositoRiga(riga, causale2);
                        Segno segno2 = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? causale2.CausaleMagazzino.SegnoCausale : causale2.CausaleMagazzino.FlagQtaDisponibile;
                        if (oldSegno2 !=  segno2)
                        {
                            Entity.CancellaDettagliMovimentazione(riga);
                            messageItem.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Info));
                        }
                        // On a loading causale 2 with the quality module and an inspection class,
                        // a depot 1 of quality type forces depot 2 to be emptied.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && riga.IdClasseCollaudo != 0 && segno2 == Segno.Positivo)
                        {
                            if (riga.Deposito1_TipoDepositoQualita == TipoDepositoQualita.Qualita)
                            {
                                riga.Deposito2 = String.Empty;
                                Entity.SetDeposito2(riga, new Deposito());
                                messageItem.Add(new MessageItem("Il deposito della riga {0} è stato eliminato in quanto l'articolo {1} deve essere caricato su un deposito di qualità o di transito", -1, MessageType.Info, riga.NumeroRiga.ToString(), riga.Articolo.ToString()));
                            }
                        }
                        if (messageItem.Count > 0)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageItem);
                        }
                        break;

                    case "Quantita":
                        // Nel caso in cui l'articolo sia gestito a matricole devo lanciare un messaggio di errore se 
                        // la quantità è diversa da un integer.
                        this.OnDataSlaveChanged_Qta(riga, (decimal)e.OldValue);
                        // The unboxing cast needs e.OldValue to be a boxed decimal; the quantity
                        // hook may revert the value, and then the price-list views are refreshed
                        // for the final quantity.
                        this.ImpostaViewNameListini(riga);
                        break;

                    case "QuantitaBase":

                        // The conversion factor is derived from the two quantities and rounded by
                        // ProdottiBase. Example: Quantita 4 and QuantitaBase 10 give 10 / 4 = 2.5
                        // before rounding.
                        if (riga.Quantita != 0)
                        {
                            riga.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione(riga.QuantitaBase / riga.Quantita);
                        }
                        else
                        {
                            // With Quantita 0 the division is avoided: the factor becomes 1 and
                            // the movement quantity is copied from the base quantity, so both stay
                            // equal.
                            riga.FattoreConversione = 1;
                            riga.Quantita = riga.QuantitaBase;
                        }
                        break;
                    
                    case "Sconto1":
                        // Each of the four percentage discounts is checked by
                        // ControlloValoreSconto, which recalculates totals when valid; out of
                        // range the old value is put back from e.OldValue, which must be a boxed
                        // decimal.
                        if (!this.ControlloValoreSconto(riga, riga.Sconto1))
                        {
                            riga.Sconto1 = (decimal)e.OldValue;
                        }
                        break;

                    case "Sconto2":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto2))
                        {
                            riga.Sconto2 = (decimal)e.OldValue;
                        }
                        break;

                    case "Sconto3":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto3))
                        {
                            riga.Sconto3 = (decimal)e.OldValue;
                        }
                        break;

                    case "Sconto4":
                        if (!this.ControlloValoreSconto(riga, riga.Sconto4))
                        {
                            riga.Sconto4 = (decimal)e.OldValue;
                        }
                        break;

                    case "ValoreUnitario":
                    case "ScontoAValore":
                        // Unit value and value discount have no range check; they only recompute
                        // totals and refresh the price-list views.
                        this.CalcolaTotali(riga);
                        ImpostaViewNameListini(riga);
                        break;
                    default:
                        break;
                }
            }
          
        }

        protected override bool OnAllowAction(string action)
        {
            // Row-specific rules apply only when a current row exists; with no row selected every
            // action falls through to the base decision.
            RigaDocumentoBase riga = this.RigheDocumento.CurrentItem as RigaDocumentoBase;
            if (riga != null)
            {
                switch (action)
                {
                    case "CMCruscottoArticoli":
                    case "CMFornitoriArticolo":
                    case "CMClientiArticolo":
                        // Article-centred actions need an article on the current row.
                        return (!string.IsNullOrWhiteSpace(riga.Articolo));

                    case "CMArticoliEquivalenti":
                        // Equivalent articles are not offered on a document not yet saved, even
                        // when the row has an article.
                        if (this.Entity.EntityState == CardEntityState.Added)
                        {
                            return false;
                        }
                        return (!string.IsNullOrWhiteSpace(riga.Articolo));

                    case "CMImportaProdotti":
                    case "CMImportaBarCode":
                    case "CMImportaBarCodeDaFile":
                        // File, barcode and barcode-file imports share one enablement rule; XLS
                        // paste has its own, which does not require a depot.
                        return AbilitaImportazioneArticoli();

                    case "CMIncollaRigheDaXls":
                    case "SKIncollaRigheXLS":
                        return AbilitaIncollaRigheDaXls();
                    case "CMInserimentoMultiploProdotti":
                        // Multi-product insertion is offered only once the document is no longer
                        // in the Added state.
                        return (this.Entity.EntityState != CardEntityState.Added) ? true : false;

                    default:
                        // Any action not listed is allowed whenever a row is selected.
                        return true;
                }
            }

            return base.OnAllowAction(action);
        }
        protected override MessageList OnBeforeAction(string action)
        {
            // The base messages are kept and new ones appended; an empty list is created when the
            // base returns null, so callers always get a list.
            var result = base.OnBeforeAction(action);
            if (result == null)
            {
                result = new MessageList();
            }

             Object currItem = this.RigheDocumento.CurrentItem;
            
             // Only multi-product insertion is validated here; every other action returns the base
             // messages unchanged.
             if (action == "CMInserimentoMultiploProdotti")
             {
                 // A causale that does not move between depots needs the header depot set.
                 if (this.Entity.CausaleMagazzinoEDI != null && this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito == false)
                 {
                     if (String.IsNullOrWhiteSpace(this.Entity.Deposito))
                     {
                         result.Add(new MessageItem("E' necessario impostare il deposito", -1, MessageType.Info));
                     }
                 }
                 // Sign rule: SegnoCausale for receipts, FlagQtaDisponibile for other documents.
                 Segno segno = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? this.Entity.CausaleMagazzinoEDI.SegnoCausale : this.Entity.CausaleMagazzinoEDI.FlagQtaDisponibile;
                 if (this.Entity.CausaleMagazzinoEDI != null && this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito == true)
                 {

                     // A depot-to-depot causale with an unloading sign needs both header depots;
                     // the message mentions only the unloading depot but fires when either is
                     // blank.
                     if (segno == Segno.Negativo)
                     {
                         if (String.IsNullOrWhiteSpace(this.Entity.Deposito) || String.IsNullOrWhiteSpace(this.Entity.Deposito2))
                         {
                             result.Add(new MessageItem("E' necessario impostare il deposito di scarico", -1, MessageType.Info));
                         }
                     }
                 }
                 
             }
            return result;
        }
        protected override void OnAction(string action)
        {
            // Null when no row is selected; the row actions below then do nothing, while
            // multi-product insertion does not need a row.
            RigaDocumentoBase riga = this.RigheDocumento.CurrentItem as RigaDocumentoBase;

            switch (action)
            {
                case "CMCruscottoArticoli":
                    if (riga != null)
                    {
                        CruscottoArticoliParamEntity p = new CruscottoArticoliParamEntity();
                        p.Articolo = riga.Articolo;
                        p.Deposito = riga.Deposito1;
                        // The calculation date comes from the entity's DeterminaDataCalcolo, given
                        // both the document and the registration date.
                        p.DataCalcolo = this.Entity.DeterminaDataCalcolo(this.Entity.DataDocumento, this.Entity.DataRegistrazione);
                        // The monitor entity is loaded for the row's article and depot 1 and shown
                        // as a data view named "MonitorArticoli".
                        CruscottoArticoliEntity e = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", p);
                        Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, riga.Deposito1);
                        this.ClientCommand.ShowDataView("MonitorArticoli", e, null);
                    }
                    break;

                case "CMArticoliEquivalenti":
                    if (riga != null)
                    {
                        ArticoliEquivalentiParamEntity p = new ArticoliEquivalentiParamEntity();
                        p.Articolo = riga.Articolo;
                        p.Deposito = riga.Deposito1;
                        p.UnitaMisuraBase = riga.UnitaMisuraBase;
                        // Availability is computed at the document date, or at the registration
                        // date when the document date is the null-date sentinel.
                        if (!DBHelper.IsNullDate(Entity.DataDocumento))
                        {
                            p.DataCalcoloDisponibile = Entity.DataDocumento;
                        }
                        else
                        {
                            p.DataCalcoloDisponibile = Entity.DataRegistrazione;
                        }
                        // The modal returns the chosen article code; null leaves the row
                        // untouched, otherwise the code is written and the article hook is called
                        // directly.
                        var result = this.ClientCommand.ShowModal<string>("ArticoliEquivalenti", null, null, p, false);
                        if (result != null)
                        {
                            riga.Articolo = result;
                            this.OnDataSlaveChanged_Articolo(riga);
                        }
                    }
                    break;

                case "CMImportaBarCode":
                    if (riga != null)
                    {
                        // Both barcode actions pass the current row's IdRiga, and differ only in
                        // TipoImportazioneBarCode (scanner entry versus file).
                        this.ImportaRigheDaBarCode(riga.IdRiga, TipoImportazioneBarCode.BarCode);
                    }
                    break;

                case "CMImportaBarCodeDaFile":
                    if (riga != null)
                    {
                        this.ImportaRigheDaBarCode(riga.IdRiga, TipoImportazioneBarCode.File);
                    }
                    break;

                case "CMClientiArticolo":
                    if (riga != null)
                    {
                        // Opens the customer or supplier product card keyed on the row's article.
                        this.ClientCommand.ShowActiveCard("ProdottiClienti", riga.Articolo);
                    }
                    break;
                case "CMFornitoriArticolo":
                    if (riga != null)
                    {
                        this.ClientCommand.ShowActiveCard("ProdottiFornitori", riga.Articolo);
                    }
                    break;

                case "CMImportaProdotti":
                    if (riga != null)
                    {
                        // The same import method serves file import (false) and clipboard XLS
                        // paste (true).
                        this.ImportaRigheDaFile(riga.IdRiga, false);
                    }
                    break;

                case "CMIncollaRigheDaXls":
                case "SKIncollaRigheXLS":
                    if (riga != null)
                    {
                        this.ImportaRigheDaFile(riga.IdRiga, true);
                    }
                    break;
                case "CMInserimentoMultiploProdotti": 
                    // Runs without checking the current row; VisualizzaInserimentoMultiploProdotti
                    // reads CurrentItem itself.
                    VisualizzaInserimentoMultiploProdotti();
                    break;
            }
        }
        
        /// <summary>
        /// Limits the second header causale to causali whose quantity flag is the first header
        /// causale's FlagQtaDisponibile multiplied by -1, when that causale is set, valid and not
        /// Nessuno; otherwise, outside receipts, it only excludes causali with flag 0.
        /// </summary>
        private void Causale2_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino) && this.Entity.CausaleMagazzinoEDI != null && this.Entity.CausaleMagazzinoEDI.IsValid && this.Entity.CausaleMagazzinoEDI.FlagQtaDisponibile != Segno.Nessuno)
            {
                arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, (int)this.Entity.CausaleMagazzinoEDI.FlagQtaDisponibile * -1));
            }
            else if (Entity.TipoDocumento != TipologiaDocumento.Scontrini)
            {
                arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.NotEqual, 0));
            }
            
            if (this.Entity.CausaleMagazzinoEDI.IsValid == true)
            {
                // When the header causale is valid, the second one must share its counterparty
                // type, and if the first moves between depots, the second must not be a valued
                // movement.
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, this.Entity.CausaleMagazzinoEDI.TipoControparte));
                if (this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito == true)
                {
                    arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
                }
            }
            // Always excludes depot-to-depot causali, so the second causale is never itself a
            // depot-to-depot one.
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            
        }

        //Metodo funzionale a essere ridefinito nei manager dei documenti
        protected virtual void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            
        }

        /// <summary>
        /// Row causale 1 is limited only by the header causale: same counterparty type and, for a
        /// depot-to-depot header causale, no valued movements; with an invalid header causale no
        /// filter is added.
        /// </summary>
        private void RigheDocumento_Causale1_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.CausaleMagazzinoEDI.IsValid == true)
            {
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, this.Entity.CausaleMagazzinoEDI.TipoControparte));
                if (this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito == true)
                {
                    arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
                }
            }
        }

        /// <summary>
        /// Empty filter hooks for the sales and purchase price-list columns; derived managers
        /// override them to narrow the lists.
        /// </summary>
        protected virtual void RigheDocumento_DescrizioneListino_BrowserFilter(BrowserFilterArg arg)
        {
            
        }
        protected virtual void RigheDocumento_DescrizioneListinoAcquisto_BrowserFilter(BrowserFilterArg arg)
        {
            
        }




        /// <summary>
        /// Same rules as Causale2_BrowserFilter, but the opposite sign comes from the current row's
        /// causale 1; the current row must be a RigaDocumento, since the cast result is read
        /// without a null test.
        /// </summary>
        private void RigheDocumento_Causale2_BrowserFilter(BrowserFilterArg arg)
        {
            RigaDocumento rigaCurrent = this.RigheDocumento.CurrentItem as RigaDocumento;
            if (!string.IsNullOrWhiteSpace(rigaCurrent.Causale1) && rigaCurrent.Causale1_FlagQtaDisponibile != Segno.Nessuno)
            {
                arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, (int)rigaCurrent.Causale1_FlagQtaDisponibile * -1));
            }
            else if (Entity.TipoDocumento != TipologiaDocumento.Scontrini)
            {
                arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.NotEqual, 0));
            }

            if (this.Entity.CausaleMagazzinoEDI.IsValid == true)
            {
                arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, this.Entity.CausaleMagazzinoEDI.TipoControparte));
                if (this.Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito == true)
                {
                    arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
                }
            }
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// Setting CancelMessage vetoes the edit and shows that text; leaving it null lets the edit
        /// proceed, and unlisted properties are always editable.
        /// </summary>
        protected virtual void RigheDocumento_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var canelMsg = new TextItem("Campo non editabile");
            RigaDocumentoBase riga = arg.CurrentItem as RigaDocumentoBase;
            switch (arg.Property)
            {
                case "FattoreConversione":
                case "QuantitaBase":
                    // Conversion fields are editable only when the row's unit differs from the
                    // base unit and the article allows a variable factor; the first failing rule
                    // decides the message.
                    if (riga.UnitaMisura == riga.UnitaMisuraBase)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile: articolo in unità di misura base");
                    }
                    else if (!riga.FattoreConversioneVariabile)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile: fattore di conversione non variabile per l'articolo");
                    }
                    break;
                case "UnitaMisuraBase":
                case "UnitaMisura": 
                    // Serial-managed articles keep their units fixed.
                    if (riga.GestitoMatricole)
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile: articolo gestito a matricole");
                    }
                    break;
                case "RagioneSociale":
                    // The supplier name is locked when the document has no counterparty type,
                    // using the generic message.
                    if (this.Entity.TipologiaControparte == TipoAnagraficaOperativa.Nessuna)
                    {
                        arg.CancelMessage = canelMsg;
                    }
    
                    break;
     
            }
        }

        protected virtual void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            RigaDocumentoBase riga = arg.CurrentItem as RigaDocumentoBase;
            // The row is already gone from the grid; its movement details are removed from the
            // entity so none refer to a missing row.
            this.Entity.CancellaDettagliMovimentazione(riga);
        }

        private void RigheDocumento_ValoreUnitario_BeforeOpen(BeforeOpenArg arg)
        {
            // ATTENZIONE: Il valore unitario indica sempre la quantità in unità di misura di movimento!
            RigaDocumentoBase riga = arg.CurrentItem as RigaDocumentoBase;
            // Parameters are built from the row and header by AssegnaModalePrezziScontiArticolo,
            // then switched to price mode with the row's current unit value.
            var prezziScontiParam = AssegnaModalePrezziScontiArticolo(riga, "PrezziArticolo");
            prezziScontiParam.DettaglioSconti = false;
            prezziScontiParam.ValoreCorrente = riga.ValoreUnitario;
            // The prices entity is fetched from the server before the modal opens and becomes its
            // input.
            PrezziScontiArticoloEntity inputPS = this.mServerCommand.GetEntity<PrezziScontiArticoloEntity>("PrezziArticolo", prezziScontiParam);
            arg.InputEntity = inputPS;
        }

        private void RigheDocumento_Sconti_BeforeOpen(BeforeOpenArg arg)
        {
            string itemProp = "";
            RigaDocumentoBase riga = arg.CurrentItem as RigaDocumentoBase;
            // Same parameter base as the unit-value modal, but in discount mode; the edited column
            // decides which discount the modal works on.
            var prezziScontiParam = AssegnaModalePrezziScontiArticolo(riga, "ScontiArticolo");
            prezziScontiParam.DettaglioSconti = true;
            switch (arg.Property)
            {
                case "Sconto1":
                    prezziScontiParam.ScontoCorrente = riga.Sconto1;
                    prezziScontiParam.NumeroSconto = 1;
                    break;
                case "Sconto2":
                    prezziScontiParam.ScontoCorrente = riga.Sconto2;
                    prezziScontiParam.NumeroSconto = 2;
                    break;
                case "Sconto3":
                    prezziScontiParam.ScontoCorrente = riga.Sconto3;
                    prezziScontiParam.NumeroSconto = 3;
                    break;
                case "Sconto4":
                    prezziScontiParam.ScontoCorrente = riga.Sconto4;
                    // NumeroSconto is 1 to 4 for the percentage discounts; the value discount sets
                    // only ScontoCorrente and leaves NumeroSconto as the parameter entity's
                    // default.
                    prezziScontiParam.NumeroSconto = 4;
                    break;
                case "ScontoAValore":
                    prezziScontiParam.ScontoCorrente = riga.ScontoAValore;
                    break;
            }
            if (arg.Property != "ScontoAValore")
            {
                itemProp = "ScontiArticolo";
            }
            else
            {
                itemProp = "ScontoAValoreArticolo";
            }
            // The descriptor's ItemName is reset on every open, so opening a percentage discount
            // after the value discount shows the discounts item again.
            this.RigheDocumento_Sconti.ItemName = itemProp;
            // Both the price and the discount modals load their input from the same
            // "PrezziArticolo" server entity, differing only in the parameters.
            PrezziScontiArticoloEntity inputPS = this.mServerCommand.GetEntity<PrezziScontiArticoloEntity>("PrezziArticolo", prezziScontiParam);
            arg.InputEntity = inputPS;
        }

        private void RigheDocumento_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates enabled the supplier list keeps only suppliers whose end of
            // validity is on or after the registration date, or is empty; ForceWherePattern joins
            // the two named parameters with OR instead of the default combination.
            if (this.Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }
        }

        protected virtual void RigheDocumento_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaDocumentoBase riga = arg.CurrentItem as RigaDocumentoBase;
            // A non-null message from GetMessaggioAbilitazioneDettagli cancels the detail opening
            // and nothing else below runs.
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);

            if (arg.CancelMessage == null)
            {
                // Se ho a che fare con un deposito-deposito viene caricato l'item dei dettagli deposito-deposito.
                if (riga.Causale1_MovimentoDaDepositoADeposito == true)
                {
                    // The detail item is picked per row, so the descriptor keeps whichever item
                    // the last opened row needed.
                    RigheDocumento.DetailItemName = "DettagliMovimentazioneDepADep";
                }
                else
                {
                    RigheDocumento.DetailItemName = "DettagliMovimentazione";
                }

                // When the row already has a first detail, its IsDettaglioFittizio flag is copied
                // onto the row before the parameters are built.
                RigaDettaglioMovimentazioneBase dettagliEsistenti = Enumerable.FirstOrDefault(Enumerable.Where(Entity.DettagliMovimentazione, a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1));
                if (dettagliEsistenti != null) riga.DettaglioFittizio = dettagliEsistenti.IsDettaglioFittizio;
                // The second argument is true only for an imported row that already has a first
                // detail.
                ParametriDettagli parametri = Entity.GeneraParametriDettagli(riga, riga.RigaImportata && Enumerable.Count(Enumerable.Where(Entity.DettagliMovimentazione, a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1)) > 0);
                

                // When the row appears in DettaglioEvasione, the linked document id, row id and
                // type are taken from the first matching entry.
                if (Enumerable.Count(Enumerable.Where(Entity.DettaglioEvasione, a => a.IdRiga == riga.IdRiga)) > 0)
                {
                  
                    parametri.IdDocumentoCollegato = Enumerable.FirstOrDefault(Enumerable.Where(Entity.DettaglioEvasione, a => a.IdRiga == riga.IdRiga)).IdDocumentoCollegato;
                    parametri.IdRigaDocumentoCollegata = Enumerable.FirstOrDefault(Enumerable.Where(Entity.DettaglioEvasione, a => a.IdRiga == riga.IdRiga)).IdRigaDocumentoCollegato;
                    parametri.TipoDocumentoCollegato = Enumerable.FirstOrDefault(Enumerable.Where(Entity.DettaglioEvasione, a => a.IdRiga == riga.IdRiga)).TipoDocumentoCollegato;
                }

                DettagliMovimentazioneModalEntity inputEntity = this.mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", parametri);
                arg.InputEntity = inputEntity;
                // The variant category codes of the loaded entity are passed to the client
                // alongside the input entity.
                arg.ClientParam = inputEntity.CodiciCategorieVarianti;
            }
        }

        protected virtual void RigheDocumento_OnDetailClose(Object result)
        {
            bool aggiornaDettagli = false;
            var riga = RigheDocumento.CurrentItem as RigaDocumentoBase;

            // Only a list of details is processed; any other result, including null, leaves the
            // row unchanged.
            var dettagliInseriti = result as List<RigaDettaglioMovimentazioneBase>;
            if (dettagliInseriti != null)
            {
                // Variabili iniziali.
                decimal oldQuantita = riga.Quantita;
                // The row quantities and the non-invoiced quantities (from the overridable getter)
                // are saved first so they can be restored when row quantities must not follow the
                // details.
                decimal oldQuantitaBase = riga.QuantitaBase;
                decimal oldQtaNonFatturata = 0;
                decimal oldQtaNonFatturataBase = 0;
                this.GetQtaNonFatturataOld(ref oldQtaNonFatturata, ref oldQtaNonFatturataBase, riga);
                aggiornaDettagli = false;
                // AggiornaDettagli runs inside RunWithoutNotification and its return value decides
                // whether anything below happens.
                RunWithoutNotification(delegate () {
                    aggiornaDettagli = Entity.AggiornaDettagli(riga, dettagliInseriti, true);
                });

                if (aggiornaDettagli == true)
                {
                    // When the entity lets details drive the row quantity, the user is told and
                    // the row is recomputed from the old quantity through the overridable hook.
                    if (Entity.ModificaQtaRigaQtaDettagli == true)
                    {
                        //aggiorna la qtà di riga
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("La quantità di riga è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
                        this.RicalcolaRigheDopoModificaDettagli(riga, oldQuantita);
                        ImpostaViewNameListini(riga);

                    }
                    else
                    {
                        // Otherwise the quantities are put back. Example: row quantity 10,
                        // AggiornaDettagli leaves 12; both quantities return to the saved values
                        // and a notice names the row whose details now differ.
                        var differenza = false;
                        if (riga.Quantita != oldQuantita)
                        {
                            differenza = true;
                        }
                        
                        riga.Quantita = oldQuantita;
                        riga.QuantitaBase = oldQuantitaBase;
                        this.SetNonFatturataOld(oldQtaNonFatturata, oldQtaNonFatturataBase, riga);
                        if (differenza == true)
                        {
                            MessageList message = new MessageList();
                            message.Add(new MessageItem(String.Format("La quantità della riga {0} è diversa dalla quantità dei dettagli", riga.NumeroRiga), -1, MessageType.Info));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
                        }
                    }

                    
                }
            }
        }
        /// <summary>
        /// Hooks for documents that track non-invoiced quantities: the getter runs before the
        /// details are merged, the setter only when the old quantities are restored.
        /// </summary>
        protected virtual void GetQtaNonFatturataOld(ref decimal qtaNonFatturata, ref decimal qtaNonFatturataBase, RigaDocumentoBase riga)
        {
            // Da ridefinire nei metodi se necessario.
        }
        protected virtual void SetNonFatturataOld(decimal qtaNonFatturata, decimal qtaNonFatturataBase, RigaDocumentoBase riga)
        {
            // Da ridefinire nei metodi se necessario.
        }

        /// <summary>
        /// Runs only when the row has an article; a blank article leaves the quantity change with
        /// no further effect.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Qta(RigaDocumentoBase riga, decimal oldValue)
        {
            if (!string.IsNullOrWhiteSpace(riga.Articolo))
            {
                // Serial-managed articles accept only whole quantities: Quantita % 1 is 0.5 for
                // 2.5, so 2.5 is refused and the old value is put back before anything is
                // recalculated.
                if (riga.GestitoMatricole && riga.Quantita % 1 != 0)
                {
                    var messageList = new MessageList();

                    messageList.Add(new MessageItem("L'articolo è gestito a matricole, pertanto sono ammesse solo quantità intere", -1, "Quantita", MessageType.Error));
                    this.ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a matricole: "), messageList);
                    riga.Quantita = oldValue;
                }
                // Ricalcolo i campi che dipendono dalla quantità di movimento.
                riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);
                // Devo ottenere i prezzi secondo il nuovo listino.
                if (riga.IdListino != 0)
                {
                    // The base LeggiPrezziScontiProdotto returns null and its result is
                    // dereferenced, so any manager whose rows can have an IdListino must override
                    // it.
                    PrezziScontiProdottoRigaDocumento prezziScontiProdotto = this.LeggiPrezziScontiProdotto(riga);

                    // Caso 1: utilizzo la scala quantità, ricreo la scala prezzi.
                    if (prezziScontiProdotto.UsaScalaQuantita)
                    {
                        // With quantity scales the prices are rebuilt because a new quantity can
                        // fall into another band; without them the existing prices are kept.
                        this.Entity.SetPrezziArticolo(riga, prezziScontiProdotto);
                    }

                    // Caso 2: non ci sono prezzi, avviso l'utente.
                    if (prezziScontiProdotto.Message != null)
                    {
                        // A message from the price lookup, for example when no price exists, is
                        // shown after any price update.
                        var msgList = new MessageList();
                        msgList.Add(prezziScontiProdotto.Message);
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione"), msgList);
                    }
                }

                // Chiamo metodo da ridefinire per gestire righe collegate/promozioni.
                this.GestisciRighePromozioni(riga);

                // Totals are recomputed last, after the quantity, prices and promotion rows are
                // settled.
                this.CalcolaTotali(riga);
            }
        }

        /// <summary>
        /// Accepts a discount in the inclusive range -100 to 100 and, when accepted, recomputes
        /// totals and price-list views; 100 passes and 100.5 fails. On failure it only informs the
        /// user, and the caller restores the old value.
        /// </summary>
        private bool ControlloValoreSconto(RigaDocumentoBase riga, decimal sconto)
        {
            if (sconto >= -100 && sconto <= 100)
            {
                this.CalcolaTotali(riga);
                ImpostaViewNameListini(riga);
                return true;
            }
            this.ClientCommand.ShowUserMessage(new MessageItem("Il valore dello sconto deve essere compreso tra -100% e 100%. Verrà ripristinato il valore precedente.", -1, MessageType.Info));
            return false;
        }
        /// <summary>
        /// Empty hooks: promotions and linked rows, price and discount lookup (returns null) and
        /// row recalculation after detail changes are supplied by derived managers.
        /// </summary>
        protected virtual void GestisciRighePromozioni(RigaDocumentoBase riga)
        {
            // Da ridefinire nei metodi.
        }

        protected virtual PrezziScontiProdottoRigaDocumento LeggiPrezziScontiProdotto(RigaDocumentoBase riga)
        {
            // Da ridefinire nei metodi.
            return null;
        }

        protected virtual void RicalcolaRigheDopoModificaDettagli(RigaDocumentoBase riga, decimal quantita)
        {
        }

        /// <summary>
        /// Returns the first reason that blocks the details, or null when they can be opened; the
        /// checks run in order, so only one message is ever returned.
        /// </summary>
        protected MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoBase riga)
        {
            // A document created by conversion never shows details, whatever the row.
            if (this.Entity.DaConversione == true)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: documento derivante da conversione.");
            }
            // A null row passes every check and yields null.
            if (riga != null)
            {
                // Depot-to-depot rows need an article with details, locations or variants, plus
                // both causali and both depots.
                if (!string.IsNullOrWhiteSpace(riga.Causale1) && riga.Causale1_MovimentoDaDepositoADeposito == true)
                {
                    if (string.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.");
                    }
                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                    }
                    if (string.IsNullOrWhiteSpace(riga.Causale1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.");
                    }
                    if (string.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.");
                    }
                    if (string.IsNullOrWhiteSpace(riga.Causale2))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 2 non presente.");
                    }
                    if (string.IsNullOrWhiteSpace(riga.Deposito2))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 2 non presente.");
                    }
                    
                }
                else
                {
                    // Other rows need an article with details, locations or variants, causale 1
                    // and depot 1.
                    if (string.IsNullOrWhiteSpace(riga.Articolo))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non presente.");
                    }
                    if (!riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
                    }
                    if (string.IsNullOrWhiteSpace(riga.Causale1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: causale 1 non presente.");
                    }
                    if (string.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: deposito 1 non presente.");
                    }
                    // A causale that neither values nor moves quantity (flag Nessuno) blocks
                    // details for managed articles.
                    if (!riga.Causale1_MovimentoAValore && riga.Causale1_FlagQtaDisponibile == Segno.Nessuno && (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti))
                    {
                        return new MessageItem("Impossibile visualizzare i dettagli: la causale non carica e non scarica.");
                    }
                }
            }
            return null;
        }

        #region Metodi legati ai listini / sconti
        protected virtual PrezziScontiArticoloParamEntity AssegnaModalePrezziScontiArticolo(Pellarex.Common.RigaDocumentoBase riga, string itemName)
        {
            // The listino date is the document date, or the registration date when the document
            // date equals DBHelper.NullDateValue; callers change ValoreCorrente and
            // DettaglioSconti as needed.
            return new PrezziScontiArticoloParamEntity()
            {
                IdAnagrafica = this.Entity.IdAnagrafica,
                Prodotto = riga.Articolo,
                DataListino = (this.Entity.DataDocumento != DBHelper.NullDateValue) ? this.Entity.DataDocumento : this.Entity.DataRegistrazione,
                Divisa = CurrentUserContext.DivisaBase(UserContext.Current),
                IdListino = riga.IdListino,
                Proprieta = string.Empty,
                TipoFamiglia = this.Entity.TipoFamiglia,
                UnitaMisura = riga.UnitaMisura,
                ValoreCorrente = riga.ValoreUnitario,
                DettaglioSconti = false,
                CausaleMagazzino = this.Entity.CausaleMagazzino,
                Quantita = riga.Quantita,
                ValoreUnitarioIvato = false,
                Aliquota = 0,
                TipoListino = riga.TipoListino,
                TipoRiga = riga.TipoRiga
            };
        }
        #endregion

        /// <summary>
        /// Gates a counterparty change: no message means true; an Error message is shown,
        /// IdAnagrafica reverted to the event's old value and false returned; other messages ask
        /// Yes/No and revert only on No.
        /// </summary>
        protected virtual bool CheckControparte(DataChangedEventArgs e, ControparteMagazzinoResult controparteResult)
        {
            if (controparteResult.MessaggioBlocco != null)
            {
                if (controparteResult.MessaggioBlocco.Type == MessageType.Error)
                {
                    MessageList messageItem = new MessageList();
                    messageItem.Add(new MessageItem(controparteResult.MessaggioBlocco.ToString(), -1, "IdAnagrafica"));
                    this.ClientCommand.ShowUserMessage(new TextItem("Errore"), messageItem);
                    // The cast needs e.OldValue to be a boxed int; the int overload below lets
                    // callers without an event pass the old id directly.
                    Entity.IdAnagrafica = (int)e.OldValue;
                    return false;
                }
                else if (this.ClientCommand.ShowUserMessage(new TextItem(controparteResult.MessaggioBlocco.ToString() + "\nSi desidera procedere?"), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    Entity.IdAnagrafica = (int)e.OldValue;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Same gate as the overload above, with the previous counterparty id passed directly
        /// instead of read from a change event.
        /// </summary>
        protected virtual bool CheckControparte(int oldValue, ControparteMagazzinoResult controparteResult)
        {
            if (controparteResult.MessaggioBlocco != null)
            {
                if (controparteResult.MessaggioBlocco.Type == MessageType.Error)
                {
                    MessageList messageItem = new MessageList();
                    messageItem.Add(new MessageItem(controparteResult.MessaggioBlocco.ToString(), -1, "IdAnagrafica"));
                    this.ClientCommand.ShowUserMessage(new TextItem("Errore"), messageItem);
                    Entity.IdAnagrafica = oldValue;
                    return false;
                }
                else if (this.ClientCommand.ShowUserMessage(new TextItem(controparteResult.MessaggioBlocco.ToString() + "\nSi desidera procedere?"), UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    Entity.IdAnagrafica = oldValue;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Called after quantity, discount and value changes; the base does nothing, so totals stay
        /// as they are unless overridden.
        /// </summary>
        protected virtual void CalcolaTotali(RigaDocumentoBase riga)
        {
            // Metodo da ridefinire nei manager per calcolare il totale imponibile e ivato della riga.
        }

        /// <summary>
        /// Sales view first, then the purchase hook, which is empty here.
        /// </summary>
        protected virtual void ImpostaViewNameListini(RigaDocumentoBase riga)
        {
            this.ImpostaViewNameListinoVendita(riga);
            this.ImpostaViewNameListinoAcquisto(riga);
        }

        /// <summary>
        /// Maps the row's list type to the matching view: anagrafic or company lists, for customer
        /// or supplier; a null row or any other type uses ListinoGriglia.
        /// </summary>
        protected virtual void ImpostaViewNameListinoVendita(RigaDocumentoBase riga)
        {
            // Determino la tipizzazione del combo per mostrare i listini corretti.
            if (riga == null)
            {
                this.RigheDocumento_DescrizioneListino.ViewName = "ListinoGriglia";
            }
            else
            {
                switch (riga.TipoListino)
                {
                    case TipoListino.AnagraficoCliente:
                        this.RigheDocumento_DescrizioneListino.ViewName = "ListinoAnagraficoCliente";
                        break;

                    case TipoListino.AnagraficoFornitore:
                        this.RigheDocumento_DescrizioneListino.ViewName = "ListinoAnagraficoFornitore";
                        break;

                    case TipoListino.AziendaleCliente:
                        this.RigheDocumento_DescrizioneListino.ViewName = "ListinoAziendaleCliente";
                        break;

                    case TipoListino.AziendaleFornitore:
                        this.RigheDocumento_DescrizioneListino.ViewName = "ListinoAziendaleFornitore";
                        break;

                    default:
                        this.RigheDocumento_DescrizioneListino.ViewName = "ListinoGriglia";
                        break;
                }
            }
        }

        /// <summary>
        /// Empty here; managers with a purchase list set
        /// RigheDocumento_DescrizioneListinoAcquisto.ViewName.
        /// </summary>
        protected virtual void ImpostaViewNameListinoAcquisto(RigaDocumentoBase riga)
        {
            // Da ridefinire nei metodi che hanno il listino di acquisto.
        }

        /// <summary>
        /// XLS paste needs a header causale and a saved document; if the causale has a counterparty
        /// type, IdAnagrafica must also be non-zero, so an unsaved document or one without a
        /// causale is always refused.
        /// </summary>
        protected virtual bool AbilitaIncollaRigheDaXls()
        {
            // The causale's counterparty type is read only when the causale code is set.
            if (!string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino))
            {
                if (this.Entity.CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna)
                {
                    if (Entity.EntityState == CardEntityState.Added || this.Entity.IdAnagrafica == 0)
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    if (this.Entity.EntityState == CardEntityState.Added)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Metodo che abilita il menu che permette di visualizzare l'import da xls/file cursore di barcode.
        /// </summary>
        protected virtual bool AbilitaImportazioneArticoli()
        {
            // Import needs a saved document, a header causale and a header depot; then the causale
            // must be valid and, unless its counterparty type is Nessuna, IdAnagrafica must be
            // non-zero.
            bool retValue = true;

              retValue = Entity.EntityState != CardEntityState.Added
                && (!string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino))
                && (!string.IsNullOrWhiteSpace(this.Entity.Deposito));
            // The causale is consulted only after the first three conditions hold, so an unsaved
            // document returns false without reading it.
            if (retValue)
            {
                if (this.Entity.CausaleMagazzinoEDI.IsValid)
                {
                    if (Entity.CausaleMagazzinoEDI.TipoControparte == TipoAnagraficaOperativa.Nessuna)
                    {
                        retValue = true;
                    }
                    else
                    {
                        retValue = this.Entity.IdAnagrafica != 0;
                    }
                }
                else
                {
                    retValue = false;
                }
            }
            

            return retValue;
        }
        /// <summary>
        /// Metodo che se vengono riscontrati cambiamenti su un articolo che impattano sulle colonne delle righe di magazzino, andrà a validare le variazioni.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Articolo(RigaDocumentoBase riga)
        {
            // Da ridefinire nei manager.
        }
        /// <summary>
        /// Metodo che si occupa di nascondere le eventuali colonne degli sconti supplementari 
        /// qualora, una volta inseriti più sconti del corrente, lo stesso sia nuovamente diminuito.
        /// </summary>
        protected virtual void ImpostaVisibilitaColonne()
        {

            // Hides all four discount columns, then shows the first NumeroSconti again. Example:
            // NumeroSconti 2 leaves Sconto3 and Sconto4 hidden; 0 hides all four.
            for (int i = 1; i <= 4; i++)
            {
                this.RigheDocumento.HiddenColumns.Add("Sconto" + i);
            }
            for (int i = 1; i <= this.Entity.Impostazioni.NumeroSconti; i++)
            {
                this.RigheDocumento.HiddenColumns.Remove("Sconto" + i);
            }
        }

        protected virtual void ImportaRigheDaFile(int idRiga, Boolean daXLS)
        {
            // Raised before any lookup, so row-change reactions stay off during the whole import.
            mImportaArticoli = true;
            String testoFile = String.Empty;
            // A fresh selection entity is fetched each time and filled from the header before the
            // modal opens.
            this.mSelezioneSchemaImportazioneFileEntity = this.mServerCommand.GetEntity<SelezioneSchemaImportazioneFileEntity>("SelezioneSchemaImportazioneFile");

            // Receipts use the receipt schema family, every other document the document family.
            if (this.Entity.TipoDocumento == TipologiaDocumento.Scontrini)
            {
                this.mSelezioneSchemaImportazioneFileEntity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.Scontrino;
            }
            else
            {
                this.mSelezioneSchemaImportazioneFileEntity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.Documento;
            }
                // Depot location settings are copied only when the header depot resolves to a
                // valid depot.
                Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, this.Entity.Deposito);
            if (deposito.IsValid)
            {
                this.mSelezioneSchemaImportazioneFileEntity.Deposito = deposito.CodiceDeposito;
                this.mSelezioneSchemaImportazioneFileEntity.Deposito_GestisceUbicazioni = deposito.GestisceUbicazioni;
                this.mSelezioneSchemaImportazioneFileEntity.Deposito_NumeroCoordinate = deposito.NumeroCoordinate;
                this.mSelezioneSchemaImportazioneFileEntity.UbicazioniFalcoltative = deposito.UbicazioniFacoltative;
            }

            if (daXLS)
            {
                // In paste mode the clipboard text is the import source and the XLS schema of the
                // header causale is preselected; file mode preselects the plain file schema.
                testoFile = this.ClientCommand.GetClipboardText();
                this.mSelezioneSchemaImportazioneFileEntity.TipoFile = TipoEstensioneFileImportazione.XLSCSV;
                this.mSelezioneSchemaImportazioneFileEntity.TestoFile = testoFile;
                this.mSelezioneSchemaImportazioneFileEntity.SchemaImportazione = this.Entity.CausaleMagazzinoEDI.SchemaImportazioneFileXls;
            }
            else
            {
                this.mSelezioneSchemaImportazioneFileEntity.SchemaImportazione = this.Entity.CausaleMagazzinoEDI.SchemaImportazioneFile;
            }

            // The modal name depends on the mode and its returned entity replaces the field, which
            // may become null.
            this.mSelezioneSchemaImportazioneFileEntity = this.ClientCommand.ShowModal<SelezioneSchemaImportazioneFileEntity>(daXLS ? "SelezioneSchemaIncollaRigheXls" : "SelezioneSchemaImportazioneFile", this.mSelezioneSchemaImportazioneFileEntity, null, null, false);
            // The pasted text is written back onto a returned entity so the clipboard content
            // reaches the next step.
            if ((this.mSelezioneSchemaImportazioneFileEntity != null) && daXLS == true)
            {
                this.mSelezioneSchemaImportazioneFileEntity.TestoFile = testoFile;
            }
        }

        protected virtual void ImportaRigheDaFileAsync(List<RigaMovimentoResult> righeResult, TipoImportazione tipoImportazione)
        {
            // All rows are inserted inside RunWithoutNotification; mImportaArticoli is cleared
            // only at its end.
            this.RunWithoutNotification(delegate ()
            {
                MessageList messageItems = new MessageList();
                RigaDocumentoBase riga = null;
                // Numbering starts after the current row, so CurrentItem must be a row. Example:
                // current row 5, the first valid result goes in at 6.
                int numeroRiga = ((RigaDocumentoBase)this.RigheDocumento.CurrentItem).NumeroRiga + 1;
                // Scorro nuovamente e inserisco le righe.
                for (int i = 0; i <= Enumerable.Count(righeResult) - 1; i++)
                {
                    //Prima controllo se si è riusciti a generare correttamente gli articoli
                    if(righeResult[i].IsValid == true)
                    {
                        // A new row is created from the document rows, added at numeroRiga and
                        // filled by SetRigaDocumento, which takes numeroRiga by reference and can
                        // move it.
                        riga = (RigaDocumentoBase)RigheDocumentoExt.CreateRow(this.Entity.GetRigheDocumento<RigaDocumentoBase>());
                        RigheDocumentoExt.Add(this.Entity.GetRigheDocumento<RigaDocumentoBase>(), riga, numeroRiga);
                        this.Entity.SetRigaDocumento(riga, righeResult[i], ref numeroRiga);

                        // For multi-product insertion the extra fields of each result are copied
                        // only when the row's Extensions contain a field of that name; others are
                        // skipped.
                        if (tipoImportazione == TipoImportazione.InserimentoMultiploProdotti)
                        {
                            foreach (var x in righeResult[i].CampiNCPRiga)
                            {
                                if (riga.Extensions != null && riga.Extensions.Contains(x.NomeCampo))
                                {
                                    riga.Extensions[x.NomeCampo] = x.ValoreCampo;
                                }
                            }
                        }
                    }
                    else if (righeResult[i].MessaggiErroreImportazione != null)
                    {
                        // Invalid results add no row; their import errors, when present, are
                        // gathered for one final message.
                        messageItems.AddRange(righeResult[i].MessaggiErroreImportazione);
                    }

                    // The counter moves on for every result, valid or not.
                    numeroRiga++;
                }

                // The title depends on the import type; a type not listed shows no message even
                // with errors.
                if (messageItems.Count > 0)
                {
                    switch (tipoImportazione)
                    {
                        case TipoImportazione.ImportazioneDaFile:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file"), messageItems);
                            break;
                        case TipoImportazione.EsplosioneDistintaBase:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione distinta base"), messageItems);
                            break;
                        case TipoImportazione.EsplosioneKit:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione kit"), messageItems);
                            break;
                        case TipoImportazione.EsplosioneBundle:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di esplosione bundle"), messageItems);
                            break;
                        case TipoImportazione.InserimentoMultiploProdotti:
                            this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di copia e incolla delle righe"), messageItems);
                            break;
                    }
                }

                // Clears the import flag and recomputes visible discount columns for the rows just
                // added.
                this.mImportaArticoli = false;
                this.ImpostaVisibilitaColonne();
            });
        }

        protected virtual void ImportaRigheDaBarCode(int idRiga, TipoImportazioneBarCode tipoImportazioneBarCode)
        {
            // Collects header data as named parameters for the barcode modal: row id, depot and
            // causale 1 with movement flags and sign, depot and causale 2, document kind, dates,
            // counterparty and discount count.
            var param = new GenericParamEntity();

            param.Parameters.Add(new DataParameter("TipoImportazioneBarCode", DataType.Int, tipoImportazioneBarCode));

            param.Parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            param.Parameters.Add(new DataParameter("Deposito1", DataType.String, this.Entity.Deposito));
            param.Parameters.Add(new DataParameter("Causale1", DataType.String, this.Entity.CausaleMagazzino));
            param.Parameters.Add(new DataParameter("Causale1_MovimentoDaDepositoADeposito", DataType.Boolean, Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito));
            Segno segno = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? Entity.CausaleMagazzinoEDI.SegnoCausale : Entity.CausaleMagazzinoEDI.FlagQtaDisponibile;
            param.Parameters.Add(new DataParameter("Causale1_FlagQtaDisponibile", DataType.Int, segno));

            if (!string.IsNullOrWhiteSpace(this.Entity.Deposito2))
            {
                param.Parameters.Add(new DataParameter("Deposito2", DataType.String, this.Entity.Deposito2));
            }
            else
            {
                // Without a header depot 2, the header causale's Deposito2 is used, or null when
                // there is no causale.
                param.Parameters.Add(new DataParameter("Deposito2", DataType.String, (this.Entity.CausaleMagazzinoEDI != null) ? this.Entity.CausaleMagazzinoEDI.Deposito2 : null));
            }
            
            // A header causale 2 supplies its own code, flag and sign; otherwise the Causale2 and
            // the CausaleMagazzino2 linked to causale 1 are used, with sign Nessuno and flag false
            // when missing.
            if (!string.IsNullOrWhiteSpace(this.Entity.CausaleMagazzino2) && this.Entity.CausaleMagazzino2EDI != null)
            {
                param.Parameters.Add(new DataParameter("Causale2", DataType.String, this.Entity.CausaleMagazzino2));
                param.Parameters.Add(new DataParameter("Causale2_MovimentoDaDepositoADeposito", DataType.Boolean, (this.Entity.CausaleMagazzino2EDI != null) && (this.Entity.CausaleMagazzino2EDI.MovimentoDaDepositoADeposito == true)));
                Segno segno2 = Segno.Nessuno;
                if(this.Entity.CausaleMagazzino2EDI != null) segno2 = this.Entity.TipoDocumento == TipologiaDocumento.Scontrini ? this.Entity.CausaleMagazzino2EDI.SegnoCausale : this.Entity.CausaleMagazzino2EDI.FlagQtaDisponibile;
                param.Parameters.Add(new DataParameter("Causale2_FlagQtaDisponibile", DataType.Int, segno2));
            }
            else
            {
                param.Parameters.Add(new DataParameter("Causale2", DataType.String, (this.Entity.CausaleMagazzinoEDI != null) ? this.Entity.CausaleMagazzinoEDI.Causale2 : null));
                param.Parameters.Add(new DataParameter("Causale2_MovimentoDaDepositoADeposito", DataType.Boolean, (this.Entity.CausaleMagazzinoEDI != null) && (this.Entity.CausaleMagazzinoEDI.CausaleMagazzino2 != null) && (this.Entity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito == true)));
                Segno segno2 = Segno.Nessuno;
                if(this.Entity.CausaleMagazzinoEDI != null && this.Entity.CausaleMagazzinoEDI.CausaleMagazzino2 != null) segno2 = this.Entity.TipoDocumento == TipologiaDocumento.Scontrini ? this.Entity.CausaleMagazzinoEDI.CausaleMagazzino2.SegnoCausale : this.Entity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;
                param.Parameters.Add(new DataParameter("Causale2_FlagQtaDisponibile", DataType.Int, segno2));
            }

            param.Parameters.Add(new DataParameter("TipoFamiglia", DataType.Int, this.Entity.TipoFamiglia));
            param.Parameters.Add(new DataParameter("TipoDocumento", DataType.Int, this.Entity.TipoDocumento));
            param.Parameters.Add(new DataParameter("DataRegistrazione", DataType.Date, this.Entity.DataRegistrazione));
            param.Parameters.Add(new DataParameter("DataDocumento", DataType.Date, this.Entity.DataDocumento));
            param.Parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, this.Entity.IdAnagrafica));
            param.Parameters.Add(new DataParameter("NumeroSconti", DataType.Int, this.Entity.Impostazioni.NumeroSconti));
            // Receipts read ValoreUnitarioIvato from the ScontrinoEntity and always use the
            // Cliente counterparty type; other documents pass false and the document's own type.
            if (this.Entity.TipoDocumento == TipologiaDocumento.Scontrini)
            {
                param.Parameters.Add(new DataParameter("ValoreUnitarioIvato", DataType.Boolean, ((ScontrinoEntity)Entity).ValoreUnitarioIvato));
                param.Parameters.Add(new DataParameter("TipoControparte", DataType.Int, TipoAnagraficaOperativa.Cliente));
            }
            else
            {
                param.Parameters.Add(new DataParameter("ValoreUnitarioIvato", DataType.Boolean, false));
                param.Parameters.Add(new DataParameter("TipoControparte", DataType.Int, this.Entity.TipologiaControparte));
            }

            if (tipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
            {
                // In scanner mode the modal's result is not read here.
                this.ClientCommand.ShowModal("SelezioneSchemaImportazioneBarCode", null, Entity, param, false);
            }
            else
            {
                // In file mode only the error messages of the returned rows are collected and
                // shown; a null result shows nothing.
                BarCodeRigaResult result = this.ClientCommand.ShowModal<BarCodeRigaResult>("SelezioneSchemaImportazioneBarCodeDaFile", null, Entity, param, false);
                if (result != null)
                {
                    MessageList messageList = new MessageList();
                    foreach (Common.RigaDocumentoCommonResult r in result.RigheDocumento)
                    {
                        if (r.MessaggiErroreImportazione != null)
                        {
                            messageList.AddRange(r.MessaggiErroreImportazione);
                        }
                    }
                    if (messageList.Count != 0) //se ci sono errori lanciamo il messaggio all'utente
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file"), messageList);

                    }
                }
            }
        }

        private void VisualizzaInserimentoMultiploProdotti()
        {
            // May be null when no row is selected; it is passed on to
            // ShowInserimentoMultiploProdotti as is.
            var riga = this.RigheDocumento.CurrentItem as RigaDocumentoBase;
            InserimentoMultiploProdottiParamEntity param = new InserimentoMultiploProdottiParamEntity();
            param.DataDocumento = this.Entity.DataDocumento;
            param.DataRegistrazione = this.Entity.DataRegistrazione;
            Segno segno = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? Entity.CausaleMagazzinoEDI.SegnoCausale : Entity.CausaleMagazzinoEDI.FlagQtaDisponibile;

            // Causale 1 and depot 1 are used when causale 1 is not depot-to-depot or is an
            // unloading depot-to-depot one; the detail number is 1.
            if(!Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito || (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito && segno == Segno.Negativo))
            { 
                param.Causale = this.Entity.CausaleMagazzino;
                param.Deposito = this.Entity.Deposito;
                param.NrDettaglio = 1;
            }
            else
            {
                // Otherwise causale 2 and depot 2 are used only when causale 2 unloads (detail
                // number 2); if neither unloads, no causale or depot is set.
                var segno2 = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? Entity.CausaleMagazzino2EDI.SegnoCausale  : Entity.CausaleMagazzino2EDI.FlagQtaDisponibile;
                if (Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito &&segno2 ==Segno.Negativo)
                {
                    param.Causale = this.Entity.CausaleMagazzino2;
                    param.Deposito = this.Entity.Deposito2;
                    param.NrDettaglio = 2;
                }
            }

            param.TipoDocumento = this.Entity.TipoDocumento;
            param.IdDocumento = this.Entity.IdDocumento;
            param.TipoFamiglia = this.Entity.TipoFamiglia;

            // Without a header causale the flag follows the document family: the active cycle
            // unloads (Negativo), the passive cycle loads (Positivo), and other families leave the
            // default.
            if (this.Entity.CausaleMagazzinoEDI != null)
            {
                param.Causale1_MovimentoDaDepositoADeposito = Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
                param.Causale1_FlagQtaDisponibile = (Entity.TipoDocumento == TipologiaDocumento.Scontrini) ? Entity.CausaleMagazzinoEDI.SegnoCausale : Entity.CausaleMagazzinoEDI.FlagQtaDisponibile;
            }
            else
            {
                param.Causale1_MovimentoDaDepositoADeposito = false;
                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    param.Causale1_FlagQtaDisponibile = Segno.Negativo;
                }
                if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo )
                {
                    param.Causale1_FlagQtaDisponibile = Segno.Positivo;
                }
            }

            // The availability columns shown in the modal follow the document settings.
            param.VisualizzaDisponibile = this.Entity.Impostazioni.VisualizzaDisponibile;
            param.VisualizzaPresuntoDisponibile = this.Entity.Impostazioni.VisualizzaPresuntoDisponibile;
            param.VisualizzaVendibile = this.Entity.Impostazioni.VisualizzaVendibile;

            var rightList = this.ShowInserimentoMultiploProdotti<RigaMovimentoResult>(riga, param);

            // A null or empty list means nothing to insert; otherwise rows go in through the same
            // path as file import, with extension fields copied.
            if (rightList != null && rightList.Count > 0)
            {
                this.ImportaRigheDaFileAsync(rightList, TipoImportazione.InserimentoMultiploProdotti);
            }
        }
        /// <summary>
        /// Metodo chiamato per creare la logica di visualizzazione dell'inserimento multiplo di prodotti. 
        /// Questo metodo può essere ridefinito nei manager per condizionare la logica di visualizzazione entity e/o passaggio di eventuali parametri
        /// </summary>
        protected virtual List<T> ShowInserimentoMultiploProdotti<T>(RigaDocumentoBase riga, InserimentoMultiploProdottiParamEntity paramEntity) where T : RigaMovimentoResult
        {
            // Apro modalentity per gestione aggiunta righe multiple.
            InserimentoMultiploProdottiEntity inputEntity = this.mServerCommand.GetEntity<InserimentoMultiploProdottiEntity>("InserimentoMultiploProdottiMagazzino", paramEntity);
            // The row-result parameters come from the current row before the modal opens, and the
            // modal returns the chosen rows as a list of T.
            inputEntity.ParametriResultRigaDocumento = this.GeneraParametriRigaDocumentoResult(riga);
            return this.ClientCommand.ShowModal<List<T>>("InserimentoMultiploProdottiMagazzino", inputEntity, null, null, false);
        }


        protected RigaDocumentoBaseParamEntity GeneraParametriRigaDocumentoResult(RigaDocumentoBase riga)
        {
            // A thin wrapper that passes the row to the entity's
            // GeneraParametriRigaMovimentoResultList.
            return Entity.GeneraParametriRigaMovimentoResultList(riga);
        }
        #endregion
    }
}
