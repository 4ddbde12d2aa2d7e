/*
 * Describes a view's own SQL source: a table name, its primary key column, the SQL text and the
 * IsAdvancedSql flag, all four serialized as data members. Every setter follows the same guarded
 * pattern. When the value differs from the stored one it calls the changing notification, assigns,
 * then calls the changed notification. Strings compare by value, so setting the same text again
 * raises no notification.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DataListViewAdvancedSqlDefinition : AbstractUpdatableEntity
    {
        /// <summary>
        /// The backing fields are written only through the setters, which keeps every change paired
        /// with its two notifications.
        /// </summary>
        private string mTableName;
        private string mPrimaryKey;
        private string mSql;
        private bool mIsAdvancedSql;

        [DataMember]
        public string TableName
        {
            get { return mTableName; }
            set
            {
                if (mTableName != value)
                {
                    RaiseNotifyPropertyChanging("TableName");
                    mTableName = value;
                    RaiseNotifyPropertyChanged("TableName");
                }
            }
        }

        [DataMember]
        public string PrimaryKey
        {
            get { return mPrimaryKey; }
            set
            {
                if (mPrimaryKey != value)
                {
                    RaiseNotifyPropertyChanging("PrimaryKey");
                    mPrimaryKey = value;
                    RaiseNotifyPropertyChanged("PrimaryKey");
                }
            }
        }

        [DataMember]
        public string Sql
        {
            get { return mSql; }
            set
            {
                if (mSql != value)
                {
                    RaiseNotifyPropertyChanging("Sql");
                    mSql = value;
                    RaiseNotifyPropertyChanged("Sql");
                }
            }
        }

        [DataMember]
        public bool IsAdvancedSql
        {
            get { return mIsAdvancedSql; }
            set
            {
                if (mIsAdvancedSql != value)
                {
                    RaiseNotifyPropertyChanging("IsAdvancedSql");
                    mIsAdvancedSql = value;
                    RaiseNotifyPropertyChanged("IsAdvancedSql");
                }
            }
        }
    }
}
