/*
 * Holds the state of a modal product selection: the Teste table of rows, and filters such as
 * article, entity id, product type, family, class and maintenance service. It also carries context
 * from the calling document, such as dates, document type and family, currency, exchange,
 * price-list date and reason and deposit codes. The first block of properties raises change
 * notifications through the inherited helpers, and the later auto-properties do not. OnIsValid
 * adds a single error when the caller type is "I" and no maintenance service is set.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class SelezioneProdottiEntity : AbstractModalEntity
	{
		#region Field

		/// <summary>
		/// Teste is swapped as a whole through its setter. Changes made inside the table are not
		/// seen by that setter.
		/// </summary>
		TempTable mTeste = null;
		string mArticolo = null;
		int mIdAnagrafica;
		string mTipologiaProdotto = null;
		string mFamiglia = null;
		string mClasse = null;
		string mServizioManutenzione = null;
		#endregion //Field

		#region Dati
		[DataMember]
		public TempTable Teste
		{
			get
			{
				return mTeste;
			}
			set
			{
				if (mTeste != value)
				{
					RaiseNotifyPropertyChanging("Teste");
					mTeste = value;
					RaiseNotifyPropertyChanged("Teste");
				}
			}
		}
		[DataMember]
		public string Articolo
		{
			get
			{
				return mArticolo;
			}
			set
			{
				if (mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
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
		public string TipologiaProdotto
		{
			get
			{
				return mTipologiaProdotto;
			}
			set
			{
				if (mTipologiaProdotto != value)
				{
					RaiseNotifyPropertyChanging("TipologiaProdotto");
					mTipologiaProdotto = value;
					RaiseNotifyPropertyChanged("TipologiaProdotto");
				}
			}
		}
		[DataMember]
		public string Famiglia
		{
			get
			{
				return mFamiglia;
			}
			set
			{
				if (mFamiglia != value)
				{
					RaiseNotifyPropertyChanging("Famiglia");
					mFamiglia = value;
					RaiseNotifyPropertyChanged("Famiglia");
				}
			}
		}
		[DataMember]
		public string Classe
		{
			get
			{
				return mClasse;
			}
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}
		[DataMember]
		public string ServizioManutenzione
		{
			get
			{
				return mServizioManutenzione;
			}
			set
			{
				if (mServizioManutenzione != value)
				{
					RaiseNotifyPropertyChanging("ServizioManutenzione");
					mServizioManutenzione = value;
					RaiseNotifyPropertyChanged("ServizioManutenzione");
				}
			}
		}
		/// <summary>
		/// From here on the properties are plain auto-properties, and assigning them raises no
		/// change notifications.
		/// </summary>
		[DataMember]
		public DateTime DataIntervento { get; set; }
		[DataMember]
		public int IdDocContratto { get; set; }
		[DataMember]
		public DateTime DataRegistrazione { get; set; }
		[DataMember]
		public DateTime DataDocumento { get; set; }
		[DataMember]
		public Enum.TipologiaDocumento TipoDocumento { get; set; }
		[DataMember]
		public Enum.TipoFamigliaDocumento TipoFamiglia { get; set; }
		
		[DataMember]
		public string Proprieta { get; set; }

		[DataMember]
		public Cambio CambioDocumentoEDI { get; set; }
		[DataMember]
		public String Divisa { get; set; }
		[DataMember]
		public DateTime DataListino { get; set; }
		[DataMember]
		public string CodCausale { get; set; }
		[DataMember]
		public string CodDeposito { get; set; }

		/// <summary>
		/// OnIsValid compares TipoCardChiamante with the literal "I". Any other value, including
		/// null, skips the maintenance-service check.
		/// </summary>
		[DataMember]
		public string TipoCardChiamante { get; set; }

		[DataMember]
		public string ProdottiList { get; set; }

		[DataMember]
		public int IdProdotto { get; set; }
		#endregion //Dati

		#region IsValid
		/// <summary>
		/// Validation adds errors to messageList instead of throwing. For example,
		/// TipoCardChiamante "I" with ServizioManutenzione "  " yields one error keyed to
		/// ServizioManutenzione. TipoCardChiamante "X" with an empty service yields none.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// IsNullOrWhiteSpace treats null, empty and blank text alike, so a service made only
			// of spaces counts as missing.
			if (String.IsNullOrWhiteSpace(this.ServizioManutenzione) && this.TipoCardChiamante == "I")
			{
				messageList.Add(new MessageItem("Impostare il servizio di manutenzione da associare ai prodotti", -1, "ServizioManutenzione", Pellarex.EstroAF.MessageType.Error));
			}
		}
		#endregion //IsValid
	}

}
