/*
 * Defines the commessa analytic movement, which adds header codes and a collection of
 * RigaMovimentoAnaliticoCommessa rows to MovimentoAnaliticoEntity. Each backed property compares
 * the new value with its field. Only on a change does it call RaiseNotifyPropertyChanging, store
 * the value and then call RaiseNotifyPropertyChanged. OnIsValid writes errors into the caller's
 * MessageList instead of throwing: it checks the row count first and then per-row rules.
 * TipoDocumento is fixed to MovimentoCommessa, and GetRigheMovimentoAnalitico hands the rows to
 * the base type as a non-generic IList.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MovimentoAnaliticoCommessaEntity : MovimentoAnaliticoEntity
	{
		private string mClasse;
		private int mIdDocumento;
		private string mCodCausale;
		private TipoRegistro mTipoRegistro;
		private string mCodCommessa;
		private string mCodSottocommessa;

		#region Constructors
		public MovimentoAnaliticoCommessaEntity()
			: base()
		{
		}
		#endregion Constructors

		#region Classe
		[RequiredAttribute( Title = "Classe numerazione movimento analitico per Commessa collegato" ),Column(Name = "Classe")]
		public override string Classe
		{
			get
			{ return mClasse; }
			set
			{
				// String inequality compares by value, so assigning an equal string held in a
				// different instance raises neither call.
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		#endregion Classe
	
		#region IdDocumento
		/// <summary>
		/// This property maps to the IdMovCommessa column rather than to a column named after
		/// itself. It carries no DataMember, so the data contract serializer leaves it out.
		/// </summary>
		[NoTemplate]
		[IgnorePropertyInXML]
		[Column(Name = "IdMovCommessa")]
		public override int IdDocumento
		{
			get { return mIdDocumento; }
			set
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging( "IdDocumento" );
					mIdDocumento = value;
					RaiseNotifyPropertyChanged( "IdDocumento" );
				}
			}
		}
		#endregion


		#region CodCausale
		/// <summary>
		/// The serialized name is a short alias distinct from both the property name and the Column
		/// name, so wire payloads and database columns use different names.
		/// </summary>
		[DataMember(Name ="MACom1")]
		[Required]
		[Column( Name = "CodCausale" )]
		public string CodCausale
		{
			get { return mCodCausale; }
			set
			{
				if (mCodCausale != value)
				{
					RaiseNotifyPropertyChanging( "CodCausale" );
					mCodCausale = value;
					RaiseNotifyPropertyChanged( "CodCausale" );
				}
			}
		}
		#endregion
		#region TipoRegistro

		/// <summary>
		/// Sets and gets the TipoRegistro property.
		/// </summary>
		[DataMember(Name = "MACom3")]
		[Column( Name = "TipoRegistro" )]
		public TipoRegistro TipoRegistro
		{
			get { return mTipoRegistro; }
			set
			{
				if (mTipoRegistro != value)
				{
					RaiseNotifyPropertyChanging( "TipoRegistro" );
					mTipoRegistro = value;
					RaiseNotifyPropertyChanged( "TipoRegistro" );
				}
			}
		}
		#endregion
		#region CodCommessa

		/// <summary>
		/// Sets and gets the CodCommessa property.
		/// </summary>
		[ DataMember(Name = "MACom4")]
		[Column( Name = "CodCommessa" )]
		public string CodCommessa
		{
			get { return mCodCommessa; }
			set
			{
				if (mCodCommessa != value)
				{
					RaiseNotifyPropertyChanging( "CodCommessa" );
					mCodCommessa = value;
					RaiseNotifyPropertyChanged( "CodCommessa" );
				}
			}
		}

		#endregion
		#region CodSottocommessa

		/// <summary>
		/// Sets and gets the CodSottocommessa property.
		/// </summary>
		[DataMember(Name = "MACom5")]
		[Column( Name = "CodSottocommessa" )]
		public string CodSottocommessa
		{
			get { return mCodSottocommessa; }
			set
			{
				if (mCodSottocommessa != value)
				{
					RaiseNotifyPropertyChanging( "CodSottocommessa" );
					mCodSottocommessa = value;
					RaiseNotifyPropertyChanged( "CodSottocommessa" );
				}
			}
		}
		#endregion

		/// <summary>
		/// An empty row list passes only when State is Deleted. Otherwise one message is added and
		/// the method returns before any row rule runs, so a new movement with zero rows yields
		/// exactly that single message.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			if (RigheMovimentoAnalitico.Count == 0 && State != Pellarex.EstroAF.EntityState.Deleted)
			{
				messageList.Add( new MessageItem( "Non è possibile inserire movimenti analitici senza righe", -1 ) );
				return;
			}

			// Every row is checked for a commessa code. A conto analitico rule is also added in
			// both branches below, and only its message changes.
			RowValidations validations = new RowValidations();

			validations.Add(new RowValidation<RigaMovimentoAnaliticoCommessa>
			{
				Predicate = a => string.IsNullOrWhiteSpace( a.CodCommessa ),
				Message = ( row, pos ) => new MessageItem( "Movimento Analitico per commessa riga: {0} - Impostare la commessa", -1, MessageType.Error, pos ),
			});

			// Both branches use the same predicate. For a linked ScostamentoAnalitico document,
			// the message also passes row.AnagraficaLavorazioni as an extra argument after pos.
			if (TipoDocumentoCollegato != Pellarex.Enum.TipologiaDocumento.ScostamentoAnalitico)
			{
				validations.Add(new RowValidation<RigaMovimentoAnaliticoCommessa>
				{
					Predicate = a => string.IsNullOrWhiteSpace( a.CodContoAnalitico ),
					Message = ( row, pos ) => new MessageItem( "Movimento Analitico per commessa riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos ),
				});
			}
			else
			{
				validations.Add(new RowValidation<RigaMovimentoAnaliticoCommessa>
				{
					Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico),
					Message = (row, pos) => new MessageItem("Movimento Analitico per commessa riga: {0} - Impostare il conto analitico per l'avanzamento fasi della lavorazione '{1}'", -1, MessageType.Error, pos, row.AnagraficaLavorazioni),
				});
			}

			// Passes the collected rules and the caller's messageList to the row collection for
			// checking.
			RigheMovimentoAnalitico.CheckValidationRules( validations, messageList );
		}

		#region RigheMovimentoAnalitico
		/// <summary>
		/// This auto-property raises no change notification. OnIsValid and
		/// GetRigheMovimentoAnalitico read it without a null check, so it must be assigned before
		/// either is called.
		/// </summary>
		[DataMember(Name ="MACom2")]
		public ObservableSlave1N<RigaMovimentoAnaliticoCommessa> RigheMovimentoAnalitico { get; set; }
		public override IList GetRigheMovimentoAnalitico()
		{
			return RigheMovimentoAnalitico;
		}
		#endregion
		#region DettaglioMovimenti
		[DataMember]
		public bool DettaglioMovimenti { get; set; }
		#endregion
		#region TipoDocumento
		/// <summary>
		/// The value is fixed for this class; validation branches on the separate
		/// TipoDocumentoCollegato instead.
		/// </summary>
		public override TipologiaDocumento TipoDocumento
		{
			get
			{
				return TipologiaDocumento.MovimentoCommessa;
			}
		}
		#endregion
		#region MovimentoAnaliticoDettagliato
		[DataMember]
		public bool MovimentoAnaliticoDettagliato { get; set; }
		#endregion

		/// <summary>
		/// Like DettaglioMovimenti and MovimentoAnaliticoDettagliato, this is serialized but has no
		/// Column mapping and raises no change notification.
		/// </summary>
		[DataMember]
		public int IdDocOrdineProduzione { get; set; }
	}
}
