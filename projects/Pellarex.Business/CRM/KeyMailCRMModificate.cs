/*
 * Pairs a registry type with a registry id as a serializable key.
 */
namespace Pellarex.CRM
{
    using Pellarex.Enum;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class KeyMailCRMModificate
    {
        #region Constructors

        /// <summary>
        /// The only constructor needs both values; Equals and GetHashCode are not overridden, so
        /// two keys with the same pair are still distinct objects in lists or dictionaries.
        /// </summary>
        public KeyMailCRMModificate(TipoAnagrafica tipoAnagrafica, int idAnagrafica)
        {
            TipoAnagrafica = tipoAnagrafica;
            IdAnagrafica = idAnagrafica;
        }

        #endregion

        #region Field Members

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        #endregion Field Members
    }
}
