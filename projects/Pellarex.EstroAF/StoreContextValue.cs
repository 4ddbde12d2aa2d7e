using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Rappresenta un elemento utilizzato nel contesto utente
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StoreContextValue
    {
        /// <summary>Ottiene o imposta la chiave in minuscolo</summary>
        /// <value>Chiave</value>
        [DataMember(Name = "C1")]
        public string Key { get; set; }
        /// <summary>Ottiene o imposta il valore</summary>
        /// <value>Valore</value>
        [DataMember(Name = "C2")]
        public object value { get; set; }
        /// <summary>Ottiene o imposta se l'elemento è da considerarsi un elemento protetto, non modificabile</summary>
        /// <value>Valore da impostare</value>
        [DataMember(Name = "C3")]
        public bool IsProtected { get; set; }
    }
}
