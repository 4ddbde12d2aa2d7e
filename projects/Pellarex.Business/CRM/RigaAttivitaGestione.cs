/*
 * Extends RigaAttivitaCruscotto with five more values. Each is a data-contract property whose
 * Column attribute names its source column and whose setter raises changing and changed
 * notifications around the write, only when the value differs. The notifications pass the property
 * name as a string literal rather than through nameof.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.CRM
{
    /// <summary>
    /// Questa è la classe generata automaticamente (non modificare manualmente!)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAttivitaGestione : RigaAttivitaCruscotto
    {
        #region FIELDS

        /// <summary>
        /// Fields default to 0 and null, so these values read as 0 or null until a setter runs.
        /// </summary>
        private int mIdAnagrafica;
        private int mScheduleId;
        private int mLabelId;
        private string mCodiceEtichetta;
        private string mCodiceOperatore;

        #endregion

        #region PROPERTIES

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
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
        /// ScheduleID differs from the property name only in case, as LabelID does below, while
        /// CodEtichetta and CodOperatore differ in spelling. The Column name is a separate literal,
        /// so renaming the property leaves it unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "ScheduleID")]
        public int ScheduleId
        {
            get { return mScheduleId; }
            set
            {
                if (mScheduleId != value)
                {
                    // Both literals must equal the property name. If the property is renamed
                    // without editing them, the notifications report a name that no longer exists.
                    RaiseNotifyPropertyChanging("ScheduleId");
                    mScheduleId = value;
                    RaiseNotifyPropertyChanged("ScheduleId");
                }
            }
        }

        [DataMember]
        [Column(Name = "LabelID")]
        public int LabelId
        {
            get { return mLabelId; }
            set
            {
                if (mLabelId != value)
                {
                    RaiseNotifyPropertyChanging("LabelId");
                    mLabelId = value;
                    RaiseNotifyPropertyChanged("LabelId");
                }
            }
        }

        [DataMember]
        [Column(Name="CodEtichetta")]
        public string CodiceEtichetta
        {
            get { return mCodiceEtichetta; }
            set
            {
                // String != compares content, so setting an equal string raises nothing, while
                // null and an empty string count as different values and do raise notifications.
                if (mCodiceEtichetta != value)
                {
                    RaiseNotifyPropertyChanging("CodiceEtichetta");
                    mCodiceEtichetta = value;
                    RaiseNotifyPropertyChanged("CodiceEtichetta");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodOperatore")]
        public string CodiceOperatore
        {
            get { return mCodiceOperatore; }
            set
            {
                if (mCodiceOperatore != value)
                {
                    RaiseNotifyPropertyChanging("CodiceOperatore");
                    mCodiceOperatore = value;
                    RaiseNotifyPropertyChanged("CodiceOperatore");
                }
            }
        }

        #endregion
    }
}
