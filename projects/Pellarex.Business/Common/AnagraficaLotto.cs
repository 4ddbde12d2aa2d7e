/*
 * Carries one lot record as a plain data holder. Each public property is marked for data-contract
 * serialization and tagged with a column name, and no setter runs any logic, so values pass
 * through unchanged. Two property names differ from their columns: Lotto uses CodLotto, and
 * Articolo uses CodArt.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Rappresenta i campi del layout standard.Nota:nome della classe diverso per motivi di compatibilità.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnagraficaLotto : EntityDataInfoBase
    {
        [DataMember()]
        [Column(Name = "IdLotto")]
        public int IdLotto { get; set; }

        /// <summary>
        /// The property name and the column name differ here, so anything that looks this field up
        /// by column must use CodLotto, not Lotto.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodLotto")]
        [ESModaBoundValue]
        public string Lotto { get; set; }

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember()]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }

        /// <summary>
        /// The three dates are non-nullable DateTime, so an unset date holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataProduzione")]
        public DateTime DataProduzione { get; set; }

        [DataMember()]
        [Column(Name = "DataCarico")]
        public DateTime DataCarico { get; set; }

        [DataMember()]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember()]
        [Column(Name = "Riferimento")]
        public string Riferimento { get; set; }

        [DataMember()]
        [Column(Name = "Anno")]
        public int Anno { get; set; }

        [DataMember()]
        [Column(Name = "StatoQualita")]
        public StatoQualita StatoQualita { get; set; }
    }
}
