/*
 * Drives a multi-phase bulk mail wizard by keeping an InvioMailCRMEntity and a large set of UI
 * control descriptors in step. OnInit wires the lookup views and browser filters once.
 * OnDataLoaded and OnDataChanged then switch fields between editable and read-only, and clear
 * values, as the registry type, the search configuration, the numbered filter operators and the
 * chained document-filter rows change. The action hooks move data between phases: leaving Filtri
 * packs the numbered slot values into FiltriRicerca, and leaving Selezione or jumping ahead loads
 * the attachment bytes. Entering later phases resets mail edits or frees those bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.CRM
{
    /// <summary>
    /// Manager of the bulk mail wizard. The phases it reacts to are Filtri, Selezione, Simulazione,
    /// ListaControllo and Esito. The handlers below keep the numbered filter slots, the
    /// document-filter rows and the attachments consistent as the user moves through them.
    /// </summary>
    public class InvioMailCRMManager : FiltriCRMManager
    {
        /// <summary>
        /// Field names of the configured search fields that have a lookup view.
        /// AggiungiControlliFiltriRicerca clears and refills it.
        /// </summary>
        private List<string> mCodiciCategorieFiltriESCode;

        /// <summary>
        /// Every handler reads the entity through this cast of mEntity, and the cast is repeated on
        /// each access. If mEntity holds another type, the cast throws InvalidCastException. If it
        /// is null, the property returns null and the first member access on it throws, so every
        /// handler needs the base class to have assigned an InvioMailCRMEntity first.
        /// </summary>
        public InvioMailCRMEntity Entity => (InvioMailCRMEntity)mEntity;

        /// <summary>
        /// The list is created here, so the first Clear in AggiungiControlliFiltriRicerca always
        /// has an instance.
        /// </summary>
        public InvioMailCRMManager()
        {
            // The same instance is kept for the life of the manager.
            // AggiungiControlliFiltriRicerca only clears it and adds to it, and nothing in this
            // class assigns the field again, so no code path reads it as null.
            mCodiciCategorieFiltriESCode = new List<string>();
        }

        /// <summary>
        /// The numbered groups below are fixed slots: ten per kind for the configured search fields
        /// and six per column for the document-filter rows. The code addresses them by number
        /// through switch statements.
        /// </summary>
        public ListViewControlDescriptor Anagrafiche { get; protected set; }
        /// <summary>
        /// Template picker. OnInit points it at the ModelliInvioMail view and attaches
        /// IdMail_BrowserFilter. That filter restricts the templates by ItemName each time the
        /// browser opens, so a change of Entity.TemplateFound takes effect at the next browse
        /// without rewiring anything.
        /// </summary>
        public CodeControlDescriptor IdMail { get; protected set; }
        /// <summary>
        /// Shows the chosen attachment paths. OnInit makes it read-only, so the four Allegato
        /// values change only through the SceltaAllegato actions, or through the clearing done when
        /// a file is too large or held by another process.
        /// </summary>
        public ControlDescriptor Allegati { get; protected set; }
        /// <summary>
        /// Made read-only in OnInit, and no handler in this class changes its flag afterwards.
        /// </summary>
        public ControlDescriptor ReadOnly { get; protected set; }
        /// <summary>
        /// Left editable by OnInit, and no handler in this class changes its flag afterwards.
        /// </summary>
        public ControlDescriptor InvioRitardato { get; protected set; }
        /// <summary>
        /// List of the generated mails shown in the Simulazione phase. Moving the current row
        /// refreshes the preview through Simulazione_CurrentPositionChanged. Selecting a row opens
        /// that mail for editing through Simulazione_UserSelect, and an edit saved there is what
        /// later previews of the same row show.
        /// </summary>
        public ListViewControlDescriptor Simulazione { get; protected set; }
        /// <summary>
        /// Label picker over the Etichette view. A change of Entity.Etichetta is resolved into
        /// Entity.LabelID in OnDataChanged, so the code and the numeric label stay paired.
        /// </summary>
        public CodeControlDescriptor Etichetta { get; protected set; }
        /// <summary>
        /// Send time field. OnInit gives it the 00:00 mask, and no other handler in this class
        /// reads or writes it.
        /// </summary>
        public TextControlDescriptor OraInvio { get; protected set; }
        /// <summary>
        /// FiltroCodeText slots receive the lookup views of String fields, in configuration order.
        /// </summary>
        public CodeControlDescriptor FiltroCodeText1 { get; protected set; }
        /// <summary>
        /// Lookup slot numbering counts only String fields that have a view. A String field without
        /// a view between two that have one does not use up a slot, so the second viewed field
        /// still lands in FiltroCodeText2.
        /// </summary>
        public CodeControlDescriptor FiltroCodeText2 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText3 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText4 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText5 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText6 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText7 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText8 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText9 { get; protected set; }
        public CodeControlDescriptor FiltroCodeText10 { get; protected set; }
        /// <summary>
        /// FiltroCodeNum slots receive the lookup views of every non-String field type, in
        /// configuration order.
        /// </summary>
        public CodeControlDescriptor FiltroCodeNum1 { get; protected set; }
        /// <summary>
        /// This side receives every field whose TipoCampo is not exactly System.String and that has
        /// a view, so Int16, Int32 and Decimal fields, and also a Date or Boolean field configured
        /// with a view. Example: an Int32 field with view B followed by a Date field with view D
        /// gives FiltroCodeNum1 = B and FiltroCodeNum2 = D.
        /// </summary>
        public CodeControlDescriptor FiltroCodeNum2 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum3 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum4 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum5 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum6 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum7 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum8 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum9 { get; protected set; }
        public CodeControlDescriptor FiltroCodeNum10 { get; protected set; }
        /// <summary>
        /// Operator slot N governs FiltroNumNPar1 and FiltroNumNPar2. NONE locks both, BETWEEN
        /// opens both, and any other operator opens only Par1.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum1 { get; protected set; }
        /// <summary>
        /// Numeric operator slots. PulisciFiltri resets all ten to NONE, AbilitaFiltriTipoOperatore
        /// reacts when one of them changes, and GetTipoOperatore reads them for Decimal and
        /// Int16/Int32 fields when the Filtri phase is left. Slot N here pairs with FiltroNumNPar1
        /// and FiltroNumNPar2 and with the Nth numeric-kind field of the configuration.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreNum2 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum3 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum4 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum5 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum6 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum7 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum8 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum9 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreNum10 { get; protected set; }
        /// <summary>
        /// Operator slot N governs FiltroDateNPar1 and FiltroDateNPar2 by the same rules as the
        /// numeric slots.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate1 { get; protected set; }
        /// <summary>
        /// Date operator slots, read by GetTipoOperatore for System.Date and System.DateTime
        /// fields. PulisciFiltri resets all ten to NONE whenever the filter controls are rebuilt,
        /// so a new configuration never inherits a date operator from the previous one.
        /// </summary>
        public ComboControlDescriptor TipoOperatoreDate2 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate3 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate4 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate5 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate6 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate7 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate8 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate9 { get; protected set; }
        public ComboControlDescriptor TipoOperatoreDate10 { get; protected set; }
        /// <summary>
        /// Par2 is editable only under BETWEEN.
        /// </summary>
        public NumericControlDescriptor FiltroNum1Par1 { get; protected set; }
        /// <summary>
        /// Numeric parameter slots are shared by Decimal and Int16/Int32 fields, numbered by one
        /// counter across both kinds. DisabilitaFiltriConOperatore locks all twenty after every
        /// rebuild, and PulisciFiltri sets them to 0. Example: configuration fields Int32, Decimal
        /// take slots 1 and 2, so the Decimal reads FiltroNum2Par1 and FiltroNum2Par2.
        /// </summary>
        public NumericControlDescriptor FiltroNum1Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum2Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum2Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum3Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum3Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum4Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum4Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum5Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum5Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum6Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum6Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum7Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum7Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum8Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum8Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum9Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum9Par2 { get; protected set; }
        public NumericControlDescriptor FiltroNum10Par1 { get; protected set; }
        public NumericControlDescriptor FiltroNum10Par2 { get; protected set; }
        /// <summary>
        /// Date parameter slots use DBHelper.NullDateValue as their empty value. It is set by
        /// PulisciFiltri and again whenever the matching date operator becomes NONE, so an unused
        /// date slot carries that value into Valore1 and Valore2 of its filter entry.
        /// </summary>
        public DateControlDescriptor FiltroDate1Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate1Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate2Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate2Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate3Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate3Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate4Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate4Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate5Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate5Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate6Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate6Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate7Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate7Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate8Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate8Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate9Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate9Par2 { get; protected set; }
        public DateControlDescriptor FiltroDate10Par1 { get; protected set; }
        public DateControlDescriptor FiltroDate10Par2 { get; protected set; }
        /// <summary>
        /// Text value slots, editable only while the matching TipoOperatoreText is not NONE.
        /// </summary>
        public ControlDescriptor FiltroText1 { get; protected set; }
        /// <summary>
        /// Value slots for String fields. They are numbered by counting every String field in the
        /// configuration, with or without a view. PulisciFiltri and a NONE text operator both set
        /// them to an empty string, which is then what AssegnaFiltriAttributi copies into Valore1.
        /// </summary>
        public ControlDescriptor FiltroText2 { get; protected set; }
        public ControlDescriptor FiltroText3 { get; protected set; }
        public ControlDescriptor FiltroText4 { get; protected set; }
        public ControlDescriptor FiltroText5 { get; protected set; }
        public ControlDescriptor FiltroText6 { get; protected set; }
        public ControlDescriptor FiltroText7 { get; protected set; }
        public ControlDescriptor FiltroText8 { get; protected set; }
        public ControlDescriptor FiltroText9 { get; protected set; }
        public ControlDescriptor FiltroText10 { get; protected set; }
        /// <summary>
        /// Picks the search configuration whose code is stored in Entity.Configurazione. It is
        /// locked for Lead and Prospect. Each change of Configurazione rebuilds every filter slot,
        /// so values typed for the previous configuration are lost.
        /// </summary>
        public CodeControlDescriptor ConfigurazioneRicerca { get; protected set; }
        /// <summary>
        /// Checkbox bound to Entity.UtilizzaFiltriDocumenti. Lead and Prospect lock it, and for
        /// those types OnDataChanged also forces the value off. On load only the lock is applied,
        /// not the forced value.
        /// </summary>
        public ControlDescriptor UtilizzaFiltriDocumenti { get; protected set; }
        /// <summary>
        /// Editable exactly while the document filters are switched on. AbilitaFiltriDocumenti sets
        /// this flag in both branches, and neither branch changes the stored date.
        /// </summary>
        public ControlDescriptor DataRegistrazione { get; protected set; }
        /// <summary>
        /// Document-filter rows 1 to 6. OperatoreRicercaN enables row N, and each operator unlocks
        /// the next.
        /// </summary>
        public ComboControlDescriptor OperatoreRicerca1 { get; protected set; }
        public ComboControlDescriptor OperatoreRicerca2 { get; protected set; }
        public ComboControlDescriptor OperatoreRicerca3 { get; protected set; }
        public ComboControlDescriptor OperatoreRicerca4 { get; protected set; }
        public ComboControlDescriptor OperatoreRicerca5 { get; protected set; }
        public ComboControlDescriptor OperatoreRicerca6 { get; protected set; }
        /// <summary>
        /// Search kind of each document-filter row. A row switched off resets it to
        /// TipoRicercaCRM.Nessuno, and it is editable only while its row operator is set.
        /// </summary>
        public ComboControlDescriptor Ricerca1 { get; protected set; }
        public ComboControlDescriptor Ricerca2 { get; protected set; }
        public ComboControlDescriptor Ricerca3 { get; protected set; }
        public ComboControlDescriptor Ricerca4 { get; protected set; }
        public ComboControlDescriptor Ricerca5 { get; protected set; }
        public ComboControlDescriptor Ricerca6 { get; protected set; }
        /// <summary>
        /// Document type of each row, looked up in TipologieDocumento and narrowed by
        /// TipoDocumento_BrowserFilter according to the registry type. A row switched off resets it
        /// to TipologiaDocumento.Nessuno.
        /// </summary>
        public CodeControlDescriptor TipoDocumento1 { get; protected set; }
        public CodeControlDescriptor TipoDocumento2 { get; protected set; }
        public CodeControlDescriptor TipoDocumento3 { get; protected set; }
        public CodeControlDescriptor TipoDocumento4 { get; protected set; }
        public CodeControlDescriptor TipoDocumento5 { get; protected set; }
        public CodeControlDescriptor TipoDocumento6 { get; protected set; }
        /// <summary>
        /// Within a row, the product and the two categories exclude each other.
        /// </summary>
        public CodeControlDescriptor Prodotto1 { get; protected set; }
        public CodeControlDescriptor Prodotto2 { get; protected set; }
        public CodeControlDescriptor Prodotto3 { get; protected set; }
        public CodeControlDescriptor Prodotto4 { get; protected set; }
        public CodeControlDescriptor Prodotto5 { get; protected set; }
        public CodeControlDescriptor Prodotto6 { get; protected set; }
        /// <summary>
        /// Merchandise and statistical category of each row. Setting the row's product empties both
        /// and locks them, and a row reset empties them too. Both code pickers are plain string
        /// codes, and blank means unset.
        /// </summary>
        public CodeControlDescriptor CategoriaMerceologica1 { get; protected set; }
        public CodeControlDescriptor CategoriaMerceologica2 { get; protected set; }
        public CodeControlDescriptor CategoriaMerceologica3 { get; protected set; }
        public CodeControlDescriptor CategoriaMerceologica4 { get; protected set; }
        public CodeControlDescriptor CategoriaMerceologica5 { get; protected set; }
        public CodeControlDescriptor CategoriaMerceologica6 { get; protected set; }
        public CodeControlDescriptor CategoriaStatistica1 { get; protected set; }
        public CodeControlDescriptor CategoriaStatistica2 { get; protected set; }
        public CodeControlDescriptor CategoriaStatistica3 { get; protected set; }
        public CodeControlDescriptor CategoriaStatistica4 { get; protected set; }
        public CodeControlDescriptor CategoriaStatistica5 { get; protected set; }
        public CodeControlDescriptor CategoriaStatistica6 { get; protected set; }
        /// <summary>
        /// Payment condition of each row, looked up in CondizioniPagamento. It has no exclusivity
        /// rule and follows only the row's enabled state, emptied when the row is switched off.
        /// </summary>
        public CodeControlDescriptor CondizionePagamento1 { get; protected set; }
        public CodeControlDescriptor CondizionePagamento2 { get; protected set; }
        public CodeControlDescriptor CondizionePagamento3 { get; protected set; }
        public CodeControlDescriptor CondizionePagamento4 { get; protected set; }
        public CodeControlDescriptor CondizionePagamento5 { get; protected set; }
        public CodeControlDescriptor CondizionePagamento6 { get; protected set; }
        /// <summary>
        /// Comparison used with ImportoDocumento in each row. A row switched off resets it to
        /// TipoRicercaDocumentoCRM.Nessuno and the amount to 0.
        /// </summary>
        public ComboControlDescriptor OperatoreFiltro1 { get; protected set; }
        public ComboControlDescriptor OperatoreFiltro2 { get; protected set; }
        public ComboControlDescriptor OperatoreFiltro3 { get; protected set; }
        public ComboControlDescriptor OperatoreFiltro4 { get; protected set; }
        public ComboControlDescriptor OperatoreFiltro5 { get; protected set; }
        public ComboControlDescriptor OperatoreFiltro6 { get; protected set; }
        public ControlDescriptor ImportoDocumento1 { get; protected set; }
        public ControlDescriptor ImportoDocumento2 { get; protected set; }
        public ControlDescriptor ImportoDocumento3 { get; protected set; }
        public ControlDescriptor ImportoDocumento4 { get; protected set; }
        public ControlDescriptor ImportoDocumento5 { get; protected set; }
        public ControlDescriptor ImportoDocumento6 { get; protected set; }
        /// <summary>
        /// DMS documents to attach, kept in RigheAllegatiDMS with no repeated IDDoc.
        /// </summary>
        public ListBoxControlDescriptor AllegatiDMS { get; protected set; }

        #region "Eventi Manager"

        /// <summary>
        /// InitializeDescriptors
        /// </summary>
        public override void OnInit()
        {
            // The base initialisation runs first. Every descriptor used below is dereferenced
            // without a check, so they must all exist once it returns.
            base.OnInit();
            // The label and configuration lookups reach AlbeTor through the command created
            // here, so they rely on OnInit having run.
            mServerCommand = this.CreateCommand<WizardCommand>();
            // The mask shapes the send time as hours and minutes, e.g. 09:30.
            OraInvio.Mask = "00:00";
            // Gives the recipient list a filter bar. The same list is the source for the
            // CMVisualizzaAnagrafica action, which opens the card of the row currently selected in
            // it.
            Anagrafiche.AllowFilterBar = true;
            IdMail.ViewName = "ModelliInvioMail";
            // The template list depends on Entity.TemplateFound at browse time, see
            // IdMail_BrowserFilter.
            IdMail.BrowserFilter = IdMail_BrowserFilter;
            // Labels come from the Etichette view. A chosen code is turned into LabelID in
            // OnDataChanged through the command created above, so a label change before OnInit has
            // run would find no command.
            Etichetta.ViewName = "Etichette";
            // The two list handlers divide the work. A position change only refreshes
            // Entity.MailEntitySimulazione. A user select opens the compose window and may store
            // an edited copy in MailModificate.
            Simulazione.CurrentPositionChanged = Simulazione_CurrentPositionChanged;
            Simulazione.UserSelect = Simulazione_UserSelect;
            // Attachment paths are set by the SceltaAllegato actions rather than typed in.
            Allegati.IsReadOnly = true;
            ReadOnly.IsReadOnly = true;
            InvioRitardato.IsReadOnly = false;
            // Configurations live in the FiltriConfigurazioneRicerca view. The browser filter
            // limits them to the current registry type, which is why a type change drops the
            // chosen configuration unless the old type was Prospect.
            ConfigurazioneRicerca.ViewName = "FiltriConfigurazioneRicerca";
            ConfigurazioneRicerca.BrowserFilter = ConfigurazioneRicerca_BrowserFilter;
            // PLURIMIN is hidden only from the first operator; rows 2 to 6 still offer it.
            OperatoreRicerca1.HiddenValues.Add((int)TipoOperatoreRicercaCRM.PLURIMIN);
            // All six document-type pickers share the TipologieDocumento view. Only the browser
            // filter attached below varies what they offer, and it does so by registry type, not
            // by row.
            TipoDocumento1.ViewName = "TipologieDocumento";
            TipoDocumento2.ViewName = "TipologieDocumento";
            TipoDocumento3.ViewName = "TipologieDocumento";
            TipoDocumento4.ViewName = "TipologieDocumento";
            TipoDocumento5.ViewName = "TipologieDocumento";
            TipoDocumento6.ViewName = "TipologieDocumento";
            // All six rows share one filter that reads TipoAnagrafica when the browser opens. The
            // document types offered therefore follow the current registry type.
            TipoDocumento1.BrowserFilter = TipoDocumento_BrowserFilter;
            TipoDocumento2.BrowserFilter = TipoDocumento_BrowserFilter;
            TipoDocumento3.BrowserFilter = TipoDocumento_BrowserFilter;
            TipoDocumento4.BrowserFilter = TipoDocumento_BrowserFilter;
            TipoDocumento5.BrowserFilter = TipoDocumento_BrowserFilter;
            TipoDocumento6.BrowserFilter = TipoDocumento_BrowserFilter;
            // Products come from AnagraficaArticoliServizi in every row. Choosing one empties and
            // locks the two category pickers of the same row, see the Prodotto cases in
            // OnDataChanged.
            Prodotto1.ViewName = "AnagraficaArticoliServizi";
            Prodotto2.ViewName = "AnagraficaArticoliServizi";
            Prodotto3.ViewName = "AnagraficaArticoliServizi";
            Prodotto4.ViewName = "AnagraficaArticoliServizi";
            Prodotto5.ViewName = "AnagraficaArticoliServizi";
            Prodotto6.ViewName = "AnagraficaArticoliServizi";
            // Merchandise categories come from CategorieMerceologiche and statistical ones, below,
            // from CategorieStatistiche. Each row has one of each, and a non-blank value in either
            // locks that row's product.
            CategoriaMerceologica1.ViewName = "CategorieMerceologiche";
            CategoriaMerceologica2.ViewName = "CategorieMerceologiche";
            CategoriaMerceologica3.ViewName = "CategorieMerceologiche";
            CategoriaMerceologica4.ViewName = "CategorieMerceologiche";
            CategoriaMerceologica5.ViewName = "CategorieMerceologiche";
            CategoriaMerceologica6.ViewName = "CategorieMerceologiche";
            CategoriaStatistica1.ViewName = "CategorieStatistiche";
            CategoriaStatistica2.ViewName = "CategorieStatistiche";
            CategoriaStatistica3.ViewName = "CategorieStatistiche";
            CategoriaStatistica4.ViewName = "CategorieStatistiche";
            CategoriaStatistica5.ViewName = "CategorieStatistiche";
            CategoriaStatistica6.ViewName = "CategorieStatistiche";
            // Payment conditions for every row come from CondizioniPagamento.
            CondizionePagamento1.ViewName = "CondizioniPagamento";
            CondizionePagamento2.ViewName = "CondizioniPagamento";
            CondizionePagamento3.ViewName = "CondizioniPagamento";
            CondizionePagamento4.ViewName = "CondizioniPagamento";
            CondizionePagamento5.ViewName = "CondizioniPagamento";
            CondizionePagamento6.ViewName = "CondizioniPagamento";
            // The licence is checked once, here. Without the DMS module the DMS list stays
            // read-only for the life of the manager.
            AllegatiDMS.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale);
        }

        /// <summary>
        /// OnDataLoaded
        /// </summary>
        protected override void OnDataLoaded()
        {
            // Base loading runs first, so Entity already holds the stored values that the checks
            // below read.
            base.OnDataLoaded();
            // Applies the registry-type rules to a freshly loaded entity. fromOnDataLoaded true
            // keeps the stored row values. For Leads and Prospect only the operators are reset.
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Prospect)
            {
                // Both pickers are locked as on a registry type change.
                // Entity.UtilizzaFiltriDocumenti itself is left as stored here, because only
                // OnDataChanged forces it off.
                ConfigurazioneRicerca.IsReadOnly = true;
                UtilizzaFiltriDocumenti.IsReadOnly = true;
                // With fromOnDataLoaded true this resets and locks the six operators but leaves
                // every row value and row flag as loaded. Example: a stored Lead with a row 1
                // product keeps that product in the entity while operator 1 shows NONE.
                AbilitaFiltriDocumenti(false, true);
            }
            else
            {
                // Other registry types get both pickers back. The stored operators and row values
                // stay as loaded unless the flag is set, in which case the branch below adjusts
                // the operator locks.
                ConfigurazioneRicerca.IsReadOnly = false;
                UtilizzaFiltriDocumenti.IsReadOnly = false;
                // With the flag off, no control state is changed here.
                if (Entity.UtilizzaFiltriDocumenti)
                {
                    // The flag is true here, so operator 1 opens and each later operator opens
                    // only if it already holds a value. Example: stored operators 1 and 2 set and
                    // 3 to 6 NONE leave operators 1 and 2 editable and 3 to 6 locked.
                    AbilitaFiltriDocumenti(Entity.UtilizzaFiltriDocumenti, true);
                }
            }
            // Messages gathered while loading are shown once, under a warning title.
            if (Entity.MessageList.Count > 0)
            {
                // The list is passed to the popup as it is, and it is not emptied here.
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), Entity.MessageList);
            }
        }

        /// <summary>
        /// OnBeforeAction
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // Holds only the messages from reading attachments, and this is the list the caller
            // receives.
            MessageList mlOnBeforeAction = new MessageList();
            base.OnBeforeAction(action);
            // Only NextPhase and LastPhase do work here. Any other action returns the empty list
            // created above.
            switch (action)
            {
                // CurrentState is still the phase being left. Leaving Filtri turns the slot values
                // into FiltriRicerca. Leaving Selezione reads the four attachment files into
                // memory.
                case "NextPhase":
                    switch (Entity.CurrentState)
                    {
                        // AssegnaFiltriAttributi reads the slot values at this moment. Filtri must
                        // therefore be left with the user's final choices already in the entity,
                        // and later edits of the slots do not reach FiltriRicerca until Filtri is
                        // left again.
                        case "Filtri":
                            // Rebuilds FiltriRicerca from the current operators and values. With a
                            // blank Configurazione this call changes nothing, and FiltriRicerca
                            // keeps what it held.
                            AssegnaFiltriAttributi();
                            break;
                        // Each of the four slots is handled on its own. One unreadable file clears
                        // only its own path, while the other files are still loaded.
                        case "Selezione":
                            // An attachment held by another process yields null. Its path is then
                            // cleared, so later steps see no attachment, and the error travels
                            // back in the returned list. Other exceptions raised while reading
                            // propagate to the caller.
                            if (!String.IsNullOrWhiteSpace(Entity.Allegato1))
                            {
                                // The ref list collects every in-use error, and with esito true
                                // nothing is shown here. Example: slots 1 and 3 both held by other
                                // processes leave two messages in the returned list, Allegato1 and
                                // Allegato3 empty, and slots 2 and 4 loaded.
                                Entity.BinaryResultAllegato1 = CreaBinaryResult(Entity.Allegato1, ref mlOnBeforeAction, true);
                                if (Entity.BinaryResultAllegato1 == null)
                                {
                                    Entity.Allegato1 = String.Empty;
                                }
                            }
                            if (!String.IsNullOrWhiteSpace(Entity.Allegato2))
                            {
                                Entity.BinaryResultAllegato2 = CreaBinaryResult(Entity.Allegato2, ref mlOnBeforeAction, true);
                                if (Entity.BinaryResultAllegato2 == null)
                                {
                                    Entity.Allegato2 = String.Empty;
                                }
                            }
                            if (!String.IsNullOrWhiteSpace(Entity.Allegato3))
                            {
                                Entity.BinaryResultAllegato3 = CreaBinaryResult(Entity.Allegato3, ref mlOnBeforeAction, true);
                                if (Entity.BinaryResultAllegato3 == null)
                                {
                                    Entity.Allegato3 = String.Empty;
                                }
                            }
                            if (!String.IsNullOrWhiteSpace(Entity.Allegato4))
                            {
                                Entity.BinaryResultAllegato4 = CreaBinaryResult(Entity.Allegato4, ref mlOnBeforeAction, true);
                                if (Entity.BinaryResultAllegato4 == null)
                                {
                                    Entity.Allegato4 = String.Empty;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // LastPhase jumps ahead without going through the Selezione NextPhase, so the
                // attachments are read again here. Otherwise the byte payloads could be missing or
                // come from an earlier pick.
                case "LastPhase":
                    // The four reads below repeat the Selezione handling, including clearing a
                    // path whose file is in use. A LastPhase jump therefore gets fresh bytes for
                    // every slot that has a path.
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato1))
                    {
                        Entity.BinaryResultAllegato1 = CreaBinaryResult(Entity.Allegato1, ref mlOnBeforeAction, true);
                        if (Entity.BinaryResultAllegato1 == null)
                        {
                            Entity.Allegato1 = String.Empty;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato2))
                    {
                        Entity.BinaryResultAllegato2 = CreaBinaryResult(Entity.Allegato2, ref mlOnBeforeAction, true);
                        if (Entity.BinaryResultAllegato2 == null)
                        {
                            Entity.Allegato2 = String.Empty;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato3))
                    {
                        Entity.BinaryResultAllegato3 = CreaBinaryResult(Entity.Allegato3, ref mlOnBeforeAction, true);
                        if (Entity.BinaryResultAllegato3 == null)
                        {
                            Entity.Allegato3 = String.Empty;
                        }
                    }
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato4))
                    {
                        Entity.BinaryResultAllegato4 = CreaBinaryResult(Entity.Allegato4, ref mlOnBeforeAction, true);
                        if (Entity.BinaryResultAllegato4 == null)
                        {
                            Entity.Allegato4 = String.Empty;
                        }
                    }
                    break;
            }
            // The list is never null. It is empty unless an attachment read failed on one of the
            // two paths above.
            return mlOnBeforeAction;
        }

        /// <summary>
        /// Phase rules for the wizard buttons. Actions not listed here are always allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // PreviousPhase and LastPhase are decided from CurrentState alone. No other entity
            // value is consulted.
            switch (action)
            {
                case "PreviousPhase":
                    // Once Esito is reached, the wizard cannot go back.
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    // From ListaControllo only NextPhase moves forward; LastPhase is refused
                    // there.
                    return Entity.CurrentState != "ListaControllo";
            }
            return true;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                case "NextPhase":
                    // Here CurrentState already names the phase reached. Only three target phases
                    // need work, and entering any other phase after NextPhase changes nothing in
                    // this method.
                    switch (Entity.CurrentState)
                    {
                        case "Simulazione":
                            // After NextPhase, CurrentState is the phase just entered. Entering
                            // Simulazione drops every per-recipient edit, so the preview starts
                            // from the generated mails each time.
                            Entity.MailModificate.Clear();
                            break;
                        case "ListaControllo":
                            // The check lists only failures. A null or empty negative result
                            // counts as a clean run and is announced with a popup.
                            ListaControlloResult.ShowPositiveResult = false;
                            // Master is read only when EsitoNegativo is not null, so an
                            // EsitoNegativo that is set must carry a Master for the test to run.
                            if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                MessageList ml = new MessageList();
                                // The message list is built fresh each time, so the popup shows
                                // only this single informational line under its own title.
                                ml.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Pianificazione Attività", -1), ml);
                            }
                            break;
                        case "Esito":
                            // The filter bar is turned on only when there is a positive result to
                            // filter.
                            if (Entity.EsitoPositivo != null)
                            {
                                // The flag is set only when a positive result exists. With
                                // EsitoPositivo null it keeps whatever value it held before.
                                EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                            }
                            // Null and empty negative results both hide the negative list.
                            if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                EsitoResult.ShowNegativeResult = false;
                            }
                            else
                            {
                                EsitoResult.ShowNegativeResult = true;
                            }
                            // The attachment bytes are released once the outcome is reached. The
                            // paths stay, and PreviousPhase is refused from Esito.
                            Entity.BinaryResultAllegato1 = null;
                            Entity.BinaryResultAllegato2 = null;
                            Entity.BinaryResultAllegato3 = null;
                            Entity.BinaryResultAllegato4 = null;
                            break;
                    }
                    break;
                case "FirstPhase":
                    // Restarting from the first phase drops the recipient list and the simulation,
                    // so neither carries into the next run.
                    Entity.Anagrafiche = null;
                    Entity.Simulazione = null;
                    break;
                case "Clean":
                    // Clean resets the filters and installs an empty search configuration without
                    // reading Configurazione.
                    ReimpostaFiltriRicerca(true);
                    break;
            }
        }

        /// <summary>
        /// OnDataChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            // The base reaction runs before the rules below, so they see the entity as the base
            // left it.
            base.OnDataChanged(e);
            // Property names are matched as exact strings. A renamed entity property no longer
            // reaches its case here, though it still passes through AbilitaFiltriTipoOperatore
            // after the switch.
            switch (e.Property)
            {
                // A change of CodiceUnivoco applies the same registry-type rules as
                // TipoAnagrafica. It keeps the search configuration and the filter values
                // untouched.
                case "CodiceUnivoco":
                    // The test reads Entity.TipoAnagrafica as it stands after the CodiceUnivoco
                    // change, so these rules follow whatever registry type the entity now reports.
                    if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Prospect)
                    {
                        ConfigurazioneRicerca.IsReadOnly = true;
                        Entity.UtilizzaFiltriDocumenti = false;
                        UtilizzaFiltriDocumenti.IsReadOnly = true;
                        // With fromOnDataLoaded false, all six rows are refreshed. Since every
                        // operator is now NONE, each row is emptied and locked.
                        AbilitaFiltriDocumenti(false, false);
                    }
                    else
                    {
                        ConfigurazioneRicerca.IsReadOnly = false;
                        UtilizzaFiltriDocumenti.IsReadOnly = false;
                        // With the flag on, each row whose operator is set keeps its values and
                        // opens, and each NONE row is emptied. With the flag off, all operators
                        // become NONE and every row is emptied and locked.
                        AbilitaFiltriDocumenti(Entity.UtilizzaFiltriDocumenti, false);
                    }
                    break;
                case "TipoAnagrafica":
                    // Leads and Prospect get no document filters. The flag is forced off and
                    // locked together with the configuration picker, and the operator rows are
                    // reset and cleared.
                    if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Prospect)
                    {
                        ConfigurazioneRicerca.IsReadOnly = true;
                        Entity.UtilizzaFiltriDocumenti = false;
                        UtilizzaFiltriDocumenti.IsReadOnly = true;
                        // Example: a Cliente with rows 1 and 2 in use, switched to Lead, ends with
                        // the flag off and locked, all six operators NONE and every row blank and
                        // locked.
                        AbilitaFiltriDocumenti(false, false);
                    }
                    else
                    {
                        ConfigurazioneRicerca.IsReadOnly = false;
                        UtilizzaFiltriDocumenti.IsReadOnly = false;
                        // e.OldValue must hold a TipoAnagraficaClienteFornitoreLeads, or the cast
                        // throws. Unless the old type was Prospect, every document filter is first
                        // switched off, and only then re-enabled according to the flag. Switching
                        // off sets all six operators to NONE and empties their rows. Example:
                        // going from Cliente to Fornitore with the flag on leaves only
                        // OperatoreRicerca1 editable and all six rows blank.
                        if ((TipoAnagraficaClienteFornitoreLeads)e.OldValue != TipoAnagraficaClienteFornitoreLeads.Prospect)
                        {
                            AbilitaFiltriDocumenti(false, false);
                        }
                        // Second pass. With the flag on, operator 1 opens again. Because the first
                        // pass left operators 2 to 6 at NONE, they stay locked until the chain is
                        // rebuilt from operator 1. With the flag off, this repeats the switching
                        // off.
                        AbilitaFiltriDocumenti(Entity.UtilizzaFiltriDocumenti, false);
                    }
                    // The chosen search configuration and its filter list are dropped unless the
                    // previous type was Prospect. Configurazioni are offered per TipoAnagrafica,
                    // see ConfigurazioneRicerca_BrowserFilter. The Clean rebuild installs an empty
                    // configuration, and the rebuild after it reloads from the now current
                    // Configurazione. In this case the client receives CreaControlliFiltriRicerca
                    // twice.
                    if ((TipoAnagraficaClienteFornitoreLeads)e.OldValue != TipoAnagraficaClienteFornitoreLeads.Prospect)
                    {
                        // The code is emptied before the Clean rebuild, so the full rebuild that
                        // follows asks for an empty configuration code rather than the old one.
                        Entity.Configurazione = string.Empty;
                        // A fresh list replaces the old one, so the Clear in
                        // AggiungiControlliFiltriRicerca always has an instance to work on.
                        Entity.FiltriRicerca = new List<FiltroRicercaCRM>();
                        ReimpostaFiltriRicerca(true);
                    }
                    // Always rebuilds the filter controls from Configurazione, whether it was just
                    // emptied or kept when coming from Prospect.
                    ReimpostaFiltriRicerca(false);
                    break;
                case "Etichetta":
                    // Codes that are null, empty or whitespace-only take the else branch.
                    if (!String.IsNullOrWhiteSpace(Entity.Etichetta))
                    {
                        // The label code must resolve to a label, because the lookup result is
                        // dereferenced without a check.
                        EtichettaAttivita etiAtt = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.Etichetta);
                        // Example: a code whose label has LabelID 7 stores 7. Clearing the code
                        // afterwards stores 0 through the else branch.
                        Entity.LabelID = etiAtt.LabelID;
                    }
                    else
                    {
                        // A blank code resets LabelID to 0.
                        Entity.LabelID = 0;
                    }
                    break;
                case "Configurazione":
                    // PulisciFiltri, inside the rebuild, sets every operator to NONE.
                    // InizializzaFiltriTipoOperatore therefore ends with every numeric, date and
                    // text parameter cleared and locked until an operator is picked.
                    ReimpostaFiltriRicerca(false);
                    InizializzaFiltriTipoOperatore();
                    break;
                case "UtilizzaFiltriDocumenti":
                    // Turning the flag on opens operator 1 and keeps later operators that are NONE
                    // locked. Turning it off resets all six operators and clears their rows.
                    AbilitaFiltriDocumenti(Entity.UtilizzaFiltriDocumenti, false);
                    break;
                case "OperatoreRicerca1":
                    // The six operators form a chain. Row N+1's operator becomes editable only
                    // after row N's operator is set. Setting row N back to NONE resets, clears and
                    // locks every later row. Example: with rows 1 to 3 in use, setting
                    // OperatoreRicerca2 to NONE empties rows 2 and 3 and locks operators 3 to 6.
                    // Row 1 stays as it was, and operator 2 stays editable.
                    AbilitaRigaFiltroDocumento1(Entity.OperatoreRicerca1 != TipoOperatoreRicercaCRM.Nessuno);
                    // Operator 1 back to NONE empties the whole chain. Each later operator is
                    // reset, its row cleared, and only then its picker locked, moving from row 2
                    // to row 6.
                    if (Entity.OperatoreRicerca1 == TipoOperatoreRicercaCRM.Nessuno)
                    {
                        Entity.OperatoreRicerca2 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento2(false);
                        OperatoreRicerca2.IsReadOnly = true;
                        Entity.OperatoreRicerca3 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento3(false);
                        OperatoreRicerca3.IsReadOnly = true;
                        Entity.OperatoreRicerca4 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento4(false);
                        OperatoreRicerca4.IsReadOnly = true;
                        Entity.OperatoreRicerca5 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento5(false);
                        OperatoreRicerca5.IsReadOnly = true;
                        Entity.OperatoreRicerca6 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento6(false);
                        OperatoreRicerca6.IsReadOnly = true;
                    }
                    else
                    {
                        // Only the next operator is unlocked. Operators further along keep their
                        // own flags, so the chain opens one link per choice.
                        OperatoreRicerca2.IsReadOnly = false;
                    }
                    break;
                case "OperatoreRicerca2":
                    // Row 2 first follows its own operator, exactly as row 1 does in the case
                    // above. Only then are the later links handled.
                    AbilitaRigaFiltroDocumento2(Entity.OperatoreRicerca2 != TipoOperatoreRicercaCRM.Nessuno);
                    if (Entity.OperatoreRicerca2 == TipoOperatoreRicercaCRM.Nessuno)
                    {
                        // Rows 3 to 6 are reset in ascending order, each before its operator is
                        // locked, so none of them keeps values behind a locked operator.
                        Entity.OperatoreRicerca3 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento3(false);
                        OperatoreRicerca3.IsReadOnly = true;
                        Entity.OperatoreRicerca4 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento4(false);
                        OperatoreRicerca4.IsReadOnly = true;
                        Entity.OperatoreRicerca5 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento5(false);
                        OperatoreRicerca5.IsReadOnly = true;
                        Entity.OperatoreRicerca6 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento6(false);
                        OperatoreRicerca6.IsReadOnly = true;
                    }
                    else
                    {
                        // Example: setting operator 2 opens operator 3 but leaves operator 4
                        // locked until operator 3 is set too.
                        OperatoreRicerca3.IsReadOnly = false;
                    }
                    break;
                case "OperatoreRicerca3":
                    // Row 3 follows its own operator. NONE here cascades to rows 4 to 6 only,
                    // leaving rows 1 and 2 as they are.
                    AbilitaRigaFiltroDocumento3(Entity.OperatoreRicerca3 != TipoOperatoreRicercaCRM.Nessuno);
                    if (Entity.OperatoreRicerca3 == TipoOperatoreRicercaCRM.Nessuno)
                    {
                        Entity.OperatoreRicerca4 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento4(false);
                        OperatoreRicerca4.IsReadOnly = true;
                        Entity.OperatoreRicerca5 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento5(false);
                        OperatoreRicerca5.IsReadOnly = true;
                        Entity.OperatoreRicerca6 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento6(false);
                        OperatoreRicerca6.IsReadOnly = true;
                    }
                    else
                    {
                        OperatoreRicerca4.IsReadOnly = false;
                    }
                    break;
                case "OperatoreRicerca4":
                    // Operator 4 drives row 4 and, on NONE, resets rows 5 and 6.
                    AbilitaRigaFiltroDocumento4(Entity.OperatoreRicerca4 != TipoOperatoreRicercaCRM.Nessuno);
                    if (Entity.OperatoreRicerca4 == TipoOperatoreRicercaCRM.Nessuno)
                    {
                        Entity.OperatoreRicerca5 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento5(false);
                        OperatoreRicerca5.IsReadOnly = true;
                        Entity.OperatoreRicerca6 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento6(false);
                        OperatoreRicerca6.IsReadOnly = true;
                    }
                    else
                    {
                        OperatoreRicerca5.IsReadOnly = false;
                    }
                    break;
                case "OperatoreRicerca5":
                    // Operator 5 has a single follower, so NONE here resets and locks only row 6.
                    AbilitaRigaFiltroDocumento5(Entity.OperatoreRicerca5 != TipoOperatoreRicercaCRM.Nessuno);
                    if (Entity.OperatoreRicerca5 == TipoOperatoreRicercaCRM.Nessuno)
                    {
                        Entity.OperatoreRicerca6 = TipoOperatoreRicercaCRM.Nessuno;
                        AbilitaRigaFiltroDocumento6(false);
                        OperatoreRicerca6.IsReadOnly = true;
                    }
                    else
                    {
                        OperatoreRicerca6.IsReadOnly = false;
                    }
                    break;
                case "OperatoreRicerca6":
                    // Last link of the chain, so there is no further operator to unlock.
                    AbilitaRigaFiltroDocumento6(Entity.OperatoreRicerca6 != TipoOperatoreRicercaCRM.Nessuno);
                    break;
                case "CategoriaMerceologica1":
                case "CategoriaStatistica1":
                    // Within one row the product and the two categories exclude each other. A
                    // merchandise or statistical category clears and locks the product. The
                    // product opens again only when both categories are blank.
                    if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica1) || !String.IsNullOrWhiteSpace(Entity.CategoriaStatistica1))
                    {
                        // The product is emptied as it is locked. Example: CategoriaMerceologica1
                        // set and CategoriaStatistica1 blank keeps Prodotto1 locked, and clearing
                        // the merchandise category as well reopens it.
                        Prodotto1.IsReadOnly = true;
                        Entity.Prodotto1 = String.Empty;
                    }
                    else
                    {
                        Prodotto1.IsReadOnly = false;
                    }
                    break;
                case "CategoriaMerceologica2":
                case "CategoriaStatistica2":
                    // Row 2 applies the same exclusivity. Either category being non-blank is
                    // enough to empty and lock the product.
                    if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica2) || !String.IsNullOrWhiteSpace(Entity.CategoriaStatistica2))
                    {
                        Prodotto2.IsReadOnly = true;
                        Entity.Prodotto2 = String.Empty;
                    }
                    else
                    {
                        Prodotto2.IsReadOnly = false;
                    }
                    break;
                case "CategoriaMerceologica3":
                case "CategoriaStatistica3":
                    // Row 3 follows the same rule. The test reads both categories each time, so a
                    // change of either one decides from the pair.
                    if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica3) || !String.IsNullOrWhiteSpace(Entity.CategoriaStatistica3))
                    {
                        Prodotto3.IsReadOnly = true;
                        Entity.Prodotto3 = String.Empty;
                    }
                    else
                    {
                        Prodotto3.IsReadOnly = false;
                    }
                    break;
                case "CategoriaMerceologica4":
                case "CategoriaStatistica4":
                    // Row 4 follows the same rule. Only the product of this row is affected.
                    if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica4) || !String.IsNullOrWhiteSpace(Entity.CategoriaStatistica4))
                    {
                        Prodotto4.IsReadOnly = true;
                        Entity.Prodotto4 = String.Empty;
                    }
                    else
                    {
                        Prodotto4.IsReadOnly = false;
                    }
                    break;
                case "CategoriaMerceologica5":
                case "CategoriaStatistica5":
                    // Row 5 follows the same rule. Only the product of this row is affected.
                    if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica5) || !String.IsNullOrWhiteSpace(Entity.CategoriaStatistica5))
                    {
                        Prodotto5.IsReadOnly = true;
                        Entity.Prodotto5 = String.Empty;
                    }
                    else
                    {
                        Prodotto5.IsReadOnly = false;
                    }
                    break;
                case "CategoriaMerceologica6":
                case "CategoriaStatistica6":
                    // Row 6 follows the same rule. Only the product of this row is affected.
                    if (!String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica6) || !String.IsNullOrWhiteSpace(Entity.CategoriaStatistica6))
                    {
                        Prodotto6.IsReadOnly = true;
                        Entity.Prodotto6 = String.Empty;
                    }
                    else
                    {
                        Prodotto6.IsReadOnly = false;
                    }
                    break;
                case "Prodotto1":
                    // Choosing a product clears and locks both categories of the same row.
                    // Clearing the product unlocks them again.
                    if (!String.IsNullOrWhiteSpace(Entity.Prodotto1))
                    {
                        // Both categories are emptied along with the lock, so when they reopen
                        // later they start from blank values.
                        CategoriaMerceologica1.IsReadOnly = true;
                        Entity.CategoriaMerceologica1 = String.Empty;
                        CategoriaStatistica1.IsReadOnly = true;
                        Entity.CategoriaStatistica1 = String.Empty;
                    }
                    else
                    {
                        // Clearing the product reopens both categories. Their values are not
                        // touched in this branch.
                        CategoriaMerceologica1.IsReadOnly = false;
                        CategoriaStatistica1.IsReadOnly = false;
                    }
                    break;
                case "Prodotto2":
                    if (!String.IsNullOrWhiteSpace(Entity.Prodotto2))
                    {
                        // Row 2 applies the same product rule. A non-blank product empties and
                        // locks both categories of this row only.
                        CategoriaMerceologica2.IsReadOnly = true;
                        Entity.CategoriaMerceologica2 = String.Empty;
                        CategoriaStatistica2.IsReadOnly = true;
                        Entity.CategoriaStatistica2 = String.Empty;
                    }
                    else
                    {
                        CategoriaMerceologica2.IsReadOnly = false;
                        CategoriaStatistica2.IsReadOnly = false;
                    }
                    break;
                case "Prodotto3":
                    if (!String.IsNullOrWhiteSpace(Entity.Prodotto3))
                    {
                        // Row 3 applies the same product rule.
                        CategoriaMerceologica3.IsReadOnly = true;
                        Entity.CategoriaMerceologica3 = String.Empty;
                        CategoriaStatistica3.IsReadOnly = true;
                        Entity.CategoriaStatistica3 = String.Empty;
                    }
                    else
                    {
                        CategoriaMerceologica3.IsReadOnly = false;
                        CategoriaStatistica3.IsReadOnly = false;
                    }
                    break;
                case "Prodotto4":
                    if (!String.IsNullOrWhiteSpace(Entity.Prodotto4))
                    {
                        // Row 4 applies the same product rule.
                        CategoriaMerceologica4.IsReadOnly = true;
                        Entity.CategoriaMerceologica4 = String.Empty;
                        CategoriaStatistica4.IsReadOnly = true;
                        Entity.CategoriaStatistica4 = String.Empty;
                    }
                    else
                    {
                        CategoriaMerceologica4.IsReadOnly = false;
                        CategoriaStatistica4.IsReadOnly = false;
                    }
                    break;
                case "Prodotto5":
                    if (!String.IsNullOrWhiteSpace(Entity.Prodotto5))
                    {
                        // Row 5 applies the same product rule.
                        CategoriaMerceologica5.IsReadOnly = true;
                        Entity.CategoriaMerceologica5 = String.Empty;
                        CategoriaStatistica5.IsReadOnly = true;
                        Entity.CategoriaStatistica5 = String.Empty;
                    }
                    else
                    {
                        CategoriaMerceologica5.IsReadOnly = false;
                        CategoriaStatistica5.IsReadOnly = false;
                    }
                    break;
                case "Prodotto6":
                    if (!String.IsNullOrWhiteSpace(Entity.Prodotto6))
                    {
                        // Row 6 applies the same product rule.
                        CategoriaMerceologica6.IsReadOnly = true;
                        Entity.CategoriaMerceologica6 = String.Empty;
                        CategoriaStatistica6.IsReadOnly = true;
                        Entity.CategoriaStatistica6 = String.Empty;
                    }
                    else
                    {
                        CategoriaMerceologica6.IsReadOnly = false;
                        CategoriaStatistica6.IsReadOnly = false;
                    }
                    break;
            }
            // Every property change also goes through AbilitaFiltriTipoOperatore. Names that are
            // not a TipoOperatoreNum, Date or Text slot fall through its switch untouched.
            AbilitaFiltriTipoOperatore(e.Property);
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
        }

        /// <summary>
        /// OnAction
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {

            // The base action runs first. The cases below add this wizard's own commands, and any
            // other action name is left to the base alone.
            base.OnAction(action);
            switch (action)
            {
                case "CMVisualizzaAnagrafica":
                    // Works on the row currently selected in the recipient list. If nothing is
                    // selected, the method returns without opening a card.
                    VisualizzaAnagrafica();
                    break;
                case "SceltaAllegato1":
                    // An empty path from the picker skips the checks. A file over 5 MB, or one
                    // held by another process, is reported and its path cleared, so the slot stays
                    // empty.
                    Entity.Allegato1 = SelezioneAllegato();
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato1))
                    {
                        // The size check reads the file through CreaBinaryResult, so it also
                        // reports files held by another process. Either error is enough to clear
                        // the path below.
                        MessageList mlLista = ControllaDimensioneAllegato(Entity.Allegato1);
                        if (mlLista.HasErrors)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), mlLista);
                            Entity.Allegato1 = String.Empty;
                        }
                    }
                    break;
                case "SceltaAllegato2":
                    // Same checks as SceltaAllegato1, for the second slot.
                    Entity.Allegato2 = SelezioneAllegato();
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato2))
                    {
                        MessageList mlLista = ControllaDimensioneAllegato(Entity.Allegato2);
                        if (mlLista.HasErrors)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), mlLista);
                            Entity.Allegato2 = String.Empty;
                        }
                    }
                    break;
                case "SceltaAllegato3":
                    // Same checks as SceltaAllegato1, for the third slot.
                    Entity.Allegato3 = SelezioneAllegato();
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato3))
                    {
                        MessageList mlLista = ControllaDimensioneAllegato(Entity.Allegato3);
                        if (mlLista.HasErrors)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), mlLista);
                            Entity.Allegato3 = String.Empty;
                        }
                    }
                    break;
                case "SceltaAllegato4":
                    // Same checks as SceltaAllegato1, for the fourth slot.
                    Entity.Allegato4 = SelezioneAllegato();
                    if (!String.IsNullOrWhiteSpace(Entity.Allegato4))
                    {
                        MessageList mlLista = ControllaDimensioneAllegato(Entity.Allegato4);
                        if (mlLista.HasErrors)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), mlLista);
                            Entity.Allegato4 = String.Empty;
                        }
                    }
                    break;
                case "SelezionaAllegatiDMS":
                    // The picker result must be a list, possibly empty. Documents already
                    // attached, matched by IDDoc, are skipped. The stored name joins the name and
                    // the lower-cased extension, e.g. Offerta with PDF gives Offerta.pdf.
                    List<DMSDocInfo> docInfos = ClientCommand.ShowDMSDocumentPicker();
                    foreach (var docInfo in docInfos)
                    {
                        // The duplicate test runs against the list as it grows. Two entries with
                        // the same IDDoc in one picker result therefore add only the first, and an
                        // IDDoc attached earlier adds nothing.
                        if (!Entity.RigheAllegatiDMS.Any(a => a.IDDoc == docInfo.IDDoc))
                        {
                            // FileExtension must not be null, because ToLower is called on it.
                            // IDDoc and Size are copied as given by the picker.
                            Entity.RigheAllegatiDMS.Add(new InvioAllegatoDMS() { IDDoc = docInfo.IDDoc, Name = $"{docInfo.Name}.{docInfo.FileExtension.ToLower()}", Size = docInfo.Size });
                        }
                    }
                    break;
                case "DeselezionaAllegatiDMS":
                    // Removes the row currently selected in the AllegatiDMS list.
                    Entity.RigheAllegatiDMS.Remove(AllegatiDMS.CurrentItem as InvioAllegatoDMS);
                    break;
            }
        }

        #endregion

        #region "EventiControlli"

        /// <summary>
        /// Simulazione_UserSelect
        /// </summary>
        /// <param name="arg"></param>
        private void Simulazione_UserSelect(UserSelectArg arg)
        {
            // Selecting a row opens its mail in the compose window while the list stays open. Only
            // an OK result stores the edit, replacing any earlier edit for the same registry.
            if (arg.CurrentItem != null)
            {
                // Keeps the simulation list open after the selection, so several mails can be
                // edited in turn without reopening the list.
                arg.CloseWindow = false;
                // CurrentItem must be an InvioMailCRMSimulazione. Any other type gives null here,
                // and LeggiMailEntity then dereferences it.
                InvioMailCRMSimulazione invioMailSimulazione = arg.CurrentItem as InvioMailCRMSimulazione;
                // When an edit was saved earlier, the compose window opens on that edit, so a
                // second edit starts from the first rather than from the generated mail.
                EMailEntity mailEntity = LeggiMailEntity(invioMailSimulazione);
                if (ClientCommand.ShowComposeMail(mailEntity, false, null) == UserMessageResult.OK)
                {
                    // The key is the row's TipoAnagrafica and IdAnagrafica, the same pair
                    // LeggiMailEntity matches on. Any result other than OK leaves MailModificate
                    // unchanged.
                    AggiungiMailModificata(mailEntity, invioMailSimulazione.TipoAnagrafica, invioMailSimulazione.IdAnagrafica);
                }
            }
        }

        /// <summary>
        /// Simulazione_CurrentPositionChanged
        /// </summary>
        /// <param name="arg"></param>
        private void Simulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Moving through the list refreshes the preview. It shows the edited version of a mail
            // when one has been saved.
            if (arg.CurrentItem != null)
            {
                // The row must be an InvioMailCRMSimulazione, as in Simulazione_UserSelect, since
                // LeggiMailEntity reads its fields.
                InvioMailCRMSimulazione invioMailSimulazione = arg.CurrentItem as InvioMailCRMSimulazione;
                // The preview receives a freshly deserialized object, separate from the serialized
                // data kept in MailModificate and Entita.
                Entity.MailEntitySimulazione = LeggiMailEntity(invioMailSimulazione);
            }
        }

        /// <summary>
        /// IdMail_BrowserFilter 
        /// </summary>
        /// <param name="arg"></param>
        protected virtual void IdMail_BrowserFilter(BrowserFilterArg arg)
        {
            // Templates are filtered by ItemName: InvioMailCRM normally, Root when TemplateFound
            // is false.
            string nomeTemplate = "InvioMailCRM";
            if (!Entity.TemplateFound)
            {
                nomeTemplate = "Root";
            }
            // The parameter targets SysMailTemplateView and compares ItemName as a string for
            // equality with the name chosen above.
            arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, nomeTemplate));
        }

        /// <summary>
        /// IdAnagrafica_BrowserFilter
        /// </summary>
        /// <param name="arg"></param>
        protected override void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // Extends the base filter so that registries flagged EscludiDaInvioMail are not
            // offered.
            base.IdAnagrafica_BrowserFilter(arg);
            // This is added after the base filters, so both apply. Only registries whose
            // EscludiDaInvioMail is false in STDViewClientiLeadFornitori are listed.
            arg.Filters.Add(new DataParameter("EscludiDaInvioMail", "EscludiDaInvioMail", "STDViewClientiLeadFornitori", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// The TipoAnagrafica value is passed as an Int parameter, so configurations are matched on
        /// its numeric value in CRMFiltriConfigurazioneTeste.
        /// </summary>
        protected virtual void ConfigurazioneRicerca_BrowserFilter(BrowserFilterArg arg)
        {
            // Only configurations created for the current TipoAnagrafica are offered.
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "CRMFiltriConfigurazioneTeste", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
        }

        /// <summary>
        /// Entity.TipoAnagrafica is read when the browser opens, not when the rows were enabled, so
        /// all six pickers always follow the registry type current at browse time.
        /// </summary>
        protected virtual void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            // Cliente and Lead browse sales documents; every other type browses purchase
            // documents. A type filter then narrows the list per registry type. For the remaining
            // types, two In parameters both target the TipoDocumento field under different names.
            arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", null, DataType.Int, Operator.Equal, (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente || Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead) ? TipoFamigliaDocumento.CicloAttivo : TipoFamigliaDocumento.CicloPassivo));
            // Example: a Cliente browses active-cycle documents with TipoDocumento In
            // FatturaImmediata. A Lead browses active-cycle documents with TipoDocumento equal to
            // OrdineDaCliente.
            if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Cliente)
            {
                arg.Filters.Add(new DataParameter("TipoDocumento", "TipoDocumento", null, DataType.Int, Operator.In, TipologiaDocumento.FatturaImmediata));
            }
            else if (Entity.TipoAnagrafica == TipoAnagraficaClienteFornitoreLeads.Lead)
            {
                // The Lead branch is the only one comparing with Operator.Equal.
                arg.Filters.Add(new DataParameter("TipoDocumento", "TipoDocumento", null, DataType.Int, Operator.Equal, TipologiaDocumento.OrdineDaCliente));
            }
            else
            {
                // Fornitore, Prospect and any other type reach this branch, under the
                // passive-cycle family set above.
                arg.Filters.Add(new DataParameter("TipoDocumento", "TipoDocumento", null, DataType.Int, Operator.In, TipologiaDocumento.RicevutaInfissoACC));
                arg.Filters.Add(new DataParameter("TipoDocumento1", "TipoDocumento", null, DataType.Int, Operator.In, TipologiaDocumento.FatturaInfissoACC));
            }
        }

        /// <summary>
        /// AbilitaFiltriDocumenti
        /// </summary>
        /// <param name="abilita"></param>
        private void AbilitaFiltriDocumenti(bool abilita, bool fromOnDataLoaded)
        {
            // Turns the six document-filter rows on or off. When enabling, operator 1 becomes
            // editable, and each later operator only if it already holds a value. An empty set of
            // rows is therefore filled strictly from the first. fromOnDataLoaded true skips the
            // row refresh at the end.
            if (abilita)
            {
                // DataRegistrazione opens together with the first operator. Its stored value is
                // not changed in either branch.
                DataRegistrazione.IsReadOnly = false;
                OperatoreRicerca1.IsReadOnly = false;
                // Each later operator's flag depends only on its own stored value, not on the
                // operator before it. Example: operator 1 set, 2 NONE and 3 set leave operators 1
                // and 3 editable and 2 locked.
                OperatoreRicerca2.IsReadOnly = (Entity.OperatoreRicerca2 == TipoOperatoreRicercaCRM.Nessuno);
                OperatoreRicerca3.IsReadOnly = (Entity.OperatoreRicerca3 == TipoOperatoreRicercaCRM.Nessuno);
                OperatoreRicerca4.IsReadOnly = (Entity.OperatoreRicerca4 == TipoOperatoreRicercaCRM.Nessuno);
                OperatoreRicerca5.IsReadOnly = (Entity.OperatoreRicerca5 == TipoOperatoreRicercaCRM.Nessuno);
                OperatoreRicerca6.IsReadOnly = (Entity.OperatoreRicerca6 == TipoOperatoreRicercaCRM.Nessuno);
            }
            else
            {
                // Disabling resets every operator to NONE. The row values are cleared only by the
                // refresh below, so on load they stay as stored.
                DataRegistrazione.IsReadOnly = true;
                // Operators are reset from 1 to 6 and locked one by one. None of the row controls
                // is touched in this branch, so the row refresh below decides what the rows show.
                Entity.OperatoreRicerca1 = TipoOperatoreRicercaCRM.Nessuno;
                OperatoreRicerca1.IsReadOnly = true;
                Entity.OperatoreRicerca2 = TipoOperatoreRicercaCRM.Nessuno;
                OperatoreRicerca2.IsReadOnly = true;
                Entity.OperatoreRicerca3 = TipoOperatoreRicercaCRM.Nessuno;
                OperatoreRicerca3.IsReadOnly = true;
                Entity.OperatoreRicerca4 = TipoOperatoreRicercaCRM.Nessuno;
                OperatoreRicerca4.IsReadOnly = true;
                Entity.OperatoreRicerca5 = TipoOperatoreRicercaCRM.Nessuno;
                OperatoreRicerca5.IsReadOnly = true;
                Entity.OperatoreRicerca6 = TipoOperatoreRicercaCRM.Nessuno;
                OperatoreRicerca6.IsReadOnly = true;
            }
            // AbilitaRigaFiltroDocumento with false wipes a row's values. Skipping it on load
            // keeps the stored rows intact, and their read-only flags are not set here.
            if (!fromOnDataLoaded)
            {
                // Each row is refreshed from its own operator. After disabling, every operator is
                // NONE, so all six rows are cleared and locked. After enabling, rows with a set
                // operator keep their values and open.
                AbilitaRigaFiltroDocumento1(Entity.OperatoreRicerca1 != TipoOperatoreRicercaCRM.Nessuno);
                AbilitaRigaFiltroDocumento2(Entity.OperatoreRicerca2 != TipoOperatoreRicercaCRM.Nessuno);
                AbilitaRigaFiltroDocumento3(Entity.OperatoreRicerca3 != TipoOperatoreRicercaCRM.Nessuno);
                AbilitaRigaFiltroDocumento4(Entity.OperatoreRicerca4 != TipoOperatoreRicercaCRM.Nessuno);
                AbilitaRigaFiltroDocumento5(Entity.OperatoreRicerca5 != TipoOperatoreRicercaCRM.Nessuno);
                AbilitaRigaFiltroDocumento6(Entity.OperatoreRicerca6 != TipoOperatoreRicercaCRM.Nessuno);
            }
        }

        /// <summary>
        /// Enables or disables the fields of document-filter row 1. Disabling first resets the row
        /// to its empty values. The exclusivity checks below then see blanks, so a later enable
        /// finds the product and both categories editable.
        /// </summary>
        private void AbilitaRigaFiltroDocumento1(bool abilita)
        {
            // Disabling writes the blank values before the flags are computed, because the product
            // and category flags below read those values.
            if (!abilita)
            {
                Entity.Ricerca1 = TipoRicercaCRM.Nessuno;
                Entity.TipoDocumento1 = TipologiaDocumento.Nessuno;
                Entity.Prodotto1 = String.Empty;
                Entity.CategoriaMerceologica1 = String.Empty;
                Entity.CategoriaStatistica1 = String.Empty;
                Entity.CondizionePagamento1 = String.Empty;
                Entity.OperatoreFiltro1 = TipoRicercaDocumentoCRM.Nessuno;
                // Amount 0 is the row's empty value, alongside Nessuno for the enums and an empty
                // string for each code.
                Entity.ImportoDocumento1 = 0;
            }
            // Each flag is simply the inverse of abilita, except for the product and the
            // categories, which also follow the exclusivity rule.
            Ricerca1.IsReadOnly = !abilita;
            TipoDocumento1.IsReadOnly = !abilita;
            // The product stays locked while either category is set, and the categories stay
            // locked while a product is set. This matches the rule in OnDataChanged.
            Prodotto1.IsReadOnly = !abilita || !(String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica1) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica1));
            // Example: enabling with Prodotto1 = P locks both categories and opens the product.
            // Enabling with both categories blank and no product opens all three. Disabling locks
            // all three, since abilita false decides first.
            CategoriaMerceologica1.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto1);
            CategoriaStatistica1.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto1);
            CondizionePagamento1.IsReadOnly = !abilita;
            OperatoreFiltro1.IsReadOnly = !abilita;
            ImportoDocumento1.IsReadOnly = !abilita;
        }

        /// <summary>
        /// Same rules as AbilitaRigaFiltroDocumento1, for row 2.
        /// </summary>
        private void AbilitaRigaFiltroDocumento2(bool abilita)
        {
            // Row 2 is blanked in the same order as row 1, before its flags read the product and
            // category values.
            if (!abilita)
            {
                Entity.Ricerca2 = TipoRicercaCRM.Nessuno;
                Entity.TipoDocumento2 = TipologiaDocumento.Nessuno;
                Entity.Prodotto2 = String.Empty;
                Entity.CategoriaMerceologica2 = String.Empty;
                Entity.CategoriaStatistica2 = String.Empty;
                Entity.CondizionePagamento2 = String.Empty;
                Entity.OperatoreFiltro2 = TipoRicercaDocumentoCRM.Nessuno;
                Entity.ImportoDocumento2 = 0;
            }
            Ricerca2.IsReadOnly = !abilita;
            TipoDocumento2.IsReadOnly = !abilita;
            // Example: enabling row 2 with CategoriaStatistica2 set and no product locks Prodotto2
            // and opens both categories.
            Prodotto2.IsReadOnly = !abilita || !(String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica2) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica2));
            CategoriaMerceologica2.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto2);
            CategoriaStatistica2.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto2);
            CondizionePagamento2.IsReadOnly = !abilita;
            OperatoreFiltro2.IsReadOnly = !abilita;
            ImportoDocumento2.IsReadOnly = !abilita;
        }

        /// <summary>
        /// Same rules as AbilitaRigaFiltroDocumento1, for row 3.
        /// </summary>
        private void AbilitaRigaFiltroDocumento3(bool abilita)
        {
            // Row 3 is blanked in the same order as row 1.
            if (!abilita)
            {
                Entity.Ricerca3 = TipoRicercaCRM.Nessuno;
                Entity.TipoDocumento3 = TipologiaDocumento.Nessuno;
                Entity.Prodotto3 = String.Empty;
                Entity.CategoriaMerceologica3 = String.Empty;
                Entity.CategoriaStatistica3 = String.Empty;
                Entity.CondizionePagamento3 = String.Empty;
                Entity.OperatoreFiltro3 = TipoRicercaDocumentoCRM.Nessuno;
                Entity.ImportoDocumento3 = 0;
            }
            Ricerca3.IsReadOnly = !abilita;
            TipoDocumento3.IsReadOnly = !abilita;
            Prodotto3.IsReadOnly = !abilita || !(String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica3) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica3));
            CategoriaMerceologica3.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto3);
            CategoriaStatistica3.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto3);
            CondizionePagamento3.IsReadOnly = !abilita;
            OperatoreFiltro3.IsReadOnly = !abilita;
            ImportoDocumento3.IsReadOnly = !abilita;
        }

        /// <summary>
        /// Same rules as AbilitaRigaFiltroDocumento1, for row 4.
        /// </summary>
        private void AbilitaRigaFiltroDocumento4(bool abilita)
        {
            // Row 4 is blanked in the same order as row 1.
            if (!abilita)
            {
                Entity.Ricerca4 = TipoRicercaCRM.Nessuno;
                Entity.TipoDocumento4 = TipologiaDocumento.Nessuno;
                Entity.Prodotto4 = String.Empty;
                Entity.CategoriaMerceologica4 = String.Empty;
                Entity.CategoriaStatistica4 = String.Empty;
                Entity.CondizionePagamento4 = String.Empty;
                Entity.OperatoreFiltro4 = TipoRicercaDocumentoCRM.Nessuno;
                Entity.ImportoDocumento4 = 0;
            }
            Ricerca4.IsReadOnly = !abilita;
            TipoDocumento4.IsReadOnly = !abilita;
            Prodotto4.IsReadOnly = !abilita || !(String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica4) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica4));
            CategoriaMerceologica4.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto4);
            CategoriaStatistica4.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto4);
            CondizionePagamento4.IsReadOnly = !abilita;
            OperatoreFiltro4.IsReadOnly = !abilita;
            ImportoDocumento4.IsReadOnly = !abilita;
        }

        /// <summary>
        /// Same rules as AbilitaRigaFiltroDocumento1, for row 5.
        /// </summary>
        private void AbilitaRigaFiltroDocumento5(bool abilita)
        {
            // Row 5 is blanked in the same order as row 1.
            if (!abilita)
            {
                Entity.Ricerca5 = TipoRicercaCRM.Nessuno;
                Entity.TipoDocumento5 = TipologiaDocumento.Nessuno;
                Entity.Prodotto5 = String.Empty;
                Entity.CategoriaMerceologica5 = String.Empty;
                Entity.CategoriaStatistica5 = String.Empty;
                Entity.CondizionePagamento5 = String.Empty;
                Entity.OperatoreFiltro5 = TipoRicercaDocumentoCRM.Nessuno;
                Entity.ImportoDocumento5 = 0;
            }
            Ricerca5.IsReadOnly = !abilita;
            TipoDocumento5.IsReadOnly = !abilita;
            Prodotto5.IsReadOnly = !abilita || !(String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica5) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica5));
            CategoriaMerceologica5.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto5);
            CategoriaStatistica5.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto5);
            CondizionePagamento5.IsReadOnly = !abilita;
            OperatoreFiltro5.IsReadOnly = !abilita;
            ImportoDocumento5.IsReadOnly = !abilita;
        }

        /// <summary>
        /// Same rules as AbilitaRigaFiltroDocumento1, for row 6.
        /// </summary>
        private void AbilitaRigaFiltroDocumento6(bool abilita)
        {
            // Row 6, the last row, is blanked in the same order as row 1. No later row depends on
            // it.
            if (!abilita)
            {
                Entity.Ricerca6 = TipoRicercaCRM.Nessuno;
                Entity.TipoDocumento6 = TipologiaDocumento.Nessuno;
                Entity.Prodotto6 = String.Empty;
                Entity.CategoriaMerceologica6 = String.Empty;
                Entity.CategoriaStatistica6 = String.Empty;
                Entity.CondizionePagamento6 = String.Empty;
                Entity.OperatoreFiltro6 = TipoRicercaDocumentoCRM.Nessuno;
                Entity.ImportoDocumento6 = 0;
            }
            Ricerca6.IsReadOnly = !abilita;
            TipoDocumento6.IsReadOnly = !abilita;
            Prodotto6.IsReadOnly = !abilita || !(String.IsNullOrWhiteSpace(Entity.CategoriaMerceologica6) && String.IsNullOrWhiteSpace(Entity.CategoriaStatistica6));
            CategoriaMerceologica6.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto6);
            CategoriaStatistica6.IsReadOnly = !abilita || !String.IsNullOrWhiteSpace(Entity.Prodotto6);
            CondizionePagamento6.IsReadOnly = !abilita;
            OperatoreFiltro6.IsReadOnly = !abilita;
            ImportoDocumento6.IsReadOnly = !abilita;
        }

        /// <summary>
        /// ReimpostaFiltriRicerca
        /// </summary>
        private void ReimpostaFiltriRicerca(bool fromClean)
        {
            // Values and operators are cleared first, the controls are rebuilt second, and the
            // read-only flags are applied last. fromClean true skips reading the stored
            // configuration and leaves an empty one.
            PulisciFiltri();
            // PulisciFiltri has already run, so every operator is NONE when the controls are
            // rebuilt. The client therefore receives CreaControlliFiltriRicerca with all values
            // empty.
            AggiungiControlliFiltriRicerca(fromClean);
            DisabilitaFiltriConOperatore();
        }

        /// <summary>
        /// Rebuilds the lookup slots from a configuration. fromClean false reads the configuration
        /// named by Entity.Configurazione, fromClean true installs an empty one, and both end with
        /// the same client command.
        /// </summary>
        private void AggiungiControlliFiltriRicerca(bool fromClean)
        {
            // FiltriRicerca is emptied here and refilled only by AssegnaFiltriAttributi when the
            // Filtri phase is left. A list built for the previous configuration therefore cannot
            // survive a reconfiguration.
            Entity.FiltriRicerca.Clear();
            // The list of view-field names is rebuilt alongside FiltriRicerca, so after this call
            // it matches only the configuration loaded below.
            mCodiciCategorieFiltriESCode.Clear();
            // The non-Clean path is the only place in this class that fetches a configuration from
            // its code.
            if (!fromClean)
            {
                // The configuration is reloaded from its code on every rebuild, so a changed
                // stored configuration shows up the next time Configurazione is set. A null result
                // assigns no view names, and the client command below is still sent.
                Entity.ConfigurazioneRicerca = AlbeTorCRM.GetConfigurazioneRicerca(mServerCommand.AlbeTor, Entity.Configurazione);
                if (Entity.ConfigurazioneRicerca != null)
                {
                    // CampiRicerca must not be null once a configuration is found. Only fields
                    // whose NomeVista is neither null nor empty are recorded, by their NomeCampo.
                    foreach (var campoConfigurazione in Entity.ConfigurazioneRicerca.CampiRicerca.Where(a => !String.IsNullOrEmpty(a.NomeVista)))
                    {
                        mCodiciCategorieFiltriESCode.Add(campoConfigurazione.NomeCampo);
                    }
                }
                if (Entity.ConfigurazioneRicerca != null)
                {
                    // String fields with a lookup view take the FiltroCodeText slots in order.
                    // Every other field type with a view takes the FiltroCodeNum slots. Fields
                    // without a view take no slot here. Example: String view A, Int32 view B,
                    // String view C give FiltroCodeText1 = A, FiltroCodeNum1 = B, FiltroCodeText2
                    // = C. From the eleventh field of one kind the counter keeps rising, but no
                    // slot receives the view name.
                    int cntCodiceText = 1;
                    // Slots beyond those filled here keep the view names of any earlier
                    // configuration. Only slots that receive a field are overwritten.
                    int cntCodiceNum = 1;
                    foreach (var campoConfigurazione in Entity.ConfigurazioneRicerca.CampiRicerca.Where(a => !String.IsNullOrWhiteSpace(a.NomeVista)))
                    {
                        // The comparison is an exact, case-sensitive string test, so any other
                        // TipoCampo text goes to the numeric side.
                        if (campoConfigurazione.TipoCampo == "System.String")
                        {
                            // cntCodiceText starts at 1 and advances once per String field with a
                            // view, so it is the 1-based slot number.
                            switch (cntCodiceText)
                            {
                                case 1:
                                    FiltroCodeText1.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 2:
                                    FiltroCodeText2.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 3:
                                    FiltroCodeText3.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 4:
                                    FiltroCodeText4.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 5:
                                    FiltroCodeText5.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 6:
                                    FiltroCodeText6.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 7:
                                    FiltroCodeText7.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 8:
                                    FiltroCodeText8.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 9:
                                    FiltroCodeText9.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 10:
                                    FiltroCodeText10.ViewName = campoConfigurazione.NomeVista;
                                    break;
                            }
                            // The counter advances even when no case matched, which is how the
                            // eleventh and later String fields fall past the last slot.
                            cntCodiceText++;
                        }
                        else
                        {
                            switch (cntCodiceNum)
                            {
                                case 1:
                                    FiltroCodeNum1.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 2:
                                    FiltroCodeNum2.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 3:
                                    FiltroCodeNum3.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 4:
                                    FiltroCodeNum4.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 5:
                                    FiltroCodeNum5.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 6:
                                    FiltroCodeNum6.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 7:
                                    FiltroCodeNum7.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 8:
                                    FiltroCodeNum8.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 9:
                                    FiltroCodeNum9.ViewName = campoConfigurazione.NomeVista;
                                    break;
                                case 10:
                                    FiltroCodeNum10.ViewName = campoConfigurazione.NomeVista;
                                    break;
                            }
                            // The numeric counter advances in the same way, independently of the
                            // text counter.
                            cntCodiceNum++;
                        }
                    }
                }
            }
            else
            {
                // The Clean path installs an empty configuration instead of reading
                // Configurazione. View names given to the FiltroCode slots by an earlier load are
                // not touched here.
                Entity.ConfigurazioneRicerca = new ConfigurazioneRicerca();
            }
            // Sent last, after ConfigurazioneRicerca and the slot view names are in place, so the
            // client side sees the final state.
            ClientCommand.CustomCommand("CreaControlliFiltriRicerca");
        }

        /// <summary>
        /// Siccome agli operatori corrispondono le modifiche dinamiche delle capacità di editing
        /// dei rispettivi filtri,  questo per questioni di sequenzialità deve essere gestito successivamente.
        /// </summary>
        private void DisabilitaFiltriConOperatore()
        {
            // Every parameter field starts locked and opens only when its operator is chosen. The
            // lookup slots stay editable because no operator governs them.
            FiltroNum1Par1.IsReadOnly = true;
            // Par2 is locked together with Par1. BETWEEN, picked later, is the only operator that
            // opens it again.
            FiltroNum1Par2.IsReadOnly = true;
            FiltroNum2Par1.IsReadOnly = true;
            FiltroNum2Par2.IsReadOnly = true;
            FiltroNum3Par1.IsReadOnly = true;
            FiltroNum3Par2.IsReadOnly = true;
            FiltroNum4Par1.IsReadOnly = true;
            FiltroNum4Par2.IsReadOnly = true;
            FiltroNum5Par1.IsReadOnly = true;
            FiltroNum5Par2.IsReadOnly = true;
            FiltroNum6Par1.IsReadOnly = true;
            FiltroNum6Par2.IsReadOnly = true;
            FiltroNum7Par1.IsReadOnly = true;
            FiltroNum7Par2.IsReadOnly = true;
            FiltroNum8Par1.IsReadOnly = true;
            FiltroNum8Par2.IsReadOnly = true;
            FiltroNum9Par1.IsReadOnly = true;
            FiltroNum9Par2.IsReadOnly = true;
            FiltroNum10Par1.IsReadOnly = true;
            FiltroNum10Par2.IsReadOnly = true;
            // Date parameters are locked the same way, both Par1 and Par2 of all ten slots.
            FiltroDate1Par1.IsReadOnly = true;
            FiltroDate1Par2.IsReadOnly = true;
            FiltroDate2Par1.IsReadOnly = true;
            FiltroDate2Par2.IsReadOnly = true;
            FiltroDate3Par1.IsReadOnly = true;
            FiltroDate3Par2.IsReadOnly = true;
            FiltroDate4Par1.IsReadOnly = true;
            FiltroDate4Par2.IsReadOnly = true;
            FiltroDate5Par1.IsReadOnly = true;
            FiltroDate5Par2.IsReadOnly = true;
            FiltroDate6Par1.IsReadOnly = true;
            FiltroDate6Par2.IsReadOnly = true;
            FiltroDate7Par1.IsReadOnly = true;
            FiltroDate7Par2.IsReadOnly = true;
            FiltroDate8Par1.IsReadOnly = true;
            FiltroDate8Par2.IsReadOnly = true;
            FiltroDate9Par1.IsReadOnly = true;
            FiltroDate9Par2.IsReadOnly = true;
            FiltroDate10Par1.IsReadOnly = true;
            FiltroDate10Par2.IsReadOnly = true;
            // Text values are locked too. Their operators were reset to NONE by PulisciFiltri, so
            // this matches what AbilitaFiltriTipoOperatore would do for NONE.
            FiltroText1.IsReadOnly = true;
            FiltroText2.IsReadOnly = true;
            FiltroText3.IsReadOnly = true;
            FiltroText4.IsReadOnly = true;
            FiltroText5.IsReadOnly = true;
            FiltroText6.IsReadOnly = true;
            FiltroText7.IsReadOnly = true;
            FiltroText8.IsReadOnly = true;
            FiltroText9.IsReadOnly = true;
            FiltroText10.IsReadOnly = true;
            // Lookup slots are opened explicitly, undoing any lock left from earlier. FiltroBool
            // slots have no descriptor in this class and are not touched.
            FiltroCodeText1.IsReadOnly = false;
            FiltroCodeText2.IsReadOnly = false;
            FiltroCodeText3.IsReadOnly = false;
            FiltroCodeText4.IsReadOnly = false;
            FiltroCodeText5.IsReadOnly = false;
            FiltroCodeText6.IsReadOnly = false;
            FiltroCodeText7.IsReadOnly = false;
            FiltroCodeText8.IsReadOnly = false;
            FiltroCodeText9.IsReadOnly = false;
            FiltroCodeText10.IsReadOnly = false;
            FiltroCodeNum1.IsReadOnly = false;
            FiltroCodeNum2.IsReadOnly = false;
            FiltroCodeNum3.IsReadOnly = false;
            FiltroCodeNum4.IsReadOnly = false;
            FiltroCodeNum5.IsReadOnly = false;
            FiltroCodeNum6.IsReadOnly = false;
            FiltroCodeNum7.IsReadOnly = false;
            FiltroCodeNum8.IsReadOnly = false;
            FiltroCodeNum9.IsReadOnly = false;
            FiltroCodeNum10.IsReadOnly = false;
        }

        private void PulisciFiltri()
        {
            // Resets every value and operator slot. Dates use DBHelper.NullDateValue as their
            // empty value and Boolean filters use the NONE state. GetValoreAttributo returns these
            // values for slots the user never touched.
            Entity.FiltroText1 = "";
            Entity.FiltroText2 = "";
            Entity.FiltroText3 = "";
            Entity.FiltroText4 = "";
            Entity.FiltroText5 = "";
            Entity.FiltroText6 = "";
            Entity.FiltroText7 = "";
            Entity.FiltroText8 = "";
            Entity.FiltroText9 = "";
            Entity.FiltroText10 = "";
            // Numeric parameters return to 0, which GetValoreAttributo then reports for an
            // untouched numeric slot.
            Entity.FiltroNum1Par1 = 0;
            Entity.FiltroNum1Par2 = 0;
            Entity.FiltroNum2Par1 = 0;
            Entity.FiltroNum2Par2 = 0;
            Entity.FiltroNum3Par1 = 0;
            Entity.FiltroNum3Par2 = 0;
            Entity.FiltroNum4Par1 = 0;
            Entity.FiltroNum4Par2 = 0;
            Entity.FiltroNum5Par1 = 0;
            Entity.FiltroNum5Par2 = 0;
            Entity.FiltroNum6Par1 = 0;
            Entity.FiltroNum6Par2 = 0;
            Entity.FiltroNum7Par1 = 0;
            Entity.FiltroNum7Par2 = 0;
            Entity.FiltroNum8Par1 = 0;
            Entity.FiltroNum8Par2 = 0;
            Entity.FiltroNum9Par1 = 0;
            Entity.FiltroNum9Par2 = 0;
            Entity.FiltroNum10Par1 = 0;
            Entity.FiltroNum10Par2 = 0;
            // Operators go back to NONE, so GetTipoOperatore reports NONE until the user picks
            // one.
            Entity.TipoOperatoreNum1 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum2 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum3 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum4 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum5 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum6 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum7 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum8 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum9 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreNum10 = TipoOperatoreFiltro.Nessuno;
            Entity.FiltroDate1Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate1Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate2Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate2Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate3Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate3Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate4Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate4Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate5Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate5Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate6Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate6Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate7Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate7Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate8Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate8Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate9Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate9Par2 = DBHelper.NullDateValue;
            Entity.FiltroDate10Par1 = DBHelper.NullDateValue;
            Entity.FiltroDate10Par2 = DBHelper.NullDateValue;
            // Date operators are reset alongside the numeric ones, so no date range survives a
            // rebuild.
            Entity.TipoOperatoreDate1 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate2 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate3 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate4 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate5 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate6 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate7 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate8 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate9 = TipoOperatoreFiltro.Nessuno;
            Entity.TipoOperatoreDate10 = TipoOperatoreFiltro.Nessuno;
            // Boolean filters carry no operator, only the three-state value, and that value is
            // reset here.
            Entity.FiltroBool1 = ThreeStateBoolValue.None;
            Entity.FiltroBool2 = ThreeStateBoolValue.None;
            Entity.FiltroBool3 = ThreeStateBoolValue.None;
            Entity.FiltroBool4 = ThreeStateBoolValue.None;
            Entity.FiltroBool5 = ThreeStateBoolValue.None;
            Entity.FiltroBool6 = ThreeStateBoolValue.None;
            Entity.FiltroBool7 = ThreeStateBoolValue.None;
            Entity.FiltroBool8 = ThreeStateBoolValue.None;
            Entity.FiltroBool9 = ThreeStateBoolValue.None;
            Entity.FiltroBool10 = ThreeStateBoolValue.None;
            // Text operators are reset last. This method clears no FiltroCode value and no view
            // name.
            Entity.TipoOperatoreText1 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText2 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText3 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText4 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText5 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText6 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText7 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText8 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText9 = TipoOperatoreFiltroTesto.Nessuno;
            Entity.TipoOperatoreText10 = TipoOperatoreFiltroTesto.Nessuno;
        }

        /// <summary>
        /// Abilita Filtri Tipo Operatore
        /// </summary>
        /// <param name="property"></param>
        private void AbilitaFiltriTipoOperatore(string property)
        {
            // Reacts to a single operator change. NONE clears and locks both parameters, and
            // BETWEEN opens both. Any other operator opens Par1 and locks Par2 without clearing
            // it, so AssegnaFiltriAttributi still copies the old Par2 into Valore2. Example:
            // TipoOperatoreNum3 = BETWEEN lets the user enter 100 in Par1 and 500 in Par2.
            switch (property)
            {
                // Example: TipoOperatoreNum1 set from BETWEEN, with Par1 10 and Par2 20, back to
                // NONE stores 0 in both and locks them.
                case "TipoOperatoreNum1":
                    if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum1Par1 = 0;
                        Entity.FiltroNum1Par2 = 0;
                        FiltroNum1Par1.IsReadOnly = true;
                        FiltroNum1Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum1Par1.IsReadOnly = false;
                        FiltroNum1Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum1Par1.IsReadOnly = false;
                        FiltroNum1Par2.IsReadOnly = true;
                    }
                    break;
                // Example: TipoOperatoreNum2 changed from BETWEEN, with Par2 20, to another
                // operator keeps 20 in FiltroNum2Par2 and only locks it.
                case "TipoOperatoreNum2":
                    if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum2Par1 = 0;
                        Entity.FiltroNum2Par2 = 0;
                        FiltroNum2Par1.IsReadOnly = true;
                        FiltroNum2Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum2Par1.IsReadOnly = false;
                        FiltroNum2Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum2Par1.IsReadOnly = false;
                        FiltroNum2Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 3 follows the same three-way rule: NONE, BETWEEN, or any other operator.
                case "TipoOperatoreNum3":
                    if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum3Par1 = 0;
                        Entity.FiltroNum3Par2 = 0;
                        FiltroNum3Par1.IsReadOnly = true;
                        FiltroNum3Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum3Par1.IsReadOnly = false;
                        FiltroNum3Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum3Par1.IsReadOnly = false;
                        FiltroNum3Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 4 follows the same rule. Only this slot's two parameters are touched.
                case "TipoOperatoreNum4":
                    if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum4Par1 = 0;
                        Entity.FiltroNum4Par2 = 0;
                        FiltroNum4Par1.IsReadOnly = true;
                        FiltroNum4Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum4Par1.IsReadOnly = false;
                        FiltroNum4Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum4Par1.IsReadOnly = false;
                        FiltroNum4Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 5 follows the same rule.
                case "TipoOperatoreNum5":
                    if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum5Par1 = 0;
                        Entity.FiltroNum5Par2 = 0;
                        FiltroNum5Par1.IsReadOnly = true;
                        FiltroNum5Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum5Par1.IsReadOnly = false;
                        FiltroNum5Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum5Par1.IsReadOnly = false;
                        FiltroNum5Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 6 follows the same rule.
                case "TipoOperatoreNum6":
                    if (Entity.TipoOperatoreNum6 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum6Par1 = 0;
                        Entity.FiltroNum6Par2 = 0;
                        FiltroNum6Par1.IsReadOnly = true;
                        FiltroNum6Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum6 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum6Par1.IsReadOnly = false;
                        FiltroNum6Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum6Par1.IsReadOnly = false;
                        FiltroNum6Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 7 follows the same rule.
                case "TipoOperatoreNum7":
                    if (Entity.TipoOperatoreNum7 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum7Par1 = 0;
                        Entity.FiltroNum7Par2 = 0;
                        FiltroNum7Par1.IsReadOnly = true;
                        FiltroNum7Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum7 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum7Par1.IsReadOnly = false;
                        FiltroNum7Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum7Par1.IsReadOnly = false;
                        FiltroNum7Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 8 follows the same rule.
                case "TipoOperatoreNum8":
                    if (Entity.TipoOperatoreNum8 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum8Par1 = 0;
                        Entity.FiltroNum8Par2 = 0;
                        FiltroNum8Par1.IsReadOnly = true;
                        FiltroNum8Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum8 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum8Par1.IsReadOnly = false;
                        FiltroNum8Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum8Par1.IsReadOnly = false;
                        FiltroNum8Par2.IsReadOnly = true;
                    }
                    break;
                // Slot 9 follows the same rule.
                case "TipoOperatoreNum9":
                    if (Entity.TipoOperatoreNum9 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum9Par1 = 0;
                        Entity.FiltroNum9Par2 = 0;
                        FiltroNum9Par1.IsReadOnly = true;
                        FiltroNum9Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum9 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum9Par1.IsReadOnly = false;
                        FiltroNum9Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum9Par1.IsReadOnly = false;
                        FiltroNum9Par2.IsReadOnly = true;
                    }
                    break;
                // The tenth numeric slot is the last. Fields beyond ten of the numeric kinds have
                // no operator slot here to react to.
                case "TipoOperatoreNum10":
                    if (Entity.TipoOperatoreNum10 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroNum10Par1 = 0;
                        Entity.FiltroNum10Par2 = 0;
                        FiltroNum10Par1.IsReadOnly = true;
                        FiltroNum10Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreNum10 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroNum10Par1.IsReadOnly = false;
                        FiltroNum10Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroNum10Par1.IsReadOnly = false;
                        FiltroNum10Par2.IsReadOnly = true;
                    }
                    break;
                // Date slots follow the numeric rules, with DBHelper.NullDateValue as the cleared
                // value.
                case "TipoOperatoreDate1":
                    // Example: TipoOperatoreDate1 set to NONE puts DBHelper.NullDateValue in both
                    // dates and locks them. Setting it to BETWEEN afterwards opens both, still
                    // holding that empty value.
                    if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate1Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate1Par2 = DBHelper.NullDateValue;
                        FiltroDate1Par1.IsReadOnly = true;
                        FiltroDate1Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate1Par1.IsReadOnly = false;
                        FiltroDate1Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate1Par1.IsReadOnly = false;
                        FiltroDate1Par2.IsReadOnly = true;
                    }
                    break;
                // Date slot 2 follows the same rule.
                case "TipoOperatoreDate2":
                    if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate2Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate2Par2 = DBHelper.NullDateValue;
                        FiltroDate2Par1.IsReadOnly = true;
                        FiltroDate2Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate2Par1.IsReadOnly = false;
                        FiltroDate2Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate2Par1.IsReadOnly = false;
                        FiltroDate2Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate3":
                    if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate3Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate3Par2 = DBHelper.NullDateValue;
                        FiltroDate3Par1.IsReadOnly = true;
                        FiltroDate3Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate3Par1.IsReadOnly = false;
                        FiltroDate3Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate3Par1.IsReadOnly = false;
                        FiltroDate3Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate4":
                    if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate4Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate4Par2 = DBHelper.NullDateValue;
                        FiltroDate4Par1.IsReadOnly = true;
                        FiltroDate4Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate4Par1.IsReadOnly = false;
                        FiltroDate4Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate4Par1.IsReadOnly = false;
                        FiltroDate4Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate5":
                    if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate5Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate5Par2 = DBHelper.NullDateValue;
                        FiltroDate5Par1.IsReadOnly = true;
                        FiltroDate5Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate5Par1.IsReadOnly = false;
                        FiltroDate5Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate5Par1.IsReadOnly = false;
                        FiltroDate5Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate6":
                    if (Entity.TipoOperatoreDate6 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate6Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate6Par2 = DBHelper.NullDateValue;
                        FiltroDate6Par1.IsReadOnly = true;
                        FiltroDate6Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate6 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate6Par1.IsReadOnly = false;
                        FiltroDate6Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate6Par1.IsReadOnly = false;
                        FiltroDate6Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate7":
                    if (Entity.TipoOperatoreDate7 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate7Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate7Par2 = DBHelper.NullDateValue;
                        FiltroDate7Par1.IsReadOnly = true;
                        FiltroDate7Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate7 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate7Par1.IsReadOnly = false;
                        FiltroDate7Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate7Par1.IsReadOnly = false;
                        FiltroDate7Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate8":
                    if (Entity.TipoOperatoreDate8 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate8Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate8Par2 = DBHelper.NullDateValue;
                        FiltroDate8Par1.IsReadOnly = true;
                        FiltroDate8Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate8 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate8Par1.IsReadOnly = false;
                        FiltroDate8Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate8Par1.IsReadOnly = false;
                        FiltroDate8Par2.IsReadOnly = true;
                    }
                    break;
                case "TipoOperatoreDate9":
                    if (Entity.TipoOperatoreDate9 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate9Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate9Par2 = DBHelper.NullDateValue;
                        FiltroDate9Par1.IsReadOnly = true;
                        FiltroDate9Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate9 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate9Par1.IsReadOnly = false;
                        FiltroDate9Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate9Par1.IsReadOnly = false;
                        FiltroDate9Par2.IsReadOnly = true;
                    }
                    break;
                // The tenth date slot is the last one handled.
                case "TipoOperatoreDate10":
                    if (Entity.TipoOperatoreDate10 == TipoOperatoreFiltro.Nessuno)
                    {
                        Entity.FiltroDate10Par1 = DBHelper.NullDateValue;
                        Entity.FiltroDate10Par2 = DBHelper.NullDateValue;
                        FiltroDate10Par1.IsReadOnly = true;
                        FiltroDate10Par2.IsReadOnly = true;
                    }
                    else if (Entity.TipoOperatoreDate10 == TipoOperatoreFiltro.Compreso)
                    {
                        FiltroDate10Par1.IsReadOnly = false;
                        FiltroDate10Par2.IsReadOnly = false;
                    }
                    else
                    {
                        FiltroDate10Par1.IsReadOnly = false;
                        FiltroDate10Par2.IsReadOnly = true;
                    }
                    break;
                // Text filters have a single value. NONE clears and locks it, and any other
                // operator opens it.
                case "TipoOperatoreText1":
                    // Example: TipoOperatoreText1 set back to NONE turns a typed value into an
                    // empty string and locks the field.
                    if (Entity.TipoOperatoreText1 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText1 = "";
                        FiltroText1.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText1.IsReadOnly = false;
                    }
                    break;
                // Text slot 2 follows the same rule.
                case "TipoOperatoreText2":
                    if (Entity.TipoOperatoreText2 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText2 = "";
                        FiltroText2.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText2.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText3":
                    if (Entity.TipoOperatoreText3 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText3 = "";
                        FiltroText3.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText3.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText4":
                    if (Entity.TipoOperatoreText4 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText4 = "";
                        FiltroText4.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText4.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText5":
                    if (Entity.TipoOperatoreText5 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText5 = "";
                        FiltroText5.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText5.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText6":
                    if (Entity.TipoOperatoreText6 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText6 = "";
                        FiltroText6.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText6.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText7":
                    if (Entity.TipoOperatoreText7 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText7 = "";
                        FiltroText7.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText7.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText8":
                    if (Entity.TipoOperatoreText8 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText8 = "";
                        FiltroText8.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText8.IsReadOnly = false;
                    }
                    break;
                case "TipoOperatoreText9":
                    if (Entity.TipoOperatoreText9 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText9 = "";
                        FiltroText9.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText9.IsReadOnly = false;
                    }
                    break;
                // The tenth text slot is the last one handled.
                case "TipoOperatoreText10":
                    if (Entity.TipoOperatoreText10 == TipoOperatoreFiltroTesto.Nessuno)
                    {
                        Entity.FiltroText10 = "";
                        FiltroText10.IsReadOnly = true;
                    }
                    else
                    {
                        FiltroText10.IsReadOnly = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// InizializzaFiltriTipoOperatore
        /// </summary>
        private void InizializzaFiltriTipoOperatore()
        {
            // Applies the same per-slot rules as AbilitaFiltriTipoOperatore to all thirty slots at
            // once (ten numeric, ten date, ten text). It is used after the configuration changes.
            if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum1Par1 = 0;
                Entity.FiltroNum1Par2 = 0;
                FiltroNum1Par1.IsReadOnly = true;
                FiltroNum1Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum1 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum1Par1.IsReadOnly = false;
                FiltroNum1Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum1Par1.IsReadOnly = false;
                FiltroNum1Par2.IsReadOnly = true;
            }
            // Each slot is decided on its own. No check reads another slot, so the order of the
            // checks does not change the outcome.
            if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum2Par1 = 0;
                Entity.FiltroNum2Par2 = 0;
                FiltroNum2Par1.IsReadOnly = true;
                FiltroNum2Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum2 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum2Par1.IsReadOnly = false;
                FiltroNum2Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum2Par1.IsReadOnly = false;
                FiltroNum2Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum3Par1 = 0;
                Entity.FiltroNum3Par2 = 0;
                FiltroNum3Par1.IsReadOnly = true;
                FiltroNum3Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum3 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum3Par1.IsReadOnly = false;
                FiltroNum3Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum3Par1.IsReadOnly = false;
                FiltroNum3Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum4Par1 = 0;
                Entity.FiltroNum4Par2 = 0;
                FiltroNum4Par1.IsReadOnly = true;
                FiltroNum4Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum4 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum4Par1.IsReadOnly = false;
                FiltroNum4Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum4Par1.IsReadOnly = false;
                FiltroNum4Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum5Par1 = 0;
                Entity.FiltroNum5Par2 = 0;
                FiltroNum5Par1.IsReadOnly = true;
                FiltroNum5Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum5 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum5Par1.IsReadOnly = false;
                FiltroNum5Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum5Par1.IsReadOnly = false;
                FiltroNum5Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum6 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum6Par1 = 0;
                Entity.FiltroNum6Par2 = 0;
                FiltroNum6Par1.IsReadOnly = true;
                FiltroNum6Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum6 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum6Par1.IsReadOnly = false;
                FiltroNum6Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum6Par1.IsReadOnly = false;
                FiltroNum6Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum7 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum7Par1 = 0;
                Entity.FiltroNum7Par2 = 0;
                FiltroNum7Par1.IsReadOnly = true;
                FiltroNum7Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum7 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum7Par1.IsReadOnly = false;
                FiltroNum7Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum7Par1.IsReadOnly = false;
                FiltroNum7Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum8 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum8Par1 = 0;
                Entity.FiltroNum8Par2 = 0;
                FiltroNum8Par1.IsReadOnly = true;
                FiltroNum8Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum8 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum8Par1.IsReadOnly = false;
                FiltroNum8Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum8Par1.IsReadOnly = false;
                FiltroNum8Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum9 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum9Par1 = 0;
                Entity.FiltroNum9Par2 = 0;
                FiltroNum9Par1.IsReadOnly = true;
                FiltroNum9Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum9 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum9Par1.IsReadOnly = false;
                FiltroNum9Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum9Par1.IsReadOnly = false;
                FiltroNum9Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreNum10 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroNum10Par1 = 0;
                Entity.FiltroNum10Par2 = 0;
                FiltroNum10Par1.IsReadOnly = true;
                FiltroNum10Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreNum10 == TipoOperatoreFiltro.Compreso)
            {
                FiltroNum10Par1.IsReadOnly = false;
                FiltroNum10Par2.IsReadOnly = false;
            }
            else
            {
                FiltroNum10Par1.IsReadOnly = false;
                FiltroNum10Par2.IsReadOnly = true;
            }
            // Date slots, same rules as the numeric ones, cleared to DBHelper.NullDateValue.
            if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate1Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate1Par2 = DBHelper.NullDateValue;
                FiltroDate1Par1.IsReadOnly = true;
                FiltroDate1Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate1 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate1Par1.IsReadOnly = false;
                FiltroDate1Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate1Par1.IsReadOnly = false;
                FiltroDate1Par2.IsReadOnly = true;
            }
            // Date slot 2 follows the same rule as date slot 1.
            if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate2Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate2Par2 = DBHelper.NullDateValue;
                FiltroDate2Par1.IsReadOnly = true;
                FiltroDate2Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate2 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate2Par1.IsReadOnly = false;
                FiltroDate2Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate2Par1.IsReadOnly = false;
                FiltroDate2Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate3Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate3Par2 = DBHelper.NullDateValue;
                FiltroDate3Par1.IsReadOnly = true;
                FiltroDate3Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate3 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate3Par1.IsReadOnly = false;
                FiltroDate3Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate3Par1.IsReadOnly = false;
                FiltroDate3Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate4Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate4Par2 = DBHelper.NullDateValue;
                FiltroDate4Par1.IsReadOnly = true;
                FiltroDate4Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate4 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate4Par1.IsReadOnly = false;
                FiltroDate4Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate4Par1.IsReadOnly = false;
                FiltroDate4Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate5Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate5Par2 = DBHelper.NullDateValue;
                FiltroDate5Par1.IsReadOnly = true;
                FiltroDate5Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate5 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate5Par1.IsReadOnly = false;
                FiltroDate5Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate5Par1.IsReadOnly = false;
                FiltroDate5Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate6 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate6Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate6Par2 = DBHelper.NullDateValue;
                FiltroDate6Par1.IsReadOnly = true;
                FiltroDate6Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate6 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate6Par1.IsReadOnly = false;
                FiltroDate6Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate6Par1.IsReadOnly = false;
                FiltroDate6Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate7 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate7Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate7Par2 = DBHelper.NullDateValue;
                FiltroDate7Par1.IsReadOnly = true;
                FiltroDate7Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate7 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate7Par1.IsReadOnly = false;
                FiltroDate7Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate7Par1.IsReadOnly = false;
                FiltroDate7Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate8 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate8Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate8Par2 = DBHelper.NullDateValue;
                FiltroDate8Par1.IsReadOnly = true;
                FiltroDate8Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate8 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate8Par1.IsReadOnly = false;
                FiltroDate8Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate8Par1.IsReadOnly = false;
                FiltroDate8Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate9 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate9Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate9Par2 = DBHelper.NullDateValue;
                FiltroDate9Par1.IsReadOnly = true;
                FiltroDate9Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate9 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate9Par1.IsReadOnly = false;
                FiltroDate9Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate9Par1.IsReadOnly = false;
                FiltroDate9Par2.IsReadOnly = true;
            }
            if (Entity.TipoOperatoreDate10 == TipoOperatoreFiltro.Nessuno)
            {
                Entity.FiltroDate10Par1 = DBHelper.NullDateValue;
                Entity.FiltroDate10Par2 = DBHelper.NullDateValue;
                FiltroDate10Par1.IsReadOnly = true;
                FiltroDate10Par2.IsReadOnly = true;
            }
            else if (Entity.TipoOperatoreDate10 == TipoOperatoreFiltro.Compreso)
            {
                FiltroDate10Par1.IsReadOnly = false;
                FiltroDate10Par2.IsReadOnly = false;
            }
            else
            {
                FiltroDate10Par1.IsReadOnly = false;
                FiltroDate10Par2.IsReadOnly = true;
            }
            // Text slots: NONE clears and locks the value, any operator opens it.
            if (Entity.TipoOperatoreText1 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText1 = "";
                FiltroText1.IsReadOnly = true;
            }
            else
            {
                FiltroText1.IsReadOnly = false;
            }
            // Text slot 2 follows the same rule. Boolean and lookup slots are not touched anywhere
            // in this method.
            if (Entity.TipoOperatoreText2 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText2 = "";
                FiltroText2.IsReadOnly = true;
            }
            else
            {
                FiltroText2.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText3 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText3 = "";
                FiltroText3.IsReadOnly = true;
            }
            else
            {
                FiltroText3.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText4 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText4 = "";
                FiltroText4.IsReadOnly = true;
            }
            else
            {
                FiltroText4.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText5 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText5 = "";
                FiltroText5.IsReadOnly = true;
            }
            else
            {
                FiltroText5.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText6 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText6 = "";
                FiltroText6.IsReadOnly = true;
            }
            else
            {
                FiltroText6.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText7 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText7 = "";
                FiltroText7.IsReadOnly = true;
            }
            else
            {
                FiltroText7.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText8 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText8 = "";
                FiltroText8.IsReadOnly = true;
            }
            else
            {
                FiltroText8.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText9 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText9 = "";
                FiltroText9.IsReadOnly = true;
            }
            else
            {
                FiltroText9.IsReadOnly = false;
            }
            if (Entity.TipoOperatoreText10 == TipoOperatoreFiltroTesto.Nessuno)
            {
                Entity.FiltroText10 = "";
                FiltroText10.IsReadOnly = true;
            }
            else
            {
                FiltroText10.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Returns the messages for one candidate attachment: the in-use error from
        /// CreaBinaryResult, the size error added here, or an empty list when the file passes.
        /// </summary>
        private MessageList ControllaDimensioneAllegato(string percorsoAllegato)
        {
            MessageList mlLista = new MessageList();
            // esito false makes CreaBinaryResult show an in-use message at once, as well as
            // leaving it in mlLista.
            BinaryResultEntity binAllegato = CreaBinaryResult(percorsoAllegato, ref mlLista, false);
            // 5242880 bytes is 5 × 1024 × 1024, the 5MB named in the message, so a file of exactly
            // that size passes. A null result means the file is held by another process. In that
            // case the size test is skipped and the list already carries that error. The check
            // loads the whole file to measure its bytes.
            if (binAllegato != null && binAllegato.Bytes.Length > 5242880)
            {
                mlLista.Add(new MessageItem("La dimensione dell'allegato selezionato è superiore alla dimensione massima consentita di 5MB", -1, MessageType.Error));
            }
            // The bytes read for the check are not kept. The attachment is read again when the
            // wizard leaves Selezione or jumps to the last phase.
            return mlLista;
        }

        /// <summary>
        /// LeggiMailEntity
        /// </summary>
        /// <param name="invioMailSimulazione"></param>
        /// <returns></returns>
        private EMailEntity LeggiMailEntity(InvioMailCRMSimulazione invioMailSimulazione)
        {
            // Keys are matched on TipoAnagrafica and IdAnagrafica rather than by a dictionary
            // lookup. A freshly built key thus finds the entry stored earlier, whatever equality
            // KeyMailCRMModificate defines.
            KeyMailCRMModificate keymail = new KeyMailCRMModificate(invioMailSimulazione.TipoAnagrafica, invioMailSimulazione.IdAnagrafica);
            // Example: a Cliente row with IdAnagrafica 42 finds a stored edit keyed on the same
            // pair, even though that key is a different instance from the one built above.
            KeyMailCRMModificate keymailModificata = Entity.MailModificate.Keys.FirstOrDefault(a => a.TipoAnagrafica == keymail.TipoAnagrafica && a.IdAnagrafica == keymail.IdAnagrafica);

            EMailEntity entity = null;
            // Each call deserializes a new object, so edits in the compose window stay local until
            // AggiungiMailModificata stores them. A saved edit takes precedence over the generated
            // mail in Entita.
            if (keymailModificata != null)
            {
                // Indexing uses the key instance found among the dictionary's own keys, so the
                // entry is present.
                entity = (EMailEntity)SerializeHelper.DataContractDeserialize(Entity.MailModificate[keymailModificata]);
            }
            else
            {
                // Without a saved edit, the row's own serialized Entita is deserialized.
                entity = (EMailEntity)SerializeHelper.DataContractDeserialize(invioMailSimulazione.Entita);
            }
            return entity;
        }

        /// <summary>
        /// Stores at most one edited mail per registry pair, serialized, in MailModificate, which
        /// OnAfterAction empties each time Simulazione is entered.
        /// </summary>
        private void AggiungiMailModificata(EMailEntity mailEntity, TipoAnagrafica tipoAnagrafica, int idAnagrafica)
        {
            // Keeps at most one edited mail per registry. A matching key is removed before the new
            // serialized mail is added, so a second edit replaces the first.
            KeyMailCRMModificate keymail = new KeyMailCRMModificate(tipoAnagrafica, idAnagrafica);

            // The linear scan matches on the pair for the same reason as in LeggiMailEntity.
            KeyMailCRMModificate keymailModificata = Entity.MailModificate.Keys.FirstOrDefault(a => a.TipoAnagrafica == keymail.TipoAnagrafica && a.IdAnagrafica == keymail.IdAnagrafica);
            if (keymailModificata != null && Entity.MailModificate.ContainsKey(keymailModificata))
            {
                Entity.MailModificate.Remove(keymailModificata);
            }
            // The fresh key instance is stored with the serialized mail, taking the place of any
            // matching key removed above.
            Entity.MailModificate.Add(keymail, SerializeHelper.DataContractSerialize(mailEntity, false));
        }

        /// <summary>
        /// SelezioneAllegato
        /// </summary>
        /// <returns></returns>
        private string SelezioneAllegato()
        {
            return "";
        }

        /// <summary>
        /// Reads a file into a BinaryResultEntity and returns null when the file is held by another
        /// process. With esito true, the message is only added to messageList for the caller to
        /// show. With esito false it is also shown at once.
        /// </summary>
        private BinaryResultEntity CreaBinaryResult(string nomeFile, ref MessageList messageList, bool esito)
        {
            // It starts null, so a handled IOException leaves the method returning null.
            BinaryResultEntity binAllegato = null;
            try
            {
                // Any failure while building the entity from the file surfaces as an exception,
                // which the catch below sorts into handled and propagated.
                binAllegato = new BinaryResultEntity(nomeFile);
            }
            catch (Exception ex)
            {
                // The type test is exact, so only a plain IOException is handled. Derived types
                // such as FileNotFoundException propagate, as does every other exception.
                if (ex.GetType() == typeof(System.IO.IOException))
                {
                    // The placeholder {0} is filled with nomeFile.
                    messageList.Add(new MessageItem("Impossibile accedere al file {0} perché è in uso da un altro processo", -1, MessageType.Error, nomeFile));
                    // When shown here, the whole messageList goes to the popup, including any
                    // messages it already held.
                    if (!esito)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                    }
                }
                else
                {
                    throw ex;
                }
            }
            // The result is null only after a handled IOException. Otherwise it is the entity
            // built from the file.
            return binAllegato;
        }

        /// <summary>
        /// Example: a selected row with TipoAnagrafica.Fornitore and IdAnagrafica 15 opens the
        /// AnagraficaFornitori card for 15.
        /// </summary>
        private void VisualizzaAnagrafica()
        {
            // Opens the registry card of the selected recipient; with no selection nothing
            // happens. Only Cliente, Fornitore and Lead map to a card name. Any other type passes
            // an empty name to ShowCard.
            AnagrafichePianificazioneAttivita ap = Anagrafiche.CurrentItem as AnagrafichePianificazioneAttivita;

            if (ap != null)
            {
                // It starts empty and stays so for any type outside the three cases below.
                string cardName = string.Empty;
                switch (ap.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        cardName = "AnagraficaClienti";
                        break;
                    case TipoAnagrafica.Fornitore:
                        cardName = "AnagraficaFornitori";
                        break;
                    case TipoAnagrafica.Lead:
                        cardName = "AnagraficaLeads";
                        break;
                }
                ClientCommand.ShowCard(cardName, ap.IdAnagrafica);
            }
        }

        private void AssegnaFiltriAttributi()
        {
            // Runs when the Filtri phase is left. It turns the values typed into the numbered
            // slots into FiltriRicerca, one entry per configured field, in configuration order.
            // With a blank Configurazione nothing happens here and FiltriRicerca keeps whatever it
            // held before.
            if (!String.IsNullOrWhiteSpace(Entity.Configurazione))
            {
                // Each data type walks its own run of ten UI slots, so the counters advance
                // independently. Decimal and Int16/Int32 fields share cntNum and therefore the
                // FiltroNum slots. Boolean fields use cntNumText for the FiltroBool slots.
                // Example: fields in the order Decimal, Int32, Date, String, Boolean read
                // FiltroNum1, FiltroNum2, FiltroDate1, FiltroText1 and FiltroBool1.
                int cntNumText = 1;
                int cntNum = 1;
                int cntText = 1;
                int cntDate = 1;
                // The list is rebuilt from scratch on every pass. Going back to Filtri and forward
                // again therefore never leaves duplicate entries.
                Entity.FiltriRicerca.Clear();
                // A set Configurazione with a null ConfigurazioneRicerca leaves FiltriRicerca
                // empty, since the list was just cleared.
                if (Entity.ConfigurazioneRicerca != null)
                {
                    // Fields are visited in the order CampiRicerca holds them, which becomes the
                    // order of the entries produced.
                    foreach (var campoConfigurazione in Entity.ConfigurazioneRicerca.CampiRicerca)
                    {
                        // TipoCampo is compared as an exact string. Field types other than the
                        // five handled here add no entry and use up no slot. A configuration with
                        // more than ten fields of one kind still adds entries for the extra
                        // fields. For slot 11 and above, though, GetValoreAttributo returns null
                        // and the operator getters return NONE, so those entries carry no value
                        // and no operator.
                        switch (campoConfigurazione.TipoCampo)
                        {
                            case "System.String":
                                // A String field with a lookup view takes its value from the
                                // lookup and gets no text operator. Without a view, the operator
                                // chosen in the matching TipoOperatoreText slot is carried along.
                                // The value always comes from the FiltroText slot, numbered by
                                // counting String fields only.
                                Entity.FiltriRicerca.Add(new FiltroRicercaCRM()
                                {
                                    TipoDato = TipoDatoFiltroRicerca.String,
                                    Valore1 = GetValoreAttributo(TipoDatoFiltroRicerca.String, cntText),
                                    ViewName = campoConfigurazione.NomeVista,
                                    FieldName = campoConfigurazione.NomeCampo,
                                    TableName = campoConfigurazione.NomeTabella,
                                    TipoOperatoreTesto = String.IsNullOrWhiteSpace(campoConfigurazione.NomeVista) ? GetTipoOperatoreTesto(cntText) : TipoOperatoreFiltroTesto.Nessuno
                                });
                                // The counter advances for every String field, with or without a
                                // view.
                                cntText++;
                                break;
                            case "System.Boolean":
                                // Boolean entries carry only Valore1, the three-state FiltroBool
                                // value, and no operator.
                                Entity.FiltriRicerca.Add(new FiltroRicercaCRM()
                                {
                                    TipoDato = TipoDatoFiltroRicerca.Boolean,
                                    FieldName = campoConfigurazione.NomeCampo,
                                    TableName = campoConfigurazione.NomeTabella,
                                    Valore1 = GetValoreAttributo(TipoDatoFiltroRicerca.Boolean, cntNumText)
                                });
                                // The Boolean counter is separate from the others. The first
                                // Boolean field therefore reads FiltroBool1 wherever it appears in
                                // the configuration.
                                cntNumText++;
                                break;
                            case "System.Date":
                            case "System.DateTime":
                                // Date and decimal entries carry both parameters and the operator.
                                // Valore2 is read whatever the operator is, so it holds whatever
                                // FiltroDateNPar2 or FiltroNumNPar2 currently contains.
                                Entity.FiltriRicerca.Add(new FiltroRicercaCRM()
                                {
                                    TipoDato = TipoDatoFiltroRicerca.Date,
                                    FieldName = campoConfigurazione.NomeCampo,
                                    TableName = campoConfigurazione.NomeTabella,
                                    Valore1 = GetValoreAttributo(TipoDatoFiltroRicerca.Date, cntDate, 1),
                                    Valore2 = GetValoreAttributo(TipoDatoFiltroRicerca.Date, cntDate, 2),
                                    TipoOperatore = GetTipoOperatore(TipoDatoFiltroRicerca.Date, cntDate)
                                });
                                // System.Date and System.DateTime share this counter and the
                                // FiltroDate slots.
                                cntDate++;
                                break;
                            case "System.Decimal":
                                Entity.FiltriRicerca.Add(new FiltroRicercaCRM()
                                {
                                    TipoDato = TipoDatoFiltroRicerca.Numerico,
                                    FieldName = campoConfigurazione.NomeCampo,
                                    TableName = campoConfigurazione.NomeTabella,
                                    Valore1 = GetValoreAttributo(TipoDatoFiltroRicerca.Numerico, cntNum, 1),
                                    Valore2 = GetValoreAttributo(TipoDatoFiltroRicerca.Numerico, cntNum, 2),
                                    TipoOperatore = GetTipoOperatore(TipoDatoFiltroRicerca.Numerico, cntNum),
                                });
                                // Example: a Decimal after one Int32 field reads FiltroNum2Par1,
                                // FiltroNum2Par2 and TipoOperatoreNum2.
                                cntNum++;
                                break;
                            case "System.Int16":
                            case "System.Int32":
                                // An integer field with a lookup view becomes a single-value
                                // StringaRicerca filter read from FiltroNumNPar1. Without a view
                                // it becomes a range with an operator, like a decimal. Either way
                                // it advances cntNum, sharing the FiltroNum slots with
                                // System.Decimal fields.
                                if (!String.IsNullOrWhiteSpace(campoConfigurazione.NomeVista))
                                {
                                    // Example: an Int32 field with a view, as the first
                                    // numeric-kind field, stores FiltroNum1Par1 as Valore1. No
                                    // Valore2 and no TipoOperatore are assigned.
                                    Entity.FiltriRicerca.Add(new FiltroRicercaCRM()
                                    {
                                        TipoDato = TipoDatoFiltroRicerca.StringaRicerca,
                                        Valore1 = GetValoreAttributo(TipoDatoFiltroRicerca.StringaRicerca, cntNum),
                                        ViewName = campoConfigurazione.NomeVista,
                                        FieldName = campoConfigurazione.NomeCampo,
                                        TableName = campoConfigurazione.NomeTabella,
                                        TipoOperatoreTesto = String.IsNullOrWhiteSpace(campoConfigurazione.NomeVista) ? GetTipoOperatoreTesto(cntNum) : TipoOperatoreFiltroTesto.Nessuno
                                    });
                                }
                                else
                                {
                                    // Without a view, the values are read through the
                                    // StringaRicerca kind. It maps to the same FiltroNum slots and
                                    // TipoOperatoreNum operators as Int, so the entry still gets
                                    // Par1, Par2 and the operator.
                                    Entity.FiltriRicerca.Add(new FiltroRicercaCRM()
                                    {
                                        TipoDato = TipoDatoFiltroRicerca.Int,
                                        FieldName = campoConfigurazione.NomeCampo,
                                        TableName = campoConfigurazione.NomeTabella,
                                        Valore1 = GetValoreAttributo(TipoDatoFiltroRicerca.StringaRicerca, cntNum, 1),
                                        Valore2 = GetValoreAttributo(TipoDatoFiltroRicerca.StringaRicerca, cntNum, 2),
                                        TipoOperatore = GetTipoOperatore(TipoDatoFiltroRicerca.StringaRicerca, cntNum)
                                    });
                                }
                                cntNum++;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a data type and a 1-based slot to the entity value, boxed. nrPar 1 picks Par1, and
        /// any other number picks Par2; Testo and Boolean ignore it. Slots outside 1 to 10 return
        /// null. Numerico, Intero and StringaRicerca share the FiltroNum slots.
        /// </summary>
        private object GetValoreAttributo(TipoDatoFiltroRicerca tipoDato, int index, int nrPar = 1)
        {
            // Kinds not listed, and slots outside 1 to 10, leave the switch and reach the null
            // below.
            switch (tipoDato)
            {
                case TipoDatoFiltroRicerca.String:
                    switch (index)
                    {
                        case 1: return Entity.FiltroText1;
                        case 2: return Entity.FiltroText2;
                        case 3: return Entity.FiltroText3;
                        case 4: return Entity.FiltroText4;
                        case 5: return Entity.FiltroText5;
                        case 6: return Entity.FiltroText6;
                        case 7: return Entity.FiltroText7;
                        case 8: return Entity.FiltroText8;
                        case 9: return Entity.FiltroText9;
                        case 10: return Entity.FiltroText10;
                    }
                    break;
                case TipoDatoFiltroRicerca.Boolean:
                    switch (index)
                    {
                        case 1: return Entity.FiltroBool1;
                        case 2: return Entity.FiltroBool2;
                        case 3: return Entity.FiltroBool3;
                        case 4: return Entity.FiltroBool4;
                        case 5: return Entity.FiltroBool5;
                        case 6: return Entity.FiltroBool6;
                        case 7: return Entity.FiltroBool7;
                        case 8: return Entity.FiltroBool8;
                        case 9: return Entity.FiltroBool9;
                        case 10: return Entity.FiltroBool10;
                    }
                    break;
                case TipoDatoFiltroRicerca.Date:
                    {
                        switch (index)
                        {
                            case 1: return (nrPar == 1) ? Entity.FiltroDate1Par1 : Entity.FiltroDate1Par2;
                            case 2: return (nrPar == 1) ? Entity.FiltroDate2Par1 : Entity.FiltroDate2Par2;
                            case 3: return (nrPar == 1) ? Entity.FiltroDate3Par1 : Entity.FiltroDate3Par2;
                            case 4: return (nrPar == 1) ? Entity.FiltroDate4Par1 : Entity.FiltroDate4Par2;
                            case 5: return (nrPar == 1) ? Entity.FiltroDate5Par1 : Entity.FiltroDate5Par2;
                            case 6: return (nrPar == 1) ? Entity.FiltroDate6Par1 : Entity.FiltroDate6Par2;
                            case 7: return (nrPar == 1) ? Entity.FiltroDate7Par1 : Entity.FiltroDate7Par2;
                            case 8: return (nrPar == 1) ? Entity.FiltroDate8Par1 : Entity.FiltroDate8Par2;
                            case 9: return (nrPar == 1) ? Entity.FiltroDate9Par1 : Entity.FiltroDate9Par2;
                            case 10: return (nrPar == 1) ? Entity.FiltroDate10Par1 : Entity.FiltroDate10Par2;
                        }
                        break;
                    }
                case TipoDatoFiltroRicerca.Numerico:
                case TipoDatoFiltroRicerca.Int:
                case TipoDatoFiltroRicerca.StringaRicerca:
                    {
                        switch (index)
                        {
                            // Example: index 3 with nrPar 2 returns FiltroNum3Par2, boxed.
                            case 1: return (nrPar == 1) ? Entity.FiltroNum1Par1 : Entity.FiltroNum1Par2;
                            case 2: return (nrPar == 1) ? Entity.FiltroNum2Par1 : Entity.FiltroNum2Par2;
                            case 3: return (nrPar == 1) ? Entity.FiltroNum3Par1 : Entity.FiltroNum3Par2;
                            case 4: return (nrPar == 1) ? Entity.FiltroNum4Par1 : Entity.FiltroNum4Par2;
                            case 5: return (nrPar == 1) ? Entity.FiltroNum5Par1 : Entity.FiltroNum5Par2;
                            case 6: return (nrPar == 1) ? Entity.FiltroNum6Par1 : Entity.FiltroNum6Par2;
                            case 7: return (nrPar == 1) ? Entity.FiltroNum7Par1 : Entity.FiltroNum7Par2;
                            case 8: return (nrPar == 1) ? Entity.FiltroNum8Par1 : Entity.FiltroNum8Par2;
                            case 9: return (nrPar == 1) ? Entity.FiltroNum9Par1 : Entity.FiltroNum9Par2;
                            case 10: return (nrPar == 1) ? Entity.FiltroNum10Par1 : Entity.FiltroNum10Par2;
                        }
                        break;
                    }
            }
            return null;
        }

        /// <summary>
        /// Maps a data kind and a 1-based slot to the operator chosen for that slot.
        /// </summary>
        private TipoOperatoreFiltro GetTipoOperatore(TipoDatoFiltroRicerca tipoDato, int index)
        {
            // Dates read the TipoOperatoreDate slots, and the numeric kinds read the
            // TipoOperatoreNum slots. Other kinds, and slots outside 1 to 10, give NONE.
            if (tipoDato == TipoDatoFiltroRicerca.Date)
            {
                switch (index)
                {
                    case 1: return Entity.TipoOperatoreDate1;
                    case 2: return Entity.TipoOperatoreDate2;
                    case 3: return Entity.TipoOperatoreDate3;
                    case 4: return Entity.TipoOperatoreDate4;
                    case 5: return Entity.TipoOperatoreDate5;
                    case 6: return Entity.TipoOperatoreDate6;
                    case 7: return Entity.TipoOperatoreDate7;
                    case 8: return Entity.TipoOperatoreDate8;
                    case 9: return Entity.TipoOperatoreDate9;
                    case 10: return Entity.TipoOperatoreDate10;
                }
            }
            else if (tipoDato == TipoDatoFiltroRicerca.Int || tipoDato == TipoDatoFiltroRicerca.Numerico || tipoDato == TipoDatoFiltroRicerca.StringaRicerca)
            {
                switch (index)
                {
                    case 1: return Entity.TipoOperatoreNum1;
                    case 2: return Entity.TipoOperatoreNum2;
                    case 3: return Entity.TipoOperatoreNum3;
                    case 4: return Entity.TipoOperatoreNum4;
                    case 5: return Entity.TipoOperatoreNum5;
                    case 6: return Entity.TipoOperatoreNum6;
                    case 7: return Entity.TipoOperatoreNum7;
                    case 8: return Entity.TipoOperatoreNum8;
                    case 9: return Entity.TipoOperatoreNum9;
                    case 10: return Entity.TipoOperatoreNum10;
                }
            }
            // String and Boolean kinds reach this line whatever the index.
            return TipoOperatoreFiltro.Nessuno;
        }

        /// <summary>
        /// Maps a 1-based String-field slot to its text operator.
        /// </summary>
        private TipoOperatoreFiltroTesto GetTipoOperatoreTesto(int index)
        {
            // Slots outside 1 to 10 give NONE.
            switch (index)
            {
                case 1: return Entity.TipoOperatoreText1;
                case 2: return Entity.TipoOperatoreText2;
                case 3: return Entity.TipoOperatoreText3;
                case 4: return Entity.TipoOperatoreText4;
                case 5: return Entity.TipoOperatoreText5;
                case 6: return Entity.TipoOperatoreText6;
                case 7: return Entity.TipoOperatoreText7;
                case 8: return Entity.TipoOperatoreText8;
                case 9: return Entity.TipoOperatoreText9;
                case 10: return Entity.TipoOperatoreText10;
                default: return TipoOperatoreFiltroTesto.Nessuno;
            }
        }
        #endregion
    }
}
