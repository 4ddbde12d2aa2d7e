/*
 * Serializable parameter carrying a declaration's numeric id and its number as a string, added to
 * what GenericParamEntity carries; both are plain auto-properties with no change notification or
 * validation.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicalcolaPlafondDichiarazioneParamEntity : GenericParamEntity
    {

        public RicalcolaPlafondDichiarazioneParamEntity()
        {
        }

        [DataMember]
        public Int32 IdDichiarazione
        {
            get;
            set;
        }

        [DataMember]
        public String NumeroDichiarazione
        {
            get;
            set;
        }
    }
}
