/*
 * Describes one import run as a change-notifying, serializable modal entity: item name, source
 * path or byte package, source type, timeout and the list of processed files with their results.
 * Each setter raises the base class's changing and changed notifications only when the new value
 * differs. The constructor starts SourceType at XML.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
namespace Pellarex.EstroAF;

[DataContract]
public class ImportEntity : AbstractModalEntity
{
    #region Property
    private string mImportItemName;
    [DataMember]
    public string ImportItemName
    {
        get { return mImportItemName; }
        set
        {
            if (mImportItemName != value)
            {
                RaiseNotifyPropertyChanging("ImportItemName");
                mImportItemName = value;
                RaiseNotifyPropertyChanged("ImportItemName");
            }
        }
    }

    private string mSourcePath;
    [DataMember]
    public string SourcePath
    {
        get { return mSourcePath; }
        set
        {
            if (mSourcePath != value)
            {
                RaiseNotifyPropertyChanging("SourcePath");
                mSourcePath = value;
                RaiseNotifyPropertyChanged("SourcePath");
            }
        }
    }

    private ImportSourceType mSourceType;
    [DataMember]
    public ImportSourceType SourceType
    {
        get { return mSourceType; }
        set
        {
            if (mSourceType != value)
            {
                RaiseNotifyPropertyChanging("SourceType");
                mSourceType = value;
                RaiseNotifyPropertyChanged("SourceType");
            }
        }
    }

    /// <summary>
    /// Arrays compare by reference, so overwriting bytes inside the same array raises no
    /// notification, while assigning a new array with identical content does.
    /// </summary>
    private byte[] mImportPackage;
    [DataMember]
    public byte[] ImportPackage
    {
        get { return mImportPackage; }
        set
        {
            if (mImportPackage != value)
            {
                RaiseNotifyPropertyChanging("ImportPackage");
                mImportPackage = value;
                RaiseNotifyPropertyChanged("ImportPackage");
            }
        }
    }

    /// <summary>
    /// Typed over ImportFile and ImportFileResult, which both carry an IdImportFile field.
    /// </summary>
    private ObservableList1N<ImportFile, ImportFileResult> mElaboratedFiles;
    [DataMember]
    public ObservableList1N<ImportFile, ImportFileResult> ElaboratedFiles
    {
        get { return mElaboratedFiles; }
        set
        {
            if (mElaboratedFiles != value)
            {
                RaiseNotifyPropertyChanging("ElaboratedFiles");
                mElaboratedFiles = value;
                RaiseNotifyPropertyChanged("ElaboratedFiles");
            }
        }
    }

    /// <summary>
    /// No unit or range is enforced here, and the default is 0.
    /// </summary>
    private int mTimeout;
    [DataMember]
    public int Timeout
    {
        get { return mTimeout; }
        set
        {
            if (mTimeout != value)
            {
                RaiseNotifyPropertyChanging("Timeout");
                mTimeout = value;
                RaiseNotifyPropertyChanged("Timeout");
            }
        }
    }

    /// <summary>
    /// Unlike ExportItemEntity.UIExportType, this has no DataMember, so it is not part of the
    /// serialized contract.
    /// </summary>
    private UIImportExportType mUIImportType;
    public UIImportExportType UIImportType
    {
        get { return mUIImportType; }
        set
        {
            if (mUIImportType != value)
            {
                RaiseNotifyPropertyChanging("UIImportType");
                mUIImportType = value;
                RaiseNotifyPropertyChanged("UIImportType");
            }
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// Set through the setter, so notifications fire only if XML differs from the enum's default.
    /// </summary>
    public ImportEntity() : base()
    {
        SourceType = ImportSourceType.XML;
    }
    #endregion



}
