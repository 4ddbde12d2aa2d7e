/*
 * Keeps a list of data list views plus a default detail SQL, a default online-day column and a
 * script flag, and checks the views for layout conflicts. Each setter compares the new value with
 * the stored one. Only when they differ does it call the changing notification, assign the value,
 * then call the changed notification, so reassigning an equal value raises nothing. VerifyViews
 * reads each view's Position, IsVisible and Header to build its list of error messages.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DataListConfigurationEntity : AbstractUpdatableEntity
    {
        private ObservableList<DataListViewConfigurationEntity> mViews;
        private string mDefaultDetailSql;
        private string mDefaultOnlineDayColumn;

        public DataListConfigurationEntity()
        {
            // Starting with an empty list makes Views.Count readable on a new instance, and
            // VerifyViews then reports the empty-list error for it.
            Views = new ObservableList<DataListViewConfigurationEntity>();
        }

        [DataMember]
        public ObservableList<DataListViewConfigurationEntity> Views
        {
            get { return mViews; }
            set
            {
                if (mViews != value)
                {
                    RaiseNotifyPropertyChanging("Views");
                    mViews = value;
                    RaiseNotifyPropertyChanged("Views");
                }
            }
        }

        [DataMember]
        public string DefaultDetailSql
        {
            get { return mDefaultDetailSql; }
            set
            {
                if (mDefaultDetailSql != value)
                {
                    RaiseNotifyPropertyChanging("DefaultDetailSql");
                    mDefaultDetailSql = value;
                    RaiseNotifyPropertyChanged("DefaultDetailSql");
                }
            }
        }

        /// <summary>
        /// Recomputed from DefaultDetailSql on every read and not serialized; null and "" both
        /// count as having no default SQL.
        /// </summary>
        public bool HasDefaultDetailSql
        {
            get { return !string.IsNullOrEmpty(DefaultDetailSql); }
        }

        [DataMember]
        public string DefaultOnlineDayColumn
        {
            get { return mDefaultOnlineDayColumn; }
            set
            {
                if (mDefaultOnlineDayColumn != value)
                {
                    RaiseNotifyPropertyChanging("DefaultOnlineDayColumn");
                    mDefaultOnlineDayColumn = value;
                    RaiseNotifyPropertyChanged("DefaultOnlineDayColumn");
                }
            }
        }

        private bool mIsFromScript;

        [DataMember]
        public bool IsFromScript
        {
            get { return mIsFromScript; }
            set
            {
                if (mIsFromScript != value)
                {
                    RaiseNotifyPropertyChanging("IsFromScript");
                    mIsFromScript = value;
                    RaiseNotifyPropertyChanged("IsFromScript");
                }
            }
        }



        /// <summary>
        /// Returns an empty MessageList when there is at least one view and no two visible views
        /// share a Position; otherwise it adds one error per problem found.
        /// </summary>
        public MessageList VerifyViews()
        {
            var messageItems = new MessageList();
            // An empty list yields exactly one error, and the grouping below then finds no groups.
            if (Views.Count == 0)
            {
                messageItems.Add(new MessageItem("Definire almeno una lista", -1, MessageType.Error));
            }

            // Only views whose IsVisible equals Visible take part, so hidden views may share a
            // position freely. Example: visible views "A" and "B" at Position 2 and a hidden "C"
            // at 2 form one group of two, giving one error with "A, B" and "2".
            Views.Where(a => a.IsVisible == DataListViewIsVisibleType.Visible)
                .GroupBy(a => a.Position)
                .Where(a => a.Count() > 1).ToList()
                .ForEach(a =>
                {
                    // The two format arguments are the group's headers joined by a comma and space
                    // in list order, and the shared position as text.
                    messageItems.Add(new MessageItem("Le viste {0} occupano la stessa la posizione {1}", -1, MessageType.Error, new[] { string.Join(", ", a.Select(b => b.Header).ToArray()), a.Key.ToString() }));
                });

            return messageItems;
        }
    }
}
