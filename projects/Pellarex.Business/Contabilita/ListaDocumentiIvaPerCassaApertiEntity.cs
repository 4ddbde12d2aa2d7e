/*
 * Holds report parameters: a date range, a register type, an account type and an account id, built
 * on InvioMailBaseReportEntity. Each of these sits behind a setter that raises changing and
 * changed notifications only when the new value differs from the stored one. DallaData, AllaData,
 * TipoRegistroIva and IdAnagrafica carry DataParameter in the LocationParameters group, while
 * TipoConto and DataInizioSplitPayment do not.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListaDocumentiIvaPerCassaApertiEntity : InvioMailBaseReportEntity
    {
        public ListaDocumentiIvaPerCassaApertiEntity() : base()
        {

        }

        private DateTime mDallaData;
        [DataMember]
        [DynamicDate(DefaultValue = default(DynamicDateValues))]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DallaData
        {
            get { return mDallaData; }
            set
            {
                // Comparing first means that assigning the same date raises no notifications. The
                // changing event fires before the field is written and the changed event fires
                // after, so listeners see the old value and then the new one.
                if (mDallaData != value)
                {
                    RaiseNotifyPropertyChanging("DallaData");
                    mDallaData = value;
                    RaiseNotifyPropertyChanged("DallaData");
                }
            }
        }

        private DateTime mAllaData;
        [DataMember]
        [Required(Title = "Alla Data")]
        [DynamicDate(DefaultValue = default(DynamicDateValues))]
        [DataParameter(Group = "LocationParameters")]
        public DateTime AllaData
        {
            get { return mAllaData; }
            set
            {
                if (mAllaData != value)
                {
                    RaiseNotifyPropertyChanging("AllaData");
                    mAllaData = value;
                    RaiseNotifyPropertyChanged("AllaData");
                }
            }
        }

        private TipoRegistro mTipoRegistroIva;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [Required]
        public TipoRegistro TipoRegistroIva
        {
            get { return mTipoRegistroIva; }
            set
            {
                if (mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIva");
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIva");
                }
            }
        }

        private TipoAnagraficaOperativa mTipoConto;
        [DataMember]
        public TipoAnagraficaOperativa TipoConto
        {
            get { return mTipoConto; }
            set
            {
                if (mTipoConto != value)
                {
                    RaiseNotifyPropertyChanging("TipoConto");
                    mTipoConto = value;
                    RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember]
        [DataParameter(Group = "LocationParameters")]

        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notifications, unlike the other
        /// properties of this class.
        /// </summary>
        [DataMember]
        public DateTime DataInizioSplitPayment { get; set; }

        /// <summary>
        /// Adds no checks of its own; the outcome is whatever the base validation puts into
        /// messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
