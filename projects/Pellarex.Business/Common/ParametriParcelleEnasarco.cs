using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriParcelleEnasarco : GenericParamEntity
    {
        public ParametriParcelleEnasarco()
        {
        }

        /// <summary>
        /// These properties are marked DataMember, so DataContract serialization transmits them
        /// together with the inherited members.
        /// </summary>
        [DataMember]
        public decimal ImponibileEnasarco { get; set; }
        [DataMember]
        public decimal CompensoLordoEnasarco { get; set; }
        [DataMember]
        public decimal ContributoEnasarcoPerc { get; set; }
        [DataMember]
        public decimal EnasarcoAz { get; set; }
        [DataMember]
        public decimal EnasarcoPerc { get; set; }
    }
}
