/*
 * Serialized record of a report file: numeric ID and Position plus Item, Name, Description,
 * RelativePath and FileName, each bound by a Column attribute to a column of the same name.
 * GetReportFiles returns one of these and GetReportFilesByItemName an array.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region ReportFileEDI

    [DataContract]
	public class ReportFileEDI : EntityDataInfoBase
	{
        [DataMember]
        [Column("ID")]
        public Int32 ID { get; set; }

        [DataMember]
        [Column("Item")]
        public String Item { get; set; }

        [DataMember]
        [Column("Name")]
        public String Name { get; set; }

        [DataMember]
        [Column("Position")]
        public Int32 Position { get; set; }

        [DataMember]
        [Column("Description")]
        public String Description { get; set; }

        [DataMember]
        [Column("RelativePath")]
        public String RelativePath { get; set; }

        [DataMember]
        [Column("FileName")]
        public String FileName { get; set; }
    }

    #endregion
}
