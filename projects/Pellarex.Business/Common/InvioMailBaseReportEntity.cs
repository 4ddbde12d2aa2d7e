using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.Enum;
namespace Pellarex.Common
{
    /// <summary>
    /// Members are virtual so derived report entities can override them; AbilitaPelderoInLingua is
    /// not. OraInvio is a string, and no time format is enforced here.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class InvioMailBaseReportEntity : EstroAF.AbstractReportEntity, IInvioMailEntity
    {
        [DataMember]
        public virtual int IdAnagrafica { get; set;}
        [DataMember]
        public virtual TipoAnagrafica TipologiaAnagrafica { get; set;}
        [DataMember]
        public virtual string IndirizzoReplyTo { get; set;}
        [DataMember]
        public virtual string OraInvio { get; set;}
        [DataMember]
        public virtual string Lingua { get; set;}
        [DataMember]
        public bool AbilitaPelderoInLingua { get; set; }
    }
}
