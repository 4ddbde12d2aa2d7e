/*
 * Holds VAT settings, each property mapped by its Column attribute and exposed for serialization
 * through DataMember, with protected setters so only this class or a subclass can assign them. The
 * class is tagged with the ParametriIva card item. Its one computed member, Periodo, derives the
 * VAT settlement period from the month of DataIva and the quarterly flag.
 */
namespace Pellarex.Common
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new[]
        {
            "ParametriIva",
        })]
    public class ParametriIva : ParametriIvaBase
    {
        #region Dichiarazione

        [DataMember]
        [Column(Name = "DataIva")]
        public DateTime DataIva { get; protected set; }

        [DataMember]
        [Column(Name = "IVATrimestrale")]
        public Boolean IvaTrimestrale { get; protected set; }

        /// <summary>
        /// Ritorna il periodo di liquidazione IVA
        /// </summary>
        public short Periodo
        {
            // Returns the month of DataIva (1 to 12) as is when IvaTrimestrale is false. When it
            // is true, the month is raised to the last month of its quarter, so 2 gives 3, 5 gives
            // 6, 9 gives 9 and 10 gives 12. An unassigned DataIva is DateTime.MinValue, month 1,
            // so the result is 1, or 3 if quarterly.
            get
            {
                var periodo = (short)DataIva.Month;

                if (IvaTrimestrale)
                {
                    if (periodo < 4)
                        periodo = 3;
                    else if (periodo < 7)
                        periodo = 6;
                    else if (periodo < 10)
                        periodo = 9;
                    else
                        periodo = 12;
                }

                return periodo;
            }
        }
        #endregion

        #region Credito Anno Precedente
        [DataMember]
        [Column(Name = "CreditoAnnoPrec")]
        public decimal CreditoAnnoPrecedente { get; protected set; }
        #endregion

        #region RegimeIvaMargine
        [DataMember]
        [Column(Name = "TipoRegimeIVAMargine")]
        public RegimeIvaMargine RegimeIvaMargine { get; protected set; }
        #endregion

        #region PlafondDaProvvisorie
        /// <summary>
        /// Plafond calcolato su provvisorie
        /// </summary>
        [DataMember]
        [Column(Name = "PlafondDaProvvisorie")]
        public bool PlafondDaProvvisorie { get; protected set; }
        #endregion
    }
}
