/*
 * Holds data-contract entities for three things: authorization rows, EDI transport service rows,
 * and a return document whose row amounts and header totals are computed in code. Most properties
 * raise a changing notification, store the value and then raise a changed notification, and do so
 * only when the new value differs. The service row uses plain auto-properties instead. For the
 * return document, a caller sets weights and packages on a row with SetPesoColliArticolo and
 * prices it with CalcolaTotaliRiga. CalcolaTotali then sums the stored row values into the header,
 * so rows must be computed before it runs. Rows are reached only through the virtual
 * GetRigheDocumento, which derived documents supply.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Operativi
{
    /// <summary>Rappresenta una riga autorizzazione</summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAutorizzazione
        : AbstractUpdatableEntity
    {
        private int mIdDoc;
        [DataMember, Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                // Every notifying property here uses this setter pattern. An equal value returns
                // without events; otherwise RaiseNotifyPropertyChanging fires before the field
                // changes and RaiseNotifyPropertyChanged after it. Both calls pass the property
                // name as a literal string, so renaming a property means updating its strings too.
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        private int mIdRiga;
        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNrRiga;
        [DataMember, Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        private string mUtenteAutorizzazione;
        [DataMember, Column(Name = "UtenteAutorizzazione")]
        public string UtenteAutorizzazione
        {
            get { return mUtenteAutorizzazione; }
            set
            {
                // For strings, != compares contents, so assigning an equal string held in another
                // instance raises no events. Null and the empty string count as different, so
                // switching between them does raise both events.
                if (mUtenteAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("UtenteAutorizzazione");
                    mUtenteAutorizzazione = value;
                    RaiseNotifyPropertyChanged("UtenteAutorizzazione");
                }
            }
        }

        /// <summary>
        /// Until it is assigned, the field holds the enum's zero value, as all enum fields do by
        /// default.
        /// </summary>
        private Pellarex.Enum.StatoAutorizzazione mStatoAutorizzazione;
        [DataMember, Column(Name = "StatoAutorizzazione")]
        public Pellarex.Enum.StatoAutorizzazione StatoAutorizzazione
        {
            get { return mStatoAutorizzazione; }
            set
            {
                if (mStatoAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoAutorizzazione");
                    mStatoAutorizzazione = value;
                    RaiseNotifyPropertyChanged("StatoAutorizzazione");
                }
            }
        }

        private System.DateTime mDataAutorizzazione;
        [DataMember, Column(Name = "DataAutorizzazione")]
        public System.DateTime DataAutorizzazione
        {
            get { return mDataAutorizzazione; }
            set
            {
                // DateTime inequality compares ticks only, so a value with the same ticks but a
                // different Kind counts as equal and raises no events.
                if (mDataAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("DataAutorizzazione");
                    mDataAutorizzazione = value;
                    RaiseNotifyPropertyChanged("DataAutorizzazione");
                }
            }
        }

        /// <summary>
        /// The authorization time is stored as an int beside DataAutorizzazione. No code in this
        /// type combines it with the date's own time part.
        /// </summary>
        private int mOraAutorizzazione;
        [DataMember, Column(Name = "OraAutorizzazione")]
        public int OraAutorizzazione
        {
            get { return mOraAutorizzazione; }
            set
            {
                if (mOraAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("OraAutorizzazione");
                    mOraAutorizzazione = value;
                    RaiseNotifyPropertyChanged("OraAutorizzazione");
                }
            }
        }

        private string mNotaAutorizzazione;
        [DataMember, Column(Name = "NotaAutorizzazione")]
        public string NotaAutorizzazione
        {
            get { return mNotaAutorizzazione; }
            set
            {
                if (mNotaAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("NotaAutorizzazione");
                    mNotaAutorizzazione = value;
                    RaiseNotifyPropertyChanged("NotaAutorizzazione");
                }
            }
        }


        private bool mAutorizzatoDaResponsabile;
        /// <summary>Assume valore true quando l'autorizzazione è stata inserita da un super-user</summary>
        [DataMember, Column(Name = "AutorizzatoDaResponsabile")]
        public bool AutorizzatoDaResponsabile
        {
            get { return mAutorizzatoDaResponsabile; }
            set
            {
                if (mAutorizzatoDaResponsabile != value)
                {
                    RaiseNotifyPropertyChanging("AutorizzatoDaResponsabile");
                    mAutorizzatoDaResponsabile = value;
                    RaiseNotifyPropertyChanged("AutorizzatoDaResponsabile");
                }
            }
        }

        /// <summary>
        /// FirmaSignBook and TipoFirmatarioSignBook are stored independently; nothing in this type
        /// keeps the two consistent with each other.
        /// </summary>
        private bool mFirmaSignBook;
        [DataMember, Column(Name = "FirmaSignBook")]
        public bool FirmaSignBook
        {
            get { return mFirmaSignBook; }
            set
            {
                if (mFirmaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("FirmaSignBook");
                    mFirmaSignBook = value;
                    RaiseNotifyPropertyChanged("FirmaSignBook");
                }
            }
        }

        private Pellarex.Enum.TipoFirmatarioSignBook mTipoFirmatarioSignBook;
        [DataMember, Column(Name = "TipoFirmatarioSignBook")]
        public Pellarex.Enum.TipoFirmatarioSignBook TipoFirmatarioSignBook
        {
            get { return mTipoFirmatarioSignBook; }
            set
            {
                if (mTipoFirmatarioSignBook != value)
                {
                    RaiseNotifyPropertyChanging("TipoFirmatarioSignBook");
                    mTipoFirmatarioSignBook = value;
                    RaiseNotifyPropertyChanged("TipoFirmatarioSignBook");
                }
            }
        }
    }

    /// <summary>Rappresenta i servizi inseriti in Ordine/Fatture per una Proforma</summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaServizioTrasportoEdi
        : AbstractUpdatableEntity
    {
        /// <summary>
        /// Unlike the other entities in this file, these are auto-properties. Changing them raises
        /// no property notifications, even though the type derives from AbstractUpdatableEntity.
        /// </summary>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga { get; set; }

        /// <summary>
        /// The property is named Servizio but is mapped to the column CodServizio, so anything
        /// working by column name must use CodServizio.
        /// </summary>
        [DataMember, Column(Name = "CodServizio")]
        public string Servizio { get; set; }

        [DataMember, Column(Name = "DescrizioneServizio")]
        public string DescrizioneServizio { get; set; }

        /// <summary>
        /// The expected cost is stored exactly as given; this type applies no rounding and no sign
        /// check.
        /// </summary>
        [DataMember, Column(Name = "CostoAtteso")]
        public decimal CostoAtteso { get; set; }

        /// <summary>Se valorizzato a TRUE indica che il servizio è un servizio aggiuntivo e non di default.</summary>
        [DataMember, Column(Name = "ServizioAggiuntivo")]
        public bool ServizioAggiuntivo { get; set; }
    }

    /// <summary>Rappresenta il documento reso Operativ di cui è possibile gestire le date di registrazione comunicazione ricevimento tramite i job</summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(global::RigaDocumentoResoOperativo))]
    public class DocumentoResoOperativoEntity
        : AbstractCardEntity
    {
        /// <summary>
        /// This override adds no messages, so the document contributes no validation rules of its
        /// own beyond whatever the base class does.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) { }

        private Pellarex.Enum.TipoFamigliaDocumento mFamigliaDocumento;
        [DataMember, Column(Name = "FamigliaDocumento")]
        public Pellarex.Enum.TipoFamigliaDocumento FamigliaDocumento
        {
            get { return mFamigliaDocumento; }
            set
            {
                if (mFamigliaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("FamigliaDocumento");
                    mFamigliaDocumento = value;
                    RaiseNotifyPropertyChanged("FamigliaDocumento");
                }
            }
        }

        private Pellarex.Enum.StatoChiusuraDocumento mStatoChiusura;
        [DataMember, Column(Name = "StatoChiusura"), NoTemplate]
        public Pellarex.Enum.StatoChiusuraDocumento StatoChiusura
        {
            get { return mStatoChiusura; }
            set
            {
                if (mStatoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("StatoChiusura");
                    mStatoChiusura = value;
                    RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }

        private int mIdDocReso;
        [DataMember, Column(Name = "IdDocReso")]
        public int IdDocReso
        {
            get { return mIdDocReso; }
            set {
                if (mIdDocReso != value)
                {
                    RaiseNotifyPropertyChanging("IdDocReso");
                    mIdDocReso = value;
                    RaiseNotifyPropertyChanged("IdDocReso");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember, Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private int mIdIndirizzo;
        [DataMember, Column(Name = "IdIndirizzo")]
        public int IdIndirizzo
        {
            get { return mIdIndirizzo; }
            set {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }

        private int mIdVettore;
        [DataMember, Column(Name = "IdVettore")]
        public int IdVettore
        {
            get { return mIdVettore; }
            set {
                if (mIdVettore != value)
                {
                    RaiseNotifyPropertyChanging("IdVettore");
                    mIdVettore = value;
                    RaiseNotifyPropertyChanged("IdVettore");
                }
            }
        }

        /// <summary>
        /// TotaleNrColli, TotaleRitiro, TotaleSconto, TotaleQta and TotaleCubaggio are zeroed and
        /// re-summed by CalcolaTotali. A value assigned to any of them directly lasts only until
        /// the next recalculation.
        /// </summary>
        private int mTotaleNrColli;
        [DataMember, Column(Name = "TotaleNrColli")]
        public int TotaleNrColli
        {
            get { return mTotaleNrColli; }
            set {
                if (mTotaleNrColli != value)
                {
                    RaiseNotifyPropertyChanging("TotaleNrColli");
                    mTotaleNrColli = value;
                    RaiseNotifyPropertyChanged("TotaleNrColli");
                }
            }
        }

        private decimal mTotaleRitiro;
        [DataMember, Column(Name = "TotaleRitiro")]
        public decimal TotaleRitiro
        {
            get { return mTotaleRitiro; }
            set {
                if (mTotaleRitiro != value)
                {
                    RaiseNotifyPropertyChanging("TotaleRitiro");
                    mTotaleRitiro = value;
                    RaiseNotifyPropertyChanged("TotaleRitiro");
                }
            }
        }

        private decimal mTotaleSconto;
        [DataMember, Column(Name = "TotaleSconto")]
        public decimal TotaleSconto
        {
            get { return mTotaleSconto; }
            set {
                if (mTotaleSconto != value)
                {
                    RaiseNotifyPropertyChanging("TotaleSconto");
                    mTotaleSconto = value;
                    RaiseNotifyPropertyChanged("TotaleSconto");
                }
            }
        }

        private System.DateTime mDataRegistrazione;
        [DataMember, Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        private System.DateTime mDataRitiro;
        [DataMember, Column(Name = "DataRitiro")]
        public System.DateTime DataRitiro
        {
            get { return mDataRitiro; }
            set {
                if (mDataRitiro != value)
                {
                    RaiseNotifyPropertyChanging("DataRitiro");
                    mDataRitiro = value;
                    RaiseNotifyPropertyChanged("DataRitiro");
                }
            }
        }

        private System.DateTime mDataRitiroEntroIl;
        [DataMember, Column(Name = "DataRitiroEntroIl")]
        public System.DateTime DataRitiroEntroIl
        {
            get { return mDataRitiroEntroIl; }
            set {
                if (mDataRitiroEntroIl != value)
                {
                    RaiseNotifyPropertyChanging("DataRitiroEntroIl");
                    mDataRitiroEntroIl = value;
                    RaiseNotifyPropertyChanged("DataRitiroEntroIl");
                }
            }
        }

        private decimal mTotaleQta;
        [DataMember, Column(Name = "TotaleQta")]
        public decimal TotaleQta
        {
            get { return mTotaleQta; }
            set {
                if (mTotaleQta != value)
                {
                    RaiseNotifyPropertyChanging("TotaleQta");
                    mTotaleQta = value;
                    RaiseNotifyPropertyChanged("TotaleQta");
                }
            }
        }

        private decimal mTotaleCubaggio;
        [DataMember, Column(Name = "TotaleCubaggio")]
        public decimal TotaleCubaggio
        {
            get { return mTotaleCubaggio; }
            set {
                if (mTotaleCubaggio != value)
                {
                    RaiseNotifyPropertyChanging("TotaleCubaggio");
                    mTotaleCubaggio = value;
                    RaiseNotifyPropertyChanged("TotaleCubaggio");
                }
            }
        }

        /// <summary>Questa proprietà contiene dati utilizzati durante il processo di numerazione.
        /// Non utilizzare direttamente per valorizzare la proprietà-ND.</summary>
        [DataMember(Name = "EE2")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        /// <summary>
        /// This flag is serialized but has no Column attribute and raises no notifications, and
        /// nothing in this type reads it.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Whenever SetNumerazioneDocumento receives a valid numbering, it overwrites this value
        /// with NumeroCompleto. A number set by hand therefore survives only until that call.
        /// </summary>
        private string mNumeroRitiroMerci;
        [DataMember, Column(Name = "NumeroRitiroMerci"), Required]
        public string NumeroRitiroMerci
        {
            get { return mNumeroRitiroMerci; }
            set {
                if (mNumeroRitiroMerci != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRitiroMerci");
                    mNumeroRitiroMerci = value;
                    RaiseNotifyPropertyChanged("NumeroRitiroMerci");
                }
            }
        }

        private string mRagSocSped;
        [DataMember, Column(Name = "RagSocSped")]
        public string RagSocSped
        {
            get { return mRagSocSped; }
            set {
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
            set {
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
            set {
                if (mCittaSped != value)
                {
                    RaiseNotifyPropertyChanging("CittaSped");
                    mCittaSped = value;
                    RaiseNotifyPropertyChanged("CittaSped");
                }
            }
        }

        private string mCapSped;
        [DataMember, Column(Name = "CapSped")]
        public string CapSped
        {
            get { return mCapSped; }
            set {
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
            set {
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
            set {
                if (mNazioneSped != value)
                {
                    RaiseNotifyPropertyChanging("NazioneSped");
                    mNazioneSped = value;
                    RaiseNotifyPropertyChanged("NazioneSped");
                }
            }
        }

        private string mCodDep;
        [DataMember, Column(Name = "CodDep")]
        public string CodDep
        {
            get { return mCodDep; }
            set {
                if (mCodDep != value)
                {
                    RaiseNotifyPropertyChanging("CodDep");
                    mCodDep = value;
                    RaiseNotifyPropertyChanged("CodDep");
                }
            }
        }

        private string mCodProprietaAnomalia;
        [DataMember, Column(Name = "CodProprietaAnomalia"), Required]
        public string CodProprietaAnomalia
        {
            get { return mCodProprietaAnomalia; }
            set {
                if (mCodProprietaAnomalia != value)
                {
                    RaiseNotifyPropertyChanging("CodProprietaAnomalia");
                    mCodProprietaAnomalia = value;
                    RaiseNotifyPropertyChanged("CodProprietaAnomalia");
                }
            }
        }

        /// <summary>
        /// NumeraDDT and RegistraDDT are stored flags only; none of the calculation methods here
        /// read them.
        /// </summary>
        private bool mNumeraDDT;
        [DataMember, Column(Name = "NumeraDDT")]
        public bool NumeraDDT
        {
            get { return mNumeraDDT; }
            set {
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
        public bool RegistraDDT
        {
            get { return mRegistraDDT; }
            set {
                if (mRegistraDDT != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDDT");
                    mRegistraDDT = value;
                    RaiseNotifyPropertyChanged("RegistraDDT");
                }
            }
        }

        private string mNota;
        [DataMember, Column(Name = "Nota")]
        public string Nota
        {
            get { return mNota; }
            set {
                if (mNota != value)
                {
                    RaiseNotifyPropertyChanging("Nota");
                    mNota = value;
                    RaiseNotifyPropertyChanged("Nota");
                }
            }
        }

        /// <summary>
        /// The property is named Divisa but is mapped to the column CodDivisa.
        /// </summary>
        private string mDivisa;
        [DataMember, Column(Name = "CodDivisa"), Required]
        public string Divisa
        {
            get { return mDivisa; }
            set {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>Restituisce le righe documento</summary>
        public IEnumerable<T> GetRigheDocumento<T>()
        {
            // Cast is applied to the untyped list from the virtual overload. A null list makes
            // Cast throw ArgumentNullException immediately. Because Cast is deferred, an element
            // that is not T throws InvalidCastException only when the sequence is enumerated.
            return GetRigheDocumento().Cast<T>();
        }

        /// <summary>Restituisce le righe documento.
        /// </summary>
        public virtual System.Collections.IList GetRigheDocumento()
        {
            // The base implementation returns null. Derived documents override it to expose their
            // row list, and both the generic overload and CalcolaTotali depend on that override
            // because they call Cast on the result.
            return null;
        }

        /// <summary>Assegna la numerazione al documento.
        /// Questo metodo viene invocato quando non è stato specificato un protocollo manuale.
        /// </summary>
        public virtual void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento, bool assegnaProtocollo)
        {
            // A null or invalid numbering clears NumerazioneDocumentoEDI and returns before
            // NumeroRitiroMerci is touched, so the document keeps whatever number it already had.
            if (numerazione == null || !numerazione.IsValid)
            {
                NumerazioneDocumentoEDI = null;
                return;
            }

            // The numbering is stored first so that NumeroRitiroMerci can be read from it. That
            // assignment goes through the property setter, so notifications fire only if the
            // complete number differs.
            NumerazioneDocumentoEDI = numerazione;
            NumeroRitiroMerci = NumerazioneDocumentoEDI.NumeroCompleto;
        }
        

        /// <summary>Imposta pesi, colli e cubaggio dell'articolo.
        /// Questo metodo viene invocato quando viene modificata la quantità della riga.
        /// </summary>
        /// <param name="modificaQta">Specificare se il metodo viene invocato con in seguito ad un evento che ha causato la modifica della quantità della riga.</param>
        public virtual void SetPesoColliArticolo(global::RigaDocumentoResoOperativo riga, ProdottiPesiColliResult prodottiPesiColliResult, bool modificaQta)
        {
            // After a quantity change, the lookup replaces the row's net weight, gross weight and
            // cubage only where its value is positive, so a zero or negative lookup keeps the
            // row's existing figure. Otherwise all three are copied as given, zeros included.
            // Neither riga nor prodottiPesiColliResult is checked, so both must be non-null.
            if (modificaQta)
            {
                if (prodottiPesiColliResult.PesoNetto > 0)
                {
                    riga.PesoNetto = prodottiPesiColliResult.PesoNetto;

                }
                if (prodottiPesiColliResult.PesoLordo > 0)
                {
                    riga.PesoLordo = prodottiPesiColliResult.PesoLordo;
                }
                if (prodottiPesiColliResult.Cubaggio > 0)
                {
                    riga.Cubaggio = prodottiPesiColliResult.Cubaggio;
                }
            }
            else
            {
                riga.PesoNetto = prodottiPesiColliResult.PesoNetto;
                riga.PesoLordo = prodottiPesiColliResult.PesoLordo;
                riga.Cubaggio = prodottiPesiColliResult.Cubaggio;
            }

            // When a pieces-per-package figure is present, packages are the base quantity divided
            // by it, rounded up. For example, 25 / 10 = 2.5 truncates to 2, and the non-zero
            // remainder adds one, giving 3; 20 / 10 gives exactly 2. Convert.ToInt32 throws
            // OverflowException if the quotient falls outside the int range.
            if (prodottiPesiColliResult.PezziPerCollo > 0)
            {
                int nrColli = Convert.ToInt32(Math.Truncate(prodottiPesiColliResult.QuantitaBase / prodottiPesiColliResult.PezziPerCollo));
                if ((prodottiPesiColliResult.QuantitaBase / prodottiPesiColliResult.PezziPerCollo) - nrColli != 0)
                    nrColli = nrColli + 1;
                riga.NrColli = nrColli;
            }
            else
            {
                // Without pieces per package, the lookup's NumeroColli is used directly. As with
                // the weights, after a quantity change it overwrites the row only when it is
                // positive.
                if(modificaQta)
                {
                    if (prodottiPesiColliResult.NumeroColli > 0)
                    {
                        riga.NrColli = prodottiPesiColliResult.NumeroColli;
                    }
                }
                else
                {
                    riga.NrColli = prodottiPesiColliResult.NumeroColli;
                }
            }
        }

        /// <summary>Ricalcola imponibile - imposta - totale della riga</summary>
        public virtual void CalcolaTotaliRiga(global::RigaDocumentoResoOperativo riga, AliquotaIva aliquotaIva, Valuta valutaBase)
        {
            // azzera importi
            AzzeraImportiRiga(riga);
            
            //Imposta Quantità in UM base
            riga.QtaBase = ProdottiBase.ArrotondaQuantita(riga.Qta * riga.FattoreConversione);
            
            // sconti
            riga.ImportoSconto = CalcolaScontoRiga(riga, valutaBase);

            // costi-ricavi aggiuntivi sulla riga
            CalcolaTotaliRigaAccise(riga);

            // imponibile
            CalcolaImponbile(riga, valutaBase);

            // imposta e totale
            CalcolaImposta(riga, aliquotaIva, valutaBase);

        }

        /// <summary>
        /// This overridable hook runs after the discount and before the taxable step. In the base
        /// sequence ImponibileVB has just been zeroed, so article rows get a zero Imponibile here,
        /// and CalcolaImponbile then reassigns Imponibile. An amount set in this hook reaches the
        /// result only if an override of CalcolaImponbile preserves it.
        /// </summary>
        protected virtual void CalcolaTotaliRigaAccise(global::RigaDocumentoResoOperativo riga)
        {
            if (riga.TipoRiga == TipoRigaDocumento.Articolo)
            {
                // l'imponibile viene valorizzato inizialmente con l'ammontare delle accise
                riga.Imponibile = riga.ImponibileVB;
            }
        }

        /// <summary>
        /// All seven amounts are reset before any step runs, so no figure from an earlier
        /// calculation carries into the next one. ImportoSconto is reset even though it is
        /// reassigned right afterwards.
        /// </summary>
        private void AzzeraImportiRiga(global::RigaDocumentoResoOperativo riga)
        {
            riga.Imponibile = decimal.Zero;
            riga.Imposta = decimal.Zero;
            riga.Totale = decimal.Zero;

            riga.ImponibileVB = decimal.Zero;
            riga.ImpostaVB = decimal.Zero;
            riga.TotaleVB = decimal.Zero;

            riga.ImportoSconto = decimal.Zero;
        }

        /// <summary>
        /// Up to four percentage discounts are applied in cascade, each on what the previous ones
        /// left. Example: QtaReso 2 at unit value 50 gives 100. Sconto1 of 10 takes 10, Sconto2 of
        /// 5 takes 5% of the remaining 90, which is 4.5, and zero rates take nothing, for a total
        /// of 14.5. The base is QtaReso, not Qta or QtaBase.
        /// </summary>
        private decimal CalcolaScontoRiga(global::RigaDocumentoResoOperativo riga, Valuta valutaBase)
        {
            decimal impSconto = 0.0M;
            decimal impSconto1 = 0.0M;
            decimal impSconto2 = 0.0M;
            decimal impSconto3 = 0.0M;
            decimal impSconto4 = 0.0M;
            decimal qta = riga.QtaReso;
            decimal impDaScontare = qta * riga.ValoreUnitario;
            if (impDaScontare >= 0.0M)
            {
                impSconto1 = (impDaScontare * riga.Sconto1) / 100.0M;
                impSconto2 = ((impDaScontare - impSconto1) * riga.Sconto2) / 100.0M;
                impSconto3 = ((impDaScontare - impSconto1 - impSconto2) * riga.Sconto3) / 100.0M;
                impSconto4 = ((impDaScontare - impSconto1 - impSconto2 - impSconto3) * riga.Sconto4) / 100.0M;
                impSconto = impSconto1 + impSconto2 + impSconto3 + impSconto4;
            }
            else
            {
                // A negative amount is discounted on its magnitude and the result negated. For
                // example, QtaReso -2 at 50 yields -14.5, so the discount takes the amount's sign.
                // A zero amount takes the first branch and yields zero.
                decimal impDaScontarePos = -impDaScontare;
                impSconto1 = (impDaScontarePos * riga.Sconto1) / 100.0M;
                impSconto2 = ((impDaScontarePos - impSconto1) * riga.Sconto2) / 100.0M;
                impSconto3 = ((impDaScontarePos - impSconto1 - impSconto2) * riga.Sconto3) / 100.0M;
                impSconto4 = ((impDaScontarePos - impSconto1 - impSconto2 - impSconto3) * riga.Sconto4) / 100.0M;
                impSconto = impSconto1 + impSconto2 + impSconto3 + impSconto4;
                impSconto = -impSconto;
            }

            // Only the final sum passes through valutaBase.Arrotonda; the four intermediate
            // discounts keep full decimal precision.
            return valutaBase.Arrotonda(impSconto);
        }

        /// <summary>Calcola l'imponibile della riga. Questo metodo viene invocato dal metodo <see cref="CalcolaTotaliRiga"/>.</summary>
        /// <param name="riga">Contiene la riga documento.</param>
        /// <param name="valutaBase">Valuta Base.</param>
        protected virtual void CalcolaImponbile(global::RigaDocumentoResoOperativo riga, Valuta valutaBase)
        {
            // The taxable amount is QtaReso times unit value minus ImportoSconto, so the discount
            // must already be stored when this runs. With the earlier example, 100 - 14.5 = 85.5.
            // ImponibileVB receives the same value with no conversion.
            riga.Imponibile = valutaBase.Arrotonda((riga.QtaReso * riga.ValoreUnitario) - riga.ImportoSconto);
            riga.ImponibileVB = riga.Imponibile;
        }

        private void CalcolaImposta(global::RigaDocumentoResoOperativo riga, AliquotaIva aliquotaIva, Valuta valutaBase)
        {
            decimal totale = 0.0M;
            decimal totaleVB = 0.0M;
            decimal imposta = 0.0M;
            decimal impostaVB = 0.0M;
            decimal impo = riga.Imponibile;
            decimal imponibileVB = riga.ImponibileVB;
            // Tax is the taxable amount divided by 100, times the rate, then rounded. For example,
            // 85.5 at a rate of 22 gives 18.81, for a total of 104.31. The base-currency tax
            // equals the tax, and its total is ImponibileVB plus that tax, so the two sets match
            // only while ImponibileVB equals Imponibile on entry.
            imposta = valutaBase.Arrotonda((impo / 100.0M) * aliquotaIva.Aliquota);
            impostaVB = imposta; 
            totale = impo + imposta;
            totaleVB = imponibileVB + impostaVB;

            // The taxable amounts are written back unchanged; only tax and totals are new here,
            // and the totals are sums of values that are already rounded.
            riga.Imponibile = impo;
            riga.ImponibileVB = imponibileVB;
            riga.Imposta = imposta;
            riga.Totale = totale;
            riga.ImpostaVB = impostaVB;
            riga.TotaleVB = totaleVB;
        }


        /// <summary>Ricalcola i totali (imponibile/imposta/totale), il totale colli e il totale cubaggio.</summary>
        public virtual void CalcolaTotali()
        {
            // Totals are zeroed first, so repeated calls recompute them instead of accumulating.
            TotaleCubaggio = 0;
            TotaleNrColli = 0;
            TotaleQta = 0;
            TotaleRitiro = 0;
            TotaleSconto = 0;

            // Rows whose TipoRiga is RigaNonPrint or RigaPagine are excluded, and every other row
            // type contributes. Cast runs before the filter, so any row that is not a
            // RigaDocumentoResoOperativo throws InvalidCastException during enumeration.
            var righeArticoli = GetRigheDocumento().Cast<global::RigaDocumentoResoOperativo>().Where(righeDocumento =>
                righeDocumento.TipoRiga != TipoRigaDocumento.RigaNonPrint
                && righeDocumento.TipoRiga != TipoRigaDocumento.RigaPagine);

            // With no qualifying rows, every total stays at the zero set above.
            if (righeArticoli.ToList().Count > 0)
            {
                foreach (var riga in righeArticoli.ToList())
                {
                    // Each sum reads values already stored on the row, so CalcolaTotaliRiga and
                    // SetPesoColliArticolo must have run on the rows first. TotaleRitiro
                    // accumulates the row's Imponibile, not Totale, so tax is not included in it.
                    TotaleQta += riga.QtaReso;
                    TotaleRitiro += riga.Imponibile;
                    TotaleSconto += riga.ImportoSconto;
                    TotaleNrColli += riga.NrColli;
                    TotaleCubaggio += riga.Cubaggio;
                }
            }
        }
    }
}
