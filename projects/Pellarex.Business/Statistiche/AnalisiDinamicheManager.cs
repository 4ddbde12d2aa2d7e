/*
 * Drives an interactive pivot analysis over sales or purchase documents, chosen by TipoFamiglia.
 * The manager switches the customer/supplier lookup to match the family and forwards chart and
 * pivot UI requests to the client through custom commands. Data loading is delegated to the server
 * through the Refresh action. Export and layout actions run in two steps: OnAction gathers a file
 * path or layout through a modal and stores it in PercorsoFile or LayoutPivot, and OnAfterAction
 * reports success, opens an exported file and clears PercorsoFile so the next action starts empty.
 * Exports and layout saving are enabled only when the pivot holds rows.
 */
using System;
using System.Diagnostics;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Statistiche
{
    public class AnalisiDinamicheManager : UIManagerBase
    {
        protected DataViewCommand mServerCommand;

        public AnalisiDinamicheEntity Entity => (AnalisiDinamicheEntity)mEntity;

        #region Proprietà Bindabili

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor AgenteRiga { get; protected set; }

        public CodeControlDescriptor Prodotto { get; protected set; }

        #endregion
        public AnalisiDinamicheManager() { }
        #region Metodi Standard

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<DataViewCommand>();

            // Default view for the customer lookup. ImpostaViewNameAnagrafica replaces it on every
            // load according to TipoFamiglia.
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            AgenteRiga.ViewName = "AnagraficaAgenti";
            AgenteRiga.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            Prodotto.ViewName = "AnagraficaArticoliServiziLav";
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaViewNameAnagrafica();

            // After each load, the client command object is handed to the client side through a
            // custom command.
            ClientCommand.CustomCommand("SetClientCommand", ClientCommand);

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            string key = e.Property;

            switch (key)
            {
                case "TipoFamiglia": ImpostaViewNameAnagrafica(); break;
                case "ChartProvideDataByColumns":
                    // Changing whether the chart reads data by columns asks the client to rebuild
                    // the chart.
                    ClientCommand.CustomCommand("ChangeChart", ClientCommand);
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "ExportXLS":
                case "ExportPDF":
                    {
                        // PercorsoFile is set only when ControlloFile accepted a path, so a
                        // cancelled or locked file shows no message. It is cleared afterwards so a
                        // later action does not reopen the same file.
                        if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Esportazione avvenuta con successo."));
                            Process.Start(Entity.PercorsoFile); // Apre il file appena esportato
                            Entity.PercorsoFile = string.Empty;
                        }

                    }
                    break;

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

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();

            return result;
        }

        protected override bool OnAllowAction(string action)
        {
            bool result;
            switch (action)
            {
                case "ExportXLS":
                case "ExportPDF":
                case "SaveLayout":
                    {
                        // A null table, or one with zero rows, disables export and layout saving.
                        if (Entity.DatiPivot == null || Entity.DatiPivot.Rows.Count == 0)
                            result = false;
                        else
                            result = true;
                        break;
                    }
                case "ShowFieldList":
                    // The field list is unavailable while receipts are included.
                    result = !Entity.IncludiScontrini;
                    break;
                default:
                    result = base.OnAllowAction(action);
                    break;
            }
            return result;
        }

        protected override void OnAction(string action)
        {
            string output = string.Empty;
            SelezioneFileAnalisiDinamicheParamEntity par = null;
            switch (action)
            {
                case "Refresh":
                    // Cleared before the server reload, so no chart data from the previous query
                    // remains on the entity.
                    Entity.ChartBindingList = null;
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;
                case "ExportXLS":
                    {
                        par = new SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Esportazione, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
                        // The sales file modal is used for CicloAttivo and the purchases one for
                        // every other family. The parameter selects the export extension and save
                        // mode.
                        output = ClientCommand.ShowModal<string>(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "SelezioneFileAnalisiDinamicheVendite" : "SelezioneFileAnalisiDinamicheAcquisti", null, null, par);
                        ControlloFile(output);
                        break;
                    }
                case "ExportPDF":
                    {
                        par = new SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Pdf, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
                        output = ClientCommand.ShowModal<string>(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "SelezioneFileAnalisiDinamicheVendite" : "SelezioneFileAnalisiDinamicheAcquisti", null, null, par);
                        ControlloFile(output);
                        break;
                    }
                case "SaveLayout":
                    ApriModaleSalvataggioLayout();
                    break;
                case "LoadLayout":
                    ApriModaleCaricamentoLayout();
                    break;
                case "LoadLayoutFile":
                    {
                        par = new SelezioneFileAnalisiDinamicheParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Xml, TipoOperazioneEsportazioneAnalisiDinamiche.Caricamento);
                        output = ClientCommand.ShowModal<string>(Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "SelezioneFileAnalisiDinamicheVendite" : "SelezioneFileAnalisiDinamicheAcquisti", null, null, par);
                        // A loaded layout file is not checked for locks, unlike exports. A blank
                        // or cancelled choice leaves PercorsoFile unchanged.
                        if (output is string fileName)
                        {
                            if (!string.IsNullOrWhiteSpace(fileName))
                            {
                                Entity.PercorsoFile = fileName;
                            }
                        }
                        break;
                    }
                case "ShowFieldList":
                    ClientCommand.CustomCommand("ShowFieldList", ClientCommand);
                    break;
                case "ShowFilterEditor":
                    ClientCommand.CustomCommand("ShowFilterEditor", ClientCommand);
                    break;
            }

        }

        private void ApriModaleSalvataggioLayout()
        {
            LayoutPivotParamEntity param = new LayoutPivotParamEntity();
            // The saved layout is keyed by the sales or purchases item name from GetItemName and
            // carries the current layout XML.
            param.ItemName = GetItemName();
            param.LayoutXML = Entity.LayoutPivot;

            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("SaveLayoutPivot", null, null, param);
            if (result != null && result.HasMessages)
            {
                ClientCommand.ShowUserMessage(new TextItem("Salvataggio Layout"), result.MessageList);
            }
        }

        private string GetItemName()
        {
            // This tests CicloPassivo, while the file modals test CicloAttivo. A family that is
            // neither gets the sales layout name here and the purchases file modal there.
            if (Entity.TipoFamiglia != TipoFamigliaDocumento.CicloPassivo)
                return "AnalisiDinamicheVendite";
            else
                return "AnalisiDinamicheAcquisti";
        }

        private void ApriModaleCaricamentoLayout()
        {
            GenericParamEntity paramentity = new GenericParamEntity();
            paramentity.Parameters.Add(new DataParameter("@itemName", DataType.String, GetItemName()));

            ResultEntity result = ClientCommand.ShowModal<ResultEntity>("LoadLayoutPivot", null, null, paramentity);

            // A null result leaves the current layout untouched. Otherwise the Layout entry of the
            // result data replaces it.
            if (result != null)
            {
                Entity.LayoutPivot = result.Data["Layout"].ToString();
            }
        }

        private void ControlloFile(string result)
        {
            // Cleared first, so a cancelled, blank or locked selection leaves no path for
            // OnAfterAction to act on.
            Entity.PercorsoFile = string.Empty;
            if (result != null)
            {
                if (result is string fileName)
                {
                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        // A file that cannot be opened exclusively is reported to the user and not
                        // used.
                        if (IsFileinUse(fileName))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", fileName));
                        }

                        else
                        {
                            Entity.PercorsoFile = fileName;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Reports whether the file cannot be opened for exclusive read/write. Only an exception of
        /// exactly the IOException type counts as in use. Derived types such as
        /// FileNotFoundException are caught and fall through to false, so an export target that
        /// does not exist yet passes. Other exceptions, such as UnauthorizedAccessException, are
        /// not caught and reach the caller.
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(path);

            System.IO.FileStream stream = null;

            try
            {
                stream = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (System.IO.IOException exp)
            {
                if (exp.GetType() == typeof(System.IO.IOException))
                    return true;
            }
            finally
            {
                // The probe stream is closed at once, so the check itself does not keep the file
                // locked.
                if (stream != null)
                    stream.Close();
            }
            //file is not locked
            return false;
        }

        private void ImpostaViewNameAnagrafica()
        {
            // Only CicloAttivo browses customers; any other family browses suppliers.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                IdAnagrafica.ViewName = "AnagraficaClienti";
            }
            else
            {
                IdAnagrafica.ViewName = "AnagraficaFornitori";
            }
        }

    }
}
