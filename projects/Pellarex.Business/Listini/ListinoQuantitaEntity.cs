/*
 * Form entity for the quantity tiers of one list row. RigheQuantita holds the tier rows, and the
 * string and integer members name the active-card tables and identify the list, validity, row and
 * product. OnIsValid adds no messages. The two setter helpers write onto a RigaQuantitaListino
 * that is passed in, not onto this entity.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ListinoQuantitaEntity : AbstractModalEntity
    {
		private TempTable mRigheQuantita;

		protected override void OnIsValid(MessageList messageList)
		{
		}

		[DataMember]
		[Column(Name = "RigheQuantita")]
		public TempTable RigheQuantita
		{
			get { return mRigheQuantita; }
			set
			{
				// Compared by reference, so a different TempTable with identical rows still raises
				// both events, while assigning the same instance again raises none.
				if (!ReferenceEquals(mRigheQuantita, value))
				{
					RaiseNotifyPropertyChanging("RigheQuantita");
					mRigheQuantita = value;
					RaiseNotifyPropertyChanged("RigheQuantita");
				}
			}
		}

		[DataMember]
		public string TabellaActiveCardQuantita { get; set; }

		[DataMember]
		public string TabellaActiveCardProdotti { get; set; }

		[DataMember]
		public string TabellaActiveCardValidita { get; set; }

		[DataMember]
		public string CodListino { get; set; }

		[DataMember]
		public int IdListino { get; set; }

		[DataMember]
		public int IdValidita { get; set; }

		[DataMember]
		public int IdRiga { get; set; }

		[DataMember]
		public string Prodotto { get; set; }

		[DataMember]
		public int NumeroSconti { get; set; }

		public void SetImportoScontoQuantita(RigaQuantitaListino rigaQuantita, decimal value)
		{
			rigaQuantita.ImportoSconto = value;
		}

		public void SetScontiQuantita(RigaQuantitaListino rigaQuantita, decimal value)
		{
			// All four discount fields get the same value: with value 5, the row ends with Sconto1
			// through Sconto4 all equal to 5.
			rigaQuantita.Sconto1 = value;
			rigaQuantita.Sconto2 = value;
			rigaQuantita.Sconto3 = value;
			rigaQuantita.Sconto4 = value;
		}


    }
}
