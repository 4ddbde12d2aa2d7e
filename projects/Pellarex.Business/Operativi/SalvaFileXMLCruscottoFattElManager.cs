/*
 * Configures a modal dialog in which the user picks a directory for saving the selected XML files.
 * Ok is refused with a warning while Entity.PercorsoSalvataggioFile is empty. Otherwise Ok returns
 * the entity itself as the result, so the caller reads the chosen path from it. Cancel returns
 * null.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Operativi;

public class SalvaFileXMLCruscottoFattElManager: UIManagerBase
{
    private ModalCommand mServerCommand;
    public SelectFileControlDescriptor SelezioneFile { get; protected set; }

    public SalvaFileXMLCruscottoFattElEntity Entity {
        get { return mEntity as SalvaFileXMLCruscottoFattElEntity; }
    }

    public SalvaFileXMLCruscottoFattElManager(): base(){}
    public override void OnInit()
    {
        base.OnInit();
        mServerCommand = CreateCommand<ModalCommand>();
    }
    
    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        // The picker is set to choose a directory rather than a file, and it shows the full path.
        SelezioneFile.DialogType = DialogType.SelectDirectory;
        SelezioneFile.ShowFullPath = true;
    }

    protected override MessageList OnBeforeAction(string action)
    {
        MessageList messages = new MessageList();

        if (action == "Ok")
        {
            if (string.IsNullOrEmpty(Entity.PercorsoSalvataggioFile))
            {
                // The -1 argument and MessageType.Warning are passed with the text, and the
                // message goes into the list that OnBeforeAction returns.
                messages.Add(new MessageItem("Selezionare il percorso dove salvare i file XML selezionati.",
                    -1, MessageType.Warning));
            }
        }

        return messages;
    }

    protected override void OnAction(string action)
    {
        switch (action)
        {
            case "Ok":
                // The entity is its own result, so the caller can read PercorsoSalvataggioFile and
                // any other values from Result.
                Entity.Result = Entity;
                break;
        
            case "Cancel":
                Entity.Result = null;
                break;
        }
    }
}
