/*
 * Modal entity holding a table of account rows, an account-type choice and a parameter object used
 * for balance reclassification.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
	public class RiclassificazioneBilancioContiEntity: AbstractModalEntity
	{
		/// <summary>
		/// This is a public field rather than a property, so assignments raise no notification.
		/// </summary>
		[DataMember]
		public bool SoloContiLiberi;

		private TempTable mRigheConti;
		[DataMember]
		public TempTable RigheConti 
		{
			get
			{
				return mRigheConti;
			}
			set
			{
				if(mRigheConti != value)
				{
					RaiseNotifyPropertyChanging("RigheConti");
					mRigheConti = value;
					RaiseNotifyPropertyChanged("RigheConti");
				}
			}
		}

		private TipoBilancioConto mTipoConti;
		[DataMember]
		public TipoBilancioConto TipoConti 
		{
			get
			{
				return mTipoConti;
			}
			set
			{
				if(mTipoConti != value)
				{
					RaiseNotifyPropertyChanging("TipoConti");
					mTipoConti = value;
					RaiseNotifyPropertyChanged("TipoConti");
				}
			}
		}

		/// <summary>
		/// Auto-property: replacing Parametri raises no notification, unlike RigheConti and
		/// TipoConti.
		/// </summary>
		[DataMember]
		public RiclassificazioneBilancioContiParamEntity Parametri { get; set; }

		public RiclassificazioneBilancioContiEntity()
		{
		}

	}
}
