/*
 * Carries one snapshot of an anagrafica's identity, address and tax data as a serializable data
 * contract, together with the flag EffettuaStoricizzazione.
 * RigaStoricizzazioneAnagrafica.ImpostaCampi copies every field of it except that flag into an
 * entity row and marks that row as added.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Descrizione di DatiDaStoricizzare.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiDaStoricizzare
    {
        [DataMember()]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Unlike the other properties this one has no DataMember attribute, so the data contract
        /// serializer leaves it out, and a deserialized instance has IdRiga 0.
        /// </summary>
        public int IdRiga { get; set; }

        [DataMember()]
        public DateTime DataAnagrafica { get; set; }

        [DataMember()]
        public string RagioneSociale { get; set; }

        [DataMember()]
        public string RagioneSociale2 { get; set; }

        [DataMember()]
        public string Indirizzo { get; set; }

        [DataMember()]
        public string Citta { get; set; }

        [DataMember()]
        public string Cap { get; set; }

        [DataMember()]
        public string Provincia { get; set; }

        [DataMember()]
        public string Nazione { get; set; }

        [DataMember()]
        public string PartitaIva { get; set; }

        [DataMember()]
        public string CodiceFiscale { get; set; }

        /// <summary>
        /// Neither constructor sets this flag, so it stays false unless it is assigned afterwards.
        /// </summary>
        [DataMember()]
        public bool EffettuaStoricizzazione { get; set; }

        public DatiDaStoricizzare()
        {}

        /// <summary>
        /// Assigns each argument to the property of the same name. Nine of the parameters in a row
        /// are strings, so swapped positional arguments still compile without error.
        /// </summary>
        public DatiDaStoricizzare(int idAnagrafica, int idRiga, DateTime dataAnagrafica, string ragioneSociale, string ragioneSociale2, string indirizzo, string citta, string cap, string provincia, string nazione, string partitaIva, string codiceFiscale)
        {
            this.IdAnagrafica = idAnagrafica;
            this.Cap = cap;
            this.IdRiga = idRiga;
            this.DataAnagrafica = dataAnagrafica;
            this.RagioneSociale = ragioneSociale;
            this.RagioneSociale2 = ragioneSociale2;
            this.Indirizzo = indirizzo;
            this.Citta = citta;
            this.Provincia = provincia;
            this.Nazione = nazione;
            this.PartitaIva = partitaIva;
            this.CodiceFiscale = codiceFiscale;
        }

    }

     
}
