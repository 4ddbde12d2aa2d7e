/*
 * Holds one row of cost-centre analytic movement data as a temporary-table item. It records where
 * the amount sits (centre, sub-centre, accounts, split model), its competence and registration
 * dates, the movement, row and document it belongs to, and its cost, revenue and quantity. Every
 * property wraps a private field and uses one setter pattern. When the new value differs, it calls
 * RaiseNotifyPropertyChanging, stores the value, then calls RaiseNotifyPropertyChanged, so
 * assigning an equal value again raises nothing. Column names are often literals that differ from
 * the property names, while DataMember keeps the default wire names.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMovimentiAnaliticiCruscottoCdc : AbstractTempTableItem
    {
        /// <summary>
        /// These are backing fields, and in this class each one is written only by the setter of
        /// its matching property. As a result, every change passes through the notification calls.
        /// </summary>
        private string mTipologiaDocumento;
        private string mCentroDiCosto;
        private string mDescrizioneCdc;
        private string mSottocentro;
        private string mDescrizioneSottocentro;
        private DateTime mDataCompetenza;
        private DateTime mDataRegistrazione;
        private int mIdMovimento;
        private int mIdRiga;
        private int mNrRiga;
        private int mIdDocumento;
        private string mContoAnalitico;
        private string mDescrizioneContoAnalitico;
        private string mContoContabile;
        private string mDescrizioneContoContabile;
        private string mModelloRiparto;
        private string mDescrizioneModelloRiparto;
        private TipoRipartoAnalitico mTipoRipartizione;
        private decimal mCostoVB;
        private decimal mRicavoVB;
        private string mUnitaMisura;
        private string mDescrizioneUnitaMisura;
        private int mQuantita;
        private string mCommento;
        /// <summary>
        /// mMovimentoMauale is the backing field of MovimentoManuale and is used under that name.
        /// </summary>
        private bool mMovimentoMauale;
        private TipologiaDocumento mTipoDocumentoReale;
        private int mIdDocReale;
        private TipoRegistro mTipoRegistroIva;
        private string mLineaProdotto;
        private string mLineaBusiness;
        private string mCausaleAnalitica;
        

        /// <summary>
        /// A DataMember with no Name uses the property name itself as the wire name, unlike the
        /// short names on the cached entities.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(TipologiaDocumento))]
        public string TipologiaDocumento
        {
            get => mTipologiaDocumento;
            set
            {
                // The guard uses string value equality. Assigning the same text again raises
                // nothing, while going from null to an empty string counts as a change and
                // notifies.
                if (mTipologiaDocumento != value)
                {
                    // Changing fires while the field still holds the old value, and Changed fires
                    // after the store. Swapping these steps would let handlers read the wrong
                    // value at each stage.
                    RaiseNotifyPropertyChanging(nameof(TipologiaDocumento));
                    mTipologiaDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TipologiaDocumento));
                }
            }
        }

        /// <summary>
        /// The column name is a literal, so renaming this property keeps the binding to CodCdc.
        /// Where nameof is used instead, as on IdRiga, a rename changes the mapped column too.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCdc")]
        public string CentroDiCosto
        {
            get => mCentroDiCosto;
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CentroDiCosto));
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged(nameof(CentroDiCosto));
                }
            }
        }

        /// <summary>
        /// The column literal is spelled CentrodiCosto, with a lowercase di, and the text is used
        /// exactly as written.
        /// </summary>
        [DataMember]
        [Column(Name = "CentrodiCostoDescrizione")]
        public string DescrizioneCdc
        {
            // The getter only returns the field, and no lookup fills it from CentroDiCosto. A code
            // and its description are assigned separately and can disagree if only one is updated.
            get => mDescrizioneCdc;
            set
            {
                if (mDescrizioneCdc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneCdc));
                    mDescrizioneCdc = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneCdc));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoCdc")]
        public string Sottocentro
        {
            get => mSottocentro;
            set
            {
                if (mSottocentro != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sottocentro));
                    mSottocentro = value;
                    RaiseNotifyPropertyChanged(nameof(Sottocentro));
                }
            }
        }

        [DataMember]
        [Column(Name = "SottoCentroDescrizione")]
        public string DescrizioneSottocentro
        {
            get => mDescrizioneSottocentro;
            set
            {
                if (mDescrizioneSottocentro != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneSottocentro));
                    mDescrizioneSottocentro = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneSottocentro));
                }
            }
        }

        /// <summary>
        /// DataCompetenza and DataRegistrazione are stored as separate fields, each with its own
        /// guard. Setting one never touches the other.
        /// </summary>
        [DataMember]
        [Column(Name = "DataComp")]
        public DateTime DataCompetenza
        {
            get => mDataCompetenza;
            set
            {
                // DateTime inequality compares only ticks. A value with equal ticks but a
                // different Kind raises no notification and leaves the old Kind in the field.
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataCompetenza));
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged(nameof(DataCompetenza));
                }
            }
        }

        [DataMember]
        [Column(Name = "DataReg")]
        public DateTime DataRegistrazione
        {
            get => mDataRegistrazione;
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }

        [DataMember]
        [Column(Name = "IdMovCdc")]
        public int IdMovimento
        {
            get => mIdMovimento;
            set
            {
                // A new item starts at the int default of 0. Assigning 0 to a fresh item therefore
                // raises nothing, because the guard sees no change. The same holds for every
                // numeric, enum and bool property here.
                if (mIdMovimento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdMovimento));
                    mIdMovimento = value;
                    RaiseNotifyPropertyChanged(nameof(IdMovimento));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(IdRiga))]
        public int IdRiga
        {
            get => mIdRiga;
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRiga));
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged(nameof(IdRiga));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(NrRiga))]
        public int NrRiga
        {
            get => mNrRiga;
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NrRiga));
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged(nameof(NrRiga));
                }
            }
        }

        /// <summary>
        /// IdDocumento is bound to IdDoc, while IdDocReale further down keeps its own name. The two
        /// ids are stored and notified independently.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get => mIdDocumento;
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string ContoAnalitico
        {
            get => mContoAnalitico;
            set
            {
                if (mContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoAnalitico));
                    mContoAnalitico = value;
                    RaiseNotifyPropertyChanged(nameof(ContoAnalitico));
                }
            }
        }

        [DataMember]
        [Column(Name = "ContoAnaliticoDescrizione")]
        public string DescrizioneContoAnalitico
        {
            get => mDescrizioneContoAnalitico;
            set
            {
                if (mDescrizioneContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneContoAnalitico));
                    mDescrizioneContoAnalitico = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneContoAnalitico));
                }
            }
        }

        /// <summary>
        /// The column literal is CODConto, written in this mixed case, which differs from
        /// ContoContabile.
        /// </summary>
        [DataMember]
        [Column(Name = "CODConto")]
        public string ContoContabile
        {
            get => mContoContabile;
            set
            {
                if (mContoContabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContoContabile));
                    mContoContabile = value;
                    RaiseNotifyPropertyChanged(nameof(ContoContabile));
                }
            }
        }

        [DataMember]
        [Column(Name = "ContoContabileDescrizione")]
        public string DescrizioneContoContabile
        {
            get => mDescrizioneContoContabile;
            set
            {
                if (mDescrizioneContoContabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneContoContabile));
                    mDescrizioneContoContabile = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneContoContabile));
                }
            }
        }

        /// <summary>
        /// ModelloRiparto holds only the model code, under CodRiparto. Its description arrives
        /// separately through DescrizioneModelloRiparto.
        /// </summary>
        [DataMember]
        [Column(Name = "CodRiparto")]
        public string ModelloRiparto
        {
            get => mModelloRiparto;
            set
            {
                if (mModelloRiparto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ModelloRiparto));
                    mModelloRiparto = value;
                    RaiseNotifyPropertyChanged(nameof(ModelloRiparto));
                }
            }
        }

        [DataMember]
        [Column(Name = "RipartoDescrizione")]
        public string DescrizioneModelloRiparto
        {
            get => mDescrizioneModelloRiparto;
            set
            {
                if (mDescrizioneModelloRiparto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneModelloRiparto));
                    mDescrizioneModelloRiparto = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneModelloRiparto));
                }
            }
        }

        /// <summary>
        /// This uses the same enum type as CausaleMovimentoAnalitico.TipoRipartizione, but here the
        /// column is taken from nameof, so it follows the property name.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(TipoRipartizione))]
        public TipoRipartoAnalitico TipoRipartizione
        {
            get => mTipoRipartizione;
            set
            {
                // Enum values compare by their underlying number. A numeric value with no named
                // member still counts as a change when it differs.
                if (mTipoRipartizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRipartizione));
                    mTipoRipartizione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRipartizione));
                }
            }
        }

        /// <summary>
        /// Cost and revenue are two separate decimals rather than one signed amount, and each has
        /// its own guard.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(CostoVB))]
        public decimal CostoVB
        {
            get => mCostoVB;
            set
            {
                // Decimal inequality ignores scale. Changing 1.0 to 1.00 raises nothing and the
                // field keeps 1.0, so any output that shows trailing zeros still shows the older
                // scale.
                if (mCostoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CostoVB));
                    mCostoVB = value;
                    RaiseNotifyPropertyChanged(nameof(CostoVB));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(RicavoVB))]
        public decimal RicavoVB
        {
            get => mRicavoVB;
            set
            {
                if (mRicavoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RicavoVB));
                    mRicavoVB = value;
                    RaiseNotifyPropertyChanged(nameof(RicavoVB));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodUnitaMisura")]
        public string UnitaMisura
        {
            get => mUnitaMisura;
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UnitaMisura));
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged(nameof(UnitaMisura));
                }
            }
        }

        [DataMember]
        [Column(Name = "UnitaMisuraDescrizione")]
        public string DescrizioneUnitaMisura
        {
            get => mDescrizioneUnitaMisura;
            set
            {
                if (mDescrizioneUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DescrizioneUnitaMisura));
                    mDescrizioneUnitaMisura = value;
                    RaiseNotifyPropertyChanged(nameof(DescrizioneUnitaMisura));
                }
            }
        }

        /// <summary>
        /// Bound to the column Qta and held as an int, so it carries only whole quantities.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public int Quantita
        {
            get => mQuantita;
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Quantita));
                    mQuantita = value;
                    RaiseNotifyPropertyChanged(nameof(Quantita));
                }
            }
        }

        /// <summary>
        /// The text is stored as given, with no trimming or length check.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(Commento))]
        public string Commento
        {
            get => mCommento;
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commento));
                    mCommento = value;
                    RaiseNotifyPropertyChanged(nameof(Commento));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(MovimentoManuale))]
        public bool MovimentoManuale
        {
            // Both accessors go through the field mMovimentoMauale.
            get => mMovimentoMauale;
            set
            {
                if (mMovimentoMauale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MovimentoManuale));
                    mMovimentoMauale = value;
                    RaiseNotifyPropertyChanged(nameof(MovimentoManuale));
                }
            }
        }

        /// <summary>
        /// Here TipologiaDocumento names the enum type, not the string property of the same name
        /// above, because a type position looks up only types. Either way,
        /// nameof(TipologiaDocumento) inside this class gives the same text.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(TipoDocumentoReale))]
        public TipologiaDocumento TipoDocumentoReale
        {
            get => mTipoDocumentoReale;
            set
            {
                if (mTipoDocumentoReale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoDocumentoReale));
                    mTipoDocumentoReale = value;
                    RaiseNotifyPropertyChanged(nameof(TipoDocumentoReale));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(IdDocReale))]
        public int IdDocReale
        {
            get => mIdDocReale;
            set
            {
                if (mIdDocReale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocReale));
                    mIdDocReale = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocReale));
                }
            }
        }

        /// <summary>
        /// Stored under TipoRegIva and compared by its underlying enum value.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegistroIva
        {
            get => mTipoRegistroIva;
            set
            {
                if (mTipoRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRegistroIva));
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRegistroIva));
                }
            }
        }

        /// <summary>
        /// LineaProdotto maps to CodLineaProdotto. LineaBusiness below maps to CodUnitaBusiness, so
        /// the property and column names there differ in more than a prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLineaProdotto")]
        public string LineaProdotto
        {
            get => mLineaProdotto;
            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LineaProdotto));
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged(nameof(LineaProdotto));
                }
            }
        }

        [DataMember]
        [Column(Name = "CodUnitaBusiness")]
        public string LineaBusiness
        {
            get => mLineaBusiness;
            set
            {
                if (mLineaBusiness != value)
                {
                    RaiseNotifyPropertyChanging(nameof(LineaBusiness));
                    mLineaBusiness = value;
                    RaiseNotifyPropertyChanged(nameof(LineaBusiness));
                }
            }
        }

        /// <summary>
        /// This holds only the cause code as text, not a CausaleMovimentoAnalitico instance.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            get => mCausaleAnalitica;
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CausaleAnalitica));
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged(nameof(CausaleAnalitica));
                }
            }
        }
    }
}
