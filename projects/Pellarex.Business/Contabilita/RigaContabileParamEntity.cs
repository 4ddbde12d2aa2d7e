using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Parameters for reading one accounting row from an import file. DataValutazione and
    /// DataRegistrazione are non-nullable DateTime, so a caller that omits one sends
    /// DateTime.MinValue rather than an absent value. NumeroRiga defaults to 0.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaContabileParamEntity : GenericParamEntity
    {
        #region Proprietà

        /// <summary>
        /// Restituisce o imposta il valore della proprietà File
        /// </summary>
        /// <value>File</value>
        [DataMember]
        public string File {get; set;}

        /// <summary>
        /// Restituisce o imposta il valore della proprietà TipoFile
        /// </summary>
        /// <value>TipoFile</value>
        [DataMember]
        public Enum.TipoEstensioneFileImportazione TipoFile {get; set;}

        /// <summary>
        /// Restituisce o imposta il valore della proprietà DataValutazione
        /// </summary>
        /// <value>DataValutazione</value>
        [DataMember]
        public DateTime DataValutazione {get; set;}

        /// <summary>
        /// Restituisce o imposta il valore della proprietà DataRegistrazione
        /// </summary>
        /// <value>DataRegistrazione</value>
        [DataMember]
        public DateTime DataRegistrazione {get; set;}

        /// <summary>
        /// Restituisce o imposta il valore della proprietà SchemaImportazione
        /// </summary>
        /// <value>SchemaImportazione</value>
        [DataMember]
        public string SchemaImportazione {get; set;}

        /// <summary>
        /// Restituisce o imposta il valore della proprietà NumeroRiga
        /// </summary>
        /// <value>NumeroRiga</value>
        [DataMember]
        public int NumeroRiga {get; set;}

        #endregion

    }
}
