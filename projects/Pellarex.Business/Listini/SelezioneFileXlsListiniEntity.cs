/*
 * Form entity that holds only the spreadsheet path, marked Required. Its setter raises changing
 * and changed notifications around the store when the path text differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SelezioneFileXlsListiniEntity : AbstractModalEntity
	{
		private string
			mPercorsoNomeFile;

		[DataMember]
		[Required]
		public string PercorsoNomeFile
		{
			get { return mPercorsoNomeFile; }
			set
			{
				if (mPercorsoNomeFile != value)
				{
					RaiseNotifyPropertyChanging("PercorsoNomeFile");
					mPercorsoNomeFile = value;
					RaiseNotifyPropertyChanged("PercorsoNomeFile");
				}
			}
		}
	}
}
