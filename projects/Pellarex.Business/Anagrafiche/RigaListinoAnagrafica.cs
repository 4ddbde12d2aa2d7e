/*
 * Holds one row that links an anagrafica record to a listino, with the anagrafica type, the
 * listino type and id, a description and row numbering, as a data-contract entity mapped to
 * columns of the same names. Each setter raises the inherited changing notification, stores the
 * value and raises the changed notification, and only when the value actually differs. All values
 * are independent, so the description is never looked up from IdListino here.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaListinoAnagrafica : AbstractUpdatableEntity
    {
        #region Private Members

        /// <summary>
        /// Both enum fields start at their zero value, and every Int32 field starts at 0 until
        /// assigned.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        private TipoListino mTipoListino ;
        private Int32 mIdListino;
        private String mDescrizioneListino;
        private Int32 mIdAnagrafica;
        private Int32 mNrRiga;
        private Int32 mIdRiga;

        #endregion

        #region Constructor

        public RigaListinoAnagrafica()
        {

        }

        #endregion

        #region Public Properties

        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                // Enum equality is by underlying value, so reassigning the current member raises
                // nothing, and an undefined cast value is stored without checks.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    // Changed fires only after the field is updated, so listeners reading
                    // TipoAnagrafica see the new value.
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoListino")]
        public TipoListino TipoListino
        {
            get
            {
                return mTipoListino;
            }
            set
            {
                if (mTipoListino != value)
                {
                    RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdListino")]
        public Int32 IdListino
        {
            get
            {
                return mIdListino;
            }
            set
            {
                if (mIdListino != value)
                {
                    RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// String and string are the same type, so != compares contents; null and "" are still
        /// treated as different.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneListino")]
        public String DescrizioneListino
        {
            get
            {
                return mDescrizioneListino;
            }
            set
            {
                if (mDescrizioneListino != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = value;
                    RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// NrRiga and IdRiga are separate Int32 values; neither is computed from the other or from
        /// the listino.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public Int32 NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        #endregion
    }
}
