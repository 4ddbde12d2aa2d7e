/*
 * Updatable entity for one inquadramento row of an operaio, holding row identifiers, the
 * inquadramento id, its description and an end-of-validity date. Each property stores its value
 * and raises changing and changed notifications only when the new value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContractAttribute]
    public class RigaInquadramento : AbstractUpdatableEntity
    {
        /// <summary>
        /// The fields are uninitialised, so strings start null, ints start at 0 and mFineValidita
        /// starts at DateTime.MinValue. FineValidita returns that value until one is mapped or set.
        /// </summary>
        private string mCodOperaio;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdInquadramento;
        private string mDescrizioneInquadramento;
        private DateTime mFineValidita;

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodOperaio")]
        public string CodOperaio
        {
            get
            {
                return this.mCodOperaio;
            }
            set
            {
                if ((this.mCodOperaio != value))
                {
                    this.RaiseNotifyPropertyChanging("CodOperaio");
                    this.mCodOperaio = value;
                    this.RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        }

        /// <summary>
        /// IdRiga and NrRiga are independent ints with no range check, each mapped to the column of
        /// the same name.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if ((this.mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return this.mNrRiga;
            }
            set
            {
                if ((this.mNrRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdInquadramento")]
        public int IdInquadramento
        {
            get
            {
                return this.mIdInquadramento;
            }
            set
            {
                if ((this.mIdInquadramento != value))
                {
                    this.RaiseNotifyPropertyChanging("IdInquadramento");
                    this.mIdInquadramento = value;
                    this.RaiseNotifyPropertyChanged("IdInquadramento");
                }
            }
        }

        /// <summary>
        /// DescrizioneInquadramento reads the column named Descrizione, while its notifications use
        /// the property name.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "Descrizione")]
        public string DescrizioneInquadramento
        {
            get
            {
                return this.mDescrizioneInquadramento;
            }
            set
            {
                if ((this.mDescrizioneInquadramento != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneInquadramento");
                    this.mDescrizioneInquadramento = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneInquadramento");
                }
            }
        }

        /// <summary>
        /// FineValidita is a non-nullable DateTime, so the property has no null state and reports
        /// DateTime.MinValue until it is assigned.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get
            {
                return this.mFineValidita;
            }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Replacing a local
                // value with a UTC value of the same ticks therefore raises no events and keeps
                // the old Kind.
                if ((this.mFineValidita != value))
                {
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
    }    
}
