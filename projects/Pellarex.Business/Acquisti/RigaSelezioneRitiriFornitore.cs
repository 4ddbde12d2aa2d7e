/*
 * Describes one temp table item with the id IdDocReso, IdAnagrafica and RagioneSociale,
 * NumeroRitiro and DataRitiro, the two DDT flags and CodProprietaAnomalia. Every property is
 * serialized as a data member and carries a Column attribute whose name equals the property name.
 * Each setter compares the new value with its backing field and returns when they are equal.
 * Otherwise it raises the changing notification, writes the field and raises the changed
 * notification.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// DataContract sets no Namespace here, so the serializer uses its default namespace built from
    /// the CLR namespace, not EntityHelper.NAMESPACE.
    /// </summary>
    [DataContract]
    public class RigaSelezioneRitiriFornitore : AbstractTempTableItem
    {
        #region Dichiarazioni
        /// <summary>
        /// Backing fields start at CLR defaults: 0 for ids, null for strings, false for flags and
        /// DateTime.MinValue for mDataRitiro.
        /// </summary>
        private int mIdDocReso;
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mNumeroRitiro;
        private DateTime mDataRitiro;
        private bool mNumeraDDT;
        private bool mRegistraDDT;
        private string mCodProprietaAnomalia;

        #endregion Dichiarazioni

        #region Proprietà
        /// <summary>
        /// IdDocReso
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocReso")]
        public int IdDocReso
        {
            get { return this.mIdDocReso; }
            set
            {
                // An unchanged IdDocReso returns early, so repeated assignments of the same value
                // raise no notification.
                if (this.mIdDocReso != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocReso");
                    this.mIdDocReso = value;
                    this.RaiseNotifyPropertyChanged("IdDocReso");
                }
            }
        }
        /// <summary>
        /// IdAnagrafica
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // This IdAnagrafica is a separate value from any filter of the same name; nothing
                // here links the two.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// RagioneSociale
        /// </summary>
        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // RagioneSociale uses ordinal string comparison, so values differing only in case
                // or trailing spaces count as changed.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// NumeroRitiro
        /// </summary>
        [DataMember()]
        [Column(Name = "NumeroRitiro")]
        public string NumeroRitiro
        {
            get { return this.mNumeroRitiro; }
            set
            {
                if (this.mNumeroRitiro != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRitiro");
                    this.mNumeroRitiro = value;
                    this.RaiseNotifyPropertyChanged("NumeroRitiro");
                }
            }
        }
        /// <summary>
        /// DataRitiro
        /// </summary>
        [DataMember()]
        [Column(Name = "DataRitiro")]
        public DateTime DataRitiro
        {
            get { return this.mDataRitiro; }
            set
            {
                // DataRitiro compares ticks only, so a value differing just in DateTimeKind is
                // treated as equal and is not stored.
                if (this.mDataRitiro != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRitiro");
                    this.mDataRitiro = value;
                    this.RaiseNotifyPropertyChanged("DataRitiro");
                }
            }
        }
        /// <summary>
        /// NumeraDDT
        /// </summary>
        [DataMember()]
        [Column(Name = "NumeraDDT")]
        public bool NumeraDDT
        {
            get { return this.mNumeraDDT; }
            set
            {
                // NumeraDDT and RegistraDDT are independent bools; setting one never changes the
                // other.
                if (this.mNumeraDDT != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDDT");
                    this.mNumeraDDT = value;
                    this.RaiseNotifyPropertyChanged("NumeraDDT");
                }
            }
        }
        /// <summary>
        /// RegistraDDT
        /// </summary>
        [DataMember()]
        [Column(Name = "RegistraDDT")]
        public bool RegistraDDT
        {
            get { return this.mRegistraDDT; }
            set
            {
                if (this.mRegistraDDT != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDDT");
                    this.mRegistraDDT = value;
                    this.RaiseNotifyPropertyChanged("RegistraDDT");
                }
            }
        }
        /// <summary>
        /// CodProprietaAnomalia
        /// </summary>
        [DataMember()]
        [Column(Name = "CodProprietaAnomalia")]
        public string CodProprietaAnomalia
        {
            get { return this.mCodProprietaAnomalia; }
            set
            {
                if (this.mCodProprietaAnomalia != value)
                {
                    // Changing is raised before the write and Changed after it, so a handler
                    // reading CodProprietaAnomalia in the first event still sees the old value.
                    this.RaiseNotifyPropertyChanging("CodProprietaAnomalia");
                    this.mCodProprietaAnomalia = value;
                    this.RaiseNotifyPropertyChanged("CodProprietaAnomalia");
                }
            }
        }

        #endregion Proprietà
    }
    
}
