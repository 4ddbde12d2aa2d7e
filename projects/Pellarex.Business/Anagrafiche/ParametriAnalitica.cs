/*
 * Holds one record of analytic-accounting parameters as a serializable entity. Each stored setting
 * has a private backing field and a public property marked as a data-contract member; inside the
 * region, each property is also mapped to a named column. Every explicit setter takes the same
 * path: it compares the incoming value with the field, and only when they differ it calls
 * RaiseNotifyPropertyChanging with the property name, stores the value, then calls
 * RaiseNotifyPropertyChanged, both inherited from AbstractUpdatableEntity. The auto-implemented
 * properties skip that path and raise nothing. No setter reads or changes another property, so
 * settings that belong together stay consistent only if callers set them together.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// The contract namespace is part of the serialized identity of this type, so both ends of any
	/// exchange must use the same string. None of the DataMember attributes below gives a Name, so
	/// each property name is also its member name in the contract, and renaming a property changes
	/// the wire format.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.pellarex.it/entity")]
    public class ParametriAnalitica : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing field for IdParametri. An int starts at 0, so a new instance reports 0 until a
        /// value is assigned or loaded.
        /// </summary>
        private int mIdParametri;
        /// <summary>
        /// Exposed as TipoPianoContiAnalitica but mapped to the column TipoContoAnalitica. Like
        /// every enum-typed field here, it holds the enum's zero value until set.
        /// </summary>
        private TipoContoAnalitico mTipoPianoContiAnalitica;
        /// <summary>
        /// String fields in this class start as null. The setters use string equality, so null and
        /// an empty string count as different values and switching between them raises
        /// notifications.
        /// </summary>
        private string mMaskContoAnalitica;

        /// <summary>
        /// The code fields and the Gestisci flags below are stored side by side, but no setter
        /// links them: turning a flag off does not clear its code, and setting a code does not turn
        /// the flag on.
        /// </summary>
        private string mCodLineaProdotto;
        private string mCodUnitaBusiness;
        private bool mGestisciLineaProdotto;
        private bool mGestisciUnitaBusiness;

        /// <summary>
        /// The bool fields start as false. The CdC-related group runs from here through mSottoCD,
        /// and each field has its own column and setter.
        /// </summary>
        private bool mQuadraturaCdcBloccante;
        private bool mAttivaDettagliAnaliticaCdC;
        private bool mGeneraCDCSoloSeGeneraContabilita;
        /// <summary>
        /// A class code and a default cost-centre code kept as plain strings. Nothing here checks
        /// that they refer to existing records, so any non-equal string is accepted and stored.
        /// </summary>
        private string mClasseDefaultMovimentiCDC;
        private string mCDCDefault;
        private string mSottoCD;

        /// <summary>
        /// Kept apart from ForzaContoAnaliticoSeNonValorizzatoCom further down. The two flags are
        /// stored and notified separately, so changing one never changes the other.
        /// </summary>
        private bool mForzaContoAnaliticoSeNonValorizzato;

        /// <summary>
        /// The Com group mirrors the CdC group: a blocking flag, class codes and a default code,
        /// each with its own column and no cross-checks between them.
        /// </summary>
        private bool mQuadraturaComBloccante;
        private string mClasseDefaultNumerazioneCom;
        private string mClasseDefaultMovimentiCom;
        private string mCommessaDefault;

        /// <summary>
        /// A default causale code for Com and a forcing flag, stored independently with no link to
        /// each other.
        /// </summary>
        private string mCodCausaleComDefault;
        private bool mForzaContoAnaliticoSeNonValorizzatoCom;

        /// <summary>
        /// Three independent flags. One of them, mGeneraRigaRicavoAutoDaManodopera, is mapped to a
        /// column name that carries an extra prefix, shown on its property.
        /// </summary>
        private bool mPropagaCommessaRigaDocumentoInDettagli;
        private bool mGeneraRigaRicavoAutoDaManodopera;
        private bool mVisualizzaProvvisorieCruscottoOpCommessa;

        /// <summary>
        /// First of four parallel triples: a bool flag, a TipoContoSpeseAnalitica value and an
        /// account code. The four triples cover Cdc/Com crossed with Ven/Acq. Within a triple no
        /// setter enforces that the code is filled when the flag is true.
        /// </summary>
        private bool mSpeseVenInAnaCdc;
        private TipoContoSpeseAnalitica mTipoContoSpeseAnaCdcVen;
        private string mContoAnaliticoCdcSpeseVendite;

        /// <summary>
        /// Acq counterpart of the Ven triple above for Cdc. It uses the same enum type, so the two
        /// triples can be copied from one to the other value for value.
        /// </summary>
        private bool mSpeseAcqInAnaCdc;
        private TipoContoSpeseAnalitica mTipoContoSpeseAnaCdcAcq;
        private string mContoAnaliticoCdcSpeseAcquisti;

        /// <summary>
        /// Com triple for Ven. Its column names use the Com infix where the Cdc triple uses Cdc.
        /// </summary>
        private bool mSpeseVenInAnaCom;
        private TipoContoSpeseAnalitica mTipoContoSpeseAnaComVen;
        private string mContoAnaliticoComSpeseVendite;

        /// <summary>
        /// The field name's casing (mSpeseACQInAnaCom) differs from its property SpeseAcqInAnaCom.
        /// The notification string follows the property name, not the field name.
        /// </summary>
        private bool mSpeseACQInAnaCom;
        private TipoContoSpeseAnalitica mTipoContoSpeseAnaComAcq;
        private string mContoAnaliticoComSpeseAcquisti;

        /// <summary>
        /// Five numbered slots of the same enum, each with its own column TipoContoAnalitico1 to 5.
        /// No code here enforces order or uniqueness, so the same value may sit in several slots.
        /// </summary>
        private TipoDefaultContoAnalitico mContoAnalitico1;
        private TipoDefaultContoAnalitico mContoAnalitico2;
        private TipoDefaultContoAnalitico mContoAnalitico3;
        private TipoDefaultContoAnalitico mContoAnalitico4;
        private TipoDefaultContoAnalitico mContoAnalitico5;

        /// <summary>
        /// A second set of five numbered slots using TipoDefaultContoAnaliticoManLav. It is
        /// independent of the ContoAnalitico1 to 5 slots above.
        /// </summary>
        private TipoDefaultContoAnaliticoManLav mContoAnaliticoManLav1;
        private TipoDefaultContoAnaliticoManLav mContoAnaliticoManLav2;
        private TipoDefaultContoAnaliticoManLav mContoAnaliticoManLav3;
        private TipoDefaultContoAnaliticoManLav mContoAnaliticoManLav4;
        private TipoDefaultContoAnaliticoManLav mContoAnaliticoManLav5;

        /// <summary>
        /// Products and services use TipoPrezzoProdotto, while Lavorazioni uses
        /// TipoPrezzoLavorazione. Any new slot must keep that type split, or its values would not
        /// share the other slots' enum.
        /// </summary>
        private TipoPrezzoProdotto mTipoDefaultValoreUnitario;
        private TipoPrezzoLavorazione mTipoDefaultValoreUnitarioLavorazioni;
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioServizi;

        /// <summary>
        /// Ricavo twins of the three fields above, with the same type split. Each is a separate
        /// column and setter, so cost and Ricavo defaults can differ.
        /// </summary>
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioRicavo;
        private TipoPrezzoLavorazione mTipoDefaultValoreUnitarioLavorazioniRicavo;
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioServiziRicavo;

        /// <summary>
        /// Price-type defaults for MatRilevati, one for cost and one for Ricavo, both
        /// TipoPrezzoProdotto.
        /// </summary>
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioMatRilevati;
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioMatRilevatiRicavo;

        /// <summary>
        /// Three numbered TipoDefaultCDC slots mapped to the columns TipoCentroDiCosto1 to 3, each
        /// independent of the others.
        /// </summary>
        private TipoDefaultCDC mCentroDiCosto1;
        private TipoDefaultCDC mCentroDiCosto2;
        private TipoDefaultCDC mCentroDiCosto3;

        /// <summary>
        /// Assorted Preventivo and Com defaults. mPreventivoIvato and the two Proprieta order
        /// strings are separate fields, so their consistency depends on callers.
        /// </summary>
        private string mClassePreventivoDefault;
        private string mCodCausaleComCostoDefault;
        private string mCodCausaleComRicavoDefault;
        private bool mGeneraAnalitica;
        private string mContoAnaliticaDefault;
        private string mAliquotaIvaDefaultPreventivi;
        private string mProprietaOrdineFatturazioneNonIvato;
        private string mProprietaOrdineFatturazioneIvato;
        private bool mPreventivoIvato;
        private string mServizioRigaAutomaticaRicavo;

        /// <summary>
        /// The only field whose setter tests reference identity instead of value equality, because
        /// TextItem is a class type here.
        /// </summary>
        private TextItem mCaratteriMaskAnalitica;

        /// <summary>
        /// Preventivo price-type fields. Their properties appear after the region and carry no
        /// ColumnAttribute, so only the data-contract attributes cover them.
        /// </summary>
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioPreventivo;
        private TipoPrezzoLavorazione mTipoDefaultValoreUnitarioLavorazioniPreventivo;
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioServiziPreventivo;

        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioPreventivoRicavo;
        private TipoPrezzoLavorazione mTipoDefaultValoreUnitarioLavorazioniPreventivoRicavo;
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioServiziPreventivoRicavo;

        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioMatRilevatiPreventivo;
        private TipoPrezzoProdotto mTipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo;




        #region PIANO UTENTI/PARAMETRI STANDARD

        /// <summary>
        /// Column name and property name match here. Many properties below map to a column whose
        /// name differs from the property, and the two names must then be kept in step separately.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdParametri")]
        public int IdParametri
        {
            // The getter returns the field directly with no loading or computation, as every
            // getter in this class does.
            get
            {
                return mIdParametri;
            }
            set
            {
                // Guard shared by every explicit setter: with the field at 5, assigning 5 raises
                // nothing, and assigning 7 raises Changing, stores 7, then raises Changed.
                if (mIdParametri != value)
                {
                    // Changing fires before the assignment, so a handler reading IdParametri still
                    // sees the old value. Changed fires after, so a handler then sees the new one.
                    // Swapping these lines would break that.
                    this.RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    // The name passed to both calls is a string literal. Renaming the property
                    // without updating this literal leaves listeners receiving the old name.
                    this.RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        /// <summary>
        /// Auto-implemented, so assigning Predefinito never calls the notification methods. A
        /// listener that depends on those events does not see this change.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
		[ColumnAttribute(Name = "Predefinito")]
		public bool Predefinito { get; set; }


        /// <summary>
        /// Mapped to TipoContoAnalitica while the property and its notification use
        /// TipoPianoContiAnalitica. A rename must touch the attribute and the literals on their
        /// own.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnalitica")]
        public TipoContoAnalitico TipoPianoContiAnalitica
        {
            get
            {
                return mTipoPianoContiAnalitica;
            }
            set
            {
                // Enum comparison uses the underlying numbers. No range check runs, so a cast
                // numeric value outside the defined members is stored as is.
                if (mTipoPianoContiAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPianoContiAnalitica");
                    mTipoPianoContiAnalitica = value;
                    this.RaiseNotifyPropertyChanged("TipoPianoContiAnalitica");
                }
            }
        }

        /// <summary>
        /// The mask string is stored with no format check. CaratteriMaskAnalitica below is kept as
        /// a separate value, and nothing here ties the two together.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "MaskContoAnalitica")]
        public string MaskContoAnalitica
        {
            get
            {
                return mMaskContoAnalitica;
            }
            set
            {
                // String != compares content: replacing "A" with a different instance also holding
                // "A" raises nothing, while moving from null to "" raises both events.
                if (mMaskContoAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("MaskContoAnalitica");
                    mMaskContoAnalitica = value;
                    this.RaiseNotifyPropertyChanged("MaskContoAnalitica");
                }
            }
        }


        /// <summary>
        /// Code paired with GestisciLineaProdotto. The two are stored independently by their own
        /// setters.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodLineaProdotto")]
        public string CodLineaProdotto
        {
            get
            {
                return mCodLineaProdotto;
            }
            set
            {
                // The guard comes before any notification, so writing the same code twice raises
                // the events only on the first write.
                if (mCodLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodLineaProdotto");
                    mCodLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("CodLineaProdotto");
                }
            }
        }


        /// <summary>
        /// Code paired with GestisciUnitaBusiness, with the same independence as the line-product
        /// pair above.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodUnitaBusiness")]
        public string CodUnitaBusiness
        {
            get
            {
                return mCodUnitaBusiness;
            }
            set
            {
                if (mCodUnitaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("CodUnitaBusiness");
                    mCodUnitaBusiness = value;
                    this.RaiseNotifyPropertyChanged("CodUnitaBusiness");
                }
            }
        }


        /// <summary>
        /// Flag column and property share a name. Its default false comes from the bool field.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "GestisciLineaProdotto")]
        public bool GestisciLineaProdotto
        {
            get
            {
                return mGestisciLineaProdotto;
            }
            set
            {
                // Going from false to true raises Changing while the getter still reports false,
                // then Changed once it reports true.
                if (mGestisciLineaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("GestisciLineaProdotto");
                    mGestisciLineaProdotto = value;
                    this.RaiseNotifyPropertyChanged("GestisciLineaProdotto");
                }
            }
        }


        /// <summary>
        /// Separate from GestisciLineaProdotto. Setting both to true takes two assignments, and
        /// each raises its own pair of events.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "GestisciUnitaBusiness")]
        public bool GestisciUnitaBusiness
        {
            get
            {
                return mGestisciUnitaBusiness;
            }
            set
            {
                if (mGestisciUnitaBusiness != value)
                {
                    this.RaiseNotifyPropertyChanging("GestisciUnitaBusiness");
                    mGestisciUnitaBusiness = value;
                    this.RaiseNotifyPropertyChanged("GestisciUnitaBusiness");
                }
            }
        }


		/// <summary>
		/// The column name carries a Flag prefix that the property and notification name lack.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[ColumnAttribute(Name = "FlagQuadraturaCdcBloccante")]
		public bool QuadraturaCdcBloccante
		{
			get
			{
				return mQuadraturaCdcBloccante;
			}
			set
			{
				// Only a real change of the bool, false to true or true to false, passes this
				// check. Repeated writes of the same value are silent.
				if (mQuadraturaCdcBloccante != value)
				{
					this.RaiseNotifyPropertyChanging("QuadraturaCdcBloccante");
					mQuadraturaCdcBloccante = value;
					this.RaiseNotifyPropertyChanged("QuadraturaCdcBloccante");
				}
			}
		}


		/// <summary>
		/// Column and property names match. The value is read back unchanged, with no dependency on
		/// GeneraAnalitica or any other flag.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[ColumnAttribute(Name = "AttivaDettagliAnaliticaCdC")]
		public bool AttivaDettagliAnaliticaCdC
		{
			get
			{
				return mAttivaDettagliAnaliticaCdC;
			}
			set
			{
				if (mAttivaDettagliAnaliticaCdC != value)
				{
					this.RaiseNotifyPropertyChanging("AttivaDettagliAnaliticaCdC");
					mAttivaDettagliAnaliticaCdC = value;
					this.RaiseNotifyPropertyChanged("AttivaDettagliAnaliticaCdC");
				}
			}
		}


        /// <summary>
        /// The column uses the suffix COG where the property says Contabilita. The notification
        /// string follows the property.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "GeneraCDCSoloSeGeneraCOG")]
        public bool GeneraCDCSoloSeGeneraContabilita
        {
            get
            {
                return mGeneraCDCSoloSeGeneraContabilita;
            }
            set
            {
                if (mGeneraCDCSoloSeGeneraContabilita != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraCDCSoloSeGeneraContabilita");
                    mGeneraCDCSoloSeGeneraContabilita = value;
                    this.RaiseNotifyPropertyChanged("GeneraCDCSoloSeGeneraContabilita");
                }
            }
        }

        /// <summary>
        /// Class code stored as a plain string. An empty string and null are distinct stored
        /// values.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ClasseDefaultMovimentiCDC")]
        public string ClasseDefaultMovimentiCDC
        {
            get
            {
                return mClasseDefaultMovimentiCDC;
            }
            set
            {
                if (mClasseDefaultMovimentiCDC != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseDefaultMovimentiCDC");
                    mClasseDefaultMovimentiCDC = value;
                    this.RaiseNotifyPropertyChanged("ClasseDefaultMovimentiCDC");
                }
            }
        }

        /// <summary>
        /// Property CDCDefault maps to column CodCDCDefault. Listeners receive "CDCDefault".
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCDCDefault")]
        public string CDCDefault
        {
            get
            {
                return mCDCDefault;
            }
            set
            {
                if (mCDCDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("CDCDefault");
                    mCDCDefault = value;
                    this.RaiseNotifyPropertyChanged("CDCDefault");
                }
            }
        }

        /// <summary>
        /// Property SottoCD maps to column CodSottoCdc. No check here relates it to CDCDefault.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodSottoCdc")]
        public string SottoCD
        {
            get
            {
                return mSottoCD;
            }
            set
            {
                if (mSottoCD != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCD");
                    mSottoCD = value;
                    this.RaiseNotifyPropertyChanged("SottoCD");
                }
            }
        }

        /// <summary>
        /// The CdC-side forcing flag. Its Com counterpart is a distinct property with a distinct
        /// column.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ForzaContoAnaliticoSeNonValorizzato")]
        public bool ForzaContoAnaliticoSeNonValorizzato
        {
            get
            {
                return mForzaContoAnaliticoSeNonValorizzato;
            }
            set
            {
                if (mForzaContoAnaliticoSeNonValorizzato != value)
                {
                    this.RaiseNotifyPropertyChanging("ForzaContoAnaliticoSeNonValorizzato");
                    mForzaContoAnaliticoSeNonValorizzato = value;
                    this.RaiseNotifyPropertyChanged("ForzaContoAnaliticoSeNonValorizzato");
                }
            }
        }


        /// <summary>
        /// The column carries a Flag prefix, as its CdC counterpart's does.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "FlagQuadraturaComBloccante")]
        public bool QuadraturaComBloccante
        {
            get
            {
                return mQuadraturaComBloccante;
            }
            set
            {
                // Same guard as the other bool setters: the notifications run only when the stored
                // value actually flips.
                if (mQuadraturaComBloccante != value)
                {
                    this.RaiseNotifyPropertyChanging("QuadraturaComBloccante");
                    mQuadraturaComBloccante = value;
                    this.RaiseNotifyPropertyChanged("QuadraturaComBloccante");
                }
            }
        }

        /// <summary>
        /// Numbering class code for Com, stored independently of ClasseDefaultMovimentiCom.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ClasseDefaultNumerazioneCom")]
        public string ClasseDefaultNumerazioneCom
        {
            get
            {
                return mClasseDefaultNumerazioneCom;
            }
            set
            {
                if (mClasseDefaultNumerazioneCom != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseDefaultNumerazioneCom");
                    mClasseDefaultNumerazioneCom = value;
                    this.RaiseNotifyPropertyChanged("ClasseDefaultNumerazioneCom");
                }
            }
        }

        /// <summary>
        /// Class code for Com movements. It shares the string-equality rules of the other codes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ClasseDefaultMovimentiCom")]
        public string ClasseDefaultMovimentiCom
        {
            get
            {
                return mClasseDefaultMovimentiCom;
            }
            set
            {
                if (mClasseDefaultMovimentiCom != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseDefaultMovimentiCom");
                    mClasseDefaultMovimentiCom = value;
                    this.RaiseNotifyPropertyChanged("ClasseDefaultMovimentiCom");
                }
            }
        }

        /// <summary>
        /// Property CommessaDefault maps to column CodCommessaDefault.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCommessaDefault")]
        public string CommessaDefault
        {
            get
            {
                return mCommessaDefault;
            }
            set
            {
                if (mCommessaDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("CommessaDefault");
                    mCommessaDefault = value;
                    this.RaiseNotifyPropertyChanged("CommessaDefault");
                }
            }
        }


        /// <summary>
        /// Default causale code for Com. CodCausaleComCostoDefault and CodCausaleComRicavoDefault
        /// further down are separate values with no link to this one.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCausaleComDefault")]
        public string CodCausaleComDefault
        {
            get
            {
                return mCodCausaleComDefault;
            }
            set
            {
                if (mCodCausaleComDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleComDefault");
                    mCodCausaleComDefault = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleComDefault");
                }
            }
        }

        /// <summary>
        /// Com-side forcing flag, independent of ForzaContoAnaliticoSeNonValorizzato.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ForzaContoAnaliticoSeNonValorizzatoCom")]
        public bool ForzaContoAnaliticoSeNonValorizzatoCom
        {
            get
            {
                return mForzaContoAnaliticoSeNonValorizzatoCom;
            }
            set
            {
                if (mForzaContoAnaliticoSeNonValorizzatoCom != value)
                {
                    this.RaiseNotifyPropertyChanging("ForzaContoAnaliticoSeNonValorizzatoCom");
                    mForzaContoAnaliticoSeNonValorizzatoCom = value;
                    this.RaiseNotifyPropertyChanged("ForzaContoAnaliticoSeNonValorizzatoCom");
                }
            }
        }

        /// <summary>
        /// Flag with identical column and property names, default false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "PropagaCommessaRigaDocumentoInDettagli")]
        public bool PropagaCommessaRigaDocumentoInDettagli
        {
            get
            {
                return mPropagaCommessaRigaDocumentoInDettagli;
            }
            set
            {
                if (mPropagaCommessaRigaDocumentoInDettagli != value)
                {
                    this.RaiseNotifyPropertyChanging("PropagaCommessaRigaDocumentoInDettagli");
                    mPropagaCommessaRigaDocumentoInDettagli = value;
                    this.RaiseNotifyPropertyChanged("PropagaCommessaRigaDocumentoInDettagli");
                }
            }
        }


        /// <summary>
        /// The column adds a PPC prefix that the property lacks. A rename of either name must keep
        /// the other in step.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "PPCGeneraRigaRicavoAutoDaManodopera")]
        public bool GeneraRigaRicavoAutoDaManodopera
        {
            get
            {
                return mGeneraRigaRicavoAutoDaManodopera;
            }
            set
            {
                if (mGeneraRigaRicavoAutoDaManodopera != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraRigaRicavoAutoDaManodopera");
                    mGeneraRigaRicavoAutoDaManodopera = value;
                    this.RaiseNotifyPropertyChanged("GeneraRigaRicavoAutoDaManodopera");
                }
            }
        }

        /// <summary>
        /// Plain flag. Its setter raises notifications only when the value changes.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "VisualizzaProvvisorieCruscottoOpCommessa")]
        public bool VisualizzaProvvisorieCruscottoOpCommessa
        {
            get
            {
                return mVisualizzaProvvisorieCruscottoOpCommessa;
            }
            set
            {
                if (mVisualizzaProvvisorieCruscottoOpCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("VisualizzaProvvisorieCruscottoOpCommessa");
                    mVisualizzaProvvisorieCruscottoOpCommessa = value;
                    this.RaiseNotifyPropertyChanged("VisualizzaProvvisorieCruscottoOpCommessa");
                }
            }
        }


        /// <summary>
        /// Column SpeseVENInAnaCdc uses upper-case VEN while the property uses Ven. Mapping matches
        /// the attribute string exactly as written.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "SpeseVENInAnaCdc")]
        public bool SpeseVenInAnaCdc
        {
            get
            {
                return mSpeseVenInAnaCdc;
            }
            set
            {
                if (mSpeseVenInAnaCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseVenInAnaCdc");
                    mSpeseVenInAnaCdc = value;
                    this.RaiseNotifyPropertyChanged("SpeseVenInAnaCdc");
                }
            }
        }

        /// <summary>
        /// Account-type selector for the Cdc/Ven triple. Changing it does not clear or validate
        /// ContoAnaliticoCdcSpeseVendite.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoSpeseAnaCdcVen")]
        public TipoContoSpeseAnalitica TipoContoSpeseAnaCdcVen
        {
            get
            {
                return mTipoContoSpeseAnaCdcVen;
            }
            set
            {
                if (mTipoContoSpeseAnaCdcVen != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContoSpeseAnaCdcVen");
                    mTipoContoSpeseAnaCdcVen = value;
                    this.RaiseNotifyPropertyChanged("TipoContoSpeseAnaCdcVen");
                }
            }
        }

        /// <summary>
        /// Property ContoAnaliticoCdcSpeseVendite maps to column CodContoAnaCdcSpeseVEN.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodContoAnaCdcSpeseVEN")]
        public string ContoAnaliticoCdcSpeseVendite
        {
            get
            {
                return mContoAnaliticoCdcSpeseVendite;
            }
            set
            {
                if (mContoAnaliticoCdcSpeseVendite != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcSpeseVendite");
                    mContoAnaliticoCdcSpeseVendite = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcSpeseVendite");
                }
            }
        }


        /// <summary>
        /// Column SpeseACQInAnaCdc spells ACQ in capitals, unlike the property.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "SpeseACQInAnaCdc")]
        public bool SpeseAcqInAnaCdc
        {
            get
            {
                return mSpeseAcqInAnaCdc;
            }
            set
            {
                if (mSpeseAcqInAnaCdc != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseAcqInAnaCdc");
                    mSpeseAcqInAnaCdc = value;
                    this.RaiseNotifyPropertyChanged("SpeseAcqInAnaCdc");
                }
            }
        }

        /// <summary>
        /// Uses the same enum as the Ven selector, so the Ven and Acq triples can hold equal values
        /// without conversion.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoSpeseAnaCdcAcq")]
        public TipoContoSpeseAnalitica TipoContoSpeseAnaCdcAcq
        {
            get
            {
                return mTipoContoSpeseAnaCdcAcq;
            }
            set
            {
                if (mTipoContoSpeseAnaCdcAcq != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContoSpeseAnaCdcAcq");
                    mTipoContoSpeseAnaCdcAcq = value;
                    this.RaiseNotifyPropertyChanged("TipoContoSpeseAnaCdcAcq");
                }
            }
        }

        /// <summary>
        /// Property ContoAnaliticoCdcSpeseAcquisti maps to column CodContoAnaCdcSpeseACQ.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodContoAnaCdcSpeseACQ")]
        public string ContoAnaliticoCdcSpeseAcquisti
        {
            get
            {
                return mContoAnaliticoCdcSpeseAcquisti;
            }
            set
            {
                if (mContoAnaliticoCdcSpeseAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoCdcSpeseAcquisti");
                    mContoAnaliticoCdcSpeseAcquisti = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoCdcSpeseAcquisti");
                }
            }
        }


        /// <summary>
        /// Start of the Com/Ven triple. Its column follows the same spelling pattern as the Cdc
        /// triple.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "SpeseVENInAnaCom")]
        public bool SpeseVenInAnaCom
        {
            get
            {
                return mSpeseVenInAnaCom;
            }
            set
            {
                if (mSpeseVenInAnaCom != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseVenInAnaCom");
                    mSpeseVenInAnaCom = value;
                    this.RaiseNotifyPropertyChanged("SpeseVenInAnaCom");
                }
            }
        }

        /// <summary>
        /// Com/Ven account-type selector, independent of the Cdc/Ven selector even when both hold
        /// equal values.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoSpeseAnaComVen")]
        public TipoContoSpeseAnalitica TipoContoSpeseAnaComVen
        {
            get
            {
                return mTipoContoSpeseAnaComVen;
            }
            set
            {
                if (mTipoContoSpeseAnaComVen != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContoSpeseAnaComVen");
                    mTipoContoSpeseAnaComVen = value;
                    this.RaiseNotifyPropertyChanged("TipoContoSpeseAnaComVen");
                }
            }
        }

        /// <summary>
        /// Property ContoAnaliticoComSpeseVendite maps to column CodContoAnaComSpeseVEN.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodContoAnaComSpeseVEN")]
        public string ContoAnaliticoComSpeseVendite
        {
            get
            {
                return mContoAnaliticoComSpeseVendite;
            }
            set
            {
                if (mContoAnaliticoComSpeseVendite != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoComSpeseVendite");
                    mContoAnaliticoComSpeseVendite = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoComSpeseVendite");
                }
            }
        }


        /// <summary>
        /// The getter and setter use mSpeseACQInAnaCom, whose casing differs from the property's.
        /// Only the property name reaches listeners and the contract.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "SpeseACQInAnaCom")]
        public bool SpeseAcqInAnaCom
        {
            get
            {
                return mSpeseACQInAnaCom;
            }
            set
            {
                if (mSpeseACQInAnaCom != value)
                {
                    this.RaiseNotifyPropertyChanging("SpeseAcqInAnaCom");
                    mSpeseACQInAnaCom = value;
                    this.RaiseNotifyPropertyChanged("SpeseAcqInAnaCom");
                }
            }
        }

        /// <summary>
        /// Com/Acq account-type selector, the last of the four parallel selectors.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoSpeseAnaComAcq")]
        public TipoContoSpeseAnalitica TipoContoSpeseAnaComAcq
        {
            get
            {
                return mTipoContoSpeseAnaComAcq;
            }
            set
            {
                if (mTipoContoSpeseAnaComAcq != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContoSpeseAnaComAcq");
                    mTipoContoSpeseAnaComAcq = value;
                    this.RaiseNotifyPropertyChanged("TipoContoSpeseAnaComAcq");
                }
            }
        }

        /// <summary>
        /// Property ContoAnaliticoComSpeseAcquisti maps to column CodContoAnaComSpeseACQ.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodContoAnaComSpeseACQ")]
        public string ContoAnaliticoComSpeseAcquisti
        {
            get
            {
                return mContoAnaliticoComSpeseAcquisti;
            }
            set
            {
                if (mContoAnaliticoComSpeseAcquisti != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoComSpeseAcquisti");
                    mContoAnaliticoComSpeseAcquisti = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoComSpeseAcquisti");
                }
            }
        }


        /// <summary>
        /// Slot 1 of five. Property ContoAnalitico1 maps to column TipoContoAnalitico1, and the
        /// same naming pattern holds through slot 5.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnalitico1")]
        public TipoDefaultContoAnalitico ContoAnalitico1
        {
            get
            {
                return mContoAnalitico1;
            }
            set
            {
                // Each slot compares only against its own field, so placing a value already held
                // by another slot is accepted.
                if (mContoAnalitico1 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico1");
                    mContoAnalitico1 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico1");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnalitico2")]
        public TipoDefaultContoAnalitico ContoAnalitico2
        {
            get
            {
                return mContoAnalitico2;
            }
            set
            {
                if (mContoAnalitico2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico2");
                    mContoAnalitico2 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico2");
                }
            }
        }

        /// <summary>
        /// Middle slot. No code here requires slots 1 and 2 to be set before slot 3.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnalitico3")]
        public TipoDefaultContoAnalitico ContoAnalitico3
        {
            get
            {
                return mContoAnalitico3;
            }
            set
            {
                if (mContoAnalitico3 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico3");
                    mContoAnalitico3 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico3");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnalitico4")]
        public TipoDefaultContoAnalitico ContoAnalitico4
        {
            get
            {
                return mContoAnalitico4;
            }
            set
            {
                if (mContoAnalitico4 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico4");
                    mContoAnalitico4 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico4");
                }
            }
        }

        /// <summary>
        /// Last slot of the ContoAnalitico series. Adding a sixth needs a field, a property, a
        /// column name and its notification literal.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnalitico5")]
        public TipoDefaultContoAnalitico ContoAnalitico5
        {
            get
            {
                return mContoAnalitico5;
            }
            set
            {
                if (mContoAnalitico5 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnalitico5");
                    mContoAnalitico5 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnalitico5");
                }
            }
        }

        /// <summary>
        /// Slot 1 of the ManLav series. Property ContoAnaliticoManLav1 maps to column
        /// TipoContoAnaliticoManLav1.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnaliticoManLav1")]
        public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav1
        {
            get
            {
                return mContoAnaliticoManLav1;
            }
            set
            {
                if (mContoAnaliticoManLav1 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoManLav1");
                    mContoAnaliticoManLav1 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoManLav1");
                }
            }
        }


        /// <summary>
        /// The ManLav slots use their own enum, so values cannot be copied from the ContoAnalitico
        /// slots without a conversion.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnaliticoManLav2")]
        public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav2
        {
            get
            {
                return mContoAnaliticoManLav2;
            }
            set
            {
                if (mContoAnaliticoManLav2 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoManLav2");
                    mContoAnaliticoManLav2 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoManLav2");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnaliticoManLav3")]
        public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav3
        {
            get
            {
                return mContoAnaliticoManLav3;
            }
            set
            {
                if (mContoAnaliticoManLav3 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoManLav3");
                    mContoAnaliticoManLav3 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoManLav3");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnaliticoManLav4")]
        public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav4
        {
            get
            {
                return mContoAnaliticoManLav4;
            }
            set
            {
                if (mContoAnaliticoManLav4 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoManLav4");
                    mContoAnaliticoManLav4 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoManLav4");
                }
            }
        }

        /// <summary>
        /// Last ManLav slot, with the same guard and notification order as the others.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoContoAnaliticoManLav5")]
        public TipoDefaultContoAnaliticoManLav ContoAnaliticoManLav5
        {
            get
            {
                return mContoAnaliticoManLav5;
            }
            set
            {
                if (mContoAnaliticoManLav5 != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticoManLav5");
                    mContoAnaliticoManLav5 = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticoManLav5");
                }
            }
        }


        /// <summary>
        /// Property TipoDefaultValoreUnitario maps to column TipoValoreUnitario. The Default word
        /// appears only in the property name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitario")]
        public TipoPrezzoProdotto TipoDefaultValoreUnitario
        {
            get
            {
                return mTipoDefaultValoreUnitario;
            }
            set
            {
                if (mTipoDefaultValoreUnitario != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitario");
                    mTipoDefaultValoreUnitario = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitario");
                }
            }
        }


        /// <summary>
        /// Uses TipoPrezzoLavorazione, unlike its product and service siblings. It maps to column
        /// TipoValoreUnitarioLavorazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioLavorazioni")]
        public TipoPrezzoLavorazione TipoDefaultValoreUnitarioLavorazioni
        {
            get
            {
                return mTipoDefaultValoreUnitarioLavorazioni;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioLavorazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioLavorazioni");
                    mTipoDefaultValoreUnitarioLavorazioni = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioLavorazioni");
                }
            }
        }


        /// <summary>
        /// Services share TipoPrezzoProdotto with products but have their own column
        /// TipoValoreUnitarioServizi.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioServizi")]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioServizi
        {
            get
            {
                return mTipoDefaultValoreUnitarioServizi;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioServizi != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioServizi");
                    mTipoDefaultValoreUnitarioServizi = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioServizi");
                }
            }
        }

        /// <summary>
        /// Ricavo counterpart of TipoDefaultValoreUnitario, stored independently, so setting one
        /// leaves the other unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioRicavo")]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioRicavo");
                    mTipoDefaultValoreUnitarioRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioRicavo");
                }
            }
        }


        /// <summary>
        /// Ricavo counterpart for Lavorazioni, keeping the TipoPrezzoLavorazione type.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioLavorazioniRicavo")]
        public TipoPrezzoLavorazione TipoDefaultValoreUnitarioLavorazioniRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioLavorazioniRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioLavorazioniRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioLavorazioniRicavo");
                    mTipoDefaultValoreUnitarioLavorazioniRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioLavorazioniRicavo");
                }
            }
        }


        /// <summary>
        /// Ricavo counterpart for services, mapped to TipoValoreUnitarioServiziRicavo.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioServiziRicavo")]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioServiziRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioServiziRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioServiziRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioServiziRicavo");
                    mTipoDefaultValoreUnitarioServiziRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioServiziRicavo");
                }
            }
        }


        /// <summary>
        /// Cost-side default for MatRilevati, mapped to column TipoValoreUnitarioMatRilevati.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioMatRilevati")]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioMatRilevati
        {
            get
            {
                return mTipoDefaultValoreUnitarioMatRilevati;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioMatRilevati != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioMatRilevati");
                    mTipoDefaultValoreUnitarioMatRilevati = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioMatRilevati");
                }
            }
        }


        /// <summary>
        /// Ricavo-side default for MatRilevati. It is the last price-type property that carries a
        /// column mapping.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoValoreUnitarioMatRilevatiRicavo")]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioMatRilevatiRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioMatRilevatiRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioMatRilevatiRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioMatRilevatiRicavo");
                    mTipoDefaultValoreUnitarioMatRilevatiRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioMatRilevatiRicavo");
                }
            }
        }



        /// <summary>
        /// Property CentroDiCosto1 maps to column TipoCentroDiCosto1. The three slots compare and
        /// notify independently.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoCentroDiCosto1")]
        public TipoDefaultCDC CentroDiCosto1
        {
            get
            {
                return mCentroDiCosto1;
            }
            set
            {
                if (mCentroDiCosto1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto1");
                    mCentroDiCosto1 = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto1");
                }
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoCentroDiCosto2")]
        public TipoDefaultCDC CentroDiCosto2
        {
            get
            {
                return mCentroDiCosto2;
            }
            set
            {
                if (mCentroDiCosto2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto2");
                    mCentroDiCosto2 = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto2");
                }
            }
        }


        /// <summary>
        /// Third and last TipoDefaultCDC slot.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoCentroDiCosto3")]
        public TipoDefaultCDC CentroDiCosto3
        {
            get
            {
                return mCentroDiCosto3;
            }
            set
            {
                if (mCentroDiCosto3 != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroDiCosto3");
                    mCentroDiCosto3 = value;
                    this.RaiseNotifyPropertyChanged("CentroDiCosto3");
                }
            }
        }

        /// <summary>
        /// Property ClassePreventivoDefault maps to column CodClassePreventivoDefault.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodClassePreventivoDefault")]
        public string ClassePreventivoDefault
        {
            get
            {
                return mClassePreventivoDefault;
            }
            set
            {
                if (mClassePreventivoDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("ClassePreventivoDefault");
                    mClassePreventivoDefault = value;
                    this.RaiseNotifyPropertyChanged("ClassePreventivoDefault");
                }
            }
        }

        /// <summary>
        /// Cost causale code for Com. It is stored apart from CodCausaleComDefault and
        /// CodCausaleComRicavoDefault, and none of them falls back to another here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCausaleComCostoDefault")]
        public string CodCausaleComCostoDefault
        {
            get
            {
                return mCodCausaleComCostoDefault;
            }
            set
            {
                if (mCodCausaleComCostoDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleComCostoDefault");
                    mCodCausaleComCostoDefault = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleComCostoDefault");
                }
            }
        }


        /// <summary>
        /// Ricavo causale code for Com, with the same string-equality guard.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "CodCausaleComRicavoDefault")]
        public string CodCausaleComRicavoDefault
        {
            get
            {
                return mCodCausaleComRicavoDefault;
            }
            set
            {
                if (mCodCausaleComRicavoDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleComRicavoDefault");
                    mCodCausaleComRicavoDefault = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleComRicavoDefault");
                }
            }
        }



        /// <summary>
        /// Flag stored with no effect on any other property in this class. Whatever it switches on
        /// happens in code that reads it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "GeneraAnalitica")]
        public bool GeneraAnalitica
        {
            get
            {
                return mGeneraAnalitica;
            }
            set
            {
                if (mGeneraAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraAnalitica");
                    mGeneraAnalitica = value;
                    this.RaiseNotifyPropertyChanged("GeneraAnalitica");
                }
            }
        }

        /// <summary>
        /// Default account code, plain string, no validation.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ContoAnaliticaDefault")]
        public string ContoAnaliticaDefault
        {
            get
            {
                return mContoAnaliticaDefault;
            }
            set
            {
                if (mContoAnaliticaDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoAnaliticaDefault");
                    mContoAnaliticaDefault = value;
                    this.RaiseNotifyPropertyChanged("ContoAnaliticaDefault");
                }
            }
        }


        /// <summary>
        /// Kept as a string code rather than a number, so "" and null remain distinct stored
        /// values.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "AliquotaIvaDefaultPreventivi")]
        public string AliquotaIvaDefaultPreventivi
        {
            get
            {
                return mAliquotaIvaDefaultPreventivi;
            }
            set
            {
                if (mAliquotaIvaDefaultPreventivi != value)
                {
                    this.RaiseNotifyPropertyChanging("AliquotaIvaDefaultPreventivi");
                    mAliquotaIvaDefaultPreventivi = value;
                    this.RaiseNotifyPropertyChanged("AliquotaIvaDefaultPreventivi");
                }
            }
        }

        /// <summary>
        /// The NonIvato and Ivato order strings below are separate properties. Which one applies is
        /// not decided in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ProprietaOrdineFatturazioneNonIvato")]
        public string ProprietaOrdineFatturazioneNonIvato
        {
            get
            {
                return mProprietaOrdineFatturazioneNonIvato;
            }
            set
            {
                if (mProprietaOrdineFatturazioneNonIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrdineFatturazioneNonIvato");
                    mProprietaOrdineFatturazioneNonIvato = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrdineFatturazioneNonIvato");
                }
            }
        }


        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ProprietaOrdineFatturazioneIvato")]
        public string ProprietaOrdineFatturazioneIvato
        {
            get
            {
                return mProprietaOrdineFatturazioneIvato;
            }
            set
            {
                if (mProprietaOrdineFatturazioneIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaOrdineFatturazioneIvato");
                    mProprietaOrdineFatturazioneIvato = value;
                    this.RaiseNotifyPropertyChanged("ProprietaOrdineFatturazioneIvato");
                }
            }
        }


        /// <summary>
        /// PreventivoIvato is stored independently of both Proprieta strings above. Setting it does
        /// not select or clear either one.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "PreventivoIvato")]
        public bool PreventivoIvato
        {
            get
            {
                return mPreventivoIvato;
            }
            set
            {
                if (mPreventivoIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("PreventivoIvato");
                    mPreventivoIvato = value;
                    this.RaiseNotifyPropertyChanged("PreventivoIvato");
                }
            }
        }

        /// <summary>
        /// Service code used by the GeneraRigaRicavoAutoDaManodopera setting elsewhere. No link
        /// between the two is enforced here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "ServizioRigaAutomaticaRicavo")]
        public string ServizioRigaAutomaticaRicavo
        {
            get
            {
                return mServizioRigaAutomaticaRicavo;
            }
            set
            {
                if (mServizioRigaAutomaticaRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("ServizioRigaAutomaticaRicavo");
                    mServizioRigaAutomaticaRicavo = value;
                    this.RaiseNotifyPropertyChanged("ServizioRigaAutomaticaRicavo");
                }
            }
        }







        #endregion



        /// <summary>
        /// Has no ColumnAttribute, so any mapping driven by that attribute skips it, while
        /// data-contract serialization still includes it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TextItem CaratteriMaskAnalitica
        {
            get
            {
                return mCaratteriMaskAnalitica;
            }
            set
            {
                // Identity test rather than equality: reassigning the same instance raises
                // nothing, and null to null raises nothing. A different TextItem instance raises
                // both events even if its content matches.
                if (!object.ReferenceEquals(mCaratteriMaskAnalitica, value))
                {
                    this.RaiseNotifyPropertyChanging("CaratteriMaskAnalitica");
                    mCaratteriMaskAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CaratteriMaskAnalitica");
                }
            }
        }

        /// <summary>
        /// Auto-property with no column and no notifications, carried only through serialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EsisteRecordPianoDeiContiAnalitico { get; set; }

        /// <summary>
        /// Auto-property. Assigning it raises no Changing or Changed calls.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }

        /// <summary>
        /// TipoRipartoCdc and TipoRipartoCommessa share the enum TipoRipartoCdcCom but are separate
        /// values, so they may differ.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoRipartoCdcCom TipoRipartoCdc { get; set; }

        /// <summary>
        /// Like the two above, an unmapped auto-property that raises no change events.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoRipartoCdcCom TipoRipartoCommessa { get; set; }


        /// <summary>
        /// Preventivo cost default for products. It has no column mapping, but its setter still
        /// runs the full compare-and-notify path.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioPreventivo
        {
            get
            {
                return mTipoDefaultValoreUnitarioPreventivo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioPreventivo");
                    mTipoDefaultValoreUnitarioPreventivo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioPreventivo");
                }
            }
        }


        /// <summary>
        /// Preventivo cost default for Lavorazioni, again typed TipoPrezzoLavorazione.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoLavorazione TipoDefaultValoreUnitarioLavorazioniPreventivo
        {
            get
            {
                return mTipoDefaultValoreUnitarioLavorazioniPreventivo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioLavorazioniPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioLavorazioniPreventivo");
                    mTipoDefaultValoreUnitarioLavorazioniPreventivo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioLavorazioniPreventivo");
                }
            }
        }


        /// <summary>
        /// Preventivo cost default for services, typed TipoPrezzoProdotto like products.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioServiziPreventivo
        {
            get
            {
                return mTipoDefaultValoreUnitarioServiziPreventivo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioServiziPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioServiziPreventivo");
                    mTipoDefaultValoreUnitarioServiziPreventivo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioServiziPreventivo");
                }
            }
        }

        /// <summary>
        /// Preventivo Ricavo default for products, independent of the non-Preventivo
        /// TipoDefaultValoreUnitarioRicavo.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioPreventivoRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioPreventivoRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioPreventivoRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioPreventivoRicavo");
                    mTipoDefaultValoreUnitarioPreventivoRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioPreventivoRicavo");
                }
            }
        }


        /// <summary>
        /// Preventivo Ricavo default for Lavorazioni.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoLavorazione TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioLavorazioniPreventivoRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioLavorazioniPreventivoRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo");
                    mTipoDefaultValoreUnitarioLavorazioniPreventivoRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo");
                }
            }
        }


        /// <summary>
        /// Preventivo Ricavo default for services.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioServiziPreventivoRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioServiziPreventivoRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioServiziPreventivoRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioServiziPreventivoRicavo");
                    mTipoDefaultValoreUnitarioServiziPreventivoRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioServiziPreventivoRicavo");
                }
            }
        }


        /// <summary>
        /// Preventivo cost default for MatRilevati, with no column attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioMatRilevatiPreventivo
        {
            get
            {
                return mTipoDefaultValoreUnitarioMatRilevatiPreventivo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioMatRilevatiPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioMatRilevatiPreventivo");
                    mTipoDefaultValoreUnitarioMatRilevatiPreventivo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioMatRilevatiPreventivo");
                }
            }
        }


        /// <summary>
        /// Preventivo Ricavo default for MatRilevati, the last property of the class, using the
        /// same guard and notification order.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoPrezzoProdotto TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo
        {
            get
            {
                return mTipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo;
            }
            set
            {
                if (mTipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo");
                    mTipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo = value;
                    this.RaiseNotifyPropertyChanged("TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo");
                }
            }
        }







    }

}
