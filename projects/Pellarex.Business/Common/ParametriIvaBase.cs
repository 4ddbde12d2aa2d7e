using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// This DataContract has no namespace, so its members serialize in the default namespace
    /// derived from Pellarex.Common. The derived ParametriIvaAttivita uses the entity namespace
    /// instead. Changing this moves these elements and existing clients would no longer match them.
    /// All setters are protected, so values arrive through mapping, deserialization or a subclass.
    /// PlafondResiduo1 and PlafondResiduo2 cover only the first two quarters.
    /// </summary>
    [DataContract()]
    [EDICachable(CardItemNames = new string[] { "ParametriIvaBase" })]
    public class ParametriIvaBase : EntityDataInfoBase
    {
        #region Proprietà mappate
        /// <summary>
        /// Anno di riferimento
        /// </summary>
        [DataMember()]
        [Column(Name="Anno")]
        public Int16 Anno { get; protected set;}
        /// <summary>
        ///  percentuale di prorata calcolata con riferimento alla base imponible
        /// </summary>
        [DataMember()]
        [Column(Name="PercProrata")]
        public decimal PercProrata { get; protected set;}
        /// <summary>
        /// Plafond disponibile per l'anno di riferimento
        /// </summary>
        [DataMember()]
        [Column(Name="PlafondDisponibile")]
        public decimal PlafondDisponibile { get; protected set;}
        /// <summary>
        /// Plafond utilizzato nell'anno corrente
        /// </summary>
        [DataMember()]
        [Column(Name="PlafondUtilizzato")]
        public decimal PlafondUtilizzato { get; protected set;}
        /// <summary>
        /// Plafond 1° trimestre (utilizzato solo se IvaTrimestrale=TRUE)
        /// </summary>
        [DataMember()]
        [Column(Name="PlafondResiduo1")]
        public decimal PlafondResiduo1 { get; protected set;}
        /// <summary>
        /// Plafond 2° trimestre (utilizzato solo se IvaTrimestrale=TRUE)
        /// </summary>
        [DataMember()]
        [Column(Name="PlafondResiduo2")]
        public decimal PlafondResiduo2 { get; protected set;}
        #endregion


        #region Costruttori
        public ParametriIvaBase() { }
        #endregion

    }
}
