/*
 * Describes a shipping service linked to a customer as an entity registered under the
 * AnagraficaClienti cache item: its id, code and description, and whether it is free or can be
 * merged.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "AnagraficaClienti" })]
    public class ServizioSpedizioneAnagraficaCliente : EntityDataInfoBase
    {
        public ServizioSpedizioneAnagraficaCliente()
        { }

        // Setters are protected, so outside code can read these values but only this class,
        // derived classes or the serializer can assign them.
        [DataMember()]
        [Column(Name = "IdServizio")]
        public int IdServizio { get; protected set; }

        [DataMember()]
        [Column(Name = "CodServizio")]
        public string CodServizio { get; protected set; }

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember()]
        [Column(Name = "Gratuito")]
        public bool Gratuito { get; protected set; }

        [DataMember()]
        [Column(Name = "Accorpabile")]
        public bool Accorpabile { get; protected set; }
    }
}
