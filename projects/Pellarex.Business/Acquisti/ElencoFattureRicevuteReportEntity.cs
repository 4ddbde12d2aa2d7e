/*
 * Report filter for received invoices. The constructor sets TipoDocumento to FatturaRicevuta, and
 * the class adds integer filters for registration status and warehouse-fulfilment status, each
 * with a setter that notifies only on a real change. Tables, document family and the supplier
 * registry come from the received-documents base.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoFattureRicevuteReportEntity : ElencoDocumentiRicevutiReportEntity
    {
        #region field

        private int mStatoRegistrazione;
        private int mStatoMagazzino;

        #endregion

        public ElencoFattureRicevuteReportEntity()
        {
            TipoDocumento = Pellarex.Enum.TipologiaDocumento.FatturaRicevuta;
        }

        #region DataMember

        /// <summary>
        /// As an int, the registration status starts at 0; how 0 is treated as a filter is left to
        /// the code that builds the report.
        /// </summary>
        [DataMember]
        public int StatoRegistrazione
        {
            get
            {
                return mStatoRegistrazione;
            }
            set
            {
                if (mStatoRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoFattureRicevuteReport.StatoRegistrazione.Name);
                    mStatoRegistrazione = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoFattureRicevuteReport.StatoRegistrazione.Name);
                }
            }
        }

        /// <summary>
        /// stato di evasione magazzino
        /// </summary>
        [DataMember]
        public int StatoMagazzino
        {
            get
            {
                return mStatoMagazzino;
            }
            set
            {
                if (mStatoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoFattureRicevuteReport.StatoMagazzino.Name);
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoFattureRicevuteReport.StatoMagazzino.Name);
                }
            }
        }

        #endregion

        /// <summary>
        /// No validation rules: an unset status simply stays 0.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
