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
        /// These properties lack DataMember, so DataContract serialization does not transmit them;
        /// only inherited members travel.
        /// </summary>
        public decimal ImponibileEnasarco { get; set; }
        public decimal CompensoLordoEnasarco { get; set; }
        public decimal ContributoEnasarcoPerc { get; set; }
        public decimal EnasarcoAz { get; set; }
        public decimal EnasarcoPerc { get; set; }
    }
}
