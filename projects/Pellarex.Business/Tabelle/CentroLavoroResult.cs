/*
 * A serializable record describing a work centre together with its standard machine and standard
 * staff, flattened into one object. Properties prefixed Macchinario_ and Personale_ carry the
 * details of those linked records beside their codes, so a reader needs no second lookup. Each
 * property travels under a short CL code instead of its own name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CentroLavoroResult
        : EntityDataInfoBase
    {
        public CentroLavoroResult() : base()
        {
        }
        /// <summary>
        /// Serialized data carries the wire names CL01 to CL17, not the property names. Renaming a
        /// property keeps the format, but changing a Name value breaks existing payloads.
        /// </summary>
        [DataMember(Name = "CL01")]
        public string CentroLavoro { get; set; }
        [DataMember(Name = "CL02")]
        public string Descrizione { get; set; }
        [DataMember(Name = "CL03")]
        public bool Critico { get; set; }
        [DataMember(Name = "CL04")]
        public string Reparto { get; set; }

        [DataMember(Name = "CL05")]
        public string MacchinarioStandard { get; set; }

        [DataMember(Name = "CL06")]
        public string Macchinario_Descrizione { get; set; }

        [DataMember(Name = "CL07")]
        public int Macchinario_TempoAttrezzaggio { get; set; }

        [DataMember(Name = "CL08")]
        public int Macchinario_TempoLavorazione { get; set; }

        /// <summary>
        /// Costs are decimal, while the times and the daily theoretical hours are int.
        /// </summary>
        [DataMember(Name = "CL09")]
        public decimal Macchinario_CostoAttrezzaggio { get; set; }

        [DataMember(Name = "CL10")]
        public decimal Macchinario_CostoLavorazione { get; set; }

        [DataMember(Name = "CL11")]
        public int Macchinario_OreTeoricheLavGG { get; set; }

        [DataMember(Name = "CL12")]
        public string PersonaleStandard { get; set; }

        [DataMember(Name = "CL13")]
        public string Personale_Descrizione { get; set; }

        [DataMember(Name = "CL14")]
        public int Personale_TempoManodopera { get; set; }

        [DataMember(Name = "CL15")]
        public decimal Personale_CostoManodopera { get; set; }

        [DataMember(Name = "CL16")]
        public TipoPersonale Personale_TipoPersonale { get; set; }

        [DataMember(Name = "CL17")]
        public string Personale_Ruolo { get; set; }
    }
}
