/*
 * Drives an editing form for a PianiRibaltamentoEntity through combo, code and grid control
 * descriptors. OnInit creates the server command, hides origin and destination types according to
 * the Produzione license, and assigns lookup views, masks and browser-filter callbacks. After data
 * loads, and whenever the origin type, destination type or a destination sub-type changes,
 * AbilitaControlli recomputes read-only states and hidden grid columns. It also blanks entity
 * fields that do not fit the chosen combination. Edits to a cost center, a commessa or a causale
 * pull defaults through AlbeTorAnalitica using mServerCommand's AlbeTor, so OnInit must run before
 * any change handler fires.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    /// <summary>
    /// The descriptor properties are not assigned in this class, yet OnInit dereferences every one
    /// of them, so something must set them before OnInit runs.
    /// </summary>
    public class PianiRibaltamentoManager : UIManagerBase
    {
        #region campi
        /// <summary>
        /// Set once in OnInit. Every AlbeTorAnalitica lookup in the change handlers passes its
        /// AlbeTor, so it stays null until OnInit has run.
        /// </summary>
        protected CardCommand mServerCommand;
        #endregion

        public PianiRibaltamentoManager()
        { }

        /// <summary>
        /// Hides the base Entity with a typed view by casting mEntity on each read. A base entity
        /// of another type makes this cast throw InvalidCastException.
        /// </summary>
        public new PianiRibaltamentoEntity Entity => (PianiRibaltamentoEntity)mEntity;

        /// <summary>
        /// The origin and destination type combos. Their hidden values are rebuilt by
        /// GestisciAbilitazioneModuli, and selecting in them raises the
        /// "TipoOrigine"/"TipoDestinazione" changes handled in OnDataChanged.
        /// </summary>
        public ComboControlDescriptor TipologiaOrigine { get; protected set; }
        public ComboControlDescriptor TipologiaDestinazione { get; protected set; }

        public CodeControlDescriptor CodConto { get; protected set; }
        public CodeControlDescriptor CodContoAnalitico { get; protected set; }     

        public CodeControlDescriptor CentroDiCosto { get; protected set; }
        public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

        public CodeControlDescriptor Commessa { get; protected set; }
        public CodeControlDescriptor Sottocommessa { get; protected set; }

        /// <summary>
        /// The grid of plan rows. HiddenColumns is rebuilt on every AbilitaControlli call, and the
        /// row-level browser filters read its CurrentItem.
        /// </summary>
        public GridControlDescriptor RigheRibaltamento { get; protected set; }

        public ComboControlDescriptor TipoContoDest { get; protected set; }
        public ComboControlDescriptor TipoContoAnaliticoDest { get; protected set; }

        public CodeControlDescriptor CodContoDestinazione { get; protected set; }
        public CodeControlDescriptor CodContoAnaliticoDestinazione { get; protected set; }
        public ComboControlDescriptor TipoSottoCDC { get; protected set; }
        public CodeControlDescriptor SottoCDCDest { get; protected set; }

        public CodeControlDescriptor CausaleAnalitica { get; protected set; }
        public ComboControlDescriptor TipoSottoCommessa { get; protected set; }
        public CodeControlDescriptor SottocommessaDest { get; protected set; }
        public CodeControlDescriptor StatoCommessa { get; protected set; }
        public ComboControlDescriptor TipoRipartizione { get; protected set; }
       
        public CodeControlDescriptor LineaProdottoDest { get; protected set; }
        public CodeControlDescriptor LineaBusinessDest { get; protected set; }
        public ComboControlDescriptor TipoLineaProdottoDest { get; protected set; }
        public ComboControlDescriptor TipoLineaBusinessDest { get; protected set; }
        public ControlDescriptor Storna { get; protected set; }
        public CodeControlDescriptor CausaleStorno { get; protected set; }
        public ComboControlDescriptor TipoRipartizioneStorno { get; protected set; }
        public CodeControlDescriptor SoloTransitori { get; protected set; }

        /// <summary>
        /// Lookup descriptors for columns inside grid rows. Their filters work on the grid's
        /// current row rather than on the header entity.
        /// </summary>
        public CodeControlDescriptor RigheRibaltamento_CentroDiCosto { get; protected set; }
        public CodeControlDescriptor RigheRibaltamento_Sottocentro { get; protected set; }
        public CodeControlDescriptor RigheRibaltamento_Commessa { get; protected set; }
        public CodeControlDescriptor RigheRibaltamento_Sottocommessa { get; protected set; }

        #region override
        public override void OnInit()
        {
            // The command is created first because every default lookup goes through its
            // AlbeTor.
            mServerCommand = CreateCommand<CardCommand>();

            // GestisciAbilitazioneModuli clears both HiddenValues lists before adding to them, so
            // the type combos never keep values hidden by an earlier call.
            GestisciAbilitazioneModuli();

            // Configurazione dei filtri e delle maschere per i campi di sinistra
            CodConto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto.ViewName = "PianoDeiContiSoloSottoconti";

            // This is only the initial view: ImpostaVisteConti switches it to the commessa view
            // whenever the origin becomes MovimentoCom.
            CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
            CodContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            CodContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
            // BrowserFilter receives a callback, not a filter, so the filter is built when the
            // lookup opens and reads the entity values current at that moment.
            CodContoAnalitico.BrowserFilter = CodContoAnalitico_BrowserFilter;

            CentroDiCosto.ViewName = "CentriCosto";
            CentroDiCosto.BrowserFilter = CentroDiCosto_BrowserFilter;

            SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
            SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

            // The header Commessa lookup gets no filter here, while the row-level Commessa lookup
            // set further down filters by state and ripartition.
            Commessa.ViewName = "Commesse";
            
            Sottocommessa.ViewName = "SottoCommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;

            // HiddenValues holds ints, so enum members are cast. The same two TipoContoAnalitico
            // values are removed from each of the four destination-type combos.
            TipoContoDest.HiddenValues.Add((int)TipoContoAnalitico.SottoConto);
            TipoContoDest.HiddenValues.Add((int)TipoContoAnalitico.Conto);

            // AbilitaControlli later adds or removes Mastro on this same list depending on the
            // origin type, so the list changes after init.
            TipoContoAnaliticoDest.HiddenValues.Add((int)TipoContoAnalitico.SottoConto);
            TipoContoAnaliticoDest.HiddenValues.Add((int)TipoContoAnalitico.Conto);

            TipoLineaProdottoDest.HiddenValues.Add((int)TipoContoAnalitico.SottoConto);
            TipoLineaProdottoDest.HiddenValues.Add((int)TipoContoAnalitico.Conto);

            TipoLineaBusinessDest.HiddenValues.Add((int)TipoContoAnalitico.SottoConto);
            TipoLineaBusinessDest.HiddenValues.Add((int)TipoContoAnalitico.Conto);

            // Configurazione dei filtri e delle maschere per i campi di destra
            CodContoDestinazione.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContoDestinazione.BrowserStart = UIUtility.BrowserStartPDC;
            CodContoDestinazione.ViewName = "PianoDeiContiSoloSottoconti";

            CodContoAnaliticoDestinazione.ViewName = "PianoContiAnaliticoSottCDC";
            CodContoAnaliticoDestinazione.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            CodContoAnaliticoDestinazione.BrowserStart = UIUtility.BrowserStartPDCA;
            // The destination analytic account reuses the source filter, so both lookups apply the
            // same validity-date restriction when AbilitaGestioneDateValidita is set.
            CodContoAnaliticoDestinazione.BrowserFilter = CodContoAnalitico_BrowserFilter;

            // Configurazione dei filtri di visione delle combobox sulla destra per dati analitici
            TipoSottoCDC.HiddenValues.Add((int)TipoContoAnalitico.SottoConto);

            // Unlike the four combos above, each of these two hides only one value: SottoConto for
            // TipoSottoCDC and Conto for TipoSottoCommessa.
            TipoSottoCommessa.HiddenValues.Add((int)TipoContoAnalitico.Conto);

            SottoCDCDest.ViewName = "SottoCentriDiCosto";

            SottocommessaDest.ViewName = "SottoCommesse";

            StatoCommessa.ViewName = "StatiCommesse";

            CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";


            LineaProdottoDest.ViewName = "LineeProdotto";
            LineaBusinessDest.ViewName = "UnitaBusiness";

            // CausaleStorno shares the causali view with CausaleAnalitica, but only CausaleStorno
            // gets a filter, which narrows by the plan's TipoRipartizione.
            CausaleStorno.ViewName = "CausaliAnaMovCommesse";
            CausaleStorno.BrowserFilter = CausaleStorno_BrowserFilter;

            // Configurazione dei filtri e delle maschere per i campi delle righe di ribaltamento
            RigheRibaltamento_CentroDiCosto.ViewName = "CentriCosto";
            // Each row-level lookup gets its own filter callback, evaluated against whichever row
            // is current when the lookup opens.
            RigheRibaltamento_CentroDiCosto.BrowserFilter = RigheRibaltamento_CentroDiCosto_BrowserFilter;

            RigheRibaltamento_Sottocentro.ViewName = "SottoCentriDiCosto";
            RigheRibaltamento_Sottocentro.BrowserFilter = RigheRibaltamento_Sottocentro_BrowserFilter;

            RigheRibaltamento_Commessa.ViewName = "Commesse";
            RigheRibaltamento_Commessa.BrowserFilter = RigheRibaltamento_Commessa_BrowserFilter;

            RigheRibaltamento_Sottocommessa.ViewName = "SottoCommesse";
            RigheRibaltamento_Sottocommessa.BrowserFilter = RigheRibaltamento_Sottocommessa_BrowserFilter;
          
        }

        /// <summary>
        /// The base load runs first so AbilitaControlli sees the loaded entity. When the entity's
        /// AbilitaControlli flag is set, this pass can also blank loaded fields that conflict with
        /// the record's origin and destination types.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaControlli();
        }

        /// <summary>
        /// Case labels are matched as plain strings against e.Property. Renaming an entity property
        /// makes its handler stop firing without any compile error.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoOrigine":
                case "TipoDestinazione":
                    // Read-only states are recomputed for the new types before any data is
                    // cleared, so the rest of this case works on an already adjusted form.
                    AbilitaControlli();

                    // If either type is undefined, all source fields and every row are discarded.
                    // Otherwise the rows are kept and only their inapplicable columns are blanked.
                    // For example, switching the destination to MovimentoCDC blanks Commessa and
                    // Sottocommessa in every row.
                    if (Entity.TipoOrigine == TipologiaRibaltamento.NonDefinito || Entity.TipoDestinazione == TipologiaRibaltamento.NonDefinito)
                    {
                        SvuotaControlli();
                    }
                    else
                    {
                        PulisciCampiRighe();
                    }

                    // Runs last. ImpostaVisteConti changes views only for the two movement types
                    // and leaves them as they were for any other type.
                    ImpostaVisteConti();                    
                    
                    break;
                case "CentroDiCosto":
                    OnDataChanged_CentroDiCosto();
                    break;
                case "Commessa":
                    OnDataChanged_Commessa();
                    break;
                // These sub-type and storno switches only alter which fields are editable and
                // which values are kept, so they share the AbilitaControlli path.
                case "TipoSottoCDCDestinzione":
                case "TipoSottoCommessaDestinazione":
                case "TipoLineaProdottoDestinazione":
                case "TipoLineaBusinessDestinazione":
                case "TipoContoContabileDestinazione":
                case "TipoContoAnaliticoDestinazione":
                case "StornaDaOrigine":                    
                    AbilitaControlli();
                    break;
                case "CausaleAnalitica":
                    OnDataChanged_CausaleAnalitica();
                    break;
                case "CausaleStorno":
                    OnDataChanged_CausaleStorno();
                    break;
            }
        }

        /// <summary>
        /// The base handler runs first. Then the property name is read through DataChangedEventArgs
        /// to dispatch the row-level default lookups.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // The "as" cast yields null when the current item is not a RigaPianoRibaltamento.
            // OnDataSlaveChanged_CodiceCDC ignores a null row.
            var currentRow = e.CurrentItem as RigaPianoRibaltamento;

            switch (((DataChangedEventArgs)e).Property)
            {
                case "CentroDiCosto":
                    OnDataSlaveChanged_CodiceCDC(currentRow);
                    break;
                case "Commessa":
                    OnDataSlaveChanged_CodCommessa(currentRow);
                    break;
            }
        }
        #endregion

        #region browser filter
        private void CausaleStorno_BrowserFilter(BrowserFilterArg arg)
        {
            // With ripartition Nessuno the causali list is unfiltered. Otherwise only causali
            // whose TipoRipartizione equals the plan's value are offered.
            if (Entity.TipoRipartizione != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, Entity.TipoRipartizione));
            }
        }

        private void CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            // When SoloTransitori is set, only cost centers of type Ribaltamento are offered.
            // Otherwise every cost center is listed.
            if (Entity.SoloTransitori)
            {
                arg.Filters.Add(new DataParameter("TipoCentroDiCosto", "TipoCentroDiCosto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoCentroDiCosto.Ribaltamento));
            }
        }

        private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts the sub-center matrix to the header's CentroDiCosto, so the list follows
            // the header center currently selected.
            arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
        }

        private void CodContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            // Without validity-date management no filter is added and every account is offered.
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern joins the two parameters below by their first-argument names with
                // OR. An account passes if its FineValidita is on or after the application date,
                // or if it has no end date at all.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
        }

        private void RigheRibaltamento_Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            // A commessa state narrows the list only when one is chosen on the header. A blank
            // state adds no condition.
            if (!string.IsNullOrWhiteSpace(Entity.StatoCommessa))
            {
                arg.Filters.Add(new DataParameter("CodStato", "CodStato", "ANACommesse", DataType.String, Operator.Equal, Entity.StatoCommessa));
            }

            // The plan ripartition maps to the commessa riparto type: Costo maps to Costi, and any
            // other value except Nessuno maps to Ricavi. Commesse marked Entrambi always pass
            // through the OR. For example, a Costo plan offers commesse with TipoRiparto Costi or
            // Entrambi.
            if (Entity.TipoRipartizione != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";

                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, Entity.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
            }
        }

        private void RigheRibaltamento_CentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            var currentRow = RigheRibaltamento.CurrentItem as RigaPianoRibaltamento;

            // Row cost centers are limited to those of type Interno, whatever the header settings
            // are.
            arg.Filters.Add(new DataParameter("TipoCentroDiCosto", "TipoCentroDiCosto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoCentroDiCosto.Interno));
        }

        private void RigheRibaltamento_Sottocentro_BrowserFilter(BrowserFilterArg arg)
        {
            var currentRow = RigheRibaltamento.CurrentItem as RigaPianoRibaltamento;

            // The sub-centers are filtered by the current row's own cost center, not the header's,
            // so each row lists only the sub-centers of its own center.
            arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, currentRow.CentroDiCosto));
        }

        private void RigheRibaltamento_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentRow = RigheRibaltamento.CurrentItem as RigaPianoRibaltamento;

            // Like the row sub-center filter, this lists only sub-commesse of the commessa chosen
            // in the current grid row.
            arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.Commessa));
        }
        #endregion

        #region metodi privati
        /// <summary>
        /// Gestione dei moduli
        /// </summary>
        private void GestisciAbilitazioneModuli()
        {
            // Both lists are cleared first so that the hidden set depends only on this call's
            // license checks and never accumulates.
            TipologiaOrigine.HiddenValues.Clear();
            TipologiaDestinazione.HiddenValues.Clear();

            // Conti is never offered as a destination type, only as an origin.
            TipologiaDestinazione.HiddenValues.Add((int)TipologiaRibaltamento.Conti);

            // Without the Produzione license, MovimentoCDC is removed from both combos.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                TipologiaOrigine.HiddenValues.Add((int)TipologiaRibaltamento.MovimentoCDC);
                TipologiaDestinazione.HiddenValues.Add((int)TipologiaRibaltamento.MovimentoCDC);
            }

            // MovimentoCom is governed by the same Produzione check, so the two movement types are
            // always shown or hidden together.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                TipologiaOrigine.HiddenValues.Add((int)TipologiaRibaltamento.MovimentoCom);
                TipologiaDestinazione.HiddenValues.Add((int)TipologiaRibaltamento.MovimentoCom);
            }
        }

        /// <summary>
        /// Alla modifica del centro di costo
        /// </summary>
        private void OnDataChanged_CentroDiCosto()
        {
            // The header sub-center is always reset on a center change: to the center's default
            // when it has one, otherwise to empty. A sub-center of the previous center therefore
            // never survives.
            if (!String.IsNullOrWhiteSpace(Entity.CentroDiCosto))
            {
                var centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);

                if (!String.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
                {
                    Entity.Sottocentro = centroDiCosto.SottoCentroDefault;
                }
                else
                {
                    Entity.Sottocentro = String.Empty;
                }
            }
            else
            {
                Entity.Sottocentro = String.Empty;
            }
        }

        /// <summary>
        /// Alla modifica della commessa
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            // Mirrors the cost-center handler: the sub-commessa becomes the commessa's default, or
            // empty when the commessa is blank or has no default.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                var commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);

                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = String.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = String.Empty;
            }
        }

        /// <summary>
        /// Alla modifica della causale
        /// </summary>
        private void OnDataChanged_CausaleAnalitica()
        {
            // Copies the causale's TipoRipartizione onto the plan, which then drives the
            // CausaleStorno and row Commessa filters. Blanking the causale leaves the last
            // ripartition in place.
            if (!string.IsNullOrWhiteSpace(Entity.CausaleAnalitica))
            {
                Entity.TipoRipartizione = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleAnalitica).TipoRipartizione;
            }
        }

        /// <summary>
        /// Alla modifica della causale di storno
        /// </summary>
        private void OnDataChanged_CausaleStorno()
        {
            // Copies the storno causale's ripartition into TipoRipartizioneStorno.
            // AbilitaControlli makes that field read-only when a storno causale is selectable, so
            // the value comes from here.
            if (!string.IsNullOrWhiteSpace(Entity.CausaleStorno))
            {
                Entity.TipoRipartizioneStorno = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, Entity.CausaleStorno).TipoRipartizione;
            }
        }

        /// <summary>
        /// Gestisce l'abilitazione dei controlli.
        /// </summary>
        private void AbilitaControlli()
        {
            // The first pass sets a baseline from the entity's AbilitaControlli flag. The block
            // further down overrides it only when that flag is true, so with the flag off every
            // field stays read-only and no entity data is cleared.
            CodConto.IsReadOnly = !Entity.AbilitaControlli;
            CodContoAnalitico.IsReadOnly = !Entity.AbilitaControlli;
            SoloTransitori.IsReadOnly = !Entity.AbilitaControlli;

            CentroDiCosto.IsReadOnly = !Entity.AbilitaControlli;
            // The sub-center lookup is gated on a center being present rather than on the flag.
            // The origin-type branch below can still override this gate.
            SottocentroDiCosto.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCosto);

            Commessa.IsReadOnly = !Entity.AbilitaControlli;
            Sottocommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            RigheRibaltamento.IsReadOnly = !Entity.AbilitaControlli;

            TipoContoDest.IsReadOnly = !Entity.AbilitaControlli;

            TipoContoAnaliticoDest.IsReadOnly = !Entity.AbilitaControlli;
            
            CodContoDestinazione.IsReadOnly = !Entity.AbilitaControlli;
            CodContoAnaliticoDestinazione.IsReadOnly = !Entity.AbilitaControlli;
            TipoSottoCDC.IsReadOnly = !Entity.AbilitaControlli;
            TipoSottoCommessa.IsReadOnly = !Entity.AbilitaControlli;
            SottoCDCDest.IsReadOnly = !Entity.AbilitaControlli;
            SottocommessaDest.IsReadOnly = !Entity.AbilitaControlli;
            StatoCommessa.IsReadOnly = !Entity.AbilitaControlli;
            CausaleAnalitica.IsReadOnly = !Entity.AbilitaControlli;
            
            TipoRipartizione.IsReadOnly = !Entity.AbilitaControlli;
            TipoLineaBusinessDest.IsReadOnly = !Entity.AbilitaControlli || !Entity.GestisciLineaBusiness;
            TipoLineaProdottoDest.IsReadOnly = !Entity.AbilitaControlli || !Entity.GestisciLineaProdotto;
            LineaProdottoDest.IsReadOnly = !Entity.AbilitaControlli;
            LineaBusinessDest.IsReadOnly = !Entity.AbilitaControlli;

            Storna.IsReadOnly = !Entity.AbilitaControlli;

            CausaleStorno.IsReadOnly = !Entity.AbilitaControlli;
            TipoRipartizioneStorno.IsReadOnly = !Entity.AbilitaControlli;

            // Hidden columns are rebuilt from scratch each call: first the product and business
            // line columns according to the flags, then the destination-specific columns added
            // below.
            RigheRibaltamento.HiddenColumns.Clear();

            if (!Entity.GestisciLineaProdotto)
            {
                RigheRibaltamento.HiddenColumns.Add("LineaProdotto");
            }

            if (!Entity.GestisciLineaBusiness)
            {
                RigheRibaltamento.HiddenColumns.Add("LineaBusiness");
            }

            // Later checks in this block can overwrite earlier settings on the same descriptor.
            // CodConto and CodContoAnalitico get their final state from the TipoOrigine == Conti
            // check, which runs last. For example, a MovimentoCom origin leaves CodConto read-only
            // with ContoContabile blanked, and CodContoAnalitico editable.
            if (Entity.AbilitaControlli)
            {                
                // Abilitazione dei controlli per la gestione di sinistra
                if (Entity.TipoOrigine == TipologiaRibaltamento.MovimentoCDC)
                {
                    Entity.ContoContabile = String.Empty;
                    CodConto.IsReadOnly = true;

                    SoloTransitori.IsReadOnly = false;

                    CentroDiCosto.IsReadOnly = false;
                    SottocentroDiCosto.IsReadOnly = false;

                    CodContoAnalitico.IsReadOnly = false;
                }
                else
                {
                    // For any origin other than MovimentoCDC, the header center and sub-center are
                    // cleared and locked, together with the transitori switch.
                    SoloTransitori.IsReadOnly = true;

                    Entity.CentroDiCosto = String.Empty;
                    CentroDiCosto.IsReadOnly = true;

                    Entity.Sottocentro = String.Empty;
                    SottocentroDiCosto.IsReadOnly = true;
                }

                if (Entity.TipoOrigine == TipologiaRibaltamento.MovimentoCom)
                {
                    Entity.ContoContabile = String.Empty;
                    CodConto.IsReadOnly = true;

                    Commessa.IsReadOnly = false;
                    Sottocommessa.IsReadOnly = false;

                    CodContoAnalitico.IsReadOnly = false;
                }
                else
                {
                    // For any origin other than MovimentoCom, the header commessa and sub-commessa
                    // are cleared and locked.
                    Entity.Commessa = String.Empty;
                    Commessa.IsReadOnly = true;

                    Entity.Sottocommessa = String.Empty;
                    Sottocommessa.IsReadOnly = true;
                }

                if (Entity.TipoOrigine == TipologiaRibaltamento.Conti)
                {
                    CodConto.IsReadOnly = false;
                    CodContoAnalitico.IsReadOnly = true;
                    Entity.ContoAnalitico = String.Empty;

                    // Mastro is hidden from the analytic destination type only while the origin is
                    // Conti. The else branch removes it again, so switching the origin restores
                    // it.
                    TipoContoAnaliticoDest.HiddenValues.Add((int)TipoContoAnalitico.Mastro);
                }
                else
                {
                    Entity.ContoContabile = String.Empty;
                    CodConto.IsReadOnly = true;

                    CodContoAnalitico.IsReadOnly = false;

                    TipoContoAnaliticoDest.HiddenValues.Remove((int)TipoContoAnalitico.Mastro);
                }

                // Abilitazione dei controlli per la gestione di destra
                if (Entity.TipoDestinazione == TipologiaRibaltamento.MovimentoCDC)
                {
                    // A MovimentoCDC destination unlocks the ripartition and the sub-center type.
                    // The grid hides the commessa columns, which PulisciCampiRighe also blanks for
                    // this destination.
                    TipoRipartizione.IsReadOnly = false;

                    TipoSottoCDC.IsReadOnly = false;

                    // The destination sub-center is kept only when its type is CentroDiCosto. Any
                    // other type clears it and locks the field.
                    if (Entity.TipoSottoCDCDestinzione == TipoDesinazioneRibaltamento.CentroDiCosto)
                    {
                        SottoCDCDest.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.SottoCDCDestinazione = String.Empty;
                        SottoCDCDest.IsReadOnly = true;
                    }

                    RigheRibaltamento.HiddenColumns.Add("Commessa");
                    RigheRibaltamento.HiddenColumns.Add("Sottocommessa");
                }
                else
                {
                    // For other destinations, the sub-center type is reset to NonDefinito and its
                    // value cleared, so stale CDC settings never persist.
                    TipoRipartizione.IsReadOnly = true;

                    TipoSottoCDC.IsReadOnly = true;
                    Entity.TipoSottoCDCDestinzione = TipoDesinazioneRibaltamento.NonDefinito;

                    Entity.SottoCDCDestinazione = String.Empty;
                    SottoCDCDest.IsReadOnly = true;
                }

                if (Entity.TipoDestinazione == TipologiaRibaltamento.MovimentoCom)
                {
                    // A MovimentoCom destination unlocks causale, state and sub-commessa type and
                    // locks the accounting account type. The grid hides the cost-center columns,
                    // consistent with PulisciCampiRighe.
                    CausaleAnalitica.IsReadOnly = false;
                    StatoCommessa.IsReadOnly = false;

                    TipoSottoCommessa.IsReadOnly = false;

                    if (Entity.TipoSottoCommessaDestinazione == TipoDesinazioneRibaltamento.CentroDiCosto)
                    {
                        SottocommessaDest.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.SottoCommessaDestinazione = String.Empty;
                        SottocommessaDest.IsReadOnly = true;
                    }

                    TipoContoDest.IsReadOnly = true;

                    RigheRibaltamento.HiddenColumns.Add("CentroDiCosto");
                    RigheRibaltamento.HiddenColumns.Add("Sottocentro");
                }
                else
                {
                    // For other destinations, every commessa-specific field is reset and locked,
                    // and the accounting account type becomes editable again.
                    Entity.CausaleAnalitica = String.Empty;
                    CausaleAnalitica.IsReadOnly = true;

                    Entity.StatoCommessa = String.Empty;
                    StatoCommessa.IsReadOnly = true;

                    Entity.TipoSottoCommessaDestinazione = TipoDesinazioneRibaltamento.NonDefinito;
                    TipoSottoCommessa.IsReadOnly = true;

                    Entity.SottoCommessaDestinazione = String.Empty;
                    SottocommessaDest.IsReadOnly = true;

                    TipoContoDest.IsReadOnly = false;
                }

                // The same rule applies to the analytic account, product line and business line
                // destinations: the value is kept and editable only while its type combo is
                // CentroDiCosto, otherwise it is cleared and locked.
                if (Entity.TipoContoAnaliticoDestinazione == TipoDesinazioneRibaltamento.CentroDiCosto)
                {
                    CodContoAnaliticoDestinazione.IsReadOnly = false;
                }
                else
                {
                    Entity.ContoAnaliticoDestinazione = String.Empty;
                    CodContoAnaliticoDestinazione.IsReadOnly = true;
                }

                if (Entity.TipoLineaProdottoDestinazione == TipoDesinazioneRibaltamento.CentroDiCosto)
                {
                    LineaProdottoDest.IsReadOnly = false;
                }
                else
                {
                    Entity.LineaProdottoDestinazione = String.Empty;
                    LineaProdottoDest.IsReadOnly = true;
                }

                if (Entity.TipoLineaBusinessDestinazione == TipoDesinazioneRibaltamento.CentroDiCosto)
                {
                    LineaBusinessDest.IsReadOnly = false;
                }
                else
                {
                    Entity.LineaBusinessDestinazione = String.Empty;
                    LineaBusinessDest.IsReadOnly = true;
                }

                // Storno is unavailable for a Conti origin. StornaDaOrigine is forced false there,
                // which sends the storno block below to its else branch and clears the storno
                // causale.
                if (Entity.TipoOrigine == TipologiaRibaltamento.Conti)
                {
                    Storna.IsReadOnly = true;
                    Entity.StornaDaOrigine = false;
                }
                else
                {
                    Storna.IsReadOnly = false;
                }

                // Gestione campi Storna
                if (Entity.StornaDaOrigine)
                {
                    // With a MovimentoCDC origin, the ripartition is entered directly and no
                    // causale is kept. With a MovimentoCom origin, a causale is chosen and
                    // OnDataChanged_CausaleStorno fills the locked ripartition. Any other origin
                    // leaves both fields at the baseline set at the top.
                    if (Entity.TipoOrigine == TipologiaRibaltamento.MovimentoCDC)
                    {
                        CausaleStorno.IsReadOnly = true;
                        Entity.CausaleStorno = string.Empty;

                        TipoRipartizioneStorno.IsReadOnly = false;
                    }
                    else if (Entity.TipoOrigine == TipologiaRibaltamento.MovimentoCom)
                    {
                        CausaleStorno.IsReadOnly = false;

                        TipoRipartizioneStorno.IsReadOnly = true;
                    }
                }
                else 
                {
                    // With storno off, the storno causale is cleared and both storno fields are
                    // locked.
                    CausaleStorno.IsReadOnly = true;
                    Entity.CausaleStorno = string.Empty;

                    TipoRipartizioneStorno.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Metodo per svuotare tutti i controlli
        /// </summary>
        private void SvuotaControlli()
        {
            // Resets the header source fields and discards every plan row, because none of them is
            // meaningful once either type is undefined.
            Entity.ContoContabile = String.Empty;
            Entity.ContoAnalitico = String.Empty;

            Entity.CentroDiCosto = String.Empty;
            Entity.Sottocentro = String.Empty;

            Entity.Sottocommessa = string.Empty;

            // The rows are first copied with ToList because standard .NET collections do not allow
            // removal while they are being enumerated.
            var righe = Entity.RighePianoRibaltamento.ToList();
            foreach (var riga in righe)
            {
                Entity.RighePianoRibaltamento.Remove(riga);
            }
        }

        /// <summary>
        /// Metodo per pulire i campi delle righe
        /// </summary>
        private void PulisciCampiRighe()
        {
            // Rows are kept and only the columns that AbilitaControlli hides for the destination
            // are blanked. Other destination types leave the rows untouched.
            if (Entity.TipoDestinazione == TipologiaRibaltamento.MovimentoCDC)
            {
                foreach (var riga in Entity.RighePianoRibaltamento)
                {
                    riga.Commessa = String.Empty;
                    riga.Sottocommessa = String.Empty;
                }
            }

            if (Entity.TipoDestinazione == TipologiaRibaltamento.MovimentoCom)
            {
                foreach (var riga in Entity.RighePianoRibaltamento)
                {
                    riga.CentroDiCosto = String.Empty;
                    riga.Sottocentro = String.Empty;
                }
            }
        }

        /// <summary>
        /// Metodo per impostare le viste specifiche per i conti analitici
        /// </summary>
        private void ImpostaVisteConti()
        {
            // Source and destination analytic account lookups each switch between the CDC and
            // commessa sub-account views. Origins or destinations of other types keep whichever
            // view was last set.
            switch (Entity.TipoOrigine)
            {
                case TipologiaRibaltamento.MovimentoCDC:
                    CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
                    break;
                case TipologiaRibaltamento.MovimentoCom:
                    CodContoAnalitico.ViewName = "PianoContiAnaliticoSottCom";
                    break;
            }

            switch (Entity.TipoDestinazione)
            {
                case TipologiaRibaltamento.MovimentoCDC:
                    CodContoAnaliticoDestinazione.ViewName = "PianoContiAnaliticoSottCDC";
                    break;
                case TipologiaRibaltamento.MovimentoCom:
                    CodContoAnaliticoDestinazione.ViewName = "PianoContiAnaliticoSottCom";
                    break;
            }
        }

        /// <summary>
        /// Alla modifica del centro di costo della riga di ribaltamento
        /// </summary>
        private void OnDataSlaveChanged_CodiceCDC(RigaPianoRibaltamento currentRow)
        {
            // Per-row counterpart of the header cost-center handler: the row's sub-center becomes
            // its center's default, or empty. A null row is ignored.
            if (currentRow != null)
            {
                if (!String.IsNullOrWhiteSpace(currentRow.CentroDiCosto))
                {
                    var centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, currentRow.CentroDiCosto);

                    if (!String.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
                    {
                        currentRow.Sottocentro = centroDiCosto.SottoCentroDefault;
                    }
                    else
                    {
                        currentRow.Sottocentro = String.Empty;
                    }
                }
                else
                {
                    currentRow.Sottocentro = String.Empty;
                }
            }
        }

        /// <summary>
        /// Alla modifica della commessa della riga di ribaltamento
        /// </summary>
        private void OnDataSlaveChanged_CodCommessa(RigaPianoRibaltamento currentRow)
        {
            // Per-row counterpart of the header commessa handler: the row's sub-commessa becomes
            // its commessa's default, or empty when there is none.
            if (!string.IsNullOrWhiteSpace(currentRow.Commessa))
            {
                var commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, currentRow.Commessa);

                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    currentRow.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    currentRow.Sottocommessa = String.Empty;
                }
            }
            else
            {
                currentRow.Sottocommessa = String.Empty;
            }
        }
        #endregion
    }
}
