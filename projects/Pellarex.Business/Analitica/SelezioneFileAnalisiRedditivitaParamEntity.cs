using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity di passaggio dei parametri per l'export della scheda principale dell'analisi di redditività
    /// Corrisponde alla FormSelezioneFileAnalisiRedditivita dell'app WinForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneFileAnalisiRedditivitaParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Keeps a parameterless constructor next to the two-argument one. Deserialization calls
        /// neither.
        /// </summary>
        public SelezioneFileAnalisiRedditivitaParamEntity()
        {
        }

        /// <summary>
        /// Sets only the two export choices. Every other member keeps its default.
        /// </summary>
        public SelezioneFileAnalisiRedditivitaParamEntity(TipoEstensioneEsportazioneAnalisiDinamiche tipoEsportazione, TipoOperazioneEsportazioneAnalisiDinamiche tipoOperazione)
        {
            this.TipoEsportazione = tipoEsportazione;
            this.TipoOperazione = tipoOperazione;
        }

        [DataMember]
        public TipoEstensioneEsportazioneAnalisiDinamiche TipoEsportazione { get; set; }

        [DataMember]
        public TipoOperazioneEsportazioneAnalisiDinamiche TipoOperazione { get; set; }
    }
}
