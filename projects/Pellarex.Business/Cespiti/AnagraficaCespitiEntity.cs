/*
 * Defines the master-data card for a fixed asset as a serializable entity whose properties map to
 * named storage columns, plus a validation hook that adds warnings. Every settable property except
 * the Intrastat data follows one pattern: the setter compares the new value with its backing field
 * and only on a difference raises a changing notification, stores the value and raises a changed
 * notification. An assignment of an equal value is therefore silent. OnIsValid appends Warning
 * messages to the supplied MessageList instead of throwing.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only members marked DataMember take part in this contract, so NoMagazzino stays out of it
    /// even though it carries a Column mapping.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AnagraficaCespitiEntity : AbstractCardEntity
    {
        private string mCodiceCespite;
        private string mDescrizione;
        private TipoArticolo mTipologiaArticolo;
        private string mCategoria;
        private string mIva;
        private string mClasseCespite;
        private string mSottoClasseCespite;
        private bool mManutenzioneOrdinaria;
        private string mUbicazione;
        private TipoAmmortamentoFiscaleFinanziario mTipoAmmortamento;
        private TipologiaCespite mTipoCespite;
        private bool mAbilitaGestioneDateValidita;

        /// <summary>
        /// Adds up to two warnings and returns nothing, so the caller reads the outcome from
        /// messageList. The two checks are independent and can both fire in one call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // A 44-character code passes and a 45-character code adds the warning. The check only
            // warns, so the longer code is still kept.
            if (CodiceCespite.Length > 44)
            {
                messageList.Add(new MessageItem("Attenzione! La lunghezza del Codice non può superare i 44 caratteri; un codice più lungo può generare errori in altre maschere di gestione dei Cespiti.", -1, "", MessageType.Warning));
            }

            // The four Intrastat fields are checked only when the opt-out flag is set. With the
            // flag off, any combination of values passes here.
            if (DatiIntrastatCespiti.NonGenerareDatiIntrastat)
            {
                // IsNullOrWhiteSpace treats a field holding only spaces as empty, so PaeseOrigine
                // = "  " does not trigger the warning. Any one non-blank field among the four
                // does.
                if (!string.IsNullOrWhiteSpace(DatiIntrastatCespiti.Nomenclatura) ||
                    !string.IsNullOrWhiteSpace(DatiIntrastatCespiti.PaeseOrigine) || 
                    !string.IsNullOrWhiteSpace(DatiIntrastatCespiti.ProvinciaOrigine) ||
                    !string.IsNullOrWhiteSpace(DatiIntrastatCespiti.UnitaMisuraSupplementareDogana))
                {
                    // One warning is added however many of the four fields are filled. It names
                    // the flag through nameof, so renaming that property keeps the reference in
                    // step.
                    messageList.Add(new MessageItem("E' stato impostato il flag Non Generare dati Intrastat, non risulta possibile impostare uno dei seguenti valori: Nomenclatura Combinata, Paese di Origine, Provincia Origine, Unità di Misura Supplementare della Dogana", -1, nameof(DatiIntrastatCespiti.NonGenerareDatiIntrastat), MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// This is the value whose length OnIsValid checks. It is stored under column CodArt, which
        /// differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string CodiceCespite
        {
            get { return mCodiceCespite; }
            set
            {
                // String != compares by value, so reassigning an equal string raises nothing. Null
                // and an empty string count as different.
                if (mCodiceCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCespite");
                    mCodiceCespite = value;
                    RaiseNotifyPropertyChanged("CodiceCespite");
                }
            }
        }

        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoArticolo")]
        public TipoArticolo TipologiaArticolo
        {
            get { return mTipologiaArticolo; }
            set
            {
                if (mTipologiaArticolo != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaArticolo");
                    mTipologiaArticolo = value;
                    RaiseNotifyPropertyChanged("TipologiaArticolo");
                }
            }
        }

        /// <summary>
        /// Categoria, Descrizione and TipoAmmortamento carry Required with a display title.
        /// OnIsValid itself does not check them.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoria")]
        [Required(Title = "Categoria")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodIva")]
        public string Iva
        {
            get { return mIva; }
            set
            {
                if (mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodClasseCespite")]
        public string ClasseCespite
        {
            get { return mClasseCespite; }
            set
            {
                if (mClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodSottoClasseCespite")]
        public string SottoClasseCespite
        {
            get { return mSottoClasseCespite; }
            set
            {
                if (mSottoClasseCespite != value)
                {
                    RaiseNotifyPropertyChanging("SottoClasseCespite");
                    mSottoClasseCespite = value;
                    RaiseNotifyPropertyChanged("SottoClasseCespite");
                }
            }
        }

        [DataMember]
        [Column(Name = "ManutenzioneOrdinaria")]
        public bool ManutenzioneOrdinaria
        {
            get { return mManutenzioneOrdinaria; }
            set
            {
                if (mManutenzioneOrdinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneOrdinaria");
                    mManutenzioneOrdinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneOrdinaria");
                }
            }
        }

        [DataMember]
        [Column(Name = "UbicazioneCespiti")]
        public string Ubicazione
        {
            get { return mUbicazione; }
            set
            {
                if (mUbicazione != value)
                {
                    RaiseNotifyPropertyChanging("Ubicazione");
                    mUbicazione = value;
                    RaiseNotifyPropertyChanged("Ubicazione");
                }
            }
        }

        /// <summary>
        /// The property name and column name differ here: the value is stored in column
        /// TipoAcquisizione.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAcquisizione")]
        [Required(Title = "Tipo Ammortamento")]
        public TipoAmmortamentoFiscaleFinanziario TipoAmmortamento
        {
            get { return mTipoAmmortamento; }
            set
            {
                if (mTipoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("TipoAmmortamento");
                    mTipoAmmortamento = value;
                    RaiseNotifyPropertyChanged("TipoAmmortamento");
                }
            }
        }

        /// <summary>
        /// This property is serialized but has no Column mapping.
        /// </summary>
        [DataMember]
        public TipologiaCespite TipoCespite
        {
            get { return mTipoCespite; }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }

        /// <summary>
        /// It always returns true and has no backing field or setter, so the NoMagazzino column
        /// reads true for every card.
        /// </summary>
        [Column(Name = "NoMagazzino")]
        public bool NoMagazzino
        {
            get { return true; }
        }

        /// <summary>
        /// This property is serialized without a Column mapping and keeps the same
        /// compare-then-notify order as the others.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set { if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                } }
        }

        /// <summary>
        /// An auto-property with no change notifications, so replacing it or editing its fields
        /// raises none from this entity. OnIsValid dereferences it, so it has to be assigned before
        /// validation runs.
        /// </summary>
        [DataMember]
        public DatiIntrastatArticoli DatiIntrastatCespiti { get; set; }
    }
}
