/*
 * Describes one export request as a change-notifying, serializable modal entity: names for the
 * item, list and schema, destination folder, source type, filters and a temp table of rows. Each
 * setter raises the base class's changing and changed notifications only when the new value
 * differs from the stored one. The constructor starts SourceType at XML. Feedback is the only
 * property without a DataMember, so it is left out of the serialized contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
namespace Pellarex.EstroAF;

[DataContract]
public class ExportItemEntity : AbstractModalEntity
{
    #region Property
    private String mExportItemName;
    [DataMember]
    public String ExportItemName
    {
        get { return mExportItemName; }
        set
        {
            if (mExportItemName != value)
            {
                RaiseNotifyPropertyChanging("ExportItemName");
                mExportItemName = value;
                RaiseNotifyPropertyChanged("ExportItemName");
            }
        }
    }

    private String mExportListName;
    [DataMember]
    public String ExportListName
    {
        get { return mExportListName; }
        set
        {
            if (mExportListName != value)
            {
                RaiseNotifyPropertyChanging("ExportListName");
                mExportListName = value;
                RaiseNotifyPropertyChanged("ExportListName");
            }
        }
    }

    private String mDestinationFolder;
    [DataMember]
    public String DestinationFolder
    {
        get { return mDestinationFolder; }
        set
        {
            if (mDestinationFolder != value)
            {
                RaiseNotifyPropertyChanging("DestinationFolder");
                mDestinationFolder = value;
                RaiseNotifyPropertyChanged("DestinationFolder");
            }
        }
    }

    /// <summary>
    /// Uses the same ImportSourceType enum as ImportEntity; the constructor sets it to XML.
    /// </summary>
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
    /// ExportSchemaValue, ExportSchemaName and ExportSchemaList are independent fields; nothing in
    /// this class keeps them consistent with one another.
    /// </summary>
    private int mExportSchemaValue;
    [DataMember]
    public int ExportSchemaValue
    {
        get { return mExportSchemaValue; }
        set
        {
            if (mExportSchemaValue != value)
            {
                RaiseNotifyPropertyChanging("ExportSchemaValue");
                mExportSchemaValue = value;
                RaiseNotifyPropertyChanged("ExportSchemaValue");
            }
        }
    }


    private string mExportSchemaName;
    [DataMember]
    public string ExportSchemaName
    {
        get { return mExportSchemaName; }
        set
        {
            if(mExportSchemaName != value)
            {
                RaiseNotifyPropertyChanging("ExportSchemaName");
                mExportSchemaName = value;
                RaiseNotifyPropertyChanged("ExportSchemaName");
            }
        }
    }


    private List<string> mExportSchemaList;
    [DataMember]
    public List<string> ExportSchemaList
    {
        get { return mExportSchemaList; }
        set
        {
            // Reference comparison: changing items inside the current list raises no notification,
            // and only assigning another list does.
            if(mExportSchemaList != value)
            {
                RaiseNotifyPropertyChanging("ExportSchemaList");
                mExportSchemaList = value;
                RaiseNotifyPropertyChanged("ExportSchemaList");
            }
        }
    }

    private int mTop;
    [DataMember]
    public int Top
    {
        get { return mTop; }
        set
        {
            if (mTop != value)
            {
                RaiseNotifyPropertyChanging("Top");
                mTop = value;
                RaiseNotifyPropertyChanged("Top");
            }
        }
    }

    private UIImportExportType mUIExportType;
    [DataMember]
    public UIImportExportType UIExportType
    {
        get { return mUIExportType; }
        set
        {
            if (mUIExportType != value)
            {
                RaiseNotifyPropertyChanging("UIExportType");
                mUIExportType = value;
                RaiseNotifyPropertyChanged("UIExportType");
            }
        }
    }

    /// <summary>
    /// DataParameters is compared by reference, so editing the current filter object in place
    /// notifies nothing.
    /// </summary>
    private DataParameters mFilters;
    [DataMember]
    public DataParameters Filters
    {
        get { return mFilters; }
        set
        {
            if (mFilters != value)
            {
                RaiseNotifyPropertyChanging("Filters");
                mFilters = value;
                RaiseNotifyPropertyChanged("Filters");
            }
        }
    }

    /// <summary>
    /// ExportPollingEntity, whose summary refers to this class's temp table, supplies the per-row
    /// ExportState, ExportedPk and ResultEntity columns.
    /// </summary>
    private TempTable mPollingTable;
    [DataMember]
    public TempTable PollingTable
    {
        get
        {
            return mPollingTable;
        }
        set
        {
            if (mPollingTable != value)
            {
                RaiseNotifyPropertyChanging("PollingTable");
                mPollingTable = value;
                RaiseNotifyPropertyChanged("PollingTable");
            }
        }
    }

    /// <summary>
    /// Without DataMember, this property falls outside the DataContract opt-in set and is not
    /// serialized with the entity.
    /// </summary>
    private TextItem mFeedback;
    /// <summary>
    /// Feedback di tipo TextItem contenente il pk dell'entità da restituire ai chiamanti
    /// </summary>
    public TextItem Feedback
    {
        get { return mFeedback; }
        set
        {
            if (mFeedback != value)
            {
                RaiseNotifyPropertyChanging("Feedback");
                mFeedback = value;
                RaiseNotifyPropertyChanged("Feedback");
            }
        }
    }

    private bool mIgnoreCount;
    [DataMember]
    public bool IgnoreCount 
    {
        get
        {
            return mIgnoreCount;
        }
        set
        {
            if (mIgnoreCount != value)
            {
                RaiseNotifyPropertyChanging("IgnoreCount");
                mIgnoreCount = value;
                RaiseNotifyPropertyChanged("IgnoreCount");
            }
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// SourceType is assigned through its setter, so notifications fire here only if XML differs
    /// from the enum's default value.
    /// </summary>
    public ExportItemEntity() : base()
    {
        SourceType = ImportSourceType.XML;
    }
    #endregion
}
