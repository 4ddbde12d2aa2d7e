namespace Pellarex.EstroAF
{
    /// <summary>
    /// Stato della mail
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public enum EMailState
    {
        /// <summary>
        /// In attesa di essere inviata
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Waiting = 0,
        /// <summary>
        /// Inviata correttamente
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Sent = 1,
        /// <summary>
        /// Errore durante l'invio
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Error = 2,
        /// <summary>
        /// State is deleted
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Deleted = 3
    }
}
