/*
 * Carries an article code as a serializable parameter on top of what GenericParamEntity carries;
 * Articolo is a plain auto-property that starts null.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CaricamentoImmaginiArticoloParamEntity : GenericParamEntity
    {
        public CaricamentoImmaginiArticoloParamEntity()
        {
        }

        [DataMember]
        public String Articolo
        {
            get;
            set;
        }
    }
}
