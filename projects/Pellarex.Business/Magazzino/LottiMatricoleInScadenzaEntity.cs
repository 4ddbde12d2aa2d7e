/*
 * Extends LottiMatricoleArticoliEntity with Deposito, DataRegistrazione, DataPresuntaConsegna,
 * TipoGiacenza and StatoScadenza, each tagged for the LocationParameters DataParameter group.
 * MagazzinoDaAggiornare is copied from an Esercizio through SetEsercizio. The notifying setters
 * raise changing and changed events only on an actual change.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LottiMatricoleInScadenzaEntity : LottiMatricoleArticoliEntity
    {
        public LottiMatricoleInScadenzaEntity():base()
        {

        }

        /// <summary>
        /// Only forwards to the base, so this class adds no checks of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        private string mDeposito;
        private DateTime mDataRegistrazione;

        private DateTime mDataPresuntaConsegna;

        private TipoDisponibile mTipoGiacenza;

        /// <summary>
        /// An auto-property without change notifications, unlike the others; it is serialized and
        /// filled by SetEsercizio.
        /// </summary>
        [DataMember]
        public bool MagazzinoDaAggiornare { get; set; }

        private StatoScadenzaDettaglio mStatoScadenza;

        /// <summary>
        /// Up to 10 characters, in the LocationParameters group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [StringLen(10)]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        /// <summary>
        /// Two DataParameter attributes place it in LocationParameters and, under the name
        /// DataConfrScadenza, in Formulas. DynamicDate gives AppDate as its DefaultValue. Without
        /// an assignment the field stays DateTime.MinValue.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas", Name = "DataConfrScadenza")]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Has no DynamicDate default, so it stays DateTime.MinValue until set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataPresuntaConsegna
        {
            get { return mDataPresuntaConsegna; }
            set
            {
                if (mDataPresuntaConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresuntaConsegna");
                    mDataPresuntaConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresuntaConsegna");
                }
            }
        }

        [DataMember]

        [DataParameter(Group = "LocationParameters")]
        public TipoDisponibile TipoGiacenza
        {
            get { return mTipoGiacenza; }
            set
            {
                if (mTipoGiacenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoGiacenza");
                    mTipoGiacenza = value;
                    RaiseNotifyPropertyChanged("TipoGiacenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public StatoScadenzaDettaglio StatoScadenza
        {
            get { return mStatoScadenza; }
            set
            {
                if (mStatoScadenza != value)
                {
                    RaiseNotifyPropertyChanging("StatoScadenza");
                    mStatoScadenza = value;
                    RaiseNotifyPropertyChanged("StatoScadenza");
                }
            }
        }

        /// <summary>
        /// Assigns the auto-property directly, so no notification fires; a null esercizio throws
        /// NullReferenceException.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }
    }
}
