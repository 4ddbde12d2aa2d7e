/*
 * Holds a test class record together with its rows of test cycles, and validates them as a whole.
 * The scalar properties use guarded setters that raise the changing and changed notifications only
 * when the value really differs. OnIsValid checks the rows against the header and against each
 * other, adding to the shared MessageList, then hands off to ControllaDuplicatiOpzioni for the
 * per-flag uniqueness checks. Every check enumerates RigheCicliCollaudo, so it must be assigned
 * before validation runs.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class ClasseCollaudiEntity : AbstractCardEntity
	{
		#region Private Members

		private int mIdClasseCollaudo;
		private string mCodClasse;
		private string mDescrizione;
		/// <summary>
		/// Must be non-blank whenever any row has the ingresso, versamento or reso flag set;
		/// OnIsValid tests it with IsNullOrWhiteSpace, so a value of only spaces fails too.
		/// </summary>
		private string mDepositoAccettazione;
		#endregion

		#region Constructor

		/// <summary>
		/// Inizializza una nuova istanza della classe <see cref="ClasseCollaudiEntity"/>.
		/// </summary>
		public ClasseCollaudiEntity()
			: base()
		{
		}

		#endregion

		#region Public properties

		[DataMember]
		[Column( Name = "IdClasseCollaudo" )]
		public int IdClasseCollaudo
		{
			get
			{
				return mIdClasseCollaudo;
			}

			set
			{
				if( mIdClasseCollaudo != value )
				{
					RaiseNotifyPropertyChanging( "IdClasseCollaudo" );
					mIdClasseCollaudo = value;
					RaiseNotifyPropertyChanged( "IdClasseCollaudo" );
				}
			}
		} // public property IdClasseCollaudo
		
		[DataMember]
		[Column( Name = "CodClasse" )]
		public string CodClasse
		{
			get
			{
				return mCodClasse;
			}

			set
			{
				if( mCodClasse != value )
				{
					RaiseNotifyPropertyChanging( "CodClasse" );
					mCodClasse = value;
					RaiseNotifyPropertyChanged( "CodClasse" );
				}
			}
		} // public property CodClasse

		/// <summary>
		/// The only property in this class marked Required; OnIsValid does not check it itself.
		/// </summary>
		[DataMember]
		[Required]
		[Column( Name = "Descrizione" )]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}

			set
			{
				if( mDescrizione != value )
				{
					RaiseNotifyPropertyChanging( "Descrizione" );
					mDescrizione = value;
					RaiseNotifyPropertyChanged( "Descrizione" );
				}
			}
		} // public property Descrizione

		[DataMember]
		[Column( Name = "DepositoAccettazione" )]
		public string DepositoAccettazione
		{
			get
			{
				return mDepositoAccettazione;
			}

			set
			{
				if( mDepositoAccettazione != value )
				{
					RaiseNotifyPropertyChanging( "DepositoAccettazione" );
					mDepositoAccettazione = value;
					RaiseNotifyPropertyChanged( "DepositoAccettazione" );
				}
			}
		} // public property DepositoAccettazione
		
		[DataMember]
		public bool AbilitaGestioneDateValidita { get; set; }
		
		/// <summary>
		/// Auto-property with no Column mapping and no change notification; it is the collection
		/// that all validation in this class reads.
		/// </summary>
		[DataMember]
		public ObservableSlave1N<RigaCicliCollaudo> RigheCicliCollaudo { get; set; }
		
		#endregion

		#region Overridables

		/// <summary>
		/// Mette in atto le regole di validazione dell'entity.
		/// </summary>
		/// <param name="messageList">Collezione di messaggi da aggiornare.</param>
		protected override void OnIsValid( MessageList messageList )
		{
			// Only the first row whose two module ids are equal is reported, so fixing it may
			// reveal another row on the next validation.
			RigaCicliCollaudo rg = RigheCicliCollaudo.FirstOrDefault( a => a.IdModuloFornitura == a.IdModuloCampione );
			if( rg != null )
			{
				messageList.Add( new MessageItem( string.Format( "Il modulo fornitura e il modulo campionatura non possono coincidere sulla riga {0}", rg.NrRiga ), -1 ) );
			}
			if( RigheCicliCollaudo.Any( a => a.ControlloIngresso || a.ControlloVersamento || a.ControlloReso )
				&& string.IsNullOrWhiteSpace( DepositoAccettazione ) )
			{
				messageList.Add( new MessageItem( "Deposito di Accettazione obbligatorio", -1 ) );
			}
			// IsNullOrEmpty is used here, so a category made only of spaces passes this check,
			// unlike the whitespace test on DepositoAccettazione.
			RigaCicliCollaudo tmp = RigheCicliCollaudo.Where( a => a.ControlloProduzione
										   && string.IsNullOrEmpty( a.CodCategoriaFasiCollaudo ) ).FirstOrDefault();
			if( tmp != null )
			{
				messageList.Add( new MessageItem( string.Format( "Categoria Fasi Collaudo obbligatoria sulla riga {0}", tmp.NrRiga ), -1 ) );
			}

			ControllaDuplicatiOpzioni( messageList );

		}

		private void ControllaDuplicatiOpzioni( MessageList messageList )
		{
			short nrIng = 0;
			short nrVers = 0;
			short nrReso = 0;

			RowValidations val = new RowValidations();

			foreach( var item in RigheCicliCollaudo )
			{
				if( item.ControlloIngresso )
				{
					nrIng++;
				}
				if( item.ControlloVersamento )
				{
					nrVers++;
				}
				if( item.ControlloReso )
				{
					nrReso++;
				}

			}

			// Groups rows by category code and counts the groups where more than one row has a
			// non-blank code; for codes A, A, B and null the A group counts 2, so duplicateMod is
			// 1. The ControlloProduzione flag is not consulted here.
			int duplicateMod = RigheCicliCollaudo.GroupBy( t => t.CodCategoriaFasiCollaudo ).Select( t => new { Value = t.Count( u => !string.IsNullOrWhiteSpace( u.CodCategoriaFasiCollaudo ) ) } ).Where( a => a.Value > 1 ).Count();

			if( RigheCicliCollaudo.Count > 0 )
			{
				// The rule for rows with none of the four flags set is only collected in val here;
				// it is applied at the end, after the duplicate messages.
				val.Add( new RowValidation<RigaCicliCollaudo>
				{
					Predicate = a => !a.ControlloIngresso && !a.ControlloProduzione && !a.ControlloVersamento && !a.ControlloReso,
					Message = ( row, pos ) => new MessageItem( "Riga: {0} - Impostare il tipo di controllo ", -1, MessageType.Error, pos )
				} );
			}

			// A count above one means two or more rows share the flag; for example, two rows with
			// ControlloIngresso give nrIng 2 and one message.
			if( nrIng > 1 )
			{
				messageList.Add( new MessageItem( "Controllo in ingresso duplicato", -1 ) );
			}
			if( duplicateMod >= 1 )
			{
				messageList.Add( new MessageItem( "Controllo in produzione duplicato", -1 ) );
			}
			if( nrVers > 1 )
			{
				messageList.Add( new MessageItem( "Controllo in versamento duplicato", -1 ) );
			}
			if( nrReso > 1 )
			{
				messageList.Add( new MessageItem( "Controllo in reso duplicato", -1 ) );
			}
			RigheCicliCollaudo.CheckValidationRules( val, messageList );
		}
		#endregion
	}
}
