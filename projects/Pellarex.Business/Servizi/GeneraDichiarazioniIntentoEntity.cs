/*
 * Holds the inputs for one IdAnagrafica: a save path, a date range, a DatiRappresentante flag and
 * a set of personal fields such as tax code, role code, name, birth details, sex, phone and email.
 * Every property except AbilitaGestioneDateValidita raises changing and changed notifications, and
 * only on a real change. SessoRadio is the one setter with logic: it turns a radio index of 0, 1
 * or 2 into the Sesso text, updating both properties together when the index is what gets set.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GeneraDichiarazioniIntentoEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Backing fields start at their type defaults: 0 for numbers, false for the flag, null for
        /// strings and DateTime.MinValue for dates. An untouched range therefore reads MinValue to
        /// MinValue.
        /// </summary>
        private int mIdAnagrafica;
        private string mIva;
        private string mPercorsoSalvataggio;
        private System.DateTime mDataDichiarazioneDa;
        private System.DateTime mDataDichiarazioneA;
        private bool mDatiRappresentante;
        private string mCodiceFiscale;
        private short mCodiceCarica;
        private string mCodiceFiscaleSocieta;
        private string mCognome;
        private string mNome;
        private System.DateTime mDataNascita;
        private string mLuogoNascita;
        private string mProvincia;
        private int mSessoRadio;
        private string mSesso;
        private string mTelefono;
        private string mEmail;
        private int mIdDichiarazione;

        /// <summary>
        /// IdAnagrafica is an int with default 0. The setter treats 0 and negatives like any other
        /// value; nothing here rejects them.
        /// </summary>
        [DataMember()]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember()]
        public string Iva
        {
            get
            {
                return this.mIva;
            }
            set
            {
                // String inequality compares contents ordinally, so a new instance with the same
                // text raises nothing. Null and an empty string count as different and do raise
                // notifications.
                if (this.mIva != value)
                {
                    this.RaiseNotifyPropertyChanging("Iva");
                    this.mIva = value;
                    this.RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        [DataMember()]
        public string PercorsoSalvataggio
        {
            get
            {
                return this.mPercorsoSalvataggio;
            }
            set
            {
                // The path is stored exactly as given; this setter checks neither its format nor
                // whether it exists.
                if (this.mPercorsoSalvataggio != value)
                {
                    this.RaiseNotifyPropertyChanging("PercorsoSalvataggio");
                    this.mPercorsoSalvataggio = value;
                    this.RaiseNotifyPropertyChanged("PercorsoSalvataggio");
                }
            }
        }

        [DataMember()]
        public System.DateTime DataDichiarazioneDa
        {
            get
            {
                return this.mDataDichiarazioneDa;
            }
            set
            {
                // DateTime comparison uses ticks only. A value that differs just in Kind, local
                // versus UTC, counts as unchanged and is not stored.
                if (this.mDataDichiarazioneDa != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDichiarazioneDa");
                    this.mDataDichiarazioneDa = value;
                    this.RaiseNotifyPropertyChanged("DataDichiarazioneDa");
                }
            }
        }

        [DataMember()]
        public System.DateTime DataDichiarazioneA
        {
            get
            {
                return this.mDataDichiarazioneA;
            }
            set
            {
                // The setter does not compare this value with DataDichiarazioneDa, so any ordering
                // of the two dates is stored as given.
                if (this.mDataDichiarazioneA != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDichiarazioneA");
                    this.mDataDichiarazioneA = value;
                    this.RaiseNotifyPropertyChanged("DataDichiarazioneA");
                }
            }
        }

        [DataMember()]
        public bool DatiRappresentante
        {
            get
            {
                return this.mDatiRappresentante;
            }
            set
            {
                // Toggling this flag changes no other property; the personal fields below keep
                // their values whether it is true or false.
                if (this.mDatiRappresentante != value)
                {
                    this.RaiseNotifyPropertyChanging("DatiRappresentante");
                    this.mDatiRappresentante = value;
                    this.RaiseNotifyPropertyChanged("DatiRappresentante");
                }
            }
        }

        [DataMember()]
        public string CodiceFiscale
        {
            get
            {
                return this.mCodiceFiscale;
            }
            set
            {
                if (this.mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember()]
        public short CodiceCarica
        {
            get
            {
                return this.mCodiceCarica;
            }
            set
            {
                // CodiceCarica is a short defaulting to 0, and any value, including negatives, is
                // stored as given.
                if (this.mCodiceCarica != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceCarica");
                    this.mCodiceCarica = value;
                    this.RaiseNotifyPropertyChanged("CodiceCarica");
                }
            }
        }

        [DataMember()]
        public string CodiceFiscaleSocieta
        {
            get
            {
                return this.mCodiceFiscaleSocieta;
            }
            set
            {
                if (this.mCodiceFiscaleSocieta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscaleSocieta");
                    this.mCodiceFiscaleSocieta = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscaleSocieta");
                }
            }
        }

        [DataMember()]
        public string Cognome
        {
            get
            {
                return this.mCognome;
            }
            set
            {
                if (this.mCognome != value)
                {
                    this.RaiseNotifyPropertyChanging("Cognome");
                    this.mCognome = value;
                    this.RaiseNotifyPropertyChanged("Cognome");
                }
            }
        }

        [DataMember()]
        public string Nome
        {
            get
            {
                return this.mNome;
            }
            set
            {
                if (this.mNome != value)
                {
                    this.RaiseNotifyPropertyChanging("Nome");
                    this.mNome = value;
                    this.RaiseNotifyPropertyChanged("Nome");
                }
            }
        }

        [DataMember()]
        public System.DateTime DataNascita
        {
            get
            {
                return this.mDataNascita;
            }
            set
            {
                if (this.mDataNascita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataNascita");
                    this.mDataNascita = value;
                    this.RaiseNotifyPropertyChanged("DataNascita");
                }
            }
        }

        [DataMember()]
        public string LuogoNascita
        {
            get
            {
                return this.mLuogoNascita;
            }
            set
            {
                if (this.mLuogoNascita != value)
                {
                    this.RaiseNotifyPropertyChanging("LuogoNascita");
                    this.mLuogoNascita = value;
                    this.RaiseNotifyPropertyChanged("LuogoNascita");
                }
            }
        }

        [DataMember()]
        public string Provincia
        {
            get
            {
                return this.mProvincia;
            }
            set
            {
                if (this.mProvincia != value)
                {
                    this.RaiseNotifyPropertyChanging("Provincia");
                    this.mProvincia = value;
                    this.RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        /// <summary>
        /// Only SessoRadio and Sesso carry a ColumnAttribute in this class.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "SessoRadio")]
        public int SessoRadio
        {
            get
            {
                return this.mSessoRadio;
            }
            set
            {
                // Because of this outer check, re-assigning the current index does nothing. That
                // holds even if Sesso was changed directly in the meantime and no longer matches
                // the index.
                if (this.mSessoRadio != value)
                {
                    // These are three separate ifs, each accepting one index. Any other value,
                    // such as 3 or -1, matches none of them, so the field and Sesso stay as they
                    // were and no notification fires.
                    if (value == 0)
                    {
                        // Index 0 stores an empty string in Sesso, not null. After moving from 1
                        // to 0, Sesso reads "", while a never-set instance reads null.
                        this.RaiseNotifyPropertyChanging("SessoRadio");
                        this.Sesso = string.Empty;
                        this.mSessoRadio = 0;
                        this.RaiseNotifyPropertyChanged("SessoRadio");
                    }

                    if (value == 1)
                    {
                        this.RaiseNotifyPropertyChanging("SessoRadio");
                        this.Sesso = "M";
                        this.mSessoRadio = 1;
                        this.RaiseNotifyPropertyChanged("SessoRadio");
                    }

                    if (value == 2)
                    {
                        // Sesso is assigned before the field, so its own notifications fire nested
                        // inside the SessoRadio pair. Moving from 1 to 2 raises Changing
                        // SessoRadio, Changing Sesso, Changed Sesso (now "F"), then Changed
                        // SessoRadio.
                        this.RaiseNotifyPropertyChanging("SessoRadio");
                        this.Sesso = "F";
                        this.mSessoRadio = 2;
                        this.RaiseNotifyPropertyChanged("SessoRadio");
                    }
                }
            }
        }

        [DataMember()]
        [ColumnAttribute(Name = "Sesso")]
        public string Sesso
        {
            get
            {
                return this.mSesso;
            }
            // This setter does not update SessoRadio. Setting "M" directly leaves the index where
            // it was, so the two properties can disagree.
            set
            {
                if (this.mSesso != value)
                {
                    this.RaiseNotifyPropertyChanging("Sesso");
                    this.mSesso = value;
                    this.RaiseNotifyPropertyChanged("Sesso");
                }
            }
        }

        [DataMember()]
        public string Telefono
        {
            get
            {
                return this.mTelefono;
            }
            set
            {
                // Telefono and Email are kept as raw strings; their setters apply no format check.
                if (this.mTelefono != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono");
                    this.mTelefono = value;
                    this.RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }

        [DataMember()]
        public string Email
        {
            get
            {
                return this.mEmail;
            }
            set
            {
                if (this.mEmail != value)
                {
                    this.RaiseNotifyPropertyChanging("Email");
                    this.mEmail = value;
                    this.RaiseNotifyPropertyChanged("Email");
                }
            }
        }

        [DataMember()]
        public int IdDichiarazione
        {
            get
            {
                return this.mIdDichiarazione;
            }
            set
            {
                // IdDichiarazione defaults to 0 and accepts any int without a check.
                if (this.mIdDichiarazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDichiarazione");
                    this.mIdDichiarazione = value;
                    this.RaiseNotifyPropertyChanged("IdDichiarazione");
                }
            }
        }

        /// <summary>
        /// Auto-property: assigning it raises no notifications, so bound views are not told when it
        /// changes.
        /// </summary>
        [DataMember()]
        public bool AbilitaGestioneDateValidita { get; set; }
    }
}
