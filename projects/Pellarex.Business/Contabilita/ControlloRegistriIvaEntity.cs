/*
 * Holds the parameters of a report: a year, a period, a register type, a sectional code and a
 * description, each a serializable property. Every setter follows the same pattern. It compares
 * the new value with the backing field and, only when they differ, raises the changing
 * notification, stores the value and raises the changed notification. Assigning an equal value
 * therefore produces no events. Validation adds nothing beyond what the base class checks.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ControlloRegistriIvaEntity : Common.InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing field for Anno; as an Int16 it is 0 until assigned.
        /// </summary>
        private Int16 mAnno;
        /// <summary>
        /// Anno is listed under two DataParameter groups, LocationParameters and Formulas, unlike
        /// the other parameters here, which have at most one.
        /// </summary>
        [Required(Title = "Anno")]
        [DataParameter(Group = "LocationParameters"),
         DataParameter(Group = "Formulas")]
        [DataMember()]
        public Int16 Anno
        {
            get { return mAnno; }
            set
            {
                // The inequality guard suppresses notifications for an unchanged value; the
                // changing event goes out before the field is written and the changed event after
                // it.
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        private Int16 mPeriodo;
        [Required(Title = "Periodo")]
        [DataMember()]
        public Int16 Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        private TipoRegistro mTipoRegistroIva;
        [Required(Title = "Tipo Registro Iva")]
        [DataParameter(Group = "LocationParameters")]
        [DataMember()]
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
        /// <summary>
        /// SezionaleIva is the only parameter here without a Required attribute, so it can be left
        /// null.
        /// </summary>
        private String mSezionaleIva;
        [DataParameter(Group = "LocationParameters")]
        [DataMember()]
        public String SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                // String inequality compares contents, so assigning an equal string held in a
                // different instance raises no events.
                if (mSezionaleIva != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        private String mDescrizione;
        [DataMember()]
        public String Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Adds no checks of its own and only defers to the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
