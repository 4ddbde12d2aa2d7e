/*
 * Carries an IdDocumento and an optional Divisa string as a DataContract parameter object derived
 * from GenericParamEntity.
 */
#region Using Directives

using System.Runtime.Serialization;

using Pellarex.EstroAF;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RighePNCollegateParamEntity : GenericParamEntity
    {
        #region Property

        #region public int IdDocumento

        [DataMember]
        public int IdDocumento { get; set; }

        #endregion
        #region public string Divisa

        [DataMember]
        public string Divisa { get; set; }

        #endregion

        #endregion

        #region Constructors
        public RighePNCollegateParamEntity() : base() { }

        /// <summary>
        /// Sets only IdDocumento, so Divisa stays null until assigned; null is distinct from
        /// passing an empty string to the two-argument overload.
        /// </summary>
        public RighePNCollegateParamEntity(int idDocumento)
            : base()
        {
            this.IdDocumento = idDocumento;
        }

        /// <summary>
        /// Stores both values unchanged; divisa may be null or empty.
        /// </summary>
        public RighePNCollegateParamEntity(int idDocumento, string divisa)
            : base()
        {
            this.IdDocumento = idDocumento;
            this.Divisa = divisa;
        }
        #endregion
    }
}
