using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Column names differ from the property names, so renaming a property leaves its column name
    /// unchanged.
    /// </summary>
    [DataContract]
    public class RigaFileXML
    {
        #region Proprietà
        /// <summary>
        /// Nome del file, con estensione corrispondente: es. IT12345678900_FPR12.xml
        /// </summary>
        [DataMember]
        [Column(Name = "NomeFile")]
        public string NomeFileXML { get; set; }
        /// <summary>
        /// Contenuto del file xml
        /// </summary>
        [DataMember]
        [Column(Name = "Contenuto")]
        public string ContenutoFileXML { get; set; }
        #endregion Proprietà
    }
}
