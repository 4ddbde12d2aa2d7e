/*
 * Holds the header values of a linked analytic commessa movement: totals, dates, registration
 * number, reason code, split type, sign, source document and a manual flag. Every property pairs a
 * private backing field with a setter that compares the new value with the stored one. Only when
 * they differ does the setter raise a changing notification, store the value and raise a changed
 * notification. Most properties are serialized under short names TMACom01 to TMACom13 and carry a
 * Column attribute. ScostamentoVB and MovimentoVB have neither, so they are serialized under their
 * own names. MovimentoAnaliticoComEntity writes MovimentoVB, ScostamentoVB and MovimentoManuale
 * through this header.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class TestaMovimentoAnaliticoComCollegatoEntity : AbstractUpdatableEntity
	{
		private decimal mScostamentoVB;
		private decimal mMovimentoVB;
		private int mIdMovCommessa;
		private string mCodCausale;
		private TipoRipartoAnalitico mTipoRipartizione;
		private Segno mSegno;
		/// <summary>
		/// DateTime is a value type, so these fields hold DateTime.MinValue until assigned; the int
		/// fields start at 0.
		/// </summary>
		private DateTime mDataCompetenza;
		private DateTime mDataRegistrazione;
		private int mNrRegistrazione;
		private string mCommento;
		private TipologiaDocumento mTipoDocumento;
		private int mIdDoc;
		private decimal mTotaleImportoVB;
		private string mClasseNumerazione;
		private bool mMovimentoManuale;

		/// <summary>
		/// Unlike the properties from IdMovCommessa on, this DataMember has no Name and there is no
		/// Column attribute.
		/// </summary>
		[DataMember]
		public decimal ScostamentoVB
		{
			get { return mScostamentoVB; }
			set
			{
				// Decimal comparison is by value, so replacing 1.0 with 1.00 counts as no change
				// and raises nothing.
				if (mScostamentoVB != value)
				{
                    // The changing event fires before the field is written and the changed event
                    // after it, so listeners see the old value first, then the new one.
                    RaiseNotifyPropertyChanging("ScostamentoVB");
					mScostamentoVB = value;
                    RaiseNotifyPropertyChanged("ScostamentoVB");
                }
            }
		}
		[DataMember]
		public decimal MovimentoVB
		{
			get { return mMovimentoVB; }
			set
			{
				if (mMovimentoVB != value)
				{
                    RaiseNotifyPropertyChanging("MovimentoVB");
					mMovimentoVB = value;
                    RaiseNotifyPropertyChanged("MovimentoVB");
                }
            }
		}
        /// <summary>
        /// Serialized as TMACom01 rather than under the property name; here the Column name matches
        /// the property.
        /// </summary>
        [DataMember(Name = "TMACom01")]
        [Column(Name = "IdMovCommessa")]
        public int IdMovCommessa
        {
            get { return mIdMovCommessa; }
            set
            {
                if (mIdMovCommessa != value)
                {
                    RaiseNotifyPropertyChanging("IdMovCommessa");
                    mIdMovCommessa = value;
                    RaiseNotifyPropertyChanged("IdMovCommessa");
                }
            }
        }
        [DataMember(Name = "TMACom02")]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set
            {
                // String inequality compares contents, so an equal string from another instance
                // raises nothing, while null and the empty string count as different.
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        [DataMember(Name = "TMACom03")]
        [Column(Name = "TipoRipartizione")]
        public TipoRipartoAnalitico TipoRipartizione
        {
            get { return mTipoRipartizione; }
            set
            {
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging("TipoRipartizione");
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged("TipoRipartizione");
                }
            }
        }
        [DataMember(Name = "TMACom04")]
        [Column(Name = "Segno")]
        public Segno Segno
        {
            get { return mSegno; }
            set
            {
                if (mSegno != value)
                {
                    RaiseNotifyPropertyChanging("Segno");
                    mSegno = value;
                    RaiseNotifyPropertyChanged("Segno");
                }
            }
        }
        /// <summary>
        /// The Column name DataComp differs from the property name, as do DataReg, NrReg and Classe
        /// for DataRegistrazione, NrRegistrazione and ClasseNumerazione.
        /// </summary>
        [DataMember(Name = "TMACom05")]
        [Column(Name = "DataComp")]
        public DateTime DataCompetenza
        {
            get { return mDataCompetenza; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // counts as equal and raises no notification.
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }
        [DataMember(Name = "TMACom06")]
        [Column(Name = "DataReg")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        [DataMember(Name = "TMACom07")]
        [Column(Name = "NrReg")]
        public int NrRegistrazione
        {
            get { return mNrRegistrazione; }
            set
            {
                if (mNrRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("NrRegistrazione");
                    mNrRegistrazione = value;
                    RaiseNotifyPropertyChanged("NrRegistrazione");
                }
            }
        }
        /// <summary>
        /// StringLen(50) is the only length attribute in this class; the setter itself does not
        /// check length and stores a longer value as given.
        /// </summary>
        [DataMember(Name = "TMACom08")]
        [Column(Name = "Commento")]
        [StringLen(50)]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        [DataMember(Name = "TMACom09")]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        [DataMember(Name = "TMACom10")]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        /// <summary>
        /// MovimentoAnaliticoComEntity copies this total into ScostamentoVB when it clears all
        /// rows.
        /// </summary>
        [DataMember(Name = "TMACom11")]
        [Column(Name = "TotaleImportoVB")]
        public decimal TotaleImportoVB
        {
            get { return mTotaleImportoVB; }
            set
            {
                if (mTotaleImportoVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImportoVB");
                    mTotaleImportoVB = value;
                    RaiseNotifyPropertyChanged("TotaleImportoVB");
                }
            }
        }
        [DataMember(Name = "TMACom12")]
        [Column(Name = "Classe")]
        public string ClasseNumerazione
        {
            get { return mClasseNumerazione; }
            set
            {
                if (mClasseNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseNumerazione");
                    mClasseNumerazione = value;
                    RaiseNotifyPropertyChanged("ClasseNumerazione");
                }
            }
        }
        /// <summary>
        /// MovimentoAnaliticoComEntity.SplitRigaMovimento sets this to true, and nothing in this
        /// class sets it back to false.
        /// </summary>
        [DataMember(Name = "TMACom13")]
        [Column(Name = "MovimentoManuale")]
        public bool MovimentoManuale
        {
            get { return mMovimentoManuale; }
            set
            {
                // Only a switch between true and false raises the notifications; writing the
                // current value again is ignored.
                if (mMovimentoManuale != value)
                {
                    RaiseNotifyPropertyChanging("MovimentoManuale");
                    mMovimentoManuale = value;
                    RaiseNotifyPropertyChanged("MovimentoManuale");
                }
            }
        }
    }
}
