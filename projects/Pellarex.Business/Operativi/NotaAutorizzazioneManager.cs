/*
 * Configures a modal note and authorization dialog that sends Ok and Firma to the server through a
 * ModalCommand and shows any messages that come back. After loading, the user picker lists only
 * active workers. It is read-only for Autorizzazione and Visualizza operations, and the note field
 * can be edited only when Entity.InserimentoNota is set. A Firma without messages opens the Url
 * returned by the server.
 */
using System.Diagnostics;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Operativi;

public class NotaAutorizzazioneManager: UIManagerBase
{
    private ModalCommand mServerCommand;
    public NotaAutorizzazioneEntity Entity {
        get { return mEntity as NotaAutorizzazioneEntity; }
    }
    
    public CodeControlDescriptor Utente { get; protected set; }
    public ControlDescriptor  InserimentoNota { get; protected set; }
    
    public NotaAutorizzazioneManager(): base()
    { }

    public override void OnInit()
    {
        base.OnInit();
        // The command is created here, and both server actions depend on it.
        mServerCommand = CreateCommand<ModalCommand>();
    }
    
    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        Utente.ViewName = "Operai";
        Utente.BrowserFilter = Utente_BrowserFilter;
        Utente.IsReadOnly = Entity.TipoOperazione == TipoOperazioneAutorizzazione.Autorizzazione ||
                                            Entity.TipoOperazione == TipoOperazioneAutorizzazione.Visualizza;
        InserimentoNota.IsReadOnly = !Entity.InserimentoNota;
    }

    protected override bool OnAllowAction(string action) 
    {
        if (action == "Firma") {
            // Firma is offered when a practice exists or the operation is Autorizzazione. Other
            // actions fall back to the base rules.
            return Entity.EsistePratica || Entity.TipoOperazione == TipoOperazioneAutorizzazione.Autorizzazione;
        }
        return base.OnAllowAction(action);
    }
        
    protected override void OnAction(string action)
    {
        ResultEntity result = new ResultEntity();
        switch (action)
        {
            case "Ok":
                result = mServerCommand.ExecuteAction("Ok", Entity);
                if (result != null) {
					// The server result becomes the dialog result. When it carries messages, they
					// are shown and the result is replaced with true.
					Entity.Result = result;
                    if (result.HasMessages) {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), result.MessageList);
                        Entity.Result = true;
                    }
                }                    
                break;
        
            case "Cancel":
                Entity.Result = null;    
                break;

            case "Firma":
                result = mServerCommand.ExecuteAction("Firma", Entity);
                if (result != null) {
                    if (result.HasMessages) {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), result.MessageList);
                        // The messages are kept on the entity in ErrorePratica, and no Url is
                        // opened.
                        Entity.ErrorePratica = result.MessageList;
                    } else {
                        string uri = result.Data.Get<string>("Url");
                        if (!string.IsNullOrEmpty(uri))
                        {
                            // The Url is handed to Process.Start, which opens it with the program
                            // registered for it, such as a browser for a web address.
                            Process.Start(uri);
                        }
					}
                }                    
                break;
        }
    }

    private void Utente_BrowserFilter(BrowserFilterArg arg)
    {
        // Hides workers whose Disattivo flag is true.
        arg.Filters.Add(new Pellarex.EstroAF.DataParameter("NotDisattivo", "Disattivo", "PRDOperai", Pellarex.EstroAF.DataType.Boolean, Operator.Equal, false));
    }
}
