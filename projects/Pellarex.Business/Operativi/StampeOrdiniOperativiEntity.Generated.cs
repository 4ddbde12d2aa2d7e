/*
 * Order print-selection entity whose four flags choose which row kinds to include. TipoRiga
 * derives an array of TipoRigaDocumento from those flags on every read. OnIsValid rejects a
 * selection where that array is empty. DescrizioneDocumento is exposed as a parameter in group
 * Formulas.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Entity;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StampeOrdiniOperativiEntity : CategorieArticoliRptEntity
	{
		private bool mArticoli;
		private bool mServizi;
		private bool mOmaggi;
		private bool mLavorazioni;
		private bool mDescrizioneDocumento;
		
		public StampeOrdiniOperativiEntity()
		{
		}
		[DataMember]
		public bool Articoli
		{
			get
			{
				return this.mArticoli;
			}
			set
			{
				if (this.mArticoli != value)
				{
					this.RaiseNotifyPropertyChanging("Articoli");
					this.mArticoli = value;
					this.RaiseNotifyPropertyChanged("Articoli");
				}
			}
		}
		[DataMember]
		public bool Servizi
		{
			get
			{
				return this.mServizi;
			}
			set
			{
				if (this.mServizi != value)
				{
					this.RaiseNotifyPropertyChanging("Servizi");
					this.mServizi = value;
					this.RaiseNotifyPropertyChanged("Servizi");
				}
			}
		}
		[DataMember]
		public bool Omaggi
		{
			get
			{
				return this.mOmaggi;
			}
			set
			{
				if (this.mOmaggi != value)
				{
					this.RaiseNotifyPropertyChanging("Omaggi");
					this.mOmaggi = value;
					this.RaiseNotifyPropertyChanged("Omaggi");
				}
			}
		}
		[DataMember]
		public bool Lavorazioni
		{
			get
			{
				return this.mLavorazioni;
			}
			set
			{
				if (this.mLavorazioni != value)
				{
					this.RaiseNotifyPropertyChanging("Lavorazioni");
					this.mLavorazioni = value;
					this.RaiseNotifyPropertyChanged("Lavorazioni");
				}
			}
		}
		/// <summary>
		/// Not a DataMember, so only the four flags are serialized and the array is rebuilt from
		/// them on each get. The order is Articolo, Omaggio, Servizio, Lavorazione, which differs
		/// from the property order. Example: Servizi and Omaggi set gives [Omaggio, Servizio]; no
		/// flag set gives an empty array.
		/// </summary>
		public TipoRigaDocumento[] TipoRiga
		{
			get
			{
				var tipiriga = new List<TipoRigaDocumento>();
				if (this.Articoli)
				{
					tipiriga.Add(TipoRigaDocumento.Articolo);
				}
				if (this.Omaggi)
				{
					tipiriga.Add(TipoRigaDocumento.Omaggio);
				}
				if (this.Servizi)
				{
					tipiriga.Add(TipoRigaDocumento.Servizio);
				}
				if (this.Lavorazioni)
				{
					tipiriga.Add(TipoRigaDocumento.Lavorazione);
				}
				return tipiriga.ToArray();
			}
		}
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "DescrizioneDocumento")]
		public bool DescrizioneDocumento
		{
			get
			{
				return this.mDescrizioneDocumento;
			}
			set
			{
				if (this.mDescrizioneDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneDocumento");
					this.mDescrizioneDocumento = value;
					this.RaiseNotifyPropertyChanged("DescrizioneDocumento");
				}
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
			// The error is attached to the member name Articolo, even though any one of the four
			// flags satisfies it.
			if (this.TipoRiga.Length == 0)
			{
				messageList.Add(new MessageItem("Selezionare almeno un tipo Riga", -1, MessageType.Error, new string[] { "Articolo" }));
			}
		}
	}
}
