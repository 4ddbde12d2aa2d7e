/*
 * Lets a user split the detail rows of a packing list into parcels and records which parcel each
 * row belongs to. The user first creates or selects a parcel, which sets Entity.NumeroCollo and
 * its capacity data. The user then enters an article, typed or read from a barcode. OnDataChanged
 * finds a candidate row, unlocks the lot, serial, variant and coordinate inputs that row needs,
 * and proposes a quantity through AssegnaQuantitaAssociazione. The AssociaRiga action checks the
 * parcel's capacity, stamps the row with the parcel number (splitting off a remainder for a
 * partial quantity) and resets the inputs. The two working rows mRigaDaAssociareFittizio and
 * mRigaDaAssociare carry the state between these steps, and "Ok" builds Entity.Result from the
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    public class AssegnazioneColliPackingListManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit before any action can run. It is used both to obtain the sub-entities
        /// for the creation and selection modals and as the source of the AlbeTor handle passed to
        /// every lookup helper.
        /// </summary>
        protected ModalCommand mServerCommand;
        /// <summary>
        /// Copied by AbilitaControlli from the candidate row's GestitoLotti and GestitoMatricole
        /// flags each time an article is matched.
        /// </summary>
        protected bool mGestitoALotti;
        protected bool mGestitoAMatricole;
        /// <summary>
        /// When true, a lot- or serial-managed candidate row does not wait for a manual lot or
        /// serial, and the Articolo handler proposes the quantity at once. Both flags start at
        /// false for each barcode decode and each non-barcode AbilitaControlli call, so they
        /// reflect only the article being entered.
        /// </summary>
        protected bool mLottiScaricoAutomatico;
        protected bool mMatricoleScaricoAutomatico;
        /// <summary>
        /// The row that the AssociaRiga action stamps. AssegnaQuantitaAssociazione sets it to the
        /// exact match from CercaRigaDaAssociare, or else to mRigaDaAssociareFittizio.
        /// AzzeraControlli clears it, and while it is null the action only reports that no article
        /// was found.
        /// </summary>
        protected RigaDettaglioMovimentazionePackingListAssegnazione mRigaDaAssociare;
        /// <summary>
        /// The first unassigned row (lowest IdRiga) of the entered article, with
        /// IsDettaglioFittizio rows preferred. Its flags decide which inputs AbilitaControlli
        /// unlocks and which id scheme a split remainder gets in the AssociaRiga action.
        /// </summary>
        protected RigaDettaglioMovimentazionePackingListAssegnazione mRigaDaAssociareFittizio;
        /// <summary>
        /// Ids returned by the lot and serial lookups. AssociaRiga copies them into the row only
        /// when the row's own Lotto or Matricola is blank, and each failed lookup, failed match or
        /// reset puts them back to 0.
        /// </summary>
        protected int mIdLotto;
        protected int mIdMatricola;

        /// <summary>
        /// Typed view over the base entity; every access casts mEntity, so it assumes the form was
        /// loaded with an AssegnaColliPackingListEntity-compatible object.
        /// </summary>
        public AssegnazioneColliPackingListEntity Entity
        {
            get { return (AssegnazioneColliPackingListEntity) mEntity; }
        }

        public AssegnazioneColliPackingListManager()
        {
        }

        #region Controlli

        /// <summary>
        /// Single-value inputs come first; the RigheDettagli_ descriptors below are the grid's
        /// lookup columns. The code toggles the inputs' IsReadOnly flags to guide the entry order.
        /// </summary>
        public ControlDescriptor Anno { get; protected set; }
        public ControlDescriptor Lotto { get; protected set; }
        public ControlDescriptor Matricola { get; protected set; }
        public CodeControlDescriptor Variante1 { get; protected set; }
        public CodeControlDescriptor Variante2 { get; protected set; }
        public CodeControlDescriptor Variante3 { get; protected set; }
        public CodeControlDescriptor Variante4 { get; protected set; }
        public CodeControlDescriptor Variante5 { get; protected set; }
        public CodeControlDescriptor CoordinataX { get; protected set; }
        public CodeControlDescriptor CoordinataY { get; protected set; }
        public CodeControlDescriptor CoordinataZ { get; protected set; }
        public CodeControlDescriptor CoordinataW { get; protected set; }
        public ControlDescriptor Quantita { get; protected set; }
        /// <summary>
        /// Grid whose CurrentItem the IncludiNelCollo action reads and whose HiddenColumns
        /// ImpostaVisibilitaControlliColonne rebuilds on each load.
        /// </summary>
        public GridControlDescriptor RigheDettagli { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Lotto { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Matricola { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Variante1 { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Variante2 { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Variante3 { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Variante4 { get; protected set; }
        public CodeControlDescriptor RigheDettagli_Variante5 { get; protected set; }
        public CodeControlDescriptor RigheDettagli_CoordinataX { get; protected set; }
        public CodeControlDescriptor RigheDettagli_CoordinataY { get; protected set; }
        public CodeControlDescriptor RigheDettagli_CoordinataZ { get; protected set; }
        public CodeControlDescriptor RigheDettagli_CoordinataW { get; protected set; }
        public CodeControlDescriptor RigheDettagli_IdAnagrafica { get; protected set; }

        #endregion

        #region Base

        /// <summary>
        /// Wires lookups and grid behaviour once. No field is unlocked here: OnDataLoaded locks
        /// everything again after each load.
        /// </summary>
        public override void OnInit()
        {
            // The command must exist before OnAction or OnDataChanged run, because both call
            // GetEntity or pass mServerCommand.AlbeTor to lookups.
            mServerCommand = CreateCommand<ModalCommand>();

            // With add and delete off, rows enter the list only through CreaNuovaRigaCollo and the
            // split in the AssociaRiga action, so the list keeps the invariants those two set.
            RigheDettagli.AllowAddNew = false;
            RigheDettagli.AllowDelete = false;
            // Limits in-grid editing to QtaDettaglio of free product rows; OnDataSlaveChanged then
            // keeps QtaDettaglioBase and Volume consistent with that edit.
            RigheDettagli.BeforeDataEdit = RigheDettagli_BeforeDataEdit;
            RigheDettagli_Lotto.ViewName = "AnagraficaLotti";
            RigheDettagli_Matricola.ViewName = "AnagraficaMatricole";
            RigheDettagli_Variante1.ViewName = "AnagraficaVarianti";
            RigheDettagli_Variante2.ViewName = "AnagraficaVarianti";
            RigheDettagli_Variante3.ViewName = "AnagraficaVarianti";
            RigheDettagli_Variante4.ViewName = "AnagraficaVarianti";
            RigheDettagli_Variante5.ViewName = "AnagraficaVarianti";
            RigheDettagli_CoordinataX.ViewName = "Coordinate";
            RigheDettagli_CoordinataY.ViewName = "Coordinate";
            RigheDettagli_CoordinataZ.ViewName = "Coordinate";
            RigheDettagli_CoordinataW.ViewName = "Coordinate";

            // Each coordinate input gets its own filter so that its browse shows only coordinates
            // of its axis plus those valid for every axis.
            CoordinataX.ViewName = "Coordinate";
            CoordinataY.ViewName = "Coordinate";
            CoordinataZ.ViewName = "Coordinate";
            CoordinataW.ViewName = "Coordinate";
            CoordinataX.BrowserFilter = CoordinataX_BrowserFilter;
            CoordinataY.BrowserFilter = CoordinataY_BrowserFilter;
            CoordinataZ.BrowserFilter = CoordinataZ_BrowserFilter;
            CoordinataW.BrowserFilter = CoordinataW_BrowserFilter;

            Variante1.ViewName = "AnagraficaVarianti";
            Variante2.ViewName = "AnagraficaVarianti";
            Variante3.ViewName = "AnagraficaVarianti";
            Variante4.ViewName = "AnagraficaVarianti";
            Variante5.ViewName = "AnagraficaVarianti";
            // All five variant inputs share one start handler. Each has its own filter because
            // each reads a different category code from Entity.CategorieVarianti.
            Variante1.BrowserStart = Variante_BrowserStart;
            Variante2.BrowserStart = Variante_BrowserStart;
            Variante3.BrowserStart = Variante_BrowserStart;
            Variante4.BrowserStart = Variante_BrowserStart;
            Variante5.BrowserStart = Variante_BrowserStart;
            Variante1.BrowserFilter = Variante1_BrowserFilter;
            Variante2.BrowserFilter = Variante2_BrowserFilter;
            Variante3.BrowserFilter = Variante3_BrowserFilter;
            Variante4.BrowserFilter = Variante4_BrowserFilter;
            Variante5.BrowserFilter = Variante5_BrowserFilter;
        }

        /// <summary>
        /// After the base load it locks every input, because nothing may be entered until an
        /// article is matched. It tells the client whether the article field reads barcodes and
        /// hides the grid columns the document does not use.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            DisabilitaControlli();
            ClientCommand.CustomCommand("SetLabelBarCode", Entity.UtilizzaBarCodePerColli);
            ImpostaVisibilitaControlliColonne();

            // The anagraphic lookup column follows the document type: Cliente uses the customer
            // view, and every other TipoAnagrafica uses the AnagraficaTerzisti view.
            if (Entity.TipoAnagrafica == TipoAnagrafica.Cliente)
                RigheDettagli_IdAnagrafica.ViewName = "AnagraficaClienti";
            else
                RigheDettagli_IdAnagrafica.ViewName = "AnagraficaTerzisti";
        }

        /// <summary>
        /// Gates the two actions that need a current parcel. Other actions keep the base behaviour.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "AssociaRiga":
                    // AssociaRiga stays disabled until CreaNuovoCollo or AggiungiACollo has set a
                    // parcel number.
                    return !string.IsNullOrWhiteSpace(Entity.NumeroCollo);
                case "IncludiNelCollo":
                    // Only a top-level parcel row other than the current parcel can be nested.
                    // CreaNuovaRigaCollo gives new parcel rows ColloPadre "PACKING", and
                    // IncludiNelCollo replaces it with the host's number. For example, with parcel
                    // rows C1 and C2 and current parcel C1, selecting C2 enables the action; after
                    // inclusion C2.ColloPadre is "C1" and the action turns off for that row.
                    var riga = RigheDettagli.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;
                    return riga != null && riga.ArticoloCollo && !string.IsNullOrWhiteSpace(Entity.NumeroCollo) &&
                           riga.ColloFiglio != Entity.NumeroCollo && riga.ColloPadre == "PACKING";

                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Only "Ok" is intercepted, and the base check is not called for it. When any non-parcel
        /// row still has a blank ColloPadre, the user is asked to confirm; answering No returns an
        /// error item, and any other answer returns the empty list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            var ret = new MessageList();
            if (action == "Ok")
            {
                if (Entity.DettagliMovimentazioneDaAssegnare
                        .Where(a => !a.ArticoloCollo && string.IsNullOrWhiteSpace(a.ColloPadre))
                        .Count() > 0)
                {
                    if (ClientCommand.ShowUserMessage(
                            new TextItem(
                                "Sono presenti degli articoli non associati a nessun collo. \nSi desidera continuare?"),
                            UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        ret.Add(new MessageItem("Salvataggio annullato dall'utente.", -1, MessageType.Error));
                    }
                }
            }
            else
            {
                return base.OnBeforeAction(action);
            }

            return ret;
        }

        /// <summary>
        /// Dispatches the toolbar actions. Every branch that changes parcel membership finishes by
        /// recomputing RiempimentoVolumeCollo, either directly or through AssociaRiga.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                // Prefills the creation modal with the packing list number, the current parcel
                // count, the validity flag and the registration date. A null result from the modal
                // (cancel) leaves everything unchanged.
                case "CreaNuovoCollo":
                {
                    var obj = mServerCommand.GetEntity<CreazioneColloPackingListEntity>("CreazioneColloPackingList");
                    obj.NumeroPackingList = Entity.NumeroPackingList;
                    obj.NumeroColliPackingList = Entity.NumeroColliPackingList;
                    obj.AbilitaGestioneDateValidita = Entity.AbilitaGestioneDateValidita;
                    obj.DataRegistrazione = Entity.DataRegistrazione;

                    var collo = ClientCommand.ShowModal<CreazioneColloPackingListEntity>("CreazioneColloPackingList",
                        obj);

                    if (collo != null)
                    {
                        // The confirmed parcel becomes the current one. All later capacity checks
                        // read VolumeCollo, DatiConfezione and NumeroCollo from these assignments.
                        Entity.TipologiaCollo = collo.Articolo;
                        Entity.NumeroCollo = collo.NumeroCollo;
                        Entity.VolumeCollo = collo.Volume;
                        Entity.DescrizioneArticoloCollo = collo.Descrizione;
                        Entity.CodUnMisArticoloCollo = collo.CodUnMis;
                        Entity.AddebitaArticolo = collo.AddebitaArticolo;
                        Entity.TipologiaArticoloCollo = collo.TipologiaConfezione;
                        // The count is raised only after the modal returned, so the modal saw the
                        // count before this parcel existed.
                        Entity.NumeroColliPackingList++;
                        // A newly created parcel holds nothing yet, so its fill starts at 0
                        // instead of inheriting the previous parcel's value.
                        Entity.RiempimentoVolumeCollo = 0;
                        Entity.DatiConfezione = collo.DatiConfezione;
                        Entity.PesoNetto = collo.PesoNetto;
                        Entity.PesoLordo = collo.PesoLordo;
                        // Must run after the assignments above, because CreaNuovaRigaCollo builds
                        // the parcel row from the Entity fields they set.
                        CreaNuovaRigaCollo();
                    }

                    break;
                }
                case "AggiungiACollo":
                {
                    // Candidates are all parcel rows except the current parcel. When only the
                    // current parcel exists, the user gets a message instead of the modal.
                    var colli = Entity.DettagliMovimentazioneDaAssegnare
                        .Where(a => a.ArticoloCollo && a.ColloFiglio != Entity.NumeroCollo).ToList();

                    if (colli.Count > 0)
                    {
                        var selezione =
                            mServerCommand.GetEntity<SelezioneColloPackingListEntity>("SelezioneColloPackingList");
                        selezione.ColliPackingList =
                            new ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione>(colli);

                        var colloSelezionato =
                            ClientCommand.ShowModal<RigaDettaglioMovimentazionePackingListAssegnazione>(
                                "SelezioneColloPackingList", selezione);

                        if (colloSelezionato != null)
                        {
                            // Switching parcels copies the number, type and capacity from the
                            // chosen parcel row. LeggiDatiConfezione must follow the
                            // TipologiaCollo assignment because it looks up packaging data by that
                            // value, and the fill is then recomputed for the new parcel.
                            Entity.NumeroCollo = colloSelezionato.ColloFiglio;
                            Entity.TipologiaCollo = colloSelezionato.Articolo;
                            Entity.VolumeCollo = colloSelezionato.Volume;
                            LeggiDatiConfezione();
                            CalcoloVolumeRiempiemento();
                        }
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non sono presenti altri colli."));
                    }

                    break;
                }
                // Nests another top-level parcel row inside the current parcel. The capacity check
                // uses the row's own Volume and QtaDettaglio with a quantity of 1. A parcel row
                // has QtaDettaglio 1 from CreaNuovaRigaCollo, so its whole capacity volume counts
                // as occupied.
                case "IncludiNelCollo":
                {
                    var riga = RigheDettagli.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;

                    if (riga != null && riga.ArticoloCollo)
                    {
                        if (riga.ColloFiglio != Entity.NumeroCollo)
                        {
                            var message = string.Empty;
                            var isRiempimentoColloValido = ControlloRiempimentoCollo(riga.Volume, riga.QtaDettaglio, 1,
                                riga.TipologiaConfezione, out message);

                            if (isRiempimentoColloValido)
                            {
                                // Setting ColloPadre to the host number is the whole inclusion. It
                                // also removes the "PACKING" marker, which disables a second
                                // inclusion of this row.
                                riga.ColloPadre = Entity.NumeroCollo;
                                CalcoloVolumeRiempiemento();
                            }
                            else
                            {
                                ClientCommand.ShowUserMessage(new TextItem(message));
                            }
                        }
                        else
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Non è possibile includere allo stesso collo."));
                        }
                    }

                    break;
                }
                // Assigns the entered quantity of mRigaDaAssociare to the current parcel after
                // three checks: a row was matched, the quantity is positive and the parcel has
                // room. A quantity equal to the row's takes the whole row, a smaller one splits
                // it, and a larger one is rejected without changes.
                case "AssociaRiga":
                {
                    if (mRigaDaAssociare != null)
                    {
                        if (Entity.Quantita > 0)
                        {
                            var message = string.Empty;
                            var isRiempimentoColloValido = ControlloRiempimentoCollo(mRigaDaAssociare.Volume,
                                mRigaDaAssociare.QtaDettaglio, Entity.Quantita, mRigaDaAssociare.TipologiaConfezione,
                                out message);

                            if (isRiempimentoColloValido)
                            {
                                if (mRigaDaAssociare.QtaDettaglio == Entity.Quantita)
                                {
                                    AssociaRiga(Entity.Quantita);
                                    AzzeraControlli();
                                }
                                else if (mRigaDaAssociare.QtaDettaglio > Entity.Quantita)
                                {
                                    // Partial assignment: a clone keeps the unassigned remainder
                                    // as a separate free row, and the original row is reduced to
                                    // the entered quantity.
                                    var splittedRow =
                                        mRigaDaAssociare.Clone() as RigaDettaglioMovimentazionePackingListAssegnazione;
                                    // The remainder's identity depends on the candidate row's
                                    // flags. A plain article is marked as a new row (IdRiga -1)
                                    // pointing back through IdRigaSplit. A row with lots, serials,
                                    // locations or variants is marked as a new movement detail
                                    // (NrDettaglioMovimentazione -1) pointing back through
                                    // NrDettaglioMovimentazioneSplit.
                                    if (!mRigaDaAssociareFittizio.GestitoMatricole &&
                                        !mRigaDaAssociareFittizio.GestitoLotti && !mRigaDaAssociareFittizio.GestisceUbicazioni &&
                                        !mRigaDaAssociareFittizio.GestitoVarianti)
                                    {
                                        splittedRow.IdRiga = -1;
                                        // Splitting an already split piece carries the earlier
                                        // back-reference forward, so every piece points at the
                                        // first real row. For example, splitting row 17 gives
                                        // IdRigaSplit 17, and splitting that piece again still
                                        // gives 17 rather than -1.
                                        splittedRow.IdRigaSplit = mRigaDaAssociare.IdRiga < 0
                                            ? mRigaDaAssociare.IdRigaSplit
                                            : mRigaDaAssociare.IdRiga;
                                    }
                                    else
                                    {
                                        splittedRow.NrDettaglioMovimentazione = -1;
                                        splittedRow.NrDettaglioMovimentazioneSplit =
                                            mRigaDaAssociare.NrDettaglioMovimentazione < 0
                                                ? mRigaDaAssociare.NrDettaglioMovimentazioneSplit
                                                : mRigaDaAssociare.NrDettaglioMovimentazione;

                                        // A remainder of a placeholder detail is flagged for
                                        // import and added as new. A remainder of a real detail
                                        // records the detail number it replaces, with the same
                                        // negative-number rule used above.
                                        if (mRigaDaAssociare.IsDettaglioFittizio)
                                        {
                                            splittedRow.DettaglioFittizioDaImportazione = true;
                                            splittedRow.State = EntityState.Added;
                                        }
                                        else
                                        {
                                            splittedRow.DettaglioSostituzione =
                                                mRigaDaAssociare.NrDettaglioMovimentazione < 0
                                                    ? mRigaDaAssociare.NrDettaglioMovimentazioneSplit
                                                    : mRigaDaAssociare.NrDettaglioMovimentazione;
                                        }
                                    }

                                    // This must be computed before AssociaRiga below, which
                                    // overwrites mRigaDaAssociare.QtaDettaglio with the entered
                                    // quantity. For example, a row of 10 with 4 entered leaves a
                                    // remainder of 6.
                                    splittedRow.QtaDettaglio =
                                        mRigaDaAssociare.QtaDettaglio - Entity.Quantita;

                                    // The base quantity follows the remainder through the row's
                                    // conversion factor, rounded by ProdottiBase. For example, 6
                                    // with a factor of 12 gives 72.
                                    splittedRow.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(
                                        splittedRow.QtaDettaglio * splittedRow.FattoreConversione);

                                    // The remainder's volume is prorated from the original row.
                                    // For example, Volume 5 over 10 units is 0.5 per unit, so 6
                                    // units give 3, while AssociaRiga leaves 2 on the assigned
                                    // part.
                                    splittedRow.Volume = mRigaDaAssociare.Volume /
                                                         mRigaDaAssociare.QtaDettaglio *
                                                         splittedRow.QtaDettaglio;
                                    // The remainder must have a blank ColloPadre so that
                                    // CercaRigaDaAssociare and the Articolo handler can pick it up
                                    // for a later parcel.
                                    splittedRow.ColloPadre = string.Empty;

                                    AssociaRiga(Entity.Quantita);

                                    // The remainder is inserted directly after its source, and
                                    // DettagliMovimentazioneDaAssegnare is reassigned with a new
                                    // list containing it.
                                    var newDetails = Entity.DettagliMovimentazioneDaAssegnare.ToList();
                                    var idx = newDetails.IndexOf(mRigaDaAssociare);
                                    newDetails.Insert(idx + 1, splittedRow);
                                    Entity.DettagliMovimentazioneDaAssegnare = new ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione>(newDetails);

                                    AzzeraControlli();
                                }
                                else
                                {
                                    ClientCommand.ShowUserMessage(
                                        new TextItem(
                                            "La quantità indicata è maggiore della quantità dell'articolo da associare."));
                                }
                            }
                            else
                            {
                                ClientCommand.ShowUserMessage(new TextItem(message));
                            }
                        }
                        else
                        {
                            ClientCommand.ShowUserMessage(new TextItem("La quantità indicaa non è valida."));
                        }
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non è stato trovato nessun articolo da associare."));
                    }

                    break;
                }
                // "Ok" turns the current row assignments into Entity.Result; "Cancel" leaves
                // Result null.
                case "Ok":
                    Entity.Result = Entity.CreaResultAssegnazione();
                    break;
                case "Cancel":
                    Entity.Result = null;
                    break;
            }
        }

        /// <summary>
        /// Reacts to the only grid edit BeforeDataEdit allows, a QtaDettaglio change on a free
        /// product row.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "DettagliMovimentazioneDaAssegnare")
            {
                var riga = e.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;
                if (e.Property == "QtaDettaglio")
                {
                    // The base quantity is recomputed from the new QtaDettaglio and the conversion
                    // factor, as in the split.
                    riga.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(
                        riga.QtaDettaglio * riga.FattoreConversione);

                    // Volume is rescaled by the ratio of new to old quantity. For example, Volume
                    // 6 at an old quantity of 3 becomes 4 when the quantity is edited to 2.
                    riga.Volume = riga.Volume / (decimal) e.OldValue * riga.QtaDettaglio;
                }
            }
        }

        /// <summary>
        /// Each entry field's change drives the association flow. Article first, then optional lot,
        /// serial, variant and coordinate fields, each of which retries the exact row match.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                #region AssociaRiga

                // An article can be entered only while a current parcel exists; otherwise the
                // field, Anno and its lock are reset after a message.
                case "Articolo":
                {
                    if (!string.IsNullOrWhiteSpace(Entity.NumeroCollo))
                    {
                        var trovatoLottiArticoliTramiteBarCode = false;
                        var trovatoArticolo = false;
                        if (Entity.UtilizzaBarCodePerColli)
                        {
                            // In barcode mode the typed value is processed only when it ends with
                            // a newline. Before that, both found flags stay false and the handler
                            // falls into the silent branch below.
                            if (!string.IsNullOrWhiteSpace(Entity.Articolo) && Entity.Articolo.Length > 1 &&
                                !string.IsNullOrWhiteSpace(Entity.Articolo))
                            {
                                var lastChar = Entity.Articolo.Last();
                                if (lastChar.ToString() == "\n")
                                {
                                    // Only the text before the first newline is decoded, with
                                    // carriage returns removed. For example, "ABC123\r\n" is sent
                                    // as "ABC123".
                                    var valoreInseritoSplitted = Entity.Articolo.Split('\n');
                                    if (!string.IsNullOrWhiteSpace(valoreInseritoSplitted[0]))
                                    {
                                        var result =
                                            Pellarex.Common.AlbeTorCommon.GetBarCodeArticoloResult(mServerCommand.AlbeTor,
                                                valoreInseritoSplitted[0].Replace("\r", ""));
                                        // The automatic-unload flags are cleared before reading
                                        // the decode result, so a failed or unlisted barcode never
                                        // keeps the previous article's values.
                                        mLottiScaricoAutomatico = false;
                                        mMatricoleScaricoAutomatico = false;

                                        if (result.IsValid)
                                        {
                                            Entity.Articolo = result.Articolo;
                                            trovatoLottiArticoliTramiteBarCode = true;

                                            if (Entity.DettagliMovimentazioneDaAssegnare.Where(a =>
                                                    a.Articolo == Entity.Articolo && !a.ArticoloCollo).Count() > 0)
                                            {
                                                trovatoArticolo = true;
                                                // The year becomes editable only when the decoded
                                                // article is numbered per year.
                                                Anno.IsReadOnly = !result.NumerazionePerAnno;
                                                mLottiScaricoAutomatico = result.LottiScaricoAutomatico;
                                                mMatricoleScaricoAutomatico = result.MatricoleScaricoAutomatico;
                                            }
                                        }
                                        else
                                        {
                                            ClientCommand.ShowUserMessage(
                                                new TextItem("L'articolo non è stato decodificato tramite il BarCode inserito."));
                                            Entity.Articolo = string.Empty;
                                            Entity.Anno = 0;
                                            Anno.IsReadOnly = true;
                                        }
                                    }
                                    else
                                    {
                                        ClientCommand.ShowUserMessage(
                                            new TextItem("BarCode non valido."));
                                        Entity.Articolo = string.Empty;
                                        Entity.Anno = 0;
                                        Anno.IsReadOnly = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (Entity.DettagliMovimentazioneDaAssegnare.Where(a =>
                                    a.Articolo == Entity.Articolo && !a.ArticoloCollo).Count() > 0)
                            {
                                trovatoArticolo = true;
                            }
                        }

                        if (trovatoArticolo)
                        {
                            Quantita.IsReadOnly = false;
                            // Placeholder detail rows of the article are tried first. Only free
                            // rows count, and the lowest IdRiga wins.
                            mRigaDaAssociareFittizio = Entity.DettagliMovimentazioneDaAssegnare
                            .Where(a => a.Articolo == Entity.Articolo && !a.ArticoloCollo && a.IsDettaglioFittizio && string.IsNullOrWhiteSpace(a.ColloPadre))
                            .OrderBy(a => a.IdRiga).FirstOrDefault();

                            if (mRigaDaAssociareFittizio != null)
                            {
                                // GestisciAbilitazioneControlli runs before the condition because,
                                // outside barcode mode, AbilitaControlli sets the automatic-unload
                                // flags the condition reads.
                                GestisciAbilitazioneControlli();
                                // When the row still needs a manual lot or serial, or any location
                                // or variant, nothing more happens here; the handlers of those
                                // fields call AssegnaQuantitaAssociazione once they are filled.
                                // Otherwise the quantity is proposed now. && binds tighter than
                                // ||, so each unload flag pairs only with its own managed flag.
                                if (mRigaDaAssociareFittizio.GestitoMatricole && !mMatricoleScaricoAutomatico ||
                                    mRigaDaAssociareFittizio.GestitoLotti && !mLottiScaricoAutomatico ||
                                    mRigaDaAssociareFittizio.GestisceUbicazioni || mRigaDaAssociareFittizio.GestitoVarianti)
                                {
                                }
                                else
                                    AssegnaQuantitaAssociazione("");
                            }
                            else
                            {
                                // With no free placeholder row, any free row of the article
                                // becomes the candidate, and the same enable-then-propose steps
                                // follow.
                                mRigaDaAssociareFittizio = Entity.DettagliMovimentazioneDaAssegnare
                                        .Where(a => a.Articolo == Entity.Articolo && !a.ArticoloCollo && string.IsNullOrWhiteSpace(a.ColloPadre))
                                        .OrderBy(a => a.IdRiga).FirstOrDefault();
                            
                                if (mRigaDaAssociareFittizio != null)
                                {
                                    GestisciAbilitazioneControlli();
                                    if (mRigaDaAssociareFittizio.GestitoMatricole && !mMatricoleScaricoAutomatico ||
                                        mRigaDaAssociareFittizio.GestitoLotti && !mLottiScaricoAutomatico ||
                                        mRigaDaAssociareFittizio.GestisceUbicazioni || mRigaDaAssociareFittizio.GestitoVarianti)
                                    {
                                    }
                                    else
                                        AssegnaQuantitaAssociazione("");
                                }
                                else
                                {
                                    // When every row of the article is already in a parcel, only
                                    // Anno is reset; Quantita has already been unlocked above.
                                    Entity.Anno = 0;
                                }
                            }
                        }
                        else if (!trovatoLottiArticoliTramiteBarCode && Entity.UtilizzaBarCodePerColli)
                        {

                        }
                        else
                        {
                            // Reached when a typed article is not among the free product rows, or
                            // when a decoded barcode names an article that is not in the list. The
                            // inputs are cleared, and so are the variant categories.
                            ClientCommand.ShowUserMessage(
                                new TextItem(
                                    "L'articolo inserito non è presente nella lista degli articoli del Packing List."));
                            Entity.Articolo = string.Empty;
                            Entity.Anno = 0;
                            Anno.IsReadOnly = true;
                            Entity.CategorieVarianti = null;
                        }
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(
                            new TextItem(
                                "Non è possibile inserire un articolo senza aver definito un collo."));
                        Entity.Articolo = string.Empty;
                        Entity.Anno = 0;
                        Anno.IsReadOnly = true;
                    }

                    break;
                }
                // The lot is validated against the article and year before matching. A lot that is
                // valid but matches no row is cleared along with its id, so mIdLotto never
                // outlives its text.
                case "Lotto":
                {
                    var anagraficaLotto = Common.AlbeTorCommon.GetAnagraficaLotto(mServerCommand.AlbeTor, Entity.Articolo,
                        Entity.Lotto, Entity.Anno);
                    if (anagraficaLotto.IsValid)
                    {
                        mIdLotto = anagraficaLotto.IdLotto;
                        if (!AssegnaQuantitaAssociazione("il Lotto"))
                        {
                            Entity.Lotto = string.Empty;
                            mIdLotto = 0;
                        }
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Lotto non valido."));
                        Entity.Lotto = string.Empty;
                        mIdLotto = 0;
                    }

                    break;
                }
                // Same steps as the lot: validate against article and year, store the id, then try
                // the row match, clearing both on failure.
                case "Matricola":
                {
                    var anagraficaMatricola = Common.AlbeTorCommon.GetAnagraficaMatricola(mServerCommand.AlbeTor,
                        Entity.Articolo,
                        Entity.Matricola, Entity.Anno);
                    if (anagraficaMatricola.IsValid)
                    {
                        mIdMatricola = anagraficaMatricola.IdMatricola;
                        if (!AssegnaQuantitaAssociazione("la Matricola"))
                        {
                            Entity.Matricola = string.Empty;
                            mIdMatricola = 0;
                        }
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Matricola non valida."));
                        Entity.Matricola = string.Empty;
                        mIdMatricola = 0;
                    }

                    break;
                }
                // A positive id takes its text from Variante1.LastBrowserResult, so the value is
                // expected to come from a browse selection. A failed match clears both the id and
                // the text; an id of zero or less clears the text only.
                case "IdVariante1":
                {
                    if (Entity.IdVariante1 > 0)
                    {
                        Entity.Variante1 = Variante1.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Variante 1"))
                        {
                            Entity.Variante1 = string.Empty;
                            Entity.IdVariante1 = 0;
                        }
                    }
                    else
                    {
                        Entity.Variante1 = string.Empty;
                    }

                    break;
                }
                // Same as IdVariante1, for the second variant input.
                case "IdVariante2":
                {
                    if (Entity.IdVariante2 > 0)
                    {
                        Entity.Variante2 = Variante2.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Variante 2"))
                        {
                            Entity.Variante2 = string.Empty;
                            Entity.IdVariante2 = 0;
                        }
                    }
                    else
                    {
                        Entity.Variante2 = string.Empty;
                    }

                    break;
                }
                // Same as IdVariante1, for the third variant input.
                case "IdVariante3":
                {
                    if (Entity.IdVariante3 > 0)
                    {
                        Entity.Variante3 = Variante3.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Variante 3"))
                        {
                            Entity.Variante3 = string.Empty;
                            Entity.IdVariante3 = 0;
                        }
                    }
                    else
                    {
                        Entity.Variante3 = string.Empty;
                    }

                    break;
                }
                // Same as IdVariante1, for the fourth variant input.
                case "IdVariante4":
                {
                    if (Entity.IdVariante4 > 0)
                    {
                        Entity.Variante4 = Variante4.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Variante 4"))
                        {
                            Entity.Variante4 = string.Empty;
                            Entity.IdVariante4 = 0;
                        }
                    }
                    else
                    {
                        Entity.Variante4 = string.Empty;
                    }

                    break;
                }
                // Same as IdVariante1, for the fifth variant input.
                case "IdVariante5":
                {
                    if (Entity.IdVariante5 > 0)
                    {
                        Entity.Variante5 = Variante5.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Variante 5"))
                        {
                            Entity.Variante5 = string.Empty;
                            Entity.IdVariante5 = 0;
                        }
                    }
                    else
                    {
                        Entity.Variante5 = string.Empty;
                    }

                    break;
                }
                // Coordinates follow the variant pattern. The text comes from the last browse
                // result, a match is retried with "la Coordinata X" as the message subject, and
                // both values are cleared on failure.
                case "IdCoordinataX":
                {
                    if (Entity.IdCoordinataX > 0)
                    {
                        Entity.CoordinataX = CoordinataX.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Coordinata X"))
                        {
                            Entity.CoordinataX = string.Empty;
                            Entity.IdCoordinataX = 0;
                        }
                    }
                    else
                    {
                        Entity.CoordinataX = string.Empty;
                    }

                    break;
                }
                // Same as IdCoordinataX, for the Y coordinate.
                case "IdCoordinataY":
                {
                    if (Entity.IdCoordinataY > 0)
                    {
                        Entity.CoordinataY = CoordinataY.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Coordinata Y"))
                        {
                            Entity.CoordinataY = string.Empty;
                            Entity.IdCoordinataY = 0;
                        }
                    }
                    else
                    {
                        Entity.CoordinataY = string.Empty;
                    }

                    break;
                }
                // Same as IdCoordinataX, for the Z coordinate.
                case "IdCoordinataZ":
                {
                    if (Entity.IdCoordinataZ > 0)
                    {
                        Entity.CoordinataZ = CoordinataZ.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Coordinata Z"))
                        {
                            Entity.CoordinataZ = string.Empty;
                            Entity.IdCoordinataZ = 0;
                        }
                    }
                    else
                    {
                        Entity.CoordinataZ = string.Empty;
                    }

                    break;
                }
                // Same as IdCoordinataX, for the W coordinate.
                case "IdCoordinataW":
                {
                    if (Entity.IdCoordinataW > 0)
                    {
                        Entity.CoordinataW = CoordinataW.LastBrowserResult.Description;
                        if (!AssegnaQuantitaAssociazione("la Coordinata W"))
                        {
                            Entity.CoordinataW = string.Empty;
                            Entity.IdCoordinataW = 0;
                        }
                    }
                    else
                    {
                        Entity.CoordinataW = string.Empty;
                    }

                    break;
                }
                case "Quantita":
                {
                    // A serial-managed row can be assigned only one unit at a time. For example,
                    // entering 3 shows the message and resets Quantita to 1.
                    if (mRigaDaAssociare != null && mRigaDaAssociare.GestitoMatricole && Entity.Quantita > 1)
                    {
                        ClientCommand.ShowUserMessage(
                            new TextItem(
                                "L'articolo è gestito a matricola. Non è possibile impostare una quantità maggiore di 1."));
                        Entity.Quantita = 1;
                    }

                    break;
                }

                #endregion

                case "UtilizzaBarCodePerColli":
                    // Switching between typed and barcode entry updates the client label and
                    // discards any partly entered association, which also relocks the inputs.
                    ClientCommand.CustomCommand("SetLabelBarCode", Entity.UtilizzaBarCodePerColli);
                    AzzeraControlli();
                    break;
            }
        }

        #endregion
        

        /// <summary>
        /// Reads the variant categories, unlocks the inputs for the candidate row, then defaults
        /// Anno to the registration year. The default applies only when AbilitaControlli or the
        /// barcode result has left Anno editable.
        /// </summary>
        private void GestisciAbilitazioneControlli()
        {
            LeggiCategorieVarianti();
            AbilitaControlli();

            if (!Anno.IsReadOnly)
                Entity.Anno = Entity.DataRegistrazione.Year;
        }

        /// <summary>
        /// The variant browse filters read the stored categories; an invalid lookup leaves
        /// Entity.CategorieVarianti as it was.
        /// </summary>
        private void LeggiCategorieVarianti()
        {
            var categorieVarianti = Common.AlbeTorCommon.GetCodiciCategorieVariantiArticolo(mServerCommand.AlbeTor, Entity.Articolo);
            if (categorieVarianti.IsValid)
            {
                Entity.CategorieVarianti = categorieVarianti;
            }
        }

        /// <summary>
        /// Requires mRigaDaAssociareFittizio to be set. Lot and serial inputs follow the candidate
        /// row's flags. Outside barcode mode, the automatic-unload flag and the year lock come from
        /// the numbering class, and a lot class takes precedence over a serial class. In barcode
        /// mode the decode result has already set them.
        /// </summary>
        private void AbilitaControlli()
        {
            Lotto.IsReadOnly = !mRigaDaAssociareFittizio.GestitoLotti;
            Matricola.IsReadOnly = !mRigaDaAssociareFittizio.GestitoMatricole;
            mGestitoALotti = mRigaDaAssociareFittizio.GestitoLotti;
            mGestitoAMatricole = mRigaDaAssociareFittizio.GestitoMatricole;

            if (!Entity.UtilizzaBarCodePerColli)
            {
                mLottiScaricoAutomatico = false;
                mMatricoleScaricoAutomatico = false;
                if (mRigaDaAssociareFittizio.GestitoLotti)
                {
                    if (!string.IsNullOrWhiteSpace(mRigaDaAssociareFittizio.ClasseNumerazioneLotti))
                    {
                        var lotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(mServerCommand.AlbeTor,
                            mRigaDaAssociareFittizio.ClasseNumerazioneLotti);
                        mLottiScaricoAutomatico = lotti.ScaricoAutomatico;
                        Anno.IsReadOnly = !lotti.NumerazionePerAnno;
                    }
                }
                else if (mRigaDaAssociareFittizio.GestitoMatricole &&
                         !string.IsNullOrWhiteSpace(mRigaDaAssociareFittizio.ClasseNumerazioneMatricole))
                {
                    var matricole =
                        AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(mServerCommand.AlbeTor,
                            mRigaDaAssociareFittizio.ClasseNumerazioneMatricole);
                    mMatricoleScaricoAutomatico = matricole.ScaricoAutomatico;
                    Anno.IsReadOnly = !matricole.NumerazionePerAnno;
                }
            }

            // Variant and coordinate inputs are unlocked only up to the row's counts. When the row
            // does not manage them, they stay as DisabilitaControlli left them.
            if (mRigaDaAssociareFittizio.GestitoVarianti)
            {
                ImpostaAbilitazioneControlliVarianti(mRigaDaAssociareFittizio.NumeroVarianti);
            }

            if (mRigaDaAssociareFittizio.GestisceUbicazioni)
            {
                ImpostaAbilitazioneControlliUbicazioni(mRigaDaAssociareFittizio.NumeroCoordinate);
            }
        }

        /// <summary>
        /// Chooses the row and proposes the quantity. An exact match brings its full quantity and
        /// its year. Without one, the candidate row is used with quantity 1 if it is
        /// serial-managed, or its whole quantity otherwise, and the year is left as entered. With
        /// neither, the description fills {0} in the message, for example "…associare il Lotto…",
        /// and false tells the caller to clear its field.
        /// </summary>
        private bool AssegnaQuantitaAssociazione(string descrizione)
        {
            mRigaDaAssociare = CercaRigaDaAssociare();
            if (mRigaDaAssociare != null)
            {
                Entity.Quantita = mRigaDaAssociare.QtaDettaglio;
                Entity.Anno = mRigaDaAssociare.Anno;
            }
            else
            {
                mRigaDaAssociare = mRigaDaAssociareFittizio;

                if (mRigaDaAssociare != null)
                {
                    Entity.Quantita = mRigaDaAssociare.GestitoMatricole ? 1 : mRigaDaAssociare.QtaDettaglio;
                }
                else
                {
                    ClientCommand.ShowUserMessage(
                        new TextItem("Non è possibile associare {0} a nessun articolo.", -1, new[] { descrizione }));
                    return false;
                }
            }

            return true;
        }

        #region Metodi eventi controlli

        /// <summary>
        /// Edits are refused in order of precedence. Any property other than QtaDettaglio is
        /// refused first, then parcel rows, then rows already in a parcel as child or parent. Only
        /// QtaDettaglio of a free product row can be changed.
        /// </summary>
        private void RigheDettagli_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var currentItem = arg.CurrentItem as RigaDettaglioMovimentazionePackingListAssegnazione;
            if (currentItem != null)
            {
                if (arg.Property != "QtaDettaglio")
                    arg.CancelMessage = new TextItem("Campo non editabile.");
                else if (currentItem.ArticoloCollo)
                    arg.CancelMessage = new TextItem("Campo non editabile. La riga è relativa ad un articolo di tipo collo.");
                else if (!string.IsNullOrWhiteSpace(currentItem.ColloFiglio) || !string.IsNullOrWhiteSpace(currentItem.ColloPadre))
                    arg.CancelMessage = new TextItem("Campo non editabile. La riga è già stata assegnata ad un collo.");
            }
        }

        /// <summary>
        /// Every variant browse starts with Key set to 2.
        /// </summary>
        private void Variante_BrowserStart(BrowserStartArg arg)
        {
            arg.Key = (short) 2;
        }

        /// <summary>
        /// ForceWherePattern joins the two named parameters with OR, so the browse lists
        /// coordinates whose TipoCoordinata is CoordinataX or Tutte. The Y, Z and W filters differ
        /// only in the axis value.
        /// </summary>
        protected virtual void CoordinataX_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.CoordinataX));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.Tutte));
        }

        protected virtual void CoordinataY_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.CoordinataY));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.Tutte));
        }

        protected virtual void CoordinataZ_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.CoordinataZ));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.Tutte));
        }

        protected virtual void CoordinataW_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
            arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.CoordinataW));
            arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int,
                Operator.Equal, TipoCoordinata.Tutte));
        }

        /// <summary>
        /// With validity dates enabled, a variant must have an end date on or after the
        /// registration date, or no end date, and must belong to the first category code. Without
        /// validity dates, only the category parameter is added.
        /// </summary>
        private void Variante1_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date,
                    Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe",
                    DataType.Date, Operator.Equal, null));
            }

            if (Entity.CategorieVarianti != null)
            {
                arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String,
                    Operator.Equal, Entity.CategorieVarianti.CodiciCategorieVarianti.CodiceCategoriaVariante1));
            }
        }

        /// <summary>
        /// Same as Variante1_BrowserFilter, using the second category code.
        /// </summary>
        private void Variante2_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date,
                    Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe",
                    DataType.Date, Operator.Equal, null));
            }

            if (Entity.CategorieVarianti != null)
            {
                arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String,
                    Operator.Equal, Entity.CategorieVarianti.CodiciCategorieVarianti.CodiceCategoriaVariante2));
            }
        }

        /// <summary>
        /// Same as Variante1_BrowserFilter, using the third category code.
        /// </summary>
        private void Variante3_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date,
                    Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe",
                    DataType.Date, Operator.Equal, null));
            }

            if (Entity.CategorieVarianti != null)
            {
                arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String,
                    Operator.Equal, Entity.CategorieVarianti.CodiciCategorieVarianti.CodiceCategoriaVariante3));
            }
        }

        /// <summary>
        /// Same as Variante1_BrowserFilter, using the fourth category code.
        /// </summary>
        private void Variante4_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date,
                    Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe",
                    DataType.Date, Operator.Equal, null));
            }

            if (Entity.CategorieVarianti != null)
            {
                arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String,
                    Operator.Equal, Entity.CategorieVarianti.CodiciCategorieVarianti.CodiceCategoriaVariante4));
            }
        }

        /// <summary>
        /// Same as Variante1_BrowserFilter, using the fifth category code.
        /// </summary>
        private void Variante5_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date,
                    Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGVariantiRighe",
                    DataType.Date, Operator.Equal, null));
            }

            if (Entity.CategorieVarianti != null)
            {
                arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null,
                    DataType.String, Operator.Equal, Entity.CategorieVarianti.CodiciCategorieVarianti.CodiceCategoriaVariante5));
            }
        }

        #endregion

        /// <summary>
        /// Returns false and a user message when adding qtaDaAssociare units of a row would
        /// overfill the current parcel. The check is by volume unless
        /// ControlloRiempimentoColloSuNumeroConfezioni selects a per-package-type count.
        /// </summary>
        protected virtual bool ControlloRiempimentoCollo(decimal volume, decimal qtaDettaglio, decimal qtaDaAssociare,
            string tipologiaConfezione, out string message)
        {
            var result = true;
            message = string.Empty;

            if (!Entity.ControlloRiempimentoColloSuNumeroConfezioni)
            {
                // The two sums split the parcel's rows by ArticoloCollo, so together they cover
                // every product row and nested parcel already in it.
                var colliFigli = Entity.DettagliMovimentazioneDaAssegnare.Where(a =>
                    a.ColloPadre == Entity.NumeroCollo && !a.ArticoloCollo).Sum(a => a.Volume);

                var startingColloFigli = Entity.DettagliMovimentazioneDaAssegnare.Where(a =>
                    a.ColloPadre == Entity.NumeroCollo && a.ArticoloCollo).Sum(a => a.Volume);

                // The incoming volume is prorated per unit, and equality still fits. For example,
                // with VolumeCollo 10, 7 in use and a row of Volume 6 over 4 units, 2 units add 3
                // and pass, while 3 units add 4.5 and fail.
                if (colliFigli + startingColloFigli + (volume / qtaDettaglio * qtaDaAssociare) > Entity.VolumeCollo)
                {
                    message = "Non è possibile includere al collo in quanto supera il volume massimo consentito.";
                    result = false;
                }
            }
            else
            {
                // A parcel with no packaging data rejects everything in count mode, and a package
                // type missing from the list is rejected before any count is summed.
                if (Entity.DatiConfezione.Count > 0)
                {
                    var confezioni = Entity.DatiConfezione.Where(a => a.CodTipologiaConfezione == tipologiaConfezione)
                        .ToList();
                    if (confezioni.Count == 0)
                    {
                        message =
                            "Non è possibile includere al collo in quanto la tipologia non è presente nell'elenco delle confezioni.";
                        result = false;
                    }


                    if (result)
                    {
                        // The incoming row's type is checked by summing QtaDettaglio of the rows of
                        // that type already in the parcel, plus qtaDaAssociare, against
                        // NrMassumoConfezioni. Once one type fails, the remaining ones are
                        // skipped, so the message names the first type over its limit.
                        foreach (var confezione in confezioni)
                        {
                            if (result)
                            {
                                var collo = Entity.DettagliMovimentazioneDaAssegnare.Where(a =>
                                        a.ColloPadre == Entity.NumeroCollo &&
                                        a.TipologiaConfezione == confezione.CodTipologiaConfezione)
                                    .ToList();

                                if (collo.Count > 0)
                                {
                                    // The quantities already in the parcel count toward the limit.
                                    // For example, with NrMassumoConfezioni 5 and 3 already
                                    // inside, 2 more pass and 3 more fail.
                                    var qtaTotaleNelCollo = collo.Sum(a => a.QtaDettaglio);

                                    if ((qtaTotaleNelCollo + qtaDaAssociare) > confezione.NrMassumoConfezioni)
                                    {
                                        message =
                                            $"Non è possibile includere al collo in quanto la confezione {confezione.CodTipologiaConfezione} supera il numero massimo consentito.";
                                        result = false;
                                    }
                                }
                                else if (qtaDaAssociare > confezione.NrMassumoConfezioni)
                                {
                                    message =
                                        $"Non è possibile includere al collo in quanto la confezione {confezione.CodTipologiaConfezione} supera il numero massimo consentito.";
                                    result = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                    message = "Non è possibile includere al collo in quanto non supporta nessuna confezione.";
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the packaging limits for the current parcel's type. An invalid lookup leaves the
        /// previous DatiConfezione in place.
        /// </summary>
        protected virtual void LeggiDatiConfezione()
        {
            var confezione = Pellarex.Common.AlbeTorCommon.GetTipologiaConfezioneArticolo(mServerCommand.AlbeTor, Entity.TipologiaCollo);
            if (confezione.IsValid)
            {
                Entity.DatiConfezione = confezione.DatiConfezione;
            }
        }

        /// <summary>
        /// Uses the same two sums as the volume check, so the displayed fill matches what
        /// ControlloRiempimentoCollo compares. For example, products of 1.5 and 2 plus a nested
        /// parcel of 0.5 give 4.
        /// </summary>
        protected virtual void CalcoloVolumeRiempiemento()
        {
            var riempimentoCollo = Entity.DettagliMovimentazioneDaAssegnare
                .Where(a => a.ColloPadre == Entity.NumeroCollo && !a.ArticoloCollo).Sum(a => a.Volume) +
                                   Entity.DettagliMovimentazioneDaAssegnare.Where(a =>
                                       a.ColloPadre == Entity.NumeroCollo && a.ArticoloCollo).Sum(a => a.Volume);

            Entity.RiempimentoVolumeCollo = riempimentoCollo;
        }

        /// <summary>
        /// Exact match on article, year, lot, serial and every variant and coordinate id, among
        /// free product rows, with the lowest IdRiga first. Unentered inputs are empty or zero, so
        /// only rows whose same fields are still empty or zero can match them.
        /// </summary>
        protected virtual RigaDettaglioMovimentazionePackingListAssegnazione CercaRigaDaAssociare()
        {
            var riga = Entity.DettagliMovimentazioneDaAssegnare.Where(a => a.Articolo == Entity.Articolo &&
                                                                           !a.ArticoloCollo &&
                                                                           a.Lotto == Entity.Lotto &&
                                                                           a.Anno == Entity.Anno &&
                                                                           a.Matricola == Entity.Matricola &&
                                                                           a.IdVariante1 == Entity.IdVariante1 &&
                                                                           a.IdVariante2 == Entity.IdVariante2 &&
                                                                           a.IdVariante3 == Entity.IdVariante3 &&
                                                                           a.IdVariante4 == Entity.IdVariante4 &&
                                                                           a.IdVariante5 == Entity.IdVariante5 &&
                                                                           a.IdCoordinataX == Entity.IdCoordinataX &&
                                                                           a.IdCoordinataY == Entity.IdCoordinataY &&
                                                                           a.IdCoordinataZ == Entity.IdCoordinataZ &&
                                                                           a.IdCoordinataW == Entity.IdCoordinataW &&
                                                                           string.IsNullOrWhiteSpace(a.ColloPadre)).OrderBy(a => a.IdRiga)
                .FirstOrDefault();
            return riga;
        }

        /// <summary>
        /// Clears every association input and both working rows, then relocks the inputs. It runs
        /// after each successful association and when the barcode mode changes, so the next article
        /// starts from an empty state.
        /// </summary>
        protected virtual void AzzeraControlli()
        {
            Entity.Anno = 0;
            Entity.Articolo = string.Empty;
            Entity.Lotto = string.Empty;
            Entity.Matricola = string.Empty;
            Entity.Variante1 = string.Empty;
            Entity.Variante2 = string.Empty;
            Entity.Variante3 = string.Empty;
            Entity.Variante4 = string.Empty;
            Entity.Variante5 = string.Empty;
            Entity.CoordinataX = string.Empty;
            Entity.CoordinataY = string.Empty;
            Entity.CoordinataZ = string.Empty;
            Entity.CoordinataW = string.Empty;
            Entity.Quantita = 0;
            mIdLotto = 0;
            mIdMatricola = 0;
            Entity.IdVariante1 = 0;
            Entity.IdVariante2 = 0;
            Entity.IdVariante3 = 0;
            Entity.IdVariante4 = 0;
            Entity.IdVariante5 = 0;
            Entity.IdCoordinataX = 0;
            Entity.IdCoordinataY = 0;
            Entity.IdCoordinataZ = 0;
            Entity.IdCoordinataW = 0;
            mRigaDaAssociare = null;
            mRigaDaAssociareFittizio = null;
            DisabilitaControlli();
        }

        /// <summary>
        /// Requires mRigaDaAssociare to be set with a non-zero QtaDettaglio. Entered values fill
        /// only the fields the row leaves blank, so values a real detail already carries are kept.
        /// The year follows whichever of lot or serial is filled.
        /// </summary>
        protected virtual void AssociaRiga(decimal quantita)
        {
            if (mRigaDaAssociare.IsDettaglioFittizio)
            {
                // Dettaglio Fittizio
                mRigaDaAssociare.DettaglioFittizioDaImportazione = true;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Lotto))
            {
                mRigaDaAssociare.Lotto = Entity.Lotto;
                mRigaDaAssociare.IdLotto = mIdLotto;
                mRigaDaAssociare.Anno = Entity.Anno;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Matricola))
            {
                mRigaDaAssociare.Matricola = Entity.Matricola;
                mRigaDaAssociare.IdMatricola = mIdMatricola;
                mRigaDaAssociare.Anno = Entity.Anno;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Variante1))
            {
                mRigaDaAssociare.Variante1 = Entity.Variante1;
                mRigaDaAssociare.IdVariante1 = Entity.IdVariante1;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Variante2))
            {
                mRigaDaAssociare.Variante2 = Entity.Variante2;
                mRigaDaAssociare.IdVariante2 = Entity.IdVariante2;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Variante3))
            {
                mRigaDaAssociare.Variante3 = Entity.Variante3;
                mRigaDaAssociare.IdVariante3 = Entity.IdVariante3;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Variante4))
            {
                mRigaDaAssociare.Variante4 = Entity.Variante4;
                mRigaDaAssociare.IdVariante4 = Entity.IdVariante4;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.Variante5))
            {
                mRigaDaAssociare.Variante5 = Entity.Variante5;
                mRigaDaAssociare.IdVariante5 = Entity.IdVariante5;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.CoordinataX))
            {
                mRigaDaAssociare.CoordinataX = Entity.CoordinataX;
                mRigaDaAssociare.IdCoordinataX = Entity.IdCoordinataX;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.CoordinataY))
            {
                mRigaDaAssociare.CoordinataY = Entity.CoordinataY;
                mRigaDaAssociare.IdCoordinataY = Entity.IdCoordinataY;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.CoordinataZ))
            {
                mRigaDaAssociare.CoordinataZ = Entity.CoordinataZ;
                mRigaDaAssociare.IdCoordinataZ = Entity.IdCoordinataZ;
            }

            if (string.IsNullOrWhiteSpace(mRigaDaAssociare.CoordinataW))
            {
                mRigaDaAssociare.CoordinataW = Entity.CoordinataW;
                mRigaDaAssociare.IdCoordinataW = Entity.IdCoordinataW;
            }

            mRigaDaAssociare.ColloPadre = Entity.NumeroCollo;
            // The volume is prorated before QtaDettaglio is overwritten. For example, Volume 5
            // over 10 units assigned 4 becomes 2; scaling after the overwrite would give 5/4*4 =
            // 5.
            mRigaDaAssociare.Volume = mRigaDaAssociare.Volume / mRigaDaAssociare.QtaDettaglio * quantita;
            if (quantita != mRigaDaAssociare.QtaDettaglio)
            {
                mRigaDaAssociare.QtaDettaglio = quantita;
                // The base quantity is recomputed only when the quantity actually changed; a
                // whole-row assignment keeps the stored value.
                mRigaDaAssociare.QtaDettaglioBase =
                    ProdottiBase.ArrotondaQuantita(mRigaDaAssociare.QtaDettaglio * mRigaDaAssociare.FattoreConversione);
            }

            CalcoloVolumeRiempiemento();
        }

        /// <summary>
        /// Rebuilds the hidden-column list from scratch on each load. Variant columns above
        /// NumeroVarianti are hidden, so 2 hides Variante3 to Variante5, and 5 or more hides none.
        /// </summary>
        protected virtual void ImpostaVisibilitaControlliColonne()
        {
            RigheDettagli.HiddenColumns.Clear();

            var variante = "";
            for (var i = Entity.NumeroVarianti + 1; i <= 5; i++)
            {
                variante = "Variante" + i;
                RigheDettagli.HiddenColumns.Add(variante);
            }

            // Coordinate columns count as 0 when the document does not manage locations. Values 0
            // to 3 hide the higher axes, and any other value hides none.
            var nCoordinate = (short) 0;
            if (Entity.GestisceUbicazioni)
                nCoordinate = Entity.NumeroCoordinate;

            switch (nCoordinate)
            {
                case 3:
                    RigheDettagli.HiddenColumns.Add("CoordinataW");
                    break;
                case 2:
                    RigheDettagli.HiddenColumns.Add("CoordinataW");
                    RigheDettagli.HiddenColumns.Add("CoordinataZ");
                    break;
                case 1:
                    RigheDettagli.HiddenColumns.Add("CoordinataW");
                    RigheDettagli.HiddenColumns.Add("CoordinataZ");
                    RigheDettagli.HiddenColumns.Add("CoordinataY");
                    break;
                case 0:
                    RigheDettagli.HiddenColumns.Add("CoordinataW");
                    RigheDettagli.HiddenColumns.Add("CoordinataZ");
                    RigheDettagli.HiddenColumns.Add("CoordinataY");
                    RigheDettagli.HiddenColumns.Add("CoordinataX");
                    break;
            }

            // Lotto, Matricola and Anno start hidden and are shown as needed. Anno reappears when
            // either lots or serials are managed.
            RigheDettagli.HiddenColumns.Add("Lotto");
            RigheDettagli.HiddenColumns.Add("Matricola");
            RigheDettagli.HiddenColumns.Add("Anno");
            if (Entity.GestitoLotti)
            {
                RigheDettagli.HiddenColumns.Remove("Lotto");
                RigheDettagli.HiddenColumns.Remove("Anno");
            }

            if (Entity.GestitoMatricole)
            {
                RigheDettagli.HiddenColumns.Remove("Matricola");
                RigheDettagli.HiddenColumns.Remove("Anno");
            }
        }

        /// <summary>
        /// Builds the grid row for the current parcel from the Entity fields just set by
        /// CreaNuovoCollo. It has a single unit with a conversion factor of 1, its own number in
        /// ColloFiglio and "PACKING" in ColloPadre as the top-level marker. Its Volume is the
        /// parcel's capacity, which is what a host parcel counts when it is nested through
        /// IncludiNelCollo.
        /// </summary>
        protected virtual void CreaNuovaRigaCollo()
        {
            var nuovaRiga = new RigaDettaglioMovimentazionePackingListAssegnazione();
            nuovaRiga.IdDocumento = Entity.IdDocumentoPackingList;
            nuovaRiga.IdRiga = -1;
            nuovaRiga.NrDettaglio = 1;
            nuovaRiga.NrDettaglioMovimentazione = 1;
            nuovaRiga.Articolo = Entity.TipologiaCollo;
            nuovaRiga.Descrizione = Entity.DescrizioneArticoloCollo;
            nuovaRiga.QtaDettaglio = 1;
            nuovaRiga.QtaDettaglioBase = 1;
            nuovaRiga.CodUnMis = Entity.CodUnMisArticoloCollo;
            nuovaRiga.FattoreConversione = 1;
            nuovaRiga.ColloFiglio = Entity.NumeroCollo;
            nuovaRiga.ColloPadre = "PACKING";
            nuovaRiga.Volume = Entity.VolumeCollo;
            nuovaRiga.ArticoloCollo = true;
            nuovaRiga.AddebitaArticolo = Entity.AddebitaArticolo;
            nuovaRiga.TipologiaConfezione = Entity.TipologiaArticoloCollo;
            nuovaRiga.PesoNetto = Entity.PesoNetto;
            nuovaRiga.PesoLordo = Entity.PesoLordo;

            Entity.DettagliMovimentazioneDaAssegnare.Add(nuovaRiga);
        }

        /// <summary>
        /// Locks every association input except the article field, so the article can always be
        /// entered and starts the flow again.
        /// </summary>
        protected virtual void DisabilitaControlli()
        {
            Anno.IsReadOnly = true;
            Lotto.IsReadOnly = true;
            Matricola.IsReadOnly = true;
            Quantita.IsReadOnly = true;
            CoordinataX.IsReadOnly = true;
            CoordinataY.IsReadOnly = true;
            CoordinataZ.IsReadOnly = true;
            CoordinataW.IsReadOnly = true;
            Variante1.IsReadOnly = true;
            Variante2.IsReadOnly = true;
            Variante3.IsReadOnly = true;
            Variante4.IsReadOnly = true;
            Variante5.IsReadOnly = true;
        }

        /// <summary>
        /// All four axes are unlocked first and those beyond the count are locked again. For
        /// example, 2 leaves X and Y editable, while any value outside 0 to 3 leaves all four
        /// editable.
        /// </summary>
        protected virtual void ImpostaAbilitazioneControlliUbicazioni(short numeroCoordinate)
        {
            CoordinataW.IsReadOnly = false;
            CoordinataZ.IsReadOnly = false;
            CoordinataY.IsReadOnly = false;
            CoordinataX.IsReadOnly = false;

            switch (numeroCoordinate)
            {
                case 3:
                    CoordinataW.IsReadOnly = true;
                    break;

                case 2:
                    CoordinataW.IsReadOnly = true;
                    CoordinataZ.IsReadOnly = true;
                    break;

                case 1:
                    CoordinataW.IsReadOnly = true;
                    CoordinataZ.IsReadOnly = true;
                    CoordinataY.IsReadOnly = true;
                    break;

                case 0:
                    CoordinataW.IsReadOnly = true;
                    CoordinataZ.IsReadOnly = true;
                    CoordinataY.IsReadOnly = true;
                    CoordinataX.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Same pattern for the five variant inputs. For example, 3 leaves Variante1 to Variante3
        /// editable, while any value outside 0 to 4 leaves all five editable.
        /// </summary>
        protected virtual void ImpostaAbilitazioneControlliVarianti(int numeroVarianti)
        {
            Variante5.IsReadOnly = false;
            Variante4.IsReadOnly = false;
            Variante3.IsReadOnly = false;
            Variante2.IsReadOnly = false;
            Variante1.IsReadOnly = false;

            switch (numeroVarianti)
            {
                case 4:
                    Variante5.IsReadOnly = true;
                    break;

                case 3:
                    Variante5.IsReadOnly = true;
                    Variante4.IsReadOnly = true;
                    break;

                case 2:
                    Variante5.IsReadOnly = true;
                    Variante4.IsReadOnly = true;
                    Variante3.IsReadOnly = true;
                    break;

                case 1:
                    Variante5.IsReadOnly = true;
                    Variante4.IsReadOnly = true;
                    Variante3.IsReadOnly = true;
                    Variante2.IsReadOnly = true;
                    break;

                case 0:
                    Variante5.IsReadOnly = true;
                    Variante4.IsReadOnly = true;
                    Variante3.IsReadOnly = true;
                    Variante2.IsReadOnly = true;
                    Variante1.IsReadOnly = true;
                    break;
            }
        }
    }
}
