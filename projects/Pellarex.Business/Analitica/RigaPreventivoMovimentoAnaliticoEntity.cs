/*
 * Declares seven sealed subclasses of RigaMovimentoAnaliticoPreventivo that differ only in their
 * names. Each overrides IdMovimentoAnalitico with its own private backing field and maps it to the
 * IdPreventivo column, so in these rows the movement id property is bound to the quote id column.
 * The override setter repeats the guarded sequence used by the other entities: skip equal values,
 * raise changing, write, raise changed. Notifications carry the name IdMovimentoAnalitico rather
 * than the column name. Because each subclass repeats this override verbatim, a change to the
 * mapping or the setter has to be made in all seven.
 */
namespace Pellarex.Analitica 
{
	using Pellarex.EstroAF;

	using System.Runtime.Serialization;


	#region RigaMovimentoAnaliticoPreventivoGenericoCosto
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoGenericoCosto
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoGenericoCosto : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// The override below reads and writes only this field and never calls the base
		/// implementation.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			// The Column attribute binds this override to IdPreventivo, not to a column named
			// after the property.
			get { return mIdMovimentoAnalitico; }
			set
			{
				// Assigning the current id, for example 7 over 7, raises no notification.
				if (mIdMovimentoAnalitico != value)
				{
					// Changing fires while the old id is still stored, and Changed fires after the
					// write; both use the property name.
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}
		#endregion
	}
	#endregion

	#region RigaMovimentoAnaliticoPreventivoGenericoRicavo
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoGenericoRicavo
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoGenericoRicavo : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// This is the same override as in the GenericoCosto class, with a separate field for this
		/// class.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					// The notification name IdMovimentoAnalitico differs from the mapped column
					// IdPreventivo.
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}

		#endregion
	}
	#endregion

	#region RigaMovimentoAnaliticoPreventivoManodoperaEntity

	#region RigaMovimentoAnaliticoPreventivoManodopera
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoManodopera
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoManodopera : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// This field is private to this class and is used only by the override below.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}
		#endregion
	}
	#endregion

	#region RigaMovimentoAnaliticoPreventivoManodoperaRicavo
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoManodoperaRicavo
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoManodoperaRicavo : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// This is the same override pattern, with its own backing field bound to IdPreventivo.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}


		#endregion
	}
	#endregion

	#endregion

	#region RigaMovimentoAnaliticoPreventivoManodoperaEterna

	#region RigaMovimentoAnaliticoPreventivoManodoperaEsterna
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoManodoperaEsterna
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoManodoperaEsterna : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// This is the same override pattern, with its own backing field bound to IdPreventivo.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}
		#endregion
	}
	#endregion

	#region RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// This is the same override pattern; the equality guard suppresses notifications for
		/// unchanged ids.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}
		#endregion
	}
	#endregion

	#endregion

	#region RigaMovimentoAnaliticoPreventivoMaterialiEntity

	#region RigaMovimentoAnaliticoPreventivoMaterialiCosto
	/// <summary>
	/// Definisce la classe per la gestione dell'entit&agrave; RigaMovimentoAnaliticoPreventivoMaterialiCosto
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public sealed class RigaMovimentoAnaliticoPreventivoMaterialiCosto : RigaMovimentoAnaliticoPreventivo
	{
		#region Variabili
		/// <summary>
		/// This is the seventh copy of the override, with its own field, and it is likewise mapped
		/// to IdPreventivo.
		/// </summary>
		private int mIdMovimentoAnalitico;
		#endregion
		#region Proprieta'

		/// <summary>
		/// OVERRIDE Id Movimento Analitico
		/// </summary>
		[DataMember]
		[Column(Name = "IdPreventivo")]
		public override int IdMovimentoAnalitico
		{
			get { return mIdMovimentoAnalitico; }
			set
			{
				if (mIdMovimentoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("IdMovimentoAnalitico");
					mIdMovimentoAnalitico = value;
					RaiseNotifyPropertyChanged("IdMovimentoAnalitico");
				}
			}
		}
		#endregion
	}
	#endregion

	#endregion
}
