/*
 * Holds the result of closing due-date entries: closing totals, accounting section, Partita,
 * comment, Scadenze, and Irpef, Enasarco, Inps and Inail totals, each paired with a VB-suffixed
 * value that nothing here links to it.
 */
using System.Collections.Generic;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class ChiusuraScadenzeOutput
    {
       
        public decimal TotaleChiusura { get; set; }

        public decimal TotaleChiusuraVB { get; set; }
        
        public TipoSezioneContabile SezioneContabile { get; set; }
       
        public string Partita { get; set; }

        public string Commento { get; set; }

        public Pellarex.Scadenziario.Scadenze ScadenzeEDI { get; set; }

        public decimal TotaleIrpef { get; set; }
        
        public decimal TotaleIrpefVB { get; set; }

        public decimal TotaleEnasarco { get; set; }
        
        public decimal TotaleEnasarcoVB { get; set; }

        public decimal TotaleInps { get; set; }
        
        public decimal TotaleInpsVB { get; set; }

        public decimal TotaleInail { get; set; }
        
        public decimal TotaleInailVB { get; set; }

        /// <summary>
        /// These lists have no initializer, so they stay null until a caller assigns them.
        /// </summary>
        public List<Pellarex.Scadenziario.TotaliChiusuraPercipienti> TotaliChiusureIrpef { get; set; }

        public List<Pellarex.Scadenziario.TotaliChiusuraPercipienti> TotaliChiusureEnasarco { get; set; }
    }
}
