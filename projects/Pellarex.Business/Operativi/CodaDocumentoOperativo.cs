/*
 * Holds the closing section of an operational document as a flat, change-notifying record. It
 * covers shipping destination and transport details, five numbered VAT slots each kept in a plain
 * and a V.B. form, surcharge, discount and expense amounts, package and weight totals, notes, and
 * several flags. Every property follows one pattern: the getter returns a private backing field,
 * and the setter, only when the new value differs, calls RaiseNotifyPropertyChanging, stores the
 * value, then calls RaiseNotifyPropertyChanged, both inherited from AbstractUpdatableEntity.
 * DataMember short names (C1, C2, ...) fix the serialized shape under the entity namespace, while
 * Column names tie each property to a named column. No property derives from another;
 * GetTotaliSpeseVB is the only computed value, summing six V.B. expense fields each time it is
 * called.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    // Classe Entity: CodaDocumentoOperativo
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CodaDocumentoOperativo : AbstractUpdatableEntity
    {
        // Id Documento
        private int mIdDocumento;
        /// <summary>
        /// Of all properties in this class, only IdDocumento, DataTrasporto and OraTrasporto carry
        /// NoTemplate in addition to DataMember and Column. A property added by copying a neighbour
        /// takes that neighbour's attribute set, so check which group it belongs to.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "C1")]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            // Returns the backing field directly. A freshly created instance reads 0 here until a
            // value is assigned, because int fields start at zero.
            get { return mIdDocumento; }
            // The order inside the setter matters. The changing notification fires while the field
            // still holds the old value, so listeners can read it through the getter, and the
            // changed notification fires only after the write. Assigning the value already stored
            // raises neither notification: setting 42 and then 42 again notifies once, not twice.
            set { if (mIdDocumento != value) { this.RaiseNotifyPropertyChanging("IdDocumento"); mIdDocumento = value; this.RaiseNotifyPropertyChanged("IdDocumento"); } }
        }

        // Porto
        private string mPorto;
        /// <summary>
        /// The DataMember name C2, not the property name Porto, is what serialized data carries.
        /// Renaming the property keeps the wire format, while changing C2 makes data serialized
        /// earlier no longer match this member.
        /// </summary>
        [DataMember(Name = "C2")]
        [Column(Name = "CodPorto")]
        public string Porto
        {
            // Returns null when nothing has been assigned, since string fields default to null.
            get { return mPorto; }
            // String != compares contents ordinally, so assigning an equal string held in another
            // instance raises no notification. Going from null to an empty string, or a change
            // only in letter case such as "ab" to "AB", does count as a change and notifies.
            set { if (mPorto != value) { this.RaiseNotifyPropertyChanging("Porto"); mPorto = value; this.RaiseNotifyPropertyChanged("Porto"); } }
        }

        // Aspetto
        private string mAspetto;
        /// <summary>
        /// Here the Column name equals the property name, but in many properties they differ, as
        /// with Trasporto mapped to CodTrasporto below. Always read the Column attribute rather
        /// than assume the property name.
        /// </summary>
        [DataMember(Name = "C3")]
        [Column(Name = "Aspetto")]
        public string Aspetto
        {
            get { return mAspetto; }
            set { if (mAspetto != value) { this.RaiseNotifyPropertyChanging("Aspetto"); mAspetto = value; this.RaiseNotifyPropertyChanged("Aspetto"); } }
        }

        // Trasporto
        private string mTrasporto;
        [DataMember(Name = "C4")]
        [Column(Name = "CodTrasporto")]
        public string Trasporto
        {
            get { return mTrasporto; }
            // No lookup or validation of the code happens in the setter; any string, null
            // included, is stored as given.
            set { if (mTrasporto != value) { this.RaiseNotifyPropertyChanging("Trasporto"); mTrasporto = value; this.RaiseNotifyPropertyChanged("Trasporto"); } }
        }

        // Data Trasporto
        private DateTime mDataTrasporto;
        /// <summary>
        /// DataTrasporto is a non-nullable DateTime, so a record whose date was never set reads
        /// DateTime.MinValue here rather than null.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "C5")]
        [Column(Name = "DataTrasporto")]
        public DateTime DataTrasporto
        {
            get { return mDataTrasporto; }
            // DateTime != compares only ticks and ignores Kind. Replacing a Local value with a Utc
            // value of the same ticks therefore raises no notification and leaves the old Kind in
            // the field.
            set { if (mDataTrasporto != value) { this.RaiseNotifyPropertyChanging("DataTrasporto"); mDataTrasporto = value; this.RaiseNotifyPropertyChanged("DataTrasporto"); } }
        }

        // Ora Trasporto
        private string mOraTrasporto;
        /// <summary>
        /// The time of transport is a separate string beside DataTrasporto, not derived from it.
        /// This class does not keep the time part of DataTrasporto and this string in step.
        /// </summary>
        [NoTemplate]
        [DataMember(Name = "C6")]
        [Column(Name = "OraTrasporto")]
        public string OraTrasporto
        {
            get { return mOraTrasporto; }
            // No parsing or format check is applied, so any text, such as "9:30" or "09.30", is
            // stored and notified as a distinct value.
            set { if (mOraTrasporto != value) { this.RaiseNotifyPropertyChanging("OraTrasporto"); mOraTrasporto = value; this.RaiseNotifyPropertyChanged("OraTrasporto"); } }
        }

        // Cap Spedizione
        private string mCapSpedizione;
        /// <summary>
        /// The postal code is held as a string, so leading zeros are kept exactly as supplied; the
        /// setter enforces no length or format rule.
        /// </summary>
        [DataMember(Name = "C7")]
        [Column(Name = "CapSped")]
        public string CapSpedizione
        {
            get { return mCapSpedizione; }
            set { if (mCapSpedizione != value) { this.RaiseNotifyPropertyChanging("CapSpedizione"); mCapSpedizione = value; this.RaiseNotifyPropertyChanged("CapSpedizione"); } }
        }

        // Indirizzo Spedizione
        private string mIndirizzoSpedizione;
        /// <summary>
        /// The shipping destination is split over RagioneSocialeSpedizione, IndirizzoSpedizione,
        /// CapSpedizione, CittaSpedizione, ProvinciaSpedizione and NazioneSpedizione, each set on
        /// its own. Changing one part raises notifications for that property alone, never for the
        /// address as a whole.
        /// </summary>
        [DataMember(Name = "C8")]
        [Column(Name = "IndirizzoSped")]
        public string IndirizzoSpedizione
        {
            get { return mIndirizzoSpedizione; }
            set { if (mIndirizzoSpedizione != value) { this.RaiseNotifyPropertyChanging("IndirizzoSpedizione"); mIndirizzoSpedizione = value; this.RaiseNotifyPropertyChanged("IndirizzoSpedizione"); } }
        }

        // Provincia Spedizione
        private string mProvinciaSpedizione;
        [DataMember(Name = "C9")]
        [Column(Name = "ProvSped")]
        public string ProvinciaSpedizione
        {
            get { return mProvinciaSpedizione; }
            set { if (mProvinciaSpedizione != value) { this.RaiseNotifyPropertyChanging("ProvinciaSpedizione"); mProvinciaSpedizione = value; this.RaiseNotifyPropertyChanged("ProvinciaSpedizione"); } }
        }

        // RagioneSociale Spedizione
        private string mRagioneSocialeSpedizione;
        [DataMember(Name = "C10")]
        [Column(Name = "RagSocSped")]
        public string RagioneSocialeSpedizione
        {
            get { return mRagioneSocialeSpedizione; }
            set { if (mRagioneSocialeSpedizione != value) { this.RaiseNotifyPropertyChanging("RagioneSocialeSpedizione"); mRagioneSocialeSpedizione = value; this.RaiseNotifyPropertyChanged("RagioneSocialeSpedizione"); } }
        }

        // Nazione Spedizione
        private string mNazioneSpedizione;
        [DataMember(Name = "C11")]
        [Column(Name = "NazioneSped")]
        public string NazioneSpedizione
        {
            get { return mNazioneSpedizione; }
            set { if (mNazioneSpedizione != value) { this.RaiseNotifyPropertyChanging("NazioneSpedizione"); mNazioneSpedizione = value; this.RaiseNotifyPropertyChanged("NazioneSpedizione"); } }
        }

        // Addebita spese bolli
        private bool mAddebitaBolli;
        /// <summary>
        /// Booleans start false, so on a new instance this flag reads false until set. Assigning
        /// false again raises nothing.
        /// </summary>
        [DataMember(Name = "C12")]
        [Column(Name = "AddebitaBolli")]
        public bool AddebitaBolli
        {
            get { return mAddebitaBolli; }
            set { if (mAddebitaBolli != value) { this.RaiseNotifyPropertyChanging("AddebitaBolli"); mAddebitaBolli = value; this.RaiseNotifyPropertyChanged("AddebitaBolli"); } }
        }

        // Addebita spese incasso
        private bool mAddebitaSpeseIncasso;
        [DataMember(Name = "C13")]
        [Column(Name = "AddebitaSpeseIncasso")]
        public bool AddebitaSpeseIncasso
        {
            get { return mAddebitaSpeseIncasso; }
            set { if (mAddebitaSpeseIncasso != value) { this.RaiseNotifyPropertyChanging("AddebitaSpeseIncasso"); mAddebitaSpeseIncasso = value; this.RaiseNotifyPropertyChanged("AddebitaSpeseIncasso"); } }
        }

        // Cod. Iva 1
        private string mCodiceIva1;
        /// <summary>
        /// Indices 1 to 5 recur in CodiceIva, Aliquota, Imponibile, Imposta, Totale and their V.B.
        /// counterparts, but the class stores them as unrelated fields. Nothing here keeps a slot's
        /// code, rate and amounts consistent: setting Aliquota2 leaves Imposta2 and Totale2
        /// unchanged.
        /// </summary>
        [DataMember(Name = "C14")]
        [Column(Name = "CodIva1")]
        public string CodiceIva1
        {
            get { return mCodiceIva1; }
            set { if (mCodiceIva1 != value) { this.RaiseNotifyPropertyChanging("CodiceIva1"); mCodiceIva1 = value; this.RaiseNotifyPropertyChanged("CodiceIva1"); } }
        }

        // Cod. Iva 2
        private string mCodiceIva2;
        [DataMember(Name = "C15")]
        [Column(Name = "CodIva2")]
        public string CodiceIva2
        {
            get { return mCodiceIva2; }
            set { if (mCodiceIva2 != value) { this.RaiseNotifyPropertyChanging("CodiceIva2"); mCodiceIva2 = value; this.RaiseNotifyPropertyChanged("CodiceIva2"); } }
        }

        // Cod. Iva 3
        private string mCodiceIva3;
        [DataMember(Name = "C16")]
        [Column(Name = "CodIva3")]
        public string CodiceIva3
        {
            get { return mCodiceIva3; }
            set { if (mCodiceIva3 != value) { this.RaiseNotifyPropertyChanging("CodiceIva3"); mCodiceIva3 = value; this.RaiseNotifyPropertyChanged("CodiceIva3"); } }
        }

        // Cod. Iva 4
        private string mCodiceIva4;
        [DataMember(Name = "C17")]
        [Column(Name = "CodIva4")]
        public string CodiceIva4
        {
            get { return mCodiceIva4; }
            set { if (mCodiceIva4 != value) { this.RaiseNotifyPropertyChanging("CodiceIva4"); mCodiceIva4 = value; this.RaiseNotifyPropertyChanged("CodiceIva4"); } }
        }

        // Cod. Iva 5
        private string mCodiceIva5;
        [DataMember(Name = "C18")]
        [Column(Name = "CodIva5")]
        public string CodiceIva5
        {
            get { return mCodiceIva5; }
            set { if (mCodiceIva5 != value) { this.RaiseNotifyPropertyChanging("CodiceIva5"); mCodiceIva5 = value; this.RaiseNotifyPropertyChanged("CodiceIva5"); } }
        }

        // Aliquota 1
        private decimal mAliquota1;
        /// <summary>
        /// Rates are decimals and default to 0m, so a slot never filled reads as a zero rate, not
        /// as absent.
        /// </summary>
        [DataMember(Name = "C19")]
        [Column(Name = "Aliquota1")]
        public decimal Aliquota1
        {
            get { return mAliquota1; }
            // Decimal != compares numeric value, not scale. Changing 22.0m to 22m or 22.00m raises
            // no notification, and the field keeps its old scale, which can show when the value is
            // formatted.
            set { if (mAliquota1 != value) { this.RaiseNotifyPropertyChanging("Aliquota1"); mAliquota1 = value; this.RaiseNotifyPropertyChanged("Aliquota1"); } }
        }

        // Aliquota 2
        private decimal mAliquota2;
        [DataMember(Name = "C20")]
        [Column(Name = "Aliquota2")]
        public decimal Aliquota2
        {
            get { return mAliquota2; }
            set { if (mAliquota2 != value) { this.RaiseNotifyPropertyChanging("Aliquota2"); mAliquota2 = value; this.RaiseNotifyPropertyChanged("Aliquota2"); } }
        }

        // Aliquota 3
        private decimal mAliquota3;
        [DataMember(Name = "C21")]
        [Column(Name = "Aliquota3")]
        public decimal Aliquota3
        {
            get { return mAliquota3; }
            set { if (mAliquota3 != value) { this.RaiseNotifyPropertyChanging("Aliquota3"); mAliquota3 = value; this.RaiseNotifyPropertyChanged("Aliquota3"); } }
        }

        // Aliquota 4
        private decimal mAliquota4;
        [DataMember(Name = "C22")]
        [Column(Name = "Aliquota4")]
        public decimal Aliquota4
        {
            get { return mAliquota4; }
            set { if (mAliquota4 != value) { this.RaiseNotifyPropertyChanging("Aliquota4"); mAliquota4 = value; this.RaiseNotifyPropertyChanged("Aliquota4"); } }
        }

        // Aliquota 5
        private decimal mAliquota5;
        [DataMember(Name = "C23")]
        [Column(Name = "Aliquota5")]
        public decimal Aliquota5
        {
            get { return mAliquota5; }
            set { if (mAliquota5 != value) { this.RaiseNotifyPropertyChanging("Aliquota5"); mAliquota5 = value; this.RaiseNotifyPropertyChanged("Aliquota5"); } }
        }

        // Castelletto Manuale
        private bool mCastellettoManuale;
        /// <summary>
        /// CastellettoManuale is only stored here. Nothing in this class reads it, and it does not
        /// block or redirect writes to the VAT slot fields when true.
        /// </summary>
        [DataMember(Name = "C24")]
        [Column(Name = "CastellettoManuale")]
        public bool CastellettoManuale
        {
            get { return mCastellettoManuale; }
            set { if (mCastellettoManuale != value) { this.RaiseNotifyPropertyChanging("CastellettoManuale"); mCastellettoManuale = value; this.RaiseNotifyPropertyChanged("CastellettoManuale"); } }
        }

        // Causale Trasporto
        private string mCausaleTrasporto;
        [DataMember(Name = "C25")]
        [Column(Name = "CausaleTrasporto")]
        public string CausaleTrasporto
        {
            get { return mCausaleTrasporto; }
            set { if (mCausaleTrasporto != value) { this.RaiseNotifyPropertyChanging("CausaleTrasporto"); mCausaleTrasporto = value; this.RaiseNotifyPropertyChanged("CausaleTrasporto"); } }
        }

        // Città Spedizione
        private string mCittaSpedizione;
        /// <summary>
        /// DataMember names follow declaration order from C1 up to C88. Inserting a property in the
        /// middle and renumbering the names after it would change the serialized form of every
        /// shifted member.
        /// </summary>
        [DataMember(Name = "C26")]
        [Column(Name = "CittaSped")]
        public string CittaSpedizione
        {
            get { return mCittaSpedizione; }
            set { if (mCittaSpedizione != value) { this.RaiseNotifyPropertyChanging("CittaSpedizione"); mCittaSpedizione = value; this.RaiseNotifyPropertyChanged("CittaSpedizione"); } }
        }

        // Indirizzo Fattura
        private short mIndirizzoFattura;
        /// <summary>
        /// Both address references are short, so they are limited to -32768..32767. A wider source
        /// value needs an explicit narrowing conversion by the caller before it can be assigned.
        /// </summary>
        [DataMember(Name = "C27")]
        [Column(Name = "idIndirizzoFattura")]
        public short IndirizzoFattura
        {
            get { return mIndirizzoFattura; }
            set { if (mIndirizzoFattura != value) { this.RaiseNotifyPropertyChanging("IndirizzoFattura"); mIndirizzoFattura = value; this.RaiseNotifyPropertyChanged("IndirizzoFattura"); } }
        }

        // Indirizzo Merce
        private short mIndirizzoMerce;
        [DataMember(Name = "C28")]
        [Column(Name = "IdIndirizzoMerce")]
        public short IndirizzoMerce
        {
            get { return mIndirizzoMerce; }
            set { if (mIndirizzoMerce != value) { this.RaiseNotifyPropertyChanging("IndirizzoMerce"); mIndirizzoMerce = value; this.RaiseNotifyPropertyChanged("IndirizzoMerce"); } }
        }

        // Vettore 1
        private int mVettore1;
        /// <summary>
        /// Vettore1 to Vettore3 are three independent int references mapped to IdVettore1 to
        /// IdVettore3. An unset slot reads 0, and nothing orders or deduplicates them, so the same
        /// value can sit in two slots.
        /// </summary>
        [DataMember(Name = "C29")]
        [Column(Name = "IdVettore1")]
        public int Vettore1
        {
            get { return mVettore1; }
            set { if (mVettore1 != value) { this.RaiseNotifyPropertyChanging("Vettore1"); mVettore1 = value; this.RaiseNotifyPropertyChanged("Vettore1"); } }
        }

        // Vettore 2
        private int mVettore2;
        [DataMember(Name = "C30")]
        [Column(Name = "IdVettore2")]
        public int Vettore2
        {
            get { return mVettore2; }
            set { if (mVettore2 != value) { this.RaiseNotifyPropertyChanging("Vettore2"); mVettore2 = value; this.RaiseNotifyPropertyChanged("Vettore2"); } }
        }

        // Vettore 3
        private int mVettore3;
        [DataMember(Name = "C31")]
        [Column(Name = "IdVettore3")]
        public int Vettore3
        {
            get { return mVettore3; }
            set { if (mVettore3 != value) { this.RaiseNotifyPropertyChanging("Vettore3"); mVettore3 = value; this.RaiseNotifyPropertyChanged("Vettore3"); } }
        }

        // Imballaggio Automatico
        private bool mImballaggioAutomatico;
        /// <summary>
        /// Stored only; no packaging amount in this class is recalculated when this flag changes.
        /// </summary>
        [DataMember(Name = "C32")]
        [Column(Name = "ImballaggioAutomatico")]
        public bool ImballaggioAutomatico
        {
            get { return mImballaggioAutomatico; }
            set { if (mImballaggioAutomatico != value) { this.RaiseNotifyPropertyChanging("ImballaggioAutomatico"); mImballaggioAutomatico = value; this.RaiseNotifyPropertyChanged("ImballaggioAutomatico"); } }
        }

        // Importo Maggiorazione V.B.
        private decimal mImportoMaggiorazioneVB;
        /// <summary>
        /// ImportoMaggiorazioneVB, like ImportoScontoVB further down, is a V.B. amount but is not
        /// part of GetTotaliSpeseVB, which adds expense fields only.
        /// </summary>
        [DataMember(Name = "C33")]
        [Column(Name = "ImpMaggVB")]
        public decimal ImportoMaggiorazioneVB
        {
            get { return mImportoMaggiorazioneVB; }
            set { if (mImportoMaggiorazioneVB != value) { this.RaiseNotifyPropertyChanging("ImportoMaggiorazioneVB"); mImportoMaggiorazioneVB = value; this.RaiseNotifyPropertyChanged("ImportoMaggiorazioneVB"); } }
        }

        // Imponibile 1
        private decimal mImponibile1;
        /// <summary>
        /// Imponibile1 to Imponibile5 are plain stored amounts. Assigning one does not update the
        /// matching Imposta or Totale slot, so callers must set all related fields themselves.
        /// </summary>
        [DataMember(Name = "C34")]
        [Column(Name = "Imponibile1")]
        public decimal Imponibile1
        {
            get { return mImponibile1; }
            set { if (mImponibile1 != value) { this.RaiseNotifyPropertyChanging("Imponibile1"); mImponibile1 = value; this.RaiseNotifyPropertyChanged("Imponibile1"); } }
        }

        // Imponibile 2
        private decimal mImponibile2;
        [DataMember(Name = "C35")]
        [Column(Name = "Imponibile2")]
        public decimal Imponibile2
        {
            get { return mImponibile2; }
            set { if (mImponibile2 != value) { this.RaiseNotifyPropertyChanging("Imponibile2"); mImponibile2 = value; this.RaiseNotifyPropertyChanged("Imponibile2"); } }
        }

        // Imponibile 3
        private decimal mImponibile3;
        [DataMember(Name = "C36")]
        [Column(Name = "Imponibile3")]
        public decimal Imponibile3
        {
            get { return mImponibile3; }
            set { if (mImponibile3 != value) { this.RaiseNotifyPropertyChanging("Imponibile3"); mImponibile3 = value; this.RaiseNotifyPropertyChanged("Imponibile3"); } }
        }

        // Imponibile 4
        private decimal mImponibile4;
        [DataMember(Name = "C37")]
        [Column(Name = "Imponibile4")]
        public decimal Imponibile4
        {
            get { return mImponibile4; }
            set { if (mImponibile4 != value) { this.RaiseNotifyPropertyChanging("Imponibile4"); mImponibile4 = value; this.RaiseNotifyPropertyChanged("Imponibile4"); } }
        }

        // Imponibile 5
        private decimal mImponibile5;
        [DataMember(Name = "C38")]
        [Column(Name = "Imponibile5")]
        public decimal Imponibile5
        {
            get { return mImponibile5; }
            set { if (mImponibile5 != value) { this.RaiseNotifyPropertyChanging("Imponibile5"); mImponibile5 = value; this.RaiseNotifyPropertyChanged("Imponibile5"); } }
        }

        // Imponibile V.B. 1
        private decimal mImponibileVB1;
        /// <summary>
        /// The V.B. taxable amounts sit alongside the plain ones as separate fields; the two are
        /// never converted into or checked against each other here.
        /// </summary>
        [DataMember(Name = "C39")]
        [Column(Name = "ImponibileVB1")]
        public decimal ImponibileVB1
        {
            get { return mImponibileVB1; }
            set { if (mImponibileVB1 != value) { this.RaiseNotifyPropertyChanging("ImponibileVB1"); mImponibileVB1 = value; this.RaiseNotifyPropertyChanged("ImponibileVB1"); } }
        }

        // Imponibile V.B. 2
        private decimal mImponibileVB2;
        [DataMember(Name = "C40")]
        [Column(Name = "ImponibileVB2")]
        public decimal ImponibileVB2
        {
            get { return mImponibileVB2; }
            set { if (mImponibileVB2 != value) { this.RaiseNotifyPropertyChanging("ImponibileVB2"); mImponibileVB2 = value; this.RaiseNotifyPropertyChanged("ImponibileVB2"); } }
        }

        // Imponibile V.B. 3
        private decimal mImponibileVB3;
        [DataMember(Name = "C41")]
        [Column(Name = "ImponibileVB3")]
        public decimal ImponibileVB3
        {
            get { return mImponibileVB3; }
            set { if (mImponibileVB3 != value) { this.RaiseNotifyPropertyChanging("ImponibileVB3"); mImponibileVB3 = value; this.RaiseNotifyPropertyChanged("ImponibileVB3"); } }
        }

        // Imponibile V.B. 4
        private decimal mImponibileVB4;
        [DataMember(Name = "C42")]
        [Column(Name = "ImponibileVB4")]
        public decimal ImponibileVB4
        {
            get { return mImponibileVB4; }
            set { if (mImponibileVB4 != value) { this.RaiseNotifyPropertyChanging("ImponibileVB4"); mImponibileVB4 = value; this.RaiseNotifyPropertyChanged("ImponibileVB4"); } }
        }

        // Imponibile V.B. 5
        private decimal mImponibileVB5;
        [DataMember(Name = "C43")]
        [Column(Name = "ImponibileVB5")]
        public decimal ImponibileVB5
        {
            get { return mImponibileVB5; }
            set { if (mImponibileVB5 != value) { this.RaiseNotifyPropertyChanging("ImponibileVB5"); mImponibileVB5 = value; this.RaiseNotifyPropertyChanged("ImponibileVB5"); } }
        }

        // Importo Maggiorazione
        private decimal mImportoMaggiorazione;
        /// <summary>
        /// ImportoMaggiorazione is C44 while ImportoMaggiorazioneVB is C33, so wire names follow
        /// declaration order, not the plain/V.B. pairing.
        /// </summary>
        [DataMember(Name = "C44")]
        [Column(Name = "ImportoMagg")]
        public decimal ImportoMaggiorazione
        {
            get { return mImportoMaggiorazione; }
            set { if (mImportoMaggiorazione != value) { this.RaiseNotifyPropertyChanging("ImportoMaggiorazione"); mImportoMaggiorazione = value; this.RaiseNotifyPropertyChanged("ImportoMaggiorazione"); } }
        }

        // Importo Sconto
        private decimal mImportoSconto;
        /// <summary>
        /// The discount amount is stored independently of the Sconto value below; changing one does
        /// not recompute the other.
        /// </summary>
        [DataMember(Name = "C45")]
        [Column(Name = "ImportoSconto")]
        public decimal ImportoSconto
        {
            get { return mImportoSconto; }
            set { if (mImportoSconto != value) { this.RaiseNotifyPropertyChanging("ImportoSconto"); mImportoSconto = value; this.RaiseNotifyPropertyChanged("ImportoSconto"); } }
        }

        // Importo Sconto V.B.
        private decimal mImportoScontoVB;
        [DataMember(Name = "C46")]
        [Column(Name = "ImportoScontoVB")]
        public decimal ImportoScontoVB
        {
            get { return mImportoScontoVB; }
            set { if (mImportoScontoVB != value) { this.RaiseNotifyPropertyChanging("ImportoScontoVB"); mImportoScontoVB = value; this.RaiseNotifyPropertyChanged("ImportoScontoVB"); } }
        }

        // Imposta 1
        private decimal mImposta1;
        [DataMember(Name = "C47")]
        [Column(Name = "Imposta1")]
        public decimal Imposta1
        {
            get { return mImposta1; }
            set { if (mImposta1 != value) { this.RaiseNotifyPropertyChanging("Imposta1"); mImposta1 = value; this.RaiseNotifyPropertyChanged("Imposta1"); } }
        }

        // Imposta 2
        private decimal mImposta2;
        [DataMember(Name = "C48")]
        [Column(Name = "Imposta2")]
        public decimal Imposta2
        {
            get { return mImposta2; }
            set { if (mImposta2 != value) { this.RaiseNotifyPropertyChanging("Imposta2"); mImposta2 = value; this.RaiseNotifyPropertyChanged("Imposta2"); } }
        }

        // Imposta 3
        private decimal mImposta3;
        [DataMember(Name = "C49")]
        [Column(Name = "Imposta3")]
        public decimal Imposta3
        {
            get { return mImposta3; }
            set { if (mImposta3 != value) { this.RaiseNotifyPropertyChanging("Imposta3"); mImposta3 = value; this.RaiseNotifyPropertyChanged("Imposta3"); } }
        }

        // Imposta 4
        private decimal mImposta4;
        [DataMember(Name = "C50")]
        [Column(Name = "Imposta4")]
        public decimal Imposta4
        {
            get { return mImposta4; }
            set { if (mImposta4 != value) { this.RaiseNotifyPropertyChanging("Imposta4"); mImposta4 = value; this.RaiseNotifyPropertyChanged("Imposta4"); } }
        }

        // Imposta 5
        private decimal mImposta5;
        [DataMember(Name = "C51")]
        [Column(Name = "Imposta5")]
        public decimal Imposta5
        {
            get { return mImposta5; }
            set { if (mImposta5 != value) { this.RaiseNotifyPropertyChanging("Imposta5"); mImposta5 = value; this.RaiseNotifyPropertyChanged("Imposta5"); } }
        }

        // Imposta V.B. 1
        private decimal mImpostaVB1;
        /// <summary>
        /// The V.B. tax slots mirror Imposta1 to Imposta5 only by name; each is written on its own
        /// and raises its own notifications.
        /// </summary>
        [DataMember(Name = "C52")]
        [Column(Name = "ImpostaVB1")]
        public decimal ImpostaVB1
        {
            get { return mImpostaVB1; }
            set { if (mImpostaVB1 != value) { this.RaiseNotifyPropertyChanging("ImpostaVB1"); mImpostaVB1 = value; this.RaiseNotifyPropertyChanged("ImpostaVB1"); } }
        }

        // Imposta V.B. 2
        private decimal mImpostaVB2;
        [DataMember(Name = "C53")]
        [Column(Name = "ImpostaVB2")]
        public decimal ImpostaVB2
        {
            get { return mImpostaVB2; }
            set { if (mImpostaVB2 != value) { this.RaiseNotifyPropertyChanging("ImpostaVB2"); mImpostaVB2 = value; this.RaiseNotifyPropertyChanged("ImpostaVB2"); } }
        }

        // Imposta V.B. 3
        private decimal mImpostaVB3;
        [DataMember(Name = "C54")]
        [Column(Name = "ImpostaVB3")]
        public decimal ImpostaVB3
        {
            get { return mImpostaVB3; }
            set { if (mImpostaVB3 != value) { this.RaiseNotifyPropertyChanging("ImpostaVB3"); mImpostaVB3 = value; this.RaiseNotifyPropertyChanged("ImpostaVB3"); } }
        }

        // Imposta V.B. 4
        private decimal mImpostaVB4;
        [DataMember(Name = "C55")]
        [Column(Name = "ImpostaVB4")]
        public decimal ImpostaVB4
        {
            get { return mImpostaVB4; }
            set { if (mImpostaVB4 != value) { this.RaiseNotifyPropertyChanging("ImpostaVB4"); mImpostaVB4 = value; this.RaiseNotifyPropertyChanged("ImpostaVB4"); } }
        }

        // Imposta V.B. 5
        private decimal mImpostaVB5;
        [DataMember(Name = "C56")]
        [Column(Name = "ImpostaVB5")]
        public decimal ImpostaVB5
        {
            get { return mImpostaVB5; }
            set { if (mImpostaVB5 != value) { this.RaiseNotifyPropertyChanging("ImpostaVB5"); mImpostaVB5 = value; this.RaiseNotifyPropertyChanged("ImpostaVB5"); } }
        }

        // Maggiorazione
        private decimal mMaggiorazione;
        /// <summary>
        /// Maggiorazione and Sconto map to the PercMagg and PercSconto columns, while the amounts
        /// live in ImportoMaggiorazione and ImportoSconto. Assigning either side never updates the
        /// other.
        /// </summary>
        [DataMember(Name = "C57")]
        [Column(Name = "PercMagg")]
        public decimal Maggiorazione
        {
            get { return mMaggiorazione; }
            set { if (mMaggiorazione != value) { this.RaiseNotifyPropertyChanging("Maggiorazione"); mMaggiorazione = value; this.RaiseNotifyPropertyChanged("Maggiorazione"); } }
        }

        // Sconto
        private decimal mSconto;
        [DataMember(Name = "C58")]
        [Column(Name = "PercSconto")]
        public decimal Sconto
        {
            get { return mSconto; }
            set { if (mSconto != value) { this.RaiseNotifyPropertyChanging("Sconto"); mSconto = value; this.RaiseNotifyPropertyChanged("Sconto"); } }
        }

        // Spese Accessorie
        private decimal mSpeseAccessorie;
        /// <summary>
        /// Each expense comes as a plain and a V.B. field, six pairs from SpeseAccessorie to
        /// SpeseVarie. Only the V.B. halves feed GetTotaliSpeseVB, and this class offers no
        /// matching total for the plain halves.
        /// </summary>
        [DataMember(Name = "C59")]
        [Column(Name = "SpeseAcc")]
        public decimal SpeseAccessorie
        {
            get { return mSpeseAccessorie; }
            set { if (mSpeseAccessorie != value) { this.RaiseNotifyPropertyChanging("SpeseAccessorie"); mSpeseAccessorie = value; this.RaiseNotifyPropertyChanged("SpeseAccessorie"); } }
        }

        // Spese Accessorie V.B.
        private decimal mSpeseAccessorieVB;
        [DataMember(Name = "C60")]
        [Column(Name = "SpeseAccVB")]
        public decimal SpeseAccessorieVB
        {
            get { return mSpeseAccessorieVB; }
            set { if (mSpeseAccessorieVB != value) { this.RaiseNotifyPropertyChanging("SpeseAccessorieVB"); mSpeseAccessorieVB = value; this.RaiseNotifyPropertyChanged("SpeseAccessorieVB"); } }
        }

        // Spese Bolli
        private decimal mSpeseBolli;
        /// <summary>
        /// SpeseBolli is stored whatever AddebitaBolli says; no setter and no total in this class
        /// consults that flag.
        /// </summary>
        [DataMember(Name = "C61")]
        [Column(Name = "SpeseBolli")]
        public decimal SpeseBolli
        {
            get { return mSpeseBolli; }
            set { if (mSpeseBolli != value) { this.RaiseNotifyPropertyChanging("SpeseBolli"); mSpeseBolli = value; this.RaiseNotifyPropertyChanged("SpeseBolli"); } }
        }

        // Spese Bolli V.B.
        private decimal mSpeseBolliVB;
        [DataMember(Name = "C62")]
        [Column(Name = "SpeseBolliVB")]
        public decimal SpeseBolliVB
        {
            get { return mSpeseBolliVB; }
            set { if (mSpeseBolliVB != value) { this.RaiseNotifyPropertyChanging("SpeseBolliVB"); mSpeseBolliVB = value; this.RaiseNotifyPropertyChanged("SpeseBolliVB"); } }
        }

        // Spese Imballo
        private decimal mSpeseImballo;
        [DataMember(Name = "C63")]
        [Column(Name = "SpeseImballo")]
        public decimal SpeseImballo
        {
            get { return mSpeseImballo; }
            set { if (mSpeseImballo != value) { this.RaiseNotifyPropertyChanging("SpeseImballo"); mSpeseImballo = value; this.RaiseNotifyPropertyChanged("SpeseImballo"); } }
        }

        // Spese Imballo V.B.
        private decimal mSpeseImballoVB;
        [DataMember(Name = "C64")]
        [Column(Name = "SpeseImballoVB")]
        public decimal SpeseImballoVB
        {
            get { return mSpeseImballoVB; }
            set { if (mSpeseImballoVB != value) { this.RaiseNotifyPropertyChanging("SpeseImballoVB"); mSpeseImballoVB = value; this.RaiseNotifyPropertyChanged("SpeseImballoVB"); } }
        }

        // Spese Incasso
        private decimal mSpeseIncasso;
        /// <summary>
        /// Likewise, AddebitaSpeseIncasso is not read when this amount is set or summed, so a
        /// non-zero value is kept even with the flag false.
        /// </summary>
        [DataMember(Name = "C65")]
        [Column(Name = "SpeseIncasso")]
        public decimal SpeseIncasso
        {
            get { return mSpeseIncasso; }
            set { if (mSpeseIncasso != value) { this.RaiseNotifyPropertyChanging("SpeseIncasso"); mSpeseIncasso = value; this.RaiseNotifyPropertyChanged("SpeseIncasso"); } }
        }

        // Spese Incasso V.B.
        private decimal mSpeseIncassoVB;
        [DataMember(Name = "C66")]
        [Column(Name = "SpeseIncassoVB")]
        public decimal SpeseIncassoVB
        {
            get { return mSpeseIncassoVB; }
            set { if (mSpeseIncassoVB != value) { this.RaiseNotifyPropertyChanging("SpeseIncassoVB"); mSpeseIncassoVB = value; this.RaiseNotifyPropertyChanged("SpeseIncassoVB"); } }
        }

        // Spese Spedizione
        private decimal mSpeseSpedizione;
        /// <summary>
        /// Neither AddebitaSpeseSpedizione nor SpeseSpedizioneManuali changes how SpeseSpedizione
        /// or SpeseSpedizioneVB are stored or summed in this class.
        /// </summary>
        [DataMember(Name = "C67")]
        [Column(Name = "SpeseSped")]
        public decimal SpeseSpedizione
        {
            get { return mSpeseSpedizione; }
            set { if (mSpeseSpedizione != value) { this.RaiseNotifyPropertyChanging("SpeseSpedizione"); mSpeseSpedizione = value; this.RaiseNotifyPropertyChanged("SpeseSpedizione"); } }
        }

        // Spese Spedizione V.B.
        private decimal mSpeseSpedizioneVB;
        [DataMember(Name = "C68")]
        [Column(Name = "SpeseSpedVB")]
        public decimal SpeseSpedizioneVB
        {
            get { return mSpeseSpedizioneVB; }
            set { if (mSpeseSpedizioneVB != value) { this.RaiseNotifyPropertyChanging("SpeseSpedizioneVB"); mSpeseSpedizioneVB = value; this.RaiseNotifyPropertyChanged("SpeseSpedizioneVB"); } }
        }

        // Spese Varie
        private decimal mSpeseVarie;
        [DataMember(Name = "C69")]
        [Column(Name = "SpeseVarie")]
        public decimal SpeseVarie
        {
            get { return mSpeseVarie; }
            set { if (mSpeseVarie != value) { this.RaiseNotifyPropertyChanging("SpeseVarie"); mSpeseVarie = value; this.RaiseNotifyPropertyChanged("SpeseVarie"); } }
        }

        // Spese Varie V.B.
        private decimal mSpeseVarieVB;
        [DataMember(Name = "C70")]
        [Column(Name = "SpeseVarieVB")]
        public decimal SpeseVarieVB
        {
            get { return mSpeseVarieVB; }
            set { if (mSpeseVarieVB != value) { this.RaiseNotifyPropertyChanging("SpeseVarieVB"); mSpeseVarieVB = value; this.RaiseNotifyPropertyChanged("SpeseVarieVB"); } }
        }

        // Totale 1
        private decimal mTotale1;
        /// <summary>
        /// Totale1 to Totale5 are stored, not computed. They are not recalculated from the
        /// Imponibile and Imposta slots, so a change there leaves these values as they were.
        /// </summary>
        [DataMember(Name = "C71")]
        [Column(Name = "Totale1")]
        public decimal Totale1
        {
            get { return mTotale1; }
            set { if (mTotale1 != value) { this.RaiseNotifyPropertyChanging("Totale1"); mTotale1 = value; this.RaiseNotifyPropertyChanged("Totale1"); } }
        }

        // Totale 2
        private decimal mTotale2;
        [DataMember(Name = "C72")]
        [Column(Name = "Totale2")]
        public decimal Totale2
        {
            get { return mTotale2; }
            set { if (mTotale2 != value) { this.RaiseNotifyPropertyChanging("Totale2"); mTotale2 = value; this.RaiseNotifyPropertyChanged("Totale2"); } }
        }

        // Totale 3
        private decimal mTotale3;
        [DataMember(Name = "C73")]
        [Column(Name = "Totale3")]
        public decimal Totale3
        {
            get { return mTotale3; }
            set { if (mTotale3 != value) { this.RaiseNotifyPropertyChanging("Totale3"); mTotale3 = value; this.RaiseNotifyPropertyChanged("Totale3"); } }
        }

        // Totale 4
        private decimal mTotale4;
        [DataMember(Name = "C74")]
        [Column(Name = "Totale4")]
        public decimal Totale4
        {
            get { return mTotale4; }
            set { if (mTotale4 != value) { this.RaiseNotifyPropertyChanging("Totale4"); mTotale4 = value; this.RaiseNotifyPropertyChanged("Totale4"); } }
        }

        // Totale 5
        private decimal mTotale5;
        [DataMember(Name = "C75")]
        [Column(Name = "Totale5")]
        public decimal Totale5
        {
            get { return mTotale5; }
            set { if (mTotale5 != value) { this.RaiseNotifyPropertyChanging("Totale5"); mTotale5 = value; this.RaiseNotifyPropertyChanged("Totale5"); } }
        }

        // Totale V.B. 1
        private decimal mTotaleVB1;
        /// <summary>
        /// The V.B. totals are equally independent of the V.B. taxable and tax slots above.
        /// </summary>
        [DataMember(Name = "C76")]
        [Column(Name = "TotaleVB1")]
        public decimal TotaleVB1
        {
            get { return mTotaleVB1; }
            set { if (mTotaleVB1 != value) { this.RaiseNotifyPropertyChanging("TotaleVB1"); mTotaleVB1 = value; this.RaiseNotifyPropertyChanged("TotaleVB1"); } }
        }

        // Totale V.B. 2
        private decimal mTotaleVB2;
        [DataMember(Name = "C77")]
        [Column(Name = "TotaleVB2")]
        public decimal TotaleVB2
        {
            get { return mTotaleVB2; }
            set { if (mTotaleVB2 != value) { this.RaiseNotifyPropertyChanging("TotaleVB2"); mTotaleVB2 = value; this.RaiseNotifyPropertyChanged("TotaleVB2"); } }
        }

        // Totale V.B. 3
        private decimal mTotaleVB3;
        [DataMember(Name = "C78")]
        [Column(Name = "TotaleVB3")]
        public decimal TotaleVB3
        {
            get { return mTotaleVB3; }
            set { if (mTotaleVB3 != value) { this.RaiseNotifyPropertyChanging("TotaleVB3"); mTotaleVB3 = value; this.RaiseNotifyPropertyChanged("TotaleVB3"); } }
        }

        // Totale V.B. 4
        private decimal mTotaleVB4;
        [DataMember(Name = "C79")]
        [Column(Name = "TotaleVB4")]
        public decimal TotaleVB4
        {
            get { return mTotaleVB4; }
            set { if (mTotaleVB4 != value) { this.RaiseNotifyPropertyChanging("TotaleVB4"); mTotaleVB4 = value; this.RaiseNotifyPropertyChanged("TotaleVB4"); } }
        }

        // Totale V.B. 5
        private decimal mTotaleVB5;
        [DataMember(Name = "C80")]
        [Column(Name = "TotaleVB5")]
        public decimal TotaleVB5
        {
            get { return mTotaleVB5; }
            set { if (mTotaleVB5 != value) { this.RaiseNotifyPropertyChanging("TotaleVB5"); mTotaleVB5 = value; this.RaiseNotifyPropertyChanged("TotaleVB5"); } }
        }

        // Totale Cubaggio
        private decimal mTotaleCubaggio;
        /// <summary>
        /// Volume and weights are decimals, while the package count below is an int. A count can
        /// never hold a fraction, but the others can.
        /// </summary>
        [DataMember(Name = "C81")]
        [Column(Name = "TotCubaggio")]
        public decimal TotaleCubaggio
        {
            get { return mTotaleCubaggio; }
            set { if (mTotaleCubaggio != value) { this.RaiseNotifyPropertyChanging("TotaleCubaggio"); mTotaleCubaggio = value; this.RaiseNotifyPropertyChanged("TotaleCubaggio"); } }
        }

        // Totale Numero Colli
        private int mTotaleNumeroColli;
        [DataMember(Name = "C82")]
        [Column(Name = "TotNumColli")]
        public int TotaleNumeroColli
        {
            get { return mTotaleNumeroColli; }
            set { if (mTotaleNumeroColli != value) { this.RaiseNotifyPropertyChanging("TotaleNumeroColli"); mTotaleNumeroColli = value; this.RaiseNotifyPropertyChanged("TotaleNumeroColli"); } }
        }

        // Totale Peso Lordo
        private decimal mTotalePesoLordo;
        /// <summary>
        /// Gross and net weights are separate decimals; nothing here checks that the net value does
        /// not exceed the gross.
        /// </summary>
        [DataMember(Name = "C83")]
        [Column(Name = "TotPesoLordo")]
        public decimal TotalePesoLordo
        {
            get { return mTotalePesoLordo; }
            set { if (mTotalePesoLordo != value) { this.RaiseNotifyPropertyChanging("TotalePesoLordo"); mTotalePesoLordo = value; this.RaiseNotifyPropertyChanged("TotalePesoLordo"); } }
        }

        // Totale Peso Netto
        private decimal mTotalePesoNetto;
        [DataMember(Name = "C84")]
        [Column(Name = "TotPesoNetto")]
        public decimal TotalePesoNetto
        {
            get { return mTotalePesoNetto; }
            set { if (mTotalePesoNetto != value) { this.RaiseNotifyPropertyChanging("TotalePesoNetto"); mTotalePesoNetto = value; this.RaiseNotifyPropertyChanged("TotalePesoNetto"); } }
        }

        // Note Testa
        private string mNoteTesta;
        /// <summary>
        /// Note text is stored as given, with no length limit in this class. Whether it is printed
        /// is kept apart in StampaNoteTesta, so clearing the text does not reset that flag.
        /// </summary>
        [DataMember(Name = "C85")]
        [Column(Name = "NoteTesta")]
        public string NoteTesta
        {
            get { return mNoteTesta; }
            set { if (mNoteTesta != value) { this.RaiseNotifyPropertyChanging("NoteTesta"); mNoteTesta = value; this.RaiseNotifyPropertyChanged("NoteTesta"); } }
        }

        // Note Coda
        private string mNoteCoda;
        [DataMember(Name = "C86")]
        [Column(Name = "NoteCoda")]
        public string NoteCoda
        {
            get { return mNoteCoda; }
            set { if (mNoteCoda != value) { this.RaiseNotifyPropertyChanging("NoteCoda"); mNoteCoda = value; this.RaiseNotifyPropertyChanged("NoteCoda"); } }
        }

        // Stampa Note Testa
        private bool mStampaNoteTesta;
        /// <summary>
        /// Print flags are independent of the note text: a true flag with a null note, or the
        /// reverse, is accepted.
        /// </summary>
        [DataMember(Name = "C87")]
        [Column(Name = "StampaNoteTesta")]
        public bool StampaNoteTesta
        {
            get { return mStampaNoteTesta; }
            set { if (mStampaNoteTesta != value) { this.RaiseNotifyPropertyChanging("StampaNoteTesta"); mStampaNoteTesta = value; this.RaiseNotifyPropertyChanged("StampaNoteTesta"); } }
        }

        // Stampa Note Coda
        private bool mStampaNoteCoda;
        [DataMember(Name = "C88")]
        [Column(Name = "StampaNoteCoda")]
        public bool StampaNoteCoda
        {
            get { return mStampaNoteCoda; }
            set { if (mStampaNoteCoda != value) { this.RaiseNotifyPropertyChanging("StampaNoteCoda"); mStampaNoteCoda = value; this.RaiseNotifyPropertyChanged("StampaNoteCoda"); } }
        }

        // Addebita Spese Spedizione
        private bool mAddebitaSpeseSpedizione;
        /// <summary>
        /// The DataMember name sequence resumes at C93 after C88. A new member must take a name not
        /// already used here rather than fill the sequence by assumption.
        /// </summary>
        [DataMember(Name = "C93")]
        [Column(Name = "AddebitaSpeseSpedizione")]
        public bool AddebitaSpeseSpedizione
        {
            get { return mAddebitaSpeseSpedizione; }
            set { if (mAddebitaSpeseSpedizione != value) { this.RaiseNotifyPropertyChanging("AddebitaSpeseSpedizione"); mAddebitaSpeseSpedizione = value; this.RaiseNotifyPropertyChanged("AddebitaSpeseSpedizione"); } }
        }

        // Utilizza Categoria Costo Trasporto
        private bool mUsaCategorieCostoTrasporto;
        [DataMember(Name = "C94")]
        [Column(Name = "UsaCategorieCostoTrasporto")]
        public bool UsaCategorieCostoTrasporto
        {
            get { return mUsaCategorieCostoTrasporto; }
            set { if (mUsaCategorieCostoTrasporto != value) { this.RaiseNotifyPropertyChanging("UsaCategorieCostoTrasporto"); mUsaCategorieCostoTrasporto = value; this.RaiseNotifyPropertyChanged("UsaCategorieCostoTrasporto"); } }
        }

        // Tipologia Tariffario
        private string mTipologiaTariffario;
        /// <summary>
        /// TipologiaTariffario maps to CodTipoTariffario and, like Network below, is a free string
        /// with no lookup or validation in the setter.
        /// </summary>
        [DataMember(Name = "C95")]
        [Column(Name = "CodTipoTariffario")]
        public string TipologiaTariffario
        {
            get { return mTipologiaTariffario; }
            set { if (mTipologiaTariffario != value) { this.RaiseNotifyPropertyChanging("TipologiaTariffario"); mTipologiaTariffario = value; this.RaiseNotifyPropertyChanged("TipologiaTariffario"); } }
        }

        // Network
        private string mNetwork;
        [DataMember(Name = "C96")]
        [Column(Name = "CodNetwork")]
        public string Network
        {
            get { return mNetwork; }
            set { if (mNetwork != value) { this.RaiseNotifyPropertyChanging("Network"); mNetwork = value; this.RaiseNotifyPropertyChanged("Network"); } }
        }

        // Spese Spedizione Manuali
        private bool mSpeseSpedizioneManuali;
        /// <summary>
        /// C97 is the highest DataMember name in this class.
        /// </summary>
        [DataMember(Name = "C97")]
        [Column(Name = "SpeseSpedizioneManuali")]
        public bool SpeseSpedizioneManuali
        {
            get { return mSpeseSpedizioneManuali; }
            set { if (mSpeseSpedizioneManuali != value) { this.RaiseNotifyPropertyChanging("SpeseSpedizioneManuali"); mSpeseSpedizioneManuali = value; this.RaiseNotifyPropertyChanged("SpeseSpedizioneManuali"); } }
        }


        /// <summary>
        /// Adds the six V.B. expense amounts and returns the sum. It reads the current property
        /// values on every call, with no caching, so it always reflects the latest assignments. It
        /// leaves out ImportoScontoVB, ImportoMaggiorazioneVB and every plain expense field. Being
        /// a method without DataMember, it is not part of the serialized data.
        /// </summary>
        public decimal GetTotaliSpeseVB()
        {
            // For example, accessories 10.50, stamps 2.00, packaging 0, collection 3.25, shipping
            // 15.00 and sundry 0 give 30.75. Unset fields add 0, and a sum beyond decimal's range
            // throws OverflowException.
            return this.SpeseAccessorieVB + this.SpeseBolliVB + this.SpeseImballoVB + this.SpeseIncassoVB + this.SpeseSpedizioneVB + this.SpeseVarieVB;
        }
    }
}
