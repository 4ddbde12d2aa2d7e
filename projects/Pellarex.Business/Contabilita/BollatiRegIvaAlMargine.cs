/*
 * Declares a data-contract entity derived from EntityDataInfoBase with two plain auto-properties,
 * each tagged with a Column name equal to its property name.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class BollatiRegIvaAlMargine : EntityDataInfoBase
    {
        [DataMember]
        [Column(Name = "IdBollato")]
        public Int32 IdBollato { get; set; }

        [DataMember]
        [Column(Name = "RegIvaMargStampato")]
        public Boolean RegIvaMargStampato { get; set; }
    }
}
