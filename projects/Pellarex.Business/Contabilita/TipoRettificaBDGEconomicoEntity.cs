/*
 * Holds one TipoRettificaBDGEconomico record: a code and a description. Each is mapped to its own
 * column and raises change notifications only when its value differs.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TipoRettificaBDGEconomicoEntity : AbstractCardEntity
    {
        private string mCodTipoRettifica;
        private string mDescrizione;

        /// <summary>
        /// Adds no messages, so neither a null code nor a null description is reported here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        [ColumnAttribute(Name = "CodTipoRettifica")]
        public string CodTipoRettifica
        {
            get { return mCodTipoRettifica; }
            set
            {
                if (mCodTipoRettifica != value)
                {
                    this.RaiseNotifyPropertyChanging("CodTipoRettifica");
                    mCodTipoRettifica = value;
                    this.RaiseNotifyPropertyChanged("CodTipoRettifica");
                }
            }
        }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
    }
}
