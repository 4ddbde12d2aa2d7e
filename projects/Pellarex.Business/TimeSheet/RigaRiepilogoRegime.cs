/*
 * Holds one row of the timesheet's hourly-schedule summary, adding a schedule code, its
 * description and a total-row flag to the RigaGiorniMese base. Each setter compares the new value
 * with its backing field and, only when they differ, raises the changing notification, writes the
 * field, then raises the changed notification, so assigning an equal value stays silent.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Riga del riepilogo del regime orario del timesheet
    /// </summary>
    public sealed class RigaRiepilogoRegime : RigaGiorniMese 
    {
        #region fields
        /// <summary>
        /// Backing fields are written only through the setters below, which keeps every change
        /// paired with its two notifications.
        /// </summary>
        private string mRegimeOrario;
        private string mDescrizioneRegimeOrario;
        private bool mIsRigaTotale;
        #endregion

        #region properties
        /// <summary>
        /// Ottiene o imposta il regime orario
        /// </summary>
        [DataMember()]
        public string RegimeOrario
        {
            get { return mRegimeOrario; }
            set
            {
                // String inequality compares by value, so reassigning equal text is silent, but
                // null and an empty string count as different and do raise events.
                if (mRegimeOrario != value)
                {
                    RaiseNotifyPropertyChanging("RegimeOrario");
                    mRegimeOrario = value;
                    RaiseNotifyPropertyChanged("RegimeOrario");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta la descrizione del regime orario
        /// </summary>
        [DataMember()]
        public string DescrizioneRegimeOrario
        {
            get { return mDescrizioneRegimeOrario; }
            set
            {
                if (mDescrizioneRegimeOrario != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneRegimeOrario");
                    mDescrizioneRegimeOrario = value;
                    RaiseNotifyPropertyChanged("DescrizioneRegimeOrario");
                }
            }
        }
        [DataMember()]
        public bool IsRigaTotale
        {
            get { return mIsRigaTotale; }
            set
            {
                if (mIsRigaTotale != value)
                {
                    RaiseNotifyPropertyChanging("IsRigaTotale");
                    mIsRigaTotale = value;
                    RaiseNotifyPropertyChanged("IsRigaTotale");
                }
            }
        }
        #endregion
    }
}
