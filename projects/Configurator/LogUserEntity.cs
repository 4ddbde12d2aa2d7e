/*
 * Describes a query of the user log. The filter is a DbSource, a User and a From/To date range,
 * each date with a second offset, and the result is held in Log as a TempTable. OnIsValid checks
 * the range only when both dates are non-null according to DBHelper.IsNullDate. It adds a warning
 * for a zero-length range and another for a reversed range. The setters raise changing and changed
 * notifications only on real changes.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class LogUserEntity : AbstractActionViewEntity
    {
        private string mDbSource;
        private string mUser;
        private DateTime mFrom;
        private DateTime mTo;
        /// <summary>
        /// TimeFrom and TimeTo are added to the dates as seconds by OnIsValid.
        /// </summary>
        private int mTimeFrom;
        private int mTimeTo;
        private TempTable mLog;

        /// <summary>
        /// With either date null, no check runs and no message is added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (!DBHelper.IsNullDate(From) && !DBHelper.IsNullDate(To))
            {
                // For example, with From and To on the same day, TimeFrom 7200 and TimeTo 3600,
                // the span is -3600 seconds, which gives the second warning. Equal offsets on
                // equal dates give zero.
                var result = To.AddSeconds(TimeTo) - From.AddSeconds(TimeFrom);
                if (result.TotalSeconds == 0)
                {
                    messageList.Add(new MessageItem("Impostare un intervallo di tempo valido", -1, MessageType.Warning));
                    // A zero span returns here, so it can never also produce the negative-span
                    // warning.
                    return;
                }
                if (result.TotalSeconds <0)
                {
                    messageList.Add(new MessageItem("Le date sono incongruenti", -1, MessageType.Warning));
                }
            }
         }
        [DataMember()]
        public string DbSource
        {
            get { return mDbSource; }
            set
            {
                if (mDbSource != value)
                {
                    RaiseNotifyPropertyChanging("DbSource");
                    mDbSource = value;
                    RaiseNotifyPropertyChanged("DbSource");
                }
            }
        }
        [DataMember()]
        public string User
        {
            get { return mUser; }
            set
            {
                if (mUser != value)
                {
                    RaiseNotifyPropertyChanging("User");
                    mUser = value;
                    RaiseNotifyPropertyChanged("User");
                }
            }
        }
        [DataMember()]
        public DateTime From
        {
            get { return mFrom; }
            set
            {
                if (mFrom != value)
                {
                    RaiseNotifyPropertyChanging("From");
                    mFrom = value;
                    RaiseNotifyPropertyChanged("From");
                }
            }
        }
        [DataMember()]
        public DateTime To
        {
            get { return mTo; }
            set
            {
                if (mTo != value)
                {
                    RaiseNotifyPropertyChanging("To");
                    mTo = value;
                    RaiseNotifyPropertyChanged("To");
                }
            }
        }

        [DataMember()]
        public int TimeFrom
        {
            get { return mTimeFrom; }
            set
            {
                if (mTimeFrom != value)
                {
                    RaiseNotifyPropertyChanging("TimeFrom");
                    mTimeFrom = value;
                    RaiseNotifyPropertyChanged("TimeFrom");
                }
            }
        }
        [DataMember()]
        public int TimeTo
        {
            get { return mTimeTo; }
            set
            {
                if (mTimeTo != value)
                {
                    RaiseNotifyPropertyChanging("TimeTo");
                    mTimeTo = value;
                    RaiseNotifyPropertyChanged("TimeTo");
                }
            }
        }
        [DataMember()]
        public TempTable Log
        {
            get { return mLog; }
            set
            {
                // For TempTable, != is reference comparison unless that type defines the operator.
                // Assigning a different table instance always notifies.
                if (mLog != value)
                {
                    RaiseNotifyPropertyChanging("Log");
                    mLog = value;
                    RaiseNotifyPropertyChanged("Log");
                }
            }
        }
    }
}
