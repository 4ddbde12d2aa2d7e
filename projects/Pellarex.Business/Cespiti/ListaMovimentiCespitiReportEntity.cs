/*
 * Collects the selection filters for the asset movement list report. Most are tagged with a
 * RecordSelections DataParameter that names the table, field and comparison operator they map to,
 * spread across the movement header, movement rows and assets-in-depreciation tables. Every setter
 * uses the same guarded pattern: compare, raise the changing notification, store, then raise the
 * changed notification. OnIsValid is emptied, so this entity contributes no validation messages.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class ListaMovimentiCespitiReportEntity : InvioMailBaseReportEntity
	{
		#region Fields
		/// <summary>
		/// Both dates get DynamicDate defaults of the first and last day of the year. They are
		/// compared against CSPCespitiMovTesta.DataReg with GreatEqual and LessEqual, so together
		/// they bound one range on the same field.
		/// </summary>
		DateTime mDallaData;
		DateTime mAllaData;
		/// <summary>
		/// Unlike the other filters, these asset code bounds carry no DataParameter, so nothing
		/// here maps them to a table field.
		/// </summary>
		string mDalCespite;
		string mAlCespite;
		/// <summary>
		/// Category, class and subclass match by equality on CSPCespitiInAmmortamento, while the
		/// causal code matches on CSPCespitiMovRighe.
		/// </summary>
		string mCategoria;
		string mClasse;
		string mSottoClasse;
		string mCausale;
		/// <summary>
		/// Counterpart type and id both filter CSPCespitiMovTesta, on TipoCliFor and IdAnagrafica
		/// respectively.
		/// </summary>
		TipoAnagraficaOperativa mTipoAnagrafica;
		int mIdAnagrafica;
		bool mStampaCivilistici;
		#endregion

		#region Constructors
		public ListaMovimentiCespitiReportEntity() { }

		#endregion

		#region Properties

		/// <summary>
		/// Data iniziale per l'estrazione dei movimenti. Default: data inizio anno.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "DataReg", TableName = "CSPCespitiMovTesta", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
		public DateTime DallaData
		{
			get { return mDallaData; }
			set
			{
				// The inequality check keeps a repeated assignment from raising change
				// notifications.
				if (mDallaData != value)
				{
					// Changing is raised before the store and changed after it, so a listener to
					// the first still reads the old date.
					RaiseNotifyPropertyChanging("DallaData");
					mDallaData = value;
					RaiseNotifyPropertyChanged("DallaData");
				}
			}
		}

		/// <summary>
		/// Data finale per l'estrazione dei movimenti. Default: data fine anno.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "DataReg", TableName = "CSPCespitiMovTesta", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
		public DateTime AllaData
		{
			get { return mAllaData; }
			set
			{
				// The same guard applies here, so changing one bound raises events only for that
				// property.
				if (mAllaData != value)
				{
					RaiseNotifyPropertyChanging("AllaData");
					mAllaData = value;
					RaiseNotifyPropertyChanged("AllaData");
				}
			}
		}

		/// <summary>
		/// Codice del primo cespite da stampare, se richiesto reso disponibile automaticamente
		/// </summary>
		[DataMember]
		public string DalCespite
		{
			get { return mDalCespite; }
			set
			{
				if (mDalCespite != value)
				{
					RaiseNotifyPropertyChanging("DalCespite");
					mDalCespite = value;
					RaiseNotifyPropertyChanged("DalCespite");
				}
			}
		}

		/// <summary>
		/// Codice dell'ultimo cespite da stampare, se richiesto reso disponibile automaticamente
		/// </summary>
		[DataMember]
		public string AlCespite
		{
			get { return mAlCespite; }
			set
			{
				if (mAlCespite != value)
				{
					RaiseNotifyPropertyChanging("AlCespite");
					mAlCespite = value;
					RaiseNotifyPropertyChanged("AlCespite");
				}
			}
		}

		/// <summary>
		/// Categoria del cespite da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "CodCategoria", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public string Categoria
		{
			get { return mCategoria; }
			set
			{
				if (mCategoria != value)
				{
					RaiseNotifyPropertyChanging("Categoria");
					mCategoria = value;
					RaiseNotifyPropertyChanged("Categoria");
				}
			}
		}

		/// <summary>
		/// Classe del cespite da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "CodClasseCespite", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public string Classe
		{
			get { return mClasse; }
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

		/// <summary>
		/// Sotto Classe del cespite da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "CodSottoClasseCespite", TableName = "CSPCespitiInAmmortamento", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public string SottoClasse
		{
			get { return mSottoClasse; }
			set
			{
				if (mSottoClasse != value)
				{
					RaiseNotifyPropertyChanging("SottoClasse");
					mSottoClasse = value;
					RaiseNotifyPropertyChanged("SottoClasse");
				}
			}
		}

		/// <summary>
		/// Causale dei movimenti da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "CodCausale", TableName = "CSPCespitiMovRighe", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public string Causale
		{
			get { return mCausale; }
			set
			{
				if (mCausale != value)
				{
					RaiseNotifyPropertyChanging("Causale");
					mCausale = value;
					RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		/// <summary>
		/// Tipo anagrafica da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "TipoCliFor", TableName = "CSPCespitiMovTesta", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public TipoAnagraficaOperativa TipoAnagrafica
		{
			get { return mTipoAnagrafica; }
			set
			{
				if (mTipoAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("TipoAnagrafica");
					mTipoAnagrafica = value;
					RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		/// <summary>
		/// Codice dell'anagrafica da stampare
		/// </summary>
		[DataMember]
		[DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "CSPCespitiMovTesta", Operator = Operator.Equal, IgnoreIfDefault = true)]
		public override int IdAnagrafica
		{
			// This overrides the inherited IdAnagrafica with a field of this class, so reads and
			// writes through the base type use mIdAnagrafica.
			get { return mIdAnagrafica; }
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


		/// <summary>
		/// se selezionato stampa gli ammortamenti civilistici
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas")]
		public bool StampaCivilistici
		{
			// This flag sits in the Formulas group with no explicit Name, unlike the selection
			// filters that name a table and field.
			get { return mStampaCivilistici; }
			set
			{
				if (mStampaCivilistici != value)
				{
					RaiseNotifyPropertyChanging("StampaCivilistici");
					mStampaCivilistici = value;
					RaiseNotifyPropertyChanged("StampaCivilistici");
				}
			}
		}

		#endregion

		/// <summary>
		/// The override does not call the base, so no inherited checks run and any combination of
		/// filters is accepted as set.
		/// </summary>
		protected override void OnIsValid(MessageList messageList){}
	}
}
