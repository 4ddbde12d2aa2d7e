/*
 * Describes a query on a database source: the DBSource and SqlInstruction are serialized, and
 * ResultTable holds a DataTable. ResultTable has no DataMember, so it is left out of the data
 * contract. Validation only checks whether a SqlSelectHelper can be built from the instruction.
 */
using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(DataTable))]
    public class CloudDBQueryEntity :AbstractActionViewEntity
    {
        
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
        
        [DataMember()]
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

        /// <summary>
        /// This is a plain auto-property, so assigning it raises no notifications.
        /// </summary>
        public DataTable ResultTable { get; set; }
        protected override void OnIsValid(MessageList messageList)
        {
            // A list created here is local to this call, so the caller never sees messages added
            // to it.
            if (messageList == null)
            {
                messageList = new MessageList();
            }
            try
            {
                // Only whether this constructor throws matters. The helper is not kept.
                var helper = new SqlSelectHelper(this.SqlInstruction);
            }
            catch (System.Exception ex)
            {
                // Any exception is turned into a Warning with code -1 carrying the exception text,
                // instead of being passed on.
                messageList.Add(new MessageItem(ex.Message, -1, MessageType.Warning));
            }
         }

    }
}
