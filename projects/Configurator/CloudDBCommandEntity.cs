/*
 * Carries a SQL instruction addressed to a database source, along with a ResultText string that
 * holds the text outcome. Validation passes the instruction to SqlSelectHelper.CheckStatement. The
 * setters raise changing and changed notifications only when the value actually differs. DataTable
 * is declared as a known type of the data contract.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Data;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(DataTable))]
    public class CloudDBCommandEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// DBSource and SqlInstruction are Required. ResultText is not.
        /// </summary>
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

        private string mDBSource;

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

        private string mSqlInstruction;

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

        private string mResultText;
        #region Validate
        /// <summary>
        /// Both the instruction and the caller's message list go to SqlSelectHelper.CheckStatement,
        /// so any messages come from that helper.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            SqlSelectHelper.CheckStatement(this.SqlInstruction, messageList);
        }
        #endregion
    }
}
