/*
 * Describes one detail row with seven columns on top of what
 * RigaCruscottoOperativoAvanzatoCommessaBase provides, exchanged as a data contract. Each property
 * carries a Column name equal to its own name. Each uses the same setter sequence: compare with
 * the stored value, and only on a difference raise the changing notification, assign, and raise
 * the changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// This class uses the same contract namespace as the entity class, so both serialize under one
    /// XML namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCruscottoOperativoAvanzatoCommessaGenerici : RigaCruscottoOperativoAvanzatoCommessaBase
    {

        #region Cost

        /// <summary>
        /// Strings start as null, Protocollo as 0 and TipoRegIva as the enum value 0 until a setter
        /// runs.
        /// </summary>
        string mCodCausale;
        string mPartita;
        int mProtocollo;
        TipoRegistro mTipoRegIva;
        string mRagioneSociale;
        string mCodContoAnalitico;
        string mDescrizioneContoAnalitico;


        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get
            {
                return mCodCausale;
            }
            // Strings compare by content, so assigning an equal value raises nothing. Going from
            // null to a code, or back to null, raises both events once.
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return mPartita;
            }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Protocollo is an int, so 0 is both its default and a storable value; the row cannot show
        /// whether a number was ever assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// The enum comparison uses the underlying integer, so a value cast to TipoRegistro without
        /// a named member is stored and notified like any other.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegIva
        {
            get
            {
                return mTipoRegIva;
            }
            set
            {
                if (mTipoRegIva != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// CodContoAnalitico and DescrizioneContoAnalitico are set independently; nothing here
        /// keeps the description in step with the code.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get
            {
                return mCodContoAnalitico;
            }
            set
            {
                if (mCodContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("CodContoAnalitico");
                    mCodContoAnalitico = value;
                    RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneContoAnalitico")]
        public string DescrizioneContoAnalitico
        {
            get
            {
                return mDescrizioneContoAnalitico;
            }
            set
            {
                if (mDescrizioneContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
                    mDescrizioneContoAnalitico = value;
                    RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
                }
            }
        }

        #endregion
    }
}
