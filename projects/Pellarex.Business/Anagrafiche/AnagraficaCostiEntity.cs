/*
 * Holds one cost record that is mapped to database columns and sent through data-contract
 * serialization. Each settable property writes its private field only when the value changes, with
 * the base class's RaiseNotifyPropertyChanging raised before the write and
 * RaiseNotifyPropertyChanged raised after it. TipoArticolo and NoMagazzino are fixed, read-only
 * values that map to columns but are not data members. The three auto-properties at the end are
 * serialized but have no column mapping and raise no notifications. OnIsValid adds no messages of
 * its own.
 */
using System;
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	/*
	* NON MODIFICARE QUESTO CODICE
	* E' STATO GENERATO DAL TEMPLATE
	*/
	#region Classe AnagraficaCostiEntity
	/// <summary>
	/// AnagraficaCostiEntity categoria Anagrafiche
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class AnagraficaCostiEntity : AbstractCardEntity
	{
		#region campi
		/// <summary>
		/// Backs Costo, which maps to the CodArt column rather than to a column named after the
		/// property.
		/// </summary>
		private string mCosto;
		
		private string mDescrizione;
		
		private decimal mCostoUnitario;
		
		private string mContoAnaliticaCommesseAcquisti;
		
		private string mCodLineaProdotto;
		#endregion campi
		#region codice
		/// <summary>
		/// Esegui controlli di validazione
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}
		#endregion codice
		#region proprieta
		/// <summary>
		/// Costo
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "CodArt")]
		public string Costo
		{
			get
			{
				return mCosto;
			}
			set
			{
				// Strings are compared by ordinal value, so setting the same text raises no
				// events. Switching between null and an empty string does count as a change and
				// raises both events.
				if (mCosto != value)
				{
					// Changing is raised while the field still holds the old value, and Changed is
					// raised after the write, so listeners see the before and after states in that
					// order.
					RaiseNotifyPropertyChanging("Costo");
					mCosto = value;
					RaiseNotifyPropertyChanged("Costo");
				}
			}
		}
		
		/// <summary>
		/// Descrizione
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "Descrizione")]
		[RequiredAttribute(Title = "Descrizione")]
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
		
		/// <summary>
		/// CostoUnitario
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "ImportoCosto")]
		public decimal CostoUnitario
		{
			get
			{
				return mCostoUnitario;
			}
			set
			{
				// Decimals are compared by numeric value, so writing 5.00 over 5.0 is not a
				// change: no events fire and the stored value keeps the scale of 5.0.
				if (mCostoUnitario != value)
				{
					RaiseNotifyPropertyChanging("CostoUnitario");
					mCostoUnitario = value;
					RaiseNotifyPropertyChanged("CostoUnitario");
				}
			}
		}
		#endregion proprieta
	
		/// <summary>
		/// TipoArticolo
		/// </summary>
		[ColumnAttribute(Name = "TipoArticolo")]
		public Pellarex.Enum.TipoArticolo TipoArticolo
		{
			get
			{
				// Always returns TipoArticolo.Costo. With no setter, every instance maps the same
				// value to the TipoArticolo column.
				return Pellarex.Enum.TipoArticolo.Costo;
			}
		}
	
		/// <summary>
		/// NoMagazzino
		/// </summary>
		[ColumnAttribute(Name = "NoMagazzino")]
		public bool NoMagazzino
		{
			get
			{
				// Constant true with no setter and no DataMember, so it is never serialized and
				// cannot differ from one record to another.
				return true;
			}
		}
		#region proprieta
		/// <summary>
		/// ContoAnaliticaCommesseAcquisti
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "CodContoANAAcqComDefault")]
		public string ContoAnaliticaCommesseAcquisti
		{
			get
			{
				return mContoAnaliticaCommesseAcquisti;
			}
			set
			{
				if (mContoAnaliticaCommesseAcquisti != value)
				{
					RaiseNotifyPropertyChanging("ContoAnaliticaCommesseAcquisti");
					mContoAnaliticaCommesseAcquisti = value;
					RaiseNotifyPropertyChanged("ContoAnaliticaCommesseAcquisti");
				}
			}
		}

		/// <summary>
		/// CodLineaProdotto
		/// </summary>
		[DataMemberAttribute]
		[ColumnAttribute(Name = "CodLineaProdotto")]
		public string CodLineaProdotto
		{
			get
			{
				return mCodLineaProdotto;
			}
			set
			{
				if (mCodLineaProdotto != value)
				{
					RaiseNotifyPropertyChanging("CodLineaProdotto");
					mCodLineaProdotto = value;
					RaiseNotifyPropertyChanged("CodLineaProdotto");
				}
			}
		}
		#endregion proprieta
		/// <summary>
		/// Definizione Variante
		/// </summary>
		[DataMemberAttribute]
		public DefinizioneVariante DefinizioneVariante { get; set; }
		/// <summary>
		/// Descrizione originale
		/// </summary>
		[DataMemberAttribute]
		public string DescrizioneOld { get; set; }
		/// <summary>
		/// Abilita DataFineValidita
		/// </summary>
		[DataMemberAttribute]
		public bool AbilitaDataFineValidita { get; set; }
	}
	#endregion Classe AnagraficaCostiEntity
}
