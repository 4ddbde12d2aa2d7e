/*
 * One row of an imported file as a bindable entity, holding an id, the file name, the row's
 * primary key value and a success flag, all serializable and change-notifying.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
namespace Pellarex.EstroAF;
/// <summary>
/// Entità riferita ad ogni singola riga presente all'interno del file importato tramite il motore di import
/// </summary>
[DataContract]
public class ImportFile : AbstractBindableEntity
{
    #region Property
    /// <summary>
    /// ImportFileResult has a field with the same name and type.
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

    private string mFileName;
    [DataMember]
    public string FileName
    {
        get { return mFileName; }
        set
        {
            if (mFileName != value)
            {
                RaiseNotifyPropertyChanging("FileName");
                mFileName = value;
                RaiseNotifyPropertyChanged("FileName");
            }
        }
    }

    /// <summary>
    /// Typed as object, so != compares references. Assigning the int 5 twice boxes two different
    /// objects, so the second assignment still raises both notifications even though the value is
    /// equal.
    /// </summary>
    private object mPkValue;
    [DataMember]
    public object PkValue
    {
        get { return mPkValue; }
        set
        {
            if (mPkValue != value)
            {
                RaiseNotifyPropertyChanging("PkValue");
                mPkValue = value;
                RaiseNotifyPropertyChanged("PkValue");
            }
        }
    }

    private bool mSuccess;
    [DataMember]
    public bool Success
    {
        get { return mSuccess; }
        set
        {
            if (mSuccess != value)
            {
                RaiseNotifyPropertyChanging("Success");
                mSuccess = value;
                RaiseNotifyPropertyChanged("Success");
            }
        }
    }
    #endregion

    #region Method
    public ImportFile() : base()
    {
    }
    #endregion
}
