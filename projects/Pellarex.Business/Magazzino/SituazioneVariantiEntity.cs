/*
 * Holds the print parameters of the varianti situation report: article range, description,
 * deposit, two dates and stock type. Each is a DataMember whose setter raises changing and changed
 * notifications around the store, and only when the value differs. Unlike
 * SituazioneLottiMatricoleEntity it does not override FetchReportSource, so report-source
 * selection stays with CategorieArticoliRptEntity.
 */
#region

using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.Magazzino
{
	/// <summary>
	/// Classe contenente i parametri di stampa per il report situazione varianti
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class SituazioneVariantiEntity : CategorieArticoliRptEntity
	{
		#region Fields
		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private string mDeposito;
		/// <summary>
		/// Both DateTime fields hold DateTime.MinValue until they are set.
		/// </summary>
		private DateTime mDataRegistrazione;
		private DateTime mDataPresuntaConsegna;
		private TipoDisponibile mTipoGiacenza;		
		#endregion

		#region OnIsValid

		/// <summary>
		/// Empty and without a base call, so this entity contributes no validation messages.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		#endregion


		#region Properties

		/// <summary>
		/// The article range has no DataParameter attribute, unlike Descrizione, Deposito, the
		/// dates and TipoGiacenza.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa
		{
			get { return mArticoloDa; }
			set
			{
				// Assigning the current value again returns without any notification.
				if (mArticoloDa != value)
				{
					RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA
		{
			get { return mArticoloA; }
			set
			{
				if (mArticoloA != value)
				{
					RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}

		/// <summary>
		/// Allows up to 1024 characters here, against 50 for Descrizione in
		/// SituazioneLottiMatricoleEntity.
		/// </summary>
		[DataMember]
		[StringLen(1024)]
		[DataParameter(Group = "LocationParameters")]
		public string Descrizione
		{
			get { return mDescrizione; }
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

		[DataMember]
		[StringLen(10)]
		[DataParameter(Group = "LocationParameters")]
		public string Deposito
		{
			get { return mDeposito; }
			set
			{
				if (mDeposito != value)
				{
					RaiseNotifyPropertyChanging("Deposito");
					mDeposito = value;
					RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}


		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public DateTime DataRegistrazione
		{
			get { return mDataRegistrazione; }
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public DateTime DataPresuntaConsegna
		{
			get { return mDataPresuntaConsegna; }
			set
			{
				if (mDataPresuntaConsegna != value)
				{
					RaiseNotifyPropertyChanging("DataPresuntaConsegna");
					mDataPresuntaConsegna = value;
					RaiseNotifyPropertyChanged("DataPresuntaConsegna");
				}
			}
		}
		[DataMember]
		[DataParameter(Group = "LocationParameters")]
		public TipoDisponibile TipoGiacenza
		{
			get { return mTipoGiacenza; }
			set
			{
				if (mTipoGiacenza != value)
				{
					RaiseNotifyPropertyChanging("TipoGiacenza");
					mTipoGiacenza = value;
					RaiseNotifyPropertyChanged("TipoGiacenza");
				}
			}
		}
		#endregion

	}
}
