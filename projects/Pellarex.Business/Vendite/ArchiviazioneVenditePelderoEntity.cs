/*
 * Holds the filter values and the outcome of a two-step wizard over sales documents, which goes
 * through "Filtri" and then "Esito" as GetEntityStates lists them. Filter properties marked with
 * DataParameter are published in either the Filtri group or the location group. The two date
 * filters take their defaults from DynamicDate: the first and last day of the year. Each
 * hand-written setter compares the new value with its backing field, and only when they differ
 * does it raise the changing notification, assign the value and raise the changed notification.
 * The outcome is kept in two temporary tables, EsitoPositivo and EsitoNegativo, whose setters
 * compare by reference rather than by content.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Change notifications go through RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged,
    /// which come from the base class, and the step list comes from the GetEntityStates override
    /// below.
    /// </summary>
    public class ArchiviazioneVenditePelderoEntity : AbstractWizardEntity
    {
        #region Constants
        // Wizard steps, parameter groups and parameter names. A parameter takes the name of the
        // property it is set on; the location group is the one the other sales entities use for
        // Numerazione, Proprieta and the state filters.
        private const string Name_StepFilters = "Filtri";
        /// <summary>
        /// Used only by GetEntityStates, which lists Filtri before Esito.
        /// </summary>
        private const string Name_StepResult = "Esito";

        private const string Name_GroupFilters = "Filtri";
        private const string Name_GroupLocations = "LocationParameters";

        private const string Name_FieldTipoDocumento = "TipoDocumento";
        private const string Name_FieldIdAnagrafica = "IdAnagrafica";
        private const string Name_FieldDataDocumentoDa = "DataDocumentoDa";
        private const string Name_FieldDataDocumentoA = "DataDocumentoA";
        /// <summary>
        /// The constant name ends in a lowercase a, but its value is NumeroDocumentoDa, which
        /// matches the property it is attached to.
        /// </summary>
        private const string Name_FieldNumeroDocumentoa = "NumeroDocumentoDa";
        private const string Name_FieldNumeroDocumentoA = "NumeroDocumentoA";
        private const string Name_FieldNumerazione = "Numerazione";
        private const string Name_FieldProprieta = "Proprieta";
        private const string Name_FieldStatoStampa = "StatoStampa";
        private const string Name_FieldStatoInvio = "StatoInvio";
        private const string Name_FieldStatoRegistrazione = "StatoRegistrazione";
        private const string Name_FieldStatoEmissione = "StatoEmissione";
        #endregion

        #region Data members
        /// <summary>
        /// Assigning the current value raises neither notification, so listeners see only real
        /// changes. Changing is raised before the field is written, so a listener can still read
        /// the old value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldTipoDocumento)]
        public TipologiaDocumento TipoDocumento
        {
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
        /// These two auto-properties are serialized with the entity but are not published as
        /// parameters, and setting them raises no change notification.
        /// </summary>
        [DataMember]
        public TipoAnagraficaOperativa TipologiaControparte { get; set; }

        [DataMember]
        public TipoAnagrafica TipologiaAnagrafica { get; set; }

        /// <summary>
        /// An unset instance carries 0, the int default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldIdAnagrafica)]
        public int IdAnagrafica
        {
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
        /// DynamicDate supplies the first day of the year as the default. Nothing in this class
        /// checks that DataDocumentoDa is not later than DataDocumentoA.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldDataDocumentoDa)]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataDocumentoDa
        {
            get { return mDataDocumentoDa; }
            set
            {
                if (mDataDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoDa");
                    mDataDocumentoDa = value;
                    RaiseNotifyPropertyChanged("DataDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Defaults to the last day of the year, so with both defaults the range covers the whole
        /// year.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldDataDocumentoA)]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataDocumentoA
        {
            get { return mDataDocumentoA; }
            set
            {
                if (mDataDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA");
                    mDataDocumentoA = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        /// StringLen caps the text at 20 characters. The != operator on strings compares content,
        /// so setting equal text, or null over null, raises no notification.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldNumeroDocumentoa)]
        [StringLen(20)]
        public string NumeroDocumentoDa
        {
            get { return mNumeroDocumentoDa; }
            set
            {
                if (mNumeroDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    mNumeroDocumentoDa = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldNumeroDocumentoA)]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get { return mNumeroDocumentoA; }
            set
            {
                if (mNumeroDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    mNumeroDocumentoA = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// Numerazione and Proprieta share the location group and the 10 character limit.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = Name_GroupLocations, Name = Name_FieldNumerazione)]
        public string Numerazione
        {
            get { return mNumerazione; }
            set
            {
                if (mNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("Numerazione");
                    mNumerazione = value;
                    RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = Name_GroupLocations, Name = Name_FieldProprieta)]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        /// <summary>
        /// The four state filters are plain int codes in the location group, and an unset instance
        /// carries 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupLocations, Name = Name_FieldStatoStampa)]
        public int StatoStampa
        {
            get { return mStatoStampa; }
            set
            {
                if (mStatoStampa != value)
                {
                    RaiseNotifyPropertyChanging("StatoStampa");
                    mStatoStampa = value;
                    RaiseNotifyPropertyChanged("StatoStampa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = Name_GroupLocations, Name = Name_FieldStatoInvio)]
        public int StatoInvio
        {
            get { return mStatoInvio; }
            set
            {
                if (mStatoInvio != value)
                {
                    RaiseNotifyPropertyChanging("StatoInvio");
                    mStatoInvio = value;
                    RaiseNotifyPropertyChanged("StatoInvio");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = Name_GroupLocations, Name = Name_FieldStatoRegistrazione)]
        public int StatoRegistrazione
        {
            get { return mStatoRegistrazione; }
            set
            {
                if (mStatoRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoRegistrazione");
                    mStatoRegistrazione = value;
                    RaiseNotifyPropertyChanged("StatoRegistrazione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = Name_GroupLocations, Name = Name_FieldStatoEmissione)]
        public int StatoEmissione
        {
            get { return mStatoEmissione; }
            set
            {
                if (mStatoEmissione != value)
                {
                    RaiseNotifyPropertyChanging("StatoEmissione");
                    mStatoEmissione = value;
                    RaiseNotifyPropertyChanged("StatoEmissione");
                }
            }
        }

        /// <summary>
        /// StatoMagazzino and StatoDocumento are serialized and notify on change like the others,
        /// but they carry no DataParameter, so they are not published among the parameters.
        /// </summary>
        [DataMember]
        public int StatoMagazzino
        {
            get { return mStatoMagazzino; }
            set
            {
                if (mStatoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("StatoMagazzino");
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }

        [DataMember]
        public int StatoDocumento
        {
            get { return mStatoDocumento; }
            set
            {
                if (mStatoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StatoDocumento");
                    mStatoDocumento = value;
                    RaiseNotifyPropertyChanged("StatoDocumento");
                }
            }
        }

        /// <summary>
        /// A serialized flag with no DataParameter; it is false until set.
        /// </summary>
        [DataMember]
        public bool AllegaPDF
        {
            get { return this.mAllegaPDF; }
            set
            {
                if (mAllegaPDF != value)
                {
                    RaiseNotifyPropertyChanging("AllegaPDF");
                    this.mAllegaPDF = value;
                    RaiseNotifyPropertyChanged("AllegaPDF");
                }
            }
        }

        /// <summary>
        /// Only assigning a different instance raises notifications: refilling the current table
        /// raises nothing, while assigning another instance with the same rows still does.
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get { return this.mEsitoPositivo; }
            set
            {
                if (!Object.ReferenceEquals(this.mEsitoPositivo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Uses the same reference-based check, on a TempTable1N rather than a TempTable.
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return this.mEsitoNegativo; }
            set
            {
                if (!Object.ReferenceEquals(this.mEsitoNegativo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion

        #region Protected Members
        /// <summary>
        /// The order of the list is the order of the wizard steps. A new list is built on each
        /// call, so a caller may change it without affecting later calls.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string> { Name_StepFilters, Name_StepResult };
        }
        #endregion

        #region Private Members

        /// <summary>
        /// Backing fields start at their type defaults (null strings and tables, zero ints,
        /// DateTime.MinValue dates and false) and are written only by the setters above.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private int mIdAnagrafica;
        private DateTime mDataDocumentoDa;
        private DateTime mDataDocumentoA;
        private string mNumeroDocumentoDa;
        private string mNumeroDocumentoA;
        private string mNumerazione;
        private string mProprieta;
        private int mStatoStampa;
        private int mStatoInvio;
        private int mStatoRegistrazione;
        private int mStatoEmissione;
        private int mStatoMagazzino;
        private int mStatoDocumento;
        private bool mAllegaPDF;
        private TempTable mEsitoPositivo;
        private TempTable1N mEsitoNegativo;
        #endregion
    }
}
