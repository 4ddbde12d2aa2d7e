/*
 * Holds one ticket type as data members: its code in CodTipologiaTicket, a required description,
 * and a product-type code in CodTipologiaProdotto. Each raises changing and changed notices around
 * a real change. RigaAttivitaTicket maps its TipologiaTicket to the same CodTipologiaTicket column
 * name.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[System.Runtime.Serialization.DataContractAttribute ( Namespace = "http://www.pellarex.it/entity" )]
	public class TipologieTicketEntity : AbstractCardEntity
	{

		#region Proprietà pubblica

		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.NoTemplateAttribute ]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodTipologiaTicket" )]
		public string TipologiaTicket
		{
			get
			{
				return this.mTipologiaTicket;
			}
			set
			{
				if ( this.mTipologiaTicket != value )
				{
					this.RaiseNotifyPropertyChanging ( "TipologiaTicket" );
					this.mTipologiaTicket = value;
					this.RaiseNotifyPropertyChanged ( "TipologiaTicket" );
				}
			}
		}
		private string mTipologiaTicket;


		/// <summary>
		/// Required with Title "Descrizione", the only property in this class marked as required.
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


		/// <summary>
		/// Unlike Descrizione it has no Required marker, so the declarations here accept a null or
		/// empty product-type code.
		/// </summary>
		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodTipologiaProdotto" )]
		public string TipologiaProdotto
		{
			get
			{
				return this.mTipologiaProdotto;
			}
			set
			{
				if ( this.mTipologiaProdotto != value )
				{
					this.RaiseNotifyPropertyChanging ( "TipologiaProdotto" );
					this.mTipologiaProdotto = value;
					this.RaiseNotifyPropertyChanged ( "TipologiaProdotto" );
				}
			}
		}
		private string mTipologiaProdotto;

		#endregion

		#region Spostati da TipologieTicketEntity (generato)
		/// <summary>
		/// Adds nothing to messageList; the Required marker on Descrizione is the only validation
		/// hint declared here.
		/// </summary>
		protected override void OnIsValid ( MessageList messageList )
		{
		}

		#endregion

	}
}
