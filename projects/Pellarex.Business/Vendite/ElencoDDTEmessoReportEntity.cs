/*
 * Report parameters for listing documents of type DDTEmesso. The constructor fixes the inherited
 * TipoDocumento. The class adds a warehouse state number and two flags for open rows and open
 * documents. None of the three declares a DataParameter, so they reach a query only through code
 * that reads the entity.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ElencoDDTEmessoReportEntity : ElencoDocumentiEmessiReportEntity
	{
		private int mStatoMagazzino;
		private bool mSoloRigheAperte;
		private bool mSoloDocumentiAperti;

		public ElencoDDTEmessoReportEntity()
		{
			// Runs after the base constructor, so this value replaces any document type the base
			// assigned; callers can still change it afterwards.
			base.TipoDocumento = TipologiaDocumento.DDTEmesso;
		}

		[DataMember]
		public int StatoMagazzino
		{
			get
			{
				return mStatoMagazzino;
			}
			set
			{
				if (mStatoMagazzino != value)
				{
					RaiseNotifyPropertyChanging("StatoMagazzino");
					mStatoMagazzino = value;
					RaiseNotifyPropertyChanged("StatoMagazzino");
				}
			}
		}

		[DataMember]
		public bool SoloRigheAperte
		{
			get
			{
				return mSoloRigheAperte;
			}
			set
			{
				if (mSoloRigheAperte != value)
				{
					RaiseNotifyPropertyChanging("SoloRigheAperte");
					mSoloRigheAperte = value;
					RaiseNotifyPropertyChanged("SoloRigheAperte");
				}
			}
		}

		[DataMember]
		public bool SoloDocumentiAperti
		{
			get
			{
				return mSoloDocumentiAperti;
			}
			set
			{
				if (mSoloDocumentiAperti != value)
				{
					RaiseNotifyPropertyChanging("SoloDocumentiAperti");
					mSoloDocumentiAperti = value;
					RaiseNotifyPropertyChanged("SoloDocumentiAperti");
				}
			}
		}
	}
}
