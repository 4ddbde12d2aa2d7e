/*
 * Report parameters for an agent summary that add only an agent record id as a selection, on top
 * of the base mail-report entity.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiepilogoAgentiEntity : InvioMailBaseReportEntity
    {
        private int mIdAnagrafica;

        /// <summary>
        /// The attribute maps the id onto an equality test against the STDAnagraficaAgenti
        /// IDAnagrafica field and flags it to be ignored when left at zero.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "IDAnagrafica", IgnoreIfDefault = true, TableName = "STDAnagraficaAgenti", FieldName = "IDAnagrafica", Operator = Operator.Equal)]
        public override int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }

            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// No extra checks here; validation is exactly what the base class does.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        public RiepilogoAgentiEntity() : base()
        {
        }
    }
}
