/*
 * Row type for an export's temp table: each row records its export state, the exported primary key
 * and a result string, each mapped to a column of the same name. Setters raise changing and
 * changed notifications only when the value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF;
/// <summary>
/// Classe di supporto all'entità temporanea, la classe eredita da AbstractTempTableItem poichè deve sopperire alla mancanza del 
/// campo id all'interno della tabella temporanea passata come argomento alla classe ExportItemEntity
/// </summary>
[DataContract]
public class ExportPollingEntity : AbstractTempTableItem
{
    private string mExportState;
    [DataMember]
    [Column(Name = "ExportState")]
    public string ExportState
    {
        get { return mExportState; }
        set
        {
            if (mExportState != value)
            {
                RaiseNotifyPropertyChanging("ExportState");
                mExportState = value;
                RaiseNotifyPropertyChanged("ExportState");
            }
        }
    }


    /// <summary>
    /// An int, so a row with no key set reads 0 rather than null.
    /// </summary>
    private int mExportedPk;
    [DataMember]
    [Column(Name = "ExportedPk")]
    public int ExportedPk
    {
        get
        {
            return mExportedPk;
        }
        set
        {
            if (mExportedPk != value)
            {
                RaiseNotifyPropertyChanging("ExportedPk");
                mExportedPk = value;
                RaiseNotifyPropertyChanged("ExportedPk");
            }
        }
    }

    /// <summary>
    /// Plain string column; this class sets no format for its content.
    /// </summary>
    private string mResultEntity;
    [DataMember]
    [Column(Name = "ResultEntity")]
    public string ResultEntity
    {
        get { return mResultEntity; }
        set
        {
            if (mResultEntity != value)
            {
                RaiseNotifyPropertyChanging("ResultEntity");
                mResultEntity = value;
                RaiseNotifyPropertyChanged("ResultEntity");
            }
        }
    }


}
