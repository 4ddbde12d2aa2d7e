/*
 * Describes a storage site as read from data. Every mapped property has a protected setter, so
 * outside this class and its subclasses the site's address, flags and location settings are
 * read-only. The class is also marked cachable under the Depositi card name.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    [EDICachable(CardItemNames=new string[] {"Depositi"})]
    public class Deposito : EntityDataInfoBase 
    {
        // This public parameterless constructor sets nothing, so every property keeps its type
        // default until it is filled.
        public Deposito()
        { 
        
        }

        [DataMember()]
        [Column(Name = "CodDep")]
        public string CodiceDeposito { get; protected set; }

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember()]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; protected set; }

        [DataMember()]
        [Column(Name = "Citta")]
        public string Citta { get; protected set; }

        [DataMember()]
        [Column(Name = "Cap")]
        public string Cap { get; protected set; }

        [DataMember()]
        [Column(Name = "Provincia")]
        public string Provincia { get; protected set; }

        [DataMember()]
        [Column(Name = "CodNazione")]
        public string Nazione { get; protected set; }

        [DataMember()]
        [Column(Name = "Fiscale")]
        public bool Fiscale { get; protected set; }

        [DataMember()]
        [Column(Name = "Tipologia")]
        public int Tipologia { get; protected set; }

        // Column CodMag is exposed as Magazzino, just as CodNazione above is exposed as Nazione.
        [DataMember()]
        [Column(Name = "CodMag")]
        public string Magazzino { get; protected set; }

        [DataMember()]
        [Column(Name = "GestisceUbicazioni")]
        public bool GestisceUbicazioni { get; protected set; }

        [DataMember()]
        [Column(Name = "NumeroCoordinate")]
        public short NumeroCoordinate { get; protected set; }

        [DataMember()]
        [Column(Name = "UbicazioniFacoltative")]
        public bool UbicazioniFacoltative { get; protected set; }

        [DataMember()]
        [Column(Name = "TipologiaDepositoQualita")]
        public TipoDepositoQualita TipologiaDepositoQualita { get; protected set; }

        // MagazzinoModificato is the only property with a public setter and the only one with no
        // Column attribute, so it is serialized but tied to no column.
        [DataMember()]
        public bool MagazzinoModificato { get; set; }
    }
}
