/*
 * Runs a multi-phase wizard screen that turns selected rows of origin documents into new
 * documents, moving through the states Filtri, Simulazione, ListaControllo and Esito. OnInit wires
 * lookup views and browse filters. OnDataLoaded and OnDataChanged set read-only flags and copy
 * each edited header input into the entry of Entity.DatiModificabili for the current simulation
 * header. Row edits are checked by RigheSelezione_BeforeDataEdit and OnDataSlaveChanged. The
 * detail-movement panel, opened by the CMDettagliMovimentazione action or by the grid detail,
 * stores its result in mDettagliModificati, keyed by document and row id, and recomputes the row
 * quantities. ConsideraMateriePrimeDisponibiliTerzista decides throughout whether the substitution
 * panel and the QuantitaEvadibileTerzista column are used.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Vendite;
using System.Collections.Generic;
using System.Linq;
using static Pellarex.EstroAF.SerializeHelper;
using Pellarex.Enum;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// Works entirely through hooks of DocumentMorphingManager. Base fields such as mServerCommand,
    /// mDettagliModificati, mRigaDocumentoMorphingResult and mLeggiDatiModificabili carry state
    /// between these overrides, so the order in which the framework calls them matters.
    /// </summary>
    public class PrelievoMaterialiTerzistaManager : DocumentMorphingManager
    {
        /// <summary>
        /// IdAnagrafica of the simulation header currently shown. It stays 0 until a header becomes
        /// current, and while it is 0 IndirizzoSpedizione_BrowserFilter does not restrict addresses
        /// by anagrafica.
        /// </summary>
        private int mIdAnagraficaSimulazione = 0;

        private Dictionary<DettagliModificati, RigaDocumentoMorphingResult> mDettagliModificatiTerzista = new Dictionary<DettagliModificati, RigaDocumentoMorphingResult>();

        /// <summary>
        /// None of these descriptors is assigned in this class. OnInit dereferences Articoli,
        /// IndirizzoSpedizione and CausaleUtilizzoMaterialiPrelievo, so they must already be
        /// populated when it runs.
        /// </summary>
        public CodeControlDescriptor Articoli { get; protected set; }
        public ControlDescriptor TotaliSpedizione { get; protected set; }
        public ControlDescriptor RegistraMagazzino { get; protected set; }
        public CodeControlDescriptor IndirizzoSpedizione { get; protected set; }
        public ControlDescriptor ImballaggioAutomatico { get; protected set; }
        public CodeControlDescriptor CausaleUtilizzoMaterialiPrelievo { get; protected set; }
        public ControlDescriptor ConsideraImpegnatoPressoTerzista { get; protected set; }

        /// <summary>
        /// Typed view of the base mEntity. The cast throws InvalidCastException if the loaded
        /// entity is of any other type.
        /// </summary>
        public new PrelievoMaterialiTerzistaEntity Entity
        {
            get { return (PrelievoMaterialiTerzistaEntity)mEntity; }
        }

        /// <summary>
        /// Runs base initialisation first, so the descriptors and RigheSelezione exist before
        /// views, filters and handlers are attached to them.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Every later server lookup (AlbeTor calls, GetEntity) goes through this command.
            // Those calls depend on OnInit having run first.
            mServerCommand = CreateCommand<WizardCommand>();

            // Each edit in the selection grid passes through RigheSelezione_BeforeDataEdit, which
            // can veto it by setting CancelMessage.
            RigheSelezione.BeforeDataEdit = (BeforeDataEditArg arg) => RigheSelezione_BeforeDataEdit(arg);

            Articoli.ViewName = "AnagraficaArticoli";
            IndirizzoSpedizione.ViewName = "AnagraficaIndirizziFornitori";
            // The address lookup is filtered at browse time, so it reflects whichever simulation
            // header is current when the user opens it.
            IndirizzoSpedizione.BrowserFilter = (BrowserFilterArg arg) => IndirizzoSpedizione_BrowserFilter(arg);

            // Causal lookups use a dedicated view and are further narrowed by
            // CausaleUtilizzoMaterialiPrelievo_BrowserFilter.
            CausaleUtilizzoMaterialiPrelievo.ViewName = "CausaliMagMovimentiNODepToDep";
            CausaleUtilizzoMaterialiPrelievo.BrowserFilter = (BrowserFilterArg arg) => CausaleUtilizzoMaterialiPrelievo_BrowserFilter(arg);
        }

        #region override

        /// <summary>
        /// Runs after the entity is loaded. It prepares the destination view, locks the grid
        /// against new rows and applies the read-only rule for ConsideraImpegnatoPressoTerzista.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaViewNameDestinazione();

            // Rows come only from the origin documents, so the user may edit existing rows but
            // never add one.
            RigheSelezione.AllowAddNew = false;

            // ConsideraImpegnatoPressoTerzista is editable only while
            // ConsideraMateriePrimeDisponibiliTerzista is on; otherwise it is locked and forced to
            // false. OnDataChanged applies the same rule when the flag changes.
            if (Entity.ConsideraMateriePrimeDisponibiliTerzista) ConsideraImpegnatoPressoTerzista.IsReadOnly = false;
            else
            {
                ConsideraImpegnatoPressoTerzista.IsReadOnly = true;
                Entity.ConsideraImpegnatoPressoTerzista = false;
            }

            // Warns the user right after loading if the stock is flagged as not yet updated.
            CheckMagazzinoDaAggiornare();
        }

        /// <summary>
        /// Keeps the base filters and then restricts the transformation criteria to those whose
        /// destination document type equals Entity.TipoDocumentoDestinazione.
        /// </summary>
        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);

            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoDestinazione));
        }

        #region beforeDataEdit

        /// <summary>
        /// The checks run one after another, and each may overwrite CancelMessage, so the last
        /// matching rule wins. Example: editing QuantitaEvadibileTerzista with the flag off on a
        /// detail-managed row first gets "Campo non editabile" at the flag check, then the
        /// detail-panel message replaces it.
        /// </summary>
        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Only four grid columns may ever be edited; any other property is refused here.
            if (arg.Property != "QuantitaEvadibile" && arg.Property != "QuantitaEvadibileTerzista" && arg.Property != "IsSelected" && arg.Property != "ForzaChiusuraRiga")
            {
                arg.CancelMessage = new EstroAF.TextItem("Campo non editabile");
            }

            RigaDocumentoSelezioniPrelievoMaterialiTerzista riga = arg.CurrentItem as RigaDocumentoSelezioniPrelievoMaterialiTerzista;

            // Blocks turning selection on (IsSelected 0) for a row whose two quantities are both
            // zero. Deselecting, or selecting a row with either quantity above zero, is allowed.
            if (arg.Property == "IsSelected" && riga.IsSelected == 0 && riga.QuantitaEvadibile == decimal.Zero && riga.QuantitaEvadibileTerzista == 0)
            {
                arg.CancelMessage = new EstroAF.TextItem("Non è possibile selezionare una riga con Quantità Prelievo o con Quantità Util. Terzista uguale a zero");
            }

            // The subcontractor quantity column is meaningful only when materials available at the
            // subcontractor are considered, so it is locked otherwise.
            if (arg.Property == "QuantitaEvadibileTerzista" && !Entity.ConsideraMateriePrimeDisponibiliTerzista)
            {
                arg.CancelMessage = new EstroAF.TextItem("Campo non editabile");
            }

            // For rows managed by details or locations, quantities must come from the detail
            // panel, which recomputes them from the detail lines in OnAction or
            // RigheSelezione_OnDetailClose.
            if (riga.GestitoDettagliOrUbicazioni)
            {
                if (arg.Property == "QuantitaEvadibileTerzista" || arg.Property == "QuantitaEvadibile")
                {
                    arg.CancelMessage = new EstroAF.TextItem("Non è possibile modificare una riga con articolo Gestito a Dettagli. E' necessario aprire la maschera dei Dettagli di Magazzino");
                }
            }
        }

        #endregion

        #region simulazione

        /// <summary>
        /// Ignores a null current item, so the base handler, the anagrafica and the transport
        /// fields change only when a real header is selected.
        /// </summary>
        protected override void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            if (arg.CurrentItem != null)
            {
                base.TesteSimulazione_CurrentPositionChanged(arg);

                TestaSimulazioneDocumentoPrelievoMaterialiTerzista testaSimulazione = arg.CurrentItem as TestaSimulazioneDocumentoPrelievoMaterialiTerzista;

                // IdDocRelationInfo is 1-based while DatiModificabili is a 0-based list. For
                // example, header 3 reads entry index 2.
                int index = testaSimulazione.IdDocRelationInfo - 1;
                mIdAnagraficaSimulazione = testaSimulazione.IdAnagrafica;

                // Loads that header's saved transport and numbering data into the input fields.
                LeggiDatiTrasporto(index);
            }
        }

        /// <summary>
        /// With validity dates enabled, the carrier lookup shows carriers whose FineValidita is on
        /// or after the document date, or is null. ForceWherePattern ORs the two named parameters,
        /// whereas otherwise the filters would all have to match.
        /// </summary>
        private void IdVettore_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, Entity.DataDocumentoInput));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// The address lookup always lists only goods-shipping addresses. Once a simulation header
        /// is current, it lists only that header's anagrafica.
        /// </summary>
        private void IndirizzoSpedizione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.SpedizioneMerce));
            if (mIdAnagraficaSimulazione != 0)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, mIdAnagraficaSimulazione));
            }
        }

        #endregion

        /// <summary>
        /// The causal lookup offers only causals with FlagQtaDisponibile equal to Segno.Negativo
        /// and a Gestionale counterpart.
        /// </summary>
        private void CausaleUtilizzoMaterialiPrelievo_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Negativo));
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, TipoControparte.Gestionale));
        }

        /// <summary>
        /// Enables actions for the current grid row. riga is null when there is no current row or
        /// it has another type, and then both detail actions are disabled.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

            switch (action)
            {
                // Moving to the last phase is always allowed here, whatever the base would decide.
                case "LastPhase":
                    return true;
                case "CMDettagliMovimentazione":
                    // The plain detail action needs a row managed by details, locations or
                    // variants.
                    return riga != null ? (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti) : false;
                case "CMDettagliMovimentazioneTerzista":
                    // The subcontractor detail action has the same row requirement and also needs
                    // ConsideraMateriePrimeDisponibiliTerzista on.
                    return (riga != null && (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti) && Entity.ConsideraMateriePrimeDisponibiliTerzista);
                default:
                    return base.OnAllowAction(action);
            }
        }

        /// <summary>
        /// Base handling runs first for every action. The cases below then add the behaviour for
        /// the current row.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

            switch (action)
            {
                // Opens the origin document the current row belongs to.
                case "CMVisualizzaTesteDocumento":
                    if (riga != null)
                    {
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, riga.IdDocumento);
                    }
                    break;
                // Opens the detail panel as a modal, reusing any earlier edit of the row, then
                // writes the returned details back into the row quantities and the cache.
                case "CMDettagliMovimentazione":
                    if (riga != null)
                    {
                        DettagliModificati key = new DettagliModificati(riga.IdDocumento, riga.IdRiga);

                        RigaDocumentoMorphingResult mrdrsResult = null;

                        // The key is a fresh instance, so the cache is searched by comparing IdDoc
                        // and IdRiga values. This finds an earlier edit of the same row however
                        // DettagliModificati defines equality.
                        var keyItem = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == key.IdDoc && a.IdRiga == key.IdRiga);

                        if (keyItem != null)
                        {
                            mrdrsResult = mDettagliModificati[keyItem];
                        }
                        else
                        {
                            // Rows not yet edited in this session take their starting details from
                            // the server.
                            mrdrsResult = AlbeTorCommon.GetRigaDocumentoMorphingResult(mServerCommand.AlbeTor, riga.IdDocumento,
                                                                                         riga.IdRiga, Entity.TipoDocumentoOrigine);
                        }

                        // If the result is not valid, nothing opens and the row is left untouched.
                        if (mrdrsResult.IsValid)
                        {
                            // Builds the panel parameters from the row result, the subcontractor
                            // flag and Entity.DataDisponibile, with decimal.Zero as the extra
                            // quantity argument.
                            ParametriDettagli par = Entity.GeneraParametriDettagli(mrdrsResult, Entity.ConsideraMateriePrimeDisponibiliTerzista,
                                                                                    decimal.Zero, Entity.DataDisponibile);

                            DettagliMovimentazioneModalEntity detMovEnt = null;

                            // The flag selects the panel. The plain panel returns only a detail
                            // list, while the substitution panel works on its own entity, which
                            // also gets the subcontractor temporary table.
                            if (!Entity.ConsideraMateriePrimeDisponibiliTerzista)
                            {
                                detMovEnt = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", par);
                            }
                            else
                            {
                                detMovEnt = mServerCommand.GetEntity<DettagliMovimentazioneSostituzioneModalEntity>("DettagliMovimentazioneSostituzione", par);
                                ((DettagliMovimentazioneSostituzioneModalEntity)detMovEnt).TabellaTemporaneaDettagliMovimentazioneSostituzione = Entity.TabellaDettagliMovimentazioneTerzista;
                            }

                            // Both panel kinds share the entity's temporary detail table.
                            detMovEnt.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazione;

                            RigaDocumentoMorphingResult drResult = null;

                            if (Entity.ConsideraMateriePrimeDisponibiliTerzista)
                            {
                                // The substitution panel returns a whole result with both detail
                                // lists.
                                drResult = ClientCommand.ShowModal<RigaDocumentoMorphingResult>("DettagliMovimentazioneSostituzione", detMovEnt, detMovEnt.CodiciCategorieVarianti, null, false);
                            }
                            else
                            {
                                // The plain panel returns only a list, so it is wrapped in a new
                                // result so that the code below treats both modes alike.
                                drResult = new RigaDocumentoMorphingResult();
                                drResult.DettagliMovimentazione = ClientCommand.ShowModal<List<RigaDettaglioMovimentazioneBase>>("DettagliMovimentazione", detMovEnt, detMovEnt.CodiciCategorieVarianti, null, false);
                            }

                            // A null result, or one with both lists empty, leaves the row and the
                            // cache unchanged.
                            if (drResult != null)
                            {
                                if (((drResult.DettagliMovimentazione != null && drResult.DettagliMovimentazione.Count > 0) ||
                                     drResult.DettagliMovimentazioneSostituzione.Count > 0))
                                {
                                    //se non ho chiuso il pannello con quit salvo i dettagli
                                    if (keyItem != null && mDettagliModificati.ContainsKey(keyItem))
                                    {
                                        // Removes the earlier entry for this row so that the Add
                                        // below keeps a single cached result per document row.
                                        mDettagliModificati.Remove(keyItem);
                                    }


                                    // Keeps the quantities from before the change so the messages
                                    // below report only real changes, and so an over-limit value
                                    // can be reverted.
                                    var oldQtaEvadibile = riga.QuantitaEvadibile;
                                    decimal oldQtaEvadibileTerzista = 0;

                                    if (Entity.ConsideraMateriePrimeDisponibiliTerzista)
                                    {
                                        oldQtaEvadibileTerzista = ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista;
                                        mrdrsResult.DettagliMovimentazioneSostituzione = drResult.DettagliMovimentazioneSostituzione;

                                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista = drResult.DettagliMovimentazioneSostituzione.Sum(a => a.QtaDettaglio);
                                    }

                                    mrdrsResult.DettagliMovimentazione = drResult.DettagliMovimentazione;

                                    // Caches the updated result and marks the row selected, so a
                                    // row edited through details is always part of the selection.
                                    mDettagliModificati.Add(key, mrdrsResult);
                                    riga.IsSelected = TempTableColumnIsSelected.Selected;

                                    // Here every detail line counts. Example: lines of 4 and 6
                                    // give a QuantitaEvadibile of 10. RigheSelezione_OnDetailClose
                                    // instead counts only NrDettaglio 1, and only when
                                    // ModificaQtaRigaQtaDettagli is set.
                                    riga.QuantitaEvadibile = drResult.DettagliMovimentazione.Sum(a => a.QtaDettaglio);

                                    var resultMessage = new MessageList();

                                    if (oldQtaEvadibile != riga.QuantitaEvadibile)
                                    {
                                        resultMessage.Add(new MessageItem("La Quantità Prelievo è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                                    }

                                    if (Entity.ConsideraMateriePrimeDisponibiliTerzista && oldQtaEvadibileTerzista != ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista)
                                    {
                                        resultMessage.Add(new MessageItem("La Quantità Utilizzata sul deposito Terzista è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                                    }

                                    // The subcontractor quantity may not exceed the requested
                                    // quantity. Example: with 10 requested and details totalling
                                    // 12, the old value is restored, an error is added and
                                    // RigaVerificata becomes false; otherwise the row is marked
                                    // verified.
                                    if (riga.QuantitaRichiesta < ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista)
                                    {
                                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista = oldQtaEvadibileTerzista;
                                        resultMessage.Add(new MessageItem("La quantità utilizzata dal deposito terzista per la materia prima {0} relativa all'ordine {1} non può essere maggiore della quantità richiesta ", -1, MessageType.Error, riga.Articolo, riga.NumeroDocumento));
                                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).RigaVerificata = false;
                                    }
                                    else
                                    {
                                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).RigaVerificata = true;
                                    }


                                    // All notes are gathered first so the user sees a single
                                    // message box.
                                    if (resultMessage.Count > 0)
                                    {
                                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), resultMessage);
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Nothing extra is done here; base.OnAction has already handled it.
                case "Clean":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Prepares the entity for the grid's inline detail panel. It saves the row key and result
        /// in base fields, which RigheSelezione_OnDetailClose later reads.
        /// </summary>
        protected override void RigheSelezione_OnDetailGetEntity(OpenDetailArg arg)
        {
            var riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

            // Cancels opening for rows managed by neither details nor variants; a null message
            // lets the panel open.
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(riga);

            if (arg.CancelMessage == null)
            {
                mDettagliModificatiKey = new DettagliModificati(riga.IdDocumento, riga.IdRiga);
                mRigaDocumentoMorphingResult = null;

                // As in OnAction, an earlier edit of the row is looked up by IdDoc and IdRiga
                // values rather than by key identity.
                var keyItem = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);

                if (keyItem != null)
                {
                    mRigaDocumentoMorphingResult = mDettagliModificati[keyItem];
                }
                else
                {
                    mRigaDocumentoMorphingResult = AlbeTorCommon.GetRigaDocumentoMorphingResult(mServerCommand.AlbeTor, riga.IdDocumento,
                                                                                                  riga.IdRiga, Entity.TipoDocumentoOrigine);
                }

                // If the result is not valid, no input entity is set for the panel.
                if (mRigaDocumentoMorphingResult.IsValid)
                {
                    mParametriDettagli = Entity.GeneraParametriDettagli(mRigaDocumentoMorphingResult, Entity.ConsideraMateriePrimeDisponibiliTerzista,
                                                                        decimal.Zero, Entity.DataDisponibile);

                    DettagliMovimentazioneModalEntity detMovEnt = null;

                    if (!Entity.ConsideraMateriePrimeDisponibiliTerzista)
                    {
                        // The grid detail uses the DettagliMovimentazioneDepADep panel in plain
                        // mode, a different panel name from the modal opened by OnAction.
                        RigheSelezione.DetailItemName = "DettagliMovimentazioneDepADep";
                        detMovEnt = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazioneDepADep", mParametriDettagli);
                    }
                    else
                    {
                        // In substitution mode the grid opens the substitution panel, which also
                        // receives the subcontractor temporary table.
                        RigheSelezione.DetailItemName = "DettagliMovimentazioneSostituzione";
                        detMovEnt = mServerCommand.GetEntity<DettagliMovimentazioneSostituzioneModalEntity>("DettagliMovimentazioneSostituzione", mParametriDettagli);
                        ((DettagliMovimentazioneSostituzioneModalEntity)detMovEnt).TabellaTemporaneaDettagliMovimentazioneSostituzione = Entity.TabellaDettagliMovimentazioneTerzista;
                    }

                    detMovEnt.TabellaTemporaneaDettagliMovimentazione = Entity.TabellaDettagliMovimentazione;
                    // The entity and the variant category codes are handed to the panel through
                    // the open argument.
                    arg.InputEntity = detMovEnt;
                    arg.ClientParam = detMovEnt.CodiciCategorieVarianti;
                }
            }
        }

        /// <summary>
        /// Receives what the inline panel returns. Its type depends on the flag exactly as in
        /// OnAction: a full result in substitution mode, a bare detail list otherwise.
        /// </summary>
        protected override void RigheSelezione_OnDetailClose(object result)
        {
            RigaDocumentoMorphingResult drResult = null;
            RigaDocumentoOrigine riga = RigheSelezione.CurrentItem as RigaDocumentoOrigine;

            if (Entity.ConsideraMateriePrimeDisponibiliTerzista)
            {
                // The as-casts yield null for an unexpected result type, which the null check
                // below treats as nothing to save.
                drResult = (result as RigaDocumentoMorphingResult);
            }
            else
            {
                drResult = new RigaDocumentoMorphingResult();
                drResult.DettagliMovimentazione = (result as List<RigaDettaglioMovimentazioneBase>);
            }

            if (drResult != null)
            {
                if (((drResult.DettagliMovimentazione != null && drResult.DettagliMovimentazione.Count > 0) ||
                     drResult.DettagliMovimentazioneSostituzione.Count > 0))
                {
                    //se non ho chiuso il pannello con quit salvo i dettagli
                    if (mKey != null && mDettagliModificati.ContainsKey(mKey))
                    {
                        mDettagliModificati.Remove(mKey);
                    }

                    var oldQtaEvadibile = riga.QuantitaEvadibile;
                    decimal oldQtaEvadibileTerzista = 0;

                    if (Entity.ConsideraMateriePrimeDisponibiliTerzista)
                    {
                        oldQtaEvadibileTerzista = ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista;
                        mRigaDocumentoMorphingResult.DettagliMovimentazioneSostituzione = drResult.DettagliMovimentazioneSostituzione;

                        // The subcontractor quantity follows the substitution details only when
                        // ModificaQtaRigaQtaDettagli is set.
                        if (Entity.ModificaQtaRigaQtaDettagli)
                        {
                            ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista = drResult.DettagliMovimentazioneSostituzione.Sum(a => a.QtaDettaglio);
                        }
                    }

                    // The result saved in RigheSelezione_OnDetailGetEntity now carries the
                    // returned details.
                    mRigaDocumentoMorphingResult.DettagliMovimentazione = drResult.DettagliMovimentazione;

                    // The result is cached under the key saved when the panel opened, and the row
                    // is marked selected.
                    mDettagliModificati.Add(mDettagliModificatiKey, mRigaDocumentoMorphingResult);
                    riga.IsSelected = TempTableColumnIsSelected.Selected;

                    var resultMessage = new MessageList();

                    if (Entity.ModificaQtaRigaQtaDettagli)
                    {
                        // Only lines with NrDettaglio 1 count toward the pick quantity. Example:
                        // lines (1, 5), (1, 3) and (2, 4) give 8.
                        riga.QuantitaEvadibile = drResult.DettagliMovimentazione.Where(a => a.NrDettaglio == 1).Sum(a => a.QtaDettaglio);

                        if (oldQtaEvadibile != riga.QuantitaEvadibile)
                        {
                            resultMessage.Add(new MessageItem("La Quantità Prelievo è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                        }

                        if (Entity.ConsideraMateriePrimeDisponibiliTerzista && oldQtaEvadibileTerzista != ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista)
                        {
                            resultMessage.Add(new MessageItem("La Quantità Utilizzata sul deposito Terzista è stata modificata in base alle quantità dei dettagli", -1, MessageType.Info));
                        }
                    }

                    //verifica sulle eventuali sostituzioni di materie prime
                    CheckSostituzione(drResult.DettagliMovimentazione, resultMessage);

                    // The same cap as in OnAction: a subcontractor quantity above the requested
                    // quantity is reverted and the row is marked not verified.
                    if (riga.QuantitaRichiesta < ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista)
                    {
                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).QuantitaEvadibileTerzista = oldQtaEvadibileTerzista;
                        resultMessage.Add(new MessageItem("La quantità utilizzata dal deposito terzista per la materia prima {0} relativa all'ordine {1} non può essere maggiore della quantità richiesta ", -1, MessageType.Error, riga.Articolo, riga.NumeroDocumento));
                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).RigaVerificata = false;
                    }
                    else
                    {
                        ((RigaDocumentoSelezioniPrelievoMaterialiTerzista)riga).RigaVerificata = true;
                    }


                    if (resultMessage.Count > 0)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), resultMessage);
                    }
                }
            }
        }

        /// <summary>
        /// The first switch mirrors each header input into the DatiModificabili entry of the
        /// current simulation header. The second switch reacts to wizard options whether or not a
        /// header is current.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            int index = 0;

            if (TesteSimulazione.CurrentItem != null)
            {
                // Same 1-based to 0-based conversion as in
                // TesteSimulazione_CurrentPositionChanged.
                index = (TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoPrelievoMaterialiTerzista).IdDocRelationInfo - 1;
                switch (e.Property)
                {
                    case "ImballaggioAutomatico":
                        // Shipping totals are locked while automatic packing is set on the current
                        // entry.
                        TotaliSpedizione.IsReadOnly = Entity.DatiModificabili[index].ImballaggioAutomatico;
                        break;
                    case "DataDocumentoInput":
                        Entity.DatiModificabili[index].DataDocumento = Entity.DataDocumentoInput;
                        break;
                    case "AspettoInput":
                        Entity.DatiModificabili[index].Aspetto = Entity.AspettoInput;
                        break;
                    case "DataTrasportoInput":
                        Entity.DatiModificabili[index].DataTrasporto = Entity.DataTrasportoInput;
                        break;
                    case "OraTrasportoInput":
                        Entity.DatiModificabili[index].OraTrasporto = Entity.OraTrasportoInput;
                        break;
                    case "PortoInput":
                        Entity.DatiModificabili[index].Porto = Entity.PortoInput;
                        break;
                    case "CausaleTrasportoInput":
                        Entity.DatiModificabili[index].CausaleTrasporto = Entity.CausaleTrasportoInput;
                        break;
                    // Both the code and the transport property write the same Trasporto value from
                    // TrasportoInput.
                    case "CodiceTrasportoInput":
                        Entity.DatiModificabili[index].Trasporto = Entity.TrasportoInput;
                        break;
                    case "IndirizzoSpedizioneMerceInput":
                        Entity.DatiModificabili[index].IdIndirizzoMerce = Entity.IndirizzoSpedizioneMerceInput;
                        break;
                    case "Vettore1Input":
                        Entity.DatiModificabili[index].Vettore1 = Entity.Vettore1Input;
                        break;
                    case "Vettore2Input":
                        Entity.DatiModificabili[index].Vettore2 = Entity.Vettore2Input;
                        break;
                    case "Vettore3Input":
                        Entity.DatiModificabili[index].Vettore3 = Entity.Vettore3Input;
                        break;
                    case "ClasseNumerazioneInput":
                        Entity.DatiModificabili[index].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        break;
                    case "ProprietaInput":
                        // A user change of ProprietaInput recomputes the numbering class. When the
                        // change comes from LeggiDatiTrasporto, the flag is set, the loaded class
                        // is kept, and the flag is cleared so the next user change recalculates
                        // again.
                        if(!mLeggiDatiModificabili) Entity.ClasseNumerazioneInput = GetNumerazioneDaProprieta(Entity.ProprietaInput);
                        mLeggiDatiModificabili = false;
                        Entity.DatiModificabili[index].Proprieta = Entity.ProprietaInput;
                        break;
                    case "TotaleNumeroColliInput":
                        Entity.DatiModificabili[index].TotaleNumeroColli = Entity.TotaleNumeroColliInput;
                        break;
                    case "TotalePesoNettoInput":
                        Entity.DatiModificabili[index].TotalePesoNetto = Entity.TotalePesoNettoInput;
                        break;
                    case "TotalePesoLordoInput":
                        Entity.DatiModificabili[index].TotalePesoLordo = Entity.TotalePesoLordoInput;
                        break;
                    case "TotaleCubaggioInput":
                        Entity.DatiModificabili[index].TotaleCubaggio = Entity.TotaleCubaggioInput;
                        break;
                    case "CalcoloImballaggioAutomaticoInput":
                        Entity.DatiModificabili[index].ImballaggioAutomatico = Entity.CalcoloImballaggioAutomaticoInput;
                        // Automatic packing makes the totals read-only, since they are then
                        // computed rather than typed.
                        TotaliSpedizione.IsReadOnly = Entity.CalcoloImballaggioAutomaticoInput;
                        break;
                    case "TrasportoInput":
                        Entity.DatiModificabili[index].Trasporto = Entity.TrasportoInput;
                        break;
                    // This case sits inside the header check, so a new registration date updates
                    // the esercizio and repeats the stock warning only while a simulation header
                    // is current.
                    case "DataRegistrazione":
                        var esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                        Entity.SetEsercizio(esercizio);
                        CheckMagazzinoDaAggiornare();
                        break;
                    default:
                        break;
                }
            }

            switch (e.Property)
            {
                case "CriterioTrasformazione":
                    // For a positive criterion, document numbering is locked when stock
                    // registration is on and editable when it is off. A value of 0 or less leaves
                    // the flag as it was.
                    if (Entity.CriterioTrasformazione > 0)
                    {
                        if (Entity.RegistraMagazzino)
                        {
                            NumeraDocumento.IsReadOnly = true;
                        }
                        else
                        {
                            NumeraDocumento.IsReadOnly = false;
                        }
                    }

                    break;
                case "GeneraDocumento":
                    // Stock registration can be chosen only when a document is generated. Turning
                    // generation off locks it and forces it to false.
                    if (Entity.GeneraDocumento) RegistraMagazzino.IsReadOnly = false;
                    else
                    {
                        RegistraMagazzino.IsReadOnly = true;
                        Entity.RegistraMagazzino = false;
                    }
                    break;
                case "RegistraMagazzino":
                    // Rebuilds the document operations from ImpostaOperazioniDocumentiParamEntity,
                    // which carries the new RegistraMagazzino value, then refreshes the read-only
                    // state.
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.Entity);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;
                case "CausaleUtilizzoMaterialiPrelievo":
                    // Loads the chosen stock causal from the server and stores it on the entity.
                    var causale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CausaleUtilizzoMaterialiPrelievo);

                    Entity.SetCausaleUtilizzoMaterialiPrelievo(causale);

                    break;
                // Same editability rule for ConsideraImpegnatoPressoTerzista as in OnDataLoaded.
                case "ConsideraMateriePrimeDisponibiliTerzista":
                    if (Entity.ConsideraMateriePrimeDisponibiliTerzista) ConsideraImpegnatoPressoTerzista.IsReadOnly = false;
                    else
                    {
                        ConsideraImpegnatoPressoTerzista.IsReadOnly = true;
                        Entity.ConsideraImpegnatoPressoTerzista = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks edits made directly in the DocumentMorphingDocumenti grid. A subcontractor
        /// quantity above the requested quantity is put back to its previous value. Example: with 5
        /// requested and 7 typed, the old value returns and an error is shown.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "DocumentMorphingDocumenti")
            {
                RigaDocumentoSelezioniPrelievoMaterialiTerzista riga = RigheSelezione.CurrentItem as RigaDocumentoSelezioniPrelievoMaterialiTerzista;

                if (e.Property == "QuantitaEvadibileTerzista")
                {
                    if (riga.QuantitaRichiesta < riga.QuantitaEvadibileTerzista)
                    {
                        // OldValue is unboxed as decimal, so the column's old value must be a
                        // boxed decimal.
                        riga.QuantitaEvadibileTerzista = (decimal)e.OldValue;
                        var resultMessage = new MessageList();
                        resultMessage.Add(new MessageItem("La quantità utilizzata dal deposito terzista per la materia prima {0} relativa all'ordine {1} non può essere maggiore della quantità richiesta ", -1, MessageType.Error, riga.Articolo, riga.NumeroDocumento));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), resultMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the base messages and returns them unchanged, adding only a side step for
        /// LastPhase.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msg = base.OnBeforeAction(action);

            switch (action)
            {
                case "LastPhase":
                    // Jumping to the last phase from Filtri builds the transformation criteria
                    // list that the later phases would otherwise prepare.
                    if (Entity.CurrentState == "Filtri")
                    {
                        Entity.CreaListaCriteriTrasformazione();
                    }
                    break;
                default:
                    break;
            }
            return msg;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "NextPhase":
                    // Reacts to the state the wizard has just reached.
                    switch (Entity.CurrentState)
                    {
                        case "Filtri":
                            // Leaving Filtri prepares the destination view names again.
                            ImpostaViewNameDestinazione();
                            break;
                        case "Simulazione":
                            // On reaching Simulazione, the per-document data is rebuilt from its
                            // serialized form. If the object is not that list type, the as-cast
                            // gives null and LeggiDatiTrasporto then does nothing.
                            Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoPrelievoMaterialiTerzista) as List<PrelievoMaterialiTerzistaDatiModificabili>;

                            // Shows the first document's data, since no header has been chosen
                            // yet.
                            LeggiDatiTrasporto(0);
                            break;
                        case "ListaControllo":
                            // Positive results are hidden. A success message is shown only when
                            // there is no negative check list or its master is empty.
                            ListaControlloResult.ShowPositiveResult = false;

                            if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                            {
                                var msg = new MessageList();

                                // Adds a note when no row generates a transport document and the
                                // run only assigns subcontractor availability.
                                if (Entity.SoloRighePrelievoTerzista)
                                {
                                    msg.Add(new MessageItem("Attenzione, non ci sono righe che generano DDT. Il prelievo materiali attribuirà solo una disponibilità presente sul deposito del terzista alle materie prime elencate ", -1, MessageType.Info));
                                }

                                msg.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));

                                ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), msg);
                            }
                            break;
                        case "Esito":
                            // Confirms that the subcontractor availability was assigned, when the
                            // entity reports it.
                            if (Entity.AggiornamenteQtaPrelievoEffettuato)
                            {
                                var msg = new MessageList();
                                msg.Add(new MessageItem("Le disponibilità presenti sul deposito del Terzista sono state attribuite agli ordini di lavorazione selezionati.", -1, MessageType.Info));

                                ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), msg);
                            }
                            // Prints the generated documents when any id was returned.
                            if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                            {
                                StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // Jumping straight to the end gives the same outcome handling as stepping into
                // Esito or ListaControllo.
                case "LastPhase":
                    if (Entity.CurrentState == "Esito")
                    {
                        if(Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0) StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                    }

                    if (Entity.CurrentState == "ListaControllo")
                    {
                        ListaControlloResult.ShowPositiveResult = false;

                        if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                        {
                            var msg = new MessageList();

                            if (Entity.SoloRighePrelievoTerzista)
                            {
                                msg.Add(new MessageItem("Attenzione, non ci sono righe che generano DDT. Il prelievo materiali attribuirà solo una disponibilità presente sul deposito del terzista alle materie prime elencate ", -1, MessageType.Info));
                            }

                            msg.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));

                            ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), msg);
                        }
                    }
                    break;
                case "OpenState":
                    // Reopening a saved state reloads the first document's transport data when the
                    // simulation has rows.
                    if (Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty)
                    {
                        LeggiDatiTrasporto(0);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the stock-registration choice to the base parameters used to build the document
        /// operations.
        /// </summary>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity operazioniDocumentiParamEntity = base.ImpostaOperazioniDocumentiParamEntity();

            operazioniDocumentiParamEntity.RegistraMagazzino = Entity.RegistraMagazzino;

            return operazioniDocumentiParamEntity;
        }
        #endregion

        /// <summary>
        /// The title used for the wizard's outcome messages.
        /// </summary>
        protected override string ComponiDescrizione()
        {
            return $"Prelievo Materiali Terzista";
        }

        /// <summary>
        /// Shows an informational warning when the entity reports that the stock is not yet
        /// updated. It is called on load and whenever the registration date changes.
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            if (Entity.MagazzinoDaAggiornare)
            {
                var msg = new MessageList();
                msg.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Info));

                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), msg);
            }
        }

        /// <summary>
        /// Builds a FincatoDDTEmessoAFornitoreEntity report from the id list produced by
        /// GeneraElencoIdDocDaStampare and shows it in mReportView.
        /// </summary>
        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            var report = SetFincatoSpecializzatoElenco<FincatoDDTEmessoAFornitoreEntity>(elencoIdDocGenerati) as FincatoDDTEmessoAFornitoreEntity;

            ClientCommand.ShowReport(mReportView, report);
        }

        #region metodi privati
        /// <summary>
        /// Returns a cancellation message only for a real row managed by neither details/locations
        /// nor variants. A null row gives null.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaDocumentoOrigine riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
            {
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.");
            }

            return null;
        }

        /// <summary>
        /// Copies one DatiModificabili entry into the header inputs, the reverse of OnDataChanged.
        /// The index must be within the list; a null list leaves the inputs unchanged.
        /// </summary>
        private void LeggiDatiTrasporto(int index)
        {
            if (Entity.DatiModificabili != null)
            {
                // Null and empty compare as equal here. For example, input null and entry "" give
                // false, so an unchanged property does not leave the flag set.
                mLeggiDatiModificabili = (Entity.ProprietaInput ?? string.Empty) != (Entity.DatiModificabili[index].Proprieta ?? string.Empty);

                // ProprietaInput is assigned before ClasseNumerazioneInput so that the entry's own
                // numbering class is the last value written, after any reaction to the property
                // change.
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;

                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.DataTrasportoInput = Entity.DatiModificabili[index].DataTrasporto;
                Entity.OraTrasportoInput = Entity.DatiModificabili[index].OraTrasporto;
                Entity.TrasportoInput = Entity.DatiModificabili[index].Trasporto;
                Entity.CausaleTrasportoInput = Entity.DatiModificabili[index].CausaleTrasporto;
                Entity.AspettoInput = Entity.DatiModificabili[index].Aspetto;
                Entity.Vettore1Input = Entity.DatiModificabili[index].Vettore1;
                Entity.Vettore2Input = Entity.DatiModificabili[index].Vettore2;
                Entity.Vettore3Input = Entity.DatiModificabili[index].Vettore3;
                Entity.IndirizzoSpedizioneMerceInput = Entity.DatiModificabili[index].IdIndirizzoMerce;
                Entity.PortoInput = Entity.DatiModificabili[index].Porto;
                Entity.TotaleNumeroColliInput = Entity.DatiModificabili[index].TotaleNumeroColli;
                Entity.TotalePesoNettoInput = Entity.DatiModificabili[index].TotalePesoNetto;
                Entity.TotalePesoLordoInput = Entity.DatiModificabili[index].TotalePesoLordo;
                Entity.TotaleCubaggioInput = Entity.DatiModificabili[index].TotaleCubaggio;
                Entity.CalcoloImballaggioAutomaticoInput = Entity.DatiModificabili[index].ImballaggioAutomatico;
            }
        }
        #endregion
    }
}
