/*
 * Drives a budget screen that generates, imports, consults or deletes budgets, with an Excel
 * (.xlsx) file as the exchange format. OnInit sets up the lookups and the server command.
 * OnDataLoaded picks the visible containers and a default file path from Entity.TipoMenu and
 * Entity.TipoFamiglia. OnDataChanged resets fields and toggles read-only flags as the user edits.
 * OnAction sends the entity to the server through mServerCommand. Then EseguiSalvataggio writes
 * the server's FileExcelExport bytes to Entity.NomeFile, so the server action must run before the
 * save.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Statistiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Diagnostics;
using System.IO;


namespace Pellarex.Statistiche
{
    /// <summary>
    /// UI manager that shares one GestioneBudgetEntity (through Entity) between the screen, the
    /// descriptors below and the server command.
    /// </summary>
    public class GestioneBudgetManager : UIManagerBase
    {
        #region Proprietà
        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the cast throws if the loaded entity
        /// is of another type.
        /// </summary>
        public new GestioneBudgetEntity Entity
        {
            get { return (GestioneBudgetEntity)mEntity; }
        }

        public CodeControlDescriptor Anno { get; protected set; }

        public CodeControlDescriptor Criteri { get; protected set; }

        public CodeControlDescriptor Budgets { get; protected set; }

        public ControlDescriptor Descrizione { get; protected set; }

        public ControlDescriptor CodBudget { get; protected set; }

        public ControlDescriptor PercentualeVariazione { get; protected set; }

        public ControlDescriptor AnnoConsuntivo { get; protected set; }

        public SelectFileControlDescriptor SelezioneFile { get; protected set; }
        #endregion

        #region Field
        /// <summary>
        /// Created in OnInit and used for every server call ("Execute", "ReadFile") and for the
        /// AlbeTor handle in ImpostaValoriBudget, so none of these may run before OnInit.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        #endregion

        #region Metodi Override
        public override void OnInit()
        {
            base.OnInit();
            // Calls base.OnInit first, so the descriptors used below are expected to exist by
            // then.
            mServerCommand = CreateCommand<ActionViewCommand>();
            Criteri.ViewName = "CriteriBudget";
            Criteri.BrowserFilter = Criteri_BrowserFilter;
            Budgets.ViewName = "Budget";
            Budgets.BrowserFilter = Budgets_BrowserFilter;
            // These three start locked; OnDataChanged and OnDataLoaded unlock them again depending
            // on the chosen operation or menu.
            Budgets.IsReadOnly = true;
            PercentualeVariazione.IsReadOnly = true;
            AnnoConsuntivo.IsReadOnly = true;
            SelezioneFile.ShowFullPath = true;
        }

        /// <summary>
        /// Runs after the entity is loaded: shows only the containers for the current menu and
        /// fills a default NomeFile.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Clearing first keeps hidden names from a previous load from piling up; a TipoMenu
            // with no case here (such as Consultazione) leaves every container visible.
            DynamicContainers.HiddenContainers.Clear();
            switch (Entity.TipoMenu)
            {
                case TipoMenuBudget.GenerazioneBudget:
                    DynamicContainers.HiddenContainers.Add("ExportBudget");
                    DynamicContainers.HiddenContainers.Add("ConsultazioneBudget");
                    DynamicContainers.HiddenContainers.Add("CancellazioneBudget");
                    SelezioneFile.DialogType = DialogType.SaveFile;
                    break;

                case TipoMenuBudget.Importazione:
                    DynamicContainers.HiddenContainers.Add("ImportBudget");
                    DynamicContainers.HiddenContainers.Add("ConsultazioneBudget");
                    DynamicContainers.HiddenContainers.Add("CancellazioneBudget");
                    SelezioneFile.DialogType = DialogType.OpenFile;
                    break;

                case TipoMenuBudget.Cancellazione:
                    DynamicContainers.HiddenContainers.Add("ExportBudget");
                    DynamicContainers.HiddenContainers.Add("ImportBudget");
                    DynamicContainers.HiddenContainers.Add("ConsultazioneBudget");
                    // For deletion the file selector is locked and the budget lookup is opened,
                    // since the budget is chosen from the list.
                    SelezioneFile.IsReadOnly = true;
                    Budgets.IsReadOnly = false;
                    break;
            }

            // Generation only gets the repository folder with a trailing backslash for
            // CicloAttivo, and no default otherwise; every other menu gets a full file name built
            // from the year.
            if (Entity.TipoMenu == TipoMenuBudget.GenerazioneBudget)
            {
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\";
                }
            }
            else
            {
                if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                {
                    Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\BudgetVendite" + Entity.Anno.ToString() + ".xlsx";
                }
                else
                {
                    Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\BudgetAcquisti" + Entity.Anno.ToString() + ".xlsx";
                }
            }
            
            SelezioneFile.Filter = "File excel (*.xlsx) | *.xlsx";
        }

        /// <summary>
        /// Handles only the "Execute" action and ignores any other action name.
        /// </summary>
        protected override void OnAction(string action)
        {
            // Only overwritten by the server call; the default instance is never read.
            ResultEntity result = new ResultEntity();
            MessageList messageList = new MessageList();

            if (action == "Execute")
            {
                if (Entity.TipoMenu == TipoMenuBudget.GenerazioneBudget)
                {
                    if (!string.IsNullOrWhiteSpace(Entity.NomeFile))
                    {
                        try
                        {
                            // Reads the chosen file into BinaryResult before the server call, so a
                            // locked or missing file stops the action with a message instead of
                            // reaching the server.
                            Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                        }
                        catch (Exception ex)
                        {
                            // Compares exact types, so a FileNotFoundException is not caught by
                            // the IOException branch and gets its own message below.
                            if (ex.GetType() == typeof(IOException))
                            {
                                ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", MessageType.Error, Entity.NomeFile));
                                return;
                            }
                            else if (ex.GetType() == typeof(FileNotFoundException))
                            {
                                ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè non esiste nel percorso indicato", MessageType.Error, Entity.NomeFile));
                                return;
                            }
                            // Any other exception goes back to the caller.
                            throw ex;
                        }
                    }

                    // Runs even when NomeFile is blank, in which case BinaryResult keeps whatever
                    // it held before.
                    result = mServerCommand.ExecuteAction("Execute", Entity);
                    if (result.MessageList.HasErrors)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Operazioni Budget"), result.MessageList);
                        return;
                    }

                    // Saving happens only after the server reported no errors, because the bytes
                    // come from the FileExcelExport the server fills in.
                    EseguiSalvataggio();

                    messageList.Add(new MessageItem("Operazione terminata.", MessageType.Info));
                    ClientCommand.ShowUserMessage(new TextItem("Operazioni Budget"), messageList);
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(Entity.NomeFile))
                    {
                        try
                        {
                            Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                        }
                        catch (Exception ex)
                        {
                            // Only an IOException with exactly that type stops here; any other
                            // exception is caught and the action goes on to the server call.
                            if (ex.GetType() == typeof(IOException))
                            {
                                ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", MessageType.Error, Entity.NomeFile));
                                return;
                            }
                        }
                    }

                    result = mServerCommand.ExecuteAction("Execute", Entity);

                    if (result.MessageList.HasErrors)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Operazioni Budget"), result.MessageList);
                        return;
                    }

                    // Deletion (Cancellazione) writes no file. Import and consultation save the
                    // server's output to NomeFile, and import then passes that file path to
                    // Process.Start.
                    if (Entity.TipoMenu == TipoMenuBudget.Importazione || Entity.TipoMenu == TipoMenuBudget.Consultazione)
                    {
                        EseguiSalvataggio();
                        if (Entity.TipoMenu == TipoMenuBudget.Importazione)
                            Process.Start(Entity.NomeFile);
                    }

                    messageList.Add(new MessageItem("Operazione terminata.", MessageType.Info));
                    ClientCommand.ShowUserMessage(new TextItem("Operazioni Budget"), messageList);
                }
            }
        }

        /// <summary>
        /// Reacts to single property edits. Base handling runs first, then each case resets
        /// dependent values and recomputes which controls are editable.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Anno":
                    // A new year makes the selected budget stale, so IdBudget is cleared and
                    // NomeFile is rebuilt with the same naming as OnDataLoaded.
                    Entity.IdBudget = 0;
                    if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\BudgetVendite" + Entity.Anno.ToString() + ".xlsx";
                    }
                    else
                    {
                        Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\BudgetAcquisti" + Entity.Anno.ToString() + ".xlsx";
                    }

                    break;

                case "TipoOperazione":
                    // Each change of operation starts from a clean state: all dependent values are
                    // zeroed, every related control is locked, and the blocks below unlock only
                    // what the chosen operation needs.
                    Entity.PercentualeVariazione = 0;
                    Entity.AnnoConsuntivo = 0;
                    Entity.CodBudget = string.Empty;
                    Entity.IdCriterio = 0;
                    Entity.IdBudget = 0;
                    Anno.Description = "Anno Budget";
                    Anno.IsReadOnly = true;
                    PercentualeVariazione.IsReadOnly = true;
                    AnnoConsuntivo.IsReadOnly = true;
                    Budgets.IsReadOnly = true;
                    Criteri.IsReadOnly = true;
                    CodBudget.IsReadOnly = true;

                    if (Entity.TipoOperazione == TipoOperazioneBudget.Vuoto || Entity.TipoOperazione == TipoOperazioneBudget.Consuntivo)
                    {
                        Anno.IsReadOnly = false;
                        Criteri.IsReadOnly = false;
                        CodBudget.IsReadOnly = false;
                    }

                    if (Entity.TipoOperazione == TipoOperazioneBudget.Variazione)
                    {
                        Anno.IsReadOnly = false;
                        PercentualeVariazione.IsReadOnly = false;
                        CodBudget.IsReadOnly = false;
                        Budgets.IsReadOnly = false;
                        Anno.Description = "Anno di riferimento per variazione";
                    }

                    if (Entity.TipoOperazione == TipoOperazioneBudget.Consuntivo)
                    {
                        AnnoConsuntivo.IsReadOnly = false;
                        // Defaults the consuntivo year to the current budget year, so it starts at
                        // Anno rather than 0.
                        Entity.AnnoConsuntivo = Entity.Anno;
                    }

                    if (Entity.TipoOperazione == TipoOperazioneBudget.DaBudgetEsistente)
                    {
                        Budgets.IsReadOnly = false;
                        CodBudget.IsReadOnly = false;
                    }

                    break;

                // Same reset pattern for the import screen, keyed on the numeric
                // TipoOperazioneImport; Descrizione is also cleared here.
                case "TipoOperazioneImport":
                    Entity.PercentualeVariazione = 0;
                    Entity.AnnoConsuntivo = 0;
                    Entity.CodBudget = string.Empty;
                    Entity.IdCriterio = 0;
                    Entity.IdBudget = 0;
                    Entity.Descrizione = string.Empty;
                    Anno.IsReadOnly = true;
                    Descrizione.IsReadOnly = true;
                    PercentualeVariazione.IsReadOnly = true;
                    AnnoConsuntivo.IsReadOnly = true;
                    Budgets.IsReadOnly = true;
                    Criteri.IsReadOnly = true;
                    CodBudget.IsReadOnly = true;
                    // Value 0 unlocks year, description, criteria and code; 1 only the percentage;
                    // 2 the consuntivo year (set to Anno); 3 the budget lookup. Any other value
                    // leaves everything locked.
                    if (Entity.TipoOperazioneImport == 0)
                    {
                        Anno.IsReadOnly = false;
                        Descrizione.IsReadOnly = false;
                        Criteri.IsReadOnly = false;
                        CodBudget.IsReadOnly = false;
                    }

                    if (Entity.TipoOperazioneImport == 1)
                    {
                        PercentualeVariazione.IsReadOnly = false;
                    }

                    if (Entity.TipoOperazioneImport == 2)
                    {
                        AnnoConsuntivo.IsReadOnly = false;
                        Entity.AnnoConsuntivo = Entity.Anno;
                    }

                    if (Entity.TipoOperazioneImport == 3)
                    {
                        Budgets.IsReadOnly = false;
                    }

                    break;

                // Picking a budget copies its year, code, criterion and description into the
                // entity.
                case "IdBudget":
                    ImpostaValoriBudget();
                    break;

                #region SelezioneEstremiFile
                // Only during generation: reloads the chosen file and asks the server to read it.
                // Other menus ignore changes to NomeFile.
                case "NomeFile":
                    if (Entity.TipoMenu == TipoMenuBudget.GenerazioneBudget)
                    {
                        if (!string.IsNullOrWhiteSpace(Entity.NomeFile))
                        {
                            try
                            {
                                Entity.BinaryResult = new BinaryResultEntity(Entity.NomeFile);
                            }
                            catch (Exception ex)
                            {
                                if (ex.GetType() == typeof(IOException))
                                {
                                    ClientCommand.ShowUserMessage(new MessageItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", MessageType.Error, Entity.NomeFile));
                                    return;
                                }
                            }
                        }

                        // The result of "ReadFile" is not checked; IdCriterio, as it is after the
                        // call, is copied into IdCriterioFile.
                        mServerCommand.ExecuteAction("ReadFile", Entity);
                        Entity.IdCriterioFile = Entity.IdCriterio;
                    }
                    break;
                    #endregion
            }
        }
        #endregion

        #region Metodi
        /// <summary>
        /// Limits the budget lookup to the entity's year, unless Anno is 0, and always to the
        /// current family through the BudgetVendita flag.
        /// </summary>
        private void Budgets_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Anno != 0)
            {
                arg.Filters.Add(new DataParameter("Anno", "Anno", "STDBudgetTeste", DataType.Int, Operator.Equal, Entity.Anno));
            }

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // CicloAttivo maps to BudgetVendita = true; every other family, CicloPassivo
                // included, maps to false.
                arg.Filters.Add(new DataParameter("Famiglia", "BudgetVendita", "STDBudgetTeste", DataType.Boolean, Operator.Equal, true));
            }
            else
            {
                arg.Filters.Add(new DataParameter("Famiglia", "BudgetVendita", "STDBudgetTeste", DataType.Boolean, Operator.Equal, false));
            }
        }

        /// <summary>
        /// Limits the criteria lookup by family; any family other than the two checked here adds no
        /// filter.
        /// </summary>
        private void Criteri_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                // The pattern turns the "Famiglia" parameter into an OR with TipoFamiglia = 0, so
                // criteria with TipoFamiglia 0 are listed for both families.
                arg.Filters.ForceWherePattern = "(Famiglia OR TipoFamiglia = 0)";
                arg.Filters.Add(new DataParameter("Famiglia", "TipoFamiglia", "STDViewCriteriBudget", DataType.Int, Operator.Equal, (int)TipoFamigliaDocumento.CicloAttivo));
            }

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                arg.Filters.ForceWherePattern = "(Famiglia OR TipoFamiglia = 0)";
                arg.Filters.Add(new DataParameter("Famiglia", "TipoFamiglia", "STDViewCriteriBudget", DataType.Int, Operator.Equal, (int)TipoFamigliaDocumento.CicloPassivo));
            }
        }

        /// <summary>
        /// Writes the server-produced export to the chosen path. If FileExcelExport does not
        /// deserialize to a BinaryResultEntity, nothing is written and no message is shown.
        /// </summary>
        private void EseguiSalvataggio()
        {
            BinaryResultEntity entity = SerializeHelper.DataContractDeserialize(Entity.FileExcelExport) as BinaryResultEntity;
            if (entity != null)
            {
                entity.BytesToFile(Entity.NomeFile);
            }
        }
        
        /// <summary>
        /// Virtual so that a derived manager can change how a selected budget fills the entity.
        /// </summary>
        protected virtual void ImpostaValoriBudget()
        {
            // Loads the budget by IdBudget through the server command's AlbeTor; the fields below
            // are read from the result without a null check.
            Budget budget = AlbeTorStatistiche.GetBudget(mServerCommand.AlbeTor, Entity.IdBudget);
            Entity.Anno = budget.Anno;
            Entity.CodBudget = budget.CodBudget;
            Entity.IdCriterio = budget.IdCriterio;
            Entity.Descrizione = budget.Descrizione;
        }
        #endregion
    }
}
