/*
 * Carries one message tied to a row as a temporary-table item: the row id, the message type and
 * its text, each with setters that notify only on a real change.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaErroreVariazione : AbstractTempTableItem
	{
		#region Data Members Definition
		private int mIdRiga;
		private MessageType mTipoErrore;
		private string mDescrizione;

		#endregion

		#region Data Members Access Properties 
		/// <summary>
		/// DataMember has no Name here, so these members serialize under their property names
		/// rather than short codes like the AL1 names of ArticoloListiniEntity.
		/// </summary>
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name = "TipoErrore")]
		public MessageType TipoErrore
		{
			get { return mTipoErrore; }
			set
			{
				if (mTipoErrore != value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return mDescrizione; }
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		#endregion

	}
}
