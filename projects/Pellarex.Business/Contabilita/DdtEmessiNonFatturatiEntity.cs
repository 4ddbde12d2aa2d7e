/*
 * Holds a single year used as a record selection, with an Equal operator on field Anno of table
 * COGIvaLiquidazioniDDTEmessi.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class DdtEmessiNonFatturatiEntity : Common.InvioMailBaseReportEntity
    {
        private Int16 mAnno;

        /// <summary>
        /// The empty override does not call the base implementation, so no validation at all runs
        /// for this entity.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// IgnoreIfDefault is set on this selection, and 0 is the year's value when it is never
        /// assigned.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "RecordSelections", FieldName = "Anno", TableName = "COGIvaLiquidazioniDDTEmessi", Operator = Operator.Equal, IgnoreIfDefault= true)]
        public Int16 Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
    }}
