/*
 * Carries the input for the SEPA XML generators: company identity and address, its bank, the
 * RigaTemporaneoDistinte row and the transfer or direct-debit rows. Also defines a StringWriter
 * that reports UTF-8.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;

namespace Pellarex.Distinte
{
    public class GenerazioneFileSEPAInfo
    {
        /// <summary>
        /// The credit-transfer generator reads Bonifici; the direct-debit generator reads Distinte.
        /// </summary>
        public List<RigaTemporaneoBonifici> Bonifici { get; set; }
        public List<RigaGenerazioneDistinte> Distinte { get; set; }
        public BancaDitta BancaDitta { get; set; }
        public RigaTemporaneoDistinte RigaTemporaneoDistinte { get; set; }
        public String RagioneSociale { get; set; }
        public String PartitaIVA { get; set; }
        public String CodiceFiscale { get; set; }
        public String Indirizzo { get; set; }
        public String Citta { get; set; }
        public Boolean BonificoEstero { get; set; }
        public String Indirizzo2 { get; set; }
    }

    /// <summary>
    /// Reports UTF-8 as its Encoding, so an XmlWriter over it declares utf-8 instead of the
    /// StringWriter default, utf-16.
    /// </summary>
    public class StringWriterUtf8 : System.IO.StringWriter
    {
        public StringWriterUtf8(System.Text.StringBuilder sb) : base(sb) { }
        public override System.Text.Encoding Encoding { get { return System.Text.Encoding.UTF8; } }
    }
}
