/*
 * Carries one variant or option category: its TipoVarianteOpzione kind, the NrVarianteOpzione
 * number, a code, a description and the Obbligatoria flag, all publicly settable.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    /// <summary>
    /// No Namespace is set, so this contract uses the default namespace derived from the CLR
    /// namespace.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CategoriaVarianteOpzione : EntityDataInfoBase
    {
        [System.Runtime.Serialization.DataMember, Column(Name="TipoVarianteOpzione")]
        public TipoVarianteOpzione TipoVarianteOpzione { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="NrVarianteOpzione")]
        public int NrVarianteOpzione { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Codice")]
        public string Codice { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Descrizione")]
        public string Descrizione { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Obbligatoria")]
        public bool Obbligatoria { get; set; }
    }
}
