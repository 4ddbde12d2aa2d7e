/*
 * Adds a product-line filter to the cost-centre analysis. It is declared as an equality selection
 * on CodLineaProdotto in ANAMovCdcRighe with IgnoreIfDefault set, and all other filters are
 * inherited.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiCdcLineaProdottoEntity : AnalisiCentriDiCostoEntity
    {
        private String mLineaProdotto;

        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodLineaProdotto",
            TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String LineaProdotto
        {
            get
            {
                return mLineaProdotto;
            }

            set
            {
                // Notifications fire only on a real change. "Changing" is raised while the field
                // still holds the old value and "Changed" after the write, so listeners can read
                // both values.
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }
    }
}
