/*
 * Carries the totals for one account: its code, two decimal totals, two analytic flags, a
 * SezioneBilancio, a riparto model code and a currency code. Optionally it also carries an
 * IdAnagraficaEnasarco and a comment/partita pair. Four constructors each assign the shared eight
 * values and differ only in which extras they set. Any extra not passed keeps its default: 0 for
 * IdAnagraficaEnasarco, null for Commento and Partita. Unlike the row classes, it has plain
 * auto-properties with no change notification and no column mapping.
 */
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    /// <summary>
    /// There is no parameterless constructor. DataContractSerializer builds instances without
    /// running any constructor, so deserialization still works and members missing from the data
    /// stay at their defaults.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
	public class TotaliChiusuraPercipienti
	{
        /// <summary>
        /// Sets only the shared eight values. IdAnagraficaEnasarco stays 0, and Commento and
        /// Partita stay null.
        /// </summary>
        public TotaliChiusuraPercipienti(string conto, decimal totale, decimal totaleVB, bool generaCdc,
                                         bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto,
                                         string codDivisa)
		{
            Conto = conto;
            Totale = totale;
            TotaleVB = totaleVB;
            // generaCdc feeds GeneraAnaliticaCdc and generaCom feeds GeneraAnaliticaCom. Parameter
            // names and property names differ.
            this.GeneraAnaliticaCdc = generaCdc;
            this.GeneraAnaliticaCom = generaCom;
            this.SezioneBilancio = sezioneBilancio;
            this.ModelloRiparto = modelloRiparto;
            this.Divisa = codDivisa;
		}

        /// <summary>
        /// Commento comes before partita, and both are strings. Swapping the two arguments still
        /// compiles and silently puts each value in the other property.
        /// </summary>
        public TotaliChiusuraPercipienti(string conto, decimal totale, decimal totaleVB, bool generaCdc,
                                         bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto,
                                         string codDivisa,string commento,string partita)
        {
            Conto = conto;
            Totale = totale;
            TotaleVB = totaleVB;
            this.GeneraAnaliticaCdc = generaCdc;
            this.GeneraAnaliticaCom = generaCom;
            this.SezioneBilancio = sezioneBilancio;
            this.ModelloRiparto = modelloRiparto;
            this.Divisa = codDivisa;
            this.Partita = partita;
            this.Commento = commento;
        }

        /// <summary>
        /// Sets the Enasarco id but leaves Commento and Partita null.
        /// </summary>
        public TotaliChiusuraPercipienti(string conto, decimal totale, decimal totaleVB, bool generaCdc, 
                                         bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto,
                                         string codDivisa,int idAnagraficaEnasarco)
        {
            Conto = conto;
            Totale = totale;
            TotaleVB = totaleVB;
            this.GeneraAnaliticaCdc = generaCdc;
            this.GeneraAnaliticaCom = generaCom;
            this.SezioneBilancio = sezioneBilancio;
            this.ModelloRiparto = modelloRiparto;
            this.Divisa = codDivisa;
            this.IdAnagraficaEnasarco = idAnagraficaEnasarco;
        }
        /// <summary>
        /// The only constructor that assigns all eleven properties. The comment/partita order
        /// matches the second constructor.
        /// </summary>
        public TotaliChiusuraPercipienti(string conto, decimal totale, decimal totaleVB, bool generaCdc,
                                         bool generaCom, SezioneBilancio sezioneBilancio, string modelloRiparto,
                                         string codDivisa, int idAnagraficaEnasarco,string commento,string partita)
        {
            Conto = conto;
            Totale = totale;
            TotaleVB = totaleVB;
            this.GeneraAnaliticaCdc = generaCdc;
            this.GeneraAnaliticaCom = generaCom;
            this.SezioneBilancio = sezioneBilancio;
            this.ModelloRiparto = modelloRiparto;
            this.Divisa = codDivisa;
            this.IdAnagraficaEnasarco = idAnagraficaEnasarco;
            this.Commento = commento;
            this.Partita = partita;
        }

        [DataMember]
        public string Conto { get; set; }
        [DataMember]
        public bool GeneraAnaliticaCdc { get; set; }
        [DataMember]
        public bool GeneraAnaliticaCom { get; set; }
        [DataMember]
        public SezioneBilancio SezioneBilancio { get; set; }
        [DataMember]
        public string ModelloRiparto { get; set; }
        [DataMember]
        public decimal Totale { get; set; }
        [DataMember]
        public decimal TotaleVB { get; set; }
        [DataMember]
        public string Divisa { get; set; }
        [DataMember]
        public int IdAnagraficaEnasarco { get; set; }   //utile per l'enasarco
        [DataMember]
        public string Commento { get; set; }
        [DataMember]
        public string Partita { get; set; }
    }
}
