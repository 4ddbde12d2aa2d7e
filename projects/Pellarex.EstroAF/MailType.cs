/*
 * Classifies a mail as Normal, Pec or Segnalazione. DataContract serializes members by name, so
 * renaming one breaks values already serialized.
 */
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Tipologia di mail
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum MailType
    {
        [System.Runtime.Serialization.EnumMember]
        Normal = 0,
        [System.Runtime.Serialization.EnumMember]
        Pec = 1,
        [System.Runtime.Serialization.EnumMember]
        Segnalazione = 2
    }
}
