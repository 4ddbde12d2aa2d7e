/*
 * Carries one import field entry: a Codice, a Descrizione and a TipoFamigliaSchemaImportazioneFile
 * value, all publicly settable.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class CampoImportazioneLeads : EntityDataInfoBase
    {
        /// <summary>
        /// The member is named Property but maps to the TipoFamiglia column, and its serialized
        /// name is Property.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile Property { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Codice")]
        public string Codice { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Descrizione")]
        public string Descrizione { get; set; }
    }
}
