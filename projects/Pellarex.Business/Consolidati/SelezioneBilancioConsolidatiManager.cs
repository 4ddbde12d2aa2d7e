/*
 * Lets the user pick a file and an import schema, then turns them into an import result. Schema
 * changes set the picker's file filter, and path changes record the extension. On "Ok",
 * OnBeforeAction checks the file through ControlliOk, then OnAction asks the server command to run
 * "Importa". "Cancel" clears TestoFile.
 */
using System.IO;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati;

public class SelezioneBilancioConsolidatiManager : UIManagerBase
{
    protected ModalCommand mServerCommand;

    public SelezioneBilancioConsolidatiEntity Entity => mEntity as SelezioneBilancioConsolidatiEntity;
    public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }
    public CodeControlDescriptor SchemaImportazione { get; protected set; }

    public SelezioneBilancioConsolidatiManager()
    {
        
    }

    public override void OnInit()
    {
        base.OnInit();
        mServerCommand = CreateCommand<ModalCommand>();
        SchemaImportazione.ViewName = "SchemiImportazioneFile";
        SchemaImportazione.BrowserFilter = SchemaImportazione_BrowserFilter;
	}

    /// <summary>
    /// When TestoFile already holds text, the path can no longer be changed.
    /// </summary>
    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
        if (!string.IsNullOrWhiteSpace(Entity.TestoFile))
        {
	        PercorsoNomeFile.IsReadOnly = true;
        }
    }

    /// <summary>
    /// nameof yields "SchemaImportazione", so both cases compare plain property names.
    /// FileInfo.Extension keeps the leading dot, so a path ending in bil.xlsx gives ".xlsx". A
    /// blank path leaves Estensione as it was.
    /// </summary>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
        base.OnDataChanged(e);
        switch (e.Property)
        {
	        case nameof(SchemaImportazione):
	        {
		        string filter = "File XLS (*.xls;*.xlsx)|*.xls;*.xlsx";
                PercorsoNomeFile.Filter = filter;
                break;
	        }
	        case "PercorsoNomeFile":
		        if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
		        {
			        Entity.Estensione = new FileInfo(Entity.PercorsoNomeFile).Extension;
		        }

		        break;
	        default:
		        return;
        }
    }

    /// <summary>
    /// The base result is discarded, and a new list, possibly empty, is returned for every action.
    /// For "Ok", the file checks run only when TipoFile is not Txt.
    /// </summary>
    protected override MessageList OnBeforeAction(string action)
    {
	    base.OnBeforeAction(action);
	    MessageList m = new MessageList();
	    switch (action)
	    {
	        case "Ok":
                if (Entity.TipoFile != TipoEstensioneFileImportazione.Txt)
                {
                    m.Add(ControlliOk());
                }
                break;
            case "Cancel":
                Entity.TestoFile = string.Empty;
                break;
        }
        return m;
    }

    /// <summary>
    /// The server result is cast to FileDaImportareResultConsolidati and takes Azienda, Periodo and
    /// Divisa from the entity before it becomes Entity.Result.
    /// </summary>
    protected override void OnAction(string action)
    {
	    base.OnAction(action);
	    if(action == "Ok")
	    {
		    FileDaImportareResultConsolidati m = mServerCommand.ExecuteAction("Importa", Entity) as FileDaImportareResultConsolidati;
		    m.Azienda = Entity.Azienda;
		    m.Periodo = Entity.Periodo;
		    m.Divisa = Entity.Divisa;
			Entity.Result = m;
	    }
    }

    /// <summary>
    /// A null or empty path returns a single error at once. A path of only spaces fails the second
    /// test, so the list comes back empty and BinaryResult keeps its value.
    /// </summary>
    private MessageList ControlliOk()
    {
	    MessageList m = new MessageList();
	    if(string.IsNullOrEmpty(Entity.PercorsoNomeFile))
		{
			m.Add(new MessageItem("Percorso inesistente", -1, MessageType.Error));
			return m;
		}

		if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
		{
			// A file in use is reported through a user message and an error in m, and
			// BinaryResult is not set.
			if (IsFileinUse(Entity.PercorsoNomeFile))
			{
				ClientCommand.ShowUserMessage(new TextItem("Impossibile accedere al file {0} perchè è in uso da un altro processo", -1, new string[] { Entity.PercorsoNomeFile }));
				m.Add(new MessageItem("File in uso da un altro processo", -1, MessageType.Error));
			}
			else
			{
				// A file not in use is wrapped in a BinaryResultEntity built from its path.
				Entity.BinaryResult = new BinaryResultEntity(Entity.PercorsoNomeFile);
			}
		}
		return m;
    }
    /// <summary>
    /// The schema lookup offers only Consolidati-family schemas whose file type is Txt.
    /// </summary>
    private void SchemaImportazione_BrowserFilter(BrowserFilterArg arg)
    {
	    arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, TipoFamigliaSchemaImportazioneFile.Consolidati));
	    arg.Filters.Add(new DataParameter("TipoFile", "TipoFile", "STDSchemiImportazioneFileTeste", DataType.Int, Operator.Equal, TipoEstensioneFileImportazione.Txt));
    }
    /// <summary>
    /// Tries to open the file for read and write with no sharing; the finally block closes the
    /// stream if it opened. Virtual, so a subclass can replace the test.
    /// </summary>
    protected virtual bool IsFileinUse(string path)
    {
	    FileInfo f = new FileInfo(path);
	    FileStream fileStream = null;
	    try
	    {
		    fileStream = f.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
	    }
	    catch (IOException ex)
	    {
		    // Only an exception of exactly IOException counts as in use. Subclasses such as
		    // FileNotFoundException are caught but fall through to false, and other exceptions
		    // such as UnauthorizedAccessException reach the caller.
		    if (ex.GetType() == typeof(IOException))
		    {
			    return true;
		    }
	    }
	    finally
	    {
		    fileStream?.Close();
	    }
	    return false;
    }
}
