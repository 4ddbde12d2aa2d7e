/*
 * Defines a contact-reference record that is serialized as a data contract and maps each property
 * to a same-named column through the Column attribute. All members are plain auto-properties with
 * no checks, so every value, including null strings and zero ids, passes through as given.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// The EDICachable attribute carries three card item names; edits to these strings change only
    /// what the attribute carries, not any property of the class.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EDICachable( CardItemNames = new string[] { "AnagraficaClienti", "AnagraficaFornitori", "AnagraficaContatti" } )]
    public class AnagraficaRiferimento : EntityDataInfoBase
    {
        public AnagraficaRiferimento() : base() { }

        // Both ids are non-nullable ints, so a fresh instance holds 0 in each until something
        // assigns them.
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column(Name = "IdRiferimento")]
        public int IdRiferimento { get; set; }

        [DataMember]
        [Column(Name = "TipoRiferimento")]
        public string TipoRiferimento { get; set; }

        [DataMember]
        [Column(Name = "Cognome")]
        public string Cognome { get; set; }

        [DataMember]
        [Column(Name = "Nome")]
        public string Nome { get; set; }

        [DataMember]
        [Column(Name = "Telefono1")]
        public string Telefono1 { get; set; }

        [DataMember]
        [Column(Name = "Telefono2")]
        public string Telefono2 { get; set; }

        [DataMember]
        [Column(Name = "Fax")]
        public string Fax { get; set; }

        [DataMember]
        [Column(Name = "Cellulare")]
        public string Cellulare { get; set; }

        [DataMember]
        [Column(Name = "Mail")]
        public string Mail { get; set; }

        // Being a non-nullable DateTime, an unset birth date reads as DateTime.MinValue rather
        // than null, and callers must test for that value to detect absence.
        [DataMember]
        [Column(Name = "DataNascita")]
        public DateTime DataNascita { get; set; }

        [DataMember]
        [Column(Name = "Disattivo")]
        public Boolean Disattivo { get; set; }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }

        // The property shares its name with its enum type, which C# allows; its default is the
        // enum's zero value.
        [DataMember]
        [Column(Name = "TipoFirmatarioSignBook")]
        public TipoFirmatarioSignBook TipoFirmatarioSignBook { get; set; }
    }
}
