/*
 * Serializable parameter set with a list of RigaNotaIntegrativaTabelleConti rows plus integer row
 * and table ids. NotaIntegrativaDettaglioContiEntity holds it as ParametriGenerazioneConti, and
 * the list stays null unless assigned.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriNotaIntegrativaDettaglioConti : GenericParamEntity
    {
        [DataMember]
        public List<RigaNotaIntegrativaTabelleConti> DettagliConti { get; set; }

        [DataMember]
        public int IdRiga { get; set; }
        [DataMember]
        public int IdTabella { get; set; }

        public ParametriNotaIntegrativaDettaglioConti() : base() { }
    }
}
