/*
 * Stores a set of lead-related values (area, category, payment terms, contact and recall dates,
 * two agent ids, mail flags, transport charging choices) as a data-contract entity that reports
 * its own changes. Each persisted property pairs a private backing field with a Column name and a
 * setter. The setter acts only when the new value differs: it calls RaiseNotifyPropertyChanging,
 * stores the value, then calls RaiseNotifyPropertyChanged, both inherited from
 * AbstractUpdatableEntity. The constructor seeds DataContatto from the current user context's
 * application date, and every other field starts at its type's default. No property reads or
 * adjusts another, so callers must keep related flags consistent.
 */
using Pellarex.EstroAF;
using System;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The namespace is part of the serialized contract, so peers must use the same string to
    /// exchange this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AltriDatiLeads : AbstractUpdatableEntity
    {
        /// <summary>
        /// The backing fields carry no DataMember attribute, so the data contract serializes the
        /// properties below, not these fields directly.
        /// </summary>
        private string mArea;
        private string mCategoriaLeads;
        private string mContropartita;
        private string mIvaDefault;
        private string mCondizionePagamento;
        private string mContatto;
        /// <summary>
        /// mDataContatto is overwritten in the constructor; the other DateTime fields stay at
        /// DateTime.MinValue until a setter assigns them.
        /// </summary>
        private DateTime mDataContatto;
        private DateTime mDataRichiamo;
        private DateTime mFineValidita;
        /// <summary>
        /// Agent ids start at 0 when nothing has been assigned, because int fields default to zero.
        /// </summary>
        private int mAgente;
        private int mAgente2;
        private int mIdAnagrafica;
        private bool mInvioMail;
        private string mNote;
        private string mRiferimentoInterno;
        private string mVecchioCodice;
        private bool mPersonaFisica;
        private bool mConsumatoreFinale;
        private DateTime mDataDiNascita;
        private string mRegione;
        private string mConto;
        private bool mEscludiDaInvioMail;
        /// <summary>
        /// Enum fields start at the enum's zero value until assigned.
        /// </summary>
        private AddebitaSpeseTrasporto mAddebitaSpeseTrasporto;
        private UsaScaglioniCostoTrasporto mUsaScaglioniCostoTrasporto;

        /// <summary>
        /// A DataContractSerializer does not run constructors when it deserializes, so a
        /// deserialized instance takes DataContatto from the payload instead of from this default.
        /// </summary>
        public AltriDatiLeads()
        {
            // The assignment goes through the property, so change notifications fire during
            // construction unless the application date equals DateTime.MinValue, the field's
            // starting value.
            this.DataContatto = UserContext.Current.DataApplicazione;  
        }




        /// <summary>
        /// Area is exposed under the column name CodArea; every persisted property below follows
        /// the same pattern, where the property name, the field name and the column name can all
        /// differ.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArea")]
        public string Area
        {
            get
            {
                return this.mArea;
            }
            set
            {
                // String != compares content, so assigning equal text raises nothing. Null and the
                // empty string count as different values, so switching between them does raise
                // both notifications.
                if (this.mArea != value)
                {
                    // Changing fires while the field still holds the old value and Changed fires
                    // after the store, so listeners can read both the before and after state.
                    this.RaiseNotifyPropertyChanging("Area");
                    this.mArea = value;
                    this.RaiseNotifyPropertyChanged("Area");
                }

            }
        }
        /// <summary>
        /// The string passed to the notify calls is the property name Categoria, not the field name
        /// mCategoriaLeads or the column CodCatLeads. Renaming the property requires changing these
        /// literals too.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatLeads")]
        public string Categoria
        {
            get
            {
                return this.mCategoriaLeads;
            }
            set
            {
                if (this.mCategoriaLeads != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoriaLeads = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }

            }
        }
        [DataMember]
        [Column(Name = "CodContropartita")]
        public string Contropartita
        {
            get
            {
                return this.mContropartita;
            }
            set
            {
                if (this.mContropartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Contropartita");
                    this.mContropartita = value;
                    this.RaiseNotifyPropertyChanged("Contropartita");
                }

            }
        }
        [DataMember]
        [Column(Name = "CodIvaDefault")]
        public string IvaDefault
        {
            get
            {
                return this.mIvaDefault;
            }
            set
            {
                if (this.mIvaDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("IvaDefault");
                    this.mIvaDefault = value;
                    this.RaiseNotifyPropertyChanged("IvaDefault");
                }

            }
        }
        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get
            {
                return this.mCondizionePagamento;
            }
            set
            {
                if (this.mCondizionePagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    this.RaiseNotifyPropertyChanged("CondizionePagamento");
                }

            }
        }
        [DataMember]
        [Column(Name = "Contatto")]
        public string Contatto
        {
            get
            {
                return this.mContatto;
            }
            set
            {
                if (this.mContatto != value)
                {
                    this.RaiseNotifyPropertyChanging("Contatto");
                    this.mContatto = value;
                    this.RaiseNotifyPropertyChanged("Contatto");
                }

            }
        }
        /// <summary>
        /// DataContatto starts at the application date set by the constructor, not at
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataContatto")]
        public DateTime DataContatto
        {
            get
            {
                return this.mDataContatto;
            }
            set
            {
                // DateTime equality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind counts as no change and raises nothing.
                if (this.mDataContatto != value)
                {
                    this.RaiseNotifyPropertyChanging("DataContatto");
                    this.mDataContatto = value;
                    this.RaiseNotifyPropertyChanged("DataContatto");
                }

            }
        }
        [DataMember]
        [Column(Name = "DataRichiamo")]
        public DateTime DataRichiamo
        {
            get
            {
                return this.mDataRichiamo;
            }
            set
            {
                if (this.mDataRichiamo != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRichiamo");
                    this.mDataRichiamo = value;
                    this.RaiseNotifyPropertyChanged("DataRichiamo");
                }

            }
        }
        /// <summary>
        /// FineValidita stays DateTime.MinValue until assigned; nothing here compares it with
        /// DataContatto or DataRichiamo.
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get
            {
                return this.mFineValidita;
            }
            set
            {
                if (this.mFineValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    this.RaiseNotifyPropertyChanged("FineValidita");
                }

            }
        }
        /// <summary>
        /// Agente and Agente2 map to IdAgente and IdAgente2 and are independent ints. Nothing stops
        /// them holding the same id, and 0 is what an unset agent reads as.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAgente")]
        public int Agente
        {
            get
            {
                return this.mAgente;
            }
            set
            {
                if (this.mAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("Agente");
                    this.mAgente = value;
                    this.RaiseNotifyPropertyChanged("Agente");
                }

            }
        }
        [DataMember]
        [Column(Name = "IdAgente2")]
        public int Agente2
        {
            get
            {
                return this.mAgente2;
            }
            set
            {
                if (this.mAgente2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Agente2");
                    this.mAgente2 = value;
                    this.RaiseNotifyPropertyChanged("Agente2");
                }

            }
        }
        /// <summary>
        /// This IdAnagrafica belongs to AltriDatiLeads, which derives from AbstractUpdatableEntity,
        /// not from AnagraficaEntity. Nothing in this class ties it to
        /// AnagraficaEntity.IdAnagrafica.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }

            }
        }
        /// <summary>
        /// InvioMail and EscludiDaInvioMail each touch only their own field, so both can be true at
        /// the same time. Any precedence between them is decided outside this class.
        /// </summary>
        [DataMember]
        [Column(Name = "InvioMail")]
        public bool InvioMail
        {
            get
            {
                return this.mInvioMail;
            }

            set
            {
                if (this.mInvioMail != value)
                {
                    this.RaiseNotifyPropertyChanging("InvioMail");
                    this.mInvioMail = value;
                    this.RaiseNotifyPropertyChanged("InvioMail");
                }

            }
        }
        [DataMember]
        [Column(Name = "Note")]
        public string Note
        {
            get
            {
                return this.mNote;
            }
            set
            {
                if (this.mNote != value)
                {
                    this.RaiseNotifyPropertyChanging("Note");
                    this.mNote = value;
                    this.RaiseNotifyPropertyChanged("Note");
                }

            }
        }
        /// <summary>
        /// RiferimentoInterno is stored under the column RifInterno.
        /// </summary>
        [DataMember]
        [Column(Name = "RifInterno")]
        public string RiferimentoInterno
        {
            get
            {
                return this.mRiferimentoInterno;
            }
            set
            {
                if (this.mRiferimentoInterno != value)
                {
                    this.RaiseNotifyPropertyChanging("RiferimentoInterno");
                    this.mRiferimentoInterno = value;
                    this.RaiseNotifyPropertyChanged("RiferimentoInterno");
                }

            }
        }
        [DataMember]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get
            {
                return this.mVecchioCodice;
            }
            set
            {
                if (this.mVecchioCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("VecchioCodice");
                    this.mVecchioCodice = value;
                    this.RaiseNotifyPropertyChanged("VecchioCodice");
                }

            }
        }
        
        /// <summary>
        /// PersonaFisica and ConsumatoreFinale are independent flags; setting one never changes the
        /// other.
        /// </summary>
        [DataMember]
        [Column(Name = "PersonaFisica")]
        public bool PersonaFisica
        {
            get
            {
                return this.mPersonaFisica;
            }
            set
            {
                if (this.mPersonaFisica != value)
                {
                    this.RaiseNotifyPropertyChanging("PersonaFisica");
                    this.mPersonaFisica = value;
                    this.RaiseNotifyPropertyChanged("PersonaFisica");
                }

            }
        }
        [DataMember]
        [Column(Name = "ConsumatoreFinale")]
        public bool ConsumatoreFinale
        {
            get
            {
                return this.mConsumatoreFinale;
            }
            set
            {
                if (this.mConsumatoreFinale != value)
                {
                    this.RaiseNotifyPropertyChanging("ConsumatoreFinale");
                    this.mConsumatoreFinale = value;
                    this.RaiseNotifyPropertyChanged("ConsumatoreFinale");
                }

            }
        }
        /// <summary>
        /// DataDiNascita is not tied to PersonaFisica, so it stays DateTime.MinValue unless
        /// assigned, whatever that flag holds.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDiNascita")]
        public DateTime DataDiNascita
        {
            get
            {
                return this.mDataDiNascita;
            }
            set
            {
                if (this.mDataDiNascita != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDiNascita");
                    this.mDataDiNascita = value;
                    this.RaiseNotifyPropertyChanged("DataDiNascita");
                }

            }
        }

        [DataMember]
        [Column(Name = "CodRegione")]
        public string Regione
        {
            get
            {
                return this.mRegione;
            }
            set
            {
                if (this.mRegione != value)
                {
                    this.RaiseNotifyPropertyChanging("Regione");
                    this.mRegione = value;
                    this.RaiseNotifyPropertyChanged("Regione");
                }
            }
        }

        /// <summary>
        /// Conto maps to CodConto and, like the other codes, is kept as free text with no lookup or
        /// format check here.
        /// </summary>
        [DataMember]
        [Column(Name="CodConto")]
        public string Conto
        {
            get
            {
                return this.mConto;
            }
            set
            {
                if (this.mConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        [DataMember]
        [Column(Name="EscludiDaInvioMail")]
        public bool EscludiDaInvioMail
        {
            get
            {
                return this.mEscludiDaInvioMail;
            }
            set
            {
                if (this.mEscludiDaInvioMail != value)
                {
                    this.RaiseNotifyPropertyChanging("EscludiDaInvioMail");
                    this.mEscludiDaInvioMail = value;
                    this.RaiseNotifyPropertyChanged("EscludiDaInvioMail");
                }
            }
        }

        /// <summary>
        /// Enum != compares the underlying numeric values, so assigning the current member raises
        /// no notification.
        /// </summary>
        [DataMember]
        [Column(Name="AddebitaSpeseTrasporto")]
        public AddebitaSpeseTrasporto AddebitaSpeseTrasporto
        {
            get
            {
                return this.mAddebitaSpeseTrasporto;
            }
            set
            {
                if (this.mAddebitaSpeseTrasporto != value)
                {
                    this.RaiseNotifyPropertyChanging("AddebitaSpeseTrasporto");
                    this.mAddebitaSpeseTrasporto = value;
                    this.RaiseNotifyPropertyChanged("AddebitaSpeseTrasporto");
                }
            }
        }

        /// <summary>
        /// UsaScaglioniCostoTrasporto is set independently of AddebitaSpeseTrasporto; neither
        /// setter looks at the other.
        /// </summary>
        [DataMember]
        [Column(Name="UsaScaglioniCostoTrasporto")]
        public UsaScaglioniCostoTrasporto UsaScaglioniCostoTrasporto
        {
            get
            {
                return this.mUsaScaglioniCostoTrasporto;
            }
            set
            {
                if (this.mUsaScaglioniCostoTrasporto != value)
                {
                    this.RaiseNotifyPropertyChanging("UsaScaglioniCostoTrasporto");
                    this.mUsaScaglioniCostoTrasporto = value;
                    this.RaiseNotifyPropertyChanged("UsaScaglioniCostoTrasporto");
                }
            }
        }

        /// <summary>
        /// GestioneAgentiinTesta is an auto-property with DataMember but no Column attribute and no
        /// change notifications. It travels with the serialized entity, but assigning it fires
        /// nothing.
        /// </summary>
        [DataMember]
        public bool GestioneAgentiinTesta { get; set; }
    }
}
