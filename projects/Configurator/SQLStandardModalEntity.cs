/*
 * Holds a modal dialog's list of standard SQL objects plus the source, the object type and the
 * chosen entry.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SQLStandardModalEntity : AbstractModalEntity
    {
        private ObservableList<SQLStandard> mAvailableSQL;
        [DataMember]
        public ObservableList<SQLStandard> AvailableSQL
        {
            get { return mAvailableSQL; }
            set
            {
                if (mAvailableSQL != value)
                {
                    RaiseNotifyPropertyChanging("AvailableSQL");
                    mAvailableSQL = value;
                    RaiseNotifyPropertyChanged("AvailableSQL");
                }
            }
        }
        /// <summary>
        /// These auto-properties raise no notifications, unlike AvailableSQL, so bindings are not
        /// told when they change.
        /// </summary>
        [DataMember]
        public string DBSource { get; set; }
        [DataMember]
        public SQLStandardType SQLType { get; set; }
        [DataMember]
        public SQLStandard SQLSelected { get; set; }
    }
}
