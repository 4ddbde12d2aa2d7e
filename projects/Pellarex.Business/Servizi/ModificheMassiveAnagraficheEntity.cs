/*
 * Holds the filter criteria and edit instructions for a bulk change to a set of customer, supplier
 * or lead records, as a serialisable view entity. Each filter property (record type, category,
 * area, country, currency, payment terms, agent, company bank and two flags) carries a "Refresh"
 * data-parameter tag. Its setter raises change notifications only when the value actually differs.
 * A temp table carries the records to change. Plain auto-properties carry the property or link
 * name to change, the value to write and some display settings, and these raise no notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Servizi
{
    /// <summary>
    /// Only members marked DataMember are serialised. Because the private fields are unmarked,
    /// serialisation goes through the public properties, so deserialising runs each setter.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ModificheMassiveAnagraficheEntity : Pellarex.EstroAF.AbstractActionViewEntity
    {
        
        /// <summary>
        /// This is the backing field for the only filter marked Required, which makes it the one
        /// criterion that must be supplied.
        /// </summary>
        private Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;

        
        private string mCategoria;

        
        private string mArea;

        
        private string mNazione;

        
        private string mDivisa;

        
        private string mCondizionePagamento;

        
        /// <summary>
        /// The int filters default to 0 when never set.
        /// </summary>
        private int mAgente;

        
        private int mBancaDitta;

        
        private bool mSoloPercipienti;

        
        private bool mSoloRID;

        
        /// <summary>
        /// This holds the selected records the bulk edit applies to, and it is null until assigned.
        /// </summary>
        private EstroAF.TempTable mAnagrafichedaModificare;
        #region Costruttore

        
        /// <summary>
        /// The constructor leaves every field at its default: null strings and table, 0 ints, false
        /// flags and the enum's zero value.
        /// </summary>
        public ModificheMassiveAnagraficheEntity()
            : base()
        {

        }
        #endregion


        #region Proprieta

        
        /// <summary>
        /// The Refresh group gathers all the filter parameters. This property has no Name argument,
        /// unlike the others, so it relies on the attribute's default naming.
        /// </summary>
        [DataParameter(Group = "Refresh")]
        [Required()]
        [DataMember()]
        public Pellarex.Enum.TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                // Because of this guard, assigning the current value again raises no events. The
                // Changing event fires before the assignment and Changed fires after, so handlers
                // of the first still see the old value.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        
        /// <summary>
        /// The parameter Name ("CategoriaAnagrafica") differs from the property name, but the
        /// notifications below use the property name "Categoria".
        /// </summary>
        [DataParameter(Group = "Refresh", Name = "CategoriaAnagrafica")]
        [DataMember()]
        public string Categoria
        {
            get { return this.mCategoria; }
            set
            {
                // String != compares values ordinally, so null and "" count as different and
                // switching between them raises notifications.
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        
        [DataParameter(Group = "Refresh", Name = "CodArea")]
        [DataMember()]
        public string Area
        {
            get { return this.mArea; }
            set
            {
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    this.mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        
        [DataParameter(Group = "Refresh", Name = "CodNazione")]
        [DataMember()]
        public string Nazione
        {
            get { return this.mNazione; }
            set
            {
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging("Nazione");
                    this.mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }

        
        [DataParameter(Group = "Refresh", Name = "CodDivisa")]
        [DataMember()]
        public string Divisa
        {
            get { return this.mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        
        [DataParameter(Group = "Refresh", Name = "CodPagamento")]
        [DataMember()]
        public string CondizionePagamento
        {
            get { return this.mCondizionePagamento; }
            set
            {
                if (mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamento");
                    this.mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        
        /// <summary>
        /// The agent is filtered by a numeric id rather than a code string.
        /// </summary>
        [DataParameter(Group = "Refresh", Name = "IdAgente")]
        [DataMember()]
        public int Agente
        {
            get { return this.mAgente; }
            set
            {
                if (mAgente != value)
                {
                    RaiseNotifyPropertyChanging("Agente");
                    this.mAgente = value;
                    RaiseNotifyPropertyChanged("Agente");
                }
            }
        }

        
        [DataParameter(Group = "Refresh", Name = "IdBancaDitta")]
        [DataMember()]
        public int BancaDitta
        {
            get { return this.mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        
        /// <summary>
        /// Both bool filters start false.
        /// </summary>
        [DataParameter(Group = "Refresh", Name = "Percipiente")]
        [DataMember()]
        public bool SoloPercipienti
        {
            get { return this.mSoloPercipienti; }
            set
            {
                if (mSoloPercipienti != value)
                {
                    RaiseNotifyPropertyChanging("SoloPercipienti");
                    this.mSoloPercipienti = value;
                    RaiseNotifyPropertyChanged("SoloPercipienti");
                }
            }
        }

        
        [DataParameter(Group = "Refresh", Name = "AutorizzaRID")]
        [DataMember()]
        public bool SoloRID
        {
            get { return this.mSoloRID; }
            set
            {
                if (mSoloRID != value)
                {
                    RaiseNotifyPropertyChanging("SoloRID");
                    this.mSoloRID = value;
                    RaiseNotifyPropertyChanged("SoloRID");
                }
            }
        }

        
        /// <summary>
        /// This property has no DataParameter tag, so it is not part of the Refresh group of
        /// filters.
        /// </summary>
        [DataMember()]
        public EstroAF.TempTable AnagrafichedaModificare
        {
            get { return this.mAnagrafichedaModificare; }
            set
            {
                if (mAnagrafichedaModificare != value)
                {
                    RaiseNotifyPropertyChanging("AnagrafichedaModificare");
                    this.mAnagrafichedaModificare = value;
                    RaiseNotifyPropertyChanged("AnagrafichedaModificare");
                }
            }
        }

        
        /// <summary>
        /// These auto-properties have no equality guard and raise no change notifications, so
        /// listeners are not told when they are set.
        /// </summary>
        [DataMember()]
        public bool AbilitaGestioneDateValidita { get; set; }

        
        [DataMember()]
        public string MaskConto { get; set; }

        
        [DataMember()]
        public int NumeroSconti { get; set; }

        
        /// <summary>
        /// This is the name of the property to overwrite on each selected record, paired with
        /// ValoreProprietaDaModificare for the value to write.
        /// </summary>
        [DataMember()]

        public string NomeProprietaDaModificare { get; set; }

        
        [DataMember()]

        public string NomeLinkDataValueDaModificare { get; set; }

        
        /// <summary>
        /// The value is typed object, so any type can be stored here and nothing in this class
        /// checks that it matches the named property.
        /// </summary>
        [DataMember()]

        public object ValoreProprietaDaModificare { get; set; }

        
        /// <summary>
        /// This is the value paired with NomeLinkDataValueDaModificare, and like the property value
        /// it is untyped.
        /// </summary>
        [DataMember()]

        public object ValoreLinkDataValueDaModificare { get; set; }
        #endregion
    }

}
