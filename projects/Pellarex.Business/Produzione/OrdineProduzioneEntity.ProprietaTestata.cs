/*
 * Holds the header data of a production order as properties that map to database columns through
 * Column, to short serialization names through DataMember, and to Required and NoTemplate markers.
 * Each property with a backing field uses the same setter: when the new value differs from the
 * stored one it raises a changing notification, stores the value, then raises a changed
 * notification, so an equal assignment is silent. Some overrides ignore stored state and return
 * constants (TipoDocumento, TipoRegistro, TipoFamiglia), and CodiceNumerazione reads ClasseOrdine.
 * Auto-properties such as Protocollo raise no notifications. The raw material and semi-finished
 * cost setters also announce TotaleCostoMateriali.
 */
using Pellarex.Entity;
using Pellarex.Common;
using System;
using System.Data.SqlTypes;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
	public partial class OrdineProduzioneEntity:DocumentoCommonEntity
	{
		/// <summary>
		/// Chiave Tabella Testata Ordini di Produzione definito dal sistema
		/// </summary> 
		[NoTemplate()]
		[Column(Name = "IdDoc")]
		[IgnorePropertyInXML]
		public override int IdDocumento
		{
			// Returns the backing field directly, with no loading or computation, so the value is
			// whatever the last setter call or direct field write left there.
			get
			{
				return mIdDocumento;
			}
			set
			{
				// The inequality guard stops notifications for a no-op: setting 5 when the id is
				// already 5 raises neither event and leaves the field untouched.
				if (mIdDocumento != value)
				{
					// Changing is raised before the assignment so subscribers can still read the
					// old id through the getter, and Changed after it, when the getter returns the
					// new one. The name is passed as a literal, so it must match the property name
					// exactly for listeners to match it.
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		/// <summary>
		/// The property is getter-only, so although it carries a column mapping, no value can be
		/// assigned to it through this property.
		/// </summary>
		[Column(Name = "TipoDocumento")]
		public override TipologiaDocumento TipoDocumento
		{
			get
			{
				// Every instance reports OrdineProduzione, whatever data it was built from.
				return TipologiaDocumento.OrdineProduzione;
			}
		}
        
        /// <summary>
        /// Data riferimento o registrazione ODP
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP02")]
		[Column(Name = "DataRegistrazione")]
		[Required()]
        public override System.DateTime DataRegistrazione	
        {   
         	// DateTime is a value type, so this never returns null; an instance whose date was
         	// never set holds default(DateTime).
         	get
	        {
                return mDataRegistrazione;
            }
		    set
		    {
                // DateTime equality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind counts as no change: nothing is raised and the old
                // value, with its old Kind, is kept.
                if ((mDataRegistrazione != value)) 
                {
		            RaiseNotifyPropertyChanging("DataRegistrazione");
		            mDataRegistrazione = value;
		            RaiseNotifyPropertyChanged("DataRegistrazione");
		        }
		     }
		}
          
        /// <summary>
        /// Eventuale n.ro documento(Requisito CE)
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP03")]
		[Column(Name = "NumeroDocumento")]
        public override string NumeroDocumento	
        {   
         	// Returns the stored string as is, which may be null when nothing was assigned.
         	get
	        {
                return mNumeroDocumento;
            }
		    set
		    {
                // String inequality here is an ordinal value comparison: "A1" to "a1" is a change,
                // and so is null to empty string, so both raise the notification pair and store
                // the new value.
                if ((mNumeroDocumento != value)) 
                {
		            RaiseNotifyPropertyChanging("NumeroDocumento");
		            mNumeroDocumento = value;
		            RaiseNotifyPropertyChanged("NumeroDocumento");
		        }
		     }
		}
          
        /// <summary>
        ///  Data di stampa Ordine
        /// </summary>
        [DataMember(Name = "OP10")]
        public override System.DateTime DataDocumento	
        {   
         	// Unlike DataRegistrazione, this override carries only a serialization name and no
         	// column mapping.
         	get
	        {
                return mDataDocumento;
            }
		    set
		    {
                // Same guard as the other dates: a change of Kind alone with equal ticks is
                // ignored.
                if ((mDataDocumento != value)) 
                {
		            RaiseNotifyPropertyChanging("DataDocumento");
		            mDataDocumento = value;
		            RaiseNotifyPropertyChanged("DataDocumento");
		        }
		     }
		}
          
        /// <summary>
        ///  Codice Causale Magazzino del PF
        /// </summary>
        [DataMember(Name = "OP15")]
		[Column(Name = "CodCausaleCaricoPF")]
		[Required()]
        public override string CausaleMagazzino	
        {   
         	// Required is declared on this property, but the setter itself accepts null or empty
         	// text; no check happens here.
         	get
	        {
                return mCausaleMagazzino;
            }
		    set
		    {
                // Only a differing code triggers the changing/changed pair with the name
                // "CausaleMagazzino".
                if ((mCausaleMagazzino != value)) 
                {
		            RaiseNotifyPropertyChanging("CausaleMagazzino");
		            mCausaleMagazzino = value;
		            RaiseNotifyPropertyChanged("CausaleMagazzino");
		        }
		     }
		}
          
        /// <summary>
        /// Codice Deposito di Carico del PF
        /// </summary>
        [DataMember(Name = "OP16")]
		[Column(Name = "CodDepCaricoPF")]
		[Required()]
        public override string Deposito	
        {   
         	// Like CausaleMagazzino, a required column whose setter does no validation of its own.
         	get
	        {
                return mDeposito;
            }
		    set
		    {
                // A differing deposit code raises the pair with the name "Deposito".
                if ((mDeposito != value)) 
                {
		            RaiseNotifyPropertyChanging("Deposito");
		            mDeposito = value;
		            RaiseNotifyPropertyChanged("Deposito");
		        }
		     }
		}

        /// <summary>
        ///  Codice Causale Magazzino di un SL
        /// </summary>
        [Column(Name = "CodCausale2")]
        public override string CausaleMagazzino2
        {
            // The backing field is named mCausale2 while notifications use the property name, so
            // listeners must watch "CausaleMagazzino2", not the field name.
            get
            {
                return mCausale2;
            }
            set
            {
                // Equal strings leave mCausale2 and listeners untouched.
                if ((mCausale2 != value))
                {
                    RaiseNotifyPropertyChanging("CausaleMagazzino2");
                    mCausale2 = value;
                    RaiseNotifyPropertyChanged("CausaleMagazzino2");
                }
            }
        }

        /// <summary>
        /// Codice Deposito di Carico di un SL
        /// </summary>
        [Column(Name = "CodDep2")]
        public override string Deposito2
        {
            // Carries a column mapping but no serialization name, unlike the OP-numbered
            // properties.
            get
            {
                return mDeposito2;
            }
            set
            {
                // Only a differing code stores a new value and notifies under "Deposito2".
                if ((mDeposito2 != value))
                {
                    RaiseNotifyPropertyChanging("Deposito2");
                    mDeposito2 = value;
                    RaiseNotifyPropertyChanged("Deposito2");
                }
            }
        }



        /// <summary>
        /// An auto-property: assigning it raises no notification, so a bound view is not told of
        /// changes, and it has no column mapping on it.
        /// </summary>
        [DataMember()]
        public string NumeroDocumentoProposto
        {
            get;
            set;
        }

        /// <summary>
        ///  Protocollo non utilizzato in ordine di produzione ma richiesto per l'ordinamento automatico della grid
        /// </summary>
        [NoTemplate()]
        public override int Protocollo
        {
            // Holds whatever the caller assigns, 0 by default, and raises no notifications when it
            // changes.
            get;
            set;
        }

        /// <summary>
        ///  Requisito Interfaccia, non gestito per Ordini di Produzione
        /// </summary>
        [NoTemplate()]
        public override int IdDocumentoCollegato
        {
            // Plain storage with no notifications; its value is 0 unless a caller sets it.
            get;
            set;
        }

        /// <summary>
        ///  Requisito Interfaccia, non gestito per Ordini di Produzione
        /// </summary>
        [NoTemplate()]
        public override int IdAnagrafica
        {
            // Plain storage defaulting to 0, with no notifications and no column mapping here.
            get;
            set;
        }

        /// <summary>
        ///  Requisito Interfaccia, non gestito per Ordini di Produzione
        /// </summary>
        [NoTemplate()]
        public override TipoAnagraficaOperativa TipologiaControparte
        {
            // Defaults to the enum's zero value and raises no notifications when assigned.
            get;
            set;
        }
        
        /// <summary>
        /// Derived and read-only: the numbering code is whatever ClasseOrdine holds at the time of
        /// the call, so a null class gives a null code.
        /// </summary>
        public override string CodiceNumerazione
        {
            get 
            {
                // ClasseOrdine's setter raises only "ClasseOrdine", so a listener that needs this
                // value should watch that name.
                return ClasseOrdine;
            }
        }

        public override TipoRegistro TipoRegistro
        {
            get
            {
                // A constant: instances never report a register other than Nessuno.
                return TipoRegistro.Nessuno;
            }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                // Every instance reports the Produzione family regardless of its contents.
                return TipoFamigliaDocumento.Produzione;
            }
        }

        /// <summary>
        /// Codice del Prodotto Principale
        /// </summary>
        [DataMember(Name = "OP17")]
		[Column(Name = "CodArt")]
		[Required()]
        public string ProdottoFinito	
        {   
         	// Returns the stored product code; nothing here checks that it refers to an existing
         	// item.
         	get
	        {
                return mProdottoFinito;
            }
		    set
		    {
                // Only a differing code stores the value and raises the pair with
                // "ProdottoFinito".
                if ((mProdottoFinito != value)) 
                {
		            RaiseNotifyPropertyChanging("ProdottoFinito");
		            mProdottoFinito = value;
		            RaiseNotifyPropertyChanged("ProdottoFinito");
		        }
		     }
		}

        /// <summary>
        /// Codice del Prodotto Principale Neutro
        /// </summary>
        [DataMember(Name = "OP80")]
        [Column(Name = "CodDistintaNeutra")]
        public string ProdottoFinitoNeutra
        {
            get
            {
                // Independent of ProdottoFinito: setting one never changes or notifies the other.
                return mProdottoFinitoNeutra;
            }
            set
            {
                // A differing value stores it and notifies under "ProdottoFinitoNeutra".
                if ((mProdottoFinitoNeutra != value))
                {
                    RaiseNotifyPropertyChanging("ProdottoFinitoNeutra");
                    mProdottoFinitoNeutra = value;
                    RaiseNotifyPropertyChanged("ProdottoFinitoNeutra");
                }
            }
        }
          
        /// <summary>
        /// Quantità da Produrre
        /// </summary>
        [DataMember(Name = "OP18")]
		[Column(Name = "QtaDaProdurre")]
		[Required()]
        public decimal QuantitaDaProdurre	
        {   
         	// Returns the stored quantity; the setter accepts any decimal, including zero and
         	// negatives.
         	get
	        {
                return mQuantitaDaProdurre;
            }
		    set
		    {
                // Decimal inequality compares numeric value, not scale: with 1.0 stored, assigning
                // 1.00 counts as equal, so nothing is raised and the stored value keeps its scale
                // of 1.0.
                if ((mQuantitaDaProdurre != value)) 
                {
		            RaiseNotifyPropertyChanging("QuantitaDaProdurre");
		            mQuantitaDaProdurre = value;
		            RaiseNotifyPropertyChanged("QuantitaDaProdurre");
		        }
		     }
		}
          
        /// <summary>
        /// Quantità Prodotta
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP19")]
		[Column(Name = "QtaProdotta")]
        public decimal QuantitaProdotta	
        {   
         	// Not tied to QuantitaDaProdurre: this getter and setter neither read nor limit
         	// against the planned quantity.
         	get
	        {
                return mQuantitaProdotta;
            }
		    set
		    {
                // Same numeric comparison: 0 and 0.00 count as equal, so no notification is raised
                // between them.
                if ((mQuantitaProdotta != value)) 
                {
		            RaiseNotifyPropertyChanging("QuantitaProdotta");
		            mQuantitaProdotta = value;
		            RaiseNotifyPropertyChanged("QuantitaProdotta");
		        }
		     }
		}
          
        /// <summary>
        /// Causale che viene utilizzata per caricare il prodottofinito a Magazzino
        /// </summary>
        [DataMember(Name = "OP20")]
        [Column(Name = "CodCausaleWIP")]
        public string CausaleCaricoMPWIP	
        {   
         	get
	        {
                // Returns the stored code, which may be null when the column or caller left it
                // unset.
                return mCausaleCaricoMPWIP;
            }
		    set
		    {
                // The guard makes repeated assignments of the same code silent.
                if ((mCausaleCaricoMPWIP != value)) 
                {
		            RaiseNotifyPropertyChanging("CausaleCaricoMPWIP");
		            mCausaleCaricoMPWIP = value;
		            RaiseNotifyPropertyChanged("CausaleCaricoMPWIP");
		        }
		     }
		}
          
        /// <summary>
        ///  Deposito che viene utilizzato per caricare il prodottofinito a Magazzino
        /// </summary>
        [DataMember(Name = "OP21")]
        [Column(Name = "CodDepWIP")]
        public string DepositoWIP	
        {   
         	get
	        {
                // The deposit is stored separately from the cause code; setting one never updates
                // the other.
                return mDepositoWIP;
            }
		    set
		    {
                // Only a differing code stores the value and raises the pair with "DepositoWIP".
                if ((mDepositoWIP != value)) 
                {
		            RaiseNotifyPropertyChanging("DepositoWIP");
		            mDepositoWIP = value;
		            RaiseNotifyPropertyChanged("DepositoWIP");
		        }
		     }
		}
          
        /// <summary>
        /// Causale che viene utilizzata per scaricare il MP da Magazzino WIP
        /// </summary>
        [DataMember(Name = "OP22")]
        [Column(Name = "CodCauMP")]
        public string CausaleScaricoVersamento	
        {   
         	get
	        {
                return mCausaleScaricoVersamento;
            }
		    set
		    {
                // An ordinal comparison, so a change in letter case alone counts as a change.
                if ((mCausaleScaricoVersamento != value)) 
                {
		            RaiseNotifyPropertyChanging("CausaleScaricoVersamento");
		            mCausaleScaricoVersamento = value;
		            RaiseNotifyPropertyChanged("CausaleScaricoVersamento");
		        }
		     }
		}
          
        /// <summary>
        /// Causale che viene utilizzata per scaricare il MP registrato sull'ordine dal magazzino principale
        /// </summary>
        [DataMember(Name = "OP23")]
        [Column(Name = "CodCauMPPrel")]
        public string CausaleScaricoPrelievoWIP	
        {   
         	get
	        {
                return mCausaleScaricoPrelievoWIP;
            }
		    set
		    {
                // Only a differing code notifies under "CausaleScaricoPrelievoWIP".
                if ((mCausaleScaricoPrelievoWIP != value)) 
                {
		            RaiseNotifyPropertyChanging("CausaleScaricoPrelievoWIP");
		            mCausaleScaricoPrelievoWIP = value;
		            RaiseNotifyPropertyChanged("CausaleScaricoPrelievoWIP");
		        }
		     }
		}
          
        /// <summary>
        /// Causale che viene utilizzata per caricare lo sfrido a Magazzino
        /// </summary>
        [DataMember(Name = "OP24")]
        [Column(Name = "CodCauSfrido")]
        public string CausaleCaricoSfrido	
        {   
         	get
	        {
                return mCausaleCaricoSfrido;
            }
		    set
		    {
                // Equal codes leave the field and listeners untouched.
                if ((mCausaleCaricoSfrido != value)) 
                {
		            RaiseNotifyPropertyChanging("CausaleCaricoSfrido");
		            mCausaleCaricoSfrido = value;
		            RaiseNotifyPropertyChanged("CausaleCaricoSfrido");
		        }
		     }
		}
          
        /// <summary>
        /// Deposito che viene utilizzato per caricare lo sfrido a Magazzino
        /// </summary>
        [DataMember(Name = "OP25")]
        [Column(Name = "CodDepSfrido")]
        public string DepositoCaricoSfrido	
        {   
         	get
	        {
                return mDepositoCaricoSfrido;
            }
		    set
		    {
                // A differing code stores the value and notifies under "DepositoCaricoSfrido".
                if ((mDepositoCaricoSfrido != value)) 
                {
		            RaiseNotifyPropertyChanging("DepositoCaricoSfrido");
		            mDepositoCaricoSfrido = value;
		            RaiseNotifyPropertyChanged("DepositoCaricoSfrido");
		        }
		     }
		}
          
        /// <summary>
        /// A date with both a column and a serialization name; NoTemplate is set, as on the other
        /// production dates.
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP26")]
        [Column(Name = "DataPresConsegna")]
        public System.DateTime DataPresuntaConsegna	
        {   
         	get
	        {
                return mDataPresuntaConsegna;
            }
		    set
		    {
                // Ticks-only DateTime comparison: an equal instant with a different Kind is
                // ignored.
                if ((mDataPresuntaConsegna != value)) 
                {
		            RaiseNotifyPropertyChanging("DataPresuntaConsegna");
		            mDataPresuntaConsegna = value;
		            RaiseNotifyPropertyChanged("DataPresuntaConsegna");
		        }
		     }
		}
          
        [NoTemplate()]
        [DataMember(Name = "OP27")]
        [Column(Name = "DataInizio")]
        public System.DateTime DataInizioProduzione	
        {   
         	// Like the other dates, never null; an unset value is default(DateTime).
         	get
	        {
                return mDataInizioProduzione;
            }
		    set
		    {
                // Only a different instant raises "DataInizioProduzione" and stores the value.
                if ((mDataInizioProduzione != value)) 
                {
		            RaiseNotifyPropertyChanging("DataInizioProduzione");
		            mDataInizioProduzione = value;
		            RaiseNotifyPropertyChanged("DataInizioProduzione");
		        }
		     }
		}
          
        /// <summary>
        /// Data conclusa di produzione
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP28")]
        [Column(Name = "DataFine")]
        public System.DateTime DataFineProduzione	
        {   
         	get
	        {
                return mDataFineProduzione;
            }
		    set
		    {
                // No ordering is enforced against DataInizioProduzione: an end before the start is
                // stored like any other value.
                if ((mDataFineProduzione != value)) 
                {
		            RaiseNotifyPropertyChanging("DataFineProduzione");
		            mDataFineProduzione = value;
		            RaiseNotifyPropertyChanged("DataFineProduzione");
		        }
		     }
		}
          
        /// <summary>
        /// The planned start date, stored and notified independently of the actual start and end
        /// dates.
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP29")]
        [Column(Name = "DataPresInizioProd")]
        public System.DateTime DataPresuntoInizioProduzione	
        {   
         	get
	        {
                return mDataPresuntoInizioProduzione;
            }
		    set
		    {
                // Same ticks-only comparison as the other dates, so Kind-only changes are dropped.
                if ((mDataPresuntoInizioProduzione != value)) 
                {
		            RaiseNotifyPropertyChanging("DataPresuntoInizioProduzione");
		            mDataPresuntoInizioProduzione = value;
		            RaiseNotifyPropertyChanged("DataPresuntoInizioProduzione");
		        }
		     }
		}
          
        /// <summary>
        /// Stato dell'ordine di produzione (revisione,confermato,in produzione,chiuso)
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP30")]
        [Column(Name = "StatoOrdine")]
        public StatoChiusuraDocumento StatoOrdine	
        {   
         	get
	        {
                return mStatoOrdine;
            }
		    set
		    {
                // Enum comparison uses the underlying value, so any value cast to
                // StatoChiusuraDocumento, even one without a named member, is accepted and stored.
                if ((mStatoOrdine != value)) 
                {
		            RaiseNotifyPropertyChanging("StatoOrdine");
		            mStatoOrdine = value;
		            RaiseNotifyPropertyChanged("StatoOrdine");
		        }
		     }
		}
          
        /// <summary>
        /// Emesso
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP31")]
        [Column(Name = "Emesso")]
        public bool Emesso	
        {   
         	get
	        {
                return mEmesso;
            }
		    set
		    {
                // A flag that changes only when it flips: assigning true over true raises nothing.
                if ((mEmesso != value)) 
                {
		            RaiseNotifyPropertyChanging("Emesso");
		            mEmesso = value;
		            RaiseNotifyPropertyChanged("Emesso");
		        }
		     }
		}
          
        /// <summary>
        /// Registrato
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP32")]
        [Column(Name = "Registrato")]
        public bool Registrato	
        {   
         	get
	        {
                return mRegistrato;
            }
		    set
		    {
                // Independent of Emesso: setting either flag does not touch or notify the other.
                if ((mRegistrato != value)) 
                {
		            RaiseNotifyPropertyChanging("Registrato");
		            mRegistrato = value;
		            RaiseNotifyPropertyChanged("Registrato");
		        }
		     }
		}
          
        /// <summary>
        /// E' presente un prelievo di MP del magazzino principale?
        /// </summary>
        [DataMember(Name = "OP33")]
        [Column(Name = "PrelievoWIP")]
        public bool PrelievoWIP	
        {   
         	get
	        {
                return mPrelievoWIP;
            }
		    set
		    {
                // A flip of the flag raises the pair with "PrelievoWIP"; this setter triggers no
                // other change.
                if ((mPrelievoWIP != value)) 
                {
		            RaiseNotifyPropertyChanging("PrelievoWIP");
		            mPrelievoWIP = value;
		            RaiseNotifyPropertyChanged("PrelievoWIP");
		        }
		     }
		}
          
        /// <summary>
        /// Controllare se è necessario tenere aperto l'ordine, anche in assenza di carichi
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP34")]
        [Column(Name = "ForzaChiusura")]
        public bool ForzaChiusura	
        {   
         	get
	        {
                return mForzaChiusura;
            }
		    set
		    {
                // Stored and notified like the other flags; it does not change StatoOrdine by
                // itself here.
                if ((mForzaChiusura != value)) 
                {
		            RaiseNotifyPropertyChanging("ForzaChiusura");
		            mForzaChiusura = value;
		            RaiseNotifyPropertyChanged("ForzaChiusura");
		        }
		     }
		}
          
        /// <summary>
        /// Indica che l'ordine è effettivamente in corso se in modalità complessivo
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP35")]
        [Column(Name = "ForzaInCorso")]
        public bool ForzaInCorso	
        {   
         	get
	        {
                return mForzaInCorso;
            }
		    set
		    {
                // Only a flip raises "ForzaInCorso"; StatoOrdine is left untouched.
                if ((mForzaInCorso != value)) 
                {
		            RaiseNotifyPropertyChanging("ForzaInCorso");
		            mForzaInCorso = value;
		            RaiseNotifyPropertyChanged("ForzaInCorso");
		        }
		     }
		}

        /// <summary>
        /// Campo supplementare per la classificazione dei documenti
        /// </summary>
        [DataMember(Name = "OP36")]
		[Column(Name = "CodClasse")]
		[Required()]
        public string ClasseOrdine	
        {   
         	get
	        {
                return mClasseOrdine;
            }
		    set
		    {
                // This value also feeds CodiceNumerazione, which reads it on every call and raises
                // no notification of its own.
                if ((mClasseOrdine != value)) 
                {
		            RaiseNotifyPropertyChanging("ClasseOrdine");
		            mClasseOrdine = value;
		            RaiseNotifyPropertyChanged("ClasseOrdine");
		        }
		     }
		}
          
        /// <summary>
        /// Se l'ordine è valorizzato a consuntivo utilizza costi dei MP consuntivi in alternativa ai prezzi da listino
        /// </summary>
        [DataMember(Name = "OP37")]
        [Column(Name = "ValorizConsuntivo")]
        public bool ValorizzaConsuntivoMP	
        {   
         	get
	        {
                return mValorizzaConsuntivoMP;
            }
		    set
		    {
                // Only a flip raises "ValorizzaConsuntivoMP"; ValorizzaConsuntivoFasi is separate
                // and unchanged.
                if ((mValorizzaConsuntivoMP != value)) 
                {
		            RaiseNotifyPropertyChanging("ValorizzaConsuntivoMP");
		            mValorizzaConsuntivoMP = value;
		            RaiseNotifyPropertyChanged("ValorizzaConsuntivoMP");
		        }
		     }
		}

        /// <summary>
        /// Se l'ordine è valorizzato a consuntivo utilizza costi e tempi delle fasi impostati sull'ordine (dati dai centri di lavoro o altro)
        /// </summary>

        [DataMember(Name = "OP96")]
        [Column(Name = "ValorizConsuntivoFasi")]
        public bool ValorizzaConsuntivoFasi
        {
            get
            {
                return mValorizzaConsuntivoFasi;
            }
            set
            {
                // Independent of ValorizzaConsuntivoMP: the two flags can be set in any
                // combination.
                if ((mValorizzaConsuntivoFasi != value))
                {
                    RaiseNotifyPropertyChanging("ValorizzaConsuntivoFasi");
                    mValorizzaConsuntivoFasi = value;
                    RaiseNotifyPropertyChanged("ValorizzaConsuntivoFasi");
                }
            }
        }

          
        /// <summary>
        /// TipoValorizzazioneProdottoFinito
        /// </summary>
        [DataMember(Name = "OP39")]
        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito	
        {   
         	get
	        {
                return mTipoValorizzazioneProdottoFinito;
            }
		    set
		    {
                // Enum comparison by underlying value; a flip to a different type raises the pair
                // with "TipoValorizzazioneProdottoFinito".
                if ((mTipoValorizzazioneProdottoFinito != value)) 
                {
		            RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
		            mTipoValorizzazioneProdottoFinito = value;
		            RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
		        }
		     }
		}

        /// <summary>
        /// Totalizzatore dei costi calcolato da sistema
        /// </summary>
        [DataMember(Name = "OP40")]
        [Column(Name = "TotCostiPrev")]
        public decimal TotaleCostiPreventivo	
        {   
         	get
	        {
                return mTotaleCostiPreventivo;
            }
		    set
		    {
                // Stores the total as given; no cost property here recomputes it from the other
                // totals.
                if ((mTotaleCostiPreventivo != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostiPreventivo");
		            mTotaleCostiPreventivo = value;
		            RaiseNotifyPropertyChanged("TotaleCostiPreventivo");
		        }
		     }
		}

        /// <summary>
        /// Totalizzatore dei tempi preventivi
        /// </summary>
        [DataMember(Name = "OP41")]
        [Column(Name = "TotTempoPrev")]
        public int TotaleTempoPreventivo	
        {   
         	get
	        {
                return mTotaleTempoPreventivo;
            }
		    set
		    {
                // Times are whole int values; a different value replaces the stored one and
                // notifies.
                if ((mTotaleTempoPreventivo != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleTempoPreventivo");
		            mTotaleTempoPreventivo = value;
		            RaiseNotifyPropertyChanged("TotaleTempoPreventivo");
		        }
		     }
		}
          
        /// <summary>
        /// Totalizzatore dei costi calcolato da sistema
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP42")]
        [Column(Name = "TotCostiCons")]
        public decimal TotaleCostiConsuntivo	
        {   
         	get
	        {
                return mTotaleCostiConsuntivo;
            }
		    set
		    {
                // The consuntivo cost total is stored independently of TotaleCostiPreventivo.
                if ((mTotaleCostiConsuntivo != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostiConsuntivo");
		            mTotaleCostiConsuntivo = value;
		            RaiseNotifyPropertyChanged("TotaleCostiConsuntivo");
		        }
		     }
		}
          
        /// <summary>
        /// Totalizzatore dei tempi di produzione
        /// </summary>
        [NoTemplate()]
        [DataMember(Name = "OP43")]
        [Column(Name = "TotTempoCons")]
        public int TotaleTempoConsuntivo
        {
            get
            {
                return mTotaleTempoConsuntivo;
            }
            set
            {
                // Only a different int raises "TotaleTempoConsuntivo".
                if ((mTotaleTempoConsuntivo != value))
                {
                    RaiseNotifyPropertyChanging("TotaleTempoConsuntivo");
                    mTotaleTempoConsuntivo = value;
                    RaiseNotifyPropertyChanged("TotaleTempoConsuntivo");
                }
            }
        }

        /// <summary>
        /// Costo dei materiali ( Materie Prime + Semilavorati )
        /// </summary>
        [DataMember(Name = "OP75")]
        [Column(Name = "TotCostoMateriali")]
        public decimal TotaleCostoMateriali
        {
            // The getter returns its own stored field and does not add TotaleCostoMateriePrime and
            // TotaleCostoSemiLavorati: with 10 and 5 set on those, this still returns whatever was
            // last assigned here.
            get
            {
                return mTotaleCostoMateriali;
            }
            set
            {
                // A direct assignment here raises the full changing/changed pair, unlike the
                // changed-only announcements from the two component setters.
                if ((mTotaleCostoMateriali != value))
                {
                    RaiseNotifyPropertyChanging("TotaleCostoMateriali");
                    mTotaleCostoMateriali = value;
                    RaiseNotifyPropertyChanged("TotaleCostoMateriali");
                }
            }
        }

        /// <summary>
        /// Totalizzatore dei costi delle materie prime registrati sull'ordine
        /// </summary>
        [DataMember(Name = "OP44")]
        [Column(Name = "TotCostoMP")]
        public decimal TotaleCostoMateriePrime	
        {   
         	get
	        {
                return mTotaleCostoMateriePrime;
            }
		    set
		    {
                // A differing value starts the notification sequence; equal values raise nothing,
                // including the extra materials event.
                if ((mTotaleCostoMateriePrime != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostoMateriePrime");
		            mTotaleCostoMateriePrime = value;
		            RaiseNotifyPropertyChanged("TotaleCostoMateriePrime");
                    // Also announces TotaleCostoMateriali without updating its field or raising
                    // Changing for it: going from 10 to 12 raises Changing and Changed for
                    // TotaleCostoMateriePrime, then Changed for TotaleCostoMateriali, whose getter
                    // still returns its stored value.
                    RaiseNotifyPropertyChanged("TotaleCostoMateriali");
                }
             }
		}

        /// <summary>
        /// Totalizzatore dei costi dei semilavorati registrati sull'ordine
        /// </summary>
        [DataMember(Name = "OP45")]
        [Column(Name = "TotCostoSL")]
        public decimal TotaleCostoSemiLavorati	
        {   
         	get
	        {
                return mTotaleCostoSemiLavorati;
            }
		    set
		    {
                // Only a real change leads to the two changed events that follow.
                if ((mTotaleCostoSemiLavorati != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostoSemiLavorati");
		            mTotaleCostoSemiLavorati = value;
		            RaiseNotifyPropertyChanged("TotaleCostoSemiLavorati");
                    // Same extra announcement as in TotaleCostoMateriePrime: listeners re-read
                    // TotaleCostoMateriali, which changes only if a caller also assigns it.
                    RaiseNotifyPropertyChanged("TotaleCostoMateriali");
                }
		     }
		}

        /// <summary>
        /// Totalizzatore dei costi generici
        /// </summary>
        [DataMember(Name = "OP46")]
        [Column(Name = "TotCostoCG")]
        public decimal TotaleCostoGenerici	
        {   
         	get
	        {
                return mTotaleCostoGenerici;
            }
		    set
		    {
                // Stored independently; TotaleCostoOrdine is not recalculated when this changes.
                if ((mTotaleCostoGenerici != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostoGenerici");
		            mTotaleCostoGenerici = value;
		            RaiseNotifyPropertyChanged("TotaleCostoGenerici");
		        }
		     }
		}

        /// <summary>
        /// Totalizzatore dei costi delle fasi di produzione
        /// </summary>
        [DataMember(Name = "OP47")]
        [Column(Name = "TotCostoPRD")]
        public decimal TotaleCostoProduzione	
        {   
         	get
	        {
                return mTotaleCostoProduzione;
            }
		    set
		    {
                // A differing value stores it and raises the pair with "TotaleCostoProduzione"
                // alone.
                if ((mTotaleCostoProduzione != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostoProduzione");
		            mTotaleCostoProduzione = value;
		            RaiseNotifyPropertyChanged("TotaleCostoProduzione");
		        }
		     }
		}
          
        /// <summary>
        /// Totale costo ordine evad+non_.evaduto
        /// </summary>
        [DataMember(Name = "OP48")]
        [Column(Name = "TotCostoOrdine")]
        public decimal TotaleCostoOrdine	
        {   
         	get
	        {
                return mTotaleCostoOrdine;
            }
		    set
		    {
                // Stored as given: nothing here adds the materials, general and production totals
                // into it.
                if ((mTotaleCostoOrdine != value)) 
                {
		            RaiseNotifyPropertyChanging("TotaleCostoOrdine");
		            mTotaleCostoOrdine = value;
		            RaiseNotifyPropertyChanged("TotaleCostoOrdine");
		        }
		     }
		}   
        
        /// <summary>
        /// Commessa
        /// </summary>
        [DataMember(Name = "OP50")]
        [Column(Name = "CodCommessa")]
        public string Commessa	
        {   
         	get
	        {
                return mCommessa;
            }
		    set
		    {
                // An ordinal comparison; a differing code, including null to empty, stores the
                // value and raises the pair with "Commessa".
                if ((mCommessa != value)) 
                {
		            RaiseNotifyPropertyChanging("Commessa");
		            mCommessa = value;
		            RaiseNotifyPropertyChanged("Commessa");
		        }
		     }
		}
	}
}
