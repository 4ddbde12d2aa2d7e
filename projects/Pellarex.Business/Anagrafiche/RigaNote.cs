/*
 * Holds one note row of an anagrafica record, with the note id and text, the row number, a set of
 * boolean flags for document kinds, and an IdTilby value, as a data-contract entity mapped to
 * columns. Setters share one pattern: if the value differs from the field, they raise the
 * inherited changing notification, assign, then raise the changed notification under the property
 * name. Several properties map to columns with different names, so property name, field name and
 * column name must be checked separately when renaming.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaNote : AbstractUpdatableEntity
    {
        #region Private Members

        /// <summary>
        /// All flags start false and each is set independently; nothing here requires at least one,
        /// or only one, of them to be true.
        /// </summary>
        private bool mDdt;
        private bool mFattura;
        /// <summary>
        /// Field names differ from their properties: mAnagrafica backs Anagrafica and mNota backs
        /// IdNota.
        /// </summary>
        private Int32 mAnagrafica;
        private Int32 mNota;
        private String mDescrizioneNota;
        private bool mNotaAccredito;
        private Int16 mNumeroRiga;
        private bool mOrdineFornitore;
        private bool mRichiestaOffertaFornitore;
        private bool mOfferte;
        private bool mOrdiniCliente;
        private bool mRicevutaFiscale;
        private Int32 mIdTilby;
        #endregion

        #region Constructor

        public RigaNote()
        {

        }

        #endregion

        #region Public Properties

        [DataMember]
        [Column(Name = "Ddt")]
        public bool Ddt
        {
            get { return mDdt; }
            set
            {
                if (mDdt != value)
                {
                    RaiseNotifyPropertyChanging("Ddt");
                    mDdt = value;
                    RaiseNotifyPropertyChanged("Ddt");
                }
            }
        }

        [DataMember]
        [Column(Name = "Fattura")]
        public bool Fattura
        {
            get { return mFattura; }
            set
            {
                if (mFattura != value)
                {
                    RaiseNotifyPropertyChanging("Fattura");
                    mFattura = value;
                    RaiseNotifyPropertyChanged("Fattura");
                }
            }
        }

        /// <summary>
        /// Property Anagrafica maps to column IdAnagrafica and notifies as "Anagrafica", unlike the
        /// other rows, which expose IdAnagrafica.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 Anagrafica
        {
            get { return mAnagrafica; }
            set
            {
                if (mAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("Anagrafica");
                    mAnagrafica = value;
                    RaiseNotifyPropertyChanged("Anagrafica");
                }
            }
        }

        /// <summary>
        /// Notifies as "IdNota", but the backing field is mNota.
        /// </summary>
        [DataMember]
        [Column(Name = "IdNota")]
        public Int32 IdNota
        {
            get { return mNota; }
            set
            {
                if (mNota != value)
                {
                    RaiseNotifyPropertyChanging("IdNota");
                    mNota = value;
                    RaiseNotifyPropertyChanged("IdNota");
                }
            }
        }

        /// <summary>
        /// The text maps to column "Nota" while the id maps to "IdNota", so the column named Nota
        /// holds the description, not the id.
        /// </summary>
        [DataMember]
        [Column(Name = "Nota")]
        public String DescrizioneNota
        {
            get { return mDescrizioneNota; }
            set
            {
                // String != compares contents; replacing null with "" counts as a change and
                // raises both notifications.
                if (mDescrizioneNota != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneNota");
                    mDescrizioneNota = value;
                    RaiseNotifyPropertyChanged("DescrizioneNota");
                }
            }
        }

        /// <summary>
        /// The column NotaAcc is abbreviated while the notification uses "NotaAccredito".
        /// </summary>
        [DataMember]
        [Column(Name = "NotaAcc")]
        public bool NotaAccredito
        {
            get { return mNotaAccredito; }
            set
            {
                if (mNotaAccredito != value)
                {
                    RaiseNotifyPropertyChanging("NotaAccredito");
                    mNotaAccredito = value;
                    RaiseNotifyPropertyChanged("NotaAccredito");
                }
            }
        }

        /// <summary>
        /// Int16 row number mapped to column NrRiga, so values are limited to 32767; it notifies as
        /// "NumeroRiga".
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int16 NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Maps to OrdFor; like RichOffForn and RicFisc below, the column name does not match the
        /// property name used in notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "OrdFor")]
        public bool OrdineFornitore
        {
            get { return mOrdineFornitore; }
            set
            {
                if (mOrdineFornitore != value)
                {
                    RaiseNotifyPropertyChanging("OrdineFornitore");
                    mOrdineFornitore = value;
                    RaiseNotifyPropertyChanged("OrdineFornitore");
                }
            }
        }

        [DataMember]
        [Column(Name = "RichOffForn")]
        public bool RichiestaOffertaFornitore
        {
            get { return mRichiestaOffertaFornitore; }
            set
            {
                if (mRichiestaOffertaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("RichiestaOffertaFornitore");
                    mRichiestaOffertaFornitore = value;
                    RaiseNotifyPropertyChanged("RichiestaOffertaFornitore");
                }
            }
        }

        [DataMember]
        [Column(Name = "Offerte")]
        public bool Offerte
        {
            get { return mOfferte; }
            set
            {
                if (mOfferte != value)
                {
                    RaiseNotifyPropertyChanging("Offerte");
                    mOfferte = value;
                    RaiseNotifyPropertyChanged("Offerte");
                }
            }
        }

        [DataMember]
        [Column(Name = "OrdiniCliente")]
        public bool OrdiniCliente
        {
            get { return mOrdiniCliente; }
            set
            {
                if (mOrdiniCliente != value)
                {
                    RaiseNotifyPropertyChanging("OrdiniCliente");
                    mOrdiniCliente = value;
                    RaiseNotifyPropertyChanged("OrdiniCliente");
                }
            }
        }

        /// <summary>
        /// Bool comparison: setting true twice raises notifications only on the first call.
        /// </summary>
        [DataMember]
        [Column(Name = "RicFisc")]
        public bool RicevutaFiscale
        {
            get { return mRicevutaFiscale; }
            set
            {
                if (mRicevutaFiscale != value)
                {
                    RaiseNotifyPropertyChanging("RicevutaFiscale");
                    mRicevutaFiscale = value;
                    RaiseNotifyPropertyChanged("RicevutaFiscale");
                }
            }
        }

        /// <summary>
        /// Carries NoTemplate in addition to the usual attributes; otherwise it starts at 0 and
        /// follows the same guarded setter.
        /// </summary>
        [DataMember]
        [NoTemplate]
        [Column(Name = "IdTilby")]
        public Int32 IdTilby
        {
            get { return mIdTilby; }
            set
            {
                if (mIdTilby != value)
                {
                    RaiseNotifyPropertyChanging("IdTilby");
                    mIdTilby = value;
                    RaiseNotifyPropertyChanged("IdTilby");
                }
            }
        }

        #endregion
    }
}
