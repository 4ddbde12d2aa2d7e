/*
 * Drives an edit screen over a ParametriAgentiEntity that holds six numbered parcel-line slots
 * (TipoRiga, CodConto, ServizioParcella and Caption for each of 1 to 6) and five related grids.
 * OnInit creates a CardCommand, sets up the account and service lookups and attaches grid
 * handlers. OnDataLoaded hides two row types from the six type combos and syncs which slot fields
 * are editable. Every field or grid edit clears Entity.Predefinito. A change to a service code
 * fills in its slot's account, and new child grid rows get their parent keys from the current row
 * of a parent grid plus the next free detail number.
 */
using System;
using System.Linq;
using System.Net.Http;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class ParametriAgentiManager : UIManagerBase
    {
        #region Fields

        /// <summary>
        /// Created in OnInit and used only for its AlbeTor, which OnDataChanged passes to
        /// AlbeTorCommon.GetProdottiServizi; it stays null until OnInit has run.
        /// </summary>
        private CardCommand mServerCommand;

        #endregion Fields



        #region Public Property

        /// <summary>
        /// OnInit forces this descriptor read-only; nothing else in the class touches it.
        /// </summary>
        public ControlDescriptor ReadOnly { get; protected set; }

        /// <summary>
        /// Parent grid of RigaValiditaEnasarco rows: its current row supplies IdParametri and
        /// IdValidita to new minimal and maximal rows, and moving through it calls
        /// Entity.FiltraRighePrevidenziali.
        /// </summary>
        public GridControlDescriptor RigheAliquotePrevidenziali { get; protected set; }

        /// <summary>
        /// Child grid of RigaMassimaliMinimaliEnasarco rows, edited through the
        /// "ATTAgentiMinimaliPrevidenziali" slave; only its deletions are handled here.
        /// </summary>
        public GridControlDescriptor RigheMinimali { get; protected set; }

        /// <summary>
        /// Child grid of RigaMassimaliMinimaliEnasarco rows, edited through the
        /// "ATTAgentiMassimaliPrevidenziali" slave; only its deletions are handled here.
        /// </summary>
        public GridControlDescriptor RigheMassimali { get; protected set; }

        /// <summary>
        /// Parent grid of RigaEnasarcoDalAl rows: its current row supplies IdParametri and
        /// IdValidita to new scaglioni rows, and moving through it calls
        /// Entity.FiltraRigheAssistenziali.
        /// </summary>
        public GridControlDescriptor RigheContributoAssistenziale { get; protected set; }

        /// <summary>
        /// Child grid of RigaEnasarcoScaglioni rows, edited through the
        /// "ATTAgentiAliquoteAssistenzialiScaglioni" slave.
        /// </summary>
        public GridControlDescriptor RigheScaglioni { get; protected set; }

        /// <summary>
        /// Type combo for slot 1; when Entity.TipoRiga1 is Nessuno, CodConto1, ServizioParcella1
        /// and Caption1 become read-only and are emptied, and the same pattern holds for slots 2 to
        /// 6.
        /// </summary>
        public ComboControlDescriptor TipoRiga1 { get; protected set; }

        /// <summary>
        /// Account code for slot 1, browsed in "PianoDeiContiSoloSottoconti" and overwritten
        /// whenever a valid ServizioParcella1 is chosen.
        /// </summary>
        public CodeControlDescriptor CodConto1 { get; protected set; }

        public ComboControlDescriptor TipoRiga2 { get; protected set; }

        public CodeControlDescriptor CodConto2 { get; protected set; }

        public ComboControlDescriptor TipoRiga3 { get; protected set; }

        public CodeControlDescriptor CodConto3 { get; protected set; }

        public ComboControlDescriptor TipoRiga4 { get; protected set; }

        public CodeControlDescriptor CodConto4 { get; protected set; }

        public ComboControlDescriptor TipoRiga5 { get; protected set; }

        public CodeControlDescriptor CodConto5 { get; protected set; }

        public ComboControlDescriptor TipoRiga6 { get; protected set; }

        public CodeControlDescriptor CodConto6 { get; protected set; }

        /// <summary>
        /// Service code for slot 1, browsed in "AnagraficaServizi" and filtered by
        /// Entity.TipoRiga1; changing it looks up the service's ContropartitaAcquisto.
        /// </summary>
        public CodeControlDescriptor ServizioParcella1 { get; protected set; }

        public CodeControlDescriptor ServizioParcella2 { get; protected set; }

        public CodeControlDescriptor ServizioParcella3 { get; protected set; }

        public CodeControlDescriptor ServizioParcella4 { get; protected set; }

        public CodeControlDescriptor ServizioParcella5 { get; protected set; }

        public CodeControlDescriptor ServizioParcella6 { get; protected set; }

        /// <summary>
        /// Caption for slot 1; it only follows TipoRiga1 for its read-only state and is cleared
        /// when the type is Nessuno.
        /// </summary>
        public ControlDescriptor Caption1 { get; protected set; }

        public ControlDescriptor Caption2 { get; protected set; }

        public ControlDescriptor Caption3 { get; protected set; }

        public ControlDescriptor Caption4 { get; protected set; }

        public ControlDescriptor Caption5 { get; protected set; }

        public ControlDescriptor Caption6 { get; protected set; }
        #endregion Public Property



        #region Public Constructor

        public ParametriAgentiManager()
        {
        }

        #endregion Public Constructor



        #region Public Method
		/// <summary>
		/// Typed view of the base mEntity; the as cast yields null when the loaded entity is of
		/// another type, so every handler below relies on this being a ParametriAgentiEntity.
		/// </summary>
		public ParametriAgentiEntity Entity
		{
			get
			{
			    return mEntity as ParametriAgentiEntity;
			}
		}

		/// <summary>
		/// Descriptors and handlers are wired once here. The command is created first because
		/// OnDataChanged uses its AlbeTor to look up services.
		/// </summary>
		public override void OnInit() 
		{
			base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            // Set once here, because no later step changes this descriptor.
            ReadOnly.IsReadOnly = true;
            // Only the two parent grids get CurrentPositionChanged handlers, because selecting a
            // parent row is what narrows the child rows shown.
            RigheAliquotePrevidenziali.CurrentPositionChanged = RigheAliquotePrevidenziali_CurrentPositionChanged;
            // The AfterDelete handlers pass the removed row to a matching Entity delete method,
            // one per grid.
            RigheAliquotePrevidenziali.AfterDelete = RigheAliquotePrevidenziali_AfterDelete;
            RigheMinimali.AfterDelete = RigheMinimali_AfterDelete;
            RigheMassimali.AfterDelete = RigheMassimali_AfterDelete;
            RigheContributoAssistenziale.CurrentPositionChanged = RigheContributoAssistenziale_CurrentPositionChanged;
            RigheContributoAssistenziale.AfterDelete = RigheContributoAssistenziale_AfterDelete;
            RigheScaglioni.AfterDelete = RigheScaglioni_AfterDelete;
            // Lookup settings depend only on the user context and fixed view names, so they are
            // applied once here and not on each load.
            SetCotrolDescriptorConti();
            SetControlDescriptorServizi();
        }

		/// <summary>
		/// Runs after each load: type combos first lose the Rit and RdA choices, then the slot
		/// fields are locked and cleared to match the loaded TipoRiga values.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
            HideControlTipoRiga();
            // Because this also runs ResetControlConti, a loaded slot whose type is Nessuno has
            // its account, service and caption emptied right after loading.
            EnableControlConti();
		}

		/// <summary>
		/// Reacts to a single field edit on the main entity, named by e.Property.
		/// </summary>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
            // Any edit, of any property, marks the parameters as no longer Predefinito.
            Entity.Predefinito = false;
            // This is a substring match, so any property name containing "TipoRiga" (for example
            // "TipoRiga4") re-syncs all six slots, not only the changed one.
            if (e.Property.Contains("TipoRiga"))
            {
                EnableControlConti();
            }
            // Each case handles one slot. For example, setting ServizioParcella2 to a code whose
            // product IsValid copies that product's ContropartitaAcquisto into CodConto2.
            switch (e.Property) 
			{
                case "ServizioParcella1":
                    // An emptied service code skips the lookup, so the slot's account keeps its
                    // previous value.
                    if (!string.IsNullOrEmpty(Entity.ServizioParcella1))
                    {
                        ProdottiServizi prodotto1 = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, Entity.ServizioParcella1);
                        // When the product is not valid, CodConto1 is left unchanged, and no error
                        // is raised here.
                        if (prodotto1.IsValid)
                        {
                            Entity.CodConto1 = prodotto1.ContropartitaAcquisto;
                        }
                    }
                    break;

                case "ServizioParcella2":
                    if (!string.IsNullOrEmpty(Entity.ServizioParcella2))
                    {
                        ProdottiServizi prodotto2 = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, Entity.ServizioParcella2);
                        if (prodotto2.IsValid)
                        {
                            Entity.CodConto2 = prodotto2.ContropartitaAcquisto;
                        }
                    }
                    break;

                case "ServizioParcella3":
                    if (!string.IsNullOrEmpty(Entity.ServizioParcella3))
                    {
                        ProdottiServizi prodotto3 = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, Entity.ServizioParcella3);
                        if (prodotto3.IsValid)
                        {
                            Entity.CodConto3 = prodotto3.ContropartitaAcquisto;
                        }
                    }
                    break;

                case "ServizioParcella4":
                    if (!string.IsNullOrEmpty(Entity.ServizioParcella4))
                    {
                        ProdottiServizi prodotto4 = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, Entity.ServizioParcella4);
                        if (prodotto4.IsValid)
                        {
                            Entity.CodConto4 = prodotto4.ContropartitaAcquisto;
                        }
                    }
                    break;

                case "ServizioParcella5":
                    if (!string.IsNullOrEmpty(Entity.ServizioParcella5))
                    {
                        ProdottiServizi prodotto5 = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, Entity.ServizioParcella5);
                        if (prodotto5.IsValid)
                        {
                            Entity.CodConto5 = prodotto5.ContropartitaAcquisto;
                        }
                    }
                    break;

                case "ServizioParcella6":
                    if (!string.IsNullOrEmpty(Entity.ServizioParcella6))
                    {
                        ProdottiServizi prodotto6 = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, Entity.ServizioParcella6);
                        if (prodotto6.IsValid)
                        {
                            Entity.CodConto6 = prodotto6.ContropartitaAcquisto;
                        }
                    }
                    break; 
            }

        }

        /// <summary>
        /// Handles edits to rows of the child grids, named by e.DataSlave, and fills in the keys a
        /// new row lacks before handing it to the entity.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Grid edits clear Predefinito just as field edits do.
            Entity.Predefinito = false;
            switch (e.DataSlave)
            {
                case "ATTAgentiMinimaliPrevidenziali":
                    // A zero key means the row has not been assigned yet; non-zero keys on
                    // existing rows are never overwritten.
                    var objMinE = e.CurrentItem as RigaMassimaliMinimaliEnasarco;
                    if (objMinE.IdParametri == 0)
                    {
                        // The parent keys come from whatever row is current in
                        // RigheAliquotePrevidenziali, so the child row is tied to the validity row
                        // the user has selected.
                        objMinE.IdParametri = (RigheAliquotePrevidenziali.CurrentItem as RigaValiditaEnasarco).IdParametri;
                    }
                    if (objMinE.IdValidita == 0)
                    {
                        objMinE.IdValidita = (RigheAliquotePrevidenziali.CurrentItem as RigaValiditaEnasarco).IdValidita;
                    }
                    if (objMinE.IdDettaglio == 0)
                    {
                        // IdDettaglio is one more than the highest in the whole
                        // ATTAgentiMinimaliPrevidenziali collection, not only among the filtered
                        // rows. For example, existing 1, 2 and 5 give 6, and an empty collection
                        // gives 1.
                        if (Entity.ATTAgentiMinimaliPrevidenziali.Count > 0)
                        {
                            objMinE.IdDettaglio = Entity.ATTAgentiMinimaliPrevidenziali.Max(p => p.IdDettaglio) + 1;
                        }
                        else
                        {
                            objMinE.IdDettaglio = 1;
                        }
                    }
                    // The false flag marks this as a minimal row; the massimali case passes true
                    // to the same method.
                    Entity.AggiornaMassimaliMinimaliCompleta(objMinE,false);
                    break;
                case "ATTAgentiMassimaliPrevidenziali":
                    // Same key assignment as the minimal case, but numbered against
                    // ATTAgentiMassimaliPrevidenziali.
                    var objMaxE = e.CurrentItem as RigaMassimaliMinimaliEnasarco;
                    if (objMaxE.IdParametri == 0)
                    {
                        objMaxE.IdParametri = (RigheAliquotePrevidenziali.CurrentItem as RigaValiditaEnasarco).IdParametri;
                    }
                    if (objMaxE.IdValidita == 0)
                    {
                        objMaxE.IdValidita = (RigheAliquotePrevidenziali.CurrentItem as RigaValiditaEnasarco).IdValidita;
                    }
                    if (objMaxE.IdDettaglio == 0)
                    {
                        if (Entity.ATTAgentiMassimaliPrevidenziali.Count > 0)
                        {
                            objMaxE.IdDettaglio = Entity.ATTAgentiMassimaliPrevidenziali.Max(p => p.IdDettaglio) + 1;
                        }
                        else
                        {
                            objMaxE.IdDettaglio = 1;
                        }
                    }
                    Entity.AggiornaMassimaliMinimaliCompleta(objMaxE, true);
                    break;

                case "ATTAgentiAliquoteAssistenzialiScaglioni":
                    // Scaglioni rows take their parent keys from the current
                    // RigheContributoAssistenziale row, a RigaEnasarcoDalAl.
                    var objScE = e.CurrentItem as RigaEnasarcoScaglioni;
                    if (objScE.IdParametri == 0)
                    {
                        objScE.IdParametri = (RigheContributoAssistenziale.CurrentItem as RigaEnasarcoDalAl).IdParametri;
                    }
                    if (objScE.IdValidita == 0)
                    {
                        objScE.IdValidita = (RigheContributoAssistenziale.CurrentItem as RigaEnasarcoDalAl).IdValidita;
                    }
                    if (objScE.IdScaglione == 0)
                    {
                        // IdScaglione is max + 1 over every scaglione in the collection. For
                        // example, existing 3 and 7 give 8, and no rows give 1.
                        if (Entity.ATTAgentiAliquoteAssistenzialiScaglioni.Count > 0)
                        {
                            objScE.IdScaglione = Entity.ATTAgentiAliquoteAssistenzialiScaglioni.Max(p => p.IdScaglione) + 1;
                        }
                        else
                        {
                            objScE.IdScaglione = 1;
                        }
                    }
                    // Hands the completed row to the entity once its keys are set.
                    Entity.AggiornaScaglioniCompleta(objScE);
                    break;
            }
        }
        #endregion Public Method



        #region Private Method

        /// <summary>
        /// Refilters the dependent minimal and maximal rows whenever the selected validity row
        /// changes.
        /// </summary>
        private void RigheAliquotePrevidenziali_CurrentPositionChanged(CurrentPositionArg arg)
        {
            FiltraRighePrevidenziali();
        }


        /// <summary>
        /// Refilters the scaglioni rows whenever the selected RigaEnasarcoDalAl row changes.
        /// </summary>
        private void RigheContributoAssistenziale_CurrentPositionChanged(CurrentPositionArg arg)
        {
            FiltraRigheAssistenziali();
        }

        private void FiltraRighePrevidenziali()
        {
            // With no current row, such as an empty grid, nothing is filtered and the child rows
            // stay as they were.
            if (RigheAliquotePrevidenziali.CurrentItem != null)
            {
                var riga = RigheAliquotePrevidenziali.CurrentItem as RigaValiditaEnasarco; 
                Entity.FiltraRighePrevidenziali(riga);   
            }
        }

        private void FiltraRigheAssistenziali()
        {
            if (RigheContributoAssistenziale.CurrentItem != null)
            {
                var riga = RigheContributoAssistenziale.CurrentItem as RigaEnasarcoDalAl;
                Entity.FiltraRigheAssistenziali(riga);   
            }
        }

        /// <summary>
        /// All six account lookups share the same mask from the current user context, the same
        /// browser start and a view limited to "PianoDeiContiSoloSottoconti".
        /// </summary>
        private void SetCotrolDescriptorConti()
        {
            CodConto1.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto1.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto1.ViewName = "PianoDeiContiSoloSottoconti";

            CodConto2.Mask = CurrentUserContext .MaskConto(UserContext.Current);
            CodConto2.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto2.ViewName = "PianoDeiContiSoloSottoconti";

            CodConto3.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto3.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto3.ViewName = "PianoDeiContiSoloSottoconti";

            CodConto4.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto4.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto4.ViewName = "PianoDeiContiSoloSottoconti";

            CodConto5.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto5.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto5.ViewName = "PianoDeiContiSoloSottoconti";

            CodConto6.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodConto6.BrowserStart = UIUtility.BrowserStartPDC;
            CodConto6.ViewName = "PianoDeiContiSoloSottoconti";
        }

        /// <summary>
        /// All six service lookups browse "AnagraficaServizi", each with its own filter callback
        /// tied to its slot's TipoRiga.
        /// </summary>
        private void SetControlDescriptorServizi()
        {
            ServizioParcella1.ViewName = "AnagraficaServizi";
            ServizioParcella1.BrowserFilter = ServizioParcella1_BrowserFilter;

            ServizioParcella2.ViewName = "AnagraficaServizi";
            ServizioParcella2.BrowserFilter = ServizioParcella2_BrowserFilter;

            ServizioParcella3.ViewName = "AnagraficaServizi";
            ServizioParcella3.BrowserFilter = ServizioParcella3_BrowserFilter;

            ServizioParcella4.ViewName = "AnagraficaServizi";
            ServizioParcella4.BrowserFilter = ServizioParcella4_BrowserFilter;

            ServizioParcella5.ViewName = "AnagraficaServizi";
            ServizioParcella5.BrowserFilter = ServizioParcella5_BrowserFilter;

            ServizioParcella6.ViewName = "AnagraficaServizi";
            ServizioParcella6.BrowserFilter = ServizioParcella6_BrowserFilter;
        }

        /// <summary>
        /// Rit and RdA are added to each combo's HiddenValues, so they cannot be picked as a slot's
        /// type in this screen.
        /// </summary>
        private void HideControlTipoRiga()
        {
            TipoRiga1.HiddenValues.Add((int)TipoRigaParcella.Rit);
            TipoRiga1.HiddenValues.Add((int)TipoRigaParcella.RdA);

            TipoRiga2.HiddenValues.Add((int)TipoRigaParcella.Rit);
            TipoRiga2.HiddenValues.Add((int)TipoRigaParcella.RdA);

            TipoRiga3.HiddenValues.Add((int)TipoRigaParcella.Rit);
            TipoRiga3.HiddenValues.Add((int)TipoRigaParcella.RdA);

            TipoRiga4.HiddenValues.Add((int)TipoRigaParcella.Rit);
            TipoRiga4.HiddenValues.Add((int)TipoRigaParcella.RdA);

            TipoRiga5.HiddenValues.Add((int)TipoRigaParcella.Rit);
            TipoRiga5.HiddenValues.Add((int)TipoRigaParcella.RdA);

            TipoRiga6.HiddenValues.Add((int)TipoRigaParcella.Rit);
            TipoRiga6.HiddenValues.Add((int)TipoRigaParcella.RdA);
        }

        /// <summary>
        /// A slot's account, service and caption are editable only while its TipoRiga is not
        /// Nessuno. For example, TipoRiga3 = Nessuno locks CodConto3, ServizioParcella3 and
        /// Caption3.
        /// </summary>
        private void EnableControlConti()
        {
            CodConto1.IsReadOnly = Entity.TipoRiga1 == TipoRigaParcella.Nessuno;
            CodConto2.IsReadOnly = Entity.TipoRiga2 == TipoRigaParcella.Nessuno;
            CodConto3.IsReadOnly = Entity.TipoRiga3 == TipoRigaParcella.Nessuno;
            CodConto4.IsReadOnly = Entity.TipoRiga4 == TipoRigaParcella.Nessuno;
            CodConto5.IsReadOnly = Entity.TipoRiga5 == TipoRigaParcella.Nessuno;
            CodConto6.IsReadOnly = Entity.TipoRiga6 == TipoRigaParcella.Nessuno;

            ServizioParcella1.IsReadOnly = Entity.TipoRiga1 == TipoRigaParcella.Nessuno;
            ServizioParcella2.IsReadOnly = Entity.TipoRiga2 == TipoRigaParcella.Nessuno;
            ServizioParcella3.IsReadOnly = Entity.TipoRiga3 == TipoRigaParcella.Nessuno;
            ServizioParcella4.IsReadOnly = Entity.TipoRiga4 == TipoRigaParcella.Nessuno;
            ServizioParcella5.IsReadOnly = Entity.TipoRiga5 == TipoRigaParcella.Nessuno;
            ServizioParcella6.IsReadOnly = Entity.TipoRiga6 == TipoRigaParcella.Nessuno;

            Caption1.IsReadOnly = Entity.TipoRiga1 == TipoRigaParcella.Nessuno;
            Caption2.IsReadOnly = Entity.TipoRiga2 == TipoRigaParcella.Nessuno;
            Caption3.IsReadOnly = Entity.TipoRiga3 == TipoRigaParcella.Nessuno;
            Caption4.IsReadOnly = Entity.TipoRiga4 == TipoRigaParcella.Nessuno;
            Caption5.IsReadOnly = Entity.TipoRiga5 == TipoRigaParcella.Nessuno;
            Caption6.IsReadOnly = Entity.TipoRiga6 == TipoRigaParcella.Nessuno;

            // Clearing runs after the locking so that locked fields do not keep values left over
            // from an earlier type.
            ResetControlConti();
        }

        /// <summary>
        /// Empties the account, service and caption of every slot whose type is Nessuno, using the
        /// same condition as EnableControlConti, so a locked field never keeps a value.
        /// </summary>
        private void ResetControlConti()
        {
            if (Entity.TipoRiga1 == TipoRigaParcella.Nessuno)
            {
                Entity.CodConto1 = string.Empty;
            }

            if (Entity.TipoRiga2 == TipoRigaParcella.Nessuno)
            {
                Entity.CodConto2 = string.Empty;
            }

            if (Entity.TipoRiga3 == TipoRigaParcella.Nessuno)
            {
                Entity.CodConto3 = string.Empty;
            }

            if (Entity.TipoRiga4 == TipoRigaParcella.Nessuno)
            {
                Entity.CodConto4 = string.Empty;
            }

            if (Entity.TipoRiga5 == TipoRigaParcella.Nessuno)
            {
                Entity.CodConto5 = string.Empty;
            }

            if (Entity.TipoRiga6 == TipoRigaParcella.Nessuno)
            {
                Entity.CodConto6 = string.Empty;
            }

            if (Entity.TipoRiga1 == TipoRigaParcella.Nessuno)
            {
                Entity.ServizioParcella1 = string.Empty;
            }

            if (Entity.TipoRiga2 == TipoRigaParcella.Nessuno)
            {
                Entity.ServizioParcella2 = string.Empty;
            }

            if (Entity.TipoRiga3 == TipoRigaParcella.Nessuno)
            {
                Entity.ServizioParcella3 = string.Empty;
            }

            if (Entity.TipoRiga4 == TipoRigaParcella.Nessuno)
            {
                Entity.ServizioParcella4 = string.Empty;
            }

            if (Entity.TipoRiga5 == TipoRigaParcella.Nessuno)
            {
                Entity.ServizioParcella5 = string.Empty;
            }

            if (Entity.TipoRiga6 == TipoRigaParcella.Nessuno)
            {
                Entity.ServizioParcella6 = string.Empty;
            }

            if (Entity.TipoRiga1 == TipoRigaParcella.Nessuno)
            {
                Entity.Caption1 = string.Empty;
            }

            if (Entity.TipoRiga2 == TipoRigaParcella.Nessuno)
            {
                Entity.Caption2 = string.Empty;
            }

            if (Entity.TipoRiga3 == TipoRigaParcella.Nessuno)
            {
                Entity.Caption3 = string.Empty;
            }

            if (Entity.TipoRiga4 == TipoRigaParcella.Nessuno)
            {
                Entity.Caption4 = string.Empty;
            }

            if (Entity.TipoRiga5 == TipoRigaParcella.Nessuno)
            {
                Entity.Caption5 = string.Empty;
            }

            if (Entity.TipoRiga6 == TipoRigaParcella.Nessuno)
            {
                Entity.Caption6 = string.Empty;
            }
        }

        /// <summary>
        /// Limits the service browser to rows whose TipoRigaParcella equals the slot's type; with
        /// Nessuno no filter is added, although the field is read-only then.
        /// </summary>
        private void ServizioParcella1_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRiga1 != TipoRigaParcella.Nessuno)
            {
                // The slot type is passed as an Int parameter named "TipoRigaParcella" with
                // Operator.NoOperator.
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.NoOperator, Entity.TipoRiga1));
            }
        }

        private void ServizioParcella2_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRiga2 != TipoRigaParcella.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.NoOperator, Entity.TipoRiga2));
            }
        }

        private void ServizioParcella3_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRiga3 != TipoRigaParcella.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.NoOperator, Entity.TipoRiga3));
            }
        }

        private void ServizioParcella4_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRiga4 != TipoRigaParcella.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.NoOperator, Entity.TipoRiga4));
            }
        }

        private void ServizioParcella5_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRiga5 != TipoRigaParcella.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.NoOperator, Entity.TipoRiga5));
            }
        }

        private void ServizioParcella6_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoRiga6 != TipoRigaParcella.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.NoOperator, Entity.TipoRiga6));
            }
        }

        /// <summary>
        /// Passes the removed validity row to Entity.DeleteRighePrevidenziali.
        /// </summary>
        private void RigheAliquotePrevidenziali_AfterDelete(AfterDeleteArg arg)
        {
            var item = arg.CurrentItem as RigaValiditaEnasarco;
            Entity.DeleteRighePrevidenziali(item);
        }

        /// <summary>
        /// Passes the removed minimal row to Entity.DeleteRigheMinimali.
        /// </summary>
        private void RigheMinimali_AfterDelete(AfterDeleteArg arg)
        {
            var item = arg.CurrentItem as RigaMassimaliMinimaliEnasarco;
            Entity.DeleteRigheMinimali(item);
        }

        /// <summary>
        /// Passes the removed maximal row to Entity.DeleteRigheMassimali.
        /// </summary>
        private void RigheMassimali_AfterDelete(AfterDeleteArg arg)
        {
            var item = arg.CurrentItem as RigaMassimaliMinimaliEnasarco;
            Entity.DeleteRigheMassimali(item);
        }

        /// <summary>
        /// Passes the removed RigaEnasarcoDalAl row to Entity.DeleteRigheAssistenziali.
        /// </summary>
        private void RigheContributoAssistenziale_AfterDelete(AfterDeleteArg arg)
        {
            var item = arg.CurrentItem as RigaEnasarcoDalAl;
            Entity.DeleteRigheAssistenziali(item);
        }

        /// <summary>
        /// Passes the removed scaglione row to Entity.DeleteRigaEnasarcoScaglioni.
        /// </summary>
        private void RigheScaglioni_AfterDelete(AfterDeleteArg arg)
        {
            var item = arg.CurrentItem as RigaEnasarcoScaglioni;
            Entity.DeleteRigaEnasarcoScaglioni(item);
        }
        #endregion Private Method
    }
}
