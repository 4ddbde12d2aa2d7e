/*
 * Holds the input parameters of an agent directory report as a data contract derived from
 * InvioMailBaseReportEntity. The agent identifier and the category are exact-match selections,
 * while city, postal code and province use StartsWith. All of them are in the RecordSelections
 * group with IgnoreIfDefault set. Setters raise the changing and changed notifications only when
 * the value actually changes. StampaClienti is a plain flag with no DataParameter, and OnIsValid
 * adds nothing to the base validation.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Agenti
{
	// meta:resource:file=RubricaAgentiEntity.resx
	/// <summary>Entity di business per la gestione dei dati richiesti in immissione nel report Elenco.</summary>
	/// <remarks>
	/// Sono presenti tutte le proprietà per impostare l'elenco di dati visualizzato. Sono presenti anche alcune informazioni descrittive
	/// del report.
	/// </remarks>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RubricaAgentiEntity : InvioMailBaseReportEntity
    {
		// meta:resource:property=IdAnagrafica.displayname=ElementsNameFilter
		private int mIdAnagrafica;
		/// <summary>
		/// MapInputProperty names IdAnagrafica as its source property, and the DataParameter then
		/// declares an Equal selection on STDAnagrafiche.IdAnagrafica.
		/// </summary>
		[MapInputProperty( SourcePropertyName = "IdAnagrafica" )]
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.Equal,
			TableName = "STDAnagrafiche", 
			FieldName = "IdAnagrafica",
			Name = "IdAnagrafica",
			IgnoreIfDefault = true
		)]
        public override int IdAnagrafica
		{
			get 
			{
				return this.mIdAnagrafica;
			}
			set 
			{
				if (this.mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging( "IdAnagrafica" );
					this.mIdAnagrafica = value;
					RaiseNotifyPropertyChanged( "IdAnagrafica" );
				}
			}
		}

		// meta:resource:property=Citta.displayname=Citta
		private string mCitta;
		/// <summary>
		/// Citta is declared with StartsWith, so a partial value acts as a prefix: a Citta of "Mil"
		/// is meant to match every city that begins with those letters.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.StartsWith,
			TableName = "STDAnagrafiche", 
			FieldName = "Citta",
			Name = "Citta",
			IgnoreIfDefault = true
		)]
		[StringLen( 60 )]
		public string Citta
		{
			get
			{
				return this.mCitta;
			}
			set
			{
				if (this.mCitta != value )
				{
					RaiseNotifyPropertyChanging( "Citta" );
					this.mCitta = value;
					RaiseNotifyPropertyChanged( "Citta" );
				}
			}
		}

		// meta:resource:property=Cap.displayname=Cap
		private string mCap;
		/// <summary>
		/// Cap and Provincia use the same StartsWith selection on STDAnagrafiche, with StringLen
		/// limits of 10 and 3 characters.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.StartsWith,
			TableName = "STDAnagrafiche", 
			FieldName = "Cap",
			Name = "Cap",
			IgnoreIfDefault = true
		)]
		[StringLen( 10 )]
		public string Cap
		{
			get
			{
				return this.mCap;
			}
			set
			{
				if (this.mCap != value )
				{
					RaiseNotifyPropertyChanging( "Cap" );
					this.mCap = value;
					RaiseNotifyPropertyChanged( "Cap" );
				}
			}
		}

		// meta:resource:property=Provincia.displayname=Provincia
		private string mProvincia;
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.StartsWith,
			TableName = "STDAnagrafiche", 
			FieldName = "Provincia",
			Name = "Provincia",
			IgnoreIfDefault = true
		)]
		[StringLen( 3 )]
		public string Provincia
		{
			get
			{
				return this.mProvincia;
			}
			set
			{
				if (this.mProvincia != value )
				{
					RaiseNotifyPropertyChanging( "Provincia" );
					this.mProvincia = value;
					RaiseNotifyPropertyChanged( "Provincia" );
				}
			}
		}
		// meta:resource:property=CategoriaAgente.displayname=CategoriaAgente
		private string mCategoriaAgente;
		/// <summary>
		/// The category filter reads STDCategorieAgenti.CodCatAgente, a different table from the
		/// other selections. It uses Equal rather than StartsWith, so a partial code does not widen
		/// the match.
		/// </summary>
		[DataMember]
		[DataParameter(
			Group = "RecordSelections", 
			Operator = Operator.Equal,
			TableName = "STDCategorieAgenti", 
			FieldName = "CodCatAgente",
			Name = "CodCatAgente",
			IgnoreIfDefault = true
		)]
		[StringLen( 10 )]
		public string CategoriaAgente
		{
			get 
			{
				return this.mCategoriaAgente; 
			}
			set
			{
				if (this.mCategoriaAgente != value)
				{
					RaiseNotifyPropertyChanging( "CategoriaAgente" );
					this.mCategoriaAgente = value;
					RaiseNotifyPropertyChanged( "CategoriaAgente" );
				}
			}
		}

		/// <summary>
		/// StampaClienti declares no selection; it is a plain flag carried by the contract.
		/// </summary>
		private bool mStampaClienti;
		[DataMember]
		public bool StampaClienti
		{
			get 
			{
                return this.mStampaClienti;
			}
			set
			{
                if (this.mStampaClienti != value)
				{
					RaiseNotifyPropertyChanging( "StampaClienti" );
                    this.mStampaClienti = value;
					RaiseNotifyPropertyChanged( "StampaClienti" );
				}
			}
		}

		/// <summary>
		/// Only defers to the base validation; none of the filters in this class is checked.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
            base.OnIsValid(messageList);
		}
	}
}
