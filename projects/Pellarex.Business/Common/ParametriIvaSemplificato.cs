/*
 * Carries the simplified VAT settings: a quarterly-VAT flag and a reference year, both
 * column-mapped and serialized, and settable only within the class or a subclass.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// Derives from EntityDataInfoBase, not ParametriIvaBase, so it declares its own Anno.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "ParametriIva" })]
    public class ParametriIvaSemplificato : EntityDataInfoBase
    {
        #region Proprietà mappate
        /// <summary>
        /// Dati IVA trimestrali
        /// </summary>
        [DataMember()]
        [Column(Name="IVATrimestrale")]
        public bool IvaTrimestrale { get; protected set; }
        #endregion

        #region Proprietà non mappate

        // Sits in the non-mapped region but carries the Anno column attribute.
        [DataMember()]
        [Column(Name = "Anno")]
        public Int16 Anno { get; protected set; }
        #endregion
        #region Costruttori
        public ParametriIvaSemplificato() { }
        #endregion
    }
}
