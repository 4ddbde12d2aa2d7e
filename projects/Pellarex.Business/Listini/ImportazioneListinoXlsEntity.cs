/*
 * Carries the parameters of a spreadsheet price-list import: the target list and validity, the
 * import schema code and the file path, both marked Required, plus ten FullPathRighe slots and
 * other plain data members. Only CodSchemaImportazione and PercorsoNomeFile raise change
 * notifications, and only when the new string differs in content. The constructor gives every new
 * instance an empty MessageList.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Enum = Pellarex.Enum;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportazioneListinoXlsEntity : AbstractModalEntity
    {
		/// <summary>
		/// mCpdSchemaImportazione is the backing field of CodSchemaImportazione.
		/// </summary>
		private string
			mCpdSchemaImportazione,
			mPercorsoNomeFile;

		public ImportazioneListinoXlsEntity()
		{
            // DataContractSerializer does not run constructors when it deserializes, so a received
            // instance holds whatever MessageList was sent, and that may be null.
            MessageList = new MessageList();
		}

		[DataMember]
		public int IdListino { get; set; }

        [DataMember]
        public int IdValidita { get; set; }
        
        [DataMember]
        [Required]
		public string CodSchemaImportazione
		{
			get { return mCpdSchemaImportazione; }
			set
			{
				// String != compares content, so assigning an equal string from another source
				// raises no events.
				if (mCpdSchemaImportazione != value)
				{
					RaiseNotifyPropertyChanging("CodSchemaImportazione");
					mCpdSchemaImportazione = value;
					RaiseNotifyPropertyChanged("CodSchemaImportazione");
				}
			}
		}
		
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

		[DataMember]
		public string FullPathServerFile { get; set; }

        [DataMember]
        public MessageList MessageList { get; set; }

        [DataMember]
		public SchemaImportazioneFile SchemaImportazione { get; set; }

		[DataMember]
		public Enum.TipoListino TipoListino { get; set; }

		[DataMember]
		public int IdAnagrafica { get; set; }

		[DataMember]
		public string TemporaneoArticoli { get; set; }

		[DataMember]
		public string FullPathRighe1 { get; set; }

		[DataMember]
		public string FullPathRighe2 { get; set; }

		[DataMember]
		public string FullPathRighe3 { get; set; }

		[DataMember]
		public string FullPathRighe4 { get; set; }

		[DataMember]
		public string FullPathRighe5 { get; set; }

		[DataMember]
		public string FullPathRighe6 { get; set; }

		[DataMember]
		public string FullPathRighe7 { get; set; }

		[DataMember]
		public string FullPathRighe8 { get; set; }

		[DataMember]
		public string FullPathRighe9 { get; set; }

		[DataMember]
		public string FullPathRighe10 { get; set; }

		[DataMember]
		public string Divisa { get; set; }


    }
}
