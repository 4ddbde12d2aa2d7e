/*
 * Holds one record of production parameters as an entity that is both stored and serialized. Each
 * private field backs one public property. A Column attribute maps the property to a database
 * column, and a DataMember attribute exposes it to data-contract serialization. Every setter
 * follows the same pattern: it compares the new value with the stored one and, only when they
 * differ, calls RaiseNotifyPropertyChanging, assigns the field, then calls
 * RaiseNotifyPropertyChanged. No property validates, derives or links values, so the codes and
 * flags here change independently of one another.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The DataContract namespace becomes part of every serialized member's qualified name, so
    /// changing it stops previously serialized data and existing contracts from matching. Only
    /// properties carry DataMember, so serialization goes through the setters, and a deserialized
    /// value that differs from the field's default raises both notifications.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ParametriProduzione : AbstractUpdatableEntity
    {
        /// <summary>
        /// Before any setter runs, fields hold C# defaults: 0 for the id, null for strings, false
        /// for flags, and the enum's zero value. A freshly created instance reports exactly those
        /// values.
        /// </summary>
        private int mIdParametri;		/// IdParametri (PK)
        /// <summary>
        /// The length notes describe the columns only; no setter trims or checks length, so a
        /// five-character code is stored here as given.
        /// </summary>
        private string mClasseOrdineProduzione;		/// CodClasse (Length = 3)
        private string mCausaleCaricoPF;		/// CodCauSL (Length = 3)
        private string mDepositoCaricoPF;		/// CodDepSL (Length = 3)
        private string mCausaleCaricoMPWIP;		/// CodCauWIP (Length = 3)
        private string mDepositoWIP;		/// CodDepWIP (Length = 3)
        private string mCausaleScaricoMPWIP;		/// CodCauMPPrel (Length = 3)
        private string mCausaleScaricoMP;		/// CodCauMP(Length = 3)
        private string mCausaleCaricoSfrido;		/// CodCauSfrido (Length = 3)
        private string mDepositoCaricoSfrido;		/// CodDepSfrido (Length = 3)
        /// <summary>
        /// Flags are plain bools here; any mapping onto a column noted as Length = 1 happens
        /// outside this class.
        /// </summary>
        private bool mPrelievoWIP;		/// UtilizzaPrelievo
        private bool mGestioneSfrido;		/// GestisciSfrido
        private bool mValorizzaConsuntivoMP;		/// ValorizConsuntivo (Length = 1)
        private bool mPredefinito;		/// Predefinito (Length = 1)
        private bool mValorizzaConsuntivoFasi;		/// ValorizConsuntivoFasi (Length = 1)
        private bool mSovraLavorazione;		/// Sovralavorazione (Length = 1)
        private bool mSovraProduzione;		/// Sovrapproduzione (Length = 1)
        private bool mGeneraAnaliticaComPrelVers;		/// GeneraAnaliticaComPrelVers (Length = 1)
        private string mCausaleAnaliticaGenerazioneOrdini;		/// CodCausaleANAComGenerazioneOrdini (Length = 3)
        /// <summary>
        /// The type is written fully qualified because the property below shares its name with the
        /// enum type.
        /// </summary>
        private Pellarex.Enum.TipoValorizzazioneAnalitica mTipoValorizzazioneAnalitica;		/// TipoValorizzazioneAnalitica
        private bool mMovimentoAnaliticoDettagliato;		/// MovimentoAnaliticoDettagliato (Length = 1)
        private string mClasseMPS;		/// CodClasseMPS (Length = 3)
        private bool mAvanzaFaseEsterte;		/// AvanzaFaseExt (Length = 1)
        private string mCausaleAvanzamentoLavorazioneEsterna;		/// CodCausaleAvanzamentoFaseExt (Length = 3)
        private bool mDeltaQtaLavorata;		/// DeltaQtaLavorata (Length = 1)
        private string mCausaleDefaultFasiEsterne;		/// CodCausaleFasiEsterne
        private string mCausaleDefaultFasiInterne;		/// CodCausaleFasiInterne (Length = 3)
        private string mCausaleDefaultFasiAttrezzaggio;		/// CodCausaleFasiAttrezzaggio (Length = 3)
        private string mCentroDiLavoroDefault;		/// CodCentro (Length = 3)
        private string mMacchinaDefault;		/// CodMacchina (Length = 3)
        private string mOperaioDefault;		/// CodOperaio (Length = 3)
        private bool mDettagliMovimentazioneObbligatoriTestaOP;		/// DettagliMovimentazioneObbligatoriTestaOP
        private bool mCaricaDettagliAutomaticiTestaOP;		/// CaricaDettagliAutomaticiTestaOP
        private bool mDettagliMovimentazioneObbligatoriMateriePrime;		/// DettagliMovimentazioneObbligatoriMateriePrime
        private bool mScaricaDettagliAutomaticiMateriePrime;		/// ScaricaDettagliAutomaticiMateriePrime
        private bool mUtilizzaIntervalloOre;		/// UtilizzaTurni
		private bool mCalcolaImpegnatoProduzioneDaRapportoFabbisogno;		/// CalcolaImpegnatoProduzioneDaRapportoFabbisogno (Length = 1)
        /// <summary>
        /// Unlike the other fields, this one carries no column note; its property maps it to a
        /// column of the same name.
        /// </summary>
        private string mEmailErroriComandoProduzione;

		/// <summary>
		/// PP01 is the name used on the wire, so the C# property can be renamed without touching
		/// the contract, while changing the code breaks compatibility with existing serialized
		/// data.
		/// </summary>
		[DataMember(Name = "PP01")]
		[Column( Name="IdParametri")]
		public int IdParametri
		{
			get
			{
				return this.mIdParametri;
			}
			set
			{
				// The guard makes repeated assignment silent: setting the id to 0 on a new
				// instance, or to its current value, raises nothing.
				if( this.mIdParametri != value)
				{
					// The changing call comes before the assignment, so a handler that reads
					// IdParametri still sees the old value. After the changed call, the getter
					// returns the new one.
					this.RaiseNotifyPropertyChanging( "IdParametri");
					this.mIdParametri = value;
					// The literal must equal the property name exactly. It is not derived from the
					// member, so renaming the property means updating both strings in its setter.
					this.RaiseNotifyPropertyChanged( "IdParametri");
				}
			}
		}

		[DataMember(Name = "PP02")]
		[Column( Name="CodClasse")]
		public string ClasseOrdineProduzione
		{
			get
			{
				return this.mClasseOrdineProduzione;
			}
			set
			{
				// For strings, != compares content, not references, so assigning an equal string
				// built elsewhere raises nothing. Null and an empty string count as different, so
				// switching between them raises both calls.
				if( this.mClasseOrdineProduzione != value)
				{
					this.RaiseNotifyPropertyChanging( "ClasseOrdineProduzione");
					this.mClasseOrdineProduzione = value;
					this.RaiseNotifyPropertyChanged( "ClasseOrdineProduzione");
				}
			}
		}

		/// <summary>
		/// The property name differs from the column name CodCauSL. Persistence uses the column
		/// name, while notifications and serialization use the property name and the PP code.
		/// </summary>
		[DataMember(Name = "PP03")]
		[Column( Name="CodCauSL")]
		public string CausaleCaricoPF
		{
			get
			{
				return this.mCausaleCaricoPF;
			}
			set
			{
				if( this.mCausaleCaricoPF != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleCaricoPF");
					this.mCausaleCaricoPF = value;
					this.RaiseNotifyPropertyChanged( "CausaleCaricoPF");
				}
			}
		}

		/// <summary>
		/// No check ties this deposit code to the causal code above; each may be set, cleared or
		/// left null on its own.
		/// </summary>
		[DataMember(Name = "PP04")]
		[Column( Name="CodDepSL")]
		public string DepositoCaricoPF
		{
			get
			{
				return this.mDepositoCaricoPF;
			}
			set
			{
				if( this.mDepositoCaricoPF != value)
				{
					this.RaiseNotifyPropertyChanging( "DepositoCaricoPF");
					this.mDepositoCaricoPF = value;
					this.RaiseNotifyPropertyChanged( "DepositoCaricoPF");
				}
			}
		}

		/// <summary>
		/// NoTemplate marks this property and the five after it, plus ValorizzaConsuntivoMP. It is
		/// the only attribute that sets them apart from the rest.
		/// </summary>
		[NoTemplate]
		[DataMember(Name = "PP05")]
		[Column( Name="CodCauWIP")]
		public string CausaleCaricoMPWIP
		{
			get
			{
				return this.mCausaleCaricoMPWIP;
			}
			set
			{
				if( this.mCausaleCaricoMPWIP != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleCaricoMPWIP");
					this.mCausaleCaricoMPWIP = value;
					this.RaiseNotifyPropertyChanged( "CausaleCaricoMPWIP");
				}
			}
		}
		
		/// <summary>
		/// Changing this deposit does not clear or revalidate CausaleCaricoMPWIP or
		/// CausaleScaricoMPWIP; all three are stored separately.
		/// </summary>
		[NoTemplate]
		[DataMember(Name = "PP06")]
		[Column( Name="CodDepWIP")]
		public string DepositoWIP
		{
			get
			{
				return this.mDepositoWIP;
			}
			set
			{
				if( this.mDepositoWIP != value)
				{
					this.RaiseNotifyPropertyChanging( "DepositoWIP");
					this.mDepositoWIP = value;
					this.RaiseNotifyPropertyChanged( "DepositoWIP");
				}
			}
		}

		[NoTemplate]
		[DataMember(Name = "PP07")]
		[Column( Name="CodCauMPPrel")]
		public string CausaleScaricoMPWIP
		{
			get
			{
				return this.mCausaleScaricoMPWIP;
			}
			set
			{
				if( this.mCausaleScaricoMPWIP != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleScaricoMPWIP");
					this.mCausaleScaricoMPWIP = value;
					this.RaiseNotifyPropertyChanged( "CausaleScaricoMPWIP");
				}
			}
		}

		[NoTemplate]
		[DataMember(Name = "PP08")]
		[Column( Name="CodCauMP")]
		public string CausaleScaricoMP
		{
			get
			{
				return this.mCausaleScaricoMP;
			}
			set
			{
				if( this.mCausaleScaricoMP != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleScaricoMP");
					this.mCausaleScaricoMP = value;
					this.RaiseNotifyPropertyChanged( "CausaleScaricoMP");
				}
			}
		}

		/// <summary>
		/// Filling in this code has no effect on GestioneSfrido; the flag and the codes are stored
		/// without any link.
		/// </summary>
		[NoTemplate]
		[DataMember(Name = "PP09")]
		[Column( Name="CodCauSfrido")]
		public string CausaleCaricoSfrido
		{
			get
			{
				return this.mCausaleCaricoSfrido;
			}
			set
			{
				if( this.mCausaleCaricoSfrido != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleCaricoSfrido");
					this.mCausaleCaricoSfrido = value;
					this.RaiseNotifyPropertyChanged( "CausaleCaricoSfrido");
				}
			}
		}
		
		[NoTemplate]
		[DataMember(Name = "PP10")]
		[Column( Name="CodDepSfrido")]
		public string DepositoCaricoSfrido
		{
			get
			{
				return this.mDepositoCaricoSfrido;
			}
			set
			{
				if( this.mDepositoCaricoSfrido != value)
				{
					this.RaiseNotifyPropertyChanging( "DepositoCaricoSfrido");
					this.mDepositoCaricoSfrido = value;
					this.RaiseNotifyPropertyChanged( "DepositoCaricoSfrido");
				}
			}
		}

		/// <summary>
		/// The property name PrelievoWIP maps to the column UtilizzaPrelievo. Switching the flag
		/// off keeps DepositoWIP and the WIP causal codes unchanged.
		/// </summary>
		[DataMember(Name = "PP11")]
		[Column( Name = "UtilizzaPrelievo")]
		public bool PrelievoWIP
		{
			get
			{
				return this.mPrelievoWIP;
			}
			set
			{
				if( this.mPrelievoWIP != value)
				{
					this.RaiseNotifyPropertyChanging( "PrelievoWIP");
					this.mPrelievoWIP = value;
					this.RaiseNotifyPropertyChanged( "PrelievoWIP");
				}
			}
		}
		
		/// <summary>
		/// Turning this flag on or off leaves CausaleCaricoSfrido and DepositoCaricoSfrido as they
		/// are.
		/// </summary>
		[DataMember(Name = "PP12")]
		[Column( Name="GestisciSfrido")]
		public bool GestioneSfrido
		{
			get
			{
				return this.mGestioneSfrido;
			}
			set
			{
				if( this.mGestioneSfrido != value)
				{
					this.RaiseNotifyPropertyChanging( "GestioneSfrido");
					this.mGestioneSfrido = value;
					this.RaiseNotifyPropertyChanged( "GestioneSfrido");
				}
			}
		}

		[NoTemplate]
		[DataMember(Name = "PP13")]
		[Column( Name="ValorizConsuntivo")]
		public bool ValorizzaConsuntivoMP
		{
			get
			{
				return this.mValorizzaConsuntivoMP;
			}
			set
			{
				if( this.mValorizzaConsuntivoMP != value)
				{
					this.RaiseNotifyPropertyChanging( "ValorizzaConsuntivoMP");
					this.mValorizzaConsuntivoMP = value;
					this.RaiseNotifyPropertyChanged( "ValorizzaConsuntivoMP");
				}
			}
		}

		/// <summary>
		/// With no Name on DataMember, the serialized name is the property name itself. So, unlike
		/// the PP-coded members, renaming this property changes the contract.
		/// </summary>
		[DataMember]
		[Column( Name="Predefinito")]
		public bool Predefinito
		{
			get
			{
				return this.mPredefinito;
			}
			set
			{
				// Nothing here keeps Predefinito unique: setting it true on one instance does not
				// clear it on any other instance.
				if( this.mPredefinito != value)
				{
					this.RaiseNotifyPropertyChanging( "Predefinito");
					this.mPredefinito = value;
					this.RaiseNotifyPropertyChanged( "Predefinito");
				}
			}
		}

		[DataMember]
		[Column( Name="ValorizConsuntivoFasi")]
		public bool ValorizzaConsuntivoFasi
		{
			get
			{
				return this.mValorizzaConsuntivoFasi;
			}
			set
			{
				if( this.mValorizzaConsuntivoFasi != value)
				{
					this.RaiseNotifyPropertyChanging( "ValorizzaConsuntivoFasi");
					this.mValorizzaConsuntivoFasi = value;
					this.RaiseNotifyPropertyChanged( "ValorizzaConsuntivoFasi");
				}
			}
		}

		/// <summary>
		/// SovraLavorazione and SovraProduzione are independent flags; setting one does not affect
		/// the other.
		/// </summary>
		[DataMember]
        [Column(Name = "Sovralavorazione")]
        public bool SovraLavorazione
        {
            get
            {
                return this.mSovraLavorazione;
            }
            set
            {
                if (this.mSovraLavorazione != value)
                {
                    this.RaiseNotifyPropertyChanging("SovraLavorazione");
                    this.mSovraLavorazione = value;
                    this.RaiseNotifyPropertyChanged("SovraLavorazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "Sovrapproduzione")]
        public bool SovraProduzione
        {
            get
            {
                return this.mSovraProduzione;
            }
            set
            {
                if (this.mSovraProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("SovraProduzione");
                    this.mSovraProduzione = value;
                    this.RaiseNotifyPropertyChanged("SovraProduzione");
                }
            }
        }

        [DataMember]
        [Column( Name="GeneraAnaliticaComPrelVers")]
        public bool GeneraAnaliticaComPrelVers
        {
            get
            {
                return this.mGeneraAnaliticaComPrelVers;
            }
            set
            {
                if( this.mGeneraAnaliticaComPrelVers != value)
                {
                    this.RaiseNotifyPropertyChanging( "GeneraAnaliticaComPrelVers");
                    this.mGeneraAnaliticaComPrelVers = value;
                    this.RaiseNotifyPropertyChanged( "GeneraAnaliticaComPrelVers");
                }
            }
        }

        /// <summary>
        /// This code is stored whether or not GeneraAnaliticaComPrelVers is set.
        /// </summary>
        [DataMember]
        [Column( Name="CodCausaleANAComGenerazioneOrdini")]
        public string CausaleAnaliticaGenerazioneOrdini
        {
            get
            {
                return this.mCausaleAnaliticaGenerazioneOrdini;
            }
            set
            {
                if( this.mCausaleAnaliticaGenerazioneOrdini != value)
                {
                    this.RaiseNotifyPropertyChanging( "CausaleAnaliticaGenerazioneOrdini");
                    this.mCausaleAnaliticaGenerazioneOrdini = value;
                    this.RaiseNotifyPropertyChanged( "CausaleAnaliticaGenerazioneOrdini");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoValorizzazioneAnalitica")]
        public Pellarex.Enum.TipoValorizzazioneAnalitica TipoValorizzazioneAnalitica
        {
            get
            {
                return this.mTipoValorizzazioneAnalitica;
            }
            set
            {
                // Enum values compare by their underlying number, and any cast integer, even one
                // the enum does not name, is stored as given. Assigning the zero value to a new
                // instance raises nothing.
                if (this.mTipoValorizzazioneAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazioneAnalitica");
                    this.mTipoValorizzazioneAnalitica = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazioneAnalitica");
                }
            }
        }

        [DataMember]
        [Column(Name = "MovimentoAnaliticoDettagliato")]
        public bool MovimentoAnaliticoDettagliato
        {
            get
            {
                return this.mMovimentoAnaliticoDettagliato;
            }
            set
            {
                if (this.mMovimentoAnaliticoDettagliato != value)
                {
                    this.RaiseNotifyPropertyChanging("MovimentoAnaliticoDettagliato");
                    this.mMovimentoAnaliticoDettagliato = value;
                    this.RaiseNotifyPropertyChanged("MovimentoAnaliticoDettagliato");
                }
            }
        }

		/// <summary>
		/// Named codes resume at PP14 after the unnamed members above, so the PP sequence counts
		/// only members given an explicit Name.
		/// </summary>
		[DataMember(Name = "PP14")]
		[Column( Name="CodClasseMPS")]
		public string ClasseMPS
		{
			get
			{
				return this.mClasseMPS;
			}
			set
			{
				if( this.mClasseMPS != value)
				{
					this.RaiseNotifyPropertyChanging( "ClasseMPS");
					this.mClasseMPS = value;
					this.RaiseNotifyPropertyChanged( "ClasseMPS");
				}
			}
		}

		/// <summary>
		/// The property keeps its spelling AvanzaFaseEsterte and maps to the column AvanzaFaseExt.
		/// Serialization uses PP15, so the property name does not reach the wire.
		/// </summary>
		[DataMember(Name = "PP15")]
		[Column( Name="AvanzaFaseExt")]
		public bool AvanzaFaseEsterte
		{
			get
			{
				return this.mAvanzaFaseEsterte;
			}
			set
			{
				if( this.mAvanzaFaseEsterte != value)
				{
					this.RaiseNotifyPropertyChanging( "AvanzaFaseEsterte");
					this.mAvanzaFaseEsterte = value;
					this.RaiseNotifyPropertyChanged( "AvanzaFaseEsterte");
				}
			}
		}

		[DataMember(Name = "PP16")]
		[Column( Name="CodCausaleAvanzamentoFaseExt")]
		public string CausaleAvanzamentoLavorazioneEsterna
		{
			get
			{
				return this.mCausaleAvanzamentoLavorazioneEsterna;
			}
			set
			{
				if( this.mCausaleAvanzamentoLavorazioneEsterna != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleAvanzamentoLavorazioneEsterna");
					this.mCausaleAvanzamentoLavorazioneEsterna = value;
					this.RaiseNotifyPropertyChanged( "CausaleAvanzamentoLavorazioneEsterna");
				}
			}
		}

		/// <summary>
		/// Despite the quantity-like name, this is a bool flag; no quantity is computed or stored
		/// here.
		/// </summary>
		[DataMember(Name = "PP17")]
		[Column( Name="DeltaQtaLavorata")]
		public bool DeltaQtaLavorata
		{
			get
			{
				return this.mDeltaQtaLavorata;
			}
			set
			{
				if( this.mDeltaQtaLavorata != value)
				{
					this.RaiseNotifyPropertyChanging( "DeltaQtaLavorata");
					this.mDeltaQtaLavorata = value;
					this.RaiseNotifyPropertyChanged( "DeltaQtaLavorata");
				}
			}
		}

		/// <summary>
		/// The field carries no length note, unlike its neighbours, and this setter accepts any
		/// length.
		/// </summary>
		[DataMember(Name = "PP18")]
		[Column( Name="CodCausaleFasiEsterne")]
		public string CausaleDefaultFasiEsterne
		{
			get
			{
				return this.mCausaleDefaultFasiEsterne;
			}
			set
			{
				if( this.mCausaleDefaultFasiEsterne != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleDefaultFasiEsterne");
					this.mCausaleDefaultFasiEsterne = value;
					this.RaiseNotifyPropertyChanged( "CausaleDefaultFasiEsterne");
				}
			}
		}

		[DataMember(Name = "PP19")]
		[Column( Name="CodCausaleFasiInterne")]
		public string CausaleDefaultFasiInterne
		{
			get
			{
				return this.mCausaleDefaultFasiInterne;
			}
			set
			{
				if( this.mCausaleDefaultFasiInterne != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleDefaultFasiInterne");
					this.mCausaleDefaultFasiInterne = value;
					this.RaiseNotifyPropertyChanged( "CausaleDefaultFasiInterne");
				}
			}
		}

		[DataMember(Name = "PP20")]
		[Column( Name="CodCausaleFasiAttrezzaggio")]
		public string CausaleDefaultFasiAttrezzaggio
		{
			get
			{
				return this.mCausaleDefaultFasiAttrezzaggio;
			}
			set
			{
				if( this.mCausaleDefaultFasiAttrezzaggio != value)
				{
					this.RaiseNotifyPropertyChanging( "CausaleDefaultFasiAttrezzaggio");
					this.mCausaleDefaultFasiAttrezzaggio = value;
					this.RaiseNotifyPropertyChanged( "CausaleDefaultFasiAttrezzaggio");
				}
			}
		}

		/// <summary>
		/// The default work centre, machine and operator codes are not looked up or checked for
		/// existence here; whatever string is set is kept.
		/// </summary>
		[DataMember(Name = "PP21")]
		[Column( Name="CodCentro")]
		public string CentroDiLavoroDefault
		{
			get
			{
				return this.mCentroDiLavoroDefault;
			}
			set
			{
				if( this.mCentroDiLavoroDefault != value)
				{
					this.RaiseNotifyPropertyChanging( "CentroDiLavoroDefault");
					this.mCentroDiLavoroDefault = value;
					this.RaiseNotifyPropertyChanged( "CentroDiLavoroDefault");
				}
			}
		}

		[DataMember(Name = "PP22")]
		[Column( Name="CodMacchina")]
		public string MacchinaDefault
		{
			get
			{
				return this.mMacchinaDefault;
			}
			set
			{
				if( this.mMacchinaDefault != value)
				{
					this.RaiseNotifyPropertyChanging( "MacchinaDefault");
					this.mMacchinaDefault = value;
					this.RaiseNotifyPropertyChanged( "MacchinaDefault");
				}
			}
		}

		[DataMember(Name = "PP23")]
		[Column( Name="CodOperaio")]
		public string OperaioDefault
		{
			get
			{
				return this.mOperaioDefault;
			}
			set
			{
				if( this.mOperaioDefault != value)
				{
					this.RaiseNotifyPropertyChanging( "OperaioDefault");
					this.mOperaioDefault = value;
					this.RaiseNotifyPropertyChanged( "OperaioDefault");
				}
			}
		}
				
        /// <summary>
        /// These four flags are independent: setting a details flag as required does not switch on
        /// automatic loading or unloading, and the reverse holds too.
        /// </summary>
        [DataMember(Name = "PP24")]
        [Column(Name = "DettagliMovimentazioneObbligatoriTestaOP")]
        public bool DettagliMovimentazioneObbligatoriTestaOP
        {
            get
            {
                return this.mDettagliMovimentazioneObbligatoriTestaOP;
            }
            set
            {
                if (this.mDettagliMovimentazioneObbligatoriTestaOP != value)
                {
                    this.RaiseNotifyPropertyChanging("DettagliMovimentazioneObbligatoriTestaOP");
                    this.mDettagliMovimentazioneObbligatoriTestaOP = value;
                    this.RaiseNotifyPropertyChanged("DettagliMovimentazioneObbligatoriTestaOP");
                }
            }
        }

        [DataMember(Name = "PP25")]
        [Column(Name = "CaricaDettagliAutomaticiTestaOP")]
        public bool CaricaDettagliAutomaticiTestaOP
        {
            get
            {
                return this.mCaricaDettagliAutomaticiTestaOP;
            }
            set
            {
                if (this.mCaricaDettagliAutomaticiTestaOP != value)
                {
                    this.RaiseNotifyPropertyChanging("CaricaDettagliAutomaticiTestaOP");
                    this.mCaricaDettagliAutomaticiTestaOP = value;
                    this.RaiseNotifyPropertyChanged("CaricaDettagliAutomaticiTestaOP");
                }
            }
        }

        [DataMember(Name = "PP26")]
        [Column(Name = "DettagliMovimentazioneObbligatoriMateriePrime")]
        public bool DettagliMovimentazioneObbligatoriMateriePrime
        {
            get
            {
                return this.mDettagliMovimentazioneObbligatoriMateriePrime;
            }
            set
            {
                if (this.mDettagliMovimentazioneObbligatoriMateriePrime != value)
                {
                    this.RaiseNotifyPropertyChanging("DettagliMovimentazioneObbligatoriMateriePrime");
                    this.mDettagliMovimentazioneObbligatoriMateriePrime = value;
                    this.RaiseNotifyPropertyChanged("DettagliMovimentazioneObbligatoriMateriePrime");
                }
            }
        }

        [DataMember(Name = "PP27")]
        [Column(Name = "ScaricaDettagliAutomaticiMateriePrime")]
        public bool ScaricaDettagliAutomaticiMateriePrime
        {
            get
            {
                return this.mScaricaDettagliAutomaticiMateriePrime;
            }
            set
            {
                if (this.mScaricaDettagliAutomaticiMateriePrime != value)
                {
                    this.RaiseNotifyPropertyChanging("ScaricaDettagliAutomaticiMateriePrime");
                    this.mScaricaDettagliAutomaticiMateriePrime = value;
                    this.RaiseNotifyPropertyChanged("ScaricaDettagliAutomaticiMateriePrime");
                }
            }
        }

        /// <summary>
        /// The property name UtilizzaIntervalloOre maps to the column UtilizzaTurni; code and
        /// notifications must use the property name.
        /// </summary>
        [DataMember(Name = "PP28")]
        [Column(Name = "UtilizzaTurni")]
        public bool UtilizzaIntervalloOre
        {
            get
            {
                return this.mUtilizzaIntervalloOre;
            }
            set
            {
                if (this.mUtilizzaIntervalloOre != value)
                {
                    this.RaiseNotifyPropertyChanging("UtilizzaIntervalloOre");
                    this.mUtilizzaIntervalloOre = value;
                    this.RaiseNotifyPropertyChanged("UtilizzaIntervalloOre");
                }
            }
        }

		/// <summary>
		/// This member has no explicit Name and sits between PP28 and PP29. It serializes under its
		/// property name and leaves the PP sequence unchanged.
		/// </summary>
		[DataMember]
        [Column( Name = "CalcolaImpegnatoProduzioneDaRapportoFabbisogno")]
        public bool CalcolaImpegnatoProduzioneDaRapportoFabbisogno
        {
            get
            {
                return this.mCalcolaImpegnatoProduzioneDaRapportoFabbisogno;
            }
            set
            {
                if( this.mCalcolaImpegnatoProduzioneDaRapportoFabbisogno != value)
                {
                    this.RaiseNotifyPropertyChanging( "CalcolaImpegnatoProduzioneDaRapportoFabbisogno");
                    this.mCalcolaImpegnatoProduzioneDaRapportoFabbisogno = value;
                    this.RaiseNotifyPropertyChanged( "CalcolaImpegnatoProduzioneDaRapportoFabbisogno");
                }
            }
        }

        /// <summary>
        /// The value is stored as any string, with no format or length check, and null is allowed.
        /// Like the other setters, it raises notifications only when the content actually changes.
        /// </summary>
        [DataMember(Name = "PP29")]
        [Column(Name = "EmailErroriComandoProduzione")]
        public string EmailErroriComandoProduzione
        {
            get
            {
                return this.mEmailErroriComandoProduzione;
            }
            set
            {
                if (this.mEmailErroriComandoProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("EmailErroriComandoProduzione");
                    this.mEmailErroriComandoProduzione = value;
                    this.RaiseNotifyPropertyChanged("EmailErroriComandoProduzione");
                }
            }
        }
    }	
}
