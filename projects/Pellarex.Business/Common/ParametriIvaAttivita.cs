/*
 * Holds VAT parameters for one activity, adding the activity code to the year, prorata and plafond
 * values inherited from ParametriIvaBase, all with protected setters.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "AttivitaSeparate" })]
    public class ParametriIvaAttivita : ParametriIvaBase
    {
        #region Proprietà mappate
        /// <summary>
        /// Codice della attività
        /// </summary>
        [DataMember()]
        [Column(Name = "CodAttivita")]
        public string CodAttivita { get; protected set; }
        #endregion


        #region Costruttori
        // Leaves CodAttivita null and all inherited values at their defaults.
        public ParametriIvaAttivita() { }
        #endregion
    }
}
