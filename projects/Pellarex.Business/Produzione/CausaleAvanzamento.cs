/*
 * Describes a serializable record made of a production phase type and nine boolean flags, each
 * tagged with a same-named column. The properties are plain auto-properties with no validation or
 * change notification.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaleAvanzamento : EntityDataInfoBase
    {
        public CausaleAvanzamento()
        {
        }

        /// <summary>
        /// Nothing here notifies a bound view when these values change. After construction, every
        /// flag is false and TipoFase holds the enum's zero value until something sets them.
        /// </summary>
        [DataMember, Column(Name = "TipoFase")] public TipoFaseProduzione TipoFase { get; set; }
        [DataMember, Column(Name = "TempiLav")] public bool TempiLav { get; set; }
        [DataMember, Column(Name = "CostiLav")] public bool CostiLav { get; set; }
        [DataMember, Column(Name = "TempiMan")] public bool TempiMan { get; set; }
        [DataMember, Column(Name = "CostiMan")] public bool CostiMan { get; set; }
        [DataMember, Column(Name = "UtilizzaQtaLavorata")] public bool UtilizzaQtaLavorata { get; set; }
        [DataMember, Column(Name = "IgnoraLav")] public bool IgnoraLav { get; set; }
        [DataMember, Column(Name = "IgnoraMan")] public bool IgnoraMan { get; set; }
        [DataMember, Column(Name = "ChiudiFase")] public bool ChiudiFase { get; set; }
        [DataMember, Column(Name = "RilavorazioneQualita")] public bool RilavorazioneQualita { get; set; }

    }
}
