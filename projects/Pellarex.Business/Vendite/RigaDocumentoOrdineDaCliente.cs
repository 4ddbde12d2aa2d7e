/*
 * Extends RigaDocumentoVendita with the extra values a customer-order line carries: a priority, a
 * linked contract-fee line id, an origin, a multiples flag, a produced quantity, a group of
 * importer fields and a default deposit. Every property except DepositoDefault wraps a private
 * field and uses the same setter pattern: nothing happens when the new value equals the stored
 * one, otherwise RaiseNotifyPropertyChanging fires, the field is assigned, and
 * RaiseNotifyPropertyChanged fires. Each of those properties also carries a short DataMember name
 * (RVOC01 to RVOC12) and an EstroAF.Column name.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;

namespace Pellarex.Vendite
{
    /// <summary>
    /// With DataContract, DataContractSerializer writes only members marked DataMember. The Name
    /// values fix the element names, so renaming a C# property leaves the serialized form
    /// unchanged, but editing a Name breaks compatibility with data already written.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaDocumentoOrdineDaCliente : RigaDocumentoVendita
    {
        /// <summary>
        /// Backs Priorita; a short, so values outside -32768 to 32767 cannot be assigned without an
        /// explicit cast.
        /// </summary>
        private short mPriorita;
        [DataMember(Name = "RVOC01")]
        [EstroAF.Column(Name = "Priorita")]
        public short Priorita
        {
            get
            {
                return this.mPriorita;
            }
            set
            {
                // Assigning the current value again raises no notifications, so listeners see only
                // real changes.
                if (this.mPriorita != value)
                {
                    // Changing is raised before the field is written so its handlers can still
                    // read the old value; Changed follows the assignment, when the getter already
                    // returns the new one.
                    this.RaiseNotifyPropertyChanging("Priorita");
                    this.mPriorita = value;
                    this.RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Declared second but serialized as RVOC03. No DataMember here sets Order, and
        /// DataContractSerializer then orders members alphabetically by name, so declaration order
        /// does not affect the output.
        /// </summary>
        private int mRigaCanoneContrattoCollegato;
        [DataMember(Name = "RVOC03")]
        [EstroAF.Column(Name = "LinkIdRigaCanoneContratto")]
        public int RigaCanoneContrattoCollegato
        {
            get
            {
                return this.mRigaCanoneContrattoCollegato;
            }
            set
            {
                if (this.mRigaCanoneContrattoCollegato != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaCanoneContrattoCollegato");
                    this.mRigaCanoneContrattoCollegato = value;
                    this.RaiseNotifyPropertyChanged("RigaCanoneContrattoCollegato");
                }
            }
        }

        /// <summary>
        /// The stored type is the TipoProvenienza enum from Pellarex.Enum, and the setter guard
        /// compares enum values directly.
        /// </summary>
        private TipoProvenienza mProvenienza;
        [DataMember(Name = "RVOC02")]
        [EstroAF.Column(Name = "Provenienza")]
        public TipoProvenienza Provenienza
        {
            get
            {
                return this.mProvenienza;
            }
            set
            {
                if (this.mProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("Provenienza");
                    this.mProvenienza = value;
                    this.RaiseNotifyPropertyChanged("Provenienza");
                }
            }
        }

        /// <summary>
        /// Attribute order has no effect; listing Column before DataMember here means the same as
        /// on the other properties.
        /// </summary>
        private bool mGestisciMultipli;
        [EstroAF.Column(Name = "GestisciMultipli")]
        [DataMember(Name = "RVOC04")]
        public bool GestisciMultipli
        {
            get
            {
                return this.mGestisciMultipli;
            }
            set
            {
                if (this.mGestisciMultipli != value)
                {
                    this.RaiseNotifyPropertyChanging("GestisciMultipli");
                    this.mGestisciMultipli = value;
                    this.RaiseNotifyPropertyChanged("GestisciMultipli");
                }
            }
        }

        private decimal mQtaProdotta;
        /// <summary>
        /// QtaProdotta is the only property in this class that also carries EstroAF.NoTemplate.
        /// </summary>
        [EstroAF.NoTemplate]
        [EstroAF.Column(Name = "QtaProdotta")]
        [DataMember(Name = "RVOC05")]
        public decimal QtaProdotta
        {
            get
            {
                return this.mQtaProdotta;
            }
            set
            {
                // Decimal inequality compares numeric value, not scale. Assigning 5.00m over a
                // stored 5.0m is treated as no change: no events fire and 5.0m stays stored.
                if (this.mQtaProdotta != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaProdotta");
                    this.mQtaProdotta = value;
                    this.RaiseNotifyPropertyChanged("QtaProdotta");
                }
            }
        }

        private int mImportatoreIdAnagrafica;
        [DataMember(Name = "RVOC06")]
        [EstroAF.Column(Name = "ImportatoreIdAnagrafica")]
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
                    this.RaiseNotifyPropertyChanging("ImportatoreIdAnagrafica");
                    this.mImportatoreIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreIdAnagrafica");
                }
            }
        }

        private string mImportatoreRagioneSociale;
        [DataMember(Name = "RVOC07")]
        [EstroAF.Column(Name = "ImportatoreRagioneSociale")]
        public string ImportatoreRagioneSociale
        {
            get
            {
                return this.mImportatoreRagioneSociale;
            }
            set
            {
                // String inequality compares content, so assigning equal text in a different
                // instance raises nothing. Null and an empty string count as different, so
                // switching between them raises both events.
                if (this.mImportatoreRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportatoreRagioneSociale");
                    this.mImportatoreRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreRagioneSociale");
                }
            }
        }

        private short mImportatoreIndirizzoMerce;
        [DataMember(Name = "RVOC08")]
        [EstroAF.Column(Name = "ImportatoreIndirizzoMerce")]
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
                    this.RaiseNotifyPropertyChanging("ImportatoreIndirizzoMerce");
                    this.mImportatoreIndirizzoMerce = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreIndirizzoMerce");
                }
            }
        }

        /// <summary>
        /// Same guarded setter as QtaProdotta, so assigning a value that differs only in decimal
        /// scale leaves the stored value and raises no events.
        /// </summary>
        private decimal mImportatoreVolume;
        [DataMember(Name = "RVOC09")]
        [EstroAF.Column(Name = "ImportatoreVolume")]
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
                    this.RaiseNotifyPropertyChanging("ImportatoreVolume");
                    this.mImportatoreVolume = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreVolume");
                }
            }
        }

        private string mImportatoreLabelIndirizzo;
        [DataMember(Name = "RVOC10")]
        [EstroAF.Column(Name = "ImportatoreLabelIndirizzo")]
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
                    this.RaiseNotifyPropertyChanging("ImportatoreLabelIndirizzo");
                    this.mImportatoreLabelIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreLabelIndirizzo");
                }
            }
        }

        private string mImportatoreConfezione;
        [DataMember(Name = "RVOC11")]
        [EstroAF.Column(Name = "ImportatoreConfezione")]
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
                    this.RaiseNotifyPropertyChanging("ImportatoreConfezione");
                    this.mImportatoreConfezione = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreConfezione");
                }
            }
        }

        private string mImportatoreReparto;
        [DataMember(Name = "RVOC12")]
        [EstroAF.Column(Name = "ImportatoreReparto")]
        public string ImportatoreReparto
        {
            get
            {
                return this.mImportatoreReparto;
            }
            set
            {
                if (this.mImportatoreReparto != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportatoreReparto");
                    this.mImportatoreReparto = value;
                    this.RaiseNotifyPropertyChanged("ImportatoreReparto");
                }
            }
        }

        /// <summary>
        /// An auto-property with no notification calls, so assigning it never raises Changing or
        /// Changed. It has no EstroAF.Column attribute, and its DataMember has no Name, so it is
        /// serialized under the property name DepositoDefault.
        /// </summary>
        [DataMember]
        public string DepositoDefault { get; set; }
    }
}
