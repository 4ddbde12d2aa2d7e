/*
 * Describes the explosion of a kit-type bill of materials: the type is fixed to the kit kind, and
 * two overrides move the kit validity-date and no-print flags between a
 * ParametriEsplosioneDistintaBase object and the inherited ConsideraDateValidita and NonStampa
 * members, after the base class has handled its own parameters.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class EsplosioneDistintaBaseKitEntity : EsplosioneDistintaBaseEntityBase
	{
		private bool mConsideraDateValiditaKit;

		[DataMember]
		[Column(Name = "TipoDistinta")]
		override public TipoDistintaBase TipoDistintaBase
		{
			get
			{
				// No setter, so this entity always reports the kit type.
				return TipoDistintaBase.DistintaBaseKit;
			}
			 
		}

		[DataMember]
		[Column(Name = "ConsideraDateValiditaKit")]
		public bool ConsideraDateValiditaKit
		{
			get
			{
				return this.mConsideraDateValiditaKit;
			}
			set
			{
				if (this.mConsideraDateValiditaKit != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraDateValiditaKit");
					this.mConsideraDateValiditaKit = value;
					this.RaiseNotifyPropertyChanged("ConsideraDateValiditaKit");
				}
			}
		}

        public override void AssegnaParametriEsplosione(ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
        {
            // The base runs first, and then the kit fields overwrite the two inherited flags.
            base.AssegnaParametriEsplosione(parametriEsplosioneDistintaBase);
            ConsideraDateValidita = parametriEsplosioneDistintaBase.ConsideraDateValiditaKit;
            NonStampa = parametriEsplosioneDistintaBase.NonStampaElementiKit;
        }

        public override void AggiornaParametriEsplosione(ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
        {
            // This is the reverse direction: the inherited flags are written back into the kit
            // fields.
            base.AggiornaParametriEsplosione(parametriEsplosioneDistintaBase);
            parametriEsplosioneDistintaBase.ConsideraDateValiditaKit = ConsideraDateValidita;
            parametriEsplosioneDistintaBase.NonStampaElementiKit = NonStampa;
        }
    }
}
