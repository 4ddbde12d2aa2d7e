/*
 * Extends the company parameters with column-mapped settings for external integrations. These
 * include export counters and last-export timestamps, interchange paths and file names, user names
 * and passwords, tokens, keys, addresses and a sync timestamp. The class also carries a caching
 * attribute that names "ParametriAziendaIntegrazioni" as its card item.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [EDICachable(CardItemNames = new string[] { "ParametriAziendaIntegrazioni" })]
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ParametriAziendaIntegrazioni : ParametriAzienda
    {
        // This first group has protected setters, so only this class hierarchy, or a mapper or
        // serializer that bypasses accessors, can assign them.
        [DataMember]
        [Column(Name = "CodiceSoggettoAGO")]
        public string CodiceSoggettoAGO { get; protected set; }
        [DataMember]
        [Column(Name = "AppRegistrataAGO")]
        public string AppRegistrataAGO { get; protected set; }
        [DataMember]
        [Column(Name = "PathInterscambioAGO")]
        public string PathInterscambioAGO { get; protected set; }
        [DataMember]
        [Column(Name = "NomeFileAGO")]
        public string NomeFileAGO { get; protected set; }
        [DataMember]
        [Column(Name = "ContoContabileAGO")]
        public string ContoContabileAGO { get; protected set; }
        // The transfer counter is a short, so it tops out at 32767.
        [DataMember]
        [Column(Name = "NrUltimoTrasfAGO")]
        public short NrUltimoTrasfAGO { get; protected set; }
        // The DateTime values are non-nullable, so an unassigned date reads as DateTime.MinValue
        // rather than null.
        [DataMember]
        [Column(Name = "DataUltimaExpClientiAGO")]
        public DateTime DataUltimaExpClientiAGO { get; protected set; }
        [DataMember]
        [Column(Name = "DataUltimaExpFornitoriAGO")]
        public DateTime DataUltimaExpFornitoriAGO { get; protected set; }
        [DataMember]
        [Column(Name = "DataUltimaExpFattureAGO")]
        public DateTime DataUltimaExpFattureAGO { get; protected set; }
        [DataMember]
        [Column(Name = "DataUltimaExpCorrispettiviAGO")]
        public DateTime DataUltimaExpCorrispettiviAGO { get; protected set; }
        [DataMember]
        [Column(Name = "DataUltimaExpPrimeNoteAGO")]
        public DateTime DataUltimaExpPrimeNoteAGO { get; protected set; }

        // From here on the setters are public, so callers can change these values directly.
        [DataMember]
        [Column(Name = "UserNameConservazioneSostitutiva")]
        public string UserNameConservazioneSostitutiva { get; set; }
        [DataMember]
        [Column(Name = "PasswordConservazioneSostitutiva")]
        public string PasswordConservazioneSostitutiva { get; set; }

        // This property has a column mapping but no DataMember attribute, so data-contract
        // serialization leaves it out.
        [Column(Name = "CodiceAziendaSignBook")]
        public string CodiceAziendaSignBook { get; set; }

        [DataMember]
        [Column(Name = "UserNameSignBook")]
        public string UserNameSignBook { get; set; }

        [DataMember]
        [Column(Name = "PasswordSignBook")]
        public string PasswordSignBook { get; set; }

        [DataMember]
        [Column(Name = "BearerTokenTilby")]
        public string BearerTokenTilby { get; set; }
        [DataMember]
        [Column(Name = "IdListinoTilby")]
        public int IdListinoTilby { get; set; }

        [DataMember]
        [Column(Name = "CodDepTilby")]
        public string CodDepTilby { get; set; }

        [DataMember]
        [Column(Name = "IndirizzoURLFluida")]
        public string IndirizzoURLFluida { get; set; }

        [DataMember]
        [Column(Name = "CompanyIdFluida")]
        public string CompanyIdFluida { get; set; }

        [DataMember]
        [Column(Name = "ApiKeyFluida")]
        public string ApiKeyFluida { get; set; }

        [DataMember]
        [Column(Name = "UltimaSincronizzazioneFluida")]
        public DateTime UltimaSincronizzazioneFluida { get; set; }

        // The enum property shares its name with its enum type, TipoAttivitaFluida.
        [DataMember]
        [Column(Name = "TipoAttivitaFluida")]
        public TipoAttivitaFluida TipoAttivitaFluida { get; set; }
    }
}
