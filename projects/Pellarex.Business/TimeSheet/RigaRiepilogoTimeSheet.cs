/*
 * Carries one summary row of a timesheet: the timesheet and row identifiers, a row type, the
 * consumed and expected hours for one date, and the schedule code, each mapped by its Column
 * attribute to a named column. All seven properties share one pattern: the setter checks the value
 * against its backing field and, only on a difference, raises the changing notification, assigns,
 * and raises the changed notification. Hours are held as int, so only whole units can be stored.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Riga del riepilogo delle ore consuntivate TimeSheet
    /// </summary>
    public sealed class RigaRiepilogoTimeSheet : AbstractUpdatableEntity
    {
        #region fields
        private int mIdTimesheet;
        private int mIdRiga;
        private int mTipoRiga;
        private int mOreConsuntivate;
        private int mOreAttese;
        /// <summary>
        /// Until Data is assigned this field keeps DateTime's default, DateTime.MinValue, and
        /// reading Data returns that value.
        /// </summary>
        private DateTime mData;
        private string mRegimeOrario;
        #endregion

        #region properties
        /// <summary>
        /// Codice riferimento TimeSheet
        /// </summary>
        [DataMember()]
        [Column(Name = "IdTimesheet")]
        public int IdTimesheet
        {
            get { return mIdTimesheet; }
            set
            {
                // Identifier setters follow the shared pattern: assigning 5 when the field already
                // holds 5 raises neither notification.
                if (mIdTimesheet != value)
                {
                    RaiseNotifyPropertyChanging("IdTimesheet");
                    mIdTimesheet = value;
                    RaiseNotifyPropertyChanged("IdTimesheet");
                }
            }
        }
        /// <summary>
        /// Valore della riga all'interno del timesheet
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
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
        /// <summary>
        /// Tipo della riga del riepilogo
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoRiga")]
        public int TipoRiga
        {
            get { return mTipoRiga; }
            set
            {
                // The row type is a bare int; its allowed values are not enforced here, so any
                // integer is accepted and stored.
                if (mTipoRiga != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiga");
                    mTipoRiga = value;
                    RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
        }
        /// <summary>
        /// Ore consuntivate del giorno indicato
        /// </summary>
        [DataMember()]
        [Column(Name = "OreConsuntivate")]
        public int OreConsuntivate
        {
            get { return mOreConsuntivate; }
            set
            {
                // Both hour counts accept any int, including zero and negative values; nothing
                // here relates consumed hours to expected hours.
                if (mOreConsuntivate != value)
                {
                    RaiseNotifyPropertyChanging("OreConsuntivate");
                    mOreConsuntivate = value;
                    RaiseNotifyPropertyChanged("OreConsuntivate");
                }
            }
        }
        /// <summary>
        /// Ore attese del giorno indicato
        /// </summary>
        [DataMember()]
        [Column(Name = "OreAttese")]
        public int OreAttese
        {
            get { return mOreAttese; }
            set
            {
                if (mOreAttese != value)
                {
                    RaiseNotifyPropertyChanging("OreAttese");
                    mOreAttese = value;
                    RaiseNotifyPropertyChanged("OreAttese");
                }
            }
        }
        /// <summary>
        /// Giorno di consuntivazione (DataComp su Movimenti)
        /// </summary>
        [DataMember()]
        [Column(Name = "Data")]
        public DateTime Data
        {
            get { return mData; }
            set
            {
                // DateTime equality compares only ticks and ignores Kind, so assigning the same
                // instant with a different Kind counts as unchanged and raises no events.
                if (mData != value)
                {
                    RaiseNotifyPropertyChanging("Data");
                    mData = value;
                    RaiseNotifyPropertyChanged("Data");
                }
            }
        }
        /// <summary>
        /// Regime orario
        /// </summary>
        [DataMember]
        [Column(Name = "CodRegimeOrario")]
        public string RegimeOrario
        {
            get { return mRegimeOrario; }
            set
            {
                // Same string rule as elsewhere: null and an empty string differ, so switching
                // between them raises both notifications.
                if (mRegimeOrario != value)
                {
                    RaiseNotifyPropertyChanging("RegimeOrario");
                    mRegimeOrario = value;
                    RaiseNotifyPropertyChanged("RegimeOrario");
                }
            }
        }
        #endregion
    }
}
