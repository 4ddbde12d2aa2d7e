/*
 * Holds one row of values as a serializable entity derived from AbstractTempTableItem, with one
 * private field and one public property per value. Each property has a DataMember attribute, so it
 * is serialized as a data contract under its own name. Each property also has a Column attribute
 * naming a column spelled exactly like the property. Every setter follows one pattern: it compares
 * the incoming value with the field and, only when they differ, raises a changing notification,
 * stores the value, then raises a changed notification through base-class methods. No property
 * reads or computes another, so they can be set in any order.
 */
#region Using directives

using System;

using Pellarex.EstroAF;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.DistintaBase
{

    /// <summary>
    /// The data contract namespace and member names together form the serialized identity of this
    /// type, so renaming a property or changing the namespace stops previously serialized data from
    /// matching. The notification methods called by every setter come from AbstractTempTableItem;
    /// the class itself adds no constructor, so a new instance starts with all fields at their type
    /// defaults.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsplosioneDistintaBaseRigheFasi : AbstractTempTableItem
    {
        /// <summary>
        /// The integer fields start at 0, so on a fresh instance assigning 0 to any int property is
        /// treated as no change and raises no notification. Assigning 5 to NrDistinta raises both
        /// notifications once, and assigning 5 again raises nothing.
        /// </summary>
        private int mNrDistinta;
        private int mIdRevisione;
        private int mIdRiga;
        private int mLivello;
        private int mSequenza;
        private int mTipoFase;
        private int mOrdId;
        private int mTipoRigaDocumento;
        private int mTempoManodopera;
        private int mTempoLavorazione;
        private int mRelazioneFasi;
        private int mDeltaFase;
        private int mIdRevisioneFineValidita;
        /// <summary>
        /// Both DateTime fields start at DateTime.MinValue, not at a null or empty marker.
        /// Assigning DateTime.MinValue to either property on a fresh instance therefore raises no
        /// notification, and code reading these values cannot tell an unset date from an explicit
        /// MinValue.
        /// </summary>
        private DateTime mDataInizioValidita;
        private DateTime mDataFineValidita;
        /// <summary>
        /// Every bool field starts at false, so the first assignment of false raises no
        /// notification, while the first assignment of true does.
        /// </summary>
        private bool mStopEsplosione;
        private bool mStopEsplosionePadre;
        /// <summary>
        /// The decimal fields start at 0m. Decimal equality ignores scale, so 0.00m counts as equal
        /// to 0m, and such an assignment is skipped.
        /// </summary>
        private decimal mQuantita;
        private decimal mCostoUnitario;
        private decimal mCostoFaseUnitario;
        private decimal mCostoManodopera;
        private decimal mCostoLavorazione;
        private bool mCostiOrari;
        /// <summary>
        /// The string fields start as null, and the setters do not turn null into an empty string.
        /// Callers reading these properties must handle null as well as empty text.
        /// </summary>
        private string mCodDistinta;
        private string mCodPadre;
        private string mCodiceFase;
        private string mDescrizione;
        private string mUnitaMisura;
        private string mCentroDiLavoro;
        private string mMacchina;
        private string mOperaio;
        private bool mGeneraDettagli;
        private int mIdDistintaOriginale;

        /// <summary>
        /// This is the first of the identical properties. The comments on its setter describe the
        /// behaviour every other setter in the class repeats, changing only the field and the name
        /// passed to the notifications.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrDistinta")]
        public int NrDistinta
        {
            get
            {
                return mNrDistinta;
            }
            // The setter never validates its input: negative numbers, null strings and any date
            // are all stored as given. Any range rules must be enforced by the caller.
            set
            {
                // The equality check means repeated assignments of an unchanged value raise no
                // notifications. This lets bulk copies reassign every property without flooding
                // listeners, but listeners cannot use a notification to detect that a setter was
                // merely called.
                if (mNrDistinta != value)
                {
                    // The changing notification is raised while the field still holds the old
                    // value, so a handler that reads the property at this point sees the previous
                    // state.
                    RaiseNotifyPropertyChanging("NrDistinta");
                    // The field is written only between the two notifications. Moving this
                    // assignment before the changing call would make handlers of that notification
                    // see the new value instead of the old one.
                    mNrDistinta = value;
                    // The changed notification comes last, so handlers see the stored value. The
                    // property name is passed as a literal string and must be kept in step with
                    // the property name by hand if the property is renamed.
                    RaiseNotifyPropertyChanged("NrDistinta");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get
            {
                return mIdRevisione;
            }
            set
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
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

        [DataMember()]
        [Column(Name = "Livello")]
        public int Livello
        {
            get
            {
                return mLivello;
            }
            set
            {
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Sequenza")]
        public int Sequenza
        {
            get
            {
                return mSequenza;
            }
            set
            {
                if (mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }

        [DataMember()]
        [Column(Name = "TipoFase")]
        public int TipoFase
        {
            get
            {
                return mTipoFase;
            }
            set
            {
                if (mTipoFase != value)
                {
                    RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged("TipoFase");
                }
            }
        }

        [DataMember()]
        [Column(Name = "OrdId")]
        public int OrdId
        {
            get
            {
                return mOrdId;
            }
            set
            {
                if (mOrdId != value)
                {
                    RaiseNotifyPropertyChanging("OrdId");
                    mOrdId = value;
                    RaiseNotifyPropertyChanged("OrdId");
                }
            }
        }

        [DataMember()]
        [Column(Name = "TipoRigaDocumento")]
        public int TipoRigaDocumento
        {
            get
            {
                return mTipoRigaDocumento;
            }
            set
            {
                if (mTipoRigaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoRigaDocumento");
                    mTipoRigaDocumento = value;
                    RaiseNotifyPropertyChanged("TipoRigaDocumento");
                }
            }
        }

        [DataMember()]
        [Column(Name = "TempoManodopera")]
        public int TempoManodopera
        {
            get
            {
                return mTempoManodopera;
            }
            set
            {
                if (mTempoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodopera");
                    mTempoManodopera = value;
                    RaiseNotifyPropertyChanged("TempoManodopera");
                }
            }
        }

        [DataMember()]
        [Column(Name = "TempoLavorazione")]
        public int TempoLavorazione
        {
            get
            {
                return mTempoLavorazione;
            }
            set
            {
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RelazioneFasi")]
        public int RelazioneFasi
        {
            get
            {
                return mRelazioneFasi;
            }
            set
            {
                if (mRelazioneFasi != value)
                {
                    RaiseNotifyPropertyChanging("RelazioneFasi");
                    mRelazioneFasi = value;
                    RaiseNotifyPropertyChanged("RelazioneFasi");
                }
            }
        }

        [DataMember()]
        [Column(Name = "DeltaFase")]
        public int DeltaFase
        {
            get
            {
                return mDeltaFase;
            }
            set
            {
                if (mDeltaFase != value)
                {
                    RaiseNotifyPropertyChanging("DeltaFase");
                    mDeltaFase = value;
                    RaiseNotifyPropertyChanged("DeltaFase");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdRevisioneFineValidita")]
        public int IdRevisioneFineValidita
        {
            get
            {
                return mIdRevisioneFineValidita;
            }
            set
            {
                if (mIdRevisioneFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneFineValidita");
                    mIdRevisioneFineValidita = value;
                    RaiseNotifyPropertyChanged("IdRevisioneFineValidita");
                }
            }
        }

        /// <summary>
        /// Data-contract deserialization assigns through this setter, so the comparison and both
        /// notifications also run while an instance is being read from serialized data.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get
            {
                return mDataInizioValidita;
            }
            set
            {
                // DateTime equality compares only ticks and ignores Kind. If the stored value is a
                // local time and the same ticks arrive marked as UTC, no notification is raised
                // and the old Kind is kept.
                if (mDataInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioValidita");
                    mDataInizioValidita = value;
                    RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }

        /// <summary>
        /// This property follows the same rules as DataInizioValidita. Nothing here checks that it
        /// is later than the start date, so an end before the start is stored without complaint.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
            get
            {
                return mDataFineValidita;
            }
            set
            {
                if (mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// The setter raises notifications only on an actual flip between false and true.
        /// </summary>
        [DataMember()]
        [Column(Name = "StopEsplosione")]
        public bool StopEsplosione
        {
            get
            {
                return mStopEsplosione;
            }
            set
            {
                if (mStopEsplosione != value)
                {
                    RaiseNotifyPropertyChanging("StopEsplosione");
                    mStopEsplosione = value;
                    RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
        }

        /// <summary>
        /// This flag is stored independently of StopEsplosione. Setting one never reads or changes
        /// the other.
        /// </summary>
        [DataMember()]
        [Column(Name = "StopEsplosionePadre")]
        public bool StopEsplosionePadre
        {
            get
            {
                return mStopEsplosionePadre;
            }
            set
            {
                if (mStopEsplosionePadre != value)
                {
                    RaiseNotifyPropertyChanging("StopEsplosionePadre");
                    mStopEsplosionePadre = value;
                    RaiseNotifyPropertyChanged("StopEsplosionePadre");
                }
            }
        }

        /// <summary>
        /// The decimal comparison ignores trailing zeros. If Quantita holds 2.5m and 2.50m is
        /// assigned, the values are equal, so nothing is raised and the stored scale stays at one
        /// decimal place. Formatting based on scale would then show 2.5.
        /// </summary>
        [DataMember()]
        [Column(Name = "Quantita")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                // Negative and zero quantities pass this check like any other value and are stored
                // as given.
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }

        /// <summary>
        /// This is a plain stored value. It is not derived from Quantita or from any other cost
        /// field, so each cost property must be kept consistent by whatever code fills the row.
        /// </summary>
        [DataMember()]
        [Column(Name = "CostoUnitario")]
        public decimal CostoUnitario
        {
            get
            {
                return mCostoUnitario;
            }
            set
            {
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitario");
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CostoFaseUnitario")]
        public decimal CostoFaseUnitario
        {
            get
            {
                return mCostoFaseUnitario;
            }
            set
            {
                if (mCostoFaseUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoFaseUnitario");
                    mCostoFaseUnitario = value;
                    RaiseNotifyPropertyChanged("CostoFaseUnitario");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CostoManodopera")]
        public decimal CostoManodopera
        {
            get
            {
                return mCostoManodopera;
            }
            set
            {
                if (mCostoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodopera");
                    mCostoManodopera = value;
                    RaiseNotifyPropertyChanged("CostoManodopera");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CostoLavorazione")]
        public decimal CostoLavorazione
        {
            get
            {
                return mCostoLavorazione;
            }
            set
            {
                if (mCostoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazione");
                    mCostoLavorazione = value;
                    RaiseNotifyPropertyChanged("CostoLavorazione");
                }
            }
        }

        /// <summary>
        /// This flag is independent of the cost properties. Setting it does not recompute or check
        /// any of them.
        /// </summary>
        [DataMember()]
        [Column(Name = "CostiOrari")]
        public bool CostiOrari
        {
            get
            {
                return mCostiOrari;
            }
            set
            {
                if (mCostiOrari != value)
                {
                    RaiseNotifyPropertyChanging("CostiOrari");
                    mCostiOrari = value;
                    RaiseNotifyPropertyChanged("CostiOrari");
                }
            }
        }

        /// <summary>
        /// The string comparison uses ordinal, case-sensitive equality. Assigning "abc" over "ABC"
        /// counts as a change and raises both notifications.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDistinta")]
        public string CodDistinta
        {
            get
            {
                return mCodDistinta;
            }
            set
            {
                // Null and empty text are different here. Going from null to "" or from "" to null
                // raises notifications, whereas assigning null over null raises none.
                if (mCodDistinta != value)
                {
                    RaiseNotifyPropertyChanging("CodDistinta");
                    mCodDistinta = value;
                    RaiseNotifyPropertyChanged("CodDistinta");
                }
            }
        }

        /// <summary>
        /// The setter stores the text as given, with no trimming or case normalisation. Values
        /// differing only by surrounding spaces therefore count as distinct and each raises
        /// notifications.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodPadre")]
        public string CodPadre
        {
            get
            {
                return mCodPadre;
            }
            set
            {
                if (mCodPadre != value)
                {
                    RaiseNotifyPropertyChanging("CodPadre");
                    mCodPadre = value;
                    RaiseNotifyPropertyChanged("CodPadre");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodiceFase")]
        public string CodiceFase
        {
            get
            {
                return mCodiceFase;
            }
            set
            {
                if (mCodiceFase != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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

        [DataMember()]
        [Column(Name = "UnitaMisura")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CentroDiLavoro")]
        public string CentroDiLavoro
        {
            get
            {
                return mCentroDiLavoro;
            }
            set
            {
                if (mCentroDiLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiLavoro");
                    mCentroDiLavoro = value;
                    RaiseNotifyPropertyChanged("CentroDiLavoro");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Macchina")]
        public string Macchina
        {
            get
            {
                return mMacchina;
            }
            set
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging("Macchina");
                    mMacchina = value;
                    RaiseNotifyPropertyChanged("Macchina");
                }
            }
        }
        /// <summary>
        /// This property has no attributes beyond the shared pattern, and like the others it is
        /// serialized and mapped to a column of the same name.
        /// </summary>
        [DataMember()]
        [Column(Name = "Operaio")]
        public string Operaio
        {
            get
            {
                return mOperaio;
            }
            set
            {
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        /// <summary>
        /// This flag starts at false like the other bool fields, so a row built without setting it
        /// reads false.
        /// </summary>
        [DataMember()]
        [Column(Name = "GeneraDettagli")]
        public bool GeneraDettagli
        {
            get
            {
                return mGeneraDettagli;
            }
            set
            {
                if (mGeneraDettagli != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDettagli");
                    mGeneraDettagli = value;
                    RaiseNotifyPropertyChanged("GeneraDettagli");
                }
            }
        }

        /// <summary>
        /// This is an int and starts at 0 like the other integers, so 0 cannot be told apart from
        /// never set. The setter is the last in the class and follows the same compare, notify,
        /// store and notify order.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdDistintaOriginale")]
        public int IdDistintaOriginale
        {
            get
            {
                return mIdDistintaOriginale;
            }
            set
            {
                if (mIdDistintaOriginale != value)
                {
                    RaiseNotifyPropertyChanging("IdDistintaOriginale");
                    mIdDistintaOriginale = value;
                    RaiseNotifyPropertyChanged("IdDistintaOriginale");
                }
            }
        }
    }
}
