/*
 * Lets the user pick a report card, a mail template for that card and a party. Refresh then asks
 * the server to fill Entity.Righe with address rows and warns when none, or no To row, comes back.
 * The template browser is filtered by the chosen ItemName and the party browser's view follows
 * TipoAnagrafica. OnDataChanged clears the dependent id whenever either choice changes.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class SimulazioneInvioMailManager : UIManagerBase
    {
        protected DataViewCommand mServerCommand;
        public SimulazioneInvioMailManager()
        {
        }

        public SimulazioneInvioMailEntity Entity => (SimulazioneInvioMailEntity)mEntity;
        public CodeControlDescriptor TemplateMailControlDescriptor { get; protected set; }

        public CodeControlDescriptor ItemNameControlDescriptor { get; protected set; }

        public ComboControlDescriptor TipoAnagraficaControlDescriptor { get; protected set; }

        public CodeControlDescriptor AnagraficaControlDescriptor { get; set; }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<DataViewCommand>();
            // The ItemName browser uses the filter below, and the template browser filters by the
            // ItemName currently on the entity.
            ItemNameControlDescriptor.ViewName = "ItemNameReport";
            ItemNameControlDescriptor.BrowserFilter = ItemNameBrowserFilter;
            TemplateMailControlDescriptor.ViewName = "ModelliInvioMail";
            TemplateMailControlDescriptor.BrowserFilter = MailTemplateBrowserFilter;
            // Nessuno is not offered as a party type.
            TipoAnagraficaControlDescriptor.HiddenValues.Add((int)TipoAnagrafica.Nessuno);
            // Starts on the client view, matching the Cliente case in OnDataChanged.
            AnagraficaControlDescriptor.ViewName = "AnagraficaClienti"; //VALIDO CLIENTI E POTENZIALI
        }
        protected override void OnAction(string action)
        {
            if (action == "Refresh")
            {
                // The server call fills Entity.Righe, and its return value is not kept.
                this.mServerCommand.ExecuteAction("Refresh", Entity);
                // With no rows, only the first warning shows and the method returns. With rows but
                // none of type To, the second warning shows. With at least one To row, no message
                // is shown.
                if (Entity.Righe.Count == 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Configurazione mail", -1), new MessageList(new MessageItem[] { new MessageItem("Nessun indirizzo definito", -1, MessageType.Warning) }));
                    return;
                }
                if (Entity.Righe.Where(a => a.TipoIndirizzo == Enum.TipoInvioMail.To).FirstOrDefault() == null)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Configurazione mail", -1), new MessageList(new MessageItem[] { new MessageItem("Nel campo A non sono presenti indirizzi e-mail", -1, MessageType.Warning) }));
                }
            }
            else
            {
                // Actions other than Refresh go to the base class; Refresh does not.
                base.OnAction(action);
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoAnagrafica":
                    // Resetting IdAnagrafica to 0 drops a party picked under the previous type,
                    // since the lookup view changes below. Any type without a case gets an empty
                    // view name.
                    Entity.IdAnagrafica = 0;
                    switch (Entity.TipoAnagrafica)
                    {
                        case TipoAnagrafica.Cliente:
                            AnagraficaControlDescriptor.ViewName = "AnagraficaClienti";
                            break;
                        case TipoAnagrafica.Fornitore:
                            AnagraficaControlDescriptor.ViewName = "AnagraficaFornitori";
                            break;
                        case TipoAnagrafica.Lead:
                            AnagraficaControlDescriptor.ViewName = "AnagraficaLeads";
                            break;
                        case TipoAnagrafica.Agente:
                            AnagraficaControlDescriptor.ViewName = "AnagraficaAgenti";
                            break;
                        default:
                            AnagraficaControlDescriptor.ViewName = string.Empty;
                            break;
                    }
                    break;
                case "ItemName":
                    // TemplateId is reset because the template browser is filtered by ItemName, so
                    // a template chosen for the old card may not belong to the new one.
                    Entity.TemplateId = 0;
                    break;
                // Only properties other than TipoAnagrafica and ItemName reach base.OnDataChanged.
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        private void ItemNameBrowserFilter(BrowserFilterArg arg)
        {
            //TUTTE LE CARTE CHE HANNO UN REPORT ASSOCIATO
            arg.Filters.Add(new DataParameter("IsRoot", "IsRoot", "ViewMenuOptionMailTemplate", DataType.Boolean, Operator.Equal, false));
        }

        private void MailTemplateBrowserFilter(BrowserFilterArg arg)
        {
            // When no ItemName is chosen, no filter is added, so the template browser is not
            // narrowed by card.
            if (!String.IsNullOrEmpty(Entity.ItemName))
            {
                arg.Filters.Add(new DataParameter("ItemName", "ItemName", "SysMailTemplateView", DataType.String, Operator.Equal, Entity.ItemName));
            }
        }
    }
}
