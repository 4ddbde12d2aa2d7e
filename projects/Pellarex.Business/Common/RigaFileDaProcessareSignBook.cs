/*
 * Describes one row of a temporary table of files to process for signing: a temporary row number,
 * a document id, a name, a description and a class description. Each property raises a changing
 * notification, writes its backing field and raises a changed one, only when the new value
 * differs. The class derives from AbstractTempTableItem, which supplies those notification calls.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace=EntityHelper.NAMESPACE)]
    public class RigaFileDaProcessareSignBook : AbstractTempTableItem
    {
		private int mNrRigaTemporaneo;
		/// <summary>
		/// NrRigaTemporaneo
		/// </summary>
		[DataMember]
		[Column(Name = "NrRigaTemporaneo")]
		public int NrRigaTemporaneo

		{
			get { return mNrRigaTemporaneo; }
			set
			{
				// An int comparison, so assigning the number already held raises nothing.
				if(mNrRigaTemporaneo != value)
				{
					RaiseNotifyPropertyChanging("NrRigaTemporaneo");
					mNrRigaTemporaneo = value;
					RaiseNotifyPropertyChanged("NrRigaTemporaneo");
				}
			}
		}
		private int mIdDoc;
		/// <summary>
		/// IdDoc
		/// </summary>
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDoc

		{
			get { return mIdDoc; }
			set
			{
				if(mIdDoc != value)
				{
					RaiseNotifyPropertyChanging("IdDoc");
					mIdDoc = value;
					RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}
		private string mNome;
		/// <summary>
		/// Nome
		/// </summary>
		[DataMember]
		[Column(Name = "Nome")]
		public string Nome

		{
			get { return mNome; }
			set
			{
				// String != compares content, so assigning an equal string, or null over null,
				// raises no notification.
				if(mNome != value)
				{
					RaiseNotifyPropertyChanging("Nome");
					mNome = value;
					RaiseNotifyPropertyChanged("Nome");
				}
			}
		}
		private string mDescrizione;
		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione

		{
			get { return mDescrizione; }
			set
			{
				if(mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		/// <summary>
		/// Read from its own DescrizioneClasse column, separate from Descrizione.
		/// </summary>
		private string mDescrizioneClasse;
		/// <summary>
		/// DescrizioneClasse
		/// </summary>
		[DataMember]
		[Column(Name = "DescrizioneClasse")]
		public string DescrizioneClasse

		{
			get { return mDescrizioneClasse; }
			set
			{
				if(mDescrizioneClasse != value)
				{
					RaiseNotifyPropertyChanging("DescrizioneClasse");
					mDescrizioneClasse = value;
					RaiseNotifyPropertyChanged("DescrizioneClasse");
				}
			}
		}
    }
}
