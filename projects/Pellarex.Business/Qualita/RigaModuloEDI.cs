/*
 * Describes one row of a module as persisted data: each public property is a serialized data
 * member and also carries a Column attribute whose Name matches the property name. The row holds
 * module, row and documentation identifiers, a code and description, Boolean flags, an answer type
 * and answer code, a data-type kind, a maximum score, text fields and a group of decimal values.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaModuloEDI : AbstractUpdatableEntity
    {
        /// <summary>
        /// IdModulo, IdRiga and NrRiga are separate integers; nothing in this class enforces
        /// uniqueness or ordering between them, and unset values stay 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdModulo")] public int IdModulo { get; set; }

        [DataMember]
        [Column(Name = "IdRiga")] public int IdRiga { get; set; }

        [DataMember]
        [Column(Name = "NrRiga")] public int NrRiga { get; set; }

        [DataMember]
        [Column(Name = "IdDocumentazione")] public int IdDocumentazione { get; set; }

        [DataMember]
        [Column(Name = "CodiceDocumentazione")] public string CodiceDocumentazione { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")] public string Descrizione { get; set; }

        /// <summary>
        /// These are four independent Boolean flags with the GdS prefix; nothing here prevents
        /// several of them being true at once.
        /// </summary>
        [DataMember]
        [Column(Name = "GdSFiduciaria")] public bool GdSFiduciaria { get; set; }

        [DataMember]
        [Column(Name = "GdSRidotto")] public bool GdSRidotto { get; set; }

        [DataMember]
        [Column(Name = "GdSOrdinario")] public bool GdSOrdinario { get; set; }

        [DataMember]
        [Column(Name = "GdSRinforzato")] public bool GdSRinforzato { get; set; }

        [DataMember]
        [Column(Name = "Facoltativa")] public bool Facoltativa { get; set; }

        [DataMember]
        [Column(Name = "TipoRisposta")] public Pellarex.Enum.TipoRisposta TipoRisposta { get; set; }

        [DataMember]
        [Column(Name = "CodRisposta")] public string CodRisposta { get; set; }

        [DataMember]
        [Column(Name = "TipoDatoInfo")] public Pellarex.Enum.TipoDatoInfo TipoDatoInfo { get; set; }

        [DataMember]
        [Column(Name = "PunteggioMassimo")] public int PunteggioMassimo { get; set; }

        [DataMember]
        [Column(Name = "Procedimento")] public string Procedimento { get; set; }

        [DataMember]
        [Column(Name = "CodUnMis")] public string CodUnMis { get; set; }

        /// <summary>
        /// The five decimals default to 0, and no rule here checks each Minimo value against its
        /// Massimo partner.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreNominale")] public decimal ValoreNominale { get; set; }

        [DataMember]
        [Column(Name = "ValoreMinimoVerde")] public decimal ValoreMinimoVerde { get; set; }

        [DataMember]
        [Column(Name = "ValoreMassimoVerde")] public decimal ValoreMassimoVerde { get; set; }

        [DataMember]
        [Column(Name = "ValoreMinimoGiallo")] public decimal ValoreMinimoGiallo { get; set; }

        [DataMember]
        [Column(Name = "ValoreMassimoGiallo")] public decimal ValoreMassimoGiallo { get; set; }

        /// <summary>
        /// String columns such as this one stay null unless they are assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "NoteNonConformita")] public string NoteNonConformita { get; set; }
    }
}
