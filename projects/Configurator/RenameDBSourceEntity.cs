/*
 * Holds a rename dialog's current database source name and the new name. Setters notify before and
 * after a change and ignore equal values.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    public class RenameDBSourceEntity: AbstractModalEntity
    {
        private string mDBSource;
        [DataMember]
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
        private string mNewDBSource;
        /// <summary>
        /// StringLen(50) tags the new name with a 50-character length limit. The setter itself
        /// checks nothing, so enforcement rests with whatever reads the attribute.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string NewDBSource
        {
            get { return mNewDBSource; }
            set
            {
                if (mNewDBSource != value)
                {
                    RaiseNotifyPropertyChanging("NewDBSource");
                    mNewDBSource = value;
                    RaiseNotifyPropertyChanged("NewDBSource");
                }
            }
        }
    }
}
