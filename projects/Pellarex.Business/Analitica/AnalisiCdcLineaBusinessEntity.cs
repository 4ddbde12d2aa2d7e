/*
 * Adds a business-line filter to the cost-centre analysis. It is declared as an equality selection
 * on CodUnitaBusiness in ANAMovCdcRighe with IgnoreIfDefault set, and every other filter comes
 * from AnalisiCentriDiCostoEntity.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiCdcLineaBusinessEntity : AnalisiCentriDiCostoEntity
    {
        private String mLineaBusiness;
        
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodUnitaBusiness",
            TableName = "ANAMovCdcRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String LineaBusiness
        {
            get
            {
                return mLineaBusiness;
            }

            set
            {
                // Setting an equal string raises neither notification. String != compares
                // contents, so a different instance holding the same text is also a no-op.
                if (mLineaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("LineaBusiness");
                    mLineaBusiness = value;
                    RaiseNotifyPropertyChanged("LineaBusiness");
                }
            }
        }
    }
}
