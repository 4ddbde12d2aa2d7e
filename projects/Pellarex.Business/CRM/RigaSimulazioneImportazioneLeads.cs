/*
 * Represents one row of a simulated leads import as change-notifying, serializable properties on
 * the temp-table item base. It repeats the lead fields of ImportazioneLeadsEsitoPositivo without
 * deriving from it, so a field added to one class is not added to the other. Most classification
 * values come in pairs: a code or id plus a Descrizione string, stored in two independent fields.
 * Each setter does nothing when the value is unchanged; otherwise it raises the changing
 * notification, writes the field and raises the changed notification, in that order.
 */
#region Using Directives


using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    /// <summary>        
    /// Rappresenta la riga di un simulazione di importazione leads
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaSimulazioneImportazioneLeads : AbstractTempTableItem
    {
        #region Declarations

        /// <summary>
        /// Holds the enum's zero value until assigned.
        /// </summary>
        private TipoNuovoInserimentoLeads mTipoInserimento;
        /// <summary>
        /// Starts at 0. Setters never reject 0 or negative ids; they only compare with the stored
        /// value.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// All string fields start as null and accept null, empty or any length; nothing here trims
        /// or validates them.
        /// </summary>
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mCodiceFiscale;
        private string mPartitaIva;
        private string mIndirizzo;
        private string mCitta;
        private string mCap;
        private string mProvincia;
        private string mTelefono;
        private string mTelefono2;
        private string mPortatile;
        private string mFax;
        private string mEMail;
        private string mInternet;
        /// <summary>
        /// The code and description pairs start here. Each code field has a matching Descrizione
        /// field, but nothing in this class fills or updates one from the other.
        /// </summary>
        private string mArea;
        private string mDescrizioneArea;
        private string mIvaDefault;
        private string mDescrizioneIvaDefault;
        private string mCategoria;
        private string mDescrizioneCategoria;
        /// <summary>
        /// IdAgente and IdListino are ints, so an unset value reads as 0, while their description
        /// strings read as null.
        /// </summary>
        private int mIdAgente;
        private string mDescrizioneIdAgente;
        private int mIdListino;
        private string mDescrizioneIdListino;
        private string mVecchioCodice;
        /// <summary>
        /// Profilazione, Famiglia and Tipologia are string codes and Valutazione is an int; their
        /// descriptions sit in the separate block below.
        /// </summary>
        private string mProfilazione;
        private string mFamiglia;
        private string mTipologia;
        private int mValutazione;

        /// <summary>
        /// These four descriptions pair with the four fields just above, by name, not by
        /// declaration order.
        /// </summary>
        private string mDescrizioneProfilazione;
        private string mDescrizioneFamiglia;
        private string mDescrizioneTipologia;
        private string mDescrizioneValutazione;

        #endregion

        #region Constructors 

        #endregion

        #region Public Properties

        /// <summary>
        /// With no Order on DataMember, the data contract serializer sorts members alphabetically,
        /// so the declaration order in this file doesn't affect the serialized layout.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoInserimento")]
        public TipoNuovoInserimentoLeads TipoInserimento
        {
            get { return this.mTipoInserimento; }
            set
            {
                // Enum members compare by underlying value, so reassigning the current member
                // raises nothing.
                if (mTipoInserimento != value)
                {
                    // A changing handler that reads TipoInserimento still gets the old value,
                    // because the field is written only after this call.
                    this.RaiseNotifyPropertyChanging("TipoInserimento");
                    this.mTipoInserimento = value;
                    this.RaiseNotifyPropertyChanged("TipoInserimento");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // Integer comparison: 7 to 7 does nothing, while 7 to 0 raises both notifications.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // String != compares content, not reference, so an equal string raises nothing;
                // null to "" still counts as a change.
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    // The literal must match the property name; the compiler doesn't check it when
                    // the property is renamed.
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return this.mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return this.mCodiceFiscale; }
            set
            {
                // Case-sensitive comparison: changing only the letter case of the value raises
                // both notifications.
                if (mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return this.mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return this.mIndirizzo; }
            set
            {
                // Same guard as the other strings; no address parsing or length check happens
                // here.
                if (mIndirizzo != value)
                {
                    this.RaiseNotifyPropertyChanging("Indirizzo");
                    this.mIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return this.mCitta; }
            set
            {
                if (mCitta != value)
                {
                    this.RaiseNotifyPropertyChanging("Citta");
                    this.mCitta = value;
                    this.RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Cap")]
        public string Cap
        {
            get { return this.mCap; }
            set
            {
                // Stored as a string, so leading zeros are kept exactly as assigned.
                if (mCap != value)
                {
                    this.RaiseNotifyPropertyChanging("Cap");
                    this.mCap = value;
                    this.RaiseNotifyPropertyChanged("Cap");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return this.mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    this.RaiseNotifyPropertyChanging("Provincia");
                    this.mProvincia = value;
                    this.RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return this.mTelefono; }
            set
            {
                // Compared by exact content; no normalization of spaces or separators happens
                // first.
                if (mTelefono != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono");
                    this.mTelefono = value;
                    this.RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }


        [DataMember()]
        [Column(Name = "Telefono2")]
        public string Telefono2
        {
            get { return this.mTelefono2; }
            set
            {
                // Independent of Telefono; setting one never touches the other.
                if (mTelefono2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono2");
                    this.mTelefono2 = value;
                    this.RaiseNotifyPropertyChanged("Telefono2");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Portatile")]
        public string Portatile
        {
            get { return this.mPortatile; }
            set
            {
                if (mPortatile != value)
                {
                    this.RaiseNotifyPropertyChanging("Portatile");
                    this.mPortatile = value;
                    this.RaiseNotifyPropertyChanged("Portatile");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Fax")]
        public string Fax
        {
            get { return this.mFax; }
            set
            {
                if (mFax != value)
                {
                    this.RaiseNotifyPropertyChanging("Fax");
                    this.mFax = value;
                    this.RaiseNotifyPropertyChanged("Fax");
                }
            }
        }

        /// <summary>
        /// The Column name is E_Mail but the property and its notifications use EMail.
        /// </summary>
        [DataMember()]
        [Column(Name = "E_Mail")]
        public string EMail
        {
            get { return this.mEMail; }
            set
            {
                // Unchanged values skip both notifications, as in every setter of this class.
                if (mEMail != value)
                {
                    this.RaiseNotifyPropertyChanging("EMail");
                    this.mEMail = value;
                    this.RaiseNotifyPropertyChanged("EMail");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Internet")]
        public string Internet
        {
            get { return this.mInternet; }
            set
            {
                if (mInternet != value)
                {
                    this.RaiseNotifyPropertyChanging("Internet");
                    this.mInternet = value;
                    this.RaiseNotifyPropertyChanged("Internet");
                }
            }
        }

        /// <summary>
        /// Column CodArea maps to property Area. The notifications use Area, so the Cod prefix
        /// appears only in the Column name.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodArea")]
        public string Area
        {
            get { return this.mArea; }
            set
            {
                // Changing Area leaves DescrizioneArea as it was. A caller that changes the code
                // sets the description separately if the two should agree.
                if (mArea != value)
                {
                    this.RaiseNotifyPropertyChanging("Area");
                    this.mArea = value;
                    this.RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        /// <summary>
        /// The column is DescrizioneCodArea and the property is DescrizioneArea, the same prefix
        /// rule as the code it pairs with.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneCodArea")]
        public string DescrizioneArea
        {
            get { return this.mDescrizioneArea; }
            set
            {
                if (mDescrizioneArea != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneArea");
                    this.mDescrizioneArea = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneArea");
                }
            }
        }

        /// <summary>
        /// A string code under column CodIvaDefault; the property name drops the Cod prefix.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodIvaDefault")]
        public string IvaDefault
        {
            get { return this.mIvaDefault; }
            set
            {
                if (mIvaDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("IvaDefault");
                    this.mIvaDefault = value;
                    this.RaiseNotifyPropertyChanged("IvaDefault");
                }
            }
        }

        /// <summary>
        /// The pair is updated independently: setting IvaDefault does not refresh this text.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneCodIvaDefault")]
        public string DescrizioneIvaDefault
        {
            get { return this.mDescrizioneIvaDefault; }
            set
            {
                if (mDescrizioneIvaDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneIvaDefault");
                    this.mDescrizioneIvaDefault = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneIvaDefault");
                }
            }
        }

        /// <summary>
        /// The column CodCatLeads is not the property name with a Cod prefix, so the column name
        /// can't be derived from Categoria by rule.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCatLeads")]
        public string Categoria
        {
            get { return this.mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    this.mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// The description column follows the DescrizioneCod plus code-column pattern,
        /// DescrizioneCodCatLeads.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneCodCatLeads")]
        public string DescrizioneCategoria
        {
            get { return this.mDescrizioneCategoria; }
            set
            {
                if (mDescrizioneCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCategoria");
                    this.mDescrizioneCategoria = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCategoria");
                }
            }
        }

        /// <summary>
        /// An int id whose Column name equals the property name, unlike the string codes that carry
        /// a Cod prefix.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAgente")]
        public int IdAgente
        {
            get { return this.mIdAgente; }
            set
            {
                // Setting 0 on a fresh instance is a no-op, because the field already holds 0.
                if (mIdAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAgente");
                    this.mIdAgente = value;
                    this.RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }

        /// <summary>
        /// A string description for an int id; the two are stored and notified separately.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneIdAgente")]
        public string DescrizioneIdAgente
        {
            get { return this.mDescrizioneIdAgente; }
            set
            {
                if (mDescrizioneIdAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneIdAgente");
                    this.mDescrizioneIdAgente = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneIdAgente");
                }
            }
        }

        /// <summary>
        /// Same int id pattern as IdAgente: the column equals the property name and an unset value
        /// reads 0.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdListino")]
        public int IdListino
        {
            get { return this.mIdListino; }
            set
            {
                if (mIdListino != value)
                {
                    this.RaiseNotifyPropertyChanging("IdListino");
                    this.mIdListino = value;
                    this.RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Not refreshed when IdListino changes; a caller sets both if they should match.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneIdListino")]
        public string DescrizioneIdListino
        {
            get { return this.mDescrizioneIdListino; }
            set
            {
                if (mDescrizioneIdListino != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneIdListino");
                    this.mDescrizioneIdListino = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneIdListino");
                }
            }
        }

        /// <summary>
        /// Same column name as in the other import row classes.
        /// </summary>
        [DataMember()]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return this.mVecchioCodice; }
            set
            {
                if (mVecchioCodice != value)
                {
                    this.RaiseNotifyPropertyChanging("VecchioCodice");
                    this.mVecchioCodice = value;
                    this.RaiseNotifyPropertyChanged("VecchioCodice");
                }
            }
        }

        /// <summary>
        /// Column CodProfilazione maps to property Profilazione; the notifications below use the
        /// property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProfilazione")]
        public string Profilazione
        {
            get { return this.mProfilazione; }
            set
            {
                if (mProfilazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Profilazione");
                    this.mProfilazione = value;
                    this.RaiseNotifyPropertyChanged("Profilazione");
                }
            }
        }

        /// <summary>
        /// Column CodFamiglia maps to property Famiglia, the same prefix rule as Profilazione.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodFamiglia")]
        public string Famiglia
        {
            get { return this.mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    this.RaiseNotifyPropertyChanging("Famiglia");
                    this.mFamiglia = value;
                    this.RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        /// <summary>
        /// Column CodTipologia maps to property Tipologia.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodTipologia")]
        public string Tipologia
        {
            get { return this.mTipologia; }
            set
            {
                if (mTipologia != value)
                {
                    this.RaiseNotifyPropertyChanging("Tipologia");
                    this.mTipologia = value;
                    this.RaiseNotifyPropertyChanged("Tipologia");
                }
            }
        }

        /// <summary>
        /// An int whose column has no Cod prefix, while its description column is
        /// DescrizioneValutazione.
        /// </summary>
        [DataMember()]
        [Column(Name = "Valutazione")]
        public int Valutazione
        {
            get { return this.mValutazione; }
            set
            {
                // Setting Valutazione to its current number raises nothing, and
                // DescrizioneValutazione is left untouched either way.
                if (mValutazione != value)
                {
                    this.RaiseNotifyPropertyChanging("Valutazione");
                    this.mValutazione = value;
                    this.RaiseNotifyPropertyChanged("Valutazione");
                }
            }
        }

        /// <summary>
        /// Column DescrizioneCodProfilazione, property DescrizioneProfilazione: the property drops
        /// Cod as its code partner does.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneCodProfilazione")]
        public string DescrizioneProfilazione
        {
            get { return this.mDescrizioneProfilazione; }
            set
            {
                if (mDescrizioneProfilazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneProfilazione");
                    this.mDescrizioneProfilazione = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneProfilazione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DescrizioneCodFamiglia")]
        public string DescrizioneFamiglia
        {
            get { return this.mDescrizioneFamiglia; }
            set
            {
                // Same guard as every string setter: an equal string returns without
                // notifications.
                if (mDescrizioneFamiglia != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneFamiglia");
                    this.mDescrizioneFamiglia = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneFamiglia");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DescrizioneCodTipologia")]
        public string DescrizioneTipologia
        {
            get { return this.mDescrizioneTipologia; }
            set
            {
                // Changing Tipologia never reaches this field; each side of the pair has its own
                // setter.
                if (mDescrizioneTipologia != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneTipologia");
                    this.mDescrizioneTipologia = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneTipologia");
                }
            }
        }

        /// <summary>
        /// Final property; its column DescrizioneValutazione has no Cod, matching the unprefixed
        /// Valutazione column.
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneValutazione")]
        public string DescrizioneValutazione
        {
            get { return this.mDescrizioneValutazione; }
            set
            {
                if (mDescrizioneValutazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneValutazione");
                    this.mDescrizioneValutazione = value;
                    // Changing, write, changed: the same order as every setter above, so handlers
                    // see the old value first and the new one after.
                    this.RaiseNotifyPropertyChanged("DescrizioneValutazione");
                }
            }
        }

        #endregion       
    }
}
