/*
 * Report filter for received DDTs. The constructor fixes TipoDocumento to DDTRicevuto, and the
 * class adds a warehouse-fulfilment status plus two flags that limit the list to open documents or
 * open rows. Every setter follows one pattern: it returns early when the value is unchanged,
 * otherwise it raises PropertyChanging, stores the value, then raises PropertyChanged. The
 * property names come from MetaData.BusinessObjects.ElencoDDTRicevutoReport.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ElencoDDTRicevutoReportEntity : ElencoDocumentiRicevutiReportEntity
    {
        #region field

        private int mStatoMagazzino;
        private bool mSoloDocumentiAperti;
        private bool mSoloRigheAperte;

        #endregion

        /// <summary>
        /// Fixing the type here means every instance made with new starts on received DDTs; the
        /// tables come from the inherited base.
        /// </summary>
        public ElencoDDTRicevutoReportEntity()
        {
            TipoDocumento = Pellarex.Enum.TipologiaDocumento.DDTRicevuto;
        }

        #region DataMember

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
                    // Changing is raised before the field is written and Changed after it, so
                    // listeners of the first event still read the old value and listeners of the
                    // second read the new one.
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDDTRicevutoReport.StatoMagazzino.Name);
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDDTRicevutoReport.StatoMagazzino.Name);
                }
            }
        }

        [DataMember]
        public bool SoloDocumentiAperti
        {
            get
            {
                return mSoloDocumentiAperti;
            }
            set
            {
                if (mSoloDocumentiAperti != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDDTRicevutoReport.SoloDocumentiAperti.Name);
                    mSoloDocumentiAperti = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDDTRicevutoReport.SoloDocumentiAperti.Name);
                }
            }
        }

        [DataMember]
        public bool SoloRigheAperte
        {
            get
            {
                return mSoloRigheAperte;
            }
            set
            {
                if (mSoloRigheAperte != value)
                {
                    RaiseNotifyPropertyChanging(MetaData.BusinessObjects.ElencoDDTRicevutoReport.SoloRigheAperte.Name);
                    mSoloRigheAperte = value;
                    RaiseNotifyPropertyChanged(MetaData.BusinessObjects.ElencoDDTRicevutoReport.SoloRigheAperte.Name);
                }
            }
        }

        #endregion

        /// <summary>
        /// No validation: nothing is added to messageList for these filters, whatever their values.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
