/*
 * Runs the screen that imports a price-list file in steps. OnInit creates mServerCommand, sets the
 * lookup views and wires the browser filters and the selection handler. OnDataChanged reacts to
 * field edits: it loads the chosen import schema, reads the selected file's text into the entity,
 * and clears the listino and validity ids that depend on other fields. OnAfterAction reacts to
 * each NextPhase step and, on reaching Esito, writes the discard file through the client. Every
 * member works on the entity cast from mEntity, and the schema and listino lookups use
 * mServerCommand, so OnInit has to run before any data change is handled.
 */
using System;
using System.IO;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Listini
{
    // classe di partenza per la generazione dei manager delle Schede
    public class ImportaListinoManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Its AlbeTor is passed to the schema and listino lookups in
        /// OnDataChanged.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        #region Definzione di tutti i controlli della Scheda

        /// <summary>
        /// Descrittore di controllo del tipo Accordion associato alla proprietà EsitoAccordion
        /// </summary>
        public AccordionControlDescriptor EsitoAccordion { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà SchemaImportazione
        /// </summary>
        public CodeControlDescriptor CodiceSchemaImportazione { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CodiceListino
        /// </summary>
        public CodeControlDescriptor Listino { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà IdValidita
        /// </summary>
        public CodeControlDescriptor Validita { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CodiceDivisa
        /// </summary>
        public CodeControlDescriptor Divisa { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CodCategoriaListino
        /// </summary>
        public CodeControlDescriptor CodCategoriaListino { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà TemplateName
        /// </summary>
        public CodeControlDescriptor TemplateNameArticolo { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà TemplateName
        /// </summary>
        public CodeControlDescriptor TemplateNameServizio { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà IdAnagrafica
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CampiListino
        /// </summary>
        public ControlDescriptor CampiListino { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà CampiSchema
        /// </summary>
        public ControlDescriptor CampiSchema { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà NomeFile
        /// </summary>
        public ControlDescriptor NomeFile { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del tipo ListView associato alla collezione Esito della Scheda. Lista dati in formato griglia
        /// </summary>
        public ListViewControlDescriptor Esito { get; protected set; }

        /// <summary>
        /// Descrittore del controllo SelectFile associato alla proprietà PercorsoNomeFileScarti
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFileScarti { get; protected set; }

        /// <summary>
        /// Descrittore del controllo SelectFile associato alla proprietà PercorsoNomeFile
        /// </summary>
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        /// <summary>
        /// Descrittore di controllo del tipo OperationResult associato alla proprietà ListaControllo per OperationResultEntity
        /// </summary>
        public OperationResultControlDescriptor ListaControllo { get; protected set; }

        #endregion

        public ImportaListinoManager()
        {
        }

        /// <summary>
        /// Uses "as", so this returns null when mEntity is of another type. Every member below
        /// dereferences it without a check.
        /// </summary>
        public ImportaListinoEntity Entity
        {
            get { return this.mEntity as ImportaListinoEntity; }
        }

        /// <summary>
        /// la funzione viene chiamata alla creazione del manager e serve a fare le prime inizializzazioni
        /// </summary>
        public override void OnInit()
        {
            // This class never assigns the descriptor properties, so they must already be set when
            // the lines below dereference them.
            base.OnInit();
            this.mServerCommand = CreateCommand<ActionViewCommand>();

            // These view names are only starting values. ImpostaViewNameListino later replaces the
            // one for Listino, and the TipoListino and Filtri paths replace the one for
            // IdAnagrafica.
            this.TemplateNameServizio.ViewName = "InserimentoDaModello";
            this.TemplateNameArticolo.ViewName = "InserimentoDaModello";
            this.CodiceSchemaImportazione.ViewName = "SchemiImportazioneFile";
            this.Listino.ViewName = "ListinoGriglia";
            this.Validita.ViewName = "ListinoGrigliaArticoli";
            this.CodCategoriaListino.ViewName = "CategorieListini";
            this.Divisa.ViewName = "Divise";
            this.IdAnagrafica.ViewName = "AnagraficaClienti";
            this.Esito.UserSelect = Esito_UserSelect;
            // Browser filters read the entity each time a lookup opens, so they always match the
            // current TipoListino and IdListino.
            this.Listino.BrowserFilter = Listino_BrowserFilter;
            this.Validita.BrowserFilter = Validita_BrowserFilter;
            // The discard path is a file to be written later by EseguiSalvataggio, so its dialog
            // is a save dialog and not an open dialog.
            this.PercorsoNomeFileScarti.DialogType = DialogType.SaveFile;
            this.CodiceSchemaImportazione.BrowserFilter = CodiceSchemaImportazione_BrowserFilter;

            this.TemplateNameArticolo.BrowserFilter = TemplateNameArticolo_BrowserFilter;
            this.TemplateNameServizio.BrowserFilter = TemplateNameServizio_BrowserFilter;
        }

        /// <summary>
        /// Questa funzione viene chiamata dopo il caricamento dei dati, per fare inizializzazioni aggiuntive nel manager,
        /// ad esempio impostazione di ReadOnly dei controlli e delle collezioni
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.CampiSchema.IsReadOnly = true;
            this.CampiListino.IsReadOnly = true;
            this.Divisa.IsReadOnly = true;
            this.CodCategoriaListino.IsReadOnly = true;
            // An IdListino of 0 means no listino is chosen. Validity stays locked until one is,
            // which matches Validita_BrowserFilter filtering only on a nonzero id.
            this.Validita.IsReadOnly = this.Entity.IdListino == 0;
            this.NomeFile.IsReadOnly = true;
            this.Esito.IsReadOnly = true;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "LastPhase":
                    // Only LastPhase gets a special rule: it is refused while the wizard is in the
                    // ListaControllo state. Every other action is decided by the base class.
                    return this.Entity.CurrentState != "ListaControllo";
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "SchemaImportazione":
                    SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(this.mServerCommand.AlbeTor, this.Entity.SchemaImportazione);
                    // When the schema is not valid, nothing is changed. The file type, the file
                    // filter and the decoding mode keep their previous values.
                    if (schemaImportazione.IsValid)
                    {
                        this.Entity.TipoEstensioneFile = schemaImportazione.TipoFile;
                        // The filter defaults to text files and switches only for Xml. Xls schemas
                        // never reach this point, because CodiceSchemaImportazione_BrowserFilter
                        // excludes them.
                        string filter = "File di Testo (*.txt)|*.txt";
                        if (this.Entity.TipoEstensioneFile == TipoEstensioneFileImportazione.Xml)
                            filter = "File XML (*.xml)|*.xml";
                        this.PercorsoNomeFile.Filter = filter;
                        this.Entity.DecodificaArticoli = schemaImportazione.TipoDecodificaArticoli;
                    }
                    break;
                case "PercorsoNomeFile":
                    // A blank path leaves ContenutoFile as it was. Otherwise the whole file is
                    // read into memory in one call, and any I/O exception from File.ReadAllText is
                    // not caught here.
                    if (!string.IsNullOrWhiteSpace(this.Entity.PercorsoNomeFile))
                        this.Entity.ContenutoFile = File.ReadAllText(this.Entity.PercorsoNomeFile);
                    break;
                case "TipoListino":
                    // Besides choosing the view, this clears IdListino and IdValidita. Changing
                    // the list type therefore throws away the listino picked earlier.
                    this.ImpostaViewNameListino();
                    // The customer/supplier lookup follows the decoding mode copied from the
                    // schema. The same checks run again when the Filtri step is reached in
                    // OnAfterAction.
                    if (this.Entity.DecodificaArticoli == TipoDecodificaProdottiFile.AnagraficaProdotti)
                    {
                        this.IdAnagrafica.IsReadOnly = true;
                    }
                    else if (this.Entity.DecodificaArticoli == TipoDecodificaProdottiFile.ProdottiClienti)
                    {
                        this.IdAnagrafica.ViewName = "AnagraficaClienti";
                    }
                    if (this.Entity.DecodificaArticoli == TipoDecodificaProdottiFile.ProdottiFornitori)
                    {
                        this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                    }
                    break;
                case "IdListino":
                    // A nonzero id loads that listino from the server and copies its data into the
                    // entity, then unlocks the validity field.
                    if (this.Entity.IdListino != 0)
                    {
                        Listino listino = AlbeTorListini.GetListino(this.mServerCommand.AlbeTor, this.Entity.IdListino);
                        this.Entity.ImpostaDatiListiniEsistente(listino);
                        this.Validita.IsReadOnly = false;
                    }
                    else
                    {
                        this.Validita.IsReadOnly = true;
                    }
                    // The validity is cleared in both branches because a validity belongs to one
                    // listino. For example, switching from listino 3 with validity 12 to listino 5
                    // leaves IdValidita at 0.
                    this.Entity.IdValidita = 0;
                    break;
                case "GeneraFileDiScarti":
                    // The discard-file path can be edited only while GeneraFileDiScarti is true.
                    this.PercorsoNomeFileScarti.IsReadOnly = !this.Entity.GeneraFileDiScarti;
                    break;

            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // This runs after the action, so CurrentState is the step just reached through
            // NextPhase. Other actions get no extra handling.
            if (action == "NextPhase")
            {
                switch (this.Entity.CurrentState)
                {
                    case "Filtri":
                        if (this.Entity.DecodificaArticoli == TipoDecodificaProdottiFile.AnagraficaProdotti)
                        {
                            this.IdAnagrafica.IsReadOnly = true;
                        }
                        else if (this.Entity.DecodificaArticoli == TipoDecodificaProdottiFile.ProdottiClienti)
                        {
                            this.IdAnagrafica.ViewName = "AnagraficaClienti";
                        }
                        if (this.Entity.DecodificaArticoli == TipoDecodificaProdottiFile.ProdottiFornitori)
                        {
                            this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                        }
                        break;
                    case "ListaControllo":
                        // The check list shows only problems, while the Esito step also shows
                        // positive results.
                        this.ListaControllo.ShowPositiveResult = false;
                        break;
                    case "Esito":
                        this.ListaControllo.ShowPositiveResult = true;
                        // The discard file is written as soon as the Esito step is reached, after
                        // the import result is available.
                        this.EseguiSalvataggio();
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the list type to the view used to pick a listino. A value not listed leaves the
        /// previous view in place, but both ids are still reset.
        /// </summary>
        private void ImpostaViewNameListino()
        {
            switch (this.Entity.TipoListino)
            {
                case TipoListino.Tutti:
                    this.Listino.ViewName = "ListinoGriglia";
                    break;
                case TipoListino.AziendaleCliente:
                    this.Listino.ViewName = "ListinoAziendaleCliente";
                    break;
                case TipoListino.AziendaleFornitore:
                    this.Listino.ViewName = "ListinoAziendaleFornitore";
                    break;
                case TipoListino.AnagraficoCliente:
                    this.Listino.ViewName = "ListinoAnagraficoCliente";
                    break;
                case TipoListino.AnagraficoFornitore:
                    this.Listino.ViewName = "ListinoAnagraficoFornitore";
                    break;
            }
            this.Entity.IdListino = 0;
            this.Entity.IdValidita = 0;
        }


        private void EseguiSalvataggio()
        {
            // Nothing is written unless the user asked for a discard file and the entity actually
            // holds discard content.
            if (this.Entity.GeneraFileDiScarti && !string.IsNullOrWhiteSpace(this.Entity.WriteToFileScarti))
            {
                // The content marks line breaks with "@@", which are turned into real newlines
                // before the client creates the file at PercorsoFileScarti. The bool result only
                // chooses which message the user sees.
                if (this.ClientCommand.CreateFile(this.Entity.PercorsoFileScarti, this.Entity.WriteToFileScarti.Replace("@@", Environment.NewLine)))
                {
                    TextItem message = new TextItem("Salvataggio file " + this.Entity.PercorsoFileScarti + " avvenuto correttamente", -1);
                    this.ClientCommand.ShowUserMessage(message);
                }
                else
                {
                    TextItem message = new TextItem("Salvataggio file " + this.Entity.PercorsoFileScarti + " fallito", -1);
                    this.ClientCommand.ShowUserMessage(message);
                }
            }
        }
        private void Esito_UserSelect(UserSelectArg arg)
        {
            // While the entity's ListaControllo flag is true, selecting a result row does nothing.
            if (this.Entity.ListaControllo)
                return;


            // Keeping the window open lets the user open several article or service cards from the
            // result list.
            arg.CloseWindow = false;
            if (arg.CurrentItem != null)
            {
                RigaArticoloImportatoListini riga = arg.CurrentItem as RigaArticoloImportatoListini;
                if (riga != null)
                {
                    // Rows are opened on the article card or the service card by their code. Rows
                    // of any other type are ignored.
                    if (riga.TipoArticolo == TipoArticolo.Articolo)
                        this.ClientCommand.ShowCard("AnagraficaArticoli", riga.Codice);
                    if (riga.TipoArticolo == TipoArticolo.Servizio)
                        this.ClientCommand.ShowCard("AnagraficaServizi", riga.Codice);
                }
            }
        }

        private void Listino_BrowserFilter(BrowserFilterArg arg)
        {

            // With Tutti no filter is added, so the lookup lists listini of every type.
            if (this.Entity.TipoListino != TipoListino.Tutti)
                arg.Filters.Add(new DataParameter("TipoListino", "TipoListino", null, DataType.Int, Operator.Equal, this.Entity.TipoListino));

        }

        private void Validita_BrowserFilter(BrowserFilterArg arg)
        {

            // Only the validities of the chosen listino are listed. With IdListino 0 no filter is
            // added, but the field is locked in that case anyway.
            if (this.Entity.IdListino != 0)
                arg.Filters.Add(new DataParameter("IdListino", "IdListino", null, DataType.Int, Operator.Equal, this.Entity.IdListino));

        }
        private void TemplateNameArticolo_BrowserFilter(BrowserFilterArg arg)
        {

            // Only card templates of the article register are offered. The service filter below
            // differs only in the ItemName value.
            arg.Filters.Add(new DataParameter("TemplateType", "TemplateType", null, DataType.Int, Operator.Equal, (int)TemplateType.Card));

            arg.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.Equal, "AnagraficaArticoli"));

        }

        private void TemplateNameServizio_BrowserFilter(BrowserFilterArg arg)
        {

            // Only card templates of the service register are offered.
            arg.Filters.Add(new DataParameter("TemplateType", "TemplateType", null, DataType.Int, Operator.Equal, (int)TemplateType.Card));

            arg.Filters.Add(new DataParameter("ItemName", "ItemName", null, DataType.String, Operator.Equal, "AnagraficaServizi"));

        }

        private void CodiceSchemaImportazione_BrowserFilter(BrowserFilterArg obj)
        {
            // Only schemas of the Listino family whose file type is not Xls are offered, which
            // keeps the file filter set in OnDataChanged to either text or XML.
            obj.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, TipoFamigliaSchemaImportazioneFile.Listino));
            obj.Filters.Add(new DataParameter("TipoFile", "TipoFile", null, DataType.Int, Operator.NotEqual, TipoEstensioneFileImportazione.Xls));
        }
    }
}
