/*
 * Represents one functional area row as a TempTable item, holding an area code mapped to column
 * CodArea and a description mapped to DescrizioneArea. Setters raise changing, assign and raise
 * changed only when the value differs.
 */
using Pellarex.EstroAF;
using System.Runtime.CompilerServices;

using System.Runtime.Serialization;
using Pellarex.Servizi;


namespace Pellarex.Servizi
{
	/// <summary>
	/// Riga funzionalità aree
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaFunzionalitaAree : AbstractTempTableItem
	{

		private string mCodiceArea;
		/// <summary>
		/// Codice area di appartenenza
		/// </summary> 
		[DataMember(), Column(Name = "CodArea")]
		public string CodiceArea
		{
			get
			{
				return mCodiceArea;
			}
			set
			{
				if (mCodiceArea != value)
				{
					RaiseNotifyPropertyChanging("CodiceArea");
					mCodiceArea = value;
					RaiseNotifyPropertyChanged("CodiceArea");
				}
			}
		}


		/// <summary>
		/// The column name DescrizioneArea differs from the property name Descrizione, unlike
		/// RigaFunzionalita where Descrizione maps to Descrizione.
		/// </summary>
		private string mDescrizione;
		/// <summary>
		/// Descrizione dell'area
		/// </summary> 
		[DataMember(), Column(Name = "DescrizioneArea")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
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



	}
}
