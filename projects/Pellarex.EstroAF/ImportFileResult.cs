/*
 * One result message for an imported row as a bindable entity, holding the row id, the message
 * text and its MessageType, all serializable and change-notifying.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
namespace Pellarex.EstroAF;
/// <summary>
/// Entità riferita ad ogni risultato per riga presente all'interno del file importato tramite il motore di import
/// </summary>
[DataContract]
public class ImportFileResult : AbstractBindableEntity
{
    #region Property
    /// <summary>
    /// Shares name and type with ImportFile.IdImportFile; nothing here checks that a matching
    /// ImportFile exists.
    /// </summary>
    private int mIdImportFile;
    [DataMember]
    public int IdImportFile
    {
        get { return mIdImportFile; }
        set
        {
            if (mIdImportFile != value)
            {
                RaiseNotifyPropertyChanging("IdImportFile");
                mIdImportFile = value;
                RaiseNotifyPropertyChanged("IdImportFile");
            }
        }
    }

    private string mMessage;
    [DataMember]
    public string Message
    {
        get { return mMessage; }
        set
        {
            if (mMessage != value)
            {
                RaiseNotifyPropertyChanging("Message");
                mMessage = value;
                RaiseNotifyPropertyChanged("Message");
            }
        }
    }

    /// <summary>
    /// Enum values compare by value, so setting the same type again raises nothing.
    /// </summary>
    private MessageType mMessageType;
    [DataMember]
    public MessageType MessageType
    {
        get { return mMessageType; }
        set
        {
            if (mMessageType != value)
            {
                RaiseNotifyPropertyChanging("MessageType");
                mMessageType = value;
                RaiseNotifyPropertyChanged("MessageType");
            }
        }
    }
    #endregion

    #region Method
    public ImportFileResult() : base()
    {
    }
    #endregion
}
