using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity per classe annulla distina anticipi
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnnullaDistintaAnticipiEntity : AbstractModalEntity
    {
        #region Variabili d'istanza

        /// <summary>
        /// Variabili d'istanza per Data Registrazione
        /// </summary>
        private DateTime mDataRegistrazione;

        /// <summary>
        /// Variabili d'istanza per Data Documento
        /// </summary>
        private DateTime mDataDocumento;

        /// <summary>
        /// Variabili d'istanza per Data Competenza Contabile
        /// </summary>
        private DateTime mDataCompetenzaContabile;

        /// <summary>
        /// Variabili d'istanza per Commento
        /// </summary>
        private string mCommento;

        /// <summary>
        /// Variabili d'istanza per IdPNPresentazione
        /// </summary>
        private int mIdPNPresentazione;

        /// <summary>
        /// Variabili d'istanza per IdDistinta
        /// </summary>
        private int mIdDistinta;

        /// <summary>
        /// Variabili d'istanza per BancaDitta
        /// </summary>
        private int mBancaDitta;

        /// <summary>
        /// Variabili d'istanza per IdTipologiaPagamentoBanca
        /// </summary>
        private short mIdTipologiaPagamentoBanca;

        #endregion

        #region Proprietà

        /// <summary>
        /// Restituisce o imposta il valore della proprietà DataRegistrazione
        /// </summary>
        /// <value>DataRegistrazione</value>
        [DataMember]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // The equality check makes assigning the current value a no-op. No notification is
                // raised, so listeners see only real changes.
                if (mDataRegistrazione != value)
                {
                    // Changing is raised before the field is written and Changed after, so
                    // handlers of the first still read the old value. The literal must match the
                    // property name exactly; the compiler does not check it.
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà DataDocumento
        /// </summary>
        /// <value>DataDocumento</value>
        [DataMember]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà DataCompetenzaContabile
        /// </summary>
        /// <value>DataCompetenzaContabile</value>
        [DataMember]
        public DateTime DataCompetenzaContabile
        {
            get { return mDataCompetenzaContabile; }
            set
            {
                // DateTime equality compares ticks and ignores Kind. A value with the same ticks
                // but a different Kind counts as unchanged and is not stored.
                if (mDataCompetenzaContabile != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaContabile");
                    mDataCompetenzaContabile = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaContabile");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà Commento
        /// </summary>
        /// <value>Commento</value>
        [DataMember]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                // String != compares contents ordinally. Going from null to an empty string counts
                // as a change and notifies, while an equal string from another instance does not.
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà IdPNPresentazione
        /// </summary>
        /// <value>IdPNPresentazione</value>
        [DataMember]
        public int IdPNPresentazione
        {
            get { return mIdPNPresentazione; }
            set
            {
                if (mIdPNPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("IdPNPresentazione");
                    mIdPNPresentazione = value;
                    RaiseNotifyPropertyChanged("IdPNPresentazione");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà IdDistinta
        /// </summary>
        /// <value>IdDistinta</value>
        [DataMember]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                // IdDistinta defaults to 0, so assigning 0 to a new instance raises no
                // notification.
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà BancaDitta
        /// </summary>
        /// <value>BancaDitta</value>
        [DataMember]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta il valore della proprietà IdTipologiaPagamentoBanca
        /// </summary>
        /// <value>IdTipologiaPagamentoBanca</value>
        [DataMember]
        public short IdTipologiaPagamentoBanca
        {
            get { return mIdTipologiaPagamentoBanca; }
            set
            {
                // Stored as short, so the value must fit short's range; a wider id has to be
                // converted explicitly before assignment.
                if (mIdTipologiaPagamentoBanca != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamentoBanca");
                    mIdTipologiaPagamentoBanca = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamentoBanca");
                }
            }
        }
        #endregion
    }
}
