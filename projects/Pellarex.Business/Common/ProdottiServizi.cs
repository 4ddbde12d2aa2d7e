/*
 * Extends ProdottiOperativi with service-specific data: a RAEE contribution flag, parcel row type,
 * currency, prepaid account, deducted service and service category. The parameterised constructor
 * builds a service that is not on file by setting ServizioNonCensito and marking the instance
 * valid without filling any column value.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable(CardItemNames = new[] { "AnagraficaServizi" })]
    public class ProdottiServizi : ProdottiOperativi
    {
        #region Public Constructors

        public ProdottiServizi()
        {
        }

        public ProdottiServizi(bool servizioNonCensito)
        {
            // Assigned before IsValid, so a non-registered service is flagged as such as soon as
            // it counts as valid.
            ServizioNonCensito = servizioNonCensito;
            IsValid = true;
        }

        #endregion Public Constructors

        #region Public Properties

        [DataMember]
        [Column(Name = "ContributoRAEE")]
        public bool IsContributoRAEE { get; protected set; }

        // Has no Column attribute, so it is only serialized and is not mapped to a stored column;
        // it is set only through the constructor above.
        [DataMember]
        public bool ServizioNonCensito { get; protected set; }

        [DataMember]
        [Column(Name ="TipoRigaParcella")]
        public TipoRigaParcella TipoRigaParcella { get; protected set; }
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get; protected set; }
        // The attribute's argument has a stray space, which does not affect the mapped column name
        // CodContoPrepagato.
        [DataMember]
        [Column( Name = "CodContoPrepagato")]
        public string ContoPrepagato { get; protected set; }
        [DataMember]
        [Column(Name = "ServizioDetratto")]
        public string ServizioDetratto { get; protected set; }
        [DataMember]
        [Column(Name = "CodCatServizi")]
        public string CategoriaServizi { get; protected set; }
        #endregion Public Properties
    }
}
