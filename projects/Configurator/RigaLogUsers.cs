/*
 * Represents one row of the user log as a temp table item, with UserName, DBSource, Date, Success
 * and Seconds. Each property maps through Column to a column of the same name. Each setter writes
 * its private field between changing and changed notifications, and only when the value differs.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    public class RigaLogUsers : AbstractTempTableItem
    {    
        private string mUserName;        
        private string mDBSource;
        /// <summary>
        /// A new row's Date holds DateTime.MinValue, so assigning that value raises no
        /// notifications.
        /// </summary>
        private DateTime mDate;
        private bool mSuccess;
        private int mSeconds;

        /// <summary>
        /// DataMember and Column are combined in one attribute list. The Column name matches the
        /// property name exactly.
        /// </summary>
        [DataMember(), Column(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }
        [DataMember(), Column(Name = "DBSource")]
        public string DBSource
        {
            get { return mDBSource; }
            set
            {
                if (mDBSource != value)
                {
                    RaiseNotifyPropertyChanging("DBSource");
                    mDBSource = value;
                    RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }
        [DataMember(), Column(Name = "Date")]
        public DateTime Date
        {
            get { return mDate; }
            set
            {
                if (mDate != value)
                {
                    RaiseNotifyPropertyChanging("Date");
                    mDate = value;
                    RaiseNotifyPropertyChanged("Date");
                }
            }
        }
        /// <summary>
        /// The setter compares the bool with !=, so setting false on a new row does nothing.
        /// </summary>
        [DataMember(), Column(Name = "Success")]
        public bool Success
        {
            get { return mSuccess; }
            set
            {
                if (mSuccess != value)
                {
                    RaiseNotifyPropertyChanging("Success");
                    mSuccess = value;
                    RaiseNotifyPropertyChanged("Success");
                }
            }
        }
        /// <summary>
        /// Seconds is a plain int with no range check in the setter.
        /// </summary>
        [DataMember(), Column(Name = "Seconds")]
        public int Seconds
        {
            get { return mSeconds; }
            set
            {
                if (mSeconds != value)
                {
                    RaiseNotifyPropertyChanging("Seconds");
                    mSeconds = value;
                    RaiseNotifyPropertyChanged("Seconds");
                }
            }
        }
    }
}
