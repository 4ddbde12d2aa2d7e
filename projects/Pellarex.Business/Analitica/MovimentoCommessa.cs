/*
 * Declares two subclasses of the commessa movement. MovimentoCommessaScollegatoEntity adds only
 * the integer references IdSAL and IdMovimentoCostoAcquisto. MovimentoCommessaCollegatoEntity adds
 * NumeroDocumento, a Scostamento amount, TotaleImportoVB and the MovMagScollegato flag. On the
 * second type, CalcolaScostamento derives Scostamento from the base TotMovimento and
 * TotaleImportoVB for selected linked document types. SplitRigaMovimento appends a field-by-field
 * copy of an existing row and marks the movement as manual. Both subclasses keep the base pattern
 * of notifying only when a value actually changes.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MovimentoCommessaScollegatoEntity : MovimentoAnaliticoCommessaEntity
	{
		#region Properties
		#region Fields

		private int mIdSAL;

		private int mIdMovimentoCostoAcquisto;
		#endregion

		#region IdSAL
		/// <summary>
		/// Both ids start at the int default 0. They are serialized and column-mapped but carry
		/// NoTemplate.
		/// </summary>
		[DataMember]
		[NoTemplate]
		[Column(Name = "IdSAL")]
		public int IdSAL
		{
			get { return mIdSAL; }
			set
			{
				if (mIdSAL != value)
				{
					RaiseNotifyPropertyChanging( "IdSAL" );
					mIdSAL = value;
					RaiseNotifyPropertyChanged( "IdSAL" );
				}
			}
		}
		#endregion
		#region IdMovimentoCostoAcquisto
		[DataMember]
		[NoTemplate]
		[Column(Name = "IdMovimentoCostoAcquisto")]
		public int IdMovimentoCostoAcquisto
		{
			get { return mIdMovimentoCostoAcquisto; }
			set
			{
				if (mIdMovimentoCostoAcquisto != value)
				{
					RaiseNotifyPropertyChanging( "IdMovimentoCostoAcquisto" );
					mIdMovimentoCostoAcquisto = value;
					RaiseNotifyPropertyChanged( "IdMovimentoCostoAcquisto" );
				}
			}
		}
		#endregion
		#endregion Properties
	}
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MovimentoCommessaCollegatoEntity : MovimentoAnaliticoCommessaEntity
	{
		#region Fields
		private string mNumeroDocumento;
		private decimal mScostamento;
		#endregion Fields
		#region Constructors
		public MovimentoCommessaCollegatoEntity()
			: base()
		{
		}
		#endregion Constructors

		#region NumeroDocumento
		/// <summary>
		/// This overrides the base NumeroDocumento with its own backing field and column mapping,
		/// and declares no DataMember of its own.
		/// </summary>
		[Column(Name = "NumeroDocumento")]
		public override string NumeroDocumento
		{
			get { return mNumeroDocumento; }
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging( "NumeroDocumento" );
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged( "NumeroDocumento" );
				}
			}
		}
		#endregion

		#region Scostamento
		[DataMember(Name = "MAComC1")]
    public decimal Scostamento
		{
			get { return mScostamento; }
			set
			{
				if (mScostamento != value)
				{
					RaiseNotifyPropertyChanging( "Scostamento" );
					mScostamento = value;
					RaiseNotifyPropertyChanged( "Scostamento" );
				}
			}
		}
		#endregion

		#region TotaleImportoVB
		/// <summary>
		/// TotaleImportoVB and MovMagScollegato are plain auto-properties that raise no change
		/// notification. CalcolaScostamento reads both, so set them before calling it.
		/// </summary>
		[DataMember(Name = "MAComC2")]
		[Column(Name = "TotImportoVB")]
		public decimal TotaleImportoVB { get; set; }
		#endregion

		#region MovMagScollegato
		[ DataMember(Name = "MAComC3")]
		[Column(Name = "MovMagScollegato")]
		public bool MovMagScollegato { get; set; }
		#endregion

		#region Methods
		#region CalcolaScostamento
		/// <summary>
		/// Scostamento is assigned only for the three linked types tested; for any other type the
		/// previous value stays. Because &amp;&amp; binds tighter than ||, MovMagScollegato gates
		/// only the ResoPostProduzione case, and the other two types are computed regardless of the
		/// flag. Example: TotMovimento 1000 and TotaleImportoVB 850 give Scostamento 150, while 800
		/// against 850 gives -50.
		/// </summary>
		public void CalcolaScostamento()
		{
			if (TipoDocumentoCollegato == TipologiaDocumento.ChiusuraOrdineProduzione ||
				TipoDocumentoCollegato == TipologiaDocumento.Variazione1Commessa ||
				TipoDocumentoCollegato == TipologiaDocumento.ResoPostProduzione && MovMagScollegato)
			{
				Scostamento = TotMovimento - TotaleImportoVB;
			}
		}
		#endregion CalcolaScostamento

		#region SplitRigaMovimento
		/// <summary>
		/// The source row stays in the collection unchanged, so copied Quantita and Ore appear
		/// twice unless the caller adjusts one of the rows. The copy keeps the same NrRiga and
		/// LinkIdRiga. Fields not assigned here, such as TipoRipartoCommessa, keep whatever
		/// CreateRow gave the new row.
		/// </summary>
		public void SplitRigaMovimento(RigaMovimentoAnaliticoCommessa rigaDaSplittare)
		{
			RigaMovimentoAnaliticoCommessa rigaMovimento = RigheMovimentoAnalitico.CreateRow();

			// This is set on every call before any field is copied, whether or not the row ends up
			// added.
			MovimentoManuale = true;

			rigaMovimento.Articolo					= rigaDaSplittare.Articolo;
			rigaMovimento.CategoriaMerceologica		= rigaDaSplittare.CategoriaMerceologica;
			rigaMovimento.CodCommessa				= rigaDaSplittare.CodCommessa;
			rigaMovimento.CodContoAnalitico			= rigaDaSplittare.CodContoAnalitico;
			rigaMovimento.DescrizioneContoAnalitico = rigaDaSplittare.DescrizioneContoAnalitico;
			rigaMovimento.CodLineaProdotto			= rigaDaSplittare.CodLineaProdotto;
			rigaMovimento.CodSottocommessa			= rigaDaSplittare.CodSottocommessa;
			rigaMovimento.CodUnitaBusiness			= rigaDaSplittare.CodUnitaBusiness;
			rigaMovimento.CodUnitaMisura			= rigaDaSplittare.CodUnitaMisura;
			rigaMovimento.Commento					= rigaDaSplittare.Commento;
			rigaMovimento.CostoUnitario				= rigaDaSplittare.CostoUnitario;
			rigaMovimento.IdMovimentoAnalitico		= rigaDaSplittare.IdMovimentoAnalitico;
			rigaMovimento.LavorazioneEsterna		= rigaDaSplittare.LavorazioneEsterna;
			rigaMovimento.LavorazioneInterna		= rigaDaSplittare.LavorazioneInterna;
			rigaMovimento.LinkIdRigaPrimaNota		= rigaDaSplittare.LinkIdRigaPrimaNota;
			rigaMovimento.Macchina					= rigaDaSplittare.Macchina;
			rigaMovimento.NrRiga					= rigaDaSplittare.NrRiga;
			rigaMovimento.Operaio					= rigaDaSplittare.Operaio;
			rigaMovimento.Ore						= rigaDaSplittare.Ore;
			rigaMovimento.Quantita					= rigaDaSplittare.Quantita;
			rigaMovimento.Ruolo						= rigaDaSplittare.Ruolo;
            
			rigaMovimento.LinkIdRiga				= rigaDaSplittare.LinkIdRiga;
			rigaMovimento.DataCompetenza			= rigaDaSplittare.DataCompetenza;
			rigaMovimento.TipoMovimento				= rigaDaSplittare.TipoMovimento;

			// The row is appended only after every field is set, so the collection receives it
			// fully populated.
			RigheMovimentoAnalitico.Add(rigaMovimento);
	
		}
		#endregion SplitRigaMovimento
		#endregion Methods
	}
}
