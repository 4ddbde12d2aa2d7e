/*
 * Holds the parameters of a stock report over one deposit and a period. Most values sit in the
 * LocationParameters group, and the three dates take DynamicDate defaults. OnIsValid requires only
 * a non-blank Deposito. SetEsercizio copies MagazzinoDaAggiornare from an Esercizio onto this
 * entity, and every setter raises changing and changed notifications only when the value differs.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ArticoliNonInventariatiEntity : CategorieArticoliRptEntity
	{
		/// <summary>
		/// The article range bounds carry no DataParameter, unlike the values below, and are
		/// limited to 50 characters.
		/// </summary>
		private string mArticoloDa;
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa {
			get {
				return mArticoloDa;
			}
			set {
				if (mArticoloDa != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}
		private string mArticoloA;
		[DataMember]
		[StringLen(50)]
		public string ArticoloA {
			get {
				return mArticoloA;
			}
			set {
				if (mArticoloA != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					this.RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}
		private string mDescrizione;
		/// <summary>
		/// In this entity Descrizione is a plain LocationParameters value, not a Like selection on
		/// MAGAnagraficaArticoli as in the other article reports.
		/// </summary>
		[DataMember]
		[StringLen(1024)]
		[DataParameter(Group = "LocationParameters")]
		public string Descrizione {
			get {
				return mDescrizione;
			}
			set {
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		private int mTipoArticoloProduzione;
		/// <summary>
		/// This is a plain int rather than an enum, and no range is checked here.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public int TipoArticoloProduzione {
			get {
				return mTipoArticoloProduzione;
			}
			set {
				if (mTipoArticoloProduzione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoArticoloProduzione");
					mTipoArticoloProduzione = value;
					this.RaiseNotifyPropertyChanged("TipoArticoloProduzione");
				}
			}
		}
		private string mDeposito;
		/// <summary>
		/// Limited to 10 characters, this is the only value OnIsValid inspects.
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[DataParameter(Group = "LocationParameters")]
		public string Deposito {
			get {
				return mDeposito;
			}
			set {
				if (mDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					this.RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}
		private DateTime mDataInizioPeriodo;
		/// <summary>
		/// DynamicDate names FirstDayOfYear as the default, and DataFinePeriodo names
		/// LastDayOfYear. No check here requires the start to precede the end.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
		public DateTime DataInizioPeriodo {
			get {
				return mDataInizioPeriodo;
			}
			set {
				if (mDataInizioPeriodo != value)
				{
					this.RaiseNotifyPropertyChanging("DataInizioPeriodo");
					mDataInizioPeriodo = value;
					this.RaiseNotifyPropertyChanged("DataInizioPeriodo");
				}
			}
		}
		private DateTime mDataFinePeriodo;
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
		public DateTime DataFinePeriodo {
			get {
				return mDataFinePeriodo;
			}
			set {
				if (mDataFinePeriodo != value)
				{
					this.RaiseNotifyPropertyChanging("DataFinePeriodo");
					mDataFinePeriodo = value;
					this.RaiseNotifyPropertyChanged("DataFinePeriodo");
				}
			}
		}
		private TipoDisponibile mTipoVisualizzazioneGiacenza;
		/// <summary>
		/// The parameter is of enum type TipoDisponibile and holds the enum's zero value until it
		/// is assigned.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public TipoDisponibile TipoVisualizzazioneGiacenza {
			get {
				return mTipoVisualizzazioneGiacenza;
			}
			set {
				if (mTipoVisualizzazioneGiacenza != value)
				{
					this.RaiseNotifyPropertyChanging("TipoVisualizzazioneGiacenza");
					mTipoVisualizzazioneGiacenza = value;
					this.RaiseNotifyPropertyChanged("TipoVisualizzazioneGiacenza");
				}
			}
		}
		/// <summary>
		/// DynamicDate names AppDate as the default, independent of the two period bounds.
		/// </summary>
		private DateTime mDataCalcolo;
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		[DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
		public DateTime DataCalcolo {
			get {
				return mDataCalcolo;
			}
			set {
				if (mDataCalcolo != value)
				{
					this.RaiseNotifyPropertyChanging("DataCalcolo");
					mDataCalcolo = value;
					this.RaiseNotifyPropertyChanged("DataCalcolo");
				}
			}
		}
		private bool mConsideraDateValidita;
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public bool ConsideraDateValidita {
			get {
				return mConsideraDateValidita;
			}
			set {
				if (mConsideraDateValidita != value)
				{
					this.RaiseNotifyPropertyChanging("ConsideraDateValidita");
					mConsideraDateValidita = value;
					this.RaiseNotifyPropertyChanged("ConsideraDateValidita");
				}
			}
		}
		private bool mMagazzinoDaAggiornare;
		/// <summary>
		/// This flag is marked NoTemplate and belongs to no parameter group. SetEsercizio copies it
		/// from an Esercizio.
		/// </summary>
		[DataMember]
		[NoTemplate]
		public bool MagazzinoDaAggiornare {
			get {
				return mMagazzinoDaAggiornare;
			}
			set {
				if (mMagazzinoDaAggiornare != value)
				{
					this.RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
					mMagazzinoDaAggiornare = value;
					this.RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
				}
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
			// A null, empty or whitespace-only deposit adds one message with code -1, tied to the
			// Deposito property. Any other value adds nothing.
			if (string.IsNullOrWhiteSpace(this.Deposito))
			{
				messageList.Add(new MessageItem("Inserire un deposito", -1, "Deposito"));
			}
		}
		public void SetEsercizio(Esercizio esercizio)
		{
			// A null esercizio throws NullReferenceException. The copy goes through the property,
			// so notifications fire only when the flag actually changes.
			this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}
		public ArticoliNonInventariatiEntity() : base()
		{
		}
	}
}
