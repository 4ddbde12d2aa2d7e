/*
 * Drives the license card: it registers a number format for the tenant id and offers two print
 * actions. OnAllowAction enables only "PrintLicense" and "PrintTermOfUse", and OnAction routes
 * them. The first hands the LicenseEntity to the client command "CUST_PrintLicense". The second
 * opens a PDF from the folder in the "SearchEstroDllPath" app setting or tells the user the file
 * is missing.
 */
using Pellarex.EstroAF;
using System.IO;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class LicenseManager : UIManagerBase
    {
        #region Variabili

        private CardCommand mServerCommand;


        #endregion

        #region Controls Descriptor

        public ControlDescriptor IdTenant { get; protected set; }

        #endregion

        #region Proprietà

        public LicenseEntity Entity
        {
            get
            {
                return (LicenseEntity)mEntity;
            }
        }

        #endregion

        #region LifeCycle

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<CardCommand>();

            // No decimals and no group separator, so a tenant id such as 12345 is shown as 12345
            // rather than with thousands grouping.
            FormatInfo formatInfo = new FormatInfo
            {
                DecimalNumber = 0,
                NumberGroupSeparator = ""
            };
            this.FormatInfoList.Add("IdTenantFormatInfo", formatInfo);
        }

        #endregion

        #region Metodi protetti

        /// <summary>
        /// Comando su voci del menu Azioni
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // The base class is not consulted, so every other action is denied here.
            if (action == "PrintLicense" || action == "PrintTermOfUse")
                return true;
            return false;
        }

        /// <summary>
        /// Esegue un azione
        /// </summary>
        /// <param name="action">Azione da eseguire</param>
        protected override void OnAction(string action)
        {
            // Actions other than these two are ignored.
            switch (action)
            {
                case "PrintLicense":
                    PrintLicense();
                    break;
                case "PrintTermOfUse":
                    PrintTermOfUse();
                    break;
            }
        }

        #endregion

        #region Metodi privati

        private void PrintTermOfUse()
        {
            // A missing "SearchEstroDllPath" setting makes Path.Combine throw
            // ArgumentNullException.
            string fileName = Path.Combine(ConfigurationManager.AppSettings["SearchEstroDllPath"], "LicenzaUso.pdf");

            if (File.Exists(fileName))
            {
                ProcessHelper.RunProcess(fileName);
            }
            else
            {
                this.ClientCommand.ShowUserMessage(new TextItem("Licenza"), new MessageList(new MessageItem[] { new MessageItem("File di licenza d'uso non trovato") }));
            }
        }

        private void PrintLicense()
        {
            this.ClientCommand.CustomCommand("CUST_PrintLicense", Entity);
        }

        #endregion
    }
}
