/*
 * Describes one field that can be used as a search filter: its name, description, source table,
 * source view and type, all strings read from same-named columns except the description.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CampoFiltroConfigurazione : EntityDataInfoBase
    {

        [DataMember]
        [Column(Name = "NomeCampo")]
        public string NomeCampo { get; set; }
        /// <summary>
        /// Read from the DescrizioneCampo column although the property is named Descrizione, so
        /// column mappings and queries must use DescrizioneCampo.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCampo")]
        public string Descrizione { get; set; }
        [DataMember]
        [Column(Name = "NomeTabella")]
        public string NomeTabella { get; set; }
        [DataMember]
        [Column(Name = "NomeVista")]
        public string NomeVista { get; set; }
        [DataMember]
        [Column(Name = "TipoCampo")]
        public string TipoCampo { get; set; }

    }
}
