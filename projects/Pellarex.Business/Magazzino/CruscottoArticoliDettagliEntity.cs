using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// The contract namespace and the member names make up the serialized shape, so renaming either
    /// breaks exchange with any peer built on the same contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoArticoliDettagliEntity : AbstractModalEntity
    {
        /// <summary>
        /// Tabella temporanea per la memorizzazione della disponibilità filtrata.
        /// </summary>
        private TempTable mDisponibilitaArticoliDettagliFiltrata;

        /// <summary>
        /// Indica se alla tipologia di articolo è applicato il metodo di gestione lotti.
        /// ( Nelle proprietà del colore selezionato il flag Lotti imposta il campo GESTITO_LOTTI = True )
        /// </summary>
        private bool mGestitoLotti;

        /// <summary>
        /// Indica se alla tipologia di articolo è applicato il metodo di gestione matricole.
        /// ( Nelle proprietà del colore selezionato il flag Matricole imposta il campo GESTITO_MATRICOLE = True )
        /// </summary>
        private bool mGestitoMatricole;

        /// <summary>
        /// Indica se alla tipologia di articolo è applicato il metodo di gestione matricole di tipo esterno.
        /// ( MATRICOLA = True AND MATRICOLA_INTERNA = False & MATRICOLA_ESTERNA = True)
        /// </summary>
        private bool mMatricolaEsterna;

        /// <summary>
        /// Numero di colori presenti su Magazzino_Gruppi_Colori
        /// </summary>
        private int mNrVarianti;

        /// <summary>
        /// Numero di coodinate presenti su Magazzino_Gruppi_Taglie
        /// </summary>
        private int mNrCoordinate;

        /// <summary>
        /// Indica se è stato premuto il tasto del calcolo del presunto o no.
        /// </summary>
        private bool mCalcolaPresunto;

        /// <summary>
        /// The table stays null, the flags false and the counts zero until the caller assigns them.
        /// </summary>
        public CruscottoArticoliDettagliEntity()
        {
        }

        /// <summary>
        /// There are no rules for this entity, so this override never adds a message.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Tabella temporanea per la memorizzazione della disponibilità filtrata.
        /// </summary>
        [DataMember]
        public TempTable DisponibilitaArticoliDettagliFiltrata
        {
            get { return mDisponibilitaArticoliDettagliFiltrata; }
            set
            {
                // Assigning the instance already held raises nothing, so rows changed inside the
                // current table are not signalled by this property.
                if (mDisponibilitaArticoliDettagliFiltrata != value)
                {
                    // Changing fires before the field is written and Changed after, so Changing
                    // handlers still read the old table.
                    RaiseNotifyPropertyChanging("DisponibilitaArticoliDettagliFiltrata");
                    mDisponibilitaArticoliDettagliFiltrata = value;
                    RaiseNotifyPropertyChanged("DisponibilitaArticoliDettagliFiltrata");
                }
            }
        }

        /// <summary>
        /// This assigns the auto-property directly, and that property raises no change
        /// notification, so bound views are not told of the new codes.
        /// </summary>
        public void AssegnaCodiciCategorieVarianti(Common.CodiciVariantiArticolo codiciCategorieVarianti)
        {
            CodiciCategorieVarianti = codiciCategorieVarianti;
        }

        /// <summary>
        /// Codici delle categorie di varianti assegnate all'articolo.
        /// </summary>
        [DataMember]
        public Common.CodiciVariantiArticolo CodiciCategorieVarianti { get; set; }

        /// <summary>
        /// Indica se alla tipologia di articolo è applicato il metodo di gestione lotti.
        /// ( Nelle proprietà del colore selezionato il flag Lotti imposta il campo GESTITO_LOTTI = True )
        /// </summary>
        [DataMember]
        public bool GestitoLotti
        {
            get { return mGestitoLotti; }
            set
            {
                // Notification fires only when the flag actually flips; setting true over true is
                // silent.
                if (mGestitoLotti != value)
                {
                    RaiseNotifyPropertyChanging("GestitoLotti");
                    mGestitoLotti = value;
                    RaiseNotifyPropertyChanged("GestitoLotti");
                }
            }
        }

        /// <summary>
        /// Indica se alla tipologia di articolo è applicato il metodo di gestione matricole.
        /// ( Nelle proprietà del colore selezionato il flag Matricole imposta il campo GESTITO_MATRICOLE = True )
        /// </summary>
        [DataMember]
        public bool GestitoMatricole
        {
            get { return mGestitoMatricole; }
            set
            {
                if (mGestitoMatricole != value)
                {
                    RaiseNotifyPropertyChanging("GestitoMatricole");
                    mGestitoMatricole = value;
                    RaiseNotifyPropertyChanged("GestitoMatricole");
                }
            }
        }

        /// <summary>
        /// Indica se alla tipologia di articolo è applicato il metodo di gestione matricole di tipo esterno.
        /// ( MATRICOLA = True AND MATRICOLA_INTERNA = False & MATRICOLA_ESTERNA = True)
        /// </summary>
        [DataMember]
        public bool MatricolaEsterna
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        /// <summary>
        /// Numero di colori presenti su Magazzino_Gruppi_Colori
        /// </summary>
        [DataMember]
        public int NrVarianti
        {
            get { return mNrVarianti; }
            set
            {
                // There is no range check: zero or a negative count is stored as given.
                if (mNrVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NrVarianti");
                    mNrVarianti = value;
                    RaiseNotifyPropertyChanged("NrVarianti");
                }
            }
        }

        /// <summary>
        /// Numero di coodinate presenti su Magazzino_Gruppi_Taglie
        /// </summary>
        [DataMember]
        public int NrCoordinate
        {
            get { return mNrCoordinate; }
            set
            {
                // Like NrVarianti, this count is stored as given, and nothing here keeps it in
                // step with any table content.
                if (mNrCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("NrCoordinate");
                    mNrCoordinate = value;
                    RaiseNotifyPropertyChanged("NrCoordinate");
                }
            }
        }

        /// <summary>
        /// Indica se la numerazione del Lotto/Matricola della distinta è impostata su progressiva annuale.
        /// </summary>
        [DataMember]
        public bool NumerazionePerAnno { get; set; }

        /// <summary>
        /// Indica se è stato premuto il tasto del calcolo del presunto o no.
        /// </summary>
        [DataMember]
        public bool CalcolaPresunto
        {
            get { return mCalcolaPresunto; }
            set
            {
                // This flag changes only through this setter, and nothing in the class resets it
                // after a calculation.
                if (mCalcolaPresunto != value)
                {
                    RaiseNotifyPropertyChanging("CalcolaPresunto");
                    mCalcolaPresunto = value;
                    RaiseNotifyPropertyChanged("CalcolaPresunto");
                }
            }
        }
    }
}
