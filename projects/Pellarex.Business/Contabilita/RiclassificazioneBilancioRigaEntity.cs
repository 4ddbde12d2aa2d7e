/*
 * Modal entity for a single reclassification row. The row object, its type, a comparison flag and
 * a linked-accounts flag notify on change, while AddNode is a plain auto-property. EseguiOnIsValid
 * lets outside code run the protected validation and collect its messages.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	public class RiclassificazioneBilancioRigaEntity: AbstractModalEntity
	{
		private RigaRiclassificazioneBilancio mRiga;
		[DataMember]
		public RigaRiclassificazioneBilancio Riga
		{
			get
			{
				return mRiga;
			}
			set
			{
				if(mRiga != value)
				{
					RaiseNotifyPropertyChanging("Riga");
					mRiga = value;
					RaiseNotifyPropertyChanged("Riga");
				}
			}
		}
			
		/// <summary>
		/// Tipo is the only property here with a Column mapping, to the column named Tipo.
		/// </summary>
		private TipoBilancioRiclassificato mTipo;
		[DataMember]
		[Column(Name = "Tipo")]
		public TipoBilancioRiclassificato Tipo 
		{
			get
			{
				return mTipo;
			}
			set
			{
				if(mTipo != value)
				{
					RaiseNotifyPropertyChanging("Tipo");
					mTipo = value;
					RaiseNotifyPropertyChanged("Tipo");
				}
			}
		}

		private bool mComparato;
		[DataMember]
		public bool Comparato
		{
			get
			{
				return mComparato;
			}
			set
			{
				if(mComparato != value)
				{
					RaiseNotifyPropertyChanging("Comparato");
					mComparato = value;
					RaiseNotifyPropertyChanged("Comparato");
				}
			}
		}
		
		private bool mHasContiAbbinati;
		[DataMember]
		public bool HasContiAbbinati
		{
			get
			{
				return mHasContiAbbinati;
			}
			set
			{
				if(mHasContiAbbinati != value)
				{
					RaiseNotifyPropertyChanging("HasContiAbbinati");
					mHasContiAbbinati = value;
					RaiseNotifyPropertyChanged("HasContiAbbinati");
				}
			}
		}
		
		[DataMember]
		public bool AddNode { get; set; }

		/// <summary>
		/// Public wrapper around protected OnIsValid; messages go into the caller's list.
		/// </summary>
		public void EseguiOnIsValid(MessageList messageList)
		{
			OnIsValid(messageList);
		}
		/// <summary>
		/// Adds no checks of its own, so validation is exactly the base class's.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
		}
		public RiclassificazioneBilancioRigaEntity()
		{
		}

	}
}
