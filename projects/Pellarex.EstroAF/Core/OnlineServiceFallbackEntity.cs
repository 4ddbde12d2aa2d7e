/*
 * Holds one fallback record: an online ID and an activation ID tied to a failure date and log
 * text, each property mapped to the column of the same name. Every setter first compares the new
 * value with the stored one; only on a change does it raise the base class's changing
 * notification, store the value and raise changed, so assigning an equal value raises nothing.
 * Unlike the sibling entities, it carries no data-contract attributes.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class OnlineServiceFallbackEntity : AbstractUpdatableEntity
    {
        private int mID;
        [Column(Name = "ID")]
        public int ID
        {
            get { return mID; }
            set
            {
                if (mID != value)
                {
                    this.RaiseNotifyPropertyChanging("ID");
                    mID = value;
                    this.RaiseNotifyPropertyChanged("ID");
                } 
            }
        }

        private int mIDOnline;
        [Column(Name="IDOnline")]
        public int IDOnline
        {
            get { return mIDOnline; }
            set
            {
                if (mIDOnline != value)
                {
                    this.RaiseNotifyPropertyChanging("IDOnline");
                    mIDOnline = value;
                    this.RaiseNotifyPropertyChanged("IDOnline");
                }
            }
        }        

        private int mIDAttivazione;
        [Column(Name="IDAttivazione")]
        public int IDAttivazione
        {
            get { return mIDAttivazione; }
            set
            {
                if (mIDAttivazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IDAttivazione");
                    mIDAttivazione = value;
                    this.RaiseNotifyPropertyChanged("IDAttivazione");
                }
            }
        }

        private DateTime mFailureDate;
        [Column(Name="FailureDate")]
        public DateTime FailureDate
        {
            get { return mFailureDate; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs from the stored
                // one only in Kind counts as unchanged and raises no notification.
                if (mFailureDate != value)
                {
                    this.RaiseNotifyPropertyChanging("FailureDate");
                    mFailureDate = value;
                    this.RaiseNotifyPropertyChanged("FailureDate");
                }
            }
        }

        private string mLogContent;
        [Column(Name="LogContent")]
        public string LogContent
        {
            get { return mLogContent; }
            set
            {
                // String inequality compares text, not references, so a new string with the same
                // characters is treated as no change.
                if (mLogContent != value)
                {
                    this.RaiseNotifyPropertyChanging("LogContent");
                    mLogContent = value;
                    this.RaiseNotifyPropertyChanged("LogContent");
                }
            }
        }
    }  
}
