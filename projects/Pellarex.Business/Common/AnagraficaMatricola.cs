/*
 * Declares a serializable record for one serial-numbered item. Each property is paired with a
 * named column and exposed as a data contract member, so it can be filled from stored rows and
 * sent across a service boundary. Every setter is public, so callers can both read and assign each
 * field directly.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaMatricola : EntityDataInfoBase
    {
        [DataMember, Column(Name = "IdMatricola")]
        public int IdMatricola { get; set; }

        /// <summary>
        /// Matricola alla lettura dal DB
        /// </summary>
        [DataMember, Column(Name = "CodMatricola"), ESModaBoundValue()]
        public string Matricola { get; set; }

        /// <summary>
        /// Matricola esterna, non gestita da Moda
        /// </summary>
        [DataMember, Column(Name = "CodMatricolaEsterna")]
        public string MatricolaEsterna { get; set; }
        [DataMember, Column(Name = "Anno")]
        public int Anno { get; set; }

        /// <summary>
        /// Articolo alla lettura dal DB
        /// </summary>
        [DataMember, Column(Name = "CodArt")]
        public string Articolo { get; set; }

        /// <summary>
        /// Descrizione alla lettura dal DB
        /// </summary>
        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
        /// <summary>
        /// DataScadenza, DataProduzione and DataCarico are non-nullable DateTime values, so a date
        /// that was never assigned shows as DateTime.MinValue rather than null.
        /// </summary>
        [DataMember, Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }
        [DataMember, Column(Name = "Riferimento")]
        public string Riferimento { get; set; }
        [DataMember, Column(Name = "DataProduzione")]
        public DateTime DataProduzione { get; set; }
        [DataMember, Column(Name = "DataCarico")]
        public DateTime DataCarico { get; set; }
        [DataMember, Column(Name = "StatoQualita")]
        public StatoQualita StatoQualita { get; set; }
    }
}
