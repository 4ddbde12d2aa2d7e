/*
 * A minimal data contract exposing only a code and a description, each bound to a column of the
 * same name.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DummyEntityDataInfo : EntityDataInfoBase
    {
        #region constructor
        public DummyEntityDataInfo() : base() { }
        #endregion constructor

        #region DBColumns
        /// <summary>
        /// Both values are nullable strings with no checks.
        /// </summary>
        [DataMember]
        [Column(Name = "Codice")]
        public string Codice { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        #endregion DBColumns
    }
}
