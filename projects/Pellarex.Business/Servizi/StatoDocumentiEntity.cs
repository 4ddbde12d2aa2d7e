/*
 * Holds the status record of one document: identifiers, dates, currency, workflow flags and
 * totals, most of them serialized as data members and tagged with a Column name. Every settable
 * property follows one pattern: compare the new value with the stored field, and only when it
 * differs raise the changing notification, assign, then raise the changed notification. Assigning
 * the current value therefore raises nothing. Several base-class members are overridden with fixed
 * answers. TipoFamiglia and TipologiaAnagrafica are recomputed on each read from the document type
 * and the Leads flag rather than stored.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    /// <summary>
    /// DataMember properties without an explicit name serialize under the property name. Renaming a
    /// property therefore changes its serialized name, while its Column string stays as written.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StatoDocumentiEntity : DocumentoEntityBase {
        #region Constructor
        #endregion Constructor

        #region private variables

        /// <summary>
        /// Backing fields for the properties below; in this class they are assigned only through
        /// the setters, which keeps every change paired with its notifications.
        /// </summary>
        private int mIdDocumento;
        private TipologiaDocumento mTipoDocumentoInterno;
        private string mNumeroDocumento;
        private DateTime mDataRegistrazione;
        private int mProtocollo;
        private DateTime mDataDocumento;
        private int mIdAnagrafica;
        private string mDivisa;
        private bool mEmesso;
        private bool mInviato;
        private bool mMagazzino;
        private bool mProvvigioneFatturata;
        private bool mRegistrato;
        private bool mStampato;
        private decimal mTotaleImponibile;
        private decimal mTotaleImposta;
        private decimal mTotaleDocumento;
        private decimal mTotaleMerce;
        private decimal mTotaleDaPagare;
        private decimal mTotaleValutaBase;
        private bool mLeads;
        private int mIdScadenza;
        private TipoAnagraficaOperativa mTipoAnagraficaOperativa;
        #endregion private variables

        #region public properties

        /// <summary>
        /// The Column string is IdDoc while the notification name is the literal "IdDocumento";
        /// that literal has to be kept in step with the property name by hand.
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
        public override Int32 IdDocumento {
            get { return mIdDocumento; }
            set { if (mIdDocumento != value) { RaiseNotifyPropertyChanging("IdDocumento"); mIdDocumento = value; RaiseNotifyPropertyChanged("IdDocumento"); } }
        }

        /// <summary>
        /// The only way to set the document type. TipoDocumento below reads the same field but has
        /// no setter, so changes are announced as TipoDocumentoInterno, never as TipoDocumento.
        /// </summary>
        [DataMember, Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumentoInterno
        {
            get { return mTipoDocumentoInterno; }
            set { if (mTipoDocumentoInterno != value) { RaiseNotifyPropertyChanging("TipoDocumentoInterno"); mTipoDocumentoInterno = value; RaiseNotifyPropertyChanged("TipoDocumentoInterno"); } }
        }
        public override TipologiaDocumento TipoDocumento {
            get { return mTipoDocumentoInterno; }
        }

        [DataMember, Column(Name = "NumeroDocumento")]
        public override string NumeroDocumento {
            get { return mNumeroDocumento; }
            set { if (mNumeroDocumento != value) { RaiseNotifyPropertyChanging("NumeroDocumento"); mNumeroDocumento = value; RaiseNotifyPropertyChanged("NumeroDocumento"); } }
        }

        [DataMember, Column(Name = "DataRegistrazione")]
        public override DateTime DataRegistrazione {
            get { return mDataRegistrazione; }
            // DateTime inequality compares ticks only. Assigning the same instant with a different
            // Kind counts as no change: nothing is raised and the stored Kind stays the old one.
            set { if (mDataRegistrazione != value) { RaiseNotifyPropertyChanging("DataRegistrazione"); mDataRegistrazione = value; RaiseNotifyPropertyChanged("DataRegistrazione"); } }
        }

        /// <summary>
        /// Recomputed by UtilityGestionale.TipoFamiglia on every read, so it follows
        /// TipoDocumentoInterno changes without a field or a notification of its own.
        /// </summary>
        public override TipoFamigliaDocumento TipoFamiglia {
            get{return UtilityGestionale.TipoFamiglia(this.TipoDocumento);}
        }

        /// <summary>
        /// Fixed answer with no setter and no Column name: this entity always reports
        /// TipoRegistro.Nessuno.
        /// </summary>
        [DataMember]
        public override TipoRegistro TipoRegistro {
            get
            { return TipoRegistro.Nessuno ; }
        }
   
        /// <summary>
        /// Always empty, just as NumerazioneDaAssegnare below is always false; neither has a field
        /// or a setter.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return string.Empty;}
        }

        [DataMember, Column(Name = "Protocollo")]
        public override int Protocollo {
            get { return mProtocollo; }
            set { if (mProtocollo != value) { RaiseNotifyPropertyChanging("Protocollo"); mProtocollo = value; RaiseNotifyPropertyChanged("Protocollo"); } }
        }

        public override bool NumerazioneDaAssegnare {
            get { return false; }
        }

        [DataMember, Column(Name = "DataDocumento")]
        public override DateTime DataDocumento {
            get { return mDataDocumento; }
            set { if (mDataDocumento != value) { RaiseNotifyPropertyChanging("DataDocumento"); mDataDocumento = value; RaiseNotifyPropertyChanged("DataDocumento"); } }
        }

        [DataMember, Column(Name = "IdAnagrafica")]
        public override Int32 IdAnagrafica {
            get { return mIdAnagrafica; }
            set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } }
        }

        /// <summary>
        /// Stored as given, with no check on length or null. String inequality compares contents,
        /// so assigning an equal string from another instance raises nothing.
        /// </summary>
        [DataMember, Column(Name = "CodDivisa")]
        public string Divisa {
            get { return mDivisa; }
            set { if (mDivisa != value) { RaiseNotifyPropertyChanging("Divisa"); mDivisa = value; RaiseNotifyPropertyChanged("Divisa"); } }
        }

        [DataMember, Column(Name = "Emesso")]
        public bool Emesso {
            get { return mEmesso; }
            set { if (mEmesso != value) { RaiseNotifyPropertyChanging("Emesso"); mEmesso = value; RaiseNotifyPropertyChanged("Emesso"); } }
        }

        [DataMember, Column(Name = "Inviato")]
        public bool Inviato {
            get { return mInviato; }
            set { if (mInviato != value) { RaiseNotifyPropertyChanging("Inviato"); mInviato = value; RaiseNotifyPropertyChanged("Inviato"); } }
        }

        [DataMember, Column(Name = "Magazzino")]
        public bool Magazzino {
            get { return mMagazzino; }
            set { if (mMagazzino != value) { RaiseNotifyPropertyChanging("Magazzino"); mMagazzino = value; RaiseNotifyPropertyChanged("Magazzino"); } }
        }

        [DataMember, Column(Name = "ProvvigioneFatturata")]
        public bool ProvvigioneFatturata {
            get { return mProvvigioneFatturata; }
            set { if (mProvvigioneFatturata != value) { RaiseNotifyPropertyChanging("ProvvigioneFatturata"); mProvvigioneFatturata = value; RaiseNotifyPropertyChanged("ProvvigioneFatturata"); } }
        }

        [DataMember, Column(Name = "Registrato")]
        public bool Registrato {
            get { return mRegistrato; }
            set { if (mRegistrato != value) { RaiseNotifyPropertyChanging("Registrato"); mRegistrato = value; RaiseNotifyPropertyChanged("Registrato"); } }
        }

        [DataMember, Column(Name = "Stampato")]
        public bool Stampato {
            get { return mStampato; }
            set { if (mStampato != value) { RaiseNotifyPropertyChanging("Stampato"); mStampato = value; RaiseNotifyPropertyChanged("Stampato"); } }
        }

        /// <summary>
        /// The totals are independent fields: no setter derives one from another, so nothing here
        /// keeps them consistent with each other or with Divisa. Decimal inequality ignores scale,
        /// so replacing 10.0m with 10.00m raises no notification and keeps the old scale.
        /// </summary>
        [DataMember, Column(Name = "TotImponibile")]
        public decimal TotaleImponibile {
            get { return mTotaleImponibile; }
            set { if (mTotaleImponibile != value) { RaiseNotifyPropertyChanging("TotaleImponibile"); mTotaleImponibile = value; RaiseNotifyPropertyChanged("TotaleImponibile"); } }
        }

        [DataMember, Column(Name = "TotImposta")]
        public decimal TotaleImposta {
            get { return mTotaleImposta; }
            set { if (mTotaleImposta != value) { RaiseNotifyPropertyChanging("TotaleImposta"); mTotaleImposta = value; RaiseNotifyPropertyChanged("TotaleImposta"); } }
        }

        [DataMember, Column(Name = "TotDocumento")]
        public decimal TotaleDocumento {
            get { return mTotaleDocumento; }
            set { if (mTotaleDocumento != value) { RaiseNotifyPropertyChanging("TotaleDocumento"); mTotaleDocumento = value; RaiseNotifyPropertyChanged("TotaleDocumento"); } }
        }

        [DataMember, Column(Name = "TotMerce")]
        public decimal TotaleMerce {
            get { return mTotaleMerce; }
            set { if (mTotaleMerce != value) { RaiseNotifyPropertyChanging("TotaleMerce"); mTotaleMerce = value; RaiseNotifyPropertyChanged("TotaleMerce"); } }
        }

        [DataMember, Column(Name = "TotDaPagare")]
        public decimal TotaleDaPagare {
            get { return mTotaleDaPagare; }
            set { if (mTotaleDaPagare != value) { RaiseNotifyPropertyChanging("TotaleDaPagare"); mTotaleDaPagare = value; RaiseNotifyPropertyChanged("TotaleDaPagare"); } }
        }

        [DataMember, Column(Name = "TotDocumentoVB")]
        public decimal TotaleValutaBase {
            get { return mTotaleValutaBase; }
            set { if (mTotaleValutaBase != value) { RaiseNotifyPropertyChanging("TotaleValutaBase"); mTotaleValutaBase = value; RaiseNotifyPropertyChanged("TotaleValutaBase"); } }
        }

        /// <summary>
        /// Only affects TipologiaAnagrafica for Preventivo documents. A change raises the Leads
        /// notification alone, none for TipologiaAnagrafica.
        /// </summary>
        [DataMember, Column(Name = "Leads")]
        public bool Leads {
            get { return mLeads; }
            set { if (mLeads != value) { RaiseNotifyPropertyChanging("Leads"); mLeads = value; RaiseNotifyPropertyChanged("Leads"); } }
        }

        [DataMember, Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            get { return mIdScadenza; }
            set { if (mIdScadenza != value) { this.RaiseNotifyPropertyChanging("IdScadenza"); mIdScadenza = value;this.RaiseNotifyPropertyChanged("IdScadenza"); } }
        }
        /// <summary>
        /// Serialized but, unlike its neighbours, carries no Column name.
        /// </summary>
        [DataMember]
        public TipoAnagraficaOperativa TipoAnagraficaOperativa {
            get { return mTipoAnagraficaOperativa; }
            set { if (mTipoAnagraficaOperativa != value) { RaiseNotifyPropertyChanging("TipoAnagraficaOperativa"); mTipoAnagraficaOperativa = value; this.RaiseNotifyPropertyChanged("TipoAnagraficaOperativa"); } }
        }

        /// <summary>
        /// Virtual, so a subclass can replace the rule. Nothing is cached, so each read reflects
        /// the current type and Leads.
        /// </summary>
        public virtual TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                // Cliente when the family is CicloAttivo and the type is not DDTEmesso, or
                // whenever the type is FatturaEmessa, whatever its family. For example, a
                // DDTEmesso in the CicloAttivo family fails both tests, is not a Preventivo, and
                // falls through to Fornitore.
                if ((TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && TipoDocumento != TipologiaDocumento.DDTEmesso ) || TipoDocumento == TipologiaDocumento.FatturaEmessa)
                {
                    return TipoAnagrafica.Cliente;
                }
                else if(TipoDocumento == TipologiaDocumento.Preventivo && Leads == true){
                    // Reached only after the first test failed. A Preventivo with Leads set yields
                    // Lead only if its family is not CicloAttivo; otherwise it is already Cliente.
                    return TipoAnagrafica.Lead;
                }
                // Every other case lands here, including a Preventivo with Leads false outside
                // CicloAttivo.
                return TipoAnagrafica.Fornitore;
               
            }
        }
    }

    #endregion public properties
}
