/*
 * Plain property bag for the result of decoding a bar code: the code type; the own, supplier and
 * customer article codes; the lot and the serial number, each with its id and production and
 * expiry dates; the unit of measure, quantity and unit value; and a MessageList.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    class DecodificaBarCodeResult
    {
        public Pellarex.Enum.TipoBarCode TipoBarCode { get; set; }
        
        public string Articolo { get; set; }

        public string ArticoloFornitore { get; set; }

        public string ArticoloCliente { get; set; }

        public int IdLotto { get; set; }

        public string Lotto { get; set; }

        /// <summary>
        /// The DateTime properties are non-nullable, so any that are never set hold
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DataProduzioneLotto { get; set; }

        public DateTime DataScadenzaLotto { get; set; }

        public int IdMatricola { get; set; }

        public string Matricola { get; set; }

        public DateTime DataProduzioneMatricola { get; set; }

        public DateTime DataScadenzaMatricola { get; set; }

        public string UnitaMisura { get; set; }

        public Decimal Quantita { get; set; }

        public Decimal ValoreUnitario { get; set; }

        public MessageList MessageList { get; set; }
    }
}
