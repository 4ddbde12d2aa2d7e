/*
 * Card entity grouping report schedules under one DBSource. It adds no validation rules, and
 * DBSource raises change notifications only when its value differs.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class ReportSchedulerCardEntity : ES.AbstractCardEntity
    {
        private string mDBSource;

        public ReportSchedulerCardEntity()
            : base()
        {
        }

        protected override void OnIsValid(ES.MessageList messageList)
        {
        }

        [DataMember()]
        public string DBSource
        {
            get
            {
                return mDBSource;
            }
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

        /// <summary>
        /// Auto-property with no initializer, so it stays null until assigned, and replacing it
        /// raises no notification.
        /// </summary>
        [DataMember()]
        public ES.ObservableList<ES.Core.ReportScheduleEntity> ScheduleEntities
        { get; set; }
    }
}
