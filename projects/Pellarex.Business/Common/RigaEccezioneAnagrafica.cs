/*
 * Pairs an e-mail address with a TipoInvioMail value; ConfigurazioneInvioMail keeps a list of
 * these in RigheEccezioneAnagrafica.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class RigaEccezioneAnagrafica : AbstractUpdatableEntity
    {
        [System.Runtime.Serialization.DataMember, Column(Name="EMail")]
        public string EMail { get; set; }

        /// <summary>
        /// TipoInvio reads the TipoInvioMail column, the same column name RigaTipoInvio uses for
        /// its own TipoInvio.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="TipoInvioMail")]
        public TipoInvioMail TipoInvio { get; set; }
    }
}
