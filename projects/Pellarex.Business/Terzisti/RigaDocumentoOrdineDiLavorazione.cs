/*
 * Extends a purchase-document row with further fields: invoicing and automatic-picking flags, the
 * raw-material send date, a cost valuation type, three quantities and IdRevisioneDistintaBase. It
 * also adds six importer values. Each property is serialized under a short DataMember name and
 * mapped to a column whose name may differ. Each setter compares with the stored value and, only
 * on a difference, raises the inherited changing notification, writes the field and raises the
 * changed notification. No setter reads or updates another property, so consistency between
 * quantities or importer values is up to callers.
 */
using Pellarex.Acquisti;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoOrdineDiLavorazione : RigaDocumentoAcquisto
    {
        /// <summary>
        /// Until a setter or deserialization assigns them, backing fields hold their type defaults.
        /// Flags start false, the date starts at DateTime.MinValue, the enum at its zero value,
        /// numbers at 0 and strings at null.
        /// </summary>
        private bool mDaFatturare;
        private DateTime mDataInvioMateriePrime;
        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneCosto;
        private bool mRigaAutomaticaPicking;
        private decimal mQuantitaTerzista;
        private decimal mQuantitaLavorata;
        private int mIdRevisioneDistintaBase;
        private decimal mQuantitaInviata;
        private int mImportatoreIdAnagrafica;
        private string mImportatoreRagioneSociale;
        private short mImportatoreIndirizzoMerce;
        private decimal mImportatoreVolume;
        private string mImportatoreLabelIndirizzo;
        private string mImportatoreConfezione;

        [DataMember(Name = "ROL1")]
        [Column(Name = "DaFatturare")]
        public bool DaFatturare
        {
            get
            {
                return this.mDaFatturare;
            }
            set
            {
                if (this.mDaFatturare != value)
                {
                    base.RaiseNotifyPropertyChanging("DaFatturare");
                    this.mDaFatturare = value;
                    base.RaiseNotifyPropertyChanged("DaFatturare");
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only and ignores Kind. Assigning the same instant
        /// marked Utc instead of Local therefore counts as no change: no notification fires and the
        /// stored Kind stays as it was.
        /// </summary>
        [DataMember(Name = "ROL2")]
        [Column(Name = "DataInvioMatPrime")]
        public DateTime DataInvioMateriePrime
        {
            get
            {
                return this.mDataInvioMateriePrime;
            }
            set
            {
                if (this.mDataInvioMateriePrime != value)
                {
                    base.RaiseNotifyPropertyChanging("DataInvioMateriePrime");
                    this.mDataInvioMateriePrime = value;
                    base.RaiseNotifyPropertyChanged("DataInvioMateriePrime");
                }
            }
        }

        /// <summary>
        /// Enum values compare by their underlying number, so an integer cast to this enum that
        /// equals the stored value is treated as no change.
        /// </summary>
        [DataMember(Name = "ROL3")]
        [Column(Name = "TipoValCosto")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneCosto
        {
            get
            {
                return this.mTipoValorizzazioneCosto;
            }
            set
            {
                if (this.mTipoValorizzazioneCosto != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoValorizzazioneCosto");
                    this.mTipoValorizzazioneCosto = value;
                    base.RaiseNotifyPropertyChanged("TipoValorizzazioneCosto");
                }
            }
        }

        /// <summary>
        /// Serialized as ROL8 although it is declared before ROL4; the serialized name, not
        /// declaration order, identifies the member, so the ROL names must not be renumbered.
        /// </summary>
        [DataMember(Name = "ROL8")]
        [Column(Name = "RigaAutomaticaPicking")]
        public bool RigaAutomaticaPicking
        {
            get
            {
                return this.mRigaAutomaticaPicking;
            }
            set
            {
                if (this.mRigaAutomaticaPicking != value)
                {
                    base.RaiseNotifyPropertyChanging("RigaAutomaticaPicking");
                    this.mRigaAutomaticaPicking = value;
                    base.RaiseNotifyPropertyChanged("RigaAutomaticaPicking");
                }
            }
        }

        /// <summary>
        /// La quantità di proprietà del terzista, contenente tutto quello che abbiamo caricato nel terzista e che non ha rientrato da lui.
        /// </summary>
        [DataMember(Name = "ROL4")]
        [Column(Name = "QtaTerzista")]
        public decimal QuantitaTerzista
        {
            get
            {
                return this.mQuantitaTerzista;
            }
            set
            {
                // Decimal equality ignores scale. With 5.0 stored, assigning 5.00 compares equal,
                // so no event fires and the field keeps scale one. This affects any later
                // formatting that shows trailing zeros.
                if (this.mQuantitaTerzista != value)
                {
                    base.RaiseNotifyPropertyChanging("QuantitaTerzista");
                    this.mQuantitaTerzista = value;
                    base.RaiseNotifyPropertyChanged("QuantitaTerzista");
                }
            }
        }

        /// <summary>
        /// Any decimal is accepted, zero and negatives included; the setter does not check it
        /// against QuantitaTerzista or QuantitaInviata.
        /// </summary>
        [DataMember(Name = "ROL5")]
        [Column(Name = "QtaLavorata")]
        public decimal QuantitaLavorata
        {
            get
            {
                return this.mQuantitaLavorata;
            }
            set
            {
                if (this.mQuantitaLavorata != value)
                {
                    base.RaiseNotifyPropertyChanging("QuantitaLavorata");
                    this.mQuantitaLavorata = value;
                    base.RaiseNotifyPropertyChanged("QuantitaLavorata");
                }
            }
        }

        /// <summary>
        /// Stored as a bare int with no lookup or check here; a row that was never assigned reads
        /// 0.
        /// </summary>
        [DataMember(Name = "ROL7")]
        [Column(Name = "IdRevisioneDistinta")]
        public int IdRevisioneDistintaBase
        {
            get
            {
                return this.mIdRevisioneDistintaBase;
            }
            set
            {
                if (this.mIdRevisioneDistintaBase != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRevisioneDistintaBase");
                    this.mIdRevisioneDistintaBase = value;
                    base.RaiseNotifyPropertyChanged("IdRevisioneDistintaBase");
                }
            }
        }

        /// <summary>
        /// Follows the same scale-insensitive comparison as QuantitaTerzista, so 3.0 replaced by
        /// 3.000 leaves the old value and raises nothing.
        /// </summary>
        [DataMember(Name = "ROL9")]
        [Column(Name = "QtaInviata")]
        public decimal QuantitaInviata
        {
            get
            {
                return this.mQuantitaInviata;
            }
            set
            {
                if (this.mQuantitaInviata != value)
                {
                    base.RaiseNotifyPropertyChanging("QuantitaInviata");
                    this.mQuantitaInviata = value;
                    base.RaiseNotifyPropertyChanged("QuantitaInviata");
                }
            }
        }

        /// <summary>
        /// The importer group uses RVOC06 to RVOC11 as serialized names, a different prefix from
        /// the ROL members. Setting ImportatoreIdAnagrafica does not refresh the name, address,
        /// volume, label or package fields, which must be assigned separately.
        /// </summary>
        [DataMember(Name = "RVOC06")]
        [Column(Name = "ImportatoreIdAnagrafica")]
        public int ImportatoreIdAnagrafica
        {
            get
            {
                return this.mImportatoreIdAnagrafica;
            }
            set
            {
                if (this.mImportatoreIdAnagrafica != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportatoreIdAnagrafica");
                    this.mImportatoreIdAnagrafica = value;
                    base.RaiseNotifyPropertyChanged("ImportatoreIdAnagrafica");
                }
            }
        }

        /// <summary>
        /// String inequality compares content ordinally. A different instance with the same text is
        /// no change, but a change of letter case, or null replaced by an empty string, counts as a
        /// change and raises both notifications.
        /// </summary>
        [DataMember(Name = "RVOC07")]
        [Column(Name = "ImportatoreRagioneSociale")]
        public string ImportatoreRagioneSociale
        {
            get
            {
                return this.mImportatoreRagioneSociale;
            }
            set
            {
                if (this.mImportatoreRagioneSociale != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportatoreRagioneSociale");
                    this.mImportatoreRagioneSociale = value;
                    base.RaiseNotifyPropertyChanged("ImportatoreRagioneSociale");
                }
            }
        }

        /// <summary>
        /// Declared as short, while ImportatoreIdAnagrafica is an int; a value coming from an int
        /// source needs an explicit cast.
        /// </summary>
        [DataMember(Name = "RVOC08")]
        [Column(Name = "ImportatoreIndirizzoMerce")]
        public short ImportatoreIndirizzoMerce
        {
            get
            {
                return this.mImportatoreIndirizzoMerce;
            }
            set
            {
                if (this.mImportatoreIndirizzoMerce != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportatoreIndirizzoMerce");
                    this.mImportatoreIndirizzoMerce = value;
                    base.RaiseNotifyPropertyChanged("ImportatoreIndirizzoMerce");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores scale here too, so 2.50 replacing 2.5 is not stored.
        /// </summary>
        [DataMember(Name = "RVOC09")]
        [Column(Name = "ImportatoreVolume")]
        public decimal ImportatoreVolume
        {
            get
            {
                return this.mImportatoreVolume;
            }
            set
            {
                if (this.mImportatoreVolume != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportatoreVolume");
                    this.mImportatoreVolume = value;
                    base.RaiseNotifyPropertyChanged("ImportatoreVolume");
                }
            }
        }

        [DataMember(Name = "RVOC10")]
        [Column(Name = "ImportatoreLabelIndirizzo")]
        public string ImportatoreLabelIndirizzo
        {
            get
            {
                return this.mImportatoreLabelIndirizzo;
            }
            set
            {
                if (this.mImportatoreLabelIndirizzo != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportatoreLabelIndirizzo");
                    this.mImportatoreLabelIndirizzo = value;
                    base.RaiseNotifyPropertyChanged("ImportatoreLabelIndirizzo");
                }
            }
        }

        /// <summary>
        /// Like the other string members, null and empty are distinct values, so switching between
        /// them raises notifications.
        /// </summary>
        [DataMember(Name = "RVOC11")]
        [Column(Name = "ImportatoreConfezione")]
        public string ImportatoreConfezione
        {
            get
            {
                return this.mImportatoreConfezione;
            }
            set
            {
                if (this.mImportatoreConfezione != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportatoreConfezione");
                    this.mImportatoreConfezione = value;
                    base.RaiseNotifyPropertyChanged("ImportatoreConfezione");
                }
            }
        }
    }
}
