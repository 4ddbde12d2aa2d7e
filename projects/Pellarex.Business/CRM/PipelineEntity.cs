/*
 * Defines a pipeline as an id, a code and a description with notifying setters, plus a child
 * collection of RigaPipeline rows that validation checks for repeated IdStatoOpportunita values.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.CRM;

namespace Pellarex.CRM
{
    /// <summary>
    /// Unlike the other entities here, this class has no DataContract attribute, although its
    /// members are marked DataMember.
    /// </summary>
    public class PipelineEntity : AbstractCardEntity
    {
        [DataMember, Column(Name = "IdPipeline")]
        public int IdPipeline
        {
            get { return mIdPipeline; }
            set
            {
                if (mIdPipeline != value)
                {
                    RaiseNotifyPropertyChanging("IdPipeline");
                    mIdPipeline = value;
                    RaiseNotifyPropertyChanged("IdPipeline");
                }
            }
        }
        private int mIdPipeline;

        [DataMember, Column(Name = "CodPipeline")]
        public string CodPipeline
        {
            get { return mCodPipeline; }
            set
            {
                if (mCodPipeline != value)
                {
                    RaiseNotifyPropertyChanging("CodPipeline");
                    mCodPipeline = value;
                    RaiseNotifyPropertyChanged("CodPipeline");
                }
            }
        }
        private string mCodPipeline;

        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        private string mDescrizione;

        [DataMember]
        public ObservableSlave1N<RigaPipeline> RighePipeline { get; set; }

        override protected void OnIsValid(MessageList messageList)
        {
            // The property is named as a string literal, so renaming IdStatoOpportunita on
            // RigaPipeline is not caught by the compiler; RighePipeline must be assigned before
            // validation runs, or this call throws NullReferenceException.
            RighePipeline.CheckDuplicatedValueRule("IdStatoOpportunita", new MessageItem("Stato opportunità duplicato", -1), messageList);
        }
    }
}
