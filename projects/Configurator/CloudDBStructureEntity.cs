/*
 * Holds a structure command for a database source: a Required SQL instruction, a ResultText for
 * the outcome, a SQLStandardType selector and a SqlStardardItem string. The constructor sets
 * SQLType to SQLStandardType.None. Validation hands the instruction to
 * SqlSelectHelper.CheckStatement. The setters raise changing and changed notifications only on
 * real changes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CloudDBStructureEntity : AbstractActionViewEntity
    {
        public CloudDBStructureEntity()
        {
            // The value is assigned through the setter. Notifications fire here only if None
            // differs from the enum field's default value.
            this.SQLType = SQLStandardType.None;
        }

        private string mDBSource;

        [DataMember()]
        [DataParameter(Group = "Backup", Name = "DBSource")]
        [Required()]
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

        private string mSqlInstruction;

        [DataMember]
        [Required()]
        public string SqlInstruction
        {
            get { return mSqlInstruction; }
            set
            {
                if (mSqlInstruction != value)
                {
                    RaiseNotifyPropertyChanging("SqlInstruction");
                    mSqlInstruction = value;
                    RaiseNotifyPropertyChanged("SqlInstruction");
                }
            }
        }

        private string mResultText;

        [DataMember]
        public string ResultText
        {
            get { return mResultText; }
            set
            {
                if (mResultText != value)
                {
                    RaiseNotifyPropertyChanging("ResultText");
                    mResultText = value;
                    RaiseNotifyPropertyChanged("ResultText");
                }
            }
        }

        /// <summary>
        /// The enum setter compares values with !=, so assigning the current member again does
        /// nothing.
        /// </summary>
        private SQLStandardType mSQLType;
        [DataMember]
        public SQLStandardType SQLType
        {
            get { return mSQLType; }
            set
            {
                if (mSQLType != value)
                {
                    RaiseNotifyPropertyChanging("SQLType");
                    mSQLType = value;
                    RaiseNotifyPropertyChanged("SQLType");
                }
            }
        }

        /// <summary>
        /// Like SQLType, SqlStardardItem has no Required attribute and is not read by OnIsValid.
        /// </summary>
        private string mSqlStardardItem;
        [DataMember()]
        public string SqlStardardItem
        {
            get { return mSqlStardardItem; }
            set
            {
                if (mSqlStardardItem != value)
                {
                    RaiseNotifyPropertyChanging("SqlStardardItem");
                    mSqlStardardItem = value;
                    RaiseNotifyPropertyChanged("SqlStardardItem");
                }
            }
        }
        #region Validate
        /// <summary>
        /// The same check as CloudDBCommandEntity. Any messages for an empty or rejected
        /// instruction come from CheckStatement.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            SqlSelectHelper.CheckStatement(this.SqlInstruction, messageList);
        }
        #endregion
    }
}
