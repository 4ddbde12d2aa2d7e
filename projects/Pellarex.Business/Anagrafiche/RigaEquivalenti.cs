/*
 * Links an article to an equivalent article through a row id and a description. It is a
 * serializable entity whose setters notify before and after a change, and only on a real change.
 */
using System;
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
	public sealed class RigaEquivalenti : AbstractUpdatableEntity
	{
		#region Proprieta'

		private Int32 mIdRiga;
		[DataMember, Column(Name = "IdRiga")]
		public Int32 IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if (mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		private string mArticolo;
		[DataMember, Column(Name = "CodArt")]
		public string Articolo
		{
			get { return mArticolo; }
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

		private string mArticoloEquivalente;
		/// <summary>
		/// The setters are independent, so nothing stops ArticoloEquivalente from holding the same
		/// code as Articolo.
		/// </summary>
		[DataMember, Column(Name = "CodArtEquiv")]
		public string ArticoloEquivalente
		{
			get { return mArticoloEquivalente; }
			set
			{
				if (mArticoloEquivalente != value)
				{
					RaiseNotifyPropertyChanging("ArticoloEquivalente");
					mArticoloEquivalente = value;
					RaiseNotifyPropertyChanged("ArticoloEquivalente");
				}
			}
		}

		private string mDescrizione;
		[DataMember, Column(Name = "Descrizione")]
		[Required(Title = "Descrizione")]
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

		#endregion
	}
}
