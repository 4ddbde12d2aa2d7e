/*
 * Report parameters for listing documents of type OrdineDaCliente. The class adds a registration
 * state, an order state, an order class code, and flags for open documents and open rows.
 * StatoOrdine and ClasseOrdine are RecordSelections parameters on ATTDocTeste and TESTA
 * respectively. The other three properties declare none.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ElencoOrdineDaClienteReportEntity : ElencoDocumentiEmessiReportEntity
	{
		private int mStatoRegistrazione;
		private bool mSoloDocumentiAperti;
		private bool mSoloRigheAperte;
		private int mStatoOrdine;
		private string mClasseOrdine;

		public ElencoOrdineDaClienteReportEntity()
		{
			// Replaces the inherited document type after the base constructor, so every new
			// instance starts on customer orders.
			base.TipoDocumento = TipologiaDocumento.OrdineDaCliente;
		}

		[DataMember]
		public int StatoRegistrazione
		{
			get
			{
				return mStatoRegistrazione;
			}
			set
			{
				if (mStatoRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("StatoRegistrazione");
					mStatoRegistrazione = value;
					RaiseNotifyPropertyChanged("StatoRegistrazione");
				}
			}
		}

		[DataMember]
		public bool SoloDocumentiAperti
		{
			get
			{
				return mSoloDocumentiAperti;
			}
			set
			{
				if (mSoloDocumentiAperti != value)
				{
					RaiseNotifyPropertyChanging("SoloDocumentiAperti");
					mSoloDocumentiAperti = value;
					RaiseNotifyPropertyChanged("SoloDocumentiAperti");
				}
			}
		}

		[DataMember]
		public bool SoloRigheAperte
		{
			get
			{
				return mSoloRigheAperte;
			}
			set
			{
				if (mSoloRigheAperte != value)
				{
					RaiseNotifyPropertyChanging("SoloRigheAperte");
					mSoloRigheAperte = value;
					RaiseNotifyPropertyChanged("SoloRigheAperte");
				}
			}
		}

		/// <summary>
		/// Matched against ATTDocTeste.StatoOrdine. No Operator is given, unlike the Equal used by
		/// IdAnagrafica in the withholding-tax filter.
		/// </summary>
		[DataMember]
		[DataParameter(FieldName = "StatoOrdine", Group = "RecordSelections", IgnoreIfDefault = true, Name = "StatoOrdine", TableName = "ATTDocTeste")]
		public int StatoOrdine
		{
			get
			{
				return mStatoOrdine;
			}
			set
			{
				if (mStatoOrdine != value)
				{
					RaiseNotifyPropertyChanging("StatoOrdine");
					mStatoOrdine = value;
					RaiseNotifyPropertyChanged("StatoOrdine");
				}
			}
		}

		/// <summary>
		/// String parameter against TESTA.CodClasse. For a string the default is null, so an empty
		/// string differs from the default IgnoreIfDefault refers to.
		/// </summary>
		[DataMember]
		[DataParameter(FieldName = "CodClasse", Group = "RecordSelections", IgnoreIfDefault = true, Name = "CodClasse", TableName = "TESTA")]
		public string ClasseOrdine
		{
			get
			{
				return mClasseOrdine;
			}
			set
			{
				// A null-to-empty change counts as a change here, because != compares string
				// values.
				if (mClasseOrdine != value)
				{
					RaiseNotifyPropertyChanging("ClasseOrdine");
					mClasseOrdine = value;
					RaiseNotifyPropertyChanged("ClasseOrdine");
				}
			}
		}
	}
}
