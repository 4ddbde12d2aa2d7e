/*
 * Holds a set of parameters as a data-contract entity: every public property is a DataMember
 * mapped by a Column attribute, and its setter raises a changing notification, stores the value
 * and raises a changed notification, but only when the new value differs from the stored one.
 * SessoRadio is the one property with derived state: setting it to 0, 1 or 2 also writes an empty
 * string, "M" or "F" into SessoDichiarante. OnIsValid overrides the base validation hook and adds
 * one message to the supplied list when NumeroIscrizioneAlbo is filled in but is not an integer.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Properties marked DataMember are serialized under this contract namespace, while the Column
    /// attributes carry the storage names, which differ from the property names in several cases,
    /// for example CodiceFiscaleIntermediario maps to CFIntermediario and ImpegnoTrasmissione to
    /// ImpegnoTrasmTelematica.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriFileBLEntity : AbstractCardEntity
    {
        /// <summary>
        /// Nothing is initialized here, so a new instance starts with null strings, zero for the
        /// int and short fields, the enum's zero value for TipoFornitore and DateTime.MinValue for
        /// DataNascitaDichiarante.
        /// </summary>
        public ParametriFileBLEntity()
        {
        }

        int mIdParametri;
        [DataMember]
        [Column(Name="IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            // Every setter in this class follows this pattern: the equality check means assigning
            // the current value raises no notifications, and the changing event is raised before
            // the field is written so listeners still read the old value, the changed event after
            // it.
            set
            {
                if (mIdParametri != value)
                {
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        /// <summary>
        /// The enum comparison is by underlying value, so assigning the same member again is a
        /// no-op.
        /// </summary>
        TipologiaFornitore mTipoFornitore;
        [DataMember]
        [Column(Name="TipoFornitore")]
        public TipologiaFornitore TipoFornitore
        {
            get { return mTipoFornitore; }
            set
            {
                if (mTipoFornitore != value)
                {
                    RaiseNotifyPropertyChanging("TipoFornitore");
                    mTipoFornitore = value;
                    RaiseNotifyPropertyChanged("TipoFornitore");
                }
            }
        }

        /// <summary>
        /// String != compares by value and is case-sensitive, so "abc" to "ABC" counts as a change,
        /// and so does null to empty string.
        /// </summary>
        string mCodiceFiscaleIntermediario;
        [DataMember]
        [Column(Name="CFIntermediario")]
        public string CodiceFiscaleIntermediario
        {
            get { return mCodiceFiscaleIntermediario; }
            set
            {
                if (mCodiceFiscaleIntermediario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleIntermediario");
                    mCodiceFiscaleIntermediario = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleIntermediario");
                }
            }
        }

        /// <summary>
        /// Kept as a string so any text can be stored; OnIsValid is what reports a non-integer
        /// value, the setter itself accepts anything.
        /// </summary>
        string mNumeroIscrizioneAlbo;
        [DataMember]
        [Column(Name="NrIscrizioneAlbo")]
        public string NumeroIscrizioneAlbo
        {
            get { return mNumeroIscrizioneAlbo; }
            set
            {
                if (mNumeroIscrizioneAlbo != value)
                {
                    RaiseNotifyPropertyChanging("NumeroIscrizioneAlbo");
                    mNumeroIscrizioneAlbo = value;
                    RaiseNotifyPropertyChanged("NumeroIscrizioneAlbo");
                }
            }
        }

        /// <summary>
        /// A short with no range check in the setter; any value from -32768 to 32767 is stored as
        /// given.
        /// </summary>
        short mImpegnoTrasmissione;
        [DataMember]
        [Column(Name="ImpegnoTrasmTelematica")]
        public short ImpegnoTrasmissione
        {
            get { return mImpegnoTrasmissione; }
            set
            {
                if (mImpegnoTrasmissione != value)
                {
                    RaiseNotifyPropertyChanging("ImpegnoTrasmissione");
                    mImpegnoTrasmissione = value;
                    RaiseNotifyPropertyChanged("ImpegnoTrasmissione");
                }
            }
        }

        string mCodiceFiscaleSottoscrittore;
        [DataMember]
        [Column(Name="CFSottoscrittore")]
        public string CodiceFiscaleSottoscrittore
        {
            get { return mCodiceFiscaleSottoscrittore; }
            set
            {
                if (mCodiceFiscaleSottoscrittore != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleSottoscrittore");
                    mCodiceFiscaleSottoscrittore = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleSottoscrittore");
                }
            }
        }

        /// <summary>
        /// Also a short accepted without range checks, like ImpegnoTrasmissione.
        /// </summary>
        short mCodiceCarica;
        [DataMember]
        [Column(Name="CodiceCarica")]
        public short CodiceCarica
        {
            get { return mCodiceCarica; }
            set
            {
                if (mCodiceCarica != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCarica");
                    mCodiceCarica = value;
                    RaiseNotifyPropertyChanged("CodiceCarica");
                }
            }
        }

        string mCodiceFiscaleSocietaDichiarante;
        [DataMember]
        [Column(Name="CFSocietaDichiarante")]
        public string CodiceFiscaleSocietaDichiarante
        {
            get { return mCodiceFiscaleSocietaDichiarante; }
            set
            {
                if (mCodiceFiscaleSocietaDichiarante != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscaleSocietaDichiarante");
                    mCodiceFiscaleSocietaDichiarante = value;
                    RaiseNotifyPropertyChanged("CodiceFiscaleSocietaDichiarante");
                }
            }
        }

        string mCognomeDichiarante;
        [DataMember]
        [Column(Name="CognomeDichiarante")]
        public string CognomeDichiarante
        {
            get { return mCognomeDichiarante; }
            set
            {
                if (mCognomeDichiarante != value)
                {
                    RaiseNotifyPropertyChanging("CognomeDichiarante");
                    mCognomeDichiarante = value;
                    RaiseNotifyPropertyChanged("CognomeDichiarante");
                }
            }
        }

        string mNomeDichiarante;
        [DataMember]
        [Column(Name="NomeDichiarante")]
        public string NomeDichiarante
        {
            get { return mNomeDichiarante; }
            set
            {
                if (mNomeDichiarante != value)
                {
                    RaiseNotifyPropertyChanging("NomeDichiarante");
                    mNomeDichiarante = value;
                    RaiseNotifyPropertyChanged("NomeDichiarante");
                }
            }
        }

        /// <summary>
        /// Numeric selector whose setter keeps SessoDichiarante in step: 0 clears it, 1 writes "M",
        /// 2 writes "F".
        /// </summary>
        int mSessoRadio;
        [DataMember]
        [Column(Name="SessoRadio")]
        public int SessoRadio
        {
            get { return mSessoRadio; }
            set
            {
                if (mSessoRadio != value)
                {
                    // The three checks are independent ifs, but at most one can match a given
                    // value; any other value, such as 3 or -1, passes the outer check yet matches
                    // none, so the field keeps its old value and no event is raised.
                    if (value == 0)
                    {
                        RaiseNotifyPropertyChanging("SessoRadio");
                        // Assigning through the property rather than the field raises
                        // SessoDichiarante's own notifications, so for a change to 1 listeners
                        // see: SessoRadio changing, SessoDichiarante changing, SessoDichiarante
                        // changed, SessoRadio changed.
                        this.SessoDichiarante = string.Empty;
                        mSessoRadio = 0;
                        RaiseNotifyPropertyChanged("SessoRadio");
                    }
                    if (value == 1)
                    {
                        RaiseNotifyPropertyChanging("SessoRadio");
                        // Traced: with SessoRadio at 0, setting it to 1 stores "M" here and then 1
                        // in the field; setting 1 again is stopped by the outer equality check.
                        this.SessoDichiarante = "M";
                        mSessoRadio = 1;
                        RaiseNotifyPropertyChanged("SessoRadio");
                    }
                    if (value == 2)
                    {
                        RaiseNotifyPropertyChanging("SessoRadio");
                        this.SessoDichiarante = "F";
                        mSessoRadio = 2;
                        RaiseNotifyPropertyChanged("SessoRadio");
                    }
                }
            }
        }

        /// <summary>
        /// Writing this property directly does not update SessoRadio, so after setting "F" here
        /// SessoRadio keeps whatever number it had; only the SessoRadio setter moves both together.
        /// </summary>
        string mSessoDichiarante;
        [DataMember]
        [Column(Name="SessoDichiarante")]
        public string SessoDichiarante
        {
            get { return mSessoDichiarante; }
            set
            {
                if (mSessoDichiarante != value)
                {
                    RaiseNotifyPropertyChanging("SessoDichiarante");
                    mSessoDichiarante = value;
                    RaiseNotifyPropertyChanged("SessoDichiarante");
                }
            }
        }

        /// <summary>
        /// As a value type it can never be null; when unset it holds DateTime.MinValue.
        /// </summary>
        DateTime mDataNascitaDichiarante;
        [DataMember]
        [Column(Name="DataNascitaDichiarante")]
        public DateTime DataNascitaDichiarante
        {
            get { return mDataNascitaDichiarante; }
            set
            {
                // DateTime inequality compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and raise no notifications.
                if (mDataNascitaDichiarante != value)
                {
                    RaiseNotifyPropertyChanging("DataNascitaDichiarante");
                    mDataNascitaDichiarante = value;
                    RaiseNotifyPropertyChanged("DataNascitaDichiarante");
                }
            }
        }
        /// <summary>
        /// Stored text only; nothing in this class links it to ProvinciaNascita.
        /// </summary>
        string mComuneStatoNascita;
        [DataMember]
        [Column(Name="ComuneStatoNascita")]
        public string ComuneStatoNascita
        {
            get { return mComuneStatoNascita; }
            set
            {
                if (mComuneStatoNascita != value)
                {
                    RaiseNotifyPropertyChanging("ComuneStatoNascita");
                    mComuneStatoNascita = value;
                    RaiseNotifyPropertyChanged("ComuneStatoNascita");
                }
            }
        }
        string mProvinciaNascita;
        [DataMember]
        [Column(Name = "ProvinciaNascita")]
        public string ProvinciaNascita
        {
            get { return mProvinciaNascita; }
            set
            {
                if (mProvinciaNascita != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaNascita");
                    mProvinciaNascita = value;
                    RaiseNotifyPropertyChanged("ProvinciaNascita");
                }
            }
        }
        /// <summary>
        /// Like the other address fields below, this is plain text with no format check in the
        /// setter.
        /// </summary>
        string mComuneStatoResidenza;
        [DataMember]
        [Column(Name = "ComuneStatoResidenza")]
        public string ComuneStatoResidenza
        {
            get { return mComuneStatoResidenza; }
            set
            {
                if (mComuneStatoResidenza != value)
                {
                    RaiseNotifyPropertyChanging("ComuneStatoResidenza");
                    mComuneStatoResidenza = value;
                    RaiseNotifyPropertyChanged("ComuneStatoResidenza");
                }
            }
        }
        string mProvinciaResidenza;
        [DataMember]
        [Column(Name = "ProvinciaResidenza")]
        public string ProvinciaResidenza
        {
            get { return mProvinciaResidenza; }
            set
            {
                if (mProvinciaResidenza != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaResidenza");
                    mProvinciaResidenza = value;
                    RaiseNotifyPropertyChanged("ProvinciaResidenza");
                }
            }
        }
        /// <summary>
        /// Kept as a string, so leading zeros in the code are preserved; no length or digit check
        /// is applied.
        /// </summary>
        string mCapResidenza;
        [DataMember]
        [Column(Name = "CapResidenza")]
        public string CapResidenza
        {
            get { return mCapResidenza; }
            set
            {
                if (mCapResidenza != value)
                {
                    RaiseNotifyPropertyChanging("CapResidenza");
                    mCapResidenza = value;
                    RaiseNotifyPropertyChanged("CapResidenza");
                }
            }
        }
        string mIndirizzoResidenza;
        [DataMember]
        [Column(Name = "IndirizzoResidenza")]
        public string IndirizzoResidenza
        {
            get { return mIndirizzoResidenza; }
            set
            {
                if (mIndirizzoResidenza != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoResidenza");
                    mIndirizzoResidenza = value;
                    RaiseNotifyPropertyChanged("IndirizzoResidenza");
                }
            }
        }
        string mTelefono;
        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return mTelefono; }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging("Telefono");
                    mTelefono = value;
                    RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }
        /// <summary>
        /// StatoResidenzaNonResidenti, CodiceStatoEsteroResidenza and IvaStatoEstero are
        /// independent strings; setting one does not clear or fill the others.
        /// </summary>
        string mStatoResidenzaNonResidenti;
        [DataMember]
        [Column(Name = "StatoResidenzaNonResidenti")]
        public string StatoResidenzaNonResidenti
        {
            get { return mStatoResidenzaNonResidenti; }
            set
            {
                if (mStatoResidenzaNonResidenti != value)
                {
                    RaiseNotifyPropertyChanging("StatoResidenzaNonResidenti");
                    mStatoResidenzaNonResidenti = value;
                    RaiseNotifyPropertyChanged("StatoResidenzaNonResidenti");
                }
            }
        }
        string mCodiceStatoEsteroResidenza;
        [DataMember]
        [Column(Name = "CodiceStatoEsteroResidenza")]
        public string CodiceStatoEsteroResidenza
        {
            get { return mCodiceStatoEsteroResidenza; }
            set
            {
                if (mCodiceStatoEsteroResidenza != value)
                {
                    RaiseNotifyPropertyChanging("CodiceStatoEsteroResidenza");
                    mCodiceStatoEsteroResidenza = value;
                    RaiseNotifyPropertyChanged("CodiceStatoEsteroResidenza");
                }
            }
        }
        string mIvaStatoEstero;
        [DataMember]
        [Column(Name = "IvaStatoEstero")]
        public string IvaStatoEstero
        {
            get { return mIvaStatoEstero; }
            set
            {
                if (mIvaStatoEstero != value)
                {
                    RaiseNotifyPropertyChanging("IvaStatoEstero");
                    mIvaStatoEstero = value;
                    RaiseNotifyPropertyChanged("IvaStatoEstero");
                }
            }
        }

        /// <summary>
        /// Validation for this entity checks a single rule; every other property is accepted as is,
        /// including null strings and the default date.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Needed only as the out target of TryParse; the parsed number is discarded.
            int result = 0;

            // Null, empty or whitespace-only text skips the check entirely, so leaving the field
            // blank is valid.
            if (!string.IsNullOrWhiteSpace(NumeroIscrizioneAlbo))
            {
                // int.TryParse with default integer style accepts surrounding whitespace and a
                // leading sign, so " 42 " and "-5" pass, while "12a", "1.5" or a value beyond the
                // int range such as "99999999999" fail and produce the message.
                if (!int.TryParse(NumeroIscrizioneAlbo, out result))
                {
                    // The message text says the registration number must be a number, and it is
                    // tagged with the property name so it can be matched to NumeroIscrizioneAlbo.
                    messageList.Add(new MessageItem("Il numero iscrizione albo deve essere un numero", -1, "NumeroIscrizioneAlbo"));
                }
            }
        }
    }
}
