using Pellarex.EstroAF;
using Pellarex.Common;
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class SelezioneSchemaEsportazioneFileInventarioEntity : EsportazioneXlsEntity
	{
		/// <summary>
		/// The backing fields for the notifying properties. Only ElencoVuoto is an auto-property.
		/// </summary>
		private TipoFamigliaSchemaImportazioneFile mTipoFamiglia;
		private string mSchemaImportazione;
		private string mDeposito;
		private DateTime mDataCalcolo;
		/// <summary>
		/// Stays null until it is assigned, so readers must handle a null RigheArticoli.
		/// </summary>
		private TempTable1N mRigheArticoli = null;

		/// <summary>
		/// Get or set the TipoFamiglia property
		/// </summary>
		[DataMember]
		[Column(Name="TipoFamiglia")]
		public TipoFamigliaSchemaImportazioneFile TipoFamiglia
		{
			get
			{
				return mTipoFamiglia;
			}
			set
			{
				// Assigning the current value raises no events. Changing fires before the store
				// and Changed fires after it.
				if (mTipoFamiglia != value)
				{
					RaiseNotifyPropertyChanging("TipoFamiglia");
					mTipoFamiglia = value;
					RaiseNotifyPropertyChanged("TipoFamiglia");
				}
			}
		}

		/// <summary>
		/// Get or set the SchemaImportazione property
		/// </summary>
		[DataMember]
		[Column(Name="SchemaImportazione")]
		[Required]
		public string SchemaImportazione
		{
			get
			{
				return mSchemaImportazione;
			}
			// Required is only a declaration. The setter accepts null and empty values alike.
			set
			{
				if (mSchemaImportazione != value)
				{
					RaiseNotifyPropertyChanging("SchemaImportazione");
					mSchemaImportazione = value;
					RaiseNotifyPropertyChanged("SchemaImportazione");
				}
			}
		}

		/// <summary>
		/// Get or set the Deposito property
		/// </summary>
		[DataMember]
		[StringLen(10)]
		[Column(Name="Deposito")]
		public string Deposito
		{
			get
			{
				return mDeposito;
			}
			// StringLen(10) is not enforced in the setter. A longer code is stored unchanged.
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

		/// <summary>
		/// Get or set the DataCalcolo property
		/// </summary>
		[DataMember]
		[Column(Name="DataCalcolo")]
		public DateTime DataCalcolo
		{
			get
			{
				return mDataCalcolo;
			}
			// Non-nullable. When it is never assigned it stays DateTime.MinValue.
			set
			{
				if (mDataCalcolo != value)
				{
					RaiseNotifyPropertyChanging("DataCalcolo");
					mDataCalcolo = value;
					RaiseNotifyPropertyChanged("DataCalcolo");
				}
			}
		}

		/// <summary>
		/// Get or set the RigheArticoli property
		/// </summary>
		[DataMember]
		public TempTable1N RigheArticoli
		{
			get
			{
				return mRigheArticoli;
			}
			set
			{
				// Checks for a different value before notifying. Replacing the rows with the same
				// instance raises nothing.
				if (mRigheArticoli != value)
				{
					RaiseNotifyPropertyChanging("RigheArticoli");
					mRigheArticoli = value;
					RaiseNotifyPropertyChanged("RigheArticoli");
				}
			}
		}

		/// <summary>
		/// Get or set the ElencoVuoto property
		/// </summary>
		[DataMember]
		public bool ElencoVuoto
		{
			// Not derived from RigheArticoli. It is set on its own and raises no change
			// notifications.
			get;
			set;
		}
	}
}
