/*
 * Declares a serializable row type for a temporary table, derived from AbstractTempTableItem, and
 * a subclass that adds one more column. Every property stores into its own private field through
 * the same setter. That setter compares the incoming value with the stored one and, only when they
 * differ, calls RaiseNotifyPropertyChanging with the property name, assigns the field, and then
 * calls RaiseNotifyPropertyChanged. No property is computed from another, so amounts, balances and
 * dates that look related are each set independently by the caller. The fields are the only state,
 * and the two notification calls are the only side effects.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{

    /// <summary>
    /// Holds one row as a flat set of identifiers, enum codes, amounts, dates and texts. Several
    /// Column names differ from their property names, so renaming a property does not rename its
    /// column. The data-contract namespace is set explicitly and is shared with the subclass below.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScadenzeAperture : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field; only the property is marked DataMember, so the data-contract serializer
        /// does not write the field on its own.
        /// </summary>
        private string mApertureRelation;
        /// <summary>
        /// An equal value raises nothing, and that includes the same text held in another string
        /// instance. Switching between null and an empty string counts as a change and raises both
        /// notifications.
        /// </summary>
        [DataMember]//Importante Per creare relazioni incondizionate fissando il lato principale al 'lato sinistro' che e' Key (se =MAI ti costringe a restringere per la creazione della relazione)
        [Column(Name = "ApertureRelation")]
        public string ApertureRelation { get { return mApertureRelation; } set { if (mApertureRelation != value) { RaiseNotifyPropertyChanging("ApertureRelation"); mApertureRelation = value; RaiseNotifyPropertyChanged("ApertureRelation"); } } }

        private int mLinkApertura;
        /// <summary>
        /// Changing is raised before the field is assigned, so a handler that reads LinkApertura at
        /// that point sees the old value; Changed comes after, when the new value is in place.
        /// </summary>
        [DataMember]
        [Column(Name = "LinkApertura")]
        public int LinkApertura { get { return mLinkApertura; } set { if (mLinkApertura != value) { RaiseNotifyPropertyChanging("LinkApertura"); mLinkApertura = value; RaiseNotifyPropertyChanged("LinkApertura"); } } }

        private int mIdScadenza;
        /// <summary>
        /// Int32 defaults to 0, so setting 0 on a newly created row raises no notification, while
        /// any other value raises both.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get { return mIdScadenza; } set { if (mIdScadenza != value) { RaiseNotifyPropertyChanging("IdScadenza"); mIdScadenza = value; RaiseNotifyPropertyChanged("IdScadenza"); } } }

        private int mIdPrimaNota;
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota { get { return mIdPrimaNota; } set { if (mIdPrimaNota != value) { RaiseNotifyPropertyChanging("IdPrimaNota"); mIdPrimaNota = value; RaiseNotifyPropertyChanged("IdPrimaNota"); } } }

        private TipoRegistro mTipoRegistro;
        /// <summary>
        /// Enum comparison works on the underlying numeric value, so a number that no named
        /// TipoRegistro member carries is still stored and notified.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegistro")]
        public TipoRegistro TipoRegistro { get { return mTipoRegistro; } set { if (mTipoRegistro != value) { RaiseNotifyPropertyChanging("TipoRegistro"); mTipoRegistro = value; RaiseNotifyPropertyChanged("TipoRegistro"); } } }

        private TipologiaDocumento mTipoDoc;
        /// <summary>
        /// Notifications use the name TipoDoc while the Column attribute names TipoDocumento; code
        /// matching on either name must use the right one.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDoc { get { return mTipoDoc; } set { if (mTipoDoc != value) { RaiseNotifyPropertyChanging("TipoDoc"); mTipoDoc = value; RaiseNotifyPropertyChanged("TipoDoc"); } } }

        private TipologiaDocumento mTipoDocOriginale;
        /// <summary>
        /// Kept apart from TipoDoc: nothing here copies one into the other, so setting TipoDoc
        /// leaves TipoDocOriginale unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocOriginale")]
        public TipologiaDocumento TipoDocOriginale { get { return mTipoDocOriginale; } set { if (mTipoDocOriginale != value) { RaiseNotifyPropertyChanging("TipoDocOriginale"); mTipoDocOriginale = value; RaiseNotifyPropertyChanged("TipoDocOriginale"); } } }

        private int mIdDoc;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc { get { return mIdDoc; } set { if (mIdDoc != value) { RaiseNotifyPropertyChanging("IdDoc"); mIdDoc = value; RaiseNotifyPropertyChanged("IdDoc"); } } }

        private TipoAnagrafica mTipoCliFor;
        /// <summary>
        /// The Column name TipoAnagrafica differs from the name TipoCliFor raised in notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoCliFor { get { return mTipoCliFor; } set { if (mTipoCliFor != value) { RaiseNotifyPropertyChanging("TipoCliFor"); mTipoCliFor = value; RaiseNotifyPropertyChanged("TipoCliFor"); } } }

        private string mCodCausale;
        /// <summary>
        /// CodCausale is a plain string code with no lookup or validation here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale { get { return mCodCausale; } set { if (mCodCausale != value) { RaiseNotifyPropertyChanging("CodCausale"); mCodCausale = value; RaiseNotifyPropertyChanged("CodCausale"); } } }

        private int mNrRata;
        /// <summary>
        /// NrRata accepts any Int32, including zero and negatives; no range is enforced here.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        public int NrRata { get { return mNrRata; } set { if (mNrRata != value) { RaiseNotifyPropertyChanging("NrRata"); mNrRata = value; RaiseNotifyPropertyChanged("NrRata"); } } }

        private int mIdCliFor;
        /// <summary>
        /// IdCliFor is an independent integer and is not checked against TipoCliFor or
        /// RagioneSociale.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCliFor")]
        public int IdCliFor { get { return mIdCliFor; } set { if (mIdCliFor != value) { RaiseNotifyPropertyChanging("IdCliFor"); mIdCliFor = value; RaiseNotifyPropertyChanged("IdCliFor"); } } }

        private StatoEffetto mStatoEffetto;
        [DataMember]
        [Column(Name = "StatoEffetto")]
        public StatoEffetto StatoEffetto { get { return mStatoEffetto; } set { if (mStatoEffetto != value) { RaiseNotifyPropertyChanging("StatoEffetto"); mStatoEffetto = value; RaiseNotifyPropertyChanged("StatoEffetto"); } } }

        private string mTipologiaPagamento;
        /// <summary>
        /// Held as free text rather than an enum, so any string, null included, is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "TipologiaPagamento")]
        public string TipologiaPagamento { get { return mTipologiaPagamento; } set { if (mTipologiaPagamento != value) { RaiseNotifyPropertyChanging("TipologiaPagamento"); mTipologiaPagamento = value; RaiseNotifyPropertyChanged("TipologiaPagamento"); } } }

        private string mBancaDitta;
        /// <summary>
        /// Raised under the name BancaDitta but tagged with the column name DescrizioneBanca.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneBanca")]
        public string BancaDitta { get { return mBancaDitta; } set { if (mBancaDitta != value) { RaiseNotifyPropertyChanging("BancaDitta"); mBancaDitta = value; RaiseNotifyPropertyChanged("BancaDitta"); } } }


        private decimal mImportoChiusura;
        /// <summary>
        /// Decimal != ignores scale. If the field holds 10.0 and 10.00 is assigned, the two compare
        /// equal, so nothing is raised and the field keeps 10.0. The stored scale can therefore
        /// differ from the last value set, and the same holds for every decimal property below.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoChiusura")]
        public decimal ImportoChiusura { get { return mImportoChiusura; } set { if (mImportoChiusura != value) { RaiseNotifyPropertyChanging("ImportoChiusura"); mImportoChiusura = value; RaiseNotifyPropertyChanged("ImportoChiusura"); } } }

        private decimal mImportoChiusuraVB;
        /// <summary>
        /// ImportoChiusura and ImportoChiusuraVB are separate fields; setting one never updates the
        /// other, so a caller must set both when both are needed.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoChiusuraVB")]
        public decimal ImportoChiusuraVB { get { return mImportoChiusuraVB; } set { if (mImportoChiusuraVB != value) { RaiseNotifyPropertyChanging("ImportoChiusuraVB"); mImportoChiusuraVB = value; RaiseNotifyPropertyChanged("ImportoChiusuraVB"); } } }

        private decimal mImportoChiusuraNoProvv;
        /// <summary>
        /// The NoProvv amounts form a third and fourth independent value; no code here sums them or
        /// compares them with ImportoChiusura.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoChiusuraNoProvv")]
        public decimal ImportoChiusuraNoProvv { get { return mImportoChiusuraNoProvv; } set { if (mImportoChiusuraNoProvv != value) { RaiseNotifyPropertyChanging("ImportoChiusuraNoProvv"); mImportoChiusuraNoProvv = value; RaiseNotifyPropertyChanged("ImportoChiusuraNoProvv"); } } }

        private decimal mImportoChiusuraNoProvvVB;
        [DataMember]
        [Column(Name = "ImportoChiusuraNoProvvVB")]
        public decimal ImportoChiusuraNoProvvVB { get { return mImportoChiusuraNoProvvVB; } set { if (mImportoChiusuraNoProvvVB != value) { RaiseNotifyPropertyChanging("ImportoChiusuraNoProvvVB"); mImportoChiusuraNoProvvVB = value; RaiseNotifyPropertyChanged("ImportoChiusuraNoProvvVB"); } } }


        private decimal mSaldoChiusuraVB;
        /// <summary>
        /// The Saldo properties are stored values, not derived from the Importo properties or from
        /// ImportoDare and ImportoAvere, so they stay as last set even when those amounts change.
        /// </summary>
        [DataMember]
        [Column(Name = "SaldoChiusuraVB")]
        public decimal SaldoChiusuraVB { get { return mSaldoChiusuraVB; } set { if (mSaldoChiusuraVB != value) { RaiseNotifyPropertyChanging("SaldoChiusuraVB"); mSaldoChiusuraVB = value; RaiseNotifyPropertyChanged("SaldoChiusuraVB"); } } }

        private decimal mSaldoChiusura;
        [DataMember]
        [Column(Name = "SaldoChiusura")]
        public decimal SaldoChiusura { get { return mSaldoChiusura; } set { if (mSaldoChiusura != value) { RaiseNotifyPropertyChanging("SaldoChiusura"); mSaldoChiusura = value; RaiseNotifyPropertyChanged("SaldoChiusura"); } } }


        private decimal mSaldoChiusuraNoProvvVB;
        [DataMember]
        [Column(Name = "SaldoChiusuraNoProvvVB")]
        public decimal SaldoChiusuraNoProvvVB { get { return mSaldoChiusuraNoProvvVB; } set { if (mSaldoChiusuraNoProvvVB != value) { RaiseNotifyPropertyChanging("SaldoChiusuraNoProvvVB"); mSaldoChiusuraNoProvvVB = value; RaiseNotifyPropertyChanged("SaldoChiusuraNoProvvVB"); } } }

        private decimal mSaldoChiusuraNoProvv;
        [DataMember]
        [Column(Name = "SaldoChiusuraNoProvv")]
        public decimal SaldoChiusuraNoProvv { get { return mSaldoChiusuraNoProvv; } set { if (mSaldoChiusuraNoProvv != value) { RaiseNotifyPropertyChanging("SaldoChiusuraNoProvv"); mSaldoChiusuraNoProvv = value; RaiseNotifyPropertyChanged("SaldoChiusuraNoProvv"); } } }


        private decimal mImportoDare;
        /// <summary>
        /// ImportoDare and ImportoAvere are separate fields with no sign rule; both can be nonzero
        /// at once, and negatives are accepted.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare { get { return mImportoDare; } set { if (mImportoDare != value) { RaiseNotifyPropertyChanging("ImportoDare"); mImportoDare = value; RaiseNotifyPropertyChanged("ImportoDare"); } } }

        private decimal mImportoAvere;
        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere { get { return mImportoAvere; } set { if (mImportoAvere != value) { RaiseNotifyPropertyChanging("ImportoAvere"); mImportoAvere = value; RaiseNotifyPropertyChanged("ImportoAvere"); } } }

        private decimal mImportoDareVB;
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB { get { return mImportoDareVB; } set { if (mImportoDareVB != value) { RaiseNotifyPropertyChanging("ImportoDareVB"); mImportoDareVB = value; RaiseNotifyPropertyChanged("ImportoDareVB"); } } }

        private decimal mImportoAvereVB;
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB { get { return mImportoAvereVB; } set { if (mImportoAvereVB != value) { RaiseNotifyPropertyChanging("ImportoAvereVB"); mImportoAvereVB = value; RaiseNotifyPropertyChanged("ImportoAvereVB"); } } }


        private decimal mImportoIrpef;
        /// <summary>
        /// ImportoIrpef, ImportoInps and ImportoInail, each with a VB twin, are six more
        /// independent decimals that follow the same setter rule.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoIrpef")]
        public decimal ImportoIrpef { get { return mImportoIrpef; } set { if (mImportoIrpef != value) { RaiseNotifyPropertyChanging("ImportoIrpef"); mImportoIrpef = value; RaiseNotifyPropertyChanged("ImportoIrpef"); } } }

        private decimal mImportoInps;
        [DataMember]
        [Column(Name = "ImportoInps")]
        public decimal ImportoInps { get { return mImportoInps; } set { if (mImportoInps != value) { RaiseNotifyPropertyChanging("ImportoInps"); mImportoInps = value; RaiseNotifyPropertyChanged("ImportoInps"); } } }

        private decimal mImportoIrpefVB;
        [DataMember]
        [Column(Name = "ImportoIrpefVB")]
        public decimal ImportoIrpefVB { get { return mImportoIrpefVB; } set { if (mImportoIrpefVB != value) { RaiseNotifyPropertyChanging("ImportoIrpefVB"); mImportoIrpefVB = value; RaiseNotifyPropertyChanged("ImportoIrpefVB"); } } }

        private decimal mImportoInpsVB;
        [DataMember]
        [Column(Name = "ImportoInpsVB")]
        public decimal ImportoInpsVB { get { return mImportoInpsVB; } set { if (mImportoInpsVB != value) { RaiseNotifyPropertyChanging("ImportoInpsVB"); mImportoInpsVB = value; RaiseNotifyPropertyChanged("ImportoInpsVB"); } } }

        private decimal mImportoInail;
        [DataMember]
        [Column(Name = "ImportoInail")]
        public decimal ImportoInail { get { return mImportoInail; } set { if (mImportoInail != value) { RaiseNotifyPropertyChanging("ImportoInail"); mImportoInail = value; RaiseNotifyPropertyChanged("ImportoInail"); } } }

        private decimal mImportoInailVB;
        [DataMember]
        [Column(Name = "ImportoInailVB")]
        public decimal ImportoInailVB { get { return mImportoInailVB; } set { if (mImportoInailVB != value) { RaiseNotifyPropertyChanging("ImportoInailVB"); mImportoInailVB = value; RaiseNotifyPropertyChanged("ImportoInailVB"); } } }


        private DateTime mDataScadenza;
        /// <summary>
        /// DateTime != compares ticks only, so assigning the same instant with a different Kind
        /// counts as equal and the field keeps its old Kind. A newly created row holds
        /// DateTime.MinValue, and assigning that value raises nothing.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get { return mDataScadenza; } set { if (mDataScadenza != value) { RaiseNotifyPropertyChanging("DataScadenza"); mDataScadenza = value; RaiseNotifyPropertyChanged("DataScadenza"); } } }

        private DateTime mDataRegistrazione;
        /// <summary>
        /// No order among DataRegistrazione, DataDocumento and DataScadenza is enforced.
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get { return mDataRegistrazione; } set { if (mDataRegistrazione != value) { RaiseNotifyPropertyChanging("DataRegistrazione"); mDataRegistrazione = value; RaiseNotifyPropertyChanged("DataRegistrazione"); } } }

        private DateTime mDataDocumento;
        /// <summary>
        /// Raised as DataDocumento, but the Column attribute names DataDoc.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDoc")]
        public DateTime DataDocumento { get { return mDataDocumento; } set { if (mDataDocumento != value) { RaiseNotifyPropertyChanging("DataDocumento"); mDataDocumento = value; RaiseNotifyPropertyChanged("DataDocumento"); } } }

        private string mPartita;
        [DataMember]
        [Column(Name = "Partita")]
        public string Partita { get { return mPartita; } set { if (mPartita != value) { RaiseNotifyPropertyChanging("Partita"); mPartita = value; RaiseNotifyPropertyChanged("Partita"); } } }

        private string mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; RaiseNotifyPropertyChanged("RagioneSociale"); } } }

        private string mCodDivisa;
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get { return mCodDivisa; } set { if (mCodDivisa != value) { RaiseNotifyPropertyChanging("CodDivisa"); mCodDivisa = value; RaiseNotifyPropertyChanged("CodDivisa"); } } }

        private string mCommento;
        /// <summary>
        /// Tagged with the column name Annotazioni, while CommentoTesta below uses its own name as
        /// its column name; the two are distinct fields.
        /// </summary>
        [DataMember]
        [Column(Name = "Annotazioni")]
        public string Commento { get { return mCommento; } set { if (mCommento != value) { RaiseNotifyPropertyChanging("Commento"); mCommento = value; RaiseNotifyPropertyChanged("Commento"); } } }

        private string mCodConto;
        /// <summary>
        /// CodConto holds the account code as text and is not linked to CodCausale by any code
        /// here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string CodConto { get { return mCodConto; } set { if (mCodConto != value) { RaiseNotifyPropertyChanging("CodConto"); mCodConto = value; RaiseNotifyPropertyChanged("CodConto"); } } }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

        private string mRiferimento;
        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento { get { return mRiferimento; } set { if (mRiferimento != value) { RaiseNotifyPropertyChanging("Riferimento"); mRiferimento = value; RaiseNotifyPropertyChanged("Riferimento"); } } }

        private string mNumeroDocumento;
        /// <summary>
        /// Held as a string, so leading zeros are kept exactly as set. The change check is ordinal
        /// and case-sensitive, so going from abc to ABC counts as a change and raises both
        /// notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento { get { return mNumeroDocumento; } set { if (mNumeroDocumento != value) { RaiseNotifyPropertyChanging("NumeroDocumento"); mNumeroDocumento = value; RaiseNotifyPropertyChanged("NumeroDocumento"); } } }

        private string mCommentoTesta;
        [DataMember]
        [Column(Name = "CommentoTesta")]
        public string CommentoTesta { get { return mCommentoTesta; } set { if (mCommentoTesta != value) { RaiseNotifyPropertyChanging("CommentoTesta"); mCommentoTesta = value; RaiseNotifyPropertyChanged("CommentoTesta"); } } }
    }


    /// <summary>
    /// Adds one property to all the members of RigaScadenzeAperture. DataContractAttribute is not
    /// inherited, so the subclass declares its own with the same namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScadenzeChiusureCollegate : RigaScadenzeAperture
    {
        private string mChiusureRelation;
        /// <summary>
        /// Uses the same compare, raise, assign, raise setter as the base class and is independent
        /// of the inherited ApertureRelation.
        /// </summary>
        [DataMember]//Importante Per creare relazioni incondizionate fissando il lato principale al 'lato sinistro' che e' Key (se =MAI ti costringe a restringere per la creazione della relazione)
        [Column(Name = "ChiusureRelation")]
        public string ChiusureRelation { get { return mChiusureRelation; } set { if (mChiusureRelation != value) { RaiseNotifyPropertyChanging("ChiusureRelation"); mChiusureRelation = value; RaiseNotifyPropertyChanged("ChiusureRelation"); } } }
    }

}//Namespace
