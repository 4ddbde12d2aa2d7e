/*
 * Describes one closing total line for IRPEF or Enasarco: the account, its amount and VB amount,
 * and whether cost-centre and job analytic entries should be generated. It also holds the
 * balance-sheet section, the allocation model name and, for Enasarco, a registry id. Values are
 * set only through the two constructors or the public setters.
 */
using System.Runtime.Serialization;
using Enums = Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class TotaliChiusuraPercipientiExt
    {
        /// <summary>
        /// Leaves IdAnagraficaEnasarco at its default of 0, so use this overload for lines that are
        /// not linked to an Enasarco registry entry.
        /// </summary>
        public TotaliChiusuraPercipientiExt(string conto, decimal totale, decimal totaleVB, bool generaCdc, bool generaCom, Enums.SezioneBilancio sezioneBilancio, string modelloRiparto)
        {
            this.Conto = conto;
            this.Totale = totale;
            this.TotaleVB = totaleVB;
            this.GeneraAnaliticaCdc = generaCdc;
            this.GeneraAnaliticaCom = generaCom;
            this.SezioneBilancio = sezioneBilancio;
            this.ModelloRiparto = modelloRiparto;
        }

        /// <summary>
        /// Sets the same fields as the shorter overload and also records which Enasarco registry
        /// entry the line belongs to.
        /// </summary>
        public TotaliChiusuraPercipientiExt(string conto, decimal totale, decimal totaleVB, bool generaCdc, bool generaCom, Enums.SezioneBilancio sezioneBilancio, string modelloRiparto, int idAnagraficaEnasarco)
        {
            this.Conto = conto;
            this.Totale = totale;
            this.TotaleVB = totaleVB;
            this.GeneraAnaliticaCdc = generaCdc;
            this.GeneraAnaliticaCom = generaCom;
            this.SezioneBilancio = sezioneBilancio;
            this.ModelloRiparto = modelloRiparto;
            this.IdAnagraficaEnasarco = idAnagraficaEnasarco;
        }

        [DataMember]
        public string Conto { get; set; }

        [DataMember]
        public bool GeneraAnaliticaCdc { get; set; }

        [DataMember]
        public bool GeneraAnaliticaCom { get; set; }

        [DataMember]
        public Enums.SezioneBilancio SezioneBilancio { get; set; }

        [DataMember]
        public string ModelloRiparto { get; set; }

        [DataMember]
        public decimal Totale { get; set; }

        [DataMember]
        public decimal TotaleVB { get; set; }

        /// <summary>
        /// Stays 0 whenever the object is built with the seven-argument constructor.
        /// </summary>
        [DataMember]
        public int IdAnagraficaEnasarco { get; set; }
    }
}
