/*
 * Holds one serializable card record with a code, a description, a split type, a prefill sign and
 * two flags. Each mapped property writes through the same setter pattern: it calls the base
 * class's changing hook, stores the value, then calls the changed hook. All three steps are
 * skipped when the new value equals the stored one.
 */
using Pellarex.EstroAF;


namespace Pellarex.Analitica
{
	/// <summary>
	/// DataContract marks the type for DataContractSerializer, which serializes only the members
	/// tagged DataMember, under the given XML namespace.
	/// </summary>
	[System.Runtime.Serialization.DataContract(Namespace = "http://www.vendor.example/entity")]
	public class CausaliAnaMovCommesseEntity : AbstractCardEntity
	{
		private string mCodiceCausale;

		private string mDescrizione;

		private Enum.TipoRipartoAnalitico mTipoRipartizione;

		private Enum.Segno mSegnoPrecompilazione;

		private bool mGeneraMovimentoCentroDiCosto;

		private bool mGeneraMovimentoCommessa;

		public CausaliAnaMovCommesseEntity()
		{
			// This assignment goes through the setter, so the change hooks already run during
			// construction, unless Positivo is the enum's default value that the fresh field
			// already holds.
			this.SegnoPrecompilazione = Enum.Segno.Positivo;
		}

		/// <summary>
		/// This override appends nothing to messageList.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
		}

		[System.Runtime.Serialization.DataMember]

		[StringLen(20)]

		[ColumnAttribute(Name = "CodCausale")]

		#region

		public string CodiceCausale
		{
			get
			{
				return this.mCodiceCausale;
			}
			set
			{
				// String != compares ordinally and treats null and "" as different, so replacing
				// null with an empty string still fires both hooks.
				if (this.mCodiceCausale != value)
				{
					this.RaiseNotifyPropertyChanging("CodiceCausale");
					this.mCodiceCausale = value;
					this.RaiseNotifyPropertyChanged("CodiceCausale");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[RequiredAttribute]
		[ColumnAttribute(Name = "Descrizione")]
		#region

		public string Descrizione
		{
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "TipoRipartizione")]
		#region

		public Enum.TipoRipartoAnalitico TipoRipartizione
		{
			get
			{
				return this.mTipoRipartizione;
			}
			set
			{
				if (this.mTipoRipartizione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoRipartizione");
					this.mTipoRipartizione = value;
					this.RaiseNotifyPropertyChanged("TipoRipartizione");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "SegnoPrecompilazione")]
		#region

		public Enum.Segno SegnoPrecompilazione
		{
			get
			{
				return this.mSegnoPrecompilazione;
			}
			set
			{
				if (this.mSegnoPrecompilazione != value)
				{
					this.RaiseNotifyPropertyChanging("SegnoPrecompilazione");
					this.mSegnoPrecompilazione = value;
					this.RaiseNotifyPropertyChanged("SegnoPrecompilazione");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "GeneraMovCdc")]
		#region

		public bool GeneraMovimentoCentroDiCosto
		{
			get
			{
				return this.mGeneraMovimentoCentroDiCosto;
			}
			set
			{
				if (this.mGeneraMovimentoCentroDiCosto != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMovimentoCentroDiCosto");
					this.mGeneraMovimentoCentroDiCosto = value;
					this.RaiseNotifyPropertyChanged("GeneraMovimentoCentroDiCosto");
				}
			}
		}
		#endregion

		[System.Runtime.Serialization.DataMember]
		[ColumnAttribute(Name = "GeneraMovCom")]
		#region

		public bool GeneraMovimentoCommessa
		{
			get
			{
				return this.mGeneraMovimentoCommessa;
			}
			set
			{
				if (this.mGeneraMovimentoCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("GeneraMovimentoCommessa");
					this.mGeneraMovimentoCommessa = value;
					this.RaiseNotifyPropertyChanged("GeneraMovimentoCommessa");
				}
			}
		}
		#endregion

		/// <summary>
		/// This is a plain auto-property with no Column attribute, so assigning it skips the change
		/// hooks that every other property here calls.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		[NoTemplateAttribute]
		public bool CausaleMovimentata
		{
			get;
			set;
		}
	}
}
