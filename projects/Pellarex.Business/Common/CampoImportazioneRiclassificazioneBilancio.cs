/*
 * Carries one import field entry with a Codice, a Descrizione and a
 * TipoFamigliaSchemaImportazioneFile value, all publicly settable.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity")]
    public class CampoImportazioneRiclassificazioneBilancio : EntityDataInfoBase
    {
        /// <summary>
        /// This property is named Property, yet it reads the TipoFamiglia column and serializes
        /// under the name Property.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile Property { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Codice")]
        public string Codice { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Descrizione")]
        public string Descrizione { get; set; }
    }
}
