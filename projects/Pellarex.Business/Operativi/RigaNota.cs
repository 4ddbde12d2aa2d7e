/*
 * Plain holder for a document id, line number, break id and the document's number and date, with
 * no mapping attributes.
 */
using System;

namespace Pellarex.Operativi
{
    public class RigaNota
    {
        public int IdDocumento { get; set; }
        public short NumeroRiga { get; set; }
        public int IdRottura { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime DataDocumento { get; set; }
    }
}
