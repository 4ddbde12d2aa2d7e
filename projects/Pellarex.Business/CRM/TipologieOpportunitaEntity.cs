/*
 * Holds one opportunity type as a data-contract entity: a code mapped to the CodTipologia column
 * and a required description mapped to Descrizione. Both setters raise the changing notice, store,
 * and raise the changed notice. They skip all three when the new string equals the stored one.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[System.Runtime.Serialization.DataContractAttribute ( Namespace = "http://www.pellarex.it/entity" )]
	public class TipologieOpportunitaEntity : AbstractCardEntity
	{

		#region Proprietà pubblica

		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.NoTemplateAttribute ]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodTipologia" )]
		public string CodTipologiaOpportunita
		{
			get
			{
				return this.mCodTipologiaOpportunita;
			}
			set
			{
				if ( this.mCodTipologiaOpportunita != value )
				{
					this.RaiseNotifyPropertyChanging ( "CodTipologiaOpportunita" );
					this.mCodTipologiaOpportunita = value;
					this.RaiseNotifyPropertyChanged ( "CodTipologiaOpportunita" );
				}
			}
		}
		private string mCodTipologiaOpportunita;


		/// <summary>
		/// This Required marker carries Title "Descrizione", unlike the untitled marker on
		/// GruppiCRMEntity's description.
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "Descrizione" )]
		[Pellarex.EstroAF.RequiredAttribute ( Title = "Descrizione" )]
		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if ( this.mDescrizione != value )
				{
					this.RaiseNotifyPropertyChanging ( "Descrizione" );
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged ( "Descrizione" );
				}
			}
		}
		private string mDescrizione;

		#endregion

		#region Spostati da TipologieOpportunitaEntity (generato)
		/// <summary>
		/// Adds nothing to messageList, so this class declares no checks beyond its attributes.
		/// </summary>
		protected override void OnIsValid ( MessageList messageList )
		{
		}

		#endregion

	}
}
