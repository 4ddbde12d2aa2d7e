/*
 * Carries IdDocumento, TipoFamiglia and an optional Divisa as a DataContract parameter object
 * derived from GenericParamEntity, filled through one of three constructors or through the
 * setters.
 */
#region Using Directives

using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScadenzeCollegateParamEntity : GenericParamEntity
    {
        #region Property

        #region public int IdDocumento

        [DataMember]
        public int IdDocumento { get; set; }

        #endregion
        #region public TipoFamigliaDocumento TipoFamiglia

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        #endregion
        #region public string Divisa

        [DataMember]
        public string Divisa { get; set; }

        #endregion

        #endregion

        #region Constructors
        public ScadenzeCollegateParamEntity() : base() { }

        /// <summary>
        /// Leaves Divisa null; callers that need it use the three-argument overload or set it
        /// afterwards.
        /// </summary>
        public ScadenzeCollegateParamEntity(int idDocumento, TipoFamigliaDocumento tipoFamiglia)
            : base()
        {
            this.IdDocumento = idDocumento;
            this.TipoFamiglia = tipoFamiglia;
        }

        /// <summary>
        /// Sets all three properties as passed, with no check that tipoFamiglia is a defined enum
        /// member or that idDocumento is positive, and a null divisa is kept as null.
        /// </summary>
        public ScadenzeCollegateParamEntity(int idDocumento, TipoFamigliaDocumento tipoFamiglia, string divisa)
            : base()
        {
            this.IdDocumento = idDocumento;
            this.TipoFamiglia = tipoFamiglia;
            this.Divisa = divisa;
        }
        #endregion
    }
}
