/*
 * Holds a reminder with a user name, a receiver, a subject, a text, a due moment and an expired
 * flag. Every setter except IDTenant's raises the inherited RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged around a real change. The due moment is kept three ways that stay in
 * step: ReminderAt as a full DateTime, ReminderDate as its date at midnight, and ReminderTime as
 * seconds past midnight. Setting any one of them updates the other two. Two read-only strings at
 * the end format ReminderAt for display.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    [SerializableAttribute]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class UserReminder : AbstractUpdatableEntity, IDataErrorInfo
    {
        private int mID;
        private string mUserName;
        private DateTime mLastUpdate;
        private string mReceiver;
        private DateTime mReminderAt;
        private DateTime mReminderDate;
        private int mReminderTime;
        private string mSubject;
        private string mReminderText;
        private bool mExpired;

        /// <summary>
        /// This is an auto-property, so unlike the other persisted members it raises no change
        /// events.
        /// </summary>
        [DataMember(Name = "C10")]
        [ColumnAttribute(Name = "IDTenant")]
        public int IDTenant
        {
            get;
            set;
        }

        [DataMember(Name = "C2")]
        [ColumnAttribute(Name = "ID")]
        public int ID
        {
            get { return mID; }
            set 
            {
                // Every setter below follows the same pattern: it returns when the value is
                // unchanged, raises Changing before the write and raises Changed after it.
                if (mID != value)
                {
                    RaiseNotifyPropertyChanging("ID");
                    mID = value;
                    RaiseNotifyPropertyChanged("ID");
                }
            }
        }

        [DataMember(Name = "C3")]
        [ColumnAttribute(Name = "UserName")]
        [DisplayName("Mittente")]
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
        [DataMember(Name = "C4")]
        [ColumnAttribute(Name = "LastUpdate")]
        public DateTime LastUpdate
        {
            get { return mLastUpdate; }
            set 
            {
                if (mLastUpdate != value)
                {
                    RaiseNotifyPropertyChanging("LastUpdate");
                    mLastUpdate = value;
                    RaiseNotifyPropertyChanged("LastUpdate");
                }
            }
        }

        [DataMember(Name = "C5")]
        [ColumnAttribute(Name = "Receiver")]
        [DisplayName("Destinatario")]
        public string Receiver
        {
            get { return mReceiver; }
            set 
            {
                if (mReceiver != value)
                {
                    RaiseNotifyPropertyChanging("Receiver");
                    mReceiver = value;
                    RaiseNotifyPropertyChanged("Receiver");
                }
            }
        }

        [DataMember(Name = "C6")]
        [ColumnAttribute(Name = "ReminderAt")]
        [DisplayName("Scadenza")]
        public DateTime ReminderAt
        {
            get { return mReminderAt; }
            set 
            {
                if (mReminderAt != value)
                {
                    RaiseNotifyPropertyChanging("ReminderAt");
                    mReminderAt = value;
                    RaiseNotifyPropertyChanged("ReminderAt");

                    // Aggiorno data e ora:
                    ReminderDate = value.Date;
                    // ReminderTime gets the seconds since midnight, rounded to the nearest whole
                    // second; for example, 14:30:15 gives 52215. ReminderDate is set first, so its
                    // check finds the dates already equal. The check run by ReminderTime then
                    // finds the seconds equal too, which ends the round trip.
                    ReminderTime = Convert.ToInt32((value - value.Date).TotalSeconds);
                }
            }
        }

        /// <summary>
        /// Neither this nor ReminderTime is serialized or column-mapped; both are derived from
        /// ReminderAt whenever the ReminderAt setter runs.
        /// </summary>
        [DisplayName("DataScadenza")]
        public DateTime ReminderDate 
        {
            get { return mReminderDate; }
            set 
            {
                if (mReminderDate != value)
                {
                    RaiseNotifyPropertyChanging("ReminderDate");
                    // Any time part of the assigned value is dropped, and only the date is stored.
                    mReminderDate = value.Date;
                    RaiseNotifyPropertyChanged("ReminderDate");

                    // Aggiorno ReminderAt
                    CheckReminderAtAccordingDate();
                }
            }
        }

        [DisplayName("OrarioScadenza")]
        public int ReminderTime 
        {
            get { return mReminderTime; }
            set 
            {
                if (mReminderTime != value)
                {
                    RaiseNotifyPropertyChanging("ReminderTime");
                    mReminderTime = value;
                    RaiseNotifyPropertyChanged("ReminderTime");

                    // Aggiorno ReminderAt
                    CheckReminderAtAccordingTime();
                }
            }
        }

        [DataMember(Name = "C7")]
        [ColumnAttribute(Name = "Subject")]
        [DisplayName("Titolo")]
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

        [DataMember(Name = "C8")]
        [ColumnAttribute(Name = "ReminderText")]
        [DisplayName("Testo")]
        public string ReminderText
        {
            get { return mReminderText; }
            set
            {
                if (mReminderText != value)
                {
                    RaiseNotifyPropertyChanging("ReminderText");
                    mReminderText = value;
                    RaiseNotifyPropertyChanged("ReminderText");
                }
            }
        }
        
        [DataMember(Name = "C9")]
        [ColumnAttribute(Name = "Expired")]
        public bool Expired 
        {
            get { return mExpired; }
            set 
            {
                if (mExpired != value)
                {
                    RaiseNotifyPropertyChanging("Expired");
                    mExpired = value;
                    RaiseNotifyPropertyChanged("Expired");
                }
            }
        }

        #region Validazione
        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Metodi Private

        /// <summary>
        /// Rebuilds ReminderAt from the new date plus the stored seconds when the two dates differ.
        /// Example: moving the date one day forward with ReminderTime 3600 gives 01:00 on the new
        /// day. The ReminderAt setter then re-derives a date and time that already match, so
        /// nothing further changes.
        /// </summary>
        private void CheckReminderAtAccordingDate()
        {
            if (mReminderDate != mReminderAt.Date)
            {
                ReminderAt = mReminderDate.AddSeconds(mReminderTime);
            }
        }

        /// <summary>
        /// Rebuilds ReminderAt as the date plus the seconds when the stored seconds differ from the
        /// gap between ReminderAt and ReminderDate. Nothing checks the range of ReminderTime.
        /// Example: setting 90000 moves ReminderAt to 01:00 on the next day. The ReminderAt setter
        /// then resets ReminderDate to that day and ReminderTime to 3600.
        /// </summary>
        private void CheckReminderAtAccordingTime()
        {
            if (mReminderTime != Convert.ToInt32((mReminderAt - mReminderDate).TotalSeconds))
            {
                ReminderAt = mReminderDate.AddSeconds(mReminderTime);
            }
        }

        #endregion Metodi Private

        #region Metodi Modale

        /// <summary>
        /// Returns an empty string when ReminderAt equals DBHelper.NullDateValue. Otherwise it uses
        /// the short date pattern of the Data entry in the current user's format list, and falls
        /// back to dd/MM/yyyy when there is no user context.
        /// </summary>
        public string ReminderAtDateString
        {
            get
            {
                if (ReminderAt == DBHelper.NullDateValue)
                {
                    return string.Empty;
                }

                if (UserContext.Current != null)
                {
                    FormatInfo dateFormatInfo = UserContext.Current.FormatInfoList[DataTypeFormatEnum.Data.ToString()];
                    return ReminderAt.ToString(string.Format("{0}", dateFormatInfo.ShortDatePattern));
                }

                return ReminderAt.ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Makes the same checks as the date string but uses the short time pattern of that same
        /// Data entry. Without a user context it falls back to the 24-hour HH:mm:ss format.
        /// </summary>
        public string ReminderAtTimeString
        {
            get
            {
                if (ReminderAt == DBHelper.NullDateValue)
                {
                    return string.Empty;
                }

                if (UserContext.Current != null)
                {
                    FormatInfo dateFormatInfo = UserContext.Current.FormatInfoList[DataTypeFormatEnum.Data.ToString()];
                    return ReminderAt.ToString(string.Format("{0}", dateFormatInfo.ShortTimePattern));
                }

                return ReminderAt.ToString("HH:mm:ss");
            }
        }

        #endregion
    }
}
