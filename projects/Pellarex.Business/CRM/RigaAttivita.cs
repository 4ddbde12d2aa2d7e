/*
 * Describes one activity row held in a temp table: the activity id, registry type, RagioneSociale,
 * start and end dates and hours, two flags, subject, description and four descriptive texts. Every
 * property raises changing and changed notifications around its store and is bound through a
 * Column attribute, and for six of them the column name differs from the property name.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAttivita : AbstractTempTableItem
    {
        #region Present Members

        /// <summary>
        /// Backing fields for the properties below, one per column; each is written only in its
        /// setter.
        /// </summary>
        private int mIdAttivita;
        private TipoAnagrafica mTipoAnagrafica;
        private string mRagioneSociale;
        private DateTime mStartDate;
        private DateTime mEndDate;
        private int mStartHour;
        private int mEndHour;
        private bool mAttivitaCalendario;
        private bool mAttivitaChiusa;
        private string mSubject;
        private string mDescription;
        private string mTipoAttivita;
        private string mOperatore;
        private string mOpportunita;
        private string mStatoAttivita;

        /// <summary>
        /// The Column name matches the property name here, as it does for TipoAnagrafica,
        /// RagioneSociale, the dates, both flags, Subject and Description.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "IdAttivita")]
        public int IdAttivita
        {
            get { return mIdAttivita; }

            set
            {
                // Integers compare by value, so re-setting the same id raises no notification.
                if (mIdAttivita != value)
                {
                    // Changing is raised while mIdAttivita still holds the old id, Changed after
                    // the new one is stored; every setter in this type keeps that order.
                    RaiseNotifyPropertyChanging("IdAttivita");
                    mIdAttivita = value;
                    RaiseNotifyPropertyChanged("IdAttivita");
                }
            }
        }

        [System.Runtime.Serialization.DataMember, Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }

            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// String != compares content, so reassigning equal text raises nothing, while null and
        /// empty are treated as different values.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }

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
        /// StartDate and EndDate are full DateTime values compared by value, time part included;
        /// nothing here checks that EndDate is not before StartDate.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "StartDate")]
        public DateTime StartDate
        {
            get { return mStartDate; }

            set
            {
                // DateTime equality ignores Kind, so two values with the same ticks but different
                // Kind compare equal and a change of Kind alone raises no notification.
                if (mStartDate != value)
                {
                    RaiseNotifyPropertyChanging("StartDate");
                    mStartDate = value;
                    RaiseNotifyPropertyChanged("StartDate");
                }
            }
        }

        [System.Runtime.Serialization.DataMember, Column(Name = "EndDate")]
        public DateTime EndDate
        {
            get { return mEndDate; }

            set
            {
                if (mEndDate != value)
                {
                    RaiseNotifyPropertyChanging("EndDate");
                    mEndDate = value;
                    RaiseNotifyPropertyChanged("EndDate");
                }
            }
        }

        /// <summary>
        /// The property is StartHour but the column is OraInizio, so a search by either name must
        /// look for both.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "OraInizio")]
        public int StartHour
        {
            get { return mStartHour; }

            set
            {
                // The hour is a plain int with no range check, so any value, negative included, is
                // stored.
                if (mStartHour != value)
                {
                    RaiseNotifyPropertyChanging("StartHour");
                    mStartHour = value;
                    RaiseNotifyPropertyChanged("StartHour");
                }
            }
        }

        /// <summary>
        /// EndHour maps to OraFine, and no check compares it with StartHour.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "OraFine")]
        public int EndHour
        {
            get { return mEndHour; }

            set
            {
                if (mEndHour != value)
                {
                    RaiseNotifyPropertyChanging("EndHour");
                    mEndHour = value;
                    RaiseNotifyPropertyChanged("EndHour");
                }
            }
        }

        /// <summary>
        /// AttivitaCalendario is a flag here, whereas other types in this namespace use the same
        /// name for a list of calendar storage items.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "AttivitaCalendario")]
        public bool AttivitaCalendario
        {
            get { return mAttivitaCalendario; }

            set
            {
                if (mAttivitaCalendario != value)
                {
                    RaiseNotifyPropertyChanging("AttivitaCalendario");
                    mAttivitaCalendario = value;
                    RaiseNotifyPropertyChanged("AttivitaCalendario");
                }
            }
        }

        /// <summary>
        /// AttivitaChiusa is independent of AttivitaCalendario; this type sets no rule between the
        /// two flags.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "AttivitaChiusa")]
        public bool AttivitaChiusa
        {
            get { return mAttivitaChiusa; }

            set
            {
                if (mAttivitaChiusa != value)
                {
                    RaiseNotifyPropertyChanging("AttivitaChiusa");
                    mAttivitaChiusa = value;
                    RaiseNotifyPropertyChanged("AttivitaChiusa");
                }
            }
        }

        /// <summary>
        /// Subject and Description are free text with no length or null checks.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "Subject")]
        public string Subject
        {
            get { return mSubject; }

            set
            {
                if (mSubject != value)
                {
                    RaiseNotifyPropertyChanging("Subject");
                    mSubject = value;
                    RaiseNotifyPropertyChanged("Subject");
                }
            }
        }

        [System.Runtime.Serialization.DataMember, Column(Name = "Description")]
        public string Description
        {
            get { return mDescription; }

            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Bound to the column DescrizioneEtichetta, not to one named TipoAttivita, and kept as a
        /// string.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "DescrizioneEtichetta")]
        public string TipoAttivita
        {
            get { return mTipoAttivita; }

            set
            {
                if (mTipoAttivita != value)
                {
                    RaiseNotifyPropertyChanging("TipoAttivita");
                    mTipoAttivita = value;
                    RaiseNotifyPropertyChanged("TipoAttivita");
                }
            }
        }

        /// <summary>
        /// Operatore is bound to DescrizioneOperatore and holds that text as a string.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "DescrizioneOperatore")]
        public string Operatore
        {
            get { return mOperatore; }

            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }

        /// <summary>
        /// Opportunita is bound to DescrizioneOpportunita.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "DescrizioneOpportunita")]
        public string Opportunita
        {
            get { return mOpportunita; }

            set
            {
                if (mOpportunita != value)
                {
                    RaiseNotifyPropertyChanging("Opportunita");
                    mOpportunita = value;
                    RaiseNotifyPropertyChanged("Opportunita");
                }
            }
        }

        /// <summary>
        /// StatoAttivita is bound to DescrizioneStatoAttivita; with the three members above it
        /// makes four properties whose column adds the Descrizione prefix.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "DescrizioneStatoAttivita")]
        public string StatoAttivita
        {
            get { return mStatoAttivita; }

            set
            {
                // As in the other setters, an equal string leaves both notifications unraised.
                if (mStatoAttivita != value)
                {
                    RaiseNotifyPropertyChanging("StatoAttivita");
                    mStatoAttivita = value;
                    RaiseNotifyPropertyChanged("StatoAttivita");
                }
            }
        }
        #endregion
    }
}
