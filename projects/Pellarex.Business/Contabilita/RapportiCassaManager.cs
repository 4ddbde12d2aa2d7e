/*
 * Drives a cash-register reports screen. On data load it picks a register driver, taking the
 * custom one from GestioneCassa.DLL under ExtensionPath/Bin when that file exists and
 * GestioneCassaRCH otherwise. It subscribes to the driver's connection event and opens the
 * register configured for this workstation. The connection event sets CassaConnessa, which gates
 * the daily fiscal closure and the daily report; each of these runs, closes the driver and shows
 * the collected messages. Execute is sent to the server command.
 */
using System;
using System.Linq;
using System.Net;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System.IO;

namespace Pellarex.Contabilita
{
    public class RapportiCassaManager : UIManagerBase
    {
        protected ActionViewCommand mServerCommand;
        /// <summary>
        /// Register driver assigned in ConnessioneCassa when data loads; the register actions use
        /// it only when CassaConnessa is true.
        /// </summary>
        protected IGestioneCasse mGestioneCassa;

        public RapportiCassaEntity Entity
        {
            get
            {
                return (RapportiCassaEntity)mEntity;
            }
        }

        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<ActionViewCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ConnessioneCassa();
        }

        protected override void OnAction(string action)
        {
            ResultEntity result = new ResultEntity();

            switch (action)
            {
                case "ChiusuraFiscaleGiornaliera":
                    // When the register is not connected, nothing happens and no message is shown.
                    if (Entity.CassaConnessa)
                    {
                        string messaggioConnessione = string.Empty;
                        if (!this.mGestioneCassa.ChiusuraFiscaleGiornaliera(out messaggioConnessione))
                        {
                            result.MessageList.Add(new MessageItem(messaggioConnessione, messageType: MessageType.Error));
                        }
                        else
                        {
                            result.MessageList.Add(new MessageItem("Chiusura Fiscale Giornaliera eseguita con successo", messageType: MessageType.Info));
                        }

                        // Close runs whether the operation succeeded or failed, and its error is
                        // appended to the same message list shown to the user.
                        if (!this.mGestioneCassa.Close(out messaggioConnessione))
                        {
                            result.MessageList.Add(new MessageItem(messaggioConnessione, -1, MessageType.Error));
                        }
                        this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
                    }
                    break;
                case "RapportoGiornaliero":
                    if (Entity.CassaConnessa)
                    {
                        string messaggioConnessione = string.Empty;
                        if (!this.mGestioneCassa.RapportoGiornaliero(out messaggioConnessione))
                        {
                            result.MessageList.Add(new MessageItem(messaggioConnessione, -1, MessageType.Error));
                        }
                        else
                        {
                            result.MessageList.Add(new MessageItem("Rapporto Giornaliero eseguito con successo", -1, MessageType.Info));
                        }

                        if (!this.mGestioneCassa.Close(out messaggioConnessione))
                        {
                            result.MessageList.Add(new MessageItem(messaggioConnessione, -1, MessageType.Error));
                        }
                        this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
                    }
                    break;
                case "Execute":
                    // Forwarded to the server together with the entity.
                    result = mServerCommand.ExecuteAction(action, Entity);
                    break;
                default:
                    break;
            }
        }

        #region private method

        /// <summary>
        /// The register is found by comparing each row's Workstation with the host name that Dns
        /// resolves for "LocalHost"; the first match is used. With no match, or with ModelloCassa
        /// set to Nessuno, Open is not called.
        /// </summary>
        protected virtual void ConnessioneCassa()
        {
            string assemblyfilename = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "Bin", "GestioneCassa.DLL");
            if (File.Exists(assemblyfilename))
            {
                this.mGestioneCassa = (IGestioneCasse)TypeHelper.Create(assemblyfilename, "Pellarex.GestioneCassaCustom");
            }
            else
            {
                this.mGestioneCassa = new GestioneCassaRCH();
            }

            // Subscribing before Open lets a connection notification raised during Open reach
            // PuntoVendita_Connessione.
            this.mGestioneCassa.Connessione += this.PuntoVendita_Connessione;
            var cassa = this.Entity.ParametriScontrini.RigheCassa.Where(a => a.Workstation == Dns.GetHostEntry("LocalHost").HostName).FirstOrDefault();
            if (cassa != null && cassa.ModelloCassa != ModelloCassa.Nessuno)
            {

                DataParameters modellocassaparams = new DataParameters();
                // IP address and port are passed only when an IP is configured; COM port and speed
                // are always passed to Open.
                if (!string.IsNullOrWhiteSpace(cassa.IndirizzoIP))
                {
                    modellocassaparams.Add(new DataParameter("@IndirizzoIP", DataType.String, cassa.IndirizzoIP));
                    modellocassaparams.Add(new DataParameter("@Porta", DataType.String, cassa.Porta));
                }
                string messaggioConnessione = string.Empty;
                // The message returned by Open is not used here; success or failure is handled
                // through the Connessione event.
                this.mGestioneCassa.Open(cassa.ModelloCassa, cassa.PortaCOMCassa, cassa.VelocitaCOMCassa, modellocassaparams, out messaggioConnessione);
            }
        }

        /// <summary>
        /// On failure the driver's message is shown. On success CassaConnessa is set to true; a
        /// failure does not set it back to false.
        /// </summary>
        private void PuntoVendita_Connessione(bool isConnected, string messaggioConnessione)
        {
            if (!isConnected)
            {
                this.ClientCommand.ShowUserMessage(messaggioConnessione, UserMessageButton.OK);
            }
            else
            {
                this.Entity.CassaConnessa = true;
            }
        }

        #endregion
    }
}
