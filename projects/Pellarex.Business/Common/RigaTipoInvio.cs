/*
 * Pairs a TipoIndirizzoMail kind with a TipoInvioMail kind and a TipoRiferimento string;
 * ConfigurazioneInvioMail holds these in RigheTipoInvio.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;

    public class RigaTipoInvio : AbstractUpdatableEntity
    {
        [System.Runtime.Serialization.DataMember, Column(Name="TipoIndirizzo")]
        public TipoIndirizzoMail TipoIndirizzo { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="TipoInvioMail")]
        public TipoInvioMail TipoInvio { get; set; }

        /// <summary>
        /// TipoRiferimento is a plain string, so nothing here limits its value or rejects null.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name="TipoRiferimento")]
        public string TipoRiferimento { get; set; }
    }
}
