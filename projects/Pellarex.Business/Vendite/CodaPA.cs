/*
 * Entity that holds one record per document: the document id, a recipient code, a PA document type
 * string, four independent reference slots (type, number, date, commessa/convenzione) and a
 * current and an old StatoDocumentoPA value. Every property reads and writes its own private
 * field. Each setter acts only when the incoming value differs from the stored one: it calls
 * RaiseNotifyPropertyChanging, assigns the field, then calls RaiseNotifyPropertyChanged. Both
 * calls are inherited from AbstractUpdatableEntity and take the property's own name. The
 * properties have no logic linking them, and nothing here requires the slots to be filled in
 * order.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    /// <summary>
    /// The contract namespace here, together with each DataMember Name (PA01 to PA21), sets the
    /// serialized element names, so changing either one stops data serialized under the current
    /// names from mapping back onto these properties.
    /// </summary>
    [DataContract (Namespace="http://www.pellarex.it/entity")]
    public class CodaPA : AbstractUpdatableEntity
    {
        #region PRIVATE ATTRIBUTES

        /// <summary>
        /// Backing fields start at their type defaults: 0 for the ints, null for the strings,
        /// DateTime.MinValue for the dates and the zero value of StatoDocumentoPA for both status
        /// fields, so an unset reference date reads as DateTime.MinValue, never null.
        /// </summary>
        private int mIdDocumento;
        private string mCodiceDestinatario;
        private string mTipoDocumentoPA;
        /// <summary>
        /// Each group of four fields from here is one reference slot; slots 2 to 4 repeat the first
        /// with a numeric suffix and share no checks with it.
        /// </summary>
        private int mRiferimentoTipoDocumento;
        private string mRiferimentoNumeroDocumento;
        private DateTime mRiferimentoDataDocumento;
        private string mRiferimentoCommessaConvenzione;
        private int mRiferimentoTipoDocumento2;
        private string mRiferimentoNumeroDocumento2;
        private DateTime mRiferimentoDataDocumento2;
        private string mRiferimentoCommessaConvenzione2;
        private int mRiferimentoTipoDocumento3;
        private string mRiferimentoNumeroDocumento3;
        private DateTime mRiferimentoDataDocumento3;
        private string mRiferimentoCommessaConvenzione3;
        private int mRiferimentoTipoDocumento4;
        private string mRiferimentoNumeroDocumento4;
        private DateTime mRiferimentoDataDocumento4;
        private string mRiferimentoCommessaConvenzione4;        
        /// <summary>
        /// The StatoDocumentoPA setter never copies the previous state into mOldStatoDocumentoPA,
        /// so any caller that wants the before/after pair must set OldStatoDocumentoPA itself.
        /// </summary>
        private StatoDocumentoPA mStatoDocumentoPA;
        private StatoDocumentoPA mOldStatoDocumentoPA;
        
        #endregion

        #region PROPERTY

        /// <summary>
        /// NoTemplate appears only here and on StatoDocumentoPA; the mapped column is IdDoc, not
        /// the property name.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "PA01")]
        [Column(Name="IdDoc")]
        public int IdDocumento
        {
          // DebuggerStepThrough makes the debugger step over these accessors instead of into them.
          [System.Diagnostics.DebuggerStepThrough()]
          get
          {
            return mIdDocumento;
          }
          [System.Diagnostics.DebuggerStepThrough()]
          set
          {
            // The inequality check suppresses redundant notifications: if IdDocumento already
            // holds 5, assigning 5 again raises neither call, while assigning 6 raises both.
            if (mIdDocumento != value)
            {
              // Changing is raised before the field is written and Changed after, so whatever
              // these calls trigger sees the old value first and the new one second; moving the
              // assignment above the first call would expose the new value early.
              RaiseNotifyPropertyChanging("IdDocumento");
              mIdDocumento = value;
              RaiseNotifyPropertyChanged("IdDocumento");
            }
          }
        }

        /// <summary>
        /// The string != operator compares contents, so a different string instance with the same
        /// text raises nothing, while null and an empty string count as different values and do
        /// notify.
        /// </summary>
        [DataMember(Name = "PA02")]
        [Column(Name = "CodiceDestinatario")]
        public string CodiceDestinatario
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mCodiceDestinatario;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mCodiceDestinatario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDestinatario");
                    mCodiceDestinatario = value;
                    RaiseNotifyPropertyChanged("CodiceDestinatario");
                }
            }
        }
        
        /// <summary>
        /// TipoDocumentoPA is a free string; neither its content nor its length is checked here.
        /// </summary>
        [DataMember(Name = "PA03")]
        [Column(Name = "TipoDocumentoPA")]
        public string TipoDocumentoPA
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mTipoDocumentoPA;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mTipoDocumentoPA != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPA");
                    mTipoDocumentoPA = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPA");
                }
            }
        }

        /// <summary>
        /// The reference type is an int, unlike the string TipoDocumentoPA; an unfilled slot holds
        /// 0.
        /// </summary>
        [DataMember(Name = "PA04")]
        [Column(Name = "RiferimentoTipoDocumento")]
        public int RiferimentoTipoDocumento
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoTipoDocumento;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoTipoDocumento");
                    mRiferimentoTipoDocumento = value;
                    RaiseNotifyPropertyChanged("RiferimentoTipoDocumento");
                }
            }
        }

        /// <summary>
        /// The document number is kept as a string, so leading zeros or letters stay exactly as
        /// given.
        /// </summary>
        [DataMember(Name = "PA05")]
        [Column(Name = "RiferimentoNumeroDocumento")]
        public string RiferimentoNumeroDocumento
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoNumeroDocumento;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoNumeroDocumento");
                    mRiferimentoNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("RiferimentoNumeroDocumento");
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so two values that differ just in Kind count as equal
        /// and raise no notification.
        /// </summary>
        [DataMember(Name = "PA06")]
        [Column(Name = "RiferimentoDataDocumento")]
        public DateTime RiferimentoDataDocumento
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoDataDocumento;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoDataDocumento");
                    mRiferimentoDataDocumento = value;
                    RaiseNotifyPropertyChanged("RiferimentoDataDocumento");
                }
            }
        }

        /// <summary>
        /// This closes slot 1 at PA04 to PA07; the later slots continue in steps of four: slot 2 at
        /// PA08 to PA11, slot 3 at PA12 to PA15, slot 4 at PA16 to PA19.
        /// </summary>
        [DataMember(Name = "PA07")]
        [Column(Name = "RiferimentoCommessaConvenzione")]
        public string RiferimentoCommessaConvenzione
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoCommessaConvenzione;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoCommessaConvenzione != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoCommessaConvenzione");
                    mRiferimentoCommessaConvenzione = value;
                    RaiseNotifyPropertyChanged("RiferimentoCommessaConvenzione");
                }
            }
        }

        /// <summary>
        /// Column names for slots 2 to 4 match their property names, as they do for every property
        /// except IdDocumento (IdDoc) and StatoDocumentoPA (StatoDocPA).
        /// </summary>
        [DataMember(Name = "PA08")]
        [Column(Name = "RiferimentoTipoDocumento2")]
        public int RiferimentoTipoDocumento2
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoTipoDocumento2;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoTipoDocumento2 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoTipoDocumento2");
                    mRiferimentoTipoDocumento2 = value;
                    RaiseNotifyPropertyChanged("RiferimentoTipoDocumento2");
                }
            }
        }

        [DataMember(Name = "PA09")]
        [Column(Name = "RiferimentoNumeroDocumento2")]
        public string RiferimentoNumeroDocumento2
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoNumeroDocumento2;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoNumeroDocumento2 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoNumeroDocumento2");
                    mRiferimentoNumeroDocumento2 = value;
                    RaiseNotifyPropertyChanged("RiferimentoNumeroDocumento2");
                }
            }
        }

        /// <summary>
        /// Like slot 1, an unset date here is DateTime.MinValue, and the setter accepts any date,
        /// including one earlier than slot 1's.
        /// </summary>
        [DataMember(Name = "PA10")]
        [Column(Name = "RiferimentoDataDocumento2")]
        public DateTime RiferimentoDataDocumento2
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoDataDocumento2;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoDataDocumento2 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoDataDocumento2");
                    mRiferimentoDataDocumento2 = value;
                    RaiseNotifyPropertyChanged("RiferimentoDataDocumento2");
                }
            }
        }

        [DataMember(Name = "PA11")]
        [Column(Name = "RiferimentoCommessaConvenzione2")]
        public string RiferimentoCommessaConvenzione2
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoCommessaConvenzione2;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoCommessaConvenzione2 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoCommessaConvenzione2");
                    mRiferimentoCommessaConvenzione2 = value;
                    RaiseNotifyPropertyChanged("RiferimentoCommessaConvenzione2");
                }
            }
        }

        [DataMember(Name = "PA12")]
        [Column(Name = "RiferimentoTipoDocumento3")]
        public int RiferimentoTipoDocumento3
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoTipoDocumento3;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoTipoDocumento3 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoTipoDocumento3");
                    mRiferimentoTipoDocumento3 = value;
                    RaiseNotifyPropertyChanged("RiferimentoTipoDocumento3");
                }
            }
        }

        [DataMember(Name = "PA13")]
        [Column(Name = "RiferimentoNumeroDocumento3")]
        public string RiferimentoNumeroDocumento3
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoNumeroDocumento3;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoNumeroDocumento3 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoNumeroDocumento3");
                    mRiferimentoNumeroDocumento3 = value;
                    RaiseNotifyPropertyChanged("RiferimentoNumeroDocumento3");
                }
            }
        }

        [DataMember(Name = "PA14")]
        [Column(Name = "RiferimentoDataDocumento3")]
        public DateTime RiferimentoDataDocumento3
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoDataDocumento3;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoDataDocumento3 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoDataDocumento3");
                    mRiferimentoDataDocumento3 = value;
                    RaiseNotifyPropertyChanged("RiferimentoDataDocumento3");
                }
            }
        }

        [DataMember(Name = "PA15")]
        [Column(Name = "RiferimentoCommessaConvenzione3")]
        public string RiferimentoCommessaConvenzione3
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoCommessaConvenzione3;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoCommessaConvenzione3 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoCommessaConvenzione3");
                    mRiferimentoCommessaConvenzione3 = value;
                    RaiseNotifyPropertyChanged("RiferimentoCommessaConvenzione3");
                }
            }
        }

        /// <summary>
        /// Slot 4 is the last; the slots are separate fields with no collection behind them, so a
        /// fifth reference needs four more fields, properties, DataMember names and columns.
        /// </summary>
        [DataMember(Name = "PA16")]
        [Column(Name = "RiferimentoTipoDocumento4")]
        public int RiferimentoTipoDocumento4
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoTipoDocumento4;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoTipoDocumento4 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoTipoDocumento4");
                    mRiferimentoTipoDocumento4 = value;
                    RaiseNotifyPropertyChanged("RiferimentoTipoDocumento4");
                }
            }
        }

        [DataMember(Name = "PA17")]
        [Column(Name = "RiferimentoNumeroDocumento4")]
        public string RiferimentoNumeroDocumento4
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoNumeroDocumento4;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoNumeroDocumento4 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoNumeroDocumento4");
                    mRiferimentoNumeroDocumento4 = value;
                    RaiseNotifyPropertyChanged("RiferimentoNumeroDocumento4");
                }
            }
        }

        [DataMember(Name = "PA18")]
        [Column(Name = "RiferimentoDataDocumento4")]
        public DateTime RiferimentoDataDocumento4
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoDataDocumento4;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoDataDocumento4 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoDataDocumento4");
                    mRiferimentoDataDocumento4 = value;
                    RaiseNotifyPropertyChanged("RiferimentoDataDocumento4");
                }
            }
        }

        [DataMember(Name = "PA19")]
        [Column(Name = "RiferimentoCommessaConvenzione4")]
        public string RiferimentoCommessaConvenzione4
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mRiferimentoCommessaConvenzione4;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mRiferimentoCommessaConvenzione4 != value)
                {
                    RaiseNotifyPropertyChanging("RiferimentoCommessaConvenzione4");
                    mRiferimentoCommessaConvenzione4 = value;
                    RaiseNotifyPropertyChanged("RiferimentoCommessaConvenzione4");
                }
            }
        }

        /// <summary>
        /// The enum comparison works on the underlying value, so only an actual change of state
        /// notifies.
        /// </summary>
        [DataMember(Name = "PA20")]
        [NoTemplate]
        [Column(Name = "StatoDocPA")]
        public StatoDocumentoPA StatoDocumentoPA
        {
          [System.Diagnostics.DebuggerStepThrough()]
          get
          {
            return mStatoDocumentoPA;
          }
          [System.Diagnostics.DebuggerStepThrough()]
          set
          {
            if (mStatoDocumentoPA != value)
            {
              RaiseNotifyPropertyChanging("StatoDocumentoPA");
              mStatoDocumentoPA = value;
              RaiseNotifyPropertyChanged("StatoDocumentoPA");
            }
          }
        }

        /// <summary>
        /// OldStatoDocumentoPA has DataMember PA21 but no Column attribute, so it is serialized
        /// without being mapped to a column the way the other properties are.
        /// </summary>
        [DataMember(Name = "PA21")]
        public StatoDocumentoPA OldStatoDocumentoPA
        {
          // This getter lacks DebuggerStepThrough, so, unlike the other accessors, the debugger
          // steps into it.
          get
          {
            return mOldStatoDocumentoPA;
          }
          [System.Diagnostics.DebuggerStepThrough()]
          set
          {
            if (mOldStatoDocumentoPA != value)
            {
              RaiseNotifyPropertyChanging("OldStatoDocumentoPA");
              mOldStatoDocumentoPA = value;
              RaiseNotifyPropertyChanged("OldStatoDocumentoPA");
            }
          }
        }

        #endregion
    }
}
