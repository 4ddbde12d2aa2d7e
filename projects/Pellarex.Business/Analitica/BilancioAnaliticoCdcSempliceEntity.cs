/*
 * Simple cost-centre analytic balance that fixes TipoBilancio to CentriCostoSemplice and adds a
 * Sintetico flag, which is serialized but has no DataParameter.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class BilancioAnaliticoCdcSempliceEntity : BilancioAnaliticoCdcEntity
    {
    	bool mSintetico;
        public BilancioAnaliticoCdcSempliceEntity( ) : base()
        {
			
        }
		
		public override TipoBilancioAnalitico TipoBilancio
        {
            get { return TipoBilancioAnalitico.CentriCostoSemplice; }
        }
		
		[DataMember]
        public bool Sintetico
        {
            get
            {
                return mSintetico;
            }
            set
            {
                // Notifications fire only on a real change: changing before the assignment and
                // changed after it.
                if (mSintetico != value)
                {
                	RaiseNotifyPropertyChanging("Sintetico");
                	mSintetico = value;
                    RaiseNotifyPropertyChanged("Sintetico");
                }
            }
        }
		
    }
}
