using System;
using System.Diagnostics;
using System.IO;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Manager of the economic budget analysis screen: filters, pivot data, exports and saved pivot
    /// layouts.
    /// </summary>
    public class AnalisiBudgetEconomicoManager : UIManagerBase
    {
        public AnalisiBudgetEconomicoEntity Entity
        {
            get { return (AnalisiBudgetEconomicoEntity)this.mEntity; }
        }
        protected DataViewCommand mServerCommand;
        /// <summary>
        /// UI dell'idbudget
        /// </summary>
        public CodeControlDescriptor IdBudget { get; protected set; }

        /// <summary>
        /// ui del CodCdc
        /// </summary>
        public CodeControlDescriptor CodCdc { get; protected set; }

        /// <summary>
        /// ui del CodSottoCdc
        /// </summary>
        public CodeControlDescriptor CodSottoCentro { get; protected set; }

        /// <summary>
        /// ui del ContoContabile
        /// </summary>
        public CodeControlDescriptor ContoContabile { get; protected set; }

        /// <summary>
        /// ui del ContoAnalitico
        /// </summary>
        public CodeControlDescriptor ContoAnalitico { get; protected set; }

        /// <summary>
        /// ui del Mese
        /// </summary>
        public ControlDescriptor Mese { get; protected set; }

        public AnalisiBudgetEconomicoManager() : base()
        {
        }

        /// <summary>
        /// Eseguo l'inizializzazione del Manager creando i Descriptor per ogni campo
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            //Questo codice crea il command per comunicare verso il server
            this.mServerCommand = this.CreateCommand<DataViewCommand>();
            this.IdBudget.ViewName = "BudgetEconomico";

            //setto il viewName
            this.CodCdc.ViewName = "CentriCosto";

            //setto il viewName
            this.CodSottoCentro.ViewName = "SottoCentriDiCosto";

            //setto l'action del codice perchè il filtro è variabile
            this.CodSottoCentro.BrowserFilter = new System.Action<BrowserFilterArg>(this.CodSottoCentro_BrowserFilter);

            //setto il viewName
            this.ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";

            //setto la maschera di immissione con quella dell'utente
            this.ContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);

            //setto l'action del codice perchè il filtro è variabile
            this.ContoContabile.BrowserStart = new System.Action<BrowserStartArg>(UIUtility.BrowserStartPDC);

            //setto il viewName
            this.ContoAnalitico.ViewName = "PianoContiAnaliticoSott";

            //setto la maschera di immissione con quella dell'utente
            this.ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);

            //setto l'action del codice perchè il filtro è variabile
            this.ContoAnalitico.BrowserStart = new System.Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoAnalitico.BrowserFilter = new System.Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);

        }

        /// <summary>
        /// Metodo chiamato dal manager quando vengono caricati i dati
        /// Override di questo metodo se devi vedere i dati caricati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Hands the client command to the view after every load through the "SetClientCommand"
            // custom command.
            this.ClientCommand.CustomCommand("SetClientCommand", this.ClientCommand);
        }

        /// <summary>
        /// Metodo chiamato dal manager quando il campo è stato modificato.
        /// Override di questo metodo se devi fare qualcosa quando un codice viene modificato.
        /// </summary>
        /// <param name="e">dati relativi alla colonna modificata</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "IdBudget":
                    //carico il Budget Economico
                    AlbeTorContabilita.GetBudgetEconomico(this.mServerCommand.AlbeTor, this.Entity.IdBudget);
                    break;
                case "ChartProvideDataByColumns":
                    this.ClientCommand.CustomCommand("ChangeChart", this.ClientCommand);
                    break;
            }
        }
        /// <summary>
        /// Metodo chiamato dal Manager dopo che l'azione è stata effettuata
        /// </summary>
        /// <param name="action">Azione effettuata</param>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                // PercorsoFile is non-empty only when ControlloFile accepted a file. It is opened
                // with its associated program, then cleared so a later action does not reuse it.
                case "ExportXLS":
                case "ExportPDF":
                    if (!string.IsNullOrWhiteSpace(this.Entity.PercorsoFile))
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Esportazione avvenuta con successo."));
                        Process.Start(this.Entity.PercorsoFile);
                        this.Entity.PercorsoFile = string.Empty;
                    }
                    break;
                case "SaveLayout":
                    if (!string.IsNullOrWhiteSpace(this.Entity.PercorsoFile))
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo."));
                        this.Entity.PercorsoFile = string.Empty;
                    }
                    break;
            }
        }
        /// <summary>
        /// The base is not called, so no base checks apply and every action passes with no
        /// messages.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList Messages = new MessageList();
            return Messages;
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ExportXLS":
                case "ExportPDF":
                case "SaveLayout":
                    // Exports and layout save need pivot data: a null table or zero rows disables
                    // them. Every other action is left to the base.
                    if (this.Entity.DatiPivot == null || this.Entity.DatiPivot.Rows.Count == 0)
                    {
                        return false;
                    }
                    return true;
                default:
                    break;
            }
            return base.OnAllowAction(action);
        }
        /// <summary>
        /// The base is not called; only the actions listed here do anything.
        /// </summary>
        protected override void OnAction(string action)
        {
            string File = string.Empty;
            SelezioneFileAnalisiBudgetEconomicoParamEntity param = null;
            switch (action)
            {
                case "Refresh":
                    this.Entity.ChartBindingList = null;
                    this.mServerCommand.ExecuteAction("Refresh", this.Entity);
                    break;
                case "ExportXLS":
                    param = new SelezioneFileAnalisiBudgetEconomicoParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Xls, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
                    // The chosen path may be null or blank; ControlloFile handles both.
                    File = this.ClientCommand.ShowModal<string>("SelezioneFileAnalisiBudgetEconomico", null, null, param, false);
                    this.ControlloFile(File);
                    break;
                case "ExportPDF":
                    param = new SelezioneFileAnalisiBudgetEconomicoParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche.Pdf, TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio);
                    File = this.ClientCommand.ShowModal<string>("SelezioneFileAnalisiBudgetEconomico", null, null, param, false);
                    this.ControlloFile(File);
                    break;
                case "SaveLayout":
                    this.ApriModaleSalvataggioLayout();
                    break;
                case "LoadLayout":
                    this.ApriModaleCaricamentoLayout();
                    break;
            }
        }

        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern joins the two parameters with OR: accounts whose end date is on or
                // after the application date, or that have no end date. An account ending the day
                // before the application date is hidden; one ending that same day is shown.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void CodSottoCentro_BrowserFilter(BrowserFilterArg arg)
        {
            // A blank cost centre adds no filter, so all sub-centres are listed.
            if (!string.IsNullOrWhiteSpace(Entity.CodCdc))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CodCdc));
            }
        }

        /// <summary>
        /// Apre la modale per il salvataggio del layout
        /// </summary>
        private void ApriModaleSalvataggioLayout()
        {
            LayoutPivotParamEntity param = new LayoutPivotParamEntity();
            // The same item name is used when loading, so layouts saved here are found there.
            param.ItemName = "AnalisiRedditivitaCdc";
            param.LayoutXML = this.Entity.LayoutPivot;

            ResultEntity result = this.ClientCommand.ShowModal<ResultEntity>("SaveLayoutPivot", null, null, param, false);
            if (result != null && result.HasMessages)
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Salvataggio Layout"), result.MessageList);
            }
        }

        /// <summary>
        /// Apre la modale per l'importazione del layout
        /// </summary>
        private void ApriModaleCaricamentoLayout()
        {
            GenericParamEntity param = new GenericParamEntity();
            param.Parameters.Add(new DataParameter("@itemName", DataType.String, "AnalisiRedditivitaCdc"));
            ResultEntity result = this.ClientCommand.ShowModal<ResultEntity>("LoadLayoutPivot", null, null, param, false);
            if (result != null)
            {
                this.Entity.LayoutPivot = result.Data["Layout"].ToString();
            }
        }

        ///<summary>
        ///Metodo per il controllo del file
        ///</summary>
        private void ControlloFile(string result)
        {
            // On null, blank or locked paths PercorsoFile keeps its previous value, so
            // OnAfterAction shows no success message and opens nothing.
            if (result != null)
            {
                string Result = result;

                if (!string.IsNullOrWhiteSpace(Result))
                {
                    if (IsFileinUse(Result))
                    {
                        this.ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", new string[] { Result }));
                    }
                    else
                    {
                        this.Entity.PercorsoFile = Result;
                    }
                }
            }
        }
        /// <summary>
        /// Metodo che controlla se il file è in uso
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {
            // Tries an exclusive read/write open. Only an exception of exactly IOException counts
            // as "in use". Subtypes such as FileNotFoundException are caught but give false, so a
            // file that does not yet exist counts as free. Other exception types, such as access
            // denied, are not caught here. The stream is always closed in finally.
            FileInfo fileInfo = new FileInfo(path);
            FileStream fileStream = null;
            try
            {
                fileStream = fileInfo.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException ex)
            {
                if (ex.GetType() == typeof(IOException))
                {
                    return true;
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            return false;
        }
    }
}
