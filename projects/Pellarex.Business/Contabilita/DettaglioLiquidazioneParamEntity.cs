/*
 * Serializable parameter contract with no logic, carrying Anno and Periodo as short values plus
 * two enum selectors. Each member keeps its zero default when left unset.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioLiquidazioneParamEntity : GenericParamEntity
    {
        public DettaglioLiquidazioneParamEntity()
        {
        }        

        [DataMember]
        public short Anno { get; set; }

        [DataMember]
        public short Periodo { get; set; }

        /// <summary>
        /// The property shares its name with its enum type, so inside this class the identifier
        /// resolves to the property.
        /// </summary>
        [DataMember]
        public TipoLiquidazioneIva TipoLiquidazioneIva { get; set; }

        [DataMember]
        public TipoRegistro TipoRegistro { get; set; }
    }
}
