/*
 * Extends the company parameters with quality settings: movement reason codes, warehouse codes,
 * default operator and department codes, an inspection level, and a list of punctuality rows. The
 * scalar values map to columns. The row list has no column mapping and is filled only through
 * SetRighe, which also decides IsValid.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ParametriAziendaQualita : ParametriAzienda
    {
        #region ACCESSORS
        [DataMember]
        [Column(Name = "CodCausaleScaricoDepQualita")]
        public string CodCausaleScaricoDepQualita { get; protected set; }
        [DataMember]
        [Column(Name = "CodCausaleCaricoDepOperativo")]
        public string CodCausaleCaricoDepOperativo { get; protected set; }
        [DataMember]
        [Column(Name = "CodCausaleCaricoDepDifettosita")]
        public string CodCausaleCaricoDepDifettosita { get; protected set; }
        [DataMember]
        [Column(Name = "CodCausaleCaricoDepRicondizionamento")]
        public string CodCausaleCaricoDepRicondizionamento { get; protected set; }
        [DataMember]
        [Column(Name = "CodDepQualita")]
        public string CodDepQualita { get; protected set; }
        [DataMember]
        [Column(Name = "CodDepOperativo")]
        public string CodDepOperativo { get; protected set; }
        [DataMember]
        [Column(Name = "CodDepRicondizionamento")]
        public string CodDepRicondizionamento { get; protected set; }
        [DataMember]
        [Column(Name = "CodDepDifettosita")]
        public string CodDepDifettosita { get; protected set; }
        [DataMember]
        [Column(Name = "CodClasseRapportoCollaudo")]
        public string ClasseRapportoCollaudo { get; protected set; }
        [DataMember]
        [Column(Name = "CodOperatoreDefaultQualita")]
        public string OperatoreDefaultQualita { get; protected set; }
        [DataMember]
        [Column(Name = "CodRepartoDefaultQualita")]
        public string RepartoDefaultQualita { get; protected set; }
        /// <summary>
        /// No Column attribute is present, so SetRighe assigns this list rather than the column
        /// mapping.
        /// </summary>
        [DataMember]
        public List<RigaParametriPuntualita> RighePuntualita { get; protected set; }
        [DataMember]
        [Column(Name = "CodLivelloIspezione")]
        public string LivelloIspezione { get; protected set; }
        #endregion
        #region FUNZIONI BASE ENTITY
        /// <summary>
        /// Stores the caller's list reference, so later changes the caller makes to that list show
        /// through RighePuntualita. IsValid becomes true only when the list has at least one row. A
        /// null list throws at the Count read, after RighePuntualita has already been set to null.
        /// </summary>
        public void SetRighe(List<RigaParametriPuntualita> righe)
        {
            RighePuntualita = righe;
            IsValid = righe.Count != 0;
        }
        #endregion
    }

    /// <summary>
    /// Holds one punctuality row: a row id, a number of days, and two decimals read from separate
    /// columns, Coefficiente and Coefficienti.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaParametriPuntualita : EntityDataInfoBase
     {
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get; protected set; }
        [DataMember]
        [Column(Name = "Giorni")]
        public int Giorni { get; protected set; }
        [DataMember]
        [Column(Name = "Coefficiente")]
        public decimal Coefficiente { get; protected set; }
        [DataMember]
        [Column(Name = "Coefficienti")]
        public decimal Coefficienti { get; protected set; }
     }
}
