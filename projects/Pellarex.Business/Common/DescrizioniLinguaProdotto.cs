/*
 * Holds one product description in a given language as a cached entity, with four string values.
 * They are exposed to data contracts under the short member names D1 to D4 and tied to columns
 * such as CodArt, and can be set only from this class or its subclasses.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new String[] { "AnagraficaArticoli", "AnagraficaFasi", "AnagraficaServizi" })]
    public class DescrizioniLinguaProdotto : EntityDataInfoBase
    {
        public DescrizioniLinguaProdotto() { }

        [DataMember(Name="D1")]
        [Column(Name = "CodArt")]
        public String Prodotto { get; protected set; }

        [DataMember(Name = "D2")]
        [Column(Name = "CodLingua")]
        public String Lingua { get; protected set; }

        [DataMember(Name = "D3")]
        [Column(Name = "Descrizione")]
        public String DescrizioneEstesa { get; protected set; }
        
        [DataMember(Name = "D4")]
        [Column(Name = "DescrizioneLingua")]
        public String DescrizioneBreve { get; protected set; }
    }
}
