/*
 * Holds a mapping between local database sources and online ones, as a list of SOMapDBSourceRiga
 * rows in Righe, and validates it. OnIsValid runs three row checks and appends any errors to the
 * caller's message list. It then passes the same list on to the base validation. The other members
 * are auto-properties carried through serialization without change notification.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SOMapDBSourceEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Auto-property with no notification; OnIsValid reads it to decide whether the duplicate
        /// local-source check runs.
        /// </summary>
        [DataMember]
        public int IDOnline { get; set; }
        private int mNumberOfDatabase;

        [DataMember]
        public int NumberOfDatabase
        {
            get { return mNumberOfDatabase; }
            set
            {
                if (mNumberOfDatabase != value)
                {
                    RaiseNotifyPropertyChanging("NumberOfDatabase");
                    mNumberOfDatabase = value;
                    RaiseNotifyPropertyChanged("NumberOfDatabase");
                }
            }
        }
        private bool mIsActive;
        [DataMember]
        public bool IsActive
        {
            get { return mIsActive; }
            set
            {
                if (mIsActive != value)
                {
                    RaiseNotifyPropertyChanging("IsActive");
                    mIsActive = value;
                    RaiseNotifyPropertyChanged("IsActive");
                }
            }
        }

        private bool mSuperUserHasStrongPassword;
        [DataMember]
        public bool SuperUserHasStrongPassword
        {
            get { return mSuperUserHasStrongPassword; }
            set
            {
                if (mSuperUserHasStrongPassword != value)
                {
                    RaiseNotifyPropertyChanging("SuperUserHasStrongPassword");
                    mSuperUserHasStrongPassword = value;
                    RaiseNotifyPropertyChanged("SuperUserHasStrongPassword");
                }
            }
        }
        /// <summary>
        /// No constructor here creates this list, so it can be null; OnIsValid then skips every row
        /// check.
        /// </summary>
        private ObservableList<SOMapDBSourceRiga> mRighe;
        [DataMember]
        public ObservableList<SOMapDBSourceRiga> Righe
        {
            get { return mRighe; }
            set
            {
                if (mRighe != value)
                {
                    RaiseNotifyPropertyChanging("Righe");
                    mRighe = value;
                    RaiseNotifyPropertyChanged("Righe");
                }
            }
        }
        /// <summary>
        /// These auto-properties raise no change notifications, unlike the backed properties above,
        /// so reassigning them is not announced to listeners.
        /// </summary>
        [DataMember]
        public List<string> DBSourceToCheck { get; set; }
        [DataMember]
        public List<SyncObjectToExclude> SyncObjectToExcludes { get; set; }
        [DataMember]
        public string CurrentOnlineDbSourceSeleceted { get; set; }
        [DataMember]
        public string LinkSol { get; set; }

        /// <summary>
        /// Errors are only added, never thrown, so every failing rule reports in one pass; the base
        /// validation runs last and appends after these messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (Righe != null)
            {
                // Flags rows whose PremiseDBSource is set but whose OnlineDBSourceFriendlyName is
                // null or empty. Rows without a local source are ignored, and one message is added
                // no matter how many rows fail.
                if (this.Righe.Any(a => (string.IsNullOrEmpty(a.OnlineDBSourceFriendlyName) && !string.IsNullOrEmpty(a.PremiseDBSource))))
                {
                    messageList.Add(new MessageItem("Le Aziende Locali visibili in cloud devono avere un nome valido definito nella colonna Azienda Online", -1, MessageType.Error));
                }
                // Only rows with both names set take part. Grouping uses the default ordinal,
                // case-sensitive string comparison, so friendly names "A" and "A" collide while
                // "A" and "a" do not.
                if (this.Righe.Where(a => (!string.IsNullOrEmpty(a.OnlineDBSourceFriendlyName) && !string.IsNullOrEmpty(a.PremiseDBSource))).GroupBy(a => a.OnlineDBSourceFriendlyName).Any(a => a.Count() > 1))
                {
                    messageList.Add(new MessageItem("I nome delle Aziende Online devono essere univoci", -1, MessageType.Error));
                }
                // The duplicate local-source check is skipped only when IDOnline equals 25889; for
                // every other value it runs.
                if (IDOnline != 25889)
                {
                    var g = this.Righe.Where(a => (!string.IsNullOrEmpty(a.PremiseDBSource))).GroupBy(a => a.PremiseDBSource);

                    // Example: rows with PremiseDBSource A, A and B form groups of 2 and 1, so the
                    // error is added; A and B alone pass.
                    if (g.Any(a => a.Count() > 1))
                    {
                        // The text is built from the distinct PremiseDBSource values across all
                        // groups, joined with ", ", and passed as the extra argument next to the
                        // {0} placeholder.
                        string stringRepeat = string.Join(", ", (g.SelectMany(a => a.ToList().Select(b => b.PremiseDBSource))).Distinct());
                        messageList.Add(new MessageItem("Non è possibile associare più volte la stessa Azienda locale ({0})", -1, MessageType.Error, stringRepeat));
                    }
                }
            }
            base.OnIsValid(messageList);
        }
    }
}
