/*
 * Simple job-based analytic balance that fixes TipoBilancio to CommesseSemplice and adds a
 * StampaDettagliata flag, which is serialized but not declared as a DataParameter. Validation is
 * inherited unchanged, so at least one document-type flag must still be set.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract]
    public class BilancioAnaliticoComSempliceEntity : BilancioAnaliticoComEntity
    {
    	bool mStampaDettagliata;
        public BilancioAnaliticoComSempliceEntity() : base()
        {
			
        }
		
		public override TipoBilancioAnalitico TipoBilancio
        {
            get { return TipoBilancioAnalitico.CommesseSemplice; }
        }
		
		[DataMember]
        public bool StampaDettagliata
        {
            get
            {
                return mStampaDettagliata;
            }
            set
            {
                // Uses the same guard as the inherited setters: assigning the current value raises
                // no notification.
                if (mStampaDettagliata != value)
                {
                	RaiseNotifyPropertyChanging("StampaDettagliata");
                	mStampaDettagliata = value;
                    RaiseNotifyPropertyChanged("StampaDettagliata");
                }
            }
        }
		
    }
}
