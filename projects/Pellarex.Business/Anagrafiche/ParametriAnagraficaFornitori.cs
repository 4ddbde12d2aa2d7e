/*
 * Carries supplier registry fields (company, tax identifiers, personal name, address, contacts,
 * Percipiente flag and cause, Nazioni value) as a WCF data contract whose members the
 * DataContractSerializer serializes alongside those inherited from GenericParamEntity.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The Namespace is part of the serialized contract, so changing it breaks peers expecting this
    /// one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAnagraficaFornitori : GenericParamEntity
    {
        [DataMember]
        public string RagioneSociale { get; set; }

        [DataMember]
        public string PartitaIva { get; set; }

        [DataMember]
        public string CodiceFiscale { get; set; }

        [DataMember]
        public string Nome { get; set; }

        [DataMember]
        public string Cognome { get; set; }

        [DataMember]
        public string Indirizzo { get; set; }

        [DataMember]
        public string Cap { get; set; }

        [DataMember]
        public string Comune { get; set; }

        [DataMember]
        public string Provincia { get; set; }

        [DataMember]
        public string Telefono { get; set; }

        [DataMember]
        public string Fax { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Unlike the strings, this value type cannot be null and defaults to false when unset.
        /// </summary>
        [DataMember]
        public Boolean Percipiente { get; set; }

        [DataMember]
        public String CausalePercipiente { get; set; }

        /// <summary>
        /// The Nazioni type must itself be serializable for this member to round-trip.
        /// </summary>
        [DataMember()]
        public Nazioni NazioneEdi { get; set; }
    }
}
