/*
 * Runs the wizard form for revising records of RevisioneDistintaBaseEntity: it exposes descriptors
 * for the form's controls, wires their lookup views and browse filters in OnInit, and locks every
 * editable field once data has loaded. When the user changes TipoDistinta, TipoModifica,
 * TipoOperazione, TipoSostituzione, the child kinds or the phase kinds, OnDataChanged clears the
 * dependent entity values and switches which controls are editable. ImpostaRigaLegame and
 * ImpostaRigaLegameSostituzione pick the row kinds to hide and the lookup view for the child and
 * replacement material. The browse filters read the entity when a lookup opens, so they follow its
 * current state. After NextPhase or LastPhase, the control-list and outcome steps decide which
 * results to show, and picking a positive outcome row opens the matching card.
 */
using Pellarex.Enum;
using System;
using Pellarex.EstroAF;

#region Jalvelia

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// UI manager for the revision wizard; all state lives in the entity and the control
    /// descriptors, and the handlers below only read and write those.
    /// </summary>
    public class RevisioneDistintaBaseManager : UIManagerBase
    {
        /// <summary>
        /// Wizard command created once in OnInit through CreateCommand.
        /// </summary>
        protected WizardCommand mServerCommand;
        public RevisioneDistintaBaseManager() : base()
        { }
        #region Entity

        /// <summary>
        /// Typed view of the base class's mEntity; the 'as' cast gives null if the loaded entity is
        /// of another type, and every handler below dereferences it without a check.
        /// </summary>
        public RevisioneDistintaBaseEntity Entity { get { return mEntity as RevisioneDistintaBaseEntity; } }
        #endregion
        #region Controls


        /// <summary>
        /// Descriptors for the form's controls, used through a protected setter; OnInit and the
        /// other handlers use them without null checks, so they must be populated by the time
        /// base.OnInit returns. Each field on the left (child kind, material, phase) has a
        /// 'Sostituzione' twin on the right that describes the replacement.
        /// </summary>
        public RadiolistControlDescriptor TipologiaModifica { get; protected set; }
        public ComboControlDescriptor TipoRigaLegame { get; protected set; }
        public ComboControlDescriptor TipoRigaLegameSostituzione { get; protected set; }
        public CodeControlDescriptor Materiale { get; protected set; }
        public CodeControlDescriptor MaterialeSostituzione { get; protected set; }
        public ComboControlDescriptor TipoFase { get; protected set; }
        public ComboControlDescriptor TipoFaseSostituzione { get; protected set; }
        public CodeControlDescriptor Fase { get; protected set; }
        public CodeControlDescriptor FaseSostituzione { get; protected set; }
        
        
        /// <summary>
        /// DistintaBaseDa and DistintaBaseA bound the range of records to revise; their lookup view
        /// changes with TipoDistinta in OnDataChanged.
        /// </summary>
        public CodeControlDescriptor DistintaBaseDa { get; protected set; }
        public CodeControlDescriptor DistintaBaseA { get; protected set; }
        public CodeControlDescriptor IdRevisioneSostituzione { get; protected set; }
        public CodeControlDescriptor IdRevisioneCodiceFiglio { get; protected set; }
        public ComboControlDescriptor TipoProvenienza { get; protected set; }  
        public ComboControlDescriptor TipoValorizzazione { get; protected set; }        
        public CodeControlDescriptor DepositoProvenienza { get; protected set; }
        public CodeControlDescriptor IncrementaRevisione { get; protected set; }
        public ComboControlDescriptor TipoSostituzione { get; protected set; }
        /// <summary>
        /// Plain ControlDescriptor; it is only made editable for a 'mantieni' substitution in the
        /// cases tested in OnDataChanged.
        /// </summary>
        public ControlDescriptor MantieniDatiQuantita { get; protected set; }



        /// <summary>
        /// Grid of affected rows; OnInit forbids adding and deleting, and the kit and bundle types
        /// hide two of its columns.
        /// </summary>
        public GridControlDescriptor RigheDistinte { get; protected set; }
         /// <summary>
         /// Outcome results; the negative list is shown only when the entity's EsitoNegativo holds
         /// data, and the positive list opens a card when the user selects a row.
         /// </summary>
         public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }
 

       
        #endregion       
        #region Events



        /// <summary>
        /// Sets up the descriptors once: calls the base first, creates the command, then gives each
        /// code control its lookup view and, where needed, a filter delegate that runs each time
        /// the lookup is browsed.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Created after base.OnInit so the base setup is complete before the command exists.
            mServerCommand = CreateCommand<WizardCommand>();

            // These view names are defaults; ImpostaRigaLegame and ImpostaRigaLegameSostituzione
            // replace them according to the chosen child kind.
            Materiale.ViewName = "AnagraficaArticoli";
            Materiale.BrowserFilter = Materiale_BrowserFilter;
            Fase.ViewName = "AnagraficaFasi";

            MaterialeSostituzione.ViewName = "AnagraficaArticoli";
            MaterialeSostituzione.BrowserFilter = MaterialeSostituzione_BrowserFilter;
            FaseSostituzione.ViewName = "AnagraficaFasi";
            DepositoProvenienza.ViewName = "Depositi";
            
            // Both range ends start on the semifinished view; OnDataChanged switches them to the
            // kit or bundle view when TipoDistinta changes.
            DistintaBaseDa.ViewName = "AnagraficaSemilavorati1";
            DistintaBaseA.ViewName = "AnagraficaSemilavorati1";
            IdRevisioneSostituzione.ViewName = "RevisioneDistintaBase";
            IdRevisioneCodiceFiglio.ViewName = "RevisioneDistintaBase";

            // Revision lookups are filtered by the child code currently in the entity, so they
            // list revisions of that code only.
            IdRevisioneSostituzione.BrowserFilter = IdRevisioneSostituzione_BrowserFilter;
            IdRevisioneCodiceFiglio.BrowserFilter = IdRevisioneCodiceFiglio_BrowserFilter;

            // Range lookups are filtered by the entity's TipoDistinta at browse time.
            DistintaBaseDa.BrowserFilter = DistintaBaseDa_BrowserFilter;
            DistintaBaseA.BrowserFilter = DistintaBaseA_BrowserFilter;

            // The row grid only displays the records the wizard produces; users cannot edit its
            // membership.
            RigheDistinte.AllowDelete = false;
            RigheDistinte.AllowAddNew = false;
            // Selecting a row in the positive outcome list opens that record's card.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
        }

        /// <summary>
        /// After load, locks every editable field; each is unlocked again only when OnDataChanged
        /// reacts to a choice, starting with TipoDistinta.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The list runs from the modification kind down to the substitution fields, so nothing
            // can be edited until the user picks TipoDistinta.
            TipologiaModifica.IsReadOnly = true;
            TipoRigaLegame.IsReadOnly = true;
            Materiale.IsReadOnly = true;
            IdRevisioneCodiceFiglio.IsReadOnly = true;
            TipoFase.IsReadOnly = true;
            Fase.IsReadOnly = true;
            DistintaBaseDa.IsReadOnly = true;
            DistintaBaseA.IsReadOnly = true;
            TipoProvenienza.IsReadOnly = true;
            TipoValorizzazione.IsReadOnly = true;
            DepositoProvenienza.IsReadOnly = true;
            IncrementaRevisione.IsReadOnly = true;
            TipoRigaLegameSostituzione.IsReadOnly = true;
            MaterialeSostituzione.IsReadOnly = true;
            IdRevisioneSostituzione.IsReadOnly = true;
            TipoFaseSostituzione.IsReadOnly = true;
            FaseSostituzione.IsReadOnly = true;
            TipoSostituzione.IsReadOnly = true;
            MantieniDatiQuantita.IsReadOnly = true;
            
        }

        /// <summary>
        /// Cascades a change of one entity property into dependent resets and read-only switches;
        /// the order is TipoDistinta, then TipoModifica, then TipoOperazione, then
        /// TipoSostituzione. Writing to an entity property here may fire this handler again for
        /// that property, which then runs its own case.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // The type of record chosen sets which modification kinds are allowed, the range
                // lookup views and the grid columns.
                case nameof(RevisioneDistintaBaseEntity.TipoDistinta):

                    // Hidden columns are cleared first, so only the kit and bundle cases below add
                    // any; other types show every column.
                    RigheDistinte.HiddenColumns.Clear();

                    switch (Entity.TipoDistinta)
                    {
                        // Plain type: no modification kind can be chosen, the range and origin
                        // fields stay locked, and TipoModifica is reset to Nessuna.
                        case TipoDistintaBase.DistintaBase:
                            TipologiaModifica.IsReadOnly = true;
                            Entity.TipoModifica = TipoModificaRevsioneDistinaBase.Nessuna;
                            DistintaBaseDa.IsReadOnly = true;
                            DistintaBaseA.IsReadOnly = true;
                            TipoRigaLegame.IsReadOnly = true;
                            Materiale.IsReadOnly = true;
                            TipoFase.IsReadOnly = true;
                            Fase.IsReadOnly = true;
                            TipoProvenienza.IsReadOnly = true;
                            TipoValorizzazione.IsReadOnly = true;
                            DepositoProvenienza.IsReadOnly = true;
                            IncrementaRevisione.IsReadOnly = true;
                       
                            break;

                        // Semifinished type: every modification kind is allowed, the range uses
                        // the semifinished view, and the revision increment is editable only when
                        // the entity manages revisions.
                        case TipoDistintaBase.Semilavorato:
                            TipologiaModifica.IsReadOnly = false;
                            // Clears the kind locks that a previous kit or bundle choice added, so
                            // codice_figlio becomes choosable again.
                            this.TipologiaModifica.ReadonlyValues.Clear();
                            Entity.TipoModifica = TipoModificaRevsioneDistinaBase.Nessuna;
                            TipoRigaLegame.IsReadOnly = true;
                            Materiale.IsReadOnly = true;
                            TipoFase.IsReadOnly = true;
                            Fase.IsReadOnly = true;
                            DistintaBaseDa.IsReadOnly = false;
                            DistintaBaseA.IsReadOnly = false;
                            DistintaBaseDa.ViewName = "AnagraficaSemilavorati1";
                            DistintaBaseA.ViewName = "AnagraficaSemilavorati1";
                            TipoProvenienza.IsReadOnly = false;
                            TipoValorizzazione.IsReadOnly = false;
                            DepositoProvenienza.IsReadOnly = false;
                            // For example, with GestioneRevisioni false the increment control
                            // stays read-only.
                            IncrementaRevisione.IsReadOnly = !Entity.GestioneRevisioni;
 
                            break;

                        // Kit type: codice_figlio is locked out of the modification kinds, the
                        // range uses the kit view, origin type and revision increment stay locked,
                        // and the revision and origin columns are hidden.
                        case TipoDistintaBase.DistintaBaseKit:
                            TipologiaModifica.IsReadOnly = false;
                            // ReadonlyValues holds enum values as strings of their integer, so
                            // codice_figlio is stored as its number written out by ToString.
                            this.TipologiaModifica.ReadonlyValues.Add(((int)TipoModificaRevsioneDistinaBase.codice_figlio).ToString());
                            Entity.TipoModifica = TipoModificaRevsioneDistinaBase.Nessuna;
                            TipoRigaLegame.IsReadOnly = true;
                            Materiale.IsReadOnly = true;
                            TipoFase.IsReadOnly = true;
                            Fase.IsReadOnly = true;
                            DistintaBaseDa.IsReadOnly = false;
                            DistintaBaseA.IsReadOnly = false;
                            // The range lookup switches to the kit view; the range filter also
                            // narrows by TipoDistinta.
                            DistintaBaseDa.ViewName = "AnagraficaKit";
                            DistintaBaseA.ViewName = "AnagraficaKit";
                            TipoProvenienza.IsReadOnly = true;
                            TipoValorizzazione.IsReadOnly = false;
                            DepositoProvenienza.IsReadOnly = false;
                            IncrementaRevisione.IsReadOnly = true;
                           
                            // nameof keeps the hidden column names tied to the
                            // RigaRevisioneDistintaBase property names.
                            RigheDistinte.HiddenColumns.Add(nameof(RigaRevisioneDistintaBase.IdRevisione));
                            RigheDistinte.HiddenColumns.Add(nameof(RigaRevisioneDistintaBase.Provenienza));

                            break;

                        // Bundle type: same rules as the kit type, but the range uses the bundle
                        // view.
                        case TipoDistintaBase.DistintaBaseBundle:
                            TipologiaModifica.IsReadOnly = false;
                            this.TipologiaModifica.ReadonlyValues.Add(((int)TipoModificaRevsioneDistinaBase.codice_figlio).ToString());
                            Entity.TipoModifica = TipoModificaRevsioneDistinaBase.Nessuna;
                            TipoRigaLegame.IsReadOnly = true;
                            Materiale.IsReadOnly = true;
                            TipoFase.IsReadOnly = true;
                            Fase.IsReadOnly = true;
                            DistintaBaseDa.IsReadOnly = false;
                            DistintaBaseA.IsReadOnly = false;
                            DistintaBaseDa.ViewName = "AnagraficaBundle";
                            DistintaBaseA.ViewName = "AnagraficaBundle";
                            TipoProvenienza.IsReadOnly = true;
                            TipoValorizzazione.IsReadOnly = false;
                            DepositoProvenienza.IsReadOnly = false;
                            IncrementaRevisione.IsReadOnly = true;
                          
                            RigheDistinte.HiddenColumns.Add(nameof(RigaRevisioneDistintaBase.IdRevisione));
                            RigheDistinte.HiddenColumns.Add(nameof(RigaRevisioneDistintaBase.Provenienza));

                            break;

                    }

                    // Both row-kind setups depend on TipoDistinta, so they are recomputed after it
                    // changes; each also resets the revision controls it owns.
                    ImpostaRigaLegame();
                    ImpostaRigaLegameSostituzione();
                    break;

                // A new modification kind resets the operation and substitution to Nessuna and
                // locks every replacement field; the switch below then unlocks the left-hand
                // fields for that kind.
                case nameof(RevisioneDistintaBaseEntity.TipoModifica):
                    // Setting TipoOperazione here can fire the TipoOperazione case, which also
                    // locks the replacement fields.
                    Entity.TipoOperazione = TipoOperazioneRevisioneDistintaBase.Nessuna;
                    Entity.TipoSostituzione = TipoSostituzioneRevisioneDistintaBase.Nessuna;                    
                    TipoRigaLegameSostituzione.IsReadOnly = true;
                    MaterialeSostituzione.IsReadOnly = true;
                    IdRevisioneSostituzione.IsReadOnly = true;
                    TipoFaseSostituzione.IsReadOnly = true;
                    FaseSostituzione.IsReadOnly = true;
                    TipoSostituzione.IsReadOnly = true;
                    MantieniDatiQuantita.IsReadOnly = true;
                   

                    // Each branch sets IdRevisioneCodiceFiglio to 0, so a revision picked for an
                    // earlier child is never kept across a change of kind.
                    switch (Entity.TipoModifica)
                    {
                        // No modification: every child and phase field is locked.
                        case TipoModificaRevsioneDistinaBase.Nessuna:
                            TipoRigaLegame.IsReadOnly = true;
                            Materiale.IsReadOnly = true;
                            IdRevisioneCodiceFiglio.IsReadOnly = true;
                            TipoFase.IsReadOnly = true;
                            Fase.IsReadOnly = true;
                            Entity.IdRevisioneCodiceFiglio = 0;

                            break;

                        // Materials: the child kind becomes editable; material and child revision
                        // stay locked while the child kind is MateriaPrima.
                        case TipoModificaRevsioneDistinaBase.Materiali:
                            TipoRigaLegame.IsReadOnly = false;

                            // The same MateriaPrima rule is applied in ImpostaRigaLegame, which
                            // also locks the material for that kind.
                            if (Entity.TipoFiglio != TipoRigaLegameDistintaBase.MateriaPrima)
                            {
                                Materiale.IsReadOnly = false;
                                // The child revision is editable only when the entity manages
                                // revisions.
                                IdRevisioneCodiceFiglio.IsReadOnly = !Entity.GestioneRevisioni;
                               
                            }
                            else
                            {
                                Materiale.IsReadOnly = true;
                                IdRevisioneCodiceFiglio.IsReadOnly = true;
                                
                            }

                            TipoFase.IsReadOnly = true;
                            Fase.IsReadOnly = true;
                            Entity.IdRevisioneCodiceFiglio = 0;
                           

                            break;

                        // Child-code change: the phase kind becomes editable, and the phase code
                        // unlocks only if a phase kind is already chosen.
                        case TipoModificaRevsioneDistinaBase.codice_figlio:
                            TipoRigaLegame.IsReadOnly = true;
                            Materiale.IsReadOnly = true;
                            IdRevisioneCodiceFiglio.IsReadOnly = true;
                            Entity.IdRevisioneCodiceFiglio = 0;
                            TipoFase.IsReadOnly = false;

                            // For example, with TipoFase at Nessuno the phase code stays locked
                            // until the TipoFase case unlocks it.
                            if (Entity.TipoFase != TipoFaseProduzione.Nessuno)
                            {
                                Fase.IsReadOnly = false;
                               

                            }
                            else
                            {
                                Fase.IsReadOnly = true;
                                
                            }

                            break;
                    }

                    break;

                // The operation decides whether the replacement fields on the right are usable.
                case nameof(RevisioneDistintaBaseEntity.TipoOperazione):
                    switch (Entity.TipoOperazione)
                    {
                        // No operation: clears the substitution kind and locks all replacement
                        // fields.
                        case TipoOperazioneRevisioneDistintaBase.Nessuna:
                            Entity.TipoSostituzione = TipoSostituzioneRevisioneDistintaBase.Nessuna;
                            TipoRigaLegameSostituzione.IsReadOnly = true;
                            MaterialeSostituzione.IsReadOnly = true;
                            IdRevisioneSostituzione.IsReadOnly = true;
                            TipoFaseSostituzione.IsReadOnly = true;
                            FaseSostituzione.IsReadOnly = true;
                            TipoSostituzione.IsReadOnly = true;
                            MantieniDatiQuantita.IsReadOnly = true;
                            Entity.IdRevisioneCodiceFiglio = 0;
                           

                            break;

                        // Replace: unlocks the replacement kind that fits the modification kind,
                        // the child kind for materials or the phase kind for a child-code change;
                        // the replacement code fields unlock only later from their own kind cases.
                        case TipoOperazioneRevisioneDistintaBase.Sostituzione:

                            // With TipoModifica at Nessuna neither branch runs, so the replacement
                            // fields keep the locks set when the modification kind changed.
                            if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Materiali)
                            {
                                TipoRigaLegameSostituzione.IsReadOnly = false;
                                MaterialeSostituzione.IsReadOnly = true;
                                IdRevisioneSostituzione.IsReadOnly = true;
                                TipoFaseSostituzione.IsReadOnly = true;
                                FaseSostituzione.IsReadOnly = true;

                            }
                            else if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.codice_figlio)
                            {
                                TipoRigaLegameSostituzione.IsReadOnly = true;
                                MaterialeSostituzione.IsReadOnly = true;
                                IdRevisioneSostituzione.IsReadOnly = true;
                                TipoFaseSostituzione.IsReadOnly = false;
                                FaseSostituzione.IsReadOnly = true;
                            }

                            // The substitution kind can always be chosen once the operation is a
                            // replace.
                            TipoSostituzione.IsReadOnly = false;

                            // Keeping the quantity data is offered only for a 'mantieni'
                            // substitution that is either a materials change or a child-code
                            // change where both the old and new phase kinds are flusso. For
                            // example, codice_figlio with TipoFase flusso and TipoFaseSostituzione
                            // Nessuno leaves it locked.
                            if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.mantieni)
                            {
                                if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Materiali ||
                                   (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.codice_figlio &&
                                    Entity.TipoFase == TipoFaseProduzione.flusso &&
                                    Entity.TipoFaseSostituzione == TipoFaseProduzione.flusso))
                                {
                                    MantieniDatiQuantita.IsReadOnly = false;
                                }
                                else
                                {
                                    MantieniDatiQuantita.IsReadOnly = true;
                                }
                            }
                            else
                            {
                                MantieniDatiQuantita.IsReadOnly = true;
                            }

                            break;

                        // Deletion: same locks and reset as Nessuna, without clearing the child
                        // revision.
                        case TipoOperazioneRevisioneDistintaBase.Cancellazione:
                            Entity.TipoSostituzione = TipoSostituzioneRevisioneDistintaBase.Nessuna;
                            TipoRigaLegameSostituzione.IsReadOnly = true;
                            MaterialeSostituzione.IsReadOnly = true;
                            IdRevisioneSostituzione.IsReadOnly = true;
                            TipoFaseSostituzione.IsReadOnly = true;
                            FaseSostituzione.IsReadOnly = true;
                            TipoSostituzione.IsReadOnly = true;
                            MantieniDatiQuantita.IsReadOnly = true;
                           
                            break;
                    }

                    break;

                // Re-evaluates whether the keep-quantity option may be edited, using the same rule
                // as the replace operation.
                case nameof(RevisioneDistintaBaseEntity.TipoSostituzione):

                    if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.mantieni)
                    {
                        if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Materiali ||
                                   (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.codice_figlio &&
                                    Entity.TipoFase == TipoFaseProduzione.flusso &&
                                    Entity.TipoFaseSostituzione == TipoFaseProduzione.flusso))
                        {
                            MantieniDatiQuantita.IsReadOnly = false;
                            // When the option stays editable this break leaves the case at once,
                            // so the reset below is skipped and MantieniDatiQuantita keeps its
                            // current value.
                            break;
                        }
                        else
                        {
                            MantieniDatiQuantita.IsReadOnly = true;
                        }
                    }
                    else
                    {
                        MantieniDatiQuantita.IsReadOnly = true;
                    }

                    // Reached only when the option is locked; sets it to false so a hidden choice
                    // is not carried forward.
                    Entity.MantieniDatiQuantita = false;
                    break;

                // A new child kind rebuilds the lookup setup and clears the child code, since a
                // code picked from the old view may not fit the new kind.
                case nameof(RevisioneDistintaBaseEntity.TipoFiglio):
                    ImpostaRigaLegame();
                    Entity.CodiceFiglio = string.Empty;
                    break;

                // Same as the child kind case, for the replacement side.
                case nameof(RevisioneDistintaBaseEntity.TipoFiglioSostituzione):
                    ImpostaRigaLegameSostituzione();
                    Entity.CodiceFiglioSostituzione = string.Empty;
                    break;

                // Changing the phase kind clears the phase code; the code is editable only when a
                // phase kind is chosen.
                case nameof(RevisioneDistintaBaseEntity.TipoFase):
                    Entity.CodiceFase = string.Empty;
                    if (Entity.TipoFase == TipoFaseProduzione.Nessuno)
                    {
                        Fase.IsReadOnly = true;
                    }
                    else
                    {
                        Fase.IsReadOnly = false;
                    }

                    break;

                // Same as the phase kind case, for the replacement side, followed by the
                // keep-quantity check because its rule depends on this phase kind.
                case nameof(RevisioneDistintaBaseEntity.TipoFaseSostituzione):
                    Entity.CodiceFaseSostituzione = string.Empty;
                    if (Entity.TipoFaseSostituzione == TipoFaseProduzione.Nessuno)
                    {
                        FaseSostituzione.IsReadOnly = true;
                    }
                    else
                    {
                        FaseSostituzione.IsReadOnly = false;
                    }

                    // Same rule and same early break as the TipoSostituzione case: the option
                    // keeps its value only when it stays editable.
                    if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.mantieni)
                    {
                        if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Materiali ||
                                   (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.codice_figlio &&
                                    Entity.TipoFase == TipoFaseProduzione.flusso &&
                                    Entity.TipoFaseSostituzione == TipoFaseProduzione.flusso))
                        {
                            MantieniDatiQuantita.IsReadOnly = false;
                            break;
                        }
                        else
                        {
                            MantieniDatiQuantita.IsReadOnly = true;
                        }
                    }
                    else
                    {
                        MantieniDatiQuantita.IsReadOnly = true;
                    }

                    // Reached only when the option is locked.
                    Entity.MantieniDatiQuantita = false;

                    break;

                // A new child code makes any picked child revision stale, so it is reset to 0.
                case nameof(RevisioneDistintaBaseEntity.CodiceFiglio):
                    Entity.IdRevisioneCodiceFiglio = 0;
                    break;
            }


        }



        /// <summary>
        /// Blocks the LastPhase action in every state; every other action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "LastPhase")
                return false;

            return true;
        }


        /// <summary>
        /// Returns an empty message list for every action.
        /// </summary>
        protected override Pellarex.EstroAF.MessageList OnBeforeAction(string action)
        {
            return new MessageList();
        }

        /// <summary>
        /// Runs the base action first; the CMVisualizzaDistintaBase command then opens the card of
        /// the grid's current row.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action.Equals("CMVisualizzaDistintaBase"))
            {
                // The 'as' cast with the null check means nothing happens when no row is selected
                // or the row is of another type.
                RigaRevisioneDistintaBase r = RigheDistinte.CurrentItem as RigaRevisioneDistintaBase;
                if (r != null)
                {
                    ClientCommand.ShowCard("GestioneDistintaBase", r.IdDistinta);
                }
            }
        }

        /// <summary>
        /// Runs after the wizard moves phase; Entity.CurrentState names the step just reached.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            // LastPhase is listed here though OnAllowAction blocks it.
            if (action.Equals("NextPhase") || action.Equals("LastPhase"))
            {


                // States other than the two below need no extra work.
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":

                        // On the control-list step only negative findings are shown.
                        ListaControlloResult.ShowPositiveResult = false;

                        // A null list and an empty master are both treated as no errors, and an
                        // info message tells the user the check passed.
                        if ((Entity.ListaControlloNegativo == null) || (Entity.ListaControlloNegativo.Master.IsEmpty))
                        {
                            MessageList ml = new MessageList();
                            ml.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Revisione Distinta Base", -1), ml);
                        }
                        break;

                    // On the outcome step the negative results are shown only if there are any.
                    case "Esito":

                        // Same null-or-empty test as the control-list step, applied to
                        // EsitoNegativo.
                        if ((Entity.EsitoNegativo == null) || (Entity.EsitoNegativo.Master.IsEmpty))
                        {
                            EsitoResult.ShowNegativeResult = false;
                        }
                        else
                        {
                            EsitoResult.ShowNegativeResult = true;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the child kind setup for the left side: which row kinds the combo hides, which
        /// lookup view the material uses, and whether material and child revision are editable.
        /// Called when TipoDistinta or TipoFiglio changes.
        /// </summary>
        private void ImpostaRigaLegame()
        {
            // Starts from no hidden kinds, so hides from a previous record type do not pile up.
            TipoRigaLegame.HiddenValues.Clear();
            // The child revision is reset and locked first; only the semifinished and finished
            // kinds below unlock it.
            IdRevisioneCodiceFiglio.IsReadOnly = true;
            Entity.IdRevisioneCodiceFiglio = 0;
            Materiale.IsReadOnly = false;
            // MANODOPERA is hidden for every record type.
            TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.MANODOPERA);

            // Kit and bundle also hide LISTINO_COSTI and ProdottoFinito; other types hide Costo
            // instead. For example, a kit hides MANODOPERA, LISTINO_COSTI and ProdottoFinito.
            if (Entity.TipoDistinta == TipoDistintaBase.DistintaBaseKit || Entity.TipoDistinta == TipoDistintaBase.DistintaBaseBundle)
            {
                TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.LISTINO_COSTI);
                TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.ProdottoFinito);
             
            }
            else
            {
                TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.Costo);               
            }

            // Picks the material lookup view for the chosen child kind; kinds not listed keep the
            // view set before.
            switch (Entity.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Costo:
                    Materiale.ViewName = "AnagraficaServizi";
                    break;
                case TipoRigaLegameDistintaBase.Semilavorato:
                case TipoRigaLegameDistintaBase.ProdottoFinito:
                    Materiale.ViewName = "AnagraficaSemilavorati3";
                    IdRevisioneCodiceFiglio.IsReadOnly = !Entity.GestioneRevisioni;
                    break;

                // MateriaPrima locks the material; its view is the articles-and-services view for
                // a kit and the articles view otherwise.
                case TipoRigaLegameDistintaBase.MateriaPrima:
                    Materiale.IsReadOnly = true;
                    if (Entity.TipoDistinta == TipoDistintaBase.DistintaBaseKit)
                    {
                        Materiale.ViewName = "AnagraficaArticoliServizi";
                    } else
                    {
                        Materiale.ViewName = "AnagraficaArticoli";
                    }
                    break;

                case TipoRigaLegameDistintaBase.Componente:
                    Materiale.ViewName = "AnagraficaArticoli";
                    break;

                case TipoRigaLegameDistintaBase.LISTINO_COSTI:
                    Materiale.ViewName = "AnagraficaCosti";
                    break;

                // MANODOPERA locks the material and leaves its view unchanged.
                case TipoRigaLegameDistintaBase.MANODOPERA:
                    Materiale.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Mirror of ImpostaRigaLegame for the replacement side, driven by TipoFiglioSostituzione;
        /// unlike the left side it does not reset the replacement revision value.
        /// </summary>
        private void ImpostaRigaLegameSostituzione()
        {
            TipoRigaLegameSostituzione.HiddenValues.Clear();
            IdRevisioneSostituzione.IsReadOnly = true;
            MaterialeSostituzione.IsReadOnly = false;
            TipoRigaLegameSostituzione.HiddenValues.Add((int)TipoRigaLegameDistintaBase.MANODOPERA);
            if (Entity.TipoDistinta == TipoDistintaBase.DistintaBaseKit || Entity.TipoDistinta == TipoDistintaBase.DistintaBaseBundle)
            {
                TipoRigaLegameSostituzione.HiddenValues.Add((int)TipoRigaLegameDistintaBase.LISTINO_COSTI);
                TipoRigaLegameSostituzione.HiddenValues.Add((int)TipoRigaLegameDistintaBase.ProdottoFinito);
            }
            else
            {
                TipoRigaLegameSostituzione.HiddenValues.Add((int)TipoRigaLegameDistintaBase.Costo);
            }

            // Same mapping from child kind to lookup view and locks as the left side.
            switch (Entity.TipoFiglioSostituzione)
            {
                case TipoRigaLegameDistintaBase.Costo:
                    MaterialeSostituzione.ViewName = "AnagraficaServizi";
                    break;

                case TipoRigaLegameDistintaBase.Semilavorato:
                case TipoRigaLegameDistintaBase.ProdottoFinito:
                    MaterialeSostituzione.ViewName = "AnagraficaSemilavorati3";
                    IdRevisioneSostituzione.IsReadOnly = !Entity.GestioneRevisioni;
                    break;

                case TipoRigaLegameDistintaBase.MateriaPrima:
                    MaterialeSostituzione.IsReadOnly = true;
                    if (Entity.TipoDistinta == TipoDistintaBase.DistintaBaseKit)
                    {
                        MaterialeSostituzione.ViewName = "AnagraficaArticoliServizi";
                    }
                    else
                    {
                        MaterialeSostituzione.ViewName = "AnagraficaArticoli";
                    }
                    break;

                case TipoRigaLegameDistintaBase.Componente:
                    MaterialeSostituzione.ViewName = "AnagraficaArticoli";
                    break;

                case TipoRigaLegameDistintaBase.LISTINO_COSTI:
                    MaterialeSostituzione.ViewName = "AnagraficaCosti";
                    break;

                case TipoRigaLegameDistintaBase.MANODOPERA:
                    MaterialeSostituzione.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// Narrows the material lookup by child kind: semifinished and finished kinds both list
        /// records of the Semilavorato type, told apart by the DistintaGhost flag.
        /// </summary>
        protected virtual void Materiale_BrowserFilter(BrowserFilterArg arg)
        {
            switch (Entity.TipoFiglio)
            {
                // Semilavorato lists records with DistintaGhost true; ProdottoFinito below lists
                // those with it false.
                case TipoRigaLegameDistintaBase.Semilavorato:
                   arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Semilavorato));
                   arg.Filters.Add(new DataParameter("DistintaGhost", "DistintaGhost", "PRDSemilavoratiDistinta", DataType.Boolean, Operator.Equal, true));
                    break;

                case TipoRigaLegameDistintaBase.ProdottoFinito:
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Semilavorato));
                    arg.Filters.Add(new DataParameter("DistintaGhost", "DistintaGhost", "PRDSemilavoratiDistinta", DataType.Boolean, Operator.Equal, false));
                    break;

                // Raw materials and components are narrowed to articles marked da_produrre, and
                // only when the record type being revised is Semilavorato; other types add no
                // filter.
                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.Componente:
                    if (Entity.TipoDistinta == TipoDistintaBase.Semilavorato)
                    {
                        arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoArticoloProduzione.da_produrre));
                    }
                    break;
            }
        }

        /// <summary>
        /// Same filters as Materiale_BrowserFilter, keyed on the replacement child kind.
        /// </summary>
        protected virtual void MaterialeSostituzione_BrowserFilter(BrowserFilterArg arg)
        {
            switch (Entity.TipoFiglioSostituzione)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Semilavorato));
                    arg.Filters.Add(new DataParameter("DistintaGhost", "DistintaGhost", "PRDSemilavoratiDistinta", DataType.Boolean, Operator.Equal, true));
                    break;

                case TipoRigaLegameDistintaBase.ProdottoFinito:
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Semilavorato));
                    arg.Filters.Add(new DataParameter("DistintaGhost", "DistintaGhost", "PRDSemilavoratiDistinta", DataType.Boolean, Operator.Equal, false));
                    break;

                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.Componente:
                    if (Entity.TipoDistinta == TipoDistintaBase.Semilavorato)
                    {
                        arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoArticoloProduzione.da_produrre));
                    }
                    break;
            }
        }

        /// <summary>
        /// Both range ends list only records whose TipoDistinta equals the entity's, read when the
        /// lookup opens.
        /// </summary>
        private void DistintaBaseDa_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)Entity.TipoDistinta));
        }

        private void DistintaBaseA_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)Entity.TipoDistinta));
        }

        /// <summary>
        /// Lists revisions of the replacement child code; if that code is empty the filter compares
        /// against an empty string.
        /// </summary>
        private void IdRevisioneSostituzione_BrowserFilter(BrowserFilterArg arg)
        {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.CodiceFiglioSostituzione));
        }

        /// <summary>
        /// Lists revisions of the current child code, read from the entity when the lookup opens.
        /// </summary>
        private void IdRevisioneCodiceFiglio_BrowserFilter(BrowserFilterArg arg)
        {
                arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.CodiceFiglio));
        }

        /// <summary>
        /// Opens the card for a selected positive outcome row, choosing the card by TipoDistinta;
        /// rows of another type are ignored.
        /// </summary>
        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            TestaEsitoPositivoRevisioneDistintaBase distintaBase = arg.CurrentItem as TestaEsitoPositivoRevisioneDistintaBase;

            if (distintaBase != null)
            {
                // Keeps the results window open so the user can open further cards.
                arg.CloseWindow = false;

                switch (Entity.TipoDistinta)
                {
                    case TipoDistintaBase.DistintaBase:
                        ClientCommand.ShowCard("GestioneDistintaBase", distintaBase.IdDistinta);
                        break;
                    case TipoDistintaBase.DistintaBaseKit:
                        ClientCommand.ShowCard("GestioneDistintaBaseKit", distintaBase.IdDistinta);
                        break;
                    case TipoDistintaBase.DistintaBaseBundle:
                        ClientCommand.ShowCard("GestioneDistintaBaseBundle", distintaBase.IdDistinta);
                        break;


                    // Semilavorato and any other type use the plain card, like DistintaBase.
                    default:
                        ClientCommand.ShowCard("GestioneDistintaBase", distintaBase.IdDistinta);
                        break;
                } 
            }
        }

       
        #endregion

    }

}
#endregion
