/*
 * Two serializable data classes built on EntityDataInfoBase, both with plain auto-properties and
 * no change notifications. XmlReportFileEDI maps Item and Name to columns of the same names
 * through the Column attribute, while TableColumn has no column mapping at all.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
 #region XmlReportFileEDI

  [DataContract]
  [Serializable]
  public class XmlReportFileEDI : EntityDataInfoBase
  {
    [Column("Item")]
    [DataMember]
    public string Item { get; set; }

    [Column("Name")]
    [DataMember]
    public string Name { get; set; }
  }

  [Serializable]
  [DataContract]
  public class TableColumn : EntityDataInfoBase
  {
    [DataMember]
    public string ColumnName { get; set; }

    [DataMember]
    public string Type { get; set; }
  }
 #endregion
}
