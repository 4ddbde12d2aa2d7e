/*
 * Data-only parameter object that carries a partita IVA, an authorization code and FileScadenze as
 * three strings.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The namespace argument sets the contract namespace that the data-contract serializer writes
    /// for this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioFileAnticipayParamEntity : GenericParamEntity
    {

        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        public InvioFileAnticipayParamEntity()
        {
        }

        #endregion

        #region Properties

        [DataMember()]
        public string PartitaIva { get; set; }
        [DataMember()]
        public string CodiceAutorizzazione { get; set; }
        [DataMember()]
        public string FileScadenze { get; set; }

        #endregion
    }
}
