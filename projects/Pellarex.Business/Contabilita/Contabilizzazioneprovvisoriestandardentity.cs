/*
 * Extends ContabilizzazioneProvvisorieEntity with six serializable data members: the Provvisorie
 * table, CausaleContabile, TipiMovimenti, TipoControparte, Controparte and TipoPrimaNota. Every
 * setter follows one pattern: it skips an unchanged value, and otherwise raises the changing
 * notification, assigns the backing field, then raises the changed notification. Validation runs
 * the base rules and then adds one check, which requires DataContabilizzazione in the Impostazioni
 * state when CambiaDataReg is set.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContabilizzazioneProvvisorieStandardEntity : ContabilizzazioneProvvisorieEntity
    {
        private TempTable mProvvisorie;
        private string mCausaleContabile;
        private Int32 mTipiMovimenti;
        private Pellarex.Enum.TipoAnagraficaOperativa mTipoControparte;
        private Int32 mControparte;
        private Pellarex.Enum.TipoPrimaNotaContabileDoc mTipoPrimaNota;

        [System.Runtime.Serialization.DataMember]
        public TempTable Provvisorie
        {
            get { return mProvvisorie; }
            set
            {
                // For a TempTable, != uses whatever equality that type defines, which is reference
                // equality unless it is overloaded. A different instance with identical content
                // would then still raise both notifications.
                if(mProvvisorie!=value)
                {
                    RaiseNotifyPropertyChanging("Provvisorie");
                    mProvvisorie = value;
                    RaiseNotifyPropertyChanged("Provvisorie");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public string CausaleContabile
        {
            get { return mCausaleContabile; }
            set
            {
                // String != compares by value, so assigning "A" over "A" raises nothing, while
                // going from null to "" counts as a change.
                if (mCausaleContabile != value)
                {
                    RaiseNotifyPropertyChanging("CausaleContabile");
                    mCausaleContabile = value;
                    RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public Int32 TipiMovimenti
        {
            get { return mTipiMovimenti; }
            set
            {
                if (mTipiMovimenti != value)
                {
                    RaiseNotifyPropertyChanging("TipiMovimenti");
                    mTipiMovimenti = value;
                    RaiseNotifyPropertyChanged("TipiMovimenti");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public Pellarex.Enum.TipoAnagraficaOperativa TipoControparte
        {
            get { return mTipoControparte; }
            set
            {
                if (mTipoControparte != value)
                {
                    RaiseNotifyPropertyChanging("TipoControparte");
                    mTipoControparte = value;
                    RaiseNotifyPropertyChanged("TipoControparte");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public Int32 Controparte
        {
            get { return mControparte; }
            set
            {
                if (mControparte != value)
                {
                    RaiseNotifyPropertyChanging("Controparte");
                    mControparte = value;
                    RaiseNotifyPropertyChanged("Controparte");
                }
            }
        }
        [System.Runtime.Serialization.DataMember]
        public Pellarex.Enum.TipoPrimaNotaContabileDoc TipoPrimaNota
        {
            get { return mTipoPrimaNota; }
            set
            {
                if (mTipoPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimaNota");
                    mTipoPrimaNota = value;
                    RaiseNotifyPropertyChanged("TipoPrimaNota");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // The base rules run first, so their messages come before this one in messageList.
            // This override only adds messages and never removes them.
            base.OnIsValid(messageList);

            // All three conditions must hold. In any other state, or with CambiaDataReg false, an
            // empty DataContabilizzazione passes. DBHelper.IsNullDate decides what counts as
            // empty.
            if (CurrentState == "Impostazioni" && this.CambiaDataReg && DBHelper.IsNullDate(this.DataContabilizzazione))
            {
                messageList.Add(new MessageItem("Compilare la Data Contabilizzazione", -1, "DataContabilizzazione"));
            }

        }
    }
}
