/*
 * Report filter for received credit notes. It mirrors the received-invoice filter: the constructor
 * sets TipoDocumento to NotaDiCreditoRicevuta, and the class adds registration and
 * warehouse-fulfilment statuses. Notification names come from the
 * ElencoNoteDiCreditoRicevuteReport metadata, and tables, family and supplier registry are
 * inherited.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoNoteDiCreditoRicevuteReportEntity : ElencoDocumentiRicevutiReportEntity
    {
        #region field

        private int mStatoRegistrazione;
        private int mStatoMagazzino;

        #endregion

        public ElencoNoteDiCreditoRicevuteReportEntity()
        {
            TipoDocumento = Pellarex.Enum.TipologiaDocumento.NotaDiCreditoRicevuta;
        }

        #region DataMember

        [DataMember]
        public int StatoRegistrazione
        {
            get
            {
                return mStatoRegistrazione;
            }
            set
            {
                // The early return on an unchanged value means that a binding writing back the
                // same status raises no further events.
                if (mStatoRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoNoteDiCreditoRicevuteReport.StatoRegistrazione.Name);
                    mStatoRegistrazione = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoNoteDiCreditoRicevuteReport.StatoRegistrazione.Name);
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
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoNoteDiCreditoRicevuteReport.StatoMagazzino.Name);
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoNoteDiCreditoRicevuteReport.StatoMagazzino.Name);
                }
            }
        }

        #endregion

        /// <summary>
        /// Empty validation: no status value is rejected here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
