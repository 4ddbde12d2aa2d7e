/*
 * Runs a budget dynamic-analysis screen. OnInit sets up the budget, product and two read-only
 * field lookups, and the budget lookup is filtered by year and family. Choosing a budget loads it
 * into the entity, and Refresh runs the query on the server. Export and layout actions open a
 * file-selection or layout modal picked by family. ControlloFile stores the chosen path in
 * PercorsoFile only when the file is free, and OnAfterAction reports success and clears that path.
 * Export and layout save are allowed only while the pivot has rows.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Diagnostics;
using System.IO;


namespace Pellarex.Statistiche
{
    public class AnalisiDinamicheBudgetManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Refresh runs through it, and its AlbeTor is used to read the selected
        /// budget, so neither works before OnInit.
        /// </summary>
        protected DataViewCommand mServerCommand;

        #region Proprietà
        /// <summary>
        /// Hides the base Entity with a cast, so a non-AnalisiDinamicheBudgetEntity in mEntity
        /// raises InvalidCastException on access.
        /// </summary>
        public new AnalisiDinamicheBudgetEntity Entity
        {
            get { return (AnalisiDinamicheBudgetEntity)mEntity; }
        }
        /// <summary>
        /// OnInit dereferences these four descriptors, so they must be assigned before OnInit runs.
        /// </summary>
        public CodeControlDescriptor IdBudget { get; protected set; }
        public CodeControlDescriptor Prodotto { get; protected set; }
        public CodeControlDescriptor IdCampoPrimoLivello { get; protected set; }
        public CodeControlDescriptor IdCampoSecondoLivello { get; protected set; }
        #endregion

        #region Metodi Override
        public override void OnInit()
        {
            base.OnInit();
            // The command must exist before any data change or action, since OnDataChanged and
            // OnAction use it.
            mServerCommand = CreateCommand<DataViewCommand>();
            IdBudget.ViewName = "Budget";
            // The filter delegate reads Entity each time the browser opens, so it always uses the
            // current Anno and family.
            IdBudget.BrowserFilter = Budgets_BrowserFilter;
            Prodotto.ViewName = "AnagraficaArticoliServiziLav";
            IdCampoPrimoLivello.ViewName = "CampiBudget";
            // Both field-level lookups are locked against user edits on this screen.
            IdCampoPrimoLivello.IsReadOnly = true;
            IdCampoSecondoLivello.ViewName = "CampiBudget";
            IdCampoSecondoLivello.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Hands the client command to the client-side control, which uses it for later custom
            // commands such as ChangeChart.
            ClientCommand.CustomCommand("SetClientCommand", ClientCommand);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "IdBudget":
                    // Each change of IdBudget reads the budget through the server command and
                    // passes it to SetBudget on the entity.
                    Budget budget = AlbeTorStatistiche.GetBudget(mServerCommand.AlbeTor, Entity.IdBudget);
                    Entity.SetBudget(budget);
                    break;

                // Changing the data orientation asks the client to rebuild the chart, through the
                // command handed over in OnDataLoaded.
                case "ChartProvideDataByColumns":
                    ClientCommand.CustomCommand("ChangeChart", ClientCommand);
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                // Both export formats share the same after-action handling, keyed on PercorsoFile.
                case "ExportXLS":
                case "ExportPDF":
                    {
                        // PercorsoFile is set only by ControlloFile when the chosen file is free.
                        // It is cleared after use so a later action cannot reopen the same path.
                        if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Esportazione avvenuta con successo."));
                            // Starts the exported file at the stored path. This runs only after
                            // ControlloFile found the file free.
                            Process.Start(Entity.PercorsoFile);
                            Entity.PercorsoFile = string.Empty;
                        }
                        break;
                    }

                // The message shows only if PercorsoFile holds a path. In this class that path is
                // set only by ControlloFile or LoadLayoutFile.
                case "SaveLayout":
                    {
                        if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo."));
                            Entity.PercorsoFile = string.Empty;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns an empty list for every action and does not call the base.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            return new MessageList();
        }

        /// <summary>
        /// Only the three file actions are gated here. Every other action keeps the base rule.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ExportXLS":
                case "ExportPDF":
                case "SaveLayout":
                    // Export and layout save stay disabled until the pivot holds at least one row.
                    if (Entity.DatiPivot == null || Entity.DatiPivot.Rows.Count == 0)
                    {
                        return false;
                    }

                    return true;
            }

            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // result and param are shared by the cases. Each case that uses them assigns them
            // before use.
            string result = string.Empty;
            SelezioneFileAnalisiDinamicheParamEntity param = null;
            switch (action)
            {
                case "Refresh":
                    // The chart list is dropped before the refresh so the chart does not keep data
                    // from the previous query.
                    Entity.ChartBindingList = null;
                    // The whole entity goes to the server action, so query parameters and results
                    // travel on it.
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;

                case "ExportXLS":
                    // Xls with Salvataggio asks the dialog for a file to save to.
                    param = new SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Xls, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
                    // The selection dialog depends on the family. A null or blank result means
                    // nothing was chosen and leaves PercorsoFile empty.
                    result = ClientCommand.ShowModal<string>(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "SelezioneFileAnalisiDinamicheVendite" : "SelezioneFileAnalisiDinamicheAcquisti", null, null, param);
                    ControlloFile(result);
                    break;

                case "ExportPDF":
                    // Same flow as ExportXLS, with the Pdf extension.
                    param = new SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Pdf, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
                    result = ClientCommand.ShowModal<string>(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "SelezioneFileAnalisiDinamicheVendite" : "SelezioneFileAnalisiDinamicheAcquisti", null, null, param);
                    ControlloFile(result);
                    break;

                case "SaveLayout":
                    // Layout save and load go through LoadLayoutPivot and SaveLayoutPivot modals
                    // instead of the file dialog.
                    ApriModaleSalvataggioLayout();
                    break;

                case "LoadLayout":
                    ApriModaleCaricamentoLayout();
                    break;

                case "LoadLayoutFile":
                    // Layout with Caricamento asks for a file to load. Unlike the exports, the
                    // path is not passed to ControlloFile.
                    param = new SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Layout, TipoOperazioneEsportazioneAnalisiDinamiche.Caricamento);
                    result = ClientCommand.ShowModal<string>(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "SelezioneFileAnalisiDinamicheVendite" : "SelezioneFileAnalisiDinamicheAcquisti", null, null, param);

                    // A null or blank result leaves PercorsoFile unchanged. It is not cleared
                    // first, unlike in ControlloFile.
                    if (result != null)
                    {
                        string filepath = result;
                        if (!string.IsNullOrWhiteSpace(filepath))
                        {
                            // Only the path is stored here, with no in-use check.
                            Entity.PercorsoFile = filepath;
                        }
                    }

                    break;
            }
        }
        #endregion

        #region Metodi
        private void ApriModaleSalvataggioLayout()
        {
            // The current pivot layout is saved under the family key from GetItemName, so load
            // finds it again by the same key.
            LayoutPivotParamEntity entity = new LayoutPivotParamEntity();
            entity.ItemName = GetItemName();
            entity.LayoutXML = Entity.LayoutPivot;

            // A null result shows nothing. Otherwise any messages from the modal are shown under
            // the Salvataggio Layout title.
            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("SaveLayoutPivot", null, null, entity);

            if (result != null)
            {
                if (result.HasMessages)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Salvataggio Layout"), result.MessageList);
                }
            }
        }

        private void ApriModaleCaricamentoLayout()
        {
            GenericParamEntity entity = new GenericParamEntity();
            // Passes the same family key as save, as the @itemName parameter.
            entity.Parameters.Add(new DataParameter("@itemName", DataType.String, GetItemName()));
            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("LoadLayoutPivot", null, null, entity);

            if (result != null)
            {
                // Requires the result's Data to contain a Layout entry. Its string form replaces
                // the current pivot layout.
                Entity.LayoutPivot = result.Data["Layout"].ToString();
            }
        }

        /// <summary>
        /// Save and load both use this key, so layouts are kept apart by family. Any family other
        /// than Acquisto maps to the sales key.
        /// </summary>
        private string GetItemName()
        {
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                return "AnalisiDinamicheBudgetAcquisti";
            }

            return "AnalisiDinamicheBudgetVendite";
        }

        private void ControlloFile(string result)
        {
            // Cleared first, so a null, blank or in-use choice always ends with an empty path, and
            // OnAfterAction then skips its success step.
            Entity.PercorsoFile = string.Empty;
            if (result != null)
            {
                string filepath = result;
                if (!string.IsNullOrWhiteSpace(filepath))
                {
                    // A file in use leaves PercorsoFile empty, so OnAfterAction shows no success
                    // message and opens nothing.
                    if (IsFileinUse(filepath))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", filepath));
                        return;
                    }

                    Entity.PercorsoFile = filepath;
                }
            }
        }

        /// <summary>
        /// Returns true only when opening the existing file for exclusive read-write throws exactly
        /// IOException, as when another process holds it.
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {
            FileInfo file = new FileInfo(path);
            FileStream stream = null;

            try
            {
                // The file is opened exclusively and the stream is closed in finally, so the check
                // itself holds no lock afterwards.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException ex)
            {
                // FileNotFoundException is caught here but fails the exact type test, so a file
                // that does not exist yet counts as not in use and control reaches return false.
                // Other exception types propagate.
                if (ex.GetType() == typeof(IOException))
                {
                    return true;
                }
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            return false;
        }

        /// <summary>
        /// Anno 0 adds no year filter. The family filter is always added, with BudgetVendita true
        /// for CicloAttivo and false for any other family.
        /// </summary>
        private void Budgets_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Anno != 0)
            {
                arg.Filters.Add(new DataParameter("Anno", "Anno", "STDBudgetTeste", DataType.Int, Operator.Equal, Entity.Anno));
            }

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                arg.Filters.Add(new DataParameter("Famiglia", "BudgetVendita", "STDBudgetTeste", DataType.Boolean, Operator.Equal, true));
            }
            else
            {
                arg.Filters.Add(new DataParameter("Famiglia", "BudgetVendita", "STDBudgetTeste", DataType.Boolean, Operator.Equal, false));
            }
        }
        #endregion
    }
}
