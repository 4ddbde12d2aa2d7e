/*
 * Holds one row of figures keyed by Anno, Periodo, TipoLiquidazioneIva and TipoRegistro, with six
 * Decimal amounts, as a data-contract entity whose public properties are all DataMembers. Each
 * property keeps its value in a private field. Each setter first compares the new value with the
 * stored one. Only when they differ does it raise the changing notification, store the value, then
 * raise the changed notification. No property reads or updates another, so every amount is
 * whatever a caller last assigned.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class DettaglioLiquidazioneEntity : AbstractModalEntity
    {
        /// <summary>
        /// Int16 limits Anno to -32768..32767, and an unset instance holds 0; the same holds for
        /// mPeriodo.
        /// </summary>
        private Int16 mAnno;
        [DataMember]
		public Int16 Anno
		{
			get { return mAnno; }
			set
			{
				// Assigning the value already stored raises neither notification, so handlers see
				// only real changes; the changing call runs while mAnno still holds the old value.
				if (mAnno != value)
				{
					RaiseNotifyPropertyChanging("Anno");
					mAnno = value; 
					RaiseNotifyPropertyChanged("Anno");
				}
			}
		}

        private Int16 mPeriodo;
        [DataMember]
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

        /// <summary>
        /// Enum values compare by their underlying number, so a numeric value cast to
        /// TipoLiquidazioneIva is stored whether or not it names a defined member.
        /// </summary>
        private TipoLiquidazioneIva mTipoLiquidazioneIva;
        [DataMember]
        public TipoLiquidazioneIva TipoLiquidazioneIva
        {
            get { return mTipoLiquidazioneIva; }
            set
            {
                if (mTipoLiquidazioneIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoLiquidazioneIva");
                    mTipoLiquidazioneIva = value;
                    RaiseNotifyPropertyChanged("TipoLiquidazioneIva");
                }
            }
        }

        private TipoRegistro mTipoRegistro;
        [DataMember]
        public TipoRegistro TipoRegistro
        {
            get { return mTipoRegistro; }
            set
            {
                if (mTipoRegistro != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistro");
                    mTipoRegistro = value;
                    RaiseNotifyPropertyChanged("TipoRegistro");
                }
            }
        }
    

        /// <summary>
        /// Decimal equality ignores scale: with 1.0 stored, assigning 1.00 compares equal, so
        /// nothing is raised and mPrima keeps 1.0 with its one decimal place. Every Decimal
        /// property here behaves the same.
        /// </summary>
        private Decimal mPrima;
        [DataMember]
        public Decimal Prima
        {
            get { return mPrima; }
            set
            {
                if (mPrima != value)
                {
                    RaiseNotifyPropertyChanging("Prima");
                    mPrima = value;
                    RaiseNotifyPropertyChanged("Prima");
                }
            }
        }

        private Decimal mDurante;
        [DataMember]
        public Decimal Durante
        {
            get { return mDurante; }
            set
            {
                if (mDurante != value)
                {
                    RaiseNotifyPropertyChanging("Durante");
                    mDurante = value;
                    RaiseNotifyPropertyChanged("Durante");
                }
            }
        }

        private Decimal mDopo;
        [DataMember]
        public Decimal Dopo
        {
            get { return mDopo; }
            set
            {
                if (mDopo != value)
                {
                    RaiseNotifyPropertyChanging("Dopo");
                    mDopo = value;
                    RaiseNotifyPropertyChanged("Dopo");
                }
            }
        }

        private Decimal mInSospensione;
        [DataMember]
        public Decimal InSospensione
        {
            get { return mInSospensione; }
            set
            {
                if (mInSospensione != value)
                {
                    RaiseNotifyPropertyChanging("InSospensione");
                    mInSospensione = value;
                    RaiseNotifyPropertyChanged("InSospensione");
                }
            }
        }

        private Decimal mAlMargine;
        [DataMember]
        public Decimal AlMargine
        {
            get { return mAlMargine; }
            set
            {
                if (mAlMargine != value)
                {
                    RaiseNotifyPropertyChanging("AlMargine");
                    mAlMargine = value;
                    RaiseNotifyPropertyChanged("AlMargine");
                }
            }
        }

        /// <summary>
        /// Totale is not computed from Prima, Durante, Dopo, InSospensione or AlMargine; changing
        /// them leaves it as last assigned.
        /// </summary>
        private Decimal mTotale;
        [DataMember]
        public Decimal Totale
        {
            get { return mTotale; }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

    }
}
