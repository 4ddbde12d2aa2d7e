/*
 * Drives a forecast account-statement screen with pivot data. TipoAnagrafica switches the
 * counterparty and category lookups between customers and suppliers, and locks both when none is
 * chosen. Refresh and the Excel export run on the server through mServerCommand, which OnInit
 * creates, so OnInit must run before any action. Pivot layouts are saved and loaded through modal
 * windows keyed on the item name EstrattoContoPrevisionale, and the export writes its bytes only
 * after IsFileinUse reports the target file free.
 */
using System;
using System.Diagnostics;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Contabilita
{
    public class EstrattoContoPrevisionaleManager : UIManagerBase
    {
        #region Fields

        protected DataViewCommand mServerCommand = null;

        #endregion


        #region Properties

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor CategoriaAnagrafica { get; protected set; }
        public new EstrattoContoPrevisionaleEntity Entity
        {
            get { return mEntity as EstrattoContoPrevisionaleEntity; }
        }
        #endregion

        #region Constructors and Destructors
        #endregion


        #region Methods

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = this.CreateCommand<DataViewCommand>();

            // The customer lookups are the defaults until TipoAnagrafica changes the view names.
            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = (args) =>
            {
                UIUtility.BrowserStartAnagrafiche(args);
            };
            CategoriaAnagrafica.ViewName = "CategorieClienti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The warning appears on every load while the Tesoreria module is licensed, and
            // loading continues after OK.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria))
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione! E' attivo il modulo Gestione Finanziaria e banche. I dati potrebbero non essere aggiornati ", -1), UserMessageButton.OK);
            }

            AbilitaControlli();

            // Passes the ClientCommand object itself to the client through the SetClientCommand
            // custom command.
            ClientCommand.CustomCommand("SetClientCommand", ClientCommand);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoAnagrafica":
                    ImpostaViewNameCliforTesta();
                    AbilitaControlli();
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    RefreshDati();
                    break;
                case "EsportaExcel":
                    EsportaExcel();
                    break;
                case "SaveLayout":
                    ApriModaleSalvataggioLayout();
                    break;
                case "LoadLayout":
                    ApriModaleCaricamentoLayout();
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            var messages = new MessageList();

            switch (action)
            {
                case "EsportaExcel":
                    // Devo comunque chiedere il percorso per l'esportazione
                    if (String.IsNullOrWhiteSpace(Entity.PercorsoFile))
                    {
                        messages.Add(new MessageItem("Impostare il nome file", -1, "PercorsoFile", MessageType.Error));
                    }
                    break;
            }

            return messages;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "SaveLayout":
                    // Saving a layout needs pivot data with at least one row. Every other action
                    // returns true directly, without asking the base class.
                    return (Entity.DatiPivot != null) && (Entity.DatiPivot.Rows.Count > 0);
            }
            return true;
        }

        private void ImpostaViewNameCliforTesta()
        {
            switch (Entity.TipoAnagrafica)
            {
                case TipoControparte.Cliente:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    CategoriaAnagrafica.ViewName = "CategorieClienti";
                    break;
                case TipoControparte.Fornitore:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    CategoriaAnagrafica.ViewName = "CategorieFornitori";
                    break;
            }
        }

        private void AbilitaControlli()
        {
            // For Nessuno both lookups are locked and their values are reset to 0 and to an empty
            // string, so no earlier filter survives.
            IdAnagrafica.IsReadOnly = Entity.TipoAnagrafica == TipoControparte.Nessuno;
            CategoriaAnagrafica.IsReadOnly = Entity.TipoAnagrafica == TipoControparte.Nessuno;

            if (Entity.TipoAnagrafica == TipoControparte.Nessuno)
            {
                Entity.Controparte = 0;
                Entity.CategoriaAnagrafica = string.Empty;
            }
        }

        private void RefreshDati()
        {
            ResultEntity result = mServerCommand.ExecuteAction("Refresh", Entity);
        }

        private void EsportaExcel()
        {
            ResultEntity result = mServerCommand.ExecuteAction("EsportaExcel", Entity);

            // Each guard returns without a message: a null result or one with messages, a result
            // that is not binary, or a blank path.
            if (result == null || result.HasMessages)
                return;

            // Accettiamo il file e apriamo il documento Excel
            BinaryResultEntity resultTable = result as BinaryResultEntity;

            if (resultTable == null || string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                return;

            // An already open target gets a message naming the path instead of a write attempt.
            // Only a free file is written and then passed to Process.Start.
            if (IsFileinUse(Entity.PercorsoFile))
            {
                ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo o già aperto", -1, new string[] { Entity.PercorsoFile }));
                return;
            }
            else
            {
                resultTable.BytesToFile(Entity.PercorsoFile);
                Process.Start(Entity.PercorsoFile);
            }
        }

        private void ApriModaleSalvataggioLayout()
        {
            LayoutPivotParamEntity save = new LayoutPivotParamEntity();
            save.ItemName = "EstrattoContoPrevisionale";
            // The current pivot layout XML goes to the SaveLayoutPivot modal, and any messages it
            // returns are shown under the Salvataggio Layout heading.
            save.LayoutXML = Entity.LayoutPivot;
            var result = ClientCommand.ShowModal<ResultEntity>("SaveLayoutPivot", null, null, save, false);
            if (result != null && result.HasMessages)
            {
                ClientCommand.ShowUserMessage(new TextItem("Salvataggio Layout", -1), result.MessageList);
            }
        }

        private void ApriModaleCaricamentoLayout()
        {
            var load = new GenericParamEntity();
            load.Parameters.Add(new DataParameter("@itemName", DataType.String, "EstrattoContoPrevisionale"));
            var result = ClientCommand.ShowModal<ResultEntity>("LoadLayoutPivot", null, null, load, false);

            if (result != null)
            {
                // A null result, such as a cancelled modal, leaves the current layout unchanged.
                // Otherwise the Layout data value is taken as text.
                Entity.LayoutPivot = result.Data["Layout"].ToString();
            }
        }

        /// <summary>
        /// Verifica se il documento è in uso perchè aperto
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {

            FileInfo fileInfo = new FileInfo(path);

            FileStream stream = null;

            try
            {

                // FileShare.None makes the open fail while any other handle on the file exists,
                // which is how an open workbook is detected.
                stream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }

            catch (IOException ex)
            {

                // Only an exception whose exact type is IOException means the file is in use.
                // Subclasses such as FileNotFoundException are caught but fall through to false,
                // so a file that does not yet exist counts as free. Exceptions outside
                // IOException, such as UnauthorizedAccessException, propagate to the caller.
                if (ex.GetType() == typeof(IOException))
                    return true;
            }

            finally
            {

                // The stream is closed if it was opened, so the check itself does not leave the
                // file locked for the write that follows.
                if (stream != null)

                    stream.Close();

            }

            return false;
        }




        #endregion
    }
}
