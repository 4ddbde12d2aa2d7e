/*
 * Adds a message type to the inherited error code and message, so the serialised row carries base
 * and derived members together. The new setter follows the same notify-only-on-change pattern.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoNegativoSlave : RigaEsitoNegativo
	{
		private MessageType mTipoErrore;

		
		#region Properties

		[DataMember]
		[Column(Name = "TipoErrore")]
		public MessageType TipoErrore 
		{
		  get
			{
					return mTipoErrore;
			}
		  set
			{
				// Enum values compare by their underlying number. A new instance holds 0, so
				// assigning the zero-valued member raises nothing.
				if (mTipoErrore != value)
				{
					RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					RaiseNotifyPropertyChanged("TipoErrore");
				}	
			}
		}


		#endregion Properties

		#region Constructors
		public RigaEsitoNegativoSlave()
		{
		} //RigaEsitoNegativoSlave
		#endregion Constructors
	} //RigaEsitoNegativoSlave
} //Pellarex.Contabilita
