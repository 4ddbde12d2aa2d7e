using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Operation chosen on the quote maintenance screen. None, the value of a new entity, means no
    /// operation has been chosen yet, and ManutenzioneOfferteEntity refuses it.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public enum OpzioniManutenzioneOfferte
    {
        [EnumMember]
        None = 0
    }
}
