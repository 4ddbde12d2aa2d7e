/*
 * Holds a currency code, a fixing date and value, a document fixing and a propagation flag, each
 * behind a setter that raises Changing then Changed only on a real change, plus two plain
 * auto-properties. OnIsValid extends the base validation with two independent checks on DataFixing
 * and Fixing, so a call can add either error, both or neither.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    public class RicalcolaFixingEntity : AbstractModalEntity
    {
        #region Members
        private String mDivisa;
        private DateTime mDataFixing;
        private Decimal mFixing;
        private Decimal mFixingDocumento;
        private Boolean mPropagaFixing;
        #endregion

        #region Contructor

        public RicalcolaFixingEntity()
            :base()
        {
        }
        #endregion

        #region Override

        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so their messages come before the two added here; the checks
            // below do not depend on each other, so a missing date and a zero fixing yield two
            // errors.
            base.OnIsValid(messageList);

            // A new instance leaves DataFixing at default(DateTime); whether that alone trips this
            // check depends on the value DBHelper.NullDateValue holds.
            if (DataFixing == DBHelper.NullDateValue)
            {
                messageList.Add(new MessageItem("Impostare una data di Fixing.", -1, MessageType.Error));
            }

            // Only an exact zero is rejected; decimal equality ignores scale, so 0.00m also
            // matches, while a negative value passes this check.
            if (Fixing == 0)
            {
                messageList.Add(new MessageItem("Impostare il Fixing.", -1, MessageType.Error));
            }
        }
        #endregion

        #region Extra Property

        /// <summary>
        /// CambioEDI is a plain auto-property, so assigning it raises no change notification.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; set; }

        [DataMember]
        public String Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMember]
        public DateTime DataFixing
        {
            get { return mDataFixing; }
            set
            {
                if (mDataFixing != value)
                {
                    RaiseNotifyPropertyChanging("DataFixing");
                    mDataFixing = value;
                    RaiseNotifyPropertyChanged("DataFixing");
                }
            }
        }

        [DataMember]
        public Decimal Fixing
        {
            get { return mFixing; }
            set
            {
                if (mFixing != value)
                {
                    RaiseNotifyPropertyChanging("Fixing");
                    mFixing = value;
                    RaiseNotifyPropertyChanged("Fixing");
                }
            }
        }

        [DataMember]
        public Decimal FixingDocumento
        {
            get { return mFixingDocumento; }
            set
            {
                if (mFixingDocumento != value)
                {
                    RaiseNotifyPropertyChanging("FixingDocumento");
                    mFixingDocumento = value;
                    RaiseNotifyPropertyChanged("FixingDocumento");
                }
            }
        }

        [DataMember]
        public Boolean PropagaFixing
        {
            get { return mPropagaFixing; }
            set
            {
                if (mPropagaFixing != value)
                {
                    RaiseNotifyPropertyChanging("PropagaFixing");
                    mPropagaFixing = value;
                    RaiseNotifyPropertyChanged("PropagaFixing");
                }
            }
        }

        /// <summary>
        /// The only property here without a DataMember attribute; like CambioEDI, it raises no
        /// change notification.
        /// </summary>
        public Boolean ControlloPropagazione { get; set; }
        #endregion
    }
}
