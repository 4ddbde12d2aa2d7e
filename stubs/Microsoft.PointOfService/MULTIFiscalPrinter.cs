// Stand-in for MULTIFiscalPrinter of the RCH Group UPOS wrapper (namespace
// Microsoft.PointOfService.RCHGROUP.UPOS, a fiscal-printer driver over Microsoft POS for .NET),
// which no registry serves. Only the members GestioneCassaRCH (021) calls are declared. No printer
// is attached here: opening does nothing and every DirectIO2 command gets a blank reply, which
// the caller's handshake reads as "Cassa Non Connessa"; no LAN socket event is ever raised.
using System;

namespace Microsoft.PointOfService.RCHGROUP.UPOS
{
    public class MULTIFiscalPrinter
    {
        /// <summary>
        /// Printer models the wrapper can drive.
        /// </summary>
        public enum CurrentECRModels
        {
            Epson_TMU950,
            Epson_TMU220,
            Epson_TMT88III_TMT70II,
            Epson_TMT90,
            Epson_TMT70,
            Epson_TMU675,
            Ditron_Punch,
            Epson_FP90,
        }

        /// <summary>
        /// Reply of a DirectIO2 command; Obj holds the text the printer sent back.
        /// </summary>
        public class DirectIOData2
        {
            public object Obj { get; set; }
        }

        public delegate void LANSocketEventHandler(string Messaggio);

        /// <summary>
        /// Raised by a printer on LAN when its socket reports; never raised here.
        /// </summary>
        public event LANSocketEventHandler LANSocketEvent;

        public CurrentECRModels ECRModels { get; set; }
        public string ECRPortCOM { get; set; }
        public int ECRBaudRateCOM { get; set; }
        public bool FormMode { get; set; }
        public bool OldProtocol { get; set; }
        public bool USBComMode { get; set; }
        public bool IsLAN { get; set; }
        public bool IsServer { get; set; }

        public void Open()
        {
        }

        public void OpenIP(string indirizzoIP, string porta)
        {
        }

        public void Close()
        {
        }

        /// <summary>
        /// Sends a text command; with no printer attached the reply is blank.
        /// </summary>
        public DirectIOData2 DirectIO2(int command, int data, string obj)
        {
            return new DirectIOData2 { Obj = string.Empty };
        }
    }
}
