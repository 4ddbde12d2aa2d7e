/*
 * Holds a production connector configuration, identified by IdConfigurazione, with its rows kept
 * in the RigheViste collection. OnIsValid validates the rows: it builds row rules, checks them
 * over the collection, then adds an error when a view name appears on more than one row. It adds
 * all problems to the caller's MessageList instead of throwing.
 */
namespace Pellarex.ProduzioneAvanzata
{
	using Pellarex.EstroAF;
	using Pellarex.ProduzioneAvanzata;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ConfigurazioneConnettoreProduzioneEntity : AbstractCardEntity
	{
		#region Fields

		private Int32 mIdConfigurazione;

		#endregion

		public ConfigurazioneConnettoreProduzioneEntity ()
		{
		}

		#region Properties

		[DataMember(Name = "C1")]
		[Column( Name = "IdConfigurazione" )]
		public Int32 IdConfigurazione
		{
			get
			{
				return this.mIdConfigurazione;
			}
			set
			{
				// Changing is raised before the field is written and Changed after it. Assigning
				// the same value raises neither.
				if (this.mIdConfigurazione != value)
				{
					this.RaiseNotifyPropertyChanging( "IdConfigurazione" );
					this.mIdConfigurazione = value;
					this.RaiseNotifyPropertyChanged( "IdConfigurazione" );
				}
			}
		}

		#endregion

		[DataMember]
		public ObservableSlave1N < RigaConfigurazioneConnettoreProduzione > RigheViste { get; set; }

		#region Validation methods

		protected override void OnIsValid ( MessageList messageList )
		{
			// The rules are checked per row, and each one that matches adds its own warning. A row
			// can therefore collect several messages.
			RowValidations rules = new RowValidations();
			rules.Add( new RowValidation<RigaConfigurazioneConnettoreProduzione>()
			{
				Predicate = a => a.TipoComando == Pellarex.Enum.TipoComandoProduzione.Undef,
				Message = ( row, pos ) => new MessageItem( "Riga: {0} - Impostare il Tipo Comando di Produzione.", -1, "RigheViste", MessageType.Warning, pos )
			} ) ;

			rules.Add( new RowValidation<RigaConfigurazioneConnettoreProduzione>()
			{
				Predicate = a => string.IsNullOrWhiteSpace( a.NomeVista ),
				Message = ( row, pos ) => new MessageItem( "Riga: {0} - Impostare il Nome Vista.", -1, "RigheViste", MessageType.Warning, pos )
			} ) ;

			// This rule fires only when both type and name are set. For example, a row with no
			// type and no frequency gets only the type warning, not a third one about frequency.
			rules.Add( new RowValidation<RigaConfigurazioneConnettoreProduzione>()
			{
				Predicate = a => a.TipoComando != Pellarex.Enum.TipoComandoProduzione.Undef && !string.IsNullOrWhiteSpace( a.NomeVista ) && a.Frequency == Pellarex.Enum.FrequenzaConnettoreProduzione.Undef,
				Message = ( row, pos ) => new MessageItem( "Riga: {0} - Impostare la Frequenza.", -1, "RigheViste", MessageType.Warning, pos )
			} ) ;
			this.RigheViste.CheckValidationRules( rules, messageList );

			// This runs after the row rules, so duplicate names are reported even when those rows
			// also have warnings.
			this.RigheViste.CheckDuplicatedValueRule( "NomeVista", new MessageItem( "La vista è duplicata", -1 ), messageList );
		}

		public bool CheckUpdate ( MessageList messageList )
		{
			MessageList tmp = new MessageList();

			messageList.AddRange( tmp );

			return (tmp.Count == 0);
		}
		#endregion
	}
}
