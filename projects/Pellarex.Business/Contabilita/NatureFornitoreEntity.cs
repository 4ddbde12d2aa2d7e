/*
 * Links a supplier (IdAnagrafica) to a VAT code and a nature code, identified by
 * IdNaturaFornitore. The three link fields are marked Required and raise change notifications. The
 * two trailing flags are plain auto-properties, serialized only, with no Column mapping and no
 * notification.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NatureFornitoreEntity : AbstractCardEntity
	{
		private string mCodIva;
		private int mIdAnagrafica;
		private string mCodNatura;
		private int mIdNaturaFornitore;

		public NatureFornitoreEntity()
		{
		}

		/// <summary>
		/// Adds no messages, so this entity contributes no validation of its own beyond its
		/// attributes.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		[Required]
		[DataMember]
		[Column(Name = "CodIva")]
		public string CodIva
		{ 
			get { return mCodIva; }
			set { if(mCodIva != value) { RaiseNotifyPropertyChanging(nameof(CodIva)); mCodIva = value; RaiseNotifyPropertyChanged(nameof(CodIva)); } }
		}

		[Required]
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{ 
			get { return mIdAnagrafica; }
			set { if(mIdAnagrafica != value) { RaiseNotifyPropertyChanging(nameof(IdAnagrafica)); mIdAnagrafica = value; RaiseNotifyPropertyChanged(nameof(IdAnagrafica)); } }
		}

		[Required]
		[DataMember]
		[Column(Name = "CodNatura")]
		public string CodNatura
		{ 
			get { return mCodNatura; }
			set { if(mCodNatura != value) { RaiseNotifyPropertyChanging(nameof(CodNatura)); mCodNatura = value; RaiseNotifyPropertyChanged(nameof(CodNatura)); } }
		}

		[DataMember]
		[Column(Name = "IdNaturaFornitore")]
		public int IdNaturaFornitore
		{ 
			get { return mIdNaturaFornitore; }
			set { if(mIdNaturaFornitore != value) { RaiseNotifyPropertyChanging(nameof(IdNaturaFornitore)); mIdNaturaFornitore = value; RaiseNotifyPropertyChanged(nameof(IdNaturaFornitore)); } }
		}

        [DataMember]
        public bool GestioneAttivitaSeparate { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

    }
}
