/*
 * Holds one error row as a data-contract entity with four properties: RelationInfoErrori,
 * IdErrore, Errore and TipoErrore. Each property is backed by a private field and mapped to a
 * column by name. Each setter does nothing when the new value equals the stored one; otherwise it
 * raises the changing notification, stores the value, then raises the changed notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;


namespace Pellarex.ProduzioneAvanzata
{
	#region RigaEsitoNegativoMRP

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoNegativoMRP: AbstractTempTableItem
	{
		#region Properties
		private string mRelationInfoErrori;
		[DataMember()]
		[Column(Name="RelationInfoErrori")]
		public string RelationInfoErrori
		{
			get
			{
				return mRelationInfoErrori;
			}
			set
			{
				if(mRelationInfoErrori!= value)
				{
					RaiseNotifyPropertyChanging("RelationInfoErrori");
					
					mRelationInfoErrori=value;
					RaiseNotifyPropertyChanged("RelationInfoErrori");
				}
			}
		}
		
		private int mIdErrore;
		[DataMember()]
		[Column(Name="IdErrore")]
		public int IdErrore
		{
			get
			{
				return mIdErrore;
			}
			set
			{
				// mIdErrore starts at 0, so assigning 0 to a fresh instance raises no
				// notifications; only a different value, such as 5, gets past this check.
				if(mIdErrore!= value)
				{
					RaiseNotifyPropertyChanging("IdErrore");
					
					mIdErrore=value;
					RaiseNotifyPropertyChanged("IdErrore");
				}
			}
		}
		
		private string mErrore;
		[DataMember()]
		[Column(Name="Errore")]
		public string Errore
		{
			get
			{
				return mErrore;
			}
			set
			{
				if(mErrore!= value)
				{
					RaiseNotifyPropertyChanging("Errore");
					
					mErrore=value;
					RaiseNotifyPropertyChanged("Errore");
				}
			}
		}
		
		private MessageType mTipoErrore;
		[DataMember()]
		[Column(Name="TipoErrore")]
		public MessageType TipoErrore
		{
			get
			{
				return mTipoErrore;
			}
			set
			{
				if(mTipoErrore!= value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					
					mTipoErrore=value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}

		#endregion
	
	}
	#endregion
}
