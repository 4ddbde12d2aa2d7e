/*
 * Entry type with a code, a description and two flags kept as strings; GetTipoScrittura loads one
 * by CodTipo.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class TipiScritture : EntityDataInfoBase
    {
        [DataMember]
        [ColumnAttribute(Name = "CodTipo")]
        public string CodTipo { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// NoCanc and Predefinito are typed string rather than bool, so they hold whatever text the
        /// column contains, and callers must compare text.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "NoCanc")]
        public string NoCanc { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Predefinito")]
        public string Predefinito { get; set; }
    }
}
