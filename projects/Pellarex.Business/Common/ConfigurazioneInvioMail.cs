/*
 * Holds mail-sending settings: reply-to, to, cc and bcc addresses, a sender description, the
 * UsaMailAnagrafica flag, and two row lists. One list holds RigaTipoInvio entries and the other
 * holds RigaEccezioneAnagrafica entries.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Collections.Generic;

    [System.Runtime.Serialization.DataContract, EDICachable(CardItemNames=new string[] { "ModelliInvioMail", "AnagraficaAgenti", "AnagraficaClienti", "AnagraficaFornitori", "AnagraficaLeads" })]
    public class ConfigurazioneInvioMail : EntityDataInfoBase
    {
        // Both lists start empty, but their setters are public, so a caller can still assign null.
        // Deserialization also skips this constructor and leaves a missing list null.
        public ConfigurazioneInvioMail()
        {
            RigheEccezioneAnagrafica = new List<RigaEccezioneAnagrafica>();
            RigheTipoInvio = new List<RigaTipoInvio>();
        }

        [System.Runtime.Serialization.DataMember, Column(Name="IndirizzoReplyTo")]
        public string IndirizzoReplyTo { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="IndirizzoTo")]
        public string IndirizzoTo { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="IndirizzoCc")]
        public string IndirizzoCc { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="IndirizzoBcc")]
        public string IndirizzoBcc { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="UsaMailAnagrafica")]
        public bool UsaMailAnagrafica { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="DescrizioneMittente")]
        public string DescrizioneMittente { get; set; }

        // Neither list has a Column attribute, so they are populated separately from the scalar
        // address columns.
        [System.Runtime.Serialization.DataMember]
        public List<RigaTipoInvio> RigheTipoInvio { get; set; }

        [System.Runtime.Serialization.DataMember]
        public List<RigaEccezioneAnagrafica> RigheEccezioneAnagrafica { get; set; }
    }
}
