/*
 * Runs an import screen that pulls rows from documents of type Entity.Source into the target
 * document received as ClientParam, of type Entity.Destination. On load it copies target values
 * into Entity, then sets lookup views, read-only flags, hidden columns and filters from the
 * Source/Destination pair. The Refresh action sends Entity to the server command and binds either
 * the Righe table (SoloRighe mode) or the TesteRighe table. Ok reads the criterion fields from the
 * target, runs Save on the server, deserializes the returned document, passes it to a
 * destination-specific converter, adds Rivalsa and Cassa rows to CicloPassivo results with parcel
 * data and recomputes totals.
 */
using Pellarex.Acquisti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Importatore
{
    /// <summary>
    /// State is split between Entity, which carries every value sent to the server, and the control
    /// descriptors below, whose ViewName, filters and IsReadOnly flags the methods reset as Source,
    /// Destination and SoloRighe change.
    /// </summary>
    public class ImportatoreManager : UIManagerBase
    {
        /// <summary>
        /// Created once in OnInit. Every server call in this class goes through this instance:
        /// ExecuteAction for Refresh and Save, and the lookups that take its AlbeTor member. It has
        /// to exist before any action or data change arrives.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Result of the last Refresh or Save. SetConverterParameters reads
        /// CodiceNumerazioneInRiferimento and DataDocumentoInRiferimento from it, and OnAction_Save
        /// assigns it from the Save result just before that call.
        /// </summary>
        protected ImportatoreResult mImportatoreResult;
        /// <summary>
        /// The target document. It is set from ClientParam in OnDataLoaded, read for header values
        /// and rows, and passed to the converters as the document that receives the imported data.
        /// </summary>
        protected DocumentoCommonEntity mDocumentoCommon;
        /// <summary>
        /// An explicit cast evaluated on every access, so it throws if the target is of another
        /// type. The Mps, Scontrini and PackingList branches of OnDataLoaded read mDocumentoCommon
        /// directly instead.
        /// </summary>
        protected DocumentoOperativoEntity mDocumentoOperativo => (DocumentoOperativoEntity)mDocumentoCommon;

        /// <summary>
        /// True when the screen opens without a ClientParam. ImpostaFiltri then sets Controparte to
        /// 0 instead of copying the target's IdAnagrafica.
        /// </summary>
        private bool mSvuotaFiltri;
        /// <summary>
        /// Reloaded from Entity.CriterioTrasformazione on each Refresh and each Save rather than
        /// kept between them, so a criterion changed in between is the one applied.
        /// </summary>
        private CriteriTrasformazione mCriteriTrasformazione;
        /// <summary>
        /// Keeps the Data bag returned by the last Refresh.
        /// </summary>
        private DataBag mState;

        /// <summary>
        /// Wires the grids and lookup controls once per screen instance. The browser filters are
        /// lambdas called later by the controls, so they read the Entity values and ViewName
        /// current when called, including the views ImpostaForm sets during OnDataLoaded.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Both grids route edits through a handler that refuses changes to QtaDaEvadere in the
            // cases those handlers test.
            this.Righe.BeforeDataEdit = (a) => Righe_BeforeDataEdit(a);
            this.SoloRighe.BeforeDataEdit = (a) => SoloRighe_BeforeDataEdit(a);
            // AllowAddNew is off on all three grids, so their rows can be edited but not added by
            // hand.
            this.Teste.AllowAddNew = false;
            this.Righe.AllowAddNew = false;
            this.SoloRighe.AllowAddNew = false;
            mServerCommand = CreateCommand<ModalCommand>();
            this.Numerazione.BrowserFilter = (a) =>
            {
                Numerazione_BrowserFilter(a);
            };
            this.IdIndirizzoSpedMerce.BrowserFilter = (a) => IdIndirizzoSpedMerce_BrowserFilter(a);
            this.CodDivisa.ViewName = "Divise";
            this.CriterioTrasformazione.BrowserFilter = (a) =>
            {
                CriterioTrasformazione_BrowserFilter(a);
            };
            this.CriterioTrasformazione.ViewName = "CriteriTrasformazione";
            this.Controparte.BrowserFilter = (a) => Controparte_BrowserFilter(a);
            // The Controparte and ClienteFatturazione lookups share the same BrowserStart from
            // UIUtility.
            this.Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.ClienteFatturazione.ViewName = "AnagraficaClienti";
            this.ClienteFatturazione.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            this.TipologieFatturazione.BrowserFilter = (a)=> TipologieFatturazione_BrowserFilter(a);
            this.CondizioniPagamento.ViewName = "CondizioniPagamento";
            // Moving between headers switches which of the two Righe columns, QtaDaEvadere or
            // ValoreEvaso, is editable.
            this.Teste.CurrentPositionChanged = (a) => Teste_CurrentPositionChanged(a);
            this.Commessa.ViewName = "Commesse";
            this.Sottocommessa.ViewName = "SottoCommesse";
            this.Sottocommessa.BrowserFilter = (a) => Sottocommessa_BrowserFilter(a);
        }

        /// <summary>
        /// Control descriptors. This class only changes their views, filters, hidden columns and
        /// read-only state; the values they show live on Entity.
        /// </summary>
        public CodeControlDescriptor Controparte { get; protected set; }
        public CodeControlDescriptor StatoOrdine { get; protected set; }
        public CodeControlDescriptor Numerazione { get; protected set; }
        public CodeControlDescriptor TipologieFatturazione { get; protected set; }
        public CodeControlDescriptor IdIndirizzoSpedMerce { get; protected set; }
        public CodeControlDescriptor CodDivisa { get; protected set; }
        public CodeControlDescriptor FornitorePreferenziale { get; protected set; }
        public CodeControlDescriptor CriterioTrasformazione { get; protected set; }
        public CodeControlDescriptor CondizioniPagamento { get; protected set; }
        public ComboControlDescriptor PosRiferimenti { get; protected set; }
        public ComboControlDescriptor SoloRigheCombo { get; protected set; }
        public ControlDescriptor Priorita { get; protected set; }
        public ControlDescriptor DataPresConsegna { get; protected set; }
        public ControlDescriptor QtaDaImportare { get; protected set; }
        public ControlDescriptor SelezionaQta { get; protected set; }
        public ControlDescriptor Indirizzi { get; protected set; }
        public ControlDescriptor NoCauDepRiga { get; protected set; }
        public ControlDescriptor OrdinaPerDocumento { get; protected set; }
        public ControlDescriptor ConsideraNote { get; protected set; }
        public ControlDescriptor AggiornaSoloRighe { get; protected set; }
        public ControlDescriptor DataCompetenzaIva { get; protected set; }
        public ControlDescriptor ControlloIntegrita { get; protected set; }
        public GridControlDescriptor Teste { get; protected set; }
        public GridControlDescriptor Righe { get; protected set; }
        /// <summary>
        /// Column descriptors of the Righe grid, toggled by Teste_CurrentPositionChanged.
        /// </summary>
        public ControlDescriptor Righe_QtaDaEvadere { get; protected set; }
        public ControlDescriptor Righe_ValoreEvaso { get; protected set; }
        public GridControlDescriptor SoloRighe { get; protected set; }
        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }
        public CodeControlDescriptor ClienteFatturazione { get; protected set; }
        /// <summary>
        /// An as-cast, so it is null when mEntity holds another type; Numerazione_BrowserFilter is
        /// the only member that tests for that.
        /// </summary>
        public ImportatoreEntity Entity => mEntity as ImportatoreEntity;

        /// <summary>
        /// Loading runs in a fixed order: target values into Entity, then ImpostaForm,
        /// ImpostaVisibilitaColonne, ImpostaFiltri, ImpostaFiltriPackingList, the view switch, and
        /// ImpostaImportazioneProvvisorie last. ImpostaFiltri depends on ImpostaForm having run:
        /// for an OffertaDiVendita source ImpostaForm sets ControlloIntegrita to false and locks
        /// it, so ImpostaFiltri finds the control read-only and does not turn it back on.
        /// ImpostaImportazioneProvvisorie comes after VisualizzaTutto, which re-enables
        /// AggiornaSoloRighe, so its lock holds.
        /// </summary>
        protected override void OnDataLoaded()
        {
            // With a ClientParam the target document is taken from it and the counterpart filter
            // is kept. Without one, mDocumentoCommon keeps its current value and mSvuotaFiltri
            // tells ImpostaFiltri to clear the counterpart.
            if (ClientParam != null)
            {
                mDocumentoCommon = ClientParam as DocumentoCommonEntity;
                mSvuotaFiltri = false;
            }
            else
            {
                mSvuotaFiltri = true;
            }

            // Starts from an empty list; it is replaced only when the target already has rows,
            // through LeggiRigheDocumento.
            Entity.RigheDocumentoList = new List<RigaDocumentoImportatore>();
            // Mps, Scontrini and PackingList targets take a reduced path that copies only a few
            // fields and leaves Leads false. Every other target goes through AssegnaValoriEntity
            // and the mDocumentoOperativo cast.
            if (mDocumentoCommon.TipoDocumento == TipologiaDocumento.Mps || mDocumentoCommon.TipoDocumento == TipologiaDocumento.Scontrini || mDocumentoCommon.TipoDocumento == TipologiaDocumento.PackingList)
            {
                // Family of the source document type, as UtilityGestionale.TipoFamiglia derives it
                // from Entity.Source.
                Entity.TipoFamigliaSource = UtilityGestionale.TipoFamiglia(this.Entity.Source);
                Entity.Leads = false;

                if (mDocumentoCommon.TipoDocumento == TipologiaDocumento.Scontrini)
                {
                    AssegnaValoriEntityDaScontrini();
                }

                if (mDocumentoCommon.TipoDocumento == TipologiaDocumento.PackingList)
                {
                    AssegnaValoriEntityDaPackingList();
                }

                // Count() is taken on the generic row collection; with no rows the list stays
                // empty.
                if (mDocumentoCommon.GetRigheDocumento<RigaDocumentoBase>().Count() > 0)
                {
                    Entity.RigheDocumentoList = LeggiRigheDocumento();
                }
            }
            else
            {
                AssegnaValoriEntity();
                // Leads is true only for an OffertaDiVendita target whose TipologiaAnagrafica is
                // Lead. The LeadsCliente action later flips it together with the Controparte view.
                if (mDocumentoOperativo.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                {
                    Entity.Leads = mDocumentoOperativo.TipologiaAnagrafica == TipoAnagrafica.Lead;
                }
                else
                {
                    Entity.Leads = false;
                }

                // The Valuta and ValoreUnitario formats come from the target's currency, so grid
                // amounts display with the target's formatting.
                FormatInfoList["Valuta"] = mDocumentoOperativo.ValutaDocumento.FormatInfoValuta;
                FormatInfoList["ValoreUnitario"] = mDocumentoOperativo.ValutaDocumento.FormatInfoValoreUnitario;
                // NumerazioneDaImpostare is true when the target has no SezionaleIva yet: null,
                // empty or whitespace.
                Entity.NumerazioneDaImpostare = string.IsNullOrWhiteSpace(mDocumentoOperativo.SezionaleIva);

                Entity.NumerazioneDaImpostare = string.IsNullOrWhiteSpace(mDocumentoOperativo.SezionaleIva);
                Entity.TipoRegistro = mDocumentoOperativo.TipoRegistro;
            }

            ImpostaForm();
            ImpostaVisibilitaColonne();
            ImpostaFiltri();
            // Righe starts hidden; VisualizzaRighe is what shows it and hides TesteRighe.
            DynamicContainers.HiddenContainers.Add("Righe");
            ImpostaFiltriPackingList();

            // Applies the view matching SoloRighe, which ImpostaFiltriPackingList may just have
            // forced to true.
            if (Entity.SoloRighe)
            {
                VisualizzaRighe();
            }
            else
            {
                VisualizzaTutto();
            }
            ImpostaImportazioneProvvisorie();

        }

        /// <summary>
        /// Returning null lets the action run; a MessageList stops it and carries the messages.
        /// Actions other than Ok and Refresh always pass.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Ok":
                        // Ok is refused when the target has no counterpart and the import is
                        // SoloRighe or AggiornaSoloRighe, unless the destination is Mps or
                        // PackingList. ControparteDestination is 0 here because
                        // AssegnaValoriEntity copies only a nonzero IdAnagrafica. For example,
                        // SoloRighe into a FatturaEmessa with no counterpart returns the message;
                        // the same into a PackingList passes.
                        if (Entity.ControparteDestination == 0)
                        {
                            if (Entity.SoloRighe || Entity.AggiornaSoloRighe)
                            {
                                if (Entity.Destination != TipologiaDocumento.Mps && Entity.Destination != TipologiaDocumento.PackingList)
                                {
                                    return new MessageList()
                                    {
                                        new MessageItem("Impossibile effettuare l'importazione. Nel documento di destinazione non sarà più possibile inserire la controparte. ", -1)
                                    };
                                }
                            }
                        }

                        return null;

                case "Refresh":
                        // Refresh needs a transformation criterion and, when
                        // IsFornitorePreferenziale or UltimoFornitore is chosen, a
                        // FornitorePreferenziale above 0. The first failing check is the only
                        // message returned.
                        if (Entity.CriterioTrasformazione == 0)
                        {
                            return new MessageList()
                             {
                                new MessageItem("Impostare il Criterio di Trasformazione", -1, "CriterioTrasformazione", MessageType.Error)
                             };
                        }

                        if ((Entity.IsFornitorePreferenziale || Entity.UltimoFornitore) && Entity.FornitorePreferenziale <= 0)
                        {
                            return new MessageList()
                            {
                                new MessageItem("Impostare il fornitore", -1)
                            };
                        }
                        return null;
            }

            return null;
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                // Toggles Controparte between the AnagraficaClienti and AnagraficaLeads views;
                // Leads and Controparte.ViewName are always changed together.
                case "LeadsCliente":
                    if (Entity.Leads)
                    {
                        Controparte.ViewName = "AnagraficaClienti";
                        Entity.Leads = false;
                    }
                    else
                    {
                        Controparte.ViewName = "AnagraficaLeads";
                        Entity.Leads = true;
                    }
                    break;
                case "Refresh":
                    // AbilitaQtaDaImportare runs after the refresh so the quantity controls follow
                    // the current SoloRighe, Controparte and Articolo.
                    OnAction_Refresh(action);
                    AbilitaQtaDaImportare();
                    break;
                case "Ok":
                    OnAction_Save(action);
                    break;
                case "VisualizzaRighe":
                    // The guards make these two actions do nothing when the requested view is
                    // already active.
                    if (!Entity.SoloRighe)
                        VisualizzaRighe();
                    break;
                case "VisualizzaTutto":
                    if (Entity.SoloRighe)
                        VisualizzaTutto();
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Choosing a registered shipping address locks the free-text Indirizzi fields and
                // clearing it unlocks them. An OrdineLavorazione source keeps them locked either
                // way. Any change empties the free-text address, Citta, Cap and Provincia.
                case "IdIndirizzoSpedizioneMerce":
                    if (Entity.Source != TipologiaDocumento.OrdineLavorazione)
                    {
                        if (Entity.IdIndirizzoSpedizioneMerce != 0)
                        {
                            Indirizzi.IsReadOnly = true;
                        }
                        else
                        {
                            Indirizzi.IsReadOnly = false;
                        }
                    }
                    else
                    {
                        Indirizzi.IsReadOnly = true;
                    }
                    Entity.IndirizzoSpedizioneSpecifico = string.Empty;
                    Entity.Citta = string.Empty;
                    Entity.Cap = string.Empty;
                    Entity.Provincia = string.Empty;
                    break;
                // UltimoFornitore and IsFornitorePreferenziale are kept mutually exclusive.
                // Setting one clears the other; clearing one leaves the other as it is.
                case "UltimoFornitore":
                    if (Entity.UltimoFornitore)
                    {
                        Entity.IsFornitorePreferenziale = false;
                    }
                    break;
                case "IsFornitorePreferenziale":
                    if (Entity.IsFornitorePreferenziale)
                    {
                        Entity.UltimoFornitore = false;
                    }
                    break;
                // Changing CondizionePagamento or Articolo re-runs AbilitaQtaDaImportare, which
                // needs a non-blank Articolo to unlock the quantity controls.
                case "CondizionePagamento":
                case "Articolo":
                    AbilitaQtaDaImportare();
                    break;
                // Derives from the source type whether Controparte is a Cliente or a Fornitore,
                // then copies that anagrafica's note position. Sources not listed, such as
                // RichiestaDiAcquisto, and an OrdineAFornitore destination leave PosizioneNote
                // untouched.
                case "Controparte":
                    var tipoAnagOperativa = TipoAnagraficaOperativa.Nessuna;
                    switch (Entity.Source)
                    {
                        case TipologiaDocumento.OffertaDiVendita:
                        case TipologiaDocumento.OrdineDaCliente:
                        case TipologiaDocumento.DDTEmesso:
                        case TipologiaDocumento.FatturaEmessa:
                        case TipologiaDocumento.NotaDiCreditoEmessa:
                        case TipologiaDocumento.RicevutaFiscale:
                        case TipologiaDocumento.NCPEmessa:
                        case TipologiaDocumento.FatturaEmessaProvvisoria:
                        case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                        case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                            tipoAnagOperativa = TipoAnagraficaOperativa.Cliente;
                            break;
                        case TipologiaDocumento.DDTEmessoAFornitore:
                        case TipologiaDocumento.OrdineAFornitore:
                        case TipologiaDocumento.DDTRicevuto:
                        case TipologiaDocumento.FatturaRicevuta:
                        case TipologiaDocumento.NotaDiCreditoRicevuta:
                        case TipologiaDocumento.OrdineLavorazione:
                        case TipologiaDocumento.RichiestaDiOffertaFornitore:
                        case TipologiaDocumento.FatturaRicevutaProvvisoria:
                        case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                            tipoAnagOperativa = TipoAnagraficaOperativa.Fornitore;
                            break;
                    }

                    if (tipoAnagOperativa != TipoAnagraficaOperativa.Nessuna && Entity.Destination != TipologiaDocumento.OrdineAFornitore)
                    {
                        if (Entity.Controparte > 0) {
                            // se è stata selezionata una controparte
                            var res = AlbeTorCommon.GetAnagraficaOperativa(this.mServerCommand.AlbeTor, tipoAnagOperativa, Entity.Controparte);
                            if (res.IsValid)
                            {
                                // imposta la posizione delle note impostata nell'anagrafica operativa
                                Entity.PosizioneNote = res.PosizioneNote;
                            }
                            else
                            {
                                Entity.PosizioneNote = TipoPosizioneNote.InFondo;
                            }
                        }
                        else
                        {
                            // se non è stata selezionata una controparte imposto come default 'A Fine Documento'
                            Entity.PosizioneNote = TipoPosizioneNote.InFondo;
                        }
                    }
                    break;
                // The combo change flips the view from the current SoloRighe value rather than
                // reading the combo, so each change switches to the other view.
                case "SoloRigheCombo":
                        if (!Entity.SoloRighe)
                        {
                            VisualizzaRighe();
                        }
                        else
                        {
                            VisualizzaTutto();
                    }
                    break;
                case "Commessa":
                    // A valid commessa replaces Sottocommessa with its SottoCommessaDefault, or
                    // empties it when there is none. An invalid code leaves Sottocommessa
                    // unchanged.
                    var commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                    if (commessa.IsValid)
                    {
                        if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                        {
                            Entity.Sottocommessa = commessa.SottoCommessaDefault;
                        }
                        else
                        {
                            Entity.Sottocommessa = string.Empty;
                        }
                    }
                    break;
                case "CriterioTrasformazione":
                    // Only a valid criterion with a PackingList destination has an effect.
                    // PackingListNoAnagrafica becomes true when none of the criterion rows names
                    // the IdAnagrafica field, and it stays as it was when the criterion has no
                    // rows. ImpostaFiltriPackingList then forces or releases SoloRighe from that
                    // flag, and the matching view is reapplied.
                    if (Entity.CriterioTrasformazione > 0)
                    {
                        var criteriTrasf = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);
                        if (criteriTrasf.IsValid && Entity.Destination == TipologiaDocumento.PackingList)
                        {
                            if (criteriTrasf.Righe.Count > 0)
                            {
                                if (criteriTrasf.Righe.Where(a => a.NomeCampo == "IdAnagrafica").Count() == 0)
                                {
                                    Entity.PackingListNoAnagrafica = true;
                                }
                                else
                                {
                                    Entity.PackingListNoAnagrafica = false;
                                }
                            }

                            ImpostaFiltriPackingList();
                            if (Entity.SoloRighe)
                            {
                                VisualizzaRighe();
                            }
                            else
                            {
                                VisualizzaTutto();
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Editing QtaDaEvadere or ValoreEvaso marks the edited item as Selected in the same
        /// change. The slave name decides the item type: TempTableTesteRigheSlave carries
        /// RigaImportatore items, Righe carries TestaRigaImportatore items.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            RigaImportatore itemRiga;
            TestaRigaImportatore itemTesta;
            switch (e.DataSlave)
            {
                case "TempTableTesteRigheSlave":
                    itemRiga = e.CurrentItem as RigaImportatore;
                    switch (e.Property)
                    {
                        case "QtaDaEvadere":
                            itemRiga.IsSelected = TempTableColumnIsSelected.Selected;
                            break;
                        case "ValoreEvaso":
                            itemRiga.IsSelected = TempTableColumnIsSelected.Selected;
                            break;
                    }

                    break;
                case "Righe":
                    itemTesta = e.CurrentItem as TestaRigaImportatore;
                    switch (e.Property)
                    {
                        case "QtaDaEvadere":
                            itemTesta.IsSelected = TempTableColumnIsSelected.Selected;
                            break;
                        case "ValoreEvaso":
                            itemTesta.IsSelected = TempTableColumnIsSelected.Selected;
                            break;
                    }

                    break;
            }
        }

        #region Filtri Speciali

        /// <summary>
        /// Lists only criteria whose origin and destination document types match Source and
        /// Destination. Except for Mps destinations, the criterion must also match
        /// Entity.ProprietaDestinazione.
        /// </summary>
        private void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("DocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.Source));
            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.Destination));
            if (Entity.Destination != TipologiaDocumento.Mps)
            {
                arg.Filters.Add(new DataParameter("ProprietaDestinazione", "ProprietaDestinazione", "STDCriteriTrasformazioneTeste", DataType.String, Operator.Equal, Entity.ProprietaDestinazione));
            }
        }

        /// <summary>
        /// For an OrdineLavorazione source the counterpart lookup shows only suppliers flagged
        /// Terzista; other sources get no extra filter.
        /// </summary>
        private void Controparte_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
            {
                arg.Filters.Add(new DataParameter("Terzista", "Terzista", "STDAnagraficaFornitori", DataType.Boolean, Operator.Equal, true));
            }
        }

        /// <summary>
        /// Headers with ChiusuraAValore make ValoreEvaso editable and QtaDaEvadere read-only; other
        /// headers get the reverse. With no current header both flags keep their last state.
        /// </summary>
        private void Teste_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var teste = Teste.CurrentItem as TestaImportatore;
            if (teste != null)
            {
                if (teste.ChiusuraAValore)
                {
                    Righe_QtaDaEvadere.IsReadOnly = true;
                    Righe_ValoreEvaso.IsReadOnly = false;
                }
                else
                {
                    Righe_QtaDaEvadere.IsReadOnly = false;
                    Righe_ValoreEvaso.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Applies only to OrdineDaCliente into DDTEmesso or FatturaEmessa. ForceWherePattern joins
        /// the two parameters with OR, so the list shows types bound to the destination plus those
        /// bound to Nessuno. Other pairs list everything.
        /// </summary>
        private void TipologieFatturazione_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
            {
                if (Entity.Destination == TipologiaDocumento.DDTEmesso || Entity.Destination == TipologiaDocumento.FatturaEmessa)
                {
                    arg.Filters.ForceWherePattern = "(TipologiaDocumentoFatturazione1 OR TipologiaDocumentoFatturazione2)";
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione1", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, Entity.Destination));
                    arg.Filters.Add(new DataParameter("TipologiaDocumentoFatturazione2", "TipologiaDocumentoFatturazione", "STDTipologieFatturazione", DataType.Int, Operator.Equal, TipologiaDocumento.Nessuno));
                }
            }

        }

        #endregion

        #region Browser Filter SEZIONALE
        /// <summary>
        /// Both branches filter by the year of the application date. The SezionaliContabiliProvv
        /// view, which ImpostaForm sets for provisional sources, names that column CodEsercizio
        /// instead of Anno.
        /// </summary>
        private void Numerazione_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity != null)
            {
                if (Numerazione.ViewName != "SezionaliContabiliProvv")
                {
                    arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
                }
            }
        }
        #endregion

        #region Browser Filter Indirizzi Spedizione

        /// <summary>
        /// Only the AnagraficaIndirizziClienti and AnagraficaIndirizziFornitori views are filtered,
        /// to the counterpart's SpedizioneMerce addresses; any other view is left unfiltered.
        /// Without a counterpart the filter asks for IdAnagrafica -1, which restricts the list
        /// instead of showing every address.
        /// </summary>
        private void IdIndirizzoSpedMerce_BrowserFilter(BrowserFilterArg arg)
        {
            // esegue il filtro solo se si è in indirizzi di spedizione del cliente
            if (IdIndirizzoSpedMerce.ViewName == "AnagraficaIndirizziClienti" || IdIndirizzoSpedMerce.ViewName == "AnagraficaIndirizziFornitori")
            {
                if (Entity.Controparte > 0)
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IDAnagrafica", null, DataType.Int, Operator.Equal, Entity.Controparte));
                    arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SpedizioneMerce));
                }
                else
                {
                    arg.Filters.Add(new DataParameter("IdAnagrafica", "IDAnagrafica", null, DataType.Int, Operator.Equal, -1));
                }
            }
        }
        #endregion

        #region Righe BeforeDataEdit

        /// <summary>
        /// Refuses edits of QtaDaEvadere when importing an OffertaDiVendita into an
        /// OffertaDiVendita, or when the row is a VarianteColore row. The refusal is signalled
        /// through CancelMessage; every other column stays editable.
        /// </summary>
        private void Righe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var entity = (RigaImportatore)arg.CurrentItem;
            if ((Entity.Source == TipologiaDocumento.OffertaDiVendita && Entity.Destination == TipologiaDocumento.OffertaDiVendita) || (entity.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.VarianteColore))
            {
                if (arg.Property == "QtaDaEvadere")
                {
                    TextItem message = new TextItem("Campo non editabile", -1);
                    arg.CancelMessage = message;
                }
            }
        }

        /// <summary>
        /// Same rule for the SoloRighe grid, whose items are TestaRigaImportatore.
        /// </summary>
        private void SoloRighe_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var entity = (TestaRigaImportatore)arg.CurrentItem;
            if ((Entity.Source == TipologiaDocumento.OffertaDiVendita && Entity.Destination == TipologiaDocumento.OffertaDiVendita) || (entity.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.VarianteColore))
            {
                if (arg.Property == "QtaDaEvadere")
                {
                    TextItem message = new TextItem("Campo non editabile", -1);
                    arg.CancelMessage = message;
                }
            }
        }
        #endregion

        #region Impostazioni

        /// <summary>
        /// Has an effect only for a PackingList destination. When PackingListNoAnagrafica is set,
        /// SoloRighe and AggiornaSoloRighe are forced to true and both controls locked. Otherwise
        /// both are reset to false and unlocked, discarding any earlier choice.
        /// </summary>
        private void ImpostaFiltriPackingList()
        {
            if (Entity.Destination == TipologiaDocumento.PackingList)
            {
                if (Entity.PackingListNoAnagrafica)
                {
                    AggiornaSoloRighe.IsReadOnly = true;
                    Entity.AggiornaSoloRighe = true;
                    Entity.SoloRighe = true;
                    SoloRigheCombo.IsReadOnly = true;
                }
                else
                {
                    AggiornaSoloRighe.IsReadOnly = false;
                    Entity.AggiornaSoloRighe = false;
                    Entity.SoloRighe = false;
                    SoloRigheCombo.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Sets the initial counterpart, notes, currency, integrity check and note position from
        /// the pair of document types. It runs after AssegnaValoriEntity and ImpostaForm, so values
        /// set here win over theirs.
        /// </summary>
        private void ImpostaFiltri()
        {
            // lascio il filtro con l'anagrafica presente nel documento corrente
            if (Entity.Destination != TipologiaDocumento.OffertaDiVendita &&
                (mDocumentoCommon as DocumentoCommonEntity).IdAnagrafica != 0 &&
                !(Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                  Entity.Destination == TipologiaDocumento.OrdineAFornitore) &&
                !(Entity.Source == TipologiaDocumento.OffertaDiVendita &&
                  Entity.Destination == TipologiaDocumento.RichiestaDiOffertaFornitore) &&
                !(Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                  Entity.Destination == TipologiaDocumento.Mps) &&
                !(Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                  Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore))
            {
                // Controparte is prefilled from the target's IdAnagrafica only when the target has
                // one, the destination is not OffertaDiVendita and the pair is not one of the four
                // excluded above. This list differs from the one in AssegnaValoriEntity and,
                // running later, decides the value. Without a ClientParam Controparte is cleared
                // instead.
                if (mSvuotaFiltri)
                {
                    Entity.Controparte = 0;
                }
                else
                {
                    Entity.Controparte = (mDocumentoCommon as DocumentoCommonEntity).IdAnagrafica;
                }
            }


            // Operational destinations get ConsideraNote on and editable, and inherit the target's
            // Divisa when it has one. Mps, Scontrini and PackingList get ConsideraNote off, locked
            // except for PackingList. Scontrini takes the base currency of the current user
            // context.
            if (Entity.Destination != TipologiaDocumento.Mps &&
                Entity.Destination != TipologiaDocumento.Scontrini &&
                Entity.Destination != TipologiaDocumento.PackingList)
            {
                ConsideraNote.IsReadOnly = false;
                Entity.ConsideraNote = true;

                if (!string.IsNullOrWhiteSpace(mDocumentoOperativo.Divisa))
                {
                    Entity.Divisa = mDocumentoOperativo.Divisa;
                }
            }
            else
            {
                if (Entity.Destination != TipologiaDocumento.PackingList)
                {
                    ConsideraNote.IsReadOnly = true;
                }
                Entity.ConsideraNote = false;
                if (Entity.Destination == TipologiaDocumento.Scontrini)
                {
                    Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
                }
            }

            // SoloRigheDaEvadere is switched on at every load.
            Entity.SoloRigheDaEvadere = true;
            // OrdineLavorazione into DDTRicevuto starts with ControlloIntegrita off, locked unless
            // EntrataProdottiTerzista is set. Other pairs turn it on only if the control is still
            // editable, so a lock placed by ImpostaForm keeps its false value.
            if (Entity.Source == TipologiaDocumento.OrdineLavorazione &&
                Entity.Destination == TipologiaDocumento.DDTRicevuto)
            {
                Entity.ControlloIntegrita = false;
                if (!Entity.EntrataProdottiTerzista)
                {
                    ControlloIntegrita.IsReadOnly = true;
                }
            }
            else if (ControlloIntegrita.IsReadOnly == false)
            {
                Entity.ControlloIntegrita = true;
            }

            // Reset here; ImpostaFiltriPackingList, which runs next, may set it back to true.
            Entity.AggiornaSoloRighe = false;
            if (Entity.Destination != TipologiaDocumento.Mps &&
                Entity.Destination != TipologiaDocumento.Scontrini &&
                Entity.Destination != TipologiaDocumento.PackingList)
            {
                // Note position for operational destinations: InFondo for the four listed
                // cross-type pairs, otherwise the target's PosizioneNoteImportatore setting. A
                // target whose anagrafica is a Lead keeps whatever PosizioneNote holds, and an Mps
                // destination is not touched here.
                if (mDocumentoOperativo.TipologiaAnagrafica != TipoAnagrafica.Lead)
                {
                    if ((Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                     Entity.Destination == TipologiaDocumento.OrdineAFornitore) ||
                    (Entity.Source == TipologiaDocumento.OffertaDiVendita &&
                     Entity.Destination == TipologiaDocumento.RichiestaDiOffertaFornitore) ||
                    (Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                     Entity.Destination == TipologiaDocumento.Mps) ||
                    (Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                     Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore)
                    )
                    {
                        Entity.PosizioneNote = TipoPosizioneNote.InFondo;
                    }
                    else
                    {
                        Entity.PosizioneNote = mDocumentoOperativo.Impostazioni.PosizioneNoteImportatore;
                    }
                }
            }
            else if (Entity.Destination == TipologiaDocumento.Scontrini || Entity.Destination == TipologiaDocumento.PackingList)
            {
                // Scontrini and PackingList place notes InFondo, lock PosRiferimenti and turn
                // RiassegnaLinkNote off.
                Entity.PosizioneNote = TipoPosizioneNote.InFondo;
                PosRiferimenti.IsReadOnly = true;
                Entity.RiassegnaLinkNote = false;
            }

            // A RichiestaDiAcquisto source locks CondizioniPagamento, NoCauDepRiga,
            // AggiornaSoloRighe and both address controls.
            if (Entity.Source == TipologiaDocumento.RichiestaDiAcquisto)
            {
                CondizioniPagamento.IsReadOnly = true;
                NoCauDepRiga.IsReadOnly = true;
                AggiornaSoloRighe.IsReadOnly = true;
                IdIndirizzoSpedMerce.IsReadOnly = true;
                Indirizzi.IsReadOnly = true;
            }

            // OrdinaPerDocumento starts locked; VisualizzaRighe unlocks it and VisualizzaTutto
            // locks it again.
            OrdinaPerDocumento.IsReadOnly = true;

            // ClienteFatturazione is editable only when an OrdineDaCliente or DDTEmesso goes into
            // a FatturaEmessa with AbilitaGestioneDestini set.
            ClienteFatturazione.IsReadOnly = true;

            if (Entity.Source == TipologiaDocumento.OrdineDaCliente || Entity.Source == TipologiaDocumento.DDTEmesso)
            {
                if (Entity.Destination == TipologiaDocumento.FatturaEmessa && Entity.AbilitaGestioneDestini)
                {
                    ClienteFatturazione.IsReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Sets lookup views and read-only flags mainly from the source type, with
        /// destination-specific exceptions inside some cases.
        /// </summary>
        private void ImpostaForm()
        {
            // The first group of sources, including DDTEmessoAFornitore, browses
            // AnagraficaIndirizziClienti. The second group, including NCPEmessa, browses
            // IndirizziSpedizioneAzienda. Sources in neither group, such as RicevutaFiscale, keep
            // the control's current view.
            switch (this.Entity.Source)
            {
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.DDTEmessoAFornitore:
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    IdIndirizzoSpedMerce.ViewName = "AnagraficaIndirizziClienti";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.DDTRicevuto:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NCPEmessa:
                case TipologiaDocumento.RichiestaDiAcquisto:
                case TipologiaDocumento.OrdineLavorazione:
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    IdIndirizzoSpedMerce.ViewName = "IndirizziSpedizioneAzienda";
                    break;
            }

            // DDTEmesso, DDTRicevuto and Scontrini destinations lock NoCauDepRiga.
            if (Entity.Destination == TipologiaDocumento.DDTEmesso || Entity.Destination == TipologiaDocumento.DDTRicevuto || Entity.Destination == TipologiaDocumento.Scontrini)
            {
                NoCauDepRiga.IsReadOnly = true;
            }

            // A NotaDiCredito target flagged Accompagnatoria sets NonImportareCausaleDepositoRiga
            // to true; otherwise the flag keeps its loaded value.
            if (Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa || Entity.Destination == TipologiaDocumento.NotaDiCreditoRicevuta)
            {
                if (mDocumentoOperativo.Accompagnatoria)
                {
                    Entity.NonImportareCausaleDepositoRiga = true;
                }
            }

            // Runs here with the values copied so far; OnDataChanged and Refresh run it again
            // later.
            AbilitaQtaDaImportare();

            // A currency already known locks CodDivisa. The OffertaDiVendita-into-OrdineDaCliente
            // and OrdineDaCliente-into-OrdineAFornitore branches below unlock it again.
            if (!string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                CodDivisa.IsReadOnly = true;
            }

            switch (this.Entity.Source)
            {
                // From an offer into an OrdineDaCliente, Controparte uses AnagraficaClienti and
                // CodDivisa is editable. Into a RichiestaDiOffertaFornitore,
                // FornitorePreferenziale browses suppliers and notes go InFondo with
                // PosRiferimenti locked. In every case except the OrdineDaCliente one, the
                // Controparte view follows the target's Lead type. ControlloIntegrita is always
                // off and locked for offer sources.
                case TipologiaDocumento.OffertaDiVendita:
                    if (Entity.Destination == TipologiaDocumento.OrdineDaCliente)
                    {
                        Controparte.ViewName = "AnagraficaClienti";
                        CodDivisa.IsReadOnly = false;
                    }
                    else
                    {
                        if (Entity.Destination == TipologiaDocumento.RichiestaDiOffertaFornitore)
                        {
                            FornitorePreferenziale.ViewName = "AnagraficaFornitori";
                            PosRiferimenti.IsReadOnly = true;
                            Entity.PosizioneNote = TipoPosizioneNote.InFondo;
                        }
                        Controparte.ViewName = mDocumentoOperativo.TipologiaAnagrafica == TipoAnagrafica.Lead ? "AnagraficaLeads" : "AnagraficaClienti";
                    }
                    Numerazione.ViewName = "CodClasseOfferteVendita";

                    Entity.ControlloIntegrita = false;
                    ControlloIntegrita.IsReadOnly = true;
                    break;
                // Into FatturaEmessa or FatturaEmessaProvvisoria this case unlocks
                // TipologieFatturazione and NoCauDepRiga, then breaks early and skips the reset at
                // the end. Every other destination reaches that reset, which clears
                // NonImportareCausaleDepositoRiga and locks it. TipologieFatturazione stays
                // editable only into DDTEmesso.
                case TipologiaDocumento.OrdineDaCliente:
                    Controparte.ViewName = "AnagraficaClienti";
                    Numerazione.ViewName = "CodClasseOrdiniAttivi";
                    StatoOrdine.ViewName = "StatoOrdineATT";
                    TipologieFatturazione.ViewName = "TipologieFatturazione";
                    if (Entity.Destination == TipologiaDocumento.OrdineAFornitore)
                    {
                        CodDivisa.IsReadOnly = false;
                    }
                    if (Entity.Destination == TipologiaDocumento.FatturaEmessa || Entity.Destination == TipologiaDocumento.FatturaEmessaProvvisoria)
                    {
                        TipologieFatturazione.IsReadOnly = false;
                        NoCauDepRiga.IsReadOnly = false;
                        break;
                    }
                    if (Entity.Destination == TipologiaDocumento.OrdineAFornitore || Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore)
                    {
                        FornitorePreferenziale.ViewName = "AnagraficaFornitori";
                        PosRiferimenti.IsReadOnly = true;
                        Entity.PosizioneNote = TipoPosizioneNote.InFondo;
                    }
                    if(Entity.Destination == TipologiaDocumento.DDTEmesso)
                    {
                        TipologieFatturazione.IsReadOnly = false;
                    }
                    else
                    {
                        TipologieFatturazione.IsReadOnly = true;
                    }
                    Entity.NonImportareCausaleDepositoRiga = false;
                    NoCauDepRiga.IsReadOnly = true;
                    break;
                case TipologiaDocumento.DDTEmesso:
                    Controparte.ViewName = "AnagraficaClienti";
                    Numerazione.ViewName = "CodBollettariVendita";
                    TipologieFatturazione.ViewName = "TipologieFatturazione";
                    TipologieFatturazione.IsReadOnly = false;
                    // DDTEmesso sources lock DataCompetenzaIva.
                    DataCompetenzaIva.IsReadOnly = true;               
                    break;
                case TipologiaDocumento.NCPEmessa:
                    Controparte.ViewName = "AnagraficaClienti";
                    Numerazione.ViewName = "CodBollettariVendita";
                    AggiornaSoloRighe.IsReadOnly = true;               
                    break;
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    Controparte.ViewName = "AnagraficaClienti";
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Numerazione.ViewName = "SezionaliIvaPassivi";
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                    Controparte.ViewName = "AnagraficaClienti";
                    break;
                // A RichiestaDiAcquisto going into an OrdineLavorazione browses
                // AnagraficaTerzisti; any other destination browses AnagraficaFornitori.
                case TipologiaDocumento.RichiestaDiAcquisto:
                    if (Entity.Destination == TipologiaDocumento.OrdineLavorazione)
                    {
                        Controparte.ViewName = "AnagraficaTerzisti";
                    }
                    else
                    {
                        Controparte.ViewName = "AnagraficaFornitori";
                    }
                    Numerazione.ViewName = "CodClasseRichiesteDiAcquisto";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    Numerazione.ViewName = "CodClasseOrdiniPassivi";
                    Controparte.ViewName = "AnagraficaFornitori";
                    StatoOrdine.ViewName = "StatoOrdinePAS";
                    break;
                case TipologiaDocumento.DDTRicevuto:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Numerazione.ViewName = "CodBollettariAcquisto";
                    break;
                // OrdineLavorazione sources lock NoCauDepRiga, AggiornaSoloRighe and Indirizzi.
                // Into DDTRicevuto they apply the same ControlloIntegrita rule as ImpostaFiltri.
                case TipologiaDocumento.OrdineLavorazione:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Numerazione.ViewName = "CodClasseOrdiniLavTerzisti";
                    NoCauDepRiga.IsReadOnly = true;
                    AggiornaSoloRighe.IsReadOnly = true;
                    Indirizzi.IsReadOnly = true;
                    if (Entity.Destination == TipologiaDocumento.DDTRicevuto)
                    {
                        Entity.ControlloIntegrita = false;
                        if (!Entity.EntrataProdottiTerzista)
                        {
                            ControlloIntegrita.IsReadOnly = true;
                        }
                    }
                    break;
                // Provisional documents use the SezionaliContabiliProvv view, which makes
                // Numerazione_BrowserFilter filter on CodEsercizio.
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    Controparte.ViewName = "AnagraficaClienti";
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    break;
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    Controparte.ViewName = "AnagraficaFornitori";
                    Numerazione.ViewName = "CodClasseRichOfferteForn";
                    break;
            }

            
        }

        /// <summary>
        /// Provisional sources lock the Righe grid, SoloRigheCombo and AggiornaSoloRighe. Called
        /// last in OnDataLoaded so the view switch does not undo these locks.
        /// </summary>
        private void ImpostaImportazioneProvvisorie()
        {
            if (Entity.Source == TipologiaDocumento.FatturaEmessaProvvisoria || 
                Entity.Source == TipologiaDocumento.FatturaRicevutaProvvisoria ||
                Entity.Source == TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                Entity.Source == TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria ||
                Entity.Source == TipologiaDocumento.RicevutaFiscaleProvvisoria)
            {
                SoloRigheCombo.IsReadOnly = true;
                Righe.IsReadOnly = true;
                AggiornaSoloRighe.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Hides Reparto, Totale and ValoreEvaso first, then adjusts per source; removing a name
        /// from HiddenColumns is what shows a column again. Sources without a case, such as
        /// NotaDiCreditoEmessa or OrdineLavorazione, keep only this baseline.
        /// </summary>
        private void ImpostaVisibilitaColonne()
        {
            Teste.HiddenColumns.Add("Reparto");
            Righe.HiddenColumns.Add("Totale");
            Righe.HiddenColumns.Add("ValoreEvaso");
            SoloRighe.HiddenColumns.Add("Totale");
            SoloRighe.HiddenColumns.Add("ValoreEvaso");

            switch (Entity.Source)
            {
                // OffertaDiVendita sources hide the Priorita, DataEvasione, DataPresConsegna and
                // ArticoloControparte columns. Contatto is hidden as well when the destination is
                // an OrdineDaCliente.
                case TipologiaDocumento.OffertaDiVendita:
                    Teste.HiddenColumns.Add("Priorita");
                    Teste.HiddenColumns.Add("DataEvasione");
                    Righe.HiddenColumns.Add("DataPresConsegna");
                    SoloRighe.HiddenColumns.Add("Priorita");
                    SoloRighe.HiddenColumns.Add("DataPresConsegna");
                    Righe.HiddenColumns.Add("ArticoloControparte");
                    SoloRighe.HiddenColumns.Add("ArticoloControparte");

                    if (Entity.Destination == TipologiaDocumento.OrdineDaCliente)
                    {
                        Teste.HiddenColumns.Add("Contatto");
                    }

                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    Teste.HiddenColumns.Add("Contatto");
                    break;
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.DDTRicevuto:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NCPEmessa:
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    Teste.HiddenColumns.Add("Priorita");
                    Teste.HiddenColumns.Add("DataEvasione");
                    Righe.HiddenColumns.Add("DataPresConsegna");
                    SoloRighe.HiddenColumns.Add("Priorita");
                    SoloRighe.HiddenColumns.Add("DataPresConsegna");
                    Teste.HiddenColumns.Add("Contatto");

                    // This condition lists every source of the case group, so ArticoloControparte
                    // is hidden for all of them.
                    if (Entity.Source == TipologiaDocumento.FatturaRicevuta ||
                        Entity.Source == TipologiaDocumento.DDTRicevuto ||
                        Entity.Source == TipologiaDocumento.FatturaEmessa ||
                        Entity.Source == TipologiaDocumento.DDTEmesso ||
                        Entity.Source == TipologiaDocumento.NCPEmessa ||
                        Entity.Source == TipologiaDocumento.FatturaRicevutaProvvisoria ||
                        Entity.Source == TipologiaDocumento.FatturaEmessaProvvisoria ||
                        Entity.Source == TipologiaDocumento.NotaDiCreditoEmessaProvvisoria ||
                        Entity.Source == TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria ||
                        Entity.Source == TipologiaDocumento.RicevutaFiscaleProvvisoria)
                    {
                        Righe.HiddenColumns.Add("ArticoloControparte");
                        SoloRighe.HiddenColumns.Add("ArticoloControparte");
                    }
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.RichiestaDiAcquisto:
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    Teste.HiddenColumns.Add("Contatto");
                    Teste.HiddenColumns.Add("Priorita");
                    SoloRighe.HiddenColumns.Add("Priorita");

                    // A RichiestaDiAcquisto source shows Reparto again and hides CodiceCIG,
                    // CodiceCUP and RagioneSociale.
                    if (Entity.Source == TipologiaDocumento.RichiestaDiAcquisto)
                    {
                        Teste.HiddenColumns.Remove("Reparto");
                        Teste.HiddenColumns.Add("CodiceCIG");
                        Teste.HiddenColumns.Add("CodiceCUP");
                        Teste.HiddenColumns.Add("RagioneSociale");
                    }

                    // An OrdineAFornitore source shows Totale and ValoreEvaso in both grids.
                    // LeggiRigheDocumento fills ValoreEvaso only for this source, and
                    // Teste_CurrentPositionChanged makes it editable for headers with
                    // ChiusuraAValore.
                    if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
                    {
                        Righe.HiddenColumns.Remove("Totale");
                        Righe.HiddenColumns.Remove("ValoreEvaso");
                        SoloRighe.HiddenColumns.Remove("Totale");
                        SoloRighe.HiddenColumns.Remove("ValoreEvaso");
                    }
                    break;
            }

        }
        #endregion

        /// <summary>
        /// QtaDaImportare and SelezionaQta can be unlocked only for OrdineDaCliente into DDTEmesso
        /// or OrdineLavorazione into DDTEmessoAFornitore, in SoloRighe mode, with a Controparte and
        /// a non-blank Articolo. Every other case locks both and clears InviaQuantitaRichiesta.
        /// </summary>
        private void AbilitaQtaDaImportare()
        {
            if ((Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                Entity.Destination == TipologiaDocumento.DDTEmesso) ||
                (Entity.Source == TipologiaDocumento.OrdineLavorazione &&
                Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore))
            {
                if (Entity.SoloRighe)
                {
                    QtaDaImportare.IsReadOnly = true;

                    if (Entity.Source == TipologiaDocumento.OrdineLavorazione &&
                           Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore)
                    {
                        SelezionaQta.IsReadOnly = false;
                    }
                    else
                    {
                        SelezionaQta.IsReadOnly = true;
                        Entity.InviaQuantitaRichiesta = false;
                    }

                    // This check decides the final state of both controls in SoloRighe mode,
                    // whatever the branch above set. For example, OrdineLavorazione into
                    // DDTEmessoAFornitore with Controparte 0 ends with both locked and
                    // InviaQuantitaRichiesta false.
                    if ((Entity.Controparte != 0) && (Entity.SoloRighe) && !string.IsNullOrWhiteSpace(Entity.Articolo))
                    {
                        SelezionaQta.IsReadOnly = false;
                        QtaDaImportare.IsReadOnly = false;
                    }
                    else
                    {
                        QtaDaImportare.IsReadOnly = true;
                        SelezionaQta.IsReadOnly = true;
                        Entity.InviaQuantitaRichiesta = false;
                    }
                }
                else
                {
                    QtaDaImportare.IsReadOnly = true;
                    SelezionaQta.IsReadOnly = true;
                    Entity.InviaQuantitaRichiesta = false;
                }

            }
            else
            {
                QtaDaImportare.IsReadOnly = true;
                SelezionaQta.IsReadOnly = true;
                Entity.InviaQuantitaRichiesta = false;
            }

            // A locked quantity is reset to 0, so a value typed while the control was editable
            // does not stay on Entity.
            if (QtaDaImportare.IsReadOnly)
            {
                Entity.QuantitaDaImportare = 0;
            }
        }

        /// <summary>
        /// Reloads the criterion to copy its ProprietaOrigine into ProprietaSorgente, encodes the
        /// supplier choice as TipoFornitore, then runs the Refresh action on the server with the
        /// whole Entity. An invalid criterion lookup leaves ProprietaSorgente as it was.
        /// </summary>
        private void OnAction_Refresh(string action)
        {
            mCriteriTrasformazione = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione);
            if (mCriteriTrasformazione.IsValid)
            {
                Entity.ProprietaSorgente = mCriteriTrasformazione.ProprietaOrigine;
            }

            // IsFornitorePreferenziale wins over UltimoFornitore, and OnDataChanged keeps both
            // from being set at once. For example, UltimoFornitore true with
            // IsFornitorePreferenziale false gives TipoFornitore.Ultimo, and both false give
            // Nessuno.
            if (Entity.IsFornitorePreferenziale)
            {
                Entity.TipoFornitore = TipoFornitore.Preferenziale;
            }
            else if (Entity.UltimoFornitore)
            {
                Entity.TipoFornitore = TipoFornitore.Ultimo;
            }
            else
            {
                Entity.TipoFornitore = TipoFornitore.Nessuno;
            }

            ResultEntity result = mServerCommand.ExecuteAction(action, Entity);

            RisultatiRefresh(result);
        }

        /// <summary>
        /// The result is cast to ImportatoreResult. SoloRighe mode binds TempTableSoloRighe to
        /// Righe; otherwise TempTableTesteRighe goes to TesteRighe. The matching container is
        /// shown, and TempRighePregresso is bound in both modes.
        /// </summary>
        private void RisultatiRefresh(ResultEntity result)
        {
            mImportatoreResult = (ImportatoreResult)result;

            if (Entity.SoloRighe)
            {
                Entity.Righe = mImportatoreResult.TempTableSoloRighe;
                DynamicContainers.Show("Righe");
            }
            else
            {
                Entity.TesteRighe = mImportatoreResult.TempTableTesteRighe;
                DynamicContainers.Show("TesteRighe");
            }
            Entity.RighePregresso = mImportatoreResult.TempRighePregresso;

            mState = result.Data;
        }

        /// <summary>
        /// Collects the options the converters read. PosRiferimenti carries PosizioneNote as an
        /// Int. SoloRighe is also true for any RichiestaDiAcquisto source. ImportaCampiNCPCrossArea
        /// is false when there is no EDI criterion. Two values come from mImportatoreResult, so
        /// this must run after the Save result is stored.
        /// </summary>
        private DataParameters SetConverterParameters()
        {
            DataParameters par = new DataParameters();
            par.Add(new DataParameter("AggiornaSoloRighe", DataType.Boolean, Entity.AggiornaSoloRighe));
            par.Add(new DataParameter("PosRiferimenti", DataType.Int, Entity.PosizioneNote));
            par.Add(new DataParameter("CodiceNumerazioneInRiferimento", DataType.Boolean, mImportatoreResult.CodiceNumerazioneInRiferimento));
            par.Add(new DataParameter("DataDocumentoInRiferimento", DataType.Boolean, mImportatoreResult.DataDocumentoInRiferimento));
            par.Add(new DataParameter("NoCauDepRiga", DataType.Boolean, Entity.NonImportareCausaleDepositoRiga));
            par.Add(new DataParameter("SoloRighe", DataType.Boolean, Entity.SoloRighe || Entity.Source == TipologiaDocumento.RichiestaDiAcquisto));
            par.Add(new DataParameter("RiassegnaLinkNote", DataType.Boolean, Entity.RiassegnaLinkNote));
            par.Add(new DataParameter("DDTProvenienteTerzista", DataType.Boolean, Entity.DDTProvenienteTerzista));
            par.Add(new DataParameter("AbilitaGestioneDestini", DataType.Boolean, Entity.AbilitaGestioneDestini));
            if (Entity.CriterioTrasformazioneEDI != null)
            {
                par.Add(new DataParameter("ImportaCampiNCPCrossArea", DataType.Boolean, Entity.CriterioTrasformazioneEDI.ImportaCampiNCPCrossArea));
            }
            else
            {
                par.Add(new DataParameter("ImportaCampiNCPCrossArea", DataType.Boolean, false));
            }
            
            return par;
        }

        /// <summary>
        /// Builds one CampoTrasformazioneSorgente per criterion row, holding the value the named
        /// field has on the target. NomeTabella is compared case-insensitively and picks the part
        /// of the target read: header tables, CodaDocumento, GetDatiParcelle or CodaPA. A field
        /// that is not found still yields an entry with a null value. The lookup receives the
        /// inverse of ControlloIntegrita. With an invalid criterion the previous list is kept.
        /// </summary>
        private void LeggiCampiPerTrasformazione()
        {
            mCriteriTrasformazione = AlbeTorCommon.GetCriteriTrasformazione(mServerCommand.AlbeTor, Entity.CriterioTrasformazione, !Entity.ControlloIntegrita);

            if (mCriteriTrasformazione.IsValid)
            {
                Entity.CampiTrasformazioneSorgenteList = new List<CampoTrasformazioneSorgente>();
                foreach (CriteriTrasformazioneRighe riga in mCriteriTrasformazione.Righe)
                {
                    object vCampoDest = null;
                    System.ComponentModel.PropertyDescriptor vPropDescCampoDest = null;

                    if (riga.NomeTabella.ToUpper() == "ATTDocTeste".ToUpper() ||
                        riga.NomeTabella.ToUpper() == "PASDocTeste".ToUpper())
                    {
                        if (Entity.Destination == TipologiaDocumento.Scontrini)
                        {
                            // Scontrini and PackingList targets never contribute CodPagamento;
                            // other targets take any header field that exists.
                            if (((ScontrinoEntity)mDocumentoCommon).ExistField(riga.NomeCampo) && riga.NomeCampo != "CodPagamento")
                            {
                                vCampoDest = ((ScontrinoEntity)mDocumentoCommon).Fields[riga.NomeCampo];
                                vPropDescCampoDest = ((IFieldAccessor)mDocumentoCommon).GetPropertyDescriptorByName(riga.NomeCampo);
                            }
                        }
                        else if (Entity.Destination == TipologiaDocumento.PackingList)
                        {
                            if (((PackingListEntity)mDocumentoCommon).ExistField(riga.NomeCampo) && riga.NomeCampo != "CodPagamento")
                            {
                                vCampoDest = ((PackingListEntity)mDocumentoCommon).Fields[riga.NomeCampo];
                                vPropDescCampoDest = ((IFieldAccessor)mDocumentoCommon).GetPropertyDescriptorByName(riga.NomeCampo);
                            }
                        }
                        else if (mDocumentoOperativo.ExistField(riga.NomeCampo))
                        {
                            vCampoDest = mDocumentoOperativo.Fields[riga.NomeCampo];
                            vPropDescCampoDest = ((IFieldAccessor)mDocumentoOperativo).GetPropertyDescriptorByName(riga.NomeCampo);
                        }
                    }
                    else if (riga.NomeTabella.ToUpper() == "ATTDocCoda".ToUpper() ||
                         riga.NomeTabella.ToUpper() == "PASDocCoda".ToUpper())
                    {
                        if (Entity.Destination == TipologiaDocumento.PackingList)
                        {
                            if (((PackingListEntity)mDocumentoCommon).ExistField(riga.NomeCampo))
                            {
                                vCampoDest = ((PackingListEntity)mDocumentoCommon).Fields[riga.NomeCampo];
                                vPropDescCampoDest = ((IFieldAccessor)mDocumentoCommon).GetPropertyDescriptorByName(riga.NomeCampo);
                            }
                        }
                        else if (mDocumentoOperativo.CodaDocumento.ExistField(riga.NomeCampo))
                        {
                            vCampoDest = mDocumentoOperativo.CodaDocumento.Fields[riga.NomeCampo];
                            vPropDescCampoDest = ((IFieldAccessor)mDocumentoOperativo.CodaDocumento).GetPropertyDescriptorByName(riga.NomeCampo);
                        }
                    }
                    else if (riga.NomeTabella.ToUpper() == "PRCDatiParcelle".ToUpper())
                    {
                        // The target is cast to DocumentoAcquistoEntity for parcel fields; when
                        // GetDatiParcelle returns null the field gets no value.
                        var dati = ((DocumentoAcquistoEntity)mDocumentoOperativo).GetDatiParcelle();
                        if (dati != null)
                        {
                            vCampoDest = dati.Fields[riga.NomeCampo];
                            vPropDescCampoDest = ((IFieldAccessor)dati).GetPropertyDescriptorByName(riga.NomeCampo);
                        }
                    }
                    else if (riga.NomeTabella.ToUpper() == "ATTDocPA".ToUpper())
                    {
                        if (((DocumentoVenditaEntity)mDocumentoOperativo).CodaPA.ExistField(riga.NomeCampo))
                        {
                            vCampoDest = ((DocumentoVenditaEntity)mDocumentoOperativo).CodaPA.Fields[riga.NomeCampo];
                            vPropDescCampoDest = ((IFieldAccessor)((DocumentoVenditaEntity)mDocumentoOperativo).CodaPA).GetPropertyDescriptorByName(riga.NomeCampo);
                        }
                    }


                    // A null value with a known property type becomes a typed empty value: an
                    // empty string for strings, DBHelper.NullDateValue for DateTime. Other types
                    // stay null.
                    if (vCampoDest == null && vPropDescCampoDest != null)
                    {
                        if (vPropDescCampoDest.PropertyType == typeof(System.String))
                        {
                            vCampoDest = string.Empty;
                        }
                        else if (vPropDescCampoDest.PropertyType == typeof(System.DateTime))
                        {
                            vCampoDest = DBHelper.NullDateValue;
                        }
                    }

                    Entity.CampiTrasformazioneSorgenteList.Add(new CampoTrasformazioneSorgente(riga.NomeCampo, riga.DescrizioneCampo, riga.NomeTabella, riga.TipoCampo, vCampoDest));
                }
            }
        }

        /// <summary>
        /// Runs in order: read the criterion fields, server Save, message check, deserialize,
        /// convert, Rivalsa and Cassa rows, totals. A message list with errors stops here. Without
        /// errors, the first message is shown with a Yes/No question, and No stops the import.
        /// </summary>
        private void OnAction_Save(string action)
        {
            LeggiCampiPerTrasformazione();

            mImportatoreResult = (ImportatoreResult)mServerCommand.ExecuteAction("Save", Entity);

            if (!mImportatoreResult.MessageList.IsEmpty)
            {
                if (!mImportatoreResult.MessageList.HasErrors)
                {
                    // Only MessageList[0] is shown, followed by the continue question on a new
                    // line.
                    UserMessageResult result = ClientCommand.ShowUserMessage(new TextItem(mImportatoreResult.MessageList[0].ToString() + "\nSi desidera continuare?", -1), UserMessageButton.YesNo);
                    if (result == UserMessageResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // The server returns the document serialized; it is deserialized through DataContract,
            // then ConvertiDocumento merges it into the target using the parameters built just
            // before.
            var resultEntity = (DocumentoCommonEntity)SerializeHelper.DataContractDeserialize(mImportatoreResult.Entity);
            DataParameters par = SetConverterParameters();
            resultEntity = ConvertiDocumento(resultEntity, par);

            // CicloPassivo results with parcel data run EseguiCalcoli on the parcel data, the EDI
            // VAT summary and the ImpostazioniPercipienti. A default row parameter set then takes
            // the parcel's CambioEDI, IdAnagrafica and TipoDocumento plus QuadraImpostaInValuta,
            // and GeneraRigheCassaRivalsa uses it.
            if (resultEntity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                if ((resultEntity as DocumentoAcquistoEntity).GetDatiParcelle() != null)
                {
                    ParametriDatiParcelle parametriParcella = (resultEntity as DocumentoAcquistoEntity).GetParametriParcelle();

                    parametriParcella.EseguiCalcoli((resultEntity as DocumentoAcquistoEntity).GetDatiParcelle(), (resultEntity as DocumentoAcquistoEntity).CastellettoIvaEDI, (resultEntity as DocumentoAcquistoEntity).ImpostazioniPercipienti);

                    var parametriAcquisto = new RigaDocumentoAcquistiParamEntity();
                    parametriAcquisto.AssegnaDefault();
                    parametriAcquisto.CambioDocumentoEDI = parametriParcella.CambioEDI;
                    parametriAcquisto.IdAnagrafica = parametriParcella.IdAnagrafica;

                    parametriAcquisto.QuadraImpostaInValuta = (resultEntity as DocumentoAcquistoEntity).CastellettoIvaEDI.QuadraImpostaInValuta;
                    parametriAcquisto.TipoDocumento = parametriParcella.TipoDocumento;
                    // aggiungo rivalsa e cassa come righe

                    GeneraRigheCassaRivalsa((resultEntity as DocumentoAcquistoEntity), (resultEntity as DocumentoAcquistoEntity).GetDatiParcelle(), parametriAcquisto);
                }
            }

            // Totals are recomputed for every result except Mps, through the ScontrinoEntity,
            // PackingListEntity or operational implementation; the operational call passes false.
            if (resultEntity.TipoDocumento != TipologiaDocumento.Mps)
            {
                if (resultEntity.TipoDocumento == TipologiaDocumento.Scontrini)
                {
                    ((ScontrinoEntity)resultEntity).CalcolaTotali();
                }
                else if (resultEntity.TipoDocumento == TipologiaDocumento.PackingList)
                {
                    ((PackingListEntity)resultEntity).CalcolaTotali();
                }
                else
                {
                    (resultEntity as DocumentoOperativoEntity).CalcolaTotali(false);
                }
            }
        }

        /// <summary>
        /// Adds or updates the Rivalsa and Cassa rows from the parcel data; a zero amount skips
        /// that row. An existing row of the same TipoRigaParcella is overwritten, so saving twice
        /// keeps one row of each. New rows are numbered after the highest NumeroRiga: with rows 1
        /// to 5 and both amounts nonzero, Rivalsa becomes row 6 and Cassa row 7.
        /// </summary>
        private void GeneraRigheCassaRivalsa(DocumentoOperativoEntity entity, DatiParcelle datiParcella, RigaDocumentoAcquistiParamEntity parametriAcquisto)
        {
            RigaDocumentoOperativo row = null;
            RigaDocumentoAcquistoResult riga = null;

            var lastrow = entity.GetRigheDocumento<RigaDocumentoAcquisto>().OrderByDescending(a => (a as RigaDocumentoAcquisto).NumeroRiga).FirstOrDefault();
            // 0 when the document has no RigaDocumentoAcquisto rows, so the first added row gets
            // number 1.
            int vNumeroRiga = lastrow == null ? 0 : lastrow.NumeroRiga;

            // aggiunge rivalsa
            if (datiParcella.Rivalsa != 0)
            {
                // If several Rivalsa rows exist, only the first is reused.
                var righeDocParceleRivalsa = entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRigaParcella == TipoRigaParcella.Rivalsa);
                if (righeDocParceleRivalsa.Count() == 0)
                {
                    row = entity.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow() as RigaDocumentoOperativo;
                    entity.GetRigheDocumento<RigaDocumentoOperativo>().Add(row, ++vNumeroRiga);
                }
                else
                {
                    row = righeDocParceleRivalsa.First();
                }

                //creazione della riga del Documento
                riga = new RigaDocumentoAcquistoResult();
                // parametriAcquisto is shared by both blocks and changed in place, so each block
                // sets every value it needs: Descrizione, ValoreUnitario equal to the amount, Iva,
                // ContoContabile and Quantita 1.
                parametriAcquisto.Descrizione = new TextItem("Rivalsa", -1).ToString();
                parametriAcquisto.ValoreUnitario = datiParcella.Rivalsa;
                parametriAcquisto.Iva = datiParcella.CodiceIvaRivalsa;

                var causale = AlbeTorCommon.GetCausaliPercipienti(mServerCommand.AlbeTor, datiParcella.Causale);

                // The account is the causal's ContoCassaAlbo when it is not empty, otherwise the
                // parcel's CodiceCompensi.
                if (!string.IsNullOrEmpty(causale.ContoCassaAlbo))
                {
                    parametriAcquisto.ContoContabile = causale.ContoCassaAlbo;
                }
                else
                {
                    parametriAcquisto.ContoContabile = datiParcella.CodiceCompensi;
                }
                parametriAcquisto.Quantita = 1;

                // The server builds the row from the parameters. The article is then cleared and
                // the analytical fields are copied from the document header before
                // SetRigaDocumento writes it into the chosen row.
                riga = (RigaDocumentoAcquistoResult)AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(mServerCommand.AlbeTor, parametriAcquisto);
                riga.TipoRigaParcella = TipoRigaParcella.Rivalsa;
                riga.Articolo = string.Empty;
                riga.CausaleAnalitica = entity.CodCausaleCommessa;
                riga.CentroDiCosto = entity.CentroDiCosto;
                riga.Sottocentro = entity.SottocentroDiCosto;
                riga.Commessa = entity.Commessa;
                riga.Sottocommessa = entity.Sottocommessa;

                entity.SetRigaDocumento(row, riga);
            }

            // aggiunge cassa
            if (datiParcella.Cassa != 0)
            {
                // Same steps for the Cassa row, using the Cassa amount and CodiceIvaCassa; the
                // account rule is identical to the Rivalsa one.
                var righeDocParceleCassa = entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRigaParcella == TipoRigaParcella.CassaAlbo);
                if (righeDocParceleCassa.Count() == 0)
                {
                    row = entity.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow() as RigaDocumentoOperativo;
                    entity.GetRigheDocumento<RigaDocumentoOperativo>().Add(row, ++vNumeroRiga);
                }
                else
                {
                    row = righeDocParceleCassa.First();
                }

                //creazione della riga del Documento
                riga = new RigaDocumentoAcquistoResult();
                parametriAcquisto.Descrizione = new TextItem("Cassa Previdenziale Albo", -1).ToString();
                parametriAcquisto.ValoreUnitario = datiParcella.Cassa;
                parametriAcquisto.Iva = datiParcella.CodiceIvaCassa;

                var causale = AlbeTorCommon.GetCausaliPercipienti(mServerCommand.AlbeTor, datiParcella.Causale);

                if (!string.IsNullOrEmpty(causale.ContoCassaAlbo))
                {
                    parametriAcquisto.ContoContabile = causale.ContoCassaAlbo;
                }
                else
                {
                    parametriAcquisto.ContoContabile = datiParcella.CodiceCompensi;
                }
                parametriAcquisto.Quantita = 1;

                riga = (RigaDocumentoAcquistoResult)AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(mServerCommand.AlbeTor, parametriAcquisto);
                riga.TipoRigaParcella = TipoRigaParcella.CassaAlbo;
                riga.Articolo = string.Empty;
                riga.CausaleAnalitica = entity.CodCausaleCommessa;
                riga.CentroDiCosto = entity.CentroDiCosto;
                riga.Sottocentro = entity.SottocentroDiCosto;
                riga.Commessa = entity.Commessa;
                riga.Sottocommessa = entity.Sottocommessa;
                entity.SetRigaDocumento(row, riga);
            }
        }

        /// <summary>
        /// Picks the converter by destination type, and by source type where a destination accepts
        /// several. The source entity is cast to the matching class and the target to the
        /// destination class, so a mismatched type throws at the cast. Mps, Scontrini and
        /// PackingList use mDocumentoCommon as target, all others mDocumentoOperativo. Destinations
        /// without a case return the entity unchanged. Virtual, so a derived manager can change the
        /// mapping.
        /// </summary>
        protected virtual DocumentoCommonEntity ConvertiDocumento(DocumentoCommonEntity entity, DataParameters converterParameter)
        {
            ConverterBase converter = null;
            switch (Entity.Destination)
            {
                // Any source other than OrdineDaCliente is cast to DDTRicevutoDaClienteEntity.
                case TipologiaDocumento.DDTEmesso:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterDDTEmesso((OrdineDaClienteEntity)entity, (DDTEmessoEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterDDTEmesso((DDTRicevutoDaClienteEntity)entity, (DDTEmessoEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterDDTEmesso)converter).Convert(converterParameter);
                    break;
                // The final else covers FatturaEmessaProvvisoria and any source not named before
                // it.
                case TipologiaDocumento.FatturaEmessa:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterFatturaEmessa((OrdineDaClienteEntity)entity, (FatturaEmessaEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.DDTEmesso)
                    {
                        converter = new ConverterFatturaEmessa((DDTEmessoEntity)entity, (FatturaEmessaEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.NotaDiCreditoEmessa)
                    {
                        converter = new ConverterFatturaEmessa((NotaDiCreditoEmessaEntity)entity, (FatturaEmessaEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterFatturaEmessa((FatturaEmessaProvvisoriaEntity)entity, (FatturaEmessaEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterFatturaEmessa)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.FatturaEmessaProvvisoria:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterFatturaEmessaProvvisoria((OrdineDaClienteEntity)entity, (FatturaEmessaProvvisoriaEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterFatturaEmessaProvvisoria((DDTEmessoEntity)entity, (FatturaEmessaProvvisoriaEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterFatturaEmessaProvvisoria)converter).Convert(converterParameter); ;
                    break;
                // An NCPEmessa source is cast to DDTRicevutoDaClienteEntity; any source not named
                // is cast to OffertaDiVenditaEntity.
                case TipologiaDocumento.OrdineDaCliente:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterORDCliente((OrdineDaClienteEntity)entity, (OrdineDaClienteEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.NCPEmessa)
                    {
                        converter = new ConverterORDCliente((DDTRicevutoDaClienteEntity)entity, (OrdineDaClienteEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterORDCliente((OffertaDiVenditaEntity)entity, (OrdineDaClienteEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterORDCliente)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.OffertaDiVendita:
                    converter = new ConverterOffertaDiVendita((OffertaDiVenditaEntity)entity, (OffertaDiVenditaEntity)mDocumentoOperativo);
                    entity = ((ConverterOffertaDiVendita)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    if (Entity.Source == TipologiaDocumento.FatturaEmessa)
                    {
                        converter = new ConverterNotaDiCreditoEmessa((FatturaEmessaEntity)entity, (NotaDiCreditoEmessaEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.NCPEmessa)
                    {
                        converter = new ConverterNotaDiCreditoEmessa((DDTRicevutoDaClienteEntity)entity, (NotaDiCreditoEmessaEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterNotaDiCreditoEmessa((NotaDiCreditoEmessaProvvisoriaEntity)entity, (NotaDiCreditoEmessaEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterNotaDiCreditoEmessa)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    converter = new ConverterNotaDiCreditoEmessaProvvisoria((FatturaEmessaEntity)entity, (NotaDiCreditoEmessaProvvisoriaEntity)mDocumentoOperativo);
                    entity = ((ConverterNotaDiCreditoEmessaProvvisoria)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.RicevutaFiscale:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterRicevutaFiscale((OrdineDaClienteEntity)entity, (RicevutaFiscaleEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterRicevutaFiscale((RicevutaFiscaleProvvisoriaEntity)entity, (RicevutaFiscaleEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterRicevutaFiscale)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.RicevutaFiscaleProvvisoria:
                    converter = new ConverterRicevutaFiscaleProvvisoria((OrdineDaClienteEntity)entity, (RicevutaFiscaleProvvisoriaEntity)mDocumentoOperativo);
                    entity = ((ConverterRicevutaFiscaleProvvisoria)converter).Convert(converterParameter);
                    break;
                // Only an OrdineLavorazione source takes the OrdineDiLavorazioneEntity path; any
                // other source is cast to OrdineAFornitoreEntity.
                case TipologiaDocumento.DDTRicevuto:
                    if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
                    {
                        converter = new ConverterDDTRicevuto((OrdineDiLavorazioneEntity)entity, (DDTRicevutoEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterDDTRicevuto((OrdineAFornitoreEntity)entity, (DDTRicevutoEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterDDTRicevuto)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
                    {
                        converter = new ConverterFatturaRicevuta((OrdineAFornitoreEntity)entity, (FatturaRicevutaEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.FatturaRicevutaProvvisoria)
                    {
                        converter = new ConverterFatturaRicevuta((FatturaRicevutaProvvisoriaEntity)entity, (FatturaRicevutaEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
                    {
                        converter = new ConverterFatturaRicevuta((OrdineDiLavorazioneEntity)entity, (FatturaRicevutaEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterFatturaRicevuta((DDTRicevutoEntity)entity, (FatturaRicevutaEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterFatturaRicevuta)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.FatturaRicevutaProvvisoria:
                    if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
                    {
                        converter = new ConverterFatturaRicevutaProvvisoria((OrdineAFornitoreEntity)entity, (FatturaRicevutaProvvisoriaEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterFatturaRicevutaProvvisoria((DDTRicevutoEntity)entity, (FatturaRicevutaProvvisoriaEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterFatturaRicevutaProvvisoria)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterORDFornitore((OrdineDaClienteEntity)entity, (OrdineAFornitoreEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.RichiestaDiOffertaFornitore)
                    {
                        converter = new ConverterORDFornitore((RichiestaDiOffertaFornitoreEntity)entity, (OrdineAFornitoreEntity)mDocumentoOperativo);
                    }
                    else if (Entity.Source == TipologiaDocumento.RichiestaDiAcquisto)
                    {
                        converter = new ConverterORDFornitore((RichiestaDiAcquistoEntity)entity, (OrdineAFornitoreEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterORDFornitore)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    if (Entity.Source == TipologiaDocumento.FatturaRicevuta)
                    {
                        converter = new ConverterNotaDiCreditoRicevuta((FatturaRicevutaEntity)entity, (NotaDiCreditoRicevutaEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterNotaDiCreditoRicevuta((NotaDiCreditoRicevutaProvvisoriaEntity)entity, (NotaDiCreditoRicevutaEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterNotaDiCreditoRicevuta)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
                    converter = new ConverterNotaDiCreditoRicevutaProvvisoria((FatturaRicevutaEntity)entity, (NotaDiCreditoRicevutaProvvisoriaEntity)mDocumentoOperativo);
                    entity = ((ConverterNotaDiCreditoRicevutaProvvisoria)converter).Convert(converterParameter); ;
                    break;
                case TipologiaDocumento.DDTEmessoAFornitore:
                    if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
                    {
                        converter = new ConverterDDTEmessoAFornitore((OrdineDiLavorazioneEntity)entity, (DDTEmessoAFornitoreEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterDDTEmessoAFornitore((OrdineDaClienteEntity)entity, (DDTEmessoAFornitoreEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterDDTEmessoAFornitore)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.RichiestaDiOffertaFornitore:
                    if (Entity.Source == TipologiaDocumento.OffertaDiVendita)
                    {
                        converter = new ConverterRichiestaDiOffertaFornitore((OffertaDiVenditaEntity)entity, (RichiestaDiOffertaFornitoreEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterRichiestaDiOffertaFornitore((RichiestaDiAcquistoEntity)entity, (RichiestaDiOffertaFornitoreEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterRichiestaDiOffertaFornitore)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    converter = new ConverterORDLavorazione((RichiestaDiAcquistoEntity)entity, (OrdineDiLavorazioneEntity)mDocumentoOperativo);
                    entity = ((ConverterORDLavorazione)converter).Convert(converterParameter);
                    break;
                // The Mps, Scontrini and PackingList converters write into mDocumentoCommon,
                // matching the way OnDataLoaded reads those targets without the operational cast.
                case TipologiaDocumento.Mps:
                    converter = new ConverterMPS((OrdineDaClienteEntity)entity, (PianoMPSEntity)mDocumentoCommon);
                    entity = ((ConverterMPS)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.Scontrini:
                    converter = new ConverterScontrino((OrdineDaClienteEntity)entity, (ScontrinoEntity)mDocumentoCommon);
                    entity = ((ConverterScontrino)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.PackingList:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterPackingList((OrdineDaClienteEntity)entity, (PackingListEntity)mDocumentoCommon);
                    }
                    else
                    {
                        converter = new ConverterPackingList((OrdineDiLavorazioneEntity)entity, (PackingListEntity)mDocumentoCommon);
                    }
                    entity = ((ConverterPackingList)converter).Convert(converterParameter);
                    break;
                case TipologiaDocumento.RapportoIntervento:
                    if (Entity.Source == TipologiaDocumento.OrdineDaCliente)
                    {
                        converter = new ConverterIntervento((OrdineDaClienteEntity)entity, (InterventoEntity)mDocumentoOperativo);
                    }
                    else
                    {
                        converter = new ConverterIntervento((DDTEmessoEntity)entity, (InterventoEntity)mDocumentoOperativo);
                    }
                    entity = ((ConverterIntervento)converter).Convert(converterParameter);
                    break;
            }

            return entity;
        }

        /// <summary>
        /// Switches to SoloRighe: shows Righe, hides TesteRighe, sets SoloRigheCombo to 1 and drops
        /// the TesteRighe table, so the next Refresh fills Righe. OrdinaPerDocumento becomes
        /// editable and AggiornaSoloRighe is locked.
        /// </summary>
        public void VisualizzaRighe()
        {
            DynamicContainers.HiddenContainers.Add("TesteRighe");
            DynamicContainers.HiddenContainers.Remove("Righe");
            Entity.SoloRighe = true;
            Entity.SoloRigheCombo = 1;
            OrdinaPerDocumento.IsReadOnly = false;
            AggiornaSoloRighe.IsReadOnly = true;

            Entity.TesteRighe = null;
        }

        /// <summary>
        /// Switches back to TesteRighe: combo 0, OrdinaPerDocumento locked, Righe table dropped.
        /// AggiornaSoloRighe becomes editable for every source except NCPEmessa, regardless of
        /// locks set earlier; ImpostaImportazioneProvvisorie runs after this in OnDataLoaded, so
        /// its lock holds.
        /// </summary>
        public void VisualizzaTutto()
        {
            DynamicContainers.HiddenContainers.Add("Righe");
            DynamicContainers.HiddenContainers.Remove("TesteRighe");
            Entity.SoloRighe = false;
            Entity.SoloRigheCombo = 0;
            OrdinaPerDocumento.IsReadOnly = true;

            if (Entity.Source != TipologiaDocumento.NCPEmessa)
            {
                AggiornaSoloRighe.IsReadOnly = false;
            }
            else
            {
                AggiornaSoloRighe.IsReadOnly = true;
            }

            Entity.Righe = null;
        }

        /// <summary>
        /// Scontrini targets pass only their TipoFamiglia, ValoreUnitarioIvato, DataDocumento,
        /// Deposito and CausaleMagazzino.
        /// </summary>
        private void AssegnaValoriEntityDaScontrini()
        {
            Entity.TipoFamiglia = mDocumentoCommon.TipoFamiglia;
            Entity.ValoreUnitarioIvato = (mDocumentoCommon as ScontrinoEntity).ValoreUnitarioIvato;
            Entity.DataDocumentoPadre = mDocumentoCommon.DataDocumento;
            Entity.Deposito1 = mDocumentoCommon.Deposito;
            Entity.CausaleMagazzino1 = mDocumentoCommon.CausaleMagazzino;
        }

        /// <summary>
        /// PackingList targets pass their TipoFamiglia, IdAnagrafica as IdAnagraficaPadre, the two
        /// pricing flags, Vettore1 and IndirizzoMerce.
        /// </summary>
        private void AssegnaValoriEntityDaPackingList()
        {
            Entity.TipoFamiglia = mDocumentoCommon.TipoFamiglia;
            Entity.IdAnagraficaPadre = mDocumentoCommon.IdAnagrafica;
            Entity.ValoreUnitarioIvato = (mDocumentoCommon as PackingListEntity).ValoreUnitarioIvato;
            Entity.CalcoliSuImponibile = (mDocumentoCommon as PackingListEntity).CalcoliSuImponibile;
            Entity.Vettore1 = (mDocumentoCommon as PackingListEntity).Vettore1;
            Entity.IndirizzoMerce = (mDocumentoCommon as PackingListEntity).IndirizzoMerce;
        }

        /// <summary>
        /// Copies the operational target's header and CodaDocumento values into Entity, where the
        /// server and converters read them.
        /// </summary>
        private void AssegnaValoriEntity()
        {
            Entity.TipoFamigliaSource = UtilityGestionale.TipoFamiglia(this.Entity.Source);

            // The target's anagrafica becomes Controparte except for the listed pairs and any
            // RichiestaDiAcquisto source, where it goes to IdAnagraficaPadre instead.
            // ImpostaFiltri later applies its own list and can overwrite Controparte.
            if (Entity.Destination != TipologiaDocumento.OffertaDiVendita &&
                mDocumentoOperativo.IdAnagrafica != 0)
            {
                if (!(Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                      Entity.Destination == TipologiaDocumento.OrdineAFornitore) &&
                    !(Entity.Source == TipologiaDocumento.OffertaDiVendita &&
                      Entity.Destination == TipologiaDocumento.RichiestaDiOffertaFornitore) &&
                    Entity.Source != TipologiaDocumento.RichiestaDiAcquisto &&
                    !(Entity.Source == TipologiaDocumento.NCPEmessa &&
                      Entity.Destination == TipologiaDocumento.OrdineDaCliente) &&
                    !(Entity.Source == TipologiaDocumento.OrdineDaCliente &&
                      Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore))
                {
                    Entity.Controparte = mDocumentoOperativo.IdAnagrafica;
                }
                else
                {
                    Entity.IdAnagraficaPadre = mDocumentoOperativo.IdAnagrafica;
                }
            }
            // ControparteDestination is set only when nonzero; OnBeforeAction reads 0 as a target
            // without a counterpart.
            if (mDocumentoOperativo.IdAnagrafica != 0)
            {
               Entity.ControparteDestination = mDocumentoOperativo.IdAnagrafica;
            }
            Entity.ProprietaDestinazione = mDocumentoOperativo.CodiceProprieta;
            Entity.TestaImportata = mDocumentoOperativo.TestaImportata;
            Entity.Divisa = mDocumentoOperativo.Divisa;
            Entity.CambioDocumentoEDI = mDocumentoOperativo.CambioDocumentoEDI;

            // IdDocumento is copied only when the target already has a positive id.
            if (mDocumentoOperativo.IdDocumento > 0)
            {
                Entity.IdDocumento = mDocumentoOperativo.IdDocumento;
            }

            Entity.DataDocumentoPadre = mDocumentoOperativo.DataDocumento;
            Entity.CodiceProprieta = mDocumentoOperativo.CodiceProprieta;
            Entity.DataRegistrazionePadre = mDocumentoOperativo.DataRegistrazione;

            // An OrdineAFornitore destination does not take the target's CondizionePagamento.
            if (Entity.Destination != TipologiaDocumento.OrdineAFornitore)
            {
                Entity.CondizionePagamento = mDocumentoOperativo.CondizionePagamento;
            }
            Entity.TipoFamiglia = mDocumentoOperativo.TipoFamiglia;
            Entity.Fixing = mDocumentoOperativo.Fixing;
            Entity.Area = mDocumentoOperativo.Area;
            Entity.Intra = mDocumentoOperativo.Intrastat;
            Entity.CausaleIntra = mDocumentoOperativo.CausaleIntrastat;
            Entity.BancaCliFor = mDocumentoOperativo.BancaCliFor;
            Entity.BancaDitta = mDocumentoOperativo.BancaDitta;
            Entity.Partita = mDocumentoOperativo.Partita;
            Entity.ScadenzeModificate = mDocumentoOperativo.ScadenzeModificate;
            Entity.InSospensione = mDocumentoOperativo.IvaEsigibilitaDifferita;
            Entity.ValoreUnitarioIvato = mDocumentoOperativo.ValoreUnitarioIvato;
            Entity.CalcoliSuImponibile = mDocumentoOperativo.CalcoliSuImponibile;
            Entity.DataIva = mDocumentoOperativo.DataIva;
            Entity.SezionaleIva = mDocumentoOperativo.SezionaleIva;
            Entity.AccontoInCassa = mDocumentoOperativo.AccontoInCassa;
            Entity.Categoria = mDocumentoOperativo.Impostazioni.Categoria;
            Entity.CausaleAnalitica = mDocumentoOperativo.CodCausaleCommessa;

            // Family-specific fields: CicloAttivo targets give Agente,
            // SoggettoDichiarazioneIntento, TipologiaFatturazione and TipoDocumentoPrepagati.
            // CicloPassivo targets give ReverseCharge, and an OrdineAFornitore destination gives
            // ChiusuraAValore.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                var documentoVendita = mDocumentoOperativo as DocumentoVenditaEntity;
                Entity.Agente = documentoVendita.Agente;
                Entity.SoggettoDichiarazioneIntento = documentoVendita.SoggettoDichiarazioneIntento;
                Entity.TipologieFatturazione = documentoVendita.TipologiaFatturazione;
                Entity.TipoDocumentoPrepagati = documentoVendita.TipoDocumentoPrepagati;
            }

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                var documentoAcquisto = mDocumentoOperativo as DocumentoAcquistoEntity;
                Entity.ReverseCharge = documentoAcquisto.ReverseCharge;
            }

            if (Entity.Destination == TipologiaDocumento.OrdineAFornitore)
            {
                var documentoAcquisto = mDocumentoOperativo as DocumentoAcquistoEntity;
                Entity.ChiusuraAValore = documentoAcquisto.ChiusuraAValore;
            }

            Entity.Deposito1 = mDocumentoOperativo.Deposito;
            Entity.CausaleMagazzino1 = mDocumentoOperativo.CausaleMagazzino;

            // OffertaDiVendita and RichiestaDiOffertaFornitore sources do not carry CodiceCIG and
            // CodiceCUP.
            if (Entity.Source != TipologiaDocumento.OffertaDiVendita && Entity.Source != TipologiaDocumento.RichiestaDiOffertaFornitore)
            {
                Entity.CodiceCIG = mDocumentoOperativo.CodiceCIG;
                Entity.CodiceCUP = mDocumentoOperativo.CodiceCUP;
            }

            Entity.EscludiDaElenco = mDocumentoOperativo.EscludiDaElenco;

            if (mDocumentoOperativo.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
            {
                Entity.RigheDocumentoList = LeggiRigheDocumento();
            }

            // Charges, Sconto, Maggiorazione, addresses and transport data come from
            // CodaDocumento.
            Entity.AddebitaBolli = mDocumentoOperativo.CodaDocumento.AddebitaBolli;
            Entity.AddebitaSpeseIncasso = mDocumentoOperativo.CodaDocumento.AddebitaSpeseIncasso;
            Entity.SpeseBolli = mDocumentoOperativo.CodaDocumento.SpeseBolli;
            Entity.SpeseIncasso = mDocumentoOperativo.CodaDocumento.SpeseIncasso;
            Entity.Sconto = mDocumentoOperativo.CodaDocumento.Sconto;
            Entity.Maggiorazione = mDocumentoOperativo.CodaDocumento.Maggiorazione;
            Entity.IndirizzoFattura = mDocumentoOperativo.CodaDocumento.IndirizzoFattura;
            Entity.Aspetto = mDocumentoOperativo.CodaDocumento.Aspetto;
            Entity.CausaleTrasporto = mDocumentoOperativo.CodaDocumento.CausaleTrasporto;
            Entity.Porto = mDocumentoOperativo.CodaDocumento.Porto;
            Entity.Vettore1 = mDocumentoOperativo.CodaDocumento.Vettore1;
            Entity.Vettore2 = mDocumentoOperativo.CodaDocumento.Vettore2;
            Entity.Vettore3 = mDocumentoOperativo.CodaDocumento.Vettore3;
            Entity.IndirizzoMerce = mDocumentoOperativo.CodaDocumento.IndirizzoMerce;
            Entity.Trasporto = mDocumentoOperativo.CodaDocumento.Trasporto;

            // With AbilitaGestioneDestini set, an OrdineDaCliente or DDTEmesso going into a
            // FatturaEmessa sets IdAnagraficaFatturazione to the target's anagrafica, unless that
            // anagrafica IsAnagraficaDestino.
            if (Entity.Source == TipologiaDocumento.OrdineDaCliente || Entity.Source == TipologiaDocumento.DDTEmesso)
            {
                if (Entity.Destination == TipologiaDocumento.FatturaEmessa && Entity.AbilitaGestioneDestini)
                {
                   if (!(mDocumentoOperativo as DocumentoVenditaEntity).IsAnagraficaDestino) Entity.IdAnagraficaFatturazione = mDocumentoOperativo.IdAnagrafica;
                }
            }
        }

        /// <summary>
        /// Inner join of the target's rows with its DettaglioEvasione on IdRiga. A row with no
        /// detail is dropped, and a row with two detail lines gives two items. ValoreEvaso is the
        /// row Totale only for an OrdineAFornitore source, else 0.
        /// </summary>
        private List<RigaDocumentoImportatore> LeggiRigheDocumento()
        {
            return mDocumentoCommon.GetRigheDocumento<RigaDocumentoBase>().Cast<RigaDocumentoBase>().Join(
                mDocumentoCommon.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>(),
                righe => righe.IdRiga,
                evasione => evasione.IdRiga,
                (righe, evasione) => new RigaDocumentoImportatore()
                {
                    TipoRiga = righe.TipoRiga,
                    IdDocumento = righe.IdDocumento,
                    IdRiga = righe.IdRiga,
                    QtaDettaglio = evasione.QtaDettaglio,
                    TipoDocumentoCollegato = evasione.TipoDocumentoCollegato,
                    IdDocumentoCollegato = evasione.IdDocumentoCollegato,
                    IdRigaDocumentoCollegato = evasione.IdRigaDocumentoCollegato,
                    NrDettaglio = evasione.NrDettaglio,
                    NrDettaglioMovimentazione = evasione.NrDettaglioMovimentazione,
                    NrDettaglioEvasione = evasione.NrDettaglioEvasione,
                    NrDettaglioDocumentoCollegato = evasione.NrDettaglioDocumentoCollegato,
                    NrDettaglioMovimentazioneDocumentoCollegato = evasione.NrDettaglioMovimentazioneDocumentoCollegato,
                    NrDettaglioEvasioneDocumentoCollegato = evasione.NrDettaglioEvasioneDocumentoCollegato,
                    UnitaMisura = righe.UnitaMisura,
                    ValoreEvaso = Entity.Source == TipologiaDocumento.OrdineAFornitore ? (righe as RigaDocumentoAcquisto).Totale : 0
                }).ToList();
        }

        #region Browser - Sottocommessa
        /// <summary>
        /// Limits Sottocommessa to the selected Commessa; a blank Commessa adds no filter.
        /// </summary>
        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }
        #endregion
    }

}
