using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    ///  Contiene i parametri passati dal web client per la creazione dei dati da inserire nella mail
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficheInvioMailParam:GenericParamEntity
    {
        /// <summary>
        /// These are auto-properties: unlike the entity classes, setting them raises no change
        /// notification.
        /// </summary>
        [DataMember()]
        public int IdAnagrafica { get; set; }
        [DataMember()]
        public bool ReadData { get; set; }
        [DataMember()]
        public TipoAnagrafica TipoAnagrafica { get; set; }
    }
}
