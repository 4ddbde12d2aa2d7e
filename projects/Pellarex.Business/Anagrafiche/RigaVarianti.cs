/*
 * Describes one variant category row with a code, description, tag and mandatory flag, and can be
 * cloned through ICloneable. The constructors assign through the properties, so each non-default
 * value raises the same notifications a later assignment would.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public sealed class RigaVarianti : AbstractUpdatableEntity, ICloneable
	{
		#region Costruttori
		public RigaVarianti()
		{
		}

		public RigaVarianti(string codiceCategoria, string descrizione)
		{
			CodiceCategoria = codiceCategoria;
			Descrizione = descrizione;
		}

		/// <summary>
		/// Passing obbligatoria as false raises no notification for it, since the field already
		/// holds false.
		/// </summary>
		public RigaVarianti(string codiceCategoria, string descrizione, bool obbligatoria)
		{
			CodiceCategoria = codiceCategoria;
			Descrizione = descrizione;
			Obbligatoria = obbligatoria;
		}
		#endregion

		#region Proprieta'

		/// <summary>
		/// CodiceCategoria and Descrizione are data contract members without a Column attribute,
		/// unlike Tag and Obbligatoria.
		/// </summary>
		private string mCodiceCategoria;
		[DataMember]
		public string CodiceCategoria
		{
			get { return mCodiceCategoria; }
			set
			{
				if (mCodiceCategoria != value)
				{
					RaiseNotifyPropertyChanging("CodiceCategoria");
					mCodiceCategoria = value;
					RaiseNotifyPropertyChanged("CodiceCategoria");
				}
			}
		}

		private string mDescrizione;
		[DataMember]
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

		private string mTag;
		[DataMember, Column(Name = "Tag")]
		public string Tag
		{
			get { return mTag; }
			set
			{
				if (mTag != value)
				{
					RaiseNotifyPropertyChanging("Tag");
					mTag = value;
					RaiseNotifyPropertyChanged("Tag");
				}
			}
		}

		private bool mObbligatoria;
		[DataMember, Column(Name = "Obbligatoria")]
		public bool Obbligatoria
		{
			get { return mObbligatoria; }
			set
			{
				if (mObbligatoria != value)
				{
					RaiseNotifyPropertyChanging("Obbligatoria");
					mObbligatoria = value;
					RaiseNotifyPropertyChanged("Obbligatoria");
				}
			}
		}

		#endregion

		#region Metodi
		/// <summary>
		/// Builds a fresh row with the parameterless constructor, so nothing is set before
		/// EntityMapper.Copy fills it from this instance. The result is typed object, as ICloneable
		/// requires, so callers cast it back.
		/// </summary>
		public object Clone()
		{
			var newRiga = new RigaVarianti();
			EntityMapper.Copy(this, newRiga);
			return newRiga;
		}
		#endregion
	}
}
