/*
 * Holds the closing totals for six withholding and contribution types: IRPEF, Enasarco, INPS,
 * INAIL, and company-side INPS and INAIL. Each type has one decimal VB total and one list of
 * per-line closing totals. IRPEF and Enasarco use the richer TotaliChiusuraPercipientiExt entries,
 * while the other four use TotaliChiusuraPercipienti.
 */
using Pellarex.Scadenziario;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    public class DatiPercipienti
    {
        /// <summary>
        /// Starts all six lists empty rather than null, so callers can add entries straight away
        /// without null checks.
        /// </summary>
        public DatiPercipienti()
        {
            this.TotaliChiusuraIrpef = new List<TotaliChiusuraPercipientiExt>();
            this.TotaliChiusuraEnasarco = new List<TotaliChiusuraPercipientiExt>();
            this.TotaliChiusuraInps = new List<TotaliChiusuraPercipienti>();
            this.TotaliChiusuraInail = new List<TotaliChiusuraPercipienti>();
            this.TotaliChiusuraInpsAzienda = new List<TotaliChiusuraPercipienti>();
            this.TotaliChiusuraInailAzienda = new List<TotaliChiusuraPercipienti>();
        }

        [DataMember]
        public decimal TotaleIrpefVB { get; set; }

        [DataMember]
        public decimal TotaleEnasarcoVB { get; set; }

        [DataMember]
        public decimal TotaleInpsVB { get; set; }

        [DataMember]
        public decimal TotaleInailVB { get; set; }

        [DataMember]
        public decimal TotaleInpsAziendaVB { get; set; }

        [DataMember]
        public decimal TotaleInailAziendaVB { get; set; }

        [DataMember]
        public List<TotaliChiusuraPercipientiExt> TotaliChiusuraIrpef { get; set; }

        [DataMember]
        public List<TotaliChiusuraPercipientiExt> TotaliChiusuraEnasarco { get; set; }

        [DataMember]
        public List<TotaliChiusuraPercipienti> TotaliChiusuraInps { get; set; }

        [DataMember]
        public List<TotaliChiusuraPercipienti> TotaliChiusuraInail { get; set; }

        [DataMember]
        public List<TotaliChiusuraPercipienti> TotaliChiusuraInpsAzienda { get; set; }

        [DataMember]
        public List<TotaliChiusuraPercipienti> TotaliChiusuraInailAzienda { get; set; }
    }
}
