/*
 * Holds one CRM group record as a data-contract entity whose properties map to named columns: a
 * group code, a required description and a NoCanc flag. Each setter raises the changing notice,
 * stores the value, then raises the changed notice. It does this only when the new value differs
 * from the stored one.
 */
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
	[System.Runtime.Serialization.DataContractAttribute ( Namespace = "http://www.pellarex.it/entity" )]
	public class GruppiCRMEntity : AbstractCardEntity
	{

		#region Proprietà pubblica

		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "NoCanc" )]
		public bool NoCanc
		{
			get
			{
				return this.mNoCanc;
			}
			set
			{
				if ( this.mNoCanc != value )
				{
					this.RaiseNotifyPropertyChanging ( "NoCanc" );
					this.mNoCanc = value;
					this.RaiseNotifyPropertyChanged ( "NoCanc" );
				}
			}
		}
		private bool mNoCanc;


		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "CodiceGruppo" )]
		public string Gruppo
		{
			get
			{
				return this.mGruppo;
			}
			set
			{
				// String != compares contents, so assigning an equal string, or null over null,
				// leaves the field alone and notifies no listener.
				if ( this.mGruppo != value )
				{
					this.RaiseNotifyPropertyChanging ( "Gruppo" );
					this.mGruppo = value;
					this.RaiseNotifyPropertyChanged ( "Gruppo" );
				}
			}
		}
		private string mGruppo;


		[System.Runtime.Serialization.DataMember ( )]
		[Pellarex.EstroAF.RequiredAttribute ( )]
		[Pellarex.EstroAF.ColumnAttribute ( Name = "DescrizioneGruppo" )]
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

		#region Spostati da GruppiCRMEntity (generato)
		/// <summary>
		/// Adds no entries to messageList; the Required marker on Descrizione is the only
		/// validation hint this class declares.
		/// </summary>
		protected override void OnIsValid ( MessageList messageList )
		{
		}

		#endregion

	}
}
