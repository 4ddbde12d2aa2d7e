/*
 * Holds the filters of a modal price-history lookup together with its result table, Ordini. The
 * filters are product, entity id and type, document date range, unit of measure, document type and
 * quantity, plus price and discount values and a new-row flag. The first properties notify changes
 * and the later ones are auto-properties. OnIsValid requires a product and a unit, fills a missing
 * end of the date range from the other end, and reports a date error only when both dates are
 * empty.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class StoricoPrezziEntity : AbstractModalEntity
	{
		#region Field

		TempTable mOrdini = null;
		string mProdotto = null;
		int mIdAnagrafica;
		DateTime mDataDocumentoDa;
		DateTime mDataDocumentoA;
		string mUnitaMisura = null;
		Pellarex.Enum.TipologiaDocumento mTipoDocumento;
		decimal mQuantita = 0;
		#endregion //Field

		#region Dati
		[DataMember]
		public TempTable Ordini
		{
			get
			{
				return mOrdini;
			}
			set
			{
				if (mOrdini != value)
				{
					RaiseNotifyPropertyChanging("Ordini");
					mOrdini = value;
					RaiseNotifyPropertyChanged("Ordini");
				}
			}
		}
		[DataMember]
		public string Prodotto
		{
			get
			{
				return mProdotto;
			}
			set
			{
				if (mProdotto != value)
				{
					RaiseNotifyPropertyChanging("Prodotto");
					mProdotto = value;
					RaiseNotifyPropertyChanged("Prodotto");
				}
			}
		}
		[DataMember]
		public int IdAnagrafica
		{
			get
			{
				return mIdAnagrafica;
			}
			set
			{
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}
		[DataMember]
		public DateTime DataDocumentoDa
		{
			get
			{
				return mDataDocumentoDa;
			}
			set
			{
				if (mDataDocumentoDa != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoDa");
					mDataDocumentoDa = value;
					RaiseNotifyPropertyChanged("DataDocumentoDa");
				}
			}
		}
		[DataMember]
		public DateTime DataDocumentoA
		{
			get
			{
				return mDataDocumentoA;
			}
			set
			{
				if (mDataDocumentoA != value)
				{
					RaiseNotifyPropertyChanging("DataDocumentoA");
					mDataDocumentoA = value;
					RaiseNotifyPropertyChanged("DataDocumentoA");
				}
			}
		}
		[DataMember]
		public string UnitaMisura
		{
			get
			{
				return mUnitaMisura;
			}
			set
			{
				if (mUnitaMisura != value)
				{
					RaiseNotifyPropertyChanging("UnitaMisura");
					mUnitaMisura = value;
					RaiseNotifyPropertyChanged("UnitaMisura");
				}
			}
		}
		[DataMember]
		public Pellarex.Enum.TipologiaDocumento TipoDocumento
		{
			get
			{
				return mTipoDocumento;
			}
			set
			{
				if (mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		[DataMember]
		public decimal Quantita
		{
			get
			{
				return mQuantita;
			}
			set
			{
				if (mQuantita != value)
				{
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged("Quantita");
				}
			}
		}
		/// <summary>
		/// From TipoAnagrafica onward the properties are auto-properties and raise no
		/// notifications.
		/// </summary>
		[DataMember]
		public Pellarex.Enum.TipoAnagrafica TipoAnagrafica { get; set; }

		[DataMember]
		public decimal ValoreUnitario { get; set; }
		[DataMember]
		public decimal ImportoSconto { get; set; }
		[DataMember]
		public decimal Sconto1 { get; set; }
		[DataMember]
		public decimal Sconto2 { get; set; }
		[DataMember]
		public decimal Sconto3 { get; set; }
		[DataMember]
		public decimal Sconto4 { get; set; }
		/// <summary>
		/// NumeroSconti is a separate short. Nothing here ties it to how many of Sconto1 to Sconto4
		/// hold values.
		/// </summary>
		[DataMember]
		public short NumeroSconti { get; set; }
		[DataMember]
		public bool NuovaRiga { get; set; }
		#endregion //Dati


		#region IsValid
		protected override void OnIsValid(MessageList messageList)
		{
			// The base validation runs first, so its messages come before the ones added here.
			base.OnIsValid(messageList);

			// A blank product and a blank unit each add their own error. The date handling below
			// still runs, so a single call can report several errors.
			if (String.IsNullOrWhiteSpace(this.Prodotto))
			{
				messageList.Add(new MessageItem("Impostare un prodotto", -1, "Prodotto", Pellarex.EstroAF.MessageType.Error));
			}

			if (String.IsNullOrWhiteSpace(this.UnitaMisura))
			{
				messageList.Add(new MessageItem("Impostare un'unità di misura", -1, "UnitaMisura", Pellarex.EstroAF.MessageType.Error));
			}

			//Date vuote
			if (DBHelper.IsNullDate(DataDocumentoDa) && !DBHelper.IsNullDate(DataDocumentoA))
			{
				// Only DataDocumentoA is set, so the start is derived from it with
				// DateUtility.PrimoGiornoMese. The value is assigned through the property, so
				// validation changes the entity and raises its notifications.
				DataDocumentoDa = Common.DateUtility.PrimoGiornoMese(DataDocumentoA);
			}

			if (!DBHelper.IsNullDate(DataDocumentoDa) && DBHelper.IsNullDate(DataDocumentoA))
			{
				// Only DataDocumentoDa is set, so the end is derived with
				// DateUtility.UltimoGiornoMese. The two fills never both run: after the first
				// fill, DataDocumentoA is already non-empty, so this condition is false.
				DataDocumentoA = Common.DateUtility.UltimoGiornoMese(DataDocumentoDa);
			}

			if (DBHelper.IsNullDate(DataDocumentoDa) && DBHelper.IsNullDate(DataDocumentoA))
			{
				// This is reached only when both dates are empty, because the fills above leave
				// both set whenever one was. The message key names both fields in a single
				// comma-separated string.
				messageList.Add(new MessageItem("Impostare le date di intervallo", -1, "DataDocumentoDa,DataDocumentoA", Pellarex.EstroAF.MessageType.Error));
			}
		}
		#endregion //IsValid
	}
}
