/*
 * Carries the state of a create action: the target DBSource and Database, a ticket, a list of
 * feedback log items and three extra settings. Every property raises changing and changed
 * notifications only when the assigned value differs from the stored one. The first four
 * properties are data members and travel with the entity when it is serialized. RequestShowLog,
 * ForceReadFeedback and ForceCreateDBSource have no DataMember attribute, so
 * DataContractSerializer leaves them out.
 */
namespace Configurator {
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    






    
    
    /// <summary>
    /// DataContract with no namespace argument, so the serializer derives the contract namespace
    /// from the CLR namespace.
    /// </summary>
    [
    DataContract()]
    public class CreateZalnoLioEntity : AbstractActionViewEntity {
        private string mDBSource;
        private string mDatabase;
        /// <summary>
        /// No constructor creates this list, so Feedbacks is null until a caller assigns one.
        /// </summary>
        private ObservableList<UpdateStructureLogItemEntity> mFeedbacks;
        private string mTicket;
        private int mRequestShowLog;
        private bool mForceReadFeedback;
        private bool mForceCreateDBSource;
        
        [DataMember()]
        public string DBSource {
            get {
                return this.mDBSource;
            }
            set {
                if ((this.mDBSource != value)) {
                    this.RaiseNotifyPropertyChanging("DBSource");
                    this.mDBSource = value;
                    this.RaiseNotifyPropertyChanged("DBSource");
                }
            }
        }
        
        [DataMember()]
        public string Database {
            get {
                return this.mDatabase;
            }
            set {
                if ((this.mDatabase != value)) {
                    this.RaiseNotifyPropertyChanging("Database");
                    this.mDatabase = value;
                    this.RaiseNotifyPropertyChanged("Database");
                }
            }
        }
        
        [DataMember()]
        public ObservableList<UpdateStructureLogItemEntity> Feedbacks {
            get {
                return this.mFeedbacks;
            }
            set {
                // For the list, != compares references, so a different list instance raises
                // notifications even with equal contents, and items added to the current list
                // raise none from this property.
                if ((this.mFeedbacks != value)) {
                    this.RaiseNotifyPropertyChanging("Feedbacks");
                    this.mFeedbacks = value;
                    this.RaiseNotifyPropertyChanged("Feedbacks");
                }
            }
        }
        
        [DataMember()]
        public string Ticket {
            get {
                return this.mTicket;
            }
            set {
                if ((this.mTicket != value)) {
                    this.RaiseNotifyPropertyChanging("Ticket");
                    this.mTicket = value;
                    this.RaiseNotifyPropertyChanged("Ticket");
                }
            }
        }
        
        /// <summary>
        /// Each assignment of a different number raises a changed notification, whereas assigning
        /// the current number raises nothing.
        /// </summary>
        public int RequestShowLog {
            get {
                return this.mRequestShowLog;
            }
            set {
                if ((this.mRequestShowLog != value)) {
                    this.RaiseNotifyPropertyChanging("RequestShowLog");
                    this.mRequestShowLog = value;
                    this.RaiseNotifyPropertyChanged("RequestShowLog");
                }
            }
        }
        
        public bool ForceReadFeedback {
            get {
                return this.mForceReadFeedback;
            }
            set {
                if ((this.mForceReadFeedback != value)) {
                    this.RaiseNotifyPropertyChanging("ForceReadFeedback");
                    this.mForceReadFeedback = value;
                    this.RaiseNotifyPropertyChanged("ForceReadFeedback");
                }
            }
        }
        
        public bool ForceCreateDBSource {
            get {
                return this.mForceCreateDBSource;
            }
            set {
                if ((this.mForceCreateDBSource != value)) {
                    this.RaiseNotifyPropertyChanging("ForceCreateDBSource");
                    this.mForceCreateDBSource = value;
                    this.RaiseNotifyPropertyChanged("ForceCreateDBSource");
                }
            }
        }
    }
}
