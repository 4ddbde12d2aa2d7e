/*
 * Represents one journal entry line on the counterparty dashboard as a temporary table item,
 * serialized as RPN01 to RPN12, with Column names for the source columns. ImportoDare and
 * ImportoAvere are separate stored amounts; no member nets them or checks that only one is set.
 * Unlike the document row classes, this class overrides nothing and derives directly from
 * AbstractTempTableItem. Each setter returns early on an equal value; otherwise it raises
 * changing, stores, then raises changed.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.CRM
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class RigaPNDocumentoCruscottoControparte : AbstractTempTableItem
	{
		private int mIdDocumento;
		private int mIdRiga;
		private TipoRigaPrimaNota mTipoRiga;
		private int mTipoAnagrafica;
		private string mDescrizione;
		private string mConto;
		private string mDivisa;
		private decimal mImportoDare;
		private decimal mImportoAvere;
		private string mPartita;
		private string mCommento;
		private decimal mFixing;

		[DataMember(Name = "RPN01")]
		[Column(Name = "IdPrimaNota")]
		public int IdDocumento // IdPrimaNota % Entity.RigaDocumentoPrimaNota.IdPrimaNota
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				// Members are serialized under the RPN names, not the property names, so
				// renumbering or renaming those Name values breaks exchange with existing peers,
				// while renaming the property does not.
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");

					mIdDocumento = value;

					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		[DataMember(Name = "RPN02")]
		[Column(Name = "IdRiga")]
		public int IdRiga // IdRiga % Entity.RigaDocumentoPrimaNota.IdRiga
		{
			get
			{
				return mIdRiga;
			}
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

		[DataMember(Name = "RPN03")]
		[Column(Name = "TipoRiga")]
		public TipoRigaPrimaNota TipoRiga // TipoRiga % Entity.RigaDocumentoPrimaNota.TipoRiga
		{
			get
			{
				return mTipoRiga;
			}
			set
			{
				// TipoRigaPrimaNota values compare by their underlying number, so a value with no
				// named member is stored and notified like any other.
				if (mTipoRiga != value)
				{
					RaiseNotifyPropertyChanging("TipoRiga");

					mTipoRiga = value;

					RaiseNotifyPropertyChanged("TipoRiga");
				}
			}
		}

		[DataMember(Name = "RPN04")]
		[Column(Name = "TipoCliFor")]
		public int TipoAnagrafica // TipoCliForn % Entity.RigaDocumentoPrimaNota.TipoAnagrafica
		{
			get
			{
				return mTipoAnagrafica;
			}
			set
			{
				// TipoAnagrafica is an int here, unlike the TipoAnagrafica enum used by the
				// opening parameters, so any number is accepted and callers must cast to compare
				// it with the enum.
				if (mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");

					mTipoAnagrafica = value;

					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		[DataMember(Name = "RPN05")]
		[Column(Name = "Descrizione")]
		public string Descrizione // Descrizione % Entity.RigaDocumentoPrimaNota.Descrizione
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

		[DataMember(Name = "RPN06")]
		[Column(Name = "CodConto")]
		public string Conto
		{
			get
			{
				return mConto;
			}
			set
			{
				if (mConto != value)
				{
					RaiseNotifyPropertyChanging("Conto");

					mConto = value;

					RaiseNotifyPropertyChanged("Conto");
				}
			}
		}

		[DataMember(Name = "RPN07")]
		[Column(Name = "CodDivisa")]
		public string Divisa
		{
			get
			{
				return mDivisa;
			}
			set
			{
				// Divisa comes from column CodDivisa as a free string; it is not checked against
				// any list, and null and empty count as different in the change test.
				if (mDivisa != value)
				{
					RaiseNotifyPropertyChanging("Divisa");

					mDivisa = value;

					RaiseNotifyPropertyChanged("Divisa");
				}
			}
		}

		[DataMember(Name = "RPN08")]
		[Column(Name = "ImportoDare")]
		public decimal ImportoDare // Dare % Entity.RigaDocumentoPrimaNota.Dare
		{
			get
			{
				return mImportoDare;
			}
			set
			{
				// With 0m stored, assigning 0.00m counts as equal, so no events fire and the
				// stored value keeps the scale of 0m.
				if (mImportoDare != value)
				{
					RaiseNotifyPropertyChanging("ImportoDare");

					mImportoDare = value;

					RaiseNotifyPropertyChanged("ImportoDare");
				}
			}
		}

		[DataMember(Name = "RPN09")]
		[Column(Name = "ImportoAvere")]
		public decimal ImportoAvere // Avere % Entity.RigaDocumentoPrimaNota.Avere
		{
			get
			{
				return mImportoAvere;
			}
			set
			{
				if (mImportoAvere != value)
				{
					RaiseNotifyPropertyChanging("ImportoAvere");

					mImportoAvere = value;

					RaiseNotifyPropertyChanged("ImportoAvere");
				}
			}
		}

		[DataMember(Name = "RPN10")]
		[Column(Name = "Partita")]
		public string Partita // Partita % Entity.RigaDocumentoPrimaNota.Partita
		{
			get
			{
				return mPartita;
			}
			set
			{
				// String comparison is ordinal, so Partita values that differ only in case or
				// trailing spaces count as different and raise events.
				if (mPartita != value)
				{
					RaiseNotifyPropertyChanging("Partita");

					mPartita = value;

					RaiseNotifyPropertyChanged("Partita");
				}
			}
		}

		[DataMember(Name = "RPN11")]
		[Column(Name = "Commento")]
		public string Commento // Commento % Entity.RigaDocumentoPrimaNota.Commento
		{
			get
			{
				return mCommento;
			}
			set
			{
				if (mCommento != value)
				{
					RaiseNotifyPropertyChanging("Commento");

					mCommento = value;

					RaiseNotifyPropertyChanged("Commento");
				}
			}
		}

		[DataMember(Name = "RPN12")]
		[Column(Name = "Fixing")]
		public decimal Fixing // Fixing % Entity.RigaDocumentoPrimaNota.Fixing
		{
			get
			{
				return mFixing;
			}
			set
			{
				// Fixing is stored as given; no member here applies it to ImportoDare or
				// ImportoAvere.
				if (mFixing != value)
				{
					RaiseNotifyPropertyChanging("Fixing");

					mFixing = value;

					RaiseNotifyPropertyChanged("Fixing");
				}
			}
		}
	}
}
