using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity per classe anagrafica versamenti banche
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VersamentiBanche : EntityDataInfoBase
    {
        /// <summary>
        /// Costruttore di base di <see cref="VersamentiBanche"/>
        /// </summary>
        public VersamentiBanche()
        { }

        /// <summary>
        /// Id Versamento
        /// </summary>
        [DataMember]
        [Column(Name = "IdVersamento")]
        public int IdVersamento { get; protected set; }

        /// <summary>
        /// Anno Riferimento Versamento
        /// </summary>
        [DataMember]
        [Column(Name = "AnnoRifVers")]
        public int Anno { get; protected set; }

        /// <summary>
        /// Codice Tributo
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceTributo")]
        public string CodiceTributo { get; protected set; }

        /// <summary>
        /// Importo Tributo
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoTributo")]
        public decimal Importo { get; protected set; }

        /// <summary>
        /// Banca
        /// </summary>
        [DataMember]
        [Column(Name = "IdBanca")]
        public int IdBanca { get; protected set; }

        /// <summary>
        /// Descrizione Banca
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        /// <summary>
        /// Agenzia
        /// </summary>
        [DataMember]
        [Column(Name = "Agenzia")]
        public string Agenzia { get; protected set; }

        /// <summary>
        /// Provincia
        /// </summary>
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia { get; protected set; }

    }
}
