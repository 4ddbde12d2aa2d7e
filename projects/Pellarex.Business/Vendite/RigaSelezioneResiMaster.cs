/*
 * A flat record of identifiers, dates, texts, two flags and one document-type enum, each exposed
 * as a public property that carries DataMember and Column attributes and raises change
 * notifications from its setter. Every setter follows the same path: compare the incoming value
 * with the stored one, do nothing if they are equal, otherwise call RaiseNotifyPropertyChanging
 * with the property name, store the value, then call RaiseNotifyPropertyChanged with the same
 * name. Both notification methods are called unqualified and are not declared here, so they come
 * from the AbstractTempTableItem base chain. Properties share no state and no setter reads another
 * field, so they can be assigned in any order.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    /// <summary>
    /// DataContract with DataMember on every property means DataContractSerializer reads and writes
    /// values through the public properties, not the private fields, so deserialization runs
    /// through the same setters and their equality checks.
    /// </summary>
    [DataContract]
    public class RigaSelezioneResiMaster : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field for IdProgressivo. Like every int field here it is 0 until set, because
        /// the constructor assigns nothing, so 0 cannot be told apart from never assigned.
        /// </summary>
        private int mIdProgressivo;
        [DataMember, Column(Name = "IdProgressivo")]

        public int IdProgressivo
        {
            get { return mIdProgressivo; }
            set
            {
                // The guard makes repeated assignments silent. For example, setting IdProgressivo
                // to 5 when it already holds 5 raises neither notification, while changing 0 to 5
                // raises both, in order.
                if (mIdProgressivo != value)
                {
                    // The changing notification is raised before the field is written, so any
                    // handler that reads IdProgressivo at this point still sees the old value.
                    RaiseNotifyPropertyChanging("IdProgressivo");
                    mIdProgressivo = value;
                    // Raised only after the new value is stored, so handlers reading the property
                    // here see the updated value. The string literal must match the property name
                    // exactly, and renaming the property without updating both literals leaves
                    // listeners hearing the old name.
                    RaiseNotifyPropertyChanged("IdProgressivo");
                }
            }
        }
        private int mIdDocReso;
        [DataMember, Column(Name = "IdDocReso")]

        public int IdDocReso {
            get { return mIdDocReso; }
            set
            {
                if (mIdDocReso != value)
                {
                    RaiseNotifyPropertyChanging("IdDocReso");
                    mIdDocReso = value;
                    RaiseNotifyPropertyChanged("IdDocReso");
                }
            }
        }
        /// <summary>
        /// DateTime fields start at DateTime.MinValue. DateTime inequality compares only Ticks and
        /// ignores Kind, so assigning a value with the same ticks but a different Kind counts as no
        /// change: nothing is raised and the stored Kind stays as it was.
        /// </summary>
        private DateTime mDataRitiro;
        [DataMember, Column(Name = "DataRitiro")]

        public DateTime DataRitiro {
            get { return mDataRitiro; }
            set
            {
                if (mDataRitiro != value)
                {
                    RaiseNotifyPropertyChanging("DataRitiro");
                    mDataRitiro = value;
                    RaiseNotifyPropertyChanged("DataRitiro");
                }
            }
        }
        private string mNumeroRitiro;
        /// <summary>
        /// StringLen(20) is only declared on the property. The setter itself stores a string of any
        /// length, so the limit applies only where something reads the attribute.
        /// </summary>
        [DataMember, Column(Name = "NumeroRitiro"), StringLen(20)]
        public string NumeroRitiro {
            get { return mNumeroRitiro; }
            set
            {
                // String inequality in C# compares contents ordinally, so a different instance
                // holding the same text raises nothing. Null and the empty string are distinct, so
                // changing one to the other raises both notifications.
                if (mNumeroRitiro != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRitiro");
                    mNumeroRitiro = value;
                    RaiseNotifyPropertyChanged("NumeroRitiro");
                }
            }
        }
        private DateTime mDataRegistrazione;
        [DataMember, Column(Name = "DataRegistrazione")]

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
        private string mRagioneSociale;
        /// <summary>
        /// Unlike NumeroRitiro and NumeroDocumento, this property carries no StringLen attribute,
        /// so no length is declared for it.
        /// </summary>
        [DataMember, Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        private string mNumeroDocumento;
        [DataMember, Column(Name = "NumeroDocumento"), StringLen(20)]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        /// <summary>
        /// DataDocumento, DataRegistrazione and DataRitiro are stored independently. No setter
        /// compares or orders them against each other.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember, Column(Name = "DataDocumento")]

        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        private string mNota;
        [DataMember, Column(Name = "Nota")]
        public string Nota
        {
            get { return mNota; }
            set
            {
                if (mNota != value)
                {
                    RaiseNotifyPropertyChanging("Nota");
                    mNota = value;
                    RaiseNotifyPropertyChanged("Nota");
                }
            }
        }
        /// <summary>
        /// IdAnagrafica, IdAnagraficaRiferimento and IdAnagraficaSpedizione are separate fields
        /// with no link between their setters. Setting one never changes or checks the others.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember, Column(Name = "IdAnagrafica")]

        public int IdAnagrafica {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// Both bool flags start false. Setting either flag to false on a new instance is therefore
        /// no change and raises nothing. Only a real flip in either direction notifies.
        /// </summary>
        private bool mNumeraDDT;
        [DataMember, Column(Name = "NumeraDDT")]

        public bool NumeraDDT {
            get { return mNumeraDDT; }
            set
            {
                if (mNumeraDDT != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDDT");
                    mNumeraDDT = value;
                    RaiseNotifyPropertyChanged("NumeraDDT");
                }
            }
        }
        private bool mRegistraDDT;
        [DataMember, Column(Name = "RegistraDDT")]

        public bool RegistraDDT {
            get { return mRegistraDDT; }
            set
            {
                if (mRegistraDDT != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDDT");
                    mRegistraDDT = value;
                    RaiseNotifyPropertyChanged("RegistraDDT");
                }
            }
        }
        /// <summary>
        /// Holds an arbitrary string code. The setter applies no format or lookup check, only the
        /// equality guard.
        /// </summary>
        private string mCodProprietaAnomalia;
        [DataMember, Column(Name = "CodProprietaAnomalia")]
        public string CodProprietaAnomalia
        {
            get { return mCodProprietaAnomalia; }
            set
            {
                if (mCodProprietaAnomalia != value)
                {
                    RaiseNotifyPropertyChanging("CodProprietaAnomalia");
                    mCodProprietaAnomalia = value;
                    RaiseNotifyPropertyChanged("CodProprietaAnomalia");
                }
            }
        }
        /// <summary>
        /// Enum inequality compares the underlying numeric values. Until assigned, the field holds
        /// the value with underlying 0, whether or not TipologiaDocumento names a member for it.
        /// </summary>
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
        [DataMember, Column(Name = "TipoDocumento")]

        public Pellarex.Enum.TipologiaDocumento TipoDocumento {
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
        /// <summary>
        /// This text is not derived from TipoDocumento. Assigning TipoDocumento leaves it
        /// untouched, so callers must set both to keep them consistent.
        /// </summary>
        private string mTipoDocumentoDescrizione;
        [DataMember, Column(Name = "TipoDocumentoDescrizione")]
        public string TipoDocumentoDescrizione
        {
            get { return mTipoDocumentoDescrizione; }
            set
            {
                if (mTipoDocumentoDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoDescrizione");
                    mTipoDocumentoDescrizione = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoDescrizione");
                }
            }
        }
        private int mIdAnagraficaRiferimento;
        [DataMember, Column(Name = "IdAnagraficaRiferimento")]

        public int IdAnagraficaRiferimento
        {
            get { return mIdAnagraficaRiferimento; }
            set
            {
                if (mIdAnagraficaRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaRiferimento");
                    mIdAnagraficaRiferimento = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaRiferimento");
                }
            }
        }
        /// <summary>
        /// IdIndirizzo and the shipping strings that follow (RagSocSped through NazioneSped) are
        /// independent fields. Changing IdIndirizzo does not clear or refill them.
        /// </summary>
        private int mIdIndirizzo;
        [DataMember, Column(Name = "IdIndirizzo")]

        public int IdIndirizzo {
            get { return mIdIndirizzo; }
            set
            {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }
        private string mRagSocSped;
        [DataMember, Column(Name = "RagSocSped")]
        public string RagSocSped
        {
            get { return mRagSocSped; }
            set
            {
                if (mRagSocSped != value)
                {
                    RaiseNotifyPropertyChanging("RagSocSped");
                    mRagSocSped = value;
                    RaiseNotifyPropertyChanged("RagSocSped");
                }
            }
        }
        private string mIndirizzoSped;
        [DataMember, Column(Name = "IndirizzoSped")]
        public string IndirizzoSped
        {
            get { return mIndirizzoSped; }
            set
            {
                if (mIndirizzoSped != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoSped");
                    mIndirizzoSped = value;
                    RaiseNotifyPropertyChanged("IndirizzoSped");
                }
            }
        }
        private string mCittaSped;
        [DataMember, Column(Name = "CittaSped")]
        public string CittaSped
        {
            get { return mCittaSped; }
            set
            {
                if (mCittaSped != value)
                {
                    RaiseNotifyPropertyChanging("CittaSped");
                    mCittaSped = value;
                    RaiseNotifyPropertyChanged("CittaSped");
                }
            }
        }
        /// <summary>
        /// Kept as a string, so the value is stored and compared exactly as given, with no numeric
        /// conversion.
        /// </summary>
        private string mCapSped;
        [DataMember, Column(Name = "CapSped")]
        public string CapSped
        {
            get { return mCapSped; }
            set
            {
                if (mCapSped != value)
                {
                    RaiseNotifyPropertyChanging("CapSped");
                    mCapSped = value;
                    RaiseNotifyPropertyChanged("CapSped");
                }
            }
        }
        private string mProvSped;
        [DataMember, Column(Name = "ProvSped")]
        public string ProvSped
        {
            get { return mProvSped; }
            set
            {
                if (mProvSped != value)
                {
                    RaiseNotifyPropertyChanging("ProvSped");
                    mProvSped = value;
                    RaiseNotifyPropertyChanged("ProvSped");
                }
            }
        }
        private string mNazioneSped;
        [DataMember, Column(Name = "NazioneSped")]
        public string NazioneSped
        {
            get { return mNazioneSped; }
            set
            {
                if (mNazioneSped != value)
                {
                    RaiseNotifyPropertyChanging("NazioneSped");
                    mNazioneSped = value;
                    RaiseNotifyPropertyChanged("NazioneSped");
                }
            }
        }
        /// <summary>
        /// CodCausale and CodMotivazione are plain strings with no cross-check between them or
        /// against any list.
        /// </summary>
        private string mCodCausale;
        [DataMember, Column(Name = "CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        private string mCodMotivazione;
        [DataMember, Column(Name = "CodMotivazione")]
        public string CodMotivazione
        {
            get { return mCodMotivazione; }
            set
            {
                if (mCodMotivazione != value)
                {
                    RaiseNotifyPropertyChanging("CodMotivazione");
                    mCodMotivazione = value;
                    RaiseNotifyPropertyChanged("CodMotivazione");
                }
            }
        }
        /// <summary>
        /// IdVettore and the Vettore text are set separately. Neither setter updates the other, so
        /// an id and a name can disagree if only one is assigned.
        /// </summary>
        private int mIdVettore;
        [DataMember, Column(Name = "IdVettore")]

        public int IdVettore {
            get { return mIdVettore; }
            set
            {
                if (mIdVettore != value)
                {
                    RaiseNotifyPropertyChanging("IdVettore");
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged("IdVettore");
                }
            }
        }
        private string mVettore;
        [DataMember, Column(Name = "Vettore")]
        public string Vettore
        {
            get { return mVettore; }
            set
            {
                if (mVettore != value)
                {
                    RaiseNotifyPropertyChanging("Vettore");
                    mVettore = value;
                    RaiseNotifyPropertyChanged("Vettore");
                }
            }
        }
        private int mIdAnagraficaSpedizione;
        [DataMember, Column(Name = "IdAnagraficaSpedizione")]

        public int IdAnagraficaSpedizione {
            get { return mIdAnagraficaSpedizione; }
            set
            {
                if (mIdAnagraficaSpedizione != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaSpedizione");
                    mIdAnagraficaSpedizione = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaSpedizione");
                }
            }
        }
        /// <summary>
        /// Last property of the record. It follows the same guard-then-notify pattern as every
        /// other setter, with 0 as its unset value.
        /// </summary>
        private int mIdAgente;
        [DataMember, Column(Name = "IdAgente")]

        public int IdAgente {
            get { return mIdAgente; }
            set
            {
                if (mIdAgente != value)
                {
                    RaiseNotifyPropertyChanging("IdAgente");
                    mIdAgente = value;
                    RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }

        /// <summary>
        /// Only chains to the parameterless base constructor. It sets no field and raises no
        /// notification, so every property starts at its type default: 0, false, null,
        /// DateTime.MinValue, or the zero enum value.
        /// </summary>
        public RigaSelezioneResiMaster()
            : base()
        {
        }

    }
}
