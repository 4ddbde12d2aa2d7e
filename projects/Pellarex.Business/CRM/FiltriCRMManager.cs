/*
 * Configures a CRM filter form: it points code-lookup controls at named views, narrows their
 * browse windows using the entity's current values, and keeps dependent fields consistent when one
 * changes. OnInit wires views and filter callbacks. OnDataLoaded and any change to TipoAnagrafica
 * or CodiceUnivoco end in ImpostaLeadsClientiFornitori, which sets the category view and read-only
 * state from the record kind. The profiling fields form a chain, Tipologia, Famiglia,
 * Profilazione, Valutazione, where changing a higher level refills or clears the lower ones.
 * mServerCommand is not assigned here; GestioneAttivitaManager creates it, and the profiling
 * lookups depend on it.
 */
using System;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM {
    public class FiltriCRMManager :  UIManagerBase {
        #region "Properties"

        /// <summary>
        /// Casts the shared mEntity. Subclasses declare their own typed Entity, but the code in
        /// this class still uses this one, so a subclass entity must derive from FiltriCRMEntity or
        /// the cast throws InvalidCastException.
        /// </summary>
        public FiltriCRMEntity Entity { get { return (FiltriCRMEntity)mEntity;} }

        /// <summary>
        /// Campo IdAnagarfica
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Campo Categoria
        /// </summary>
        public CodeControlDescriptor Categoria { get; protected set; }

        /// <summary>
        /// Campo Profilazione
        /// </summary>
        public CodeControlDescriptor Profilazione { get; protected set; }

        /// <summary>
        /// Campo Famiglia
        /// </summary>
        public CodeControlDescriptor Famiglia { get; protected set; }

        /// <summary>
        /// Campo Tipologia
        /// </summary>
        public CodeControlDescriptor Tipologia { get; protected set; }

        /// <summary>
        /// Campo Valutazione
        /// </summary>
        public CodeControlDescriptor Valutazione { get; protected set; }

        /// <summary>
        /// Campo Gestore
        /// </summary>
        public CodeControlDescriptor IdAgente { get; protected set; }

        /// <summary>
        /// Campo EsitoResult
        /// </summary>
        public OperationResultControlDescriptor EsitoResult { get; protected set; }

        /// <summary>
        /// Campo ListaControlloResult
        /// </summary>
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }

        /// <summary>
        /// Campo TipologiaAnagrafica
        /// </summary>
        public ComboControlDescriptor TipologiaAnagrafica { get; protected set; }

        /// <summary>
        /// Its AlbeTor is passed to the AlbeTorCRM lookups in OnDataChanged. This class never
        /// assigns it, so those lookups need a subclass to have created it first.
        /// </summary>
        protected WizardCommand mServerCommand;
        /// <summary>
        /// Written and read only by GestioneAttivitaManager.OnBeforeAction. It records that the
        /// recalculation prompt was already shown at the Filtri step, so the Impostazioni step does
        /// not ask again.
        /// </summary>
        protected bool mMessaggioVisualizzato;
        #endregion //Properties
        #region "Lifecycle"
        /// <summary>
        /// Inizializza il manager
        /// </summary>
        public override void OnInit() {
            // The descriptor properties are used right after this call and are never assigned in
            // this class, so they must already be non-null here, or the following lines throw
            // NullReferenceException.
            base.OnInit();

            // Configurazioni
            IdAnagrafica.ViewName = "AnagraficaClienti";
            Categoria.ViewName = "CategorieClienti";
            Profilazione.ViewName = "Profilazione";
            Famiglia.ViewName = "FamiglieProfilazione";
            Tipologia.ViewName = "TipologieProfilazione";
            Valutazione.ViewName = "ValoriProfilazione";
            IdAgente.ViewName = "AnagraficaAgenti";
            // The filter callbacks read Entity when a browse opens, so they always use the values
            // current at that moment, not the values at init.
            Profilazione.BrowserFilter = Profilazione_BrowserFilter;
            Famiglia.BrowserFilter = Famiglia_BrowserFilter;
            Valutazione.BrowserFilter = Valutazione_BrowserFilter;
            IdAnagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
            // Replaces the AnagraficaClienti view assigned above, so the effective lookup is
            // ClientiFornitoriLead. IdAnagrafica_BrowserFilter then narrows it by TipoAnagrafica.
            IdAnagrafica.ViewName = "ClientiFornitoriLead";
            TipologiaAnagrafica.HiddenValues.Add(0);
            
        }

        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            // Reapplies the category view and read-only state for the TipoAnagrafica that was just
            // loaded.
            ImpostaLeadsClientiFornitori();
        }

        /// <summary>
        /// PreviousPhase is refused only while CurrentState is "Esito". LastPhase is always
        /// refused, and every other action is left to the base class.
        /// </summary>
        protected override bool OnAllowAction(string action) {
            switch (action) {
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            switch (e.Property) {
                case "TipoAnagrafica":
                    // Switching record kind clears the selected record and category, so a code or
                    // category from the previous kind cannot remain.
                    Entity.IdAnagrafica = 0;
                    Entity.CodiceUnivoco = string.Empty;
                    Entity.Categoria = string.Empty;
                    ImpostaLeadsClientiFornitori();
                    break;

                case "CodiceUnivoco":
                    if (!string.IsNullOrWhiteSpace(Entity.CodiceUnivoco)) {
                        int idAnagrafica;
                        // CodiceUnivoco is a one-letter prefix followed by a numeric id. For
                        // example, "F42" gives IdAnagrafica 42 and TipoAnagrafica Fornitore. With
                        // an unknown letter the id is still set but the type stays as it was. If
                        // the rest is not an integer (such as "C" alone, where Substring(1) is
                        // empty), nothing changes.
                        if (int.TryParse(Entity.CodiceUnivoco.Substring(1), out idAnagrafica)) {
                            Entity.IdAnagrafica=idAnagrafica;
                            switch (Entity.CodiceUnivoco.Substring(0, 1)) {
                                case "C":
                                    Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Cliente;
                                    break;
                                case "F":
                                    Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore;
                                    break;
                                case "L":
                                    Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Lead;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else {
                        // A blank code goes back to no record and to the Tutti kind, which removes
                        // the kind filter from the IdAnagrafica browse.
                        Entity.IdAnagrafica = 0;
                        Entity.TipoAnagrafica = Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Tutti;
                    }
                    ImpostaLeadsClientiFornitori();
                    break;
                case "Profilazione":
                    if (!string.IsNullOrWhiteSpace(Entity.Profilazione)) {
                        // Copies Tipologia and Famiglia from the chosen profiling, so the parent
                        // levels match it. It resets Valutazione and stores ValoreProfilazione,
                        // which Valutazione_BrowserFilter uses. If the lookup is not valid,
                        // nothing changes.
                        var lProfilazione=AlbeTorCRM.GetProfilazione(mServerCommand.AlbeTor,Entity.Profilazione);
                        if (lProfilazione.IsValid) {
                            Entity.Tipologia = lProfilazione.Tipologia;
                            Entity.Famiglia = lProfilazione.Famiglia;
                            Entity.Valutazione = 0;
                            Entity.ValoreProfilazione=lProfilazione.ValoreProfilazione;
                        }
                    }
                    else {
                        // Clearing the profiling keeps Tipologia and Famiglia and resets only the
                        // values below it.
                        Entity.Valutazione = 0;
                        Entity.ValoreProfilazione=0;
                    }
                    break;
                case "Famiglia":
                    if (!string.IsNullOrWhiteSpace(Entity.Famiglia)) {
                        // A valid family sets its parent Tipologia and clears every level below,
                        // because the old profiling may not belong to the new family.
                        var lFamiglia = AlbeTorCRM.GetFamigliaProfilazione(mServerCommand.AlbeTor, Entity.Famiglia);
                        if (lFamiglia.IsValid) {
                            Entity.Tipologia = lFamiglia.Tipologia;
                            Entity.Profilazione = string.Empty;
                            Entity.Valutazione = 0;
                            Entity.ValoreProfilazione = 0;
                        }
                    }
                    else {
                        Entity.Profilazione = string.Empty;
                        Entity.Valutazione = 0;
                        Entity.ValoreProfilazione = 0;
                    }
                    break;
                case "Tipologia":
                    // A Tipologia change always clears all lower levels, whatever the new value
                    // is.
                    Entity.Famiglia = string.Empty;
                    Entity.Profilazione = string.Empty;
                    Entity.Valutazione = 0;
                    Entity.ValoreProfilazione = 0;
                    break;
                default:
                    break;
            }
        }
        #endregion //Lifecycle

        /// <summary>
        /// With Tutti no filter is added, so the browse lists every record kind in the view.
        /// </summary>
        protected virtual void IdAnagrafica_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.TipoAnagrafica != Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Tutti)
                arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica",
                                                        "STDViewClientiLeadFornitori", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
        }
        /// <summary>
        /// Always excludes ALTERNATIVA profilings. Tipologia and Famiglia each add an equality
        /// filter only when they are set, so one, both or neither can apply.
        /// </summary>
        protected void Profilazione_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new DataParameter("TipoProfilazione", "TipoProfilazione",
                                                    "CRMProfilazione", DataType.Int, Operator.NotEqual, Pellarex.Enum.TipoProfilazione.ALTERNATIVA));

            if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
                arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia",
                                                        "CRMProfilazione", DataType.String, Operator.Equal, Entity.Tipologia));

            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia",
                                                        "CRMProfilazione", DataType.String, Operator.Equal, Entity.Famiglia));
        }
        protected void Famiglia_BrowserFilter(BrowserFilterArg arg) {
            if (!string.IsNullOrWhiteSpace(Entity.Tipologia))
                arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia",
                                                        "CRMFamiglia", DataType.String, Operator.Equal, Entity.Tipologia));
        }
        /// <summary>
        /// With a profiling chosen, only rows with its ValoreProfilazione are offered. Without one,
        /// the filter uses the value -1 instead of leaving the browse unfiltered.
        /// </summary>
        protected void Valutazione_BrowserFilter(BrowserFilterArg arg) {
            if (!string.IsNullOrWhiteSpace(Entity.Profilazione))
                arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione",
                                                        "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, Entity.ValoreProfilazione));
            else
                arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione",
                                                        "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, -1));
        }

        /// <summary>
        /// Tutti only locks Categoria and leaves IdAnagrafica's read-only state as it was. Cliente
        /// and Lead share the CategorieClienti view, and Fornitore uses CategorieFornitori. Any
        /// other value changes nothing.
        /// </summary>
        protected void ImpostaLeadsClientiFornitori() {
            switch (Entity.TipoAnagrafica) {
                case Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Tutti:
                    Categoria.IsReadOnly = true;
                    break;
                case Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Cliente:
                    Categoria.ViewName = "CategorieClienti";
                    IdAnagrafica.IsReadOnly = false;
                    Categoria.IsReadOnly = false;
                    break;

                case Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    Categoria.ViewName = "CategorieFornitori";
                    IdAnagrafica.IsReadOnly = false;
                    Categoria.IsReadOnly = false;
                    break;
                case Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads.Lead:
                    Categoria.ViewName = "CategorieClienti";
                    IdAnagrafica.IsReadOnly = false;
                    Categoria.IsReadOnly = false;
                    break;
                default:
                    break;
            }
        }
    }
}
