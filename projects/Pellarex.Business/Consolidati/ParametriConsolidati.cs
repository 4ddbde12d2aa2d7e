/*
 * Holds one record of consolidation settings as plain values: an int key, a decimal rate, the
 * account mask, a bool flag, and string codes for the currency, causali, accounts, an aggregate
 * company and an elimination entry type. Each property is a data contract member and is mapped by
 * its Column attribute to a storage column, most of which carry a Cod prefix that the property
 * name drops. Every setter follows the same order: compare, raise the changing notification,
 * assign the field, then raise the changed notification. No setter validates its value. The one
 * content rule on MaskContoConsolidato lives in ParametriAziendaConsolidatiEntity.OnIsValid, which
 * reaches this record through its ParametriConsolidati property.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriConsolidati : AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields, one per property below. Each is read and written only by its own
        /// property.
        /// </summary>
        private int mIdParametri;
        /// <summary>
        /// Starts at 0m, so a new instance reports a zero rate until one is assigned.
        /// </summary>
        private decimal mAliquotaFiscaleDifferita;
        private string mMaskContoConsolidato;
        private string mDivisaBase;
        private string mCausaleBilancio;
        private string mCausaleIntercompany;
        private string mCausaleAmmortamento;
        private string mCausaleEliminazioneIntercompany;
        private string mCausaleEliminazioneIntercompanyEstera;
        private string mCausaleBilancioNotaIntegrativa;
        private string mContoUtilePerdita;
        private string mContoUtilePerditaEsPrecedente;
        private string mContoDifferenzeConsolidamento;
        private string mContoSquadraturaBilancio;
        private string mContoSquadraturaConsolidamento;
        private string mContoPassivitaDifferite;
        private string mContoOneriFiscaliDifferiti;
        private string mContoIntercompanyPatrimoniale;
        private string mContoIntercompanyEconomico;
        private string mContoDiffCambioAttiva;
        private string mContoDiffCambioPassiva;
        private string mContoAvviamento;
        private string mContoRiservaTraduzione;
        private string mCausaleCancPartecipazioni;
        private string mAziendaAggregata;
        /// <summary>
        /// Starts false. Like the other value-type fields it has no nullable form, so "not set" and
        /// false cannot be told apart.
        /// </summary>
        private bool mEliminaRigheAZero;
        private string mTipoScritturaEliminazioneIntercompany;

        /// <summary>
        /// Mapped to a column of the same name. A new instance carries 0 here until the key is
        /// assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
            get
            {
                return mIdParametri;
            }
            set
            {
                // Reassigning the current value returns without any notification. Otherwise
                // listeners get Changing while the old value is still readable, and Changed once
                // the field holds the new one.
                if (mIdParametri != value)
                {
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        /// <summary>
        /// No range check is made, so negative or large rates are kept exactly as assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "AliquotaFiscaleDifferita" )]
        public decimal AliquotaFiscaleDifferita
        {
            get
            {
                return mAliquotaFiscaleDifferita;
            }
            set
            {
                // Decimal comparison is by value, so assigning 0.2m when the field holds 0.20m
                // counts as no change and raises nothing.
                if (mAliquotaFiscaleDifferita != value)
                {
                    RaiseNotifyPropertyChanging("AliquotaFiscaleDifferita");
                    mAliquotaFiscaleDifferita = value;
                    RaiseNotifyPropertyChanged("AliquotaFiscaleDifferita");
                }
            }
        }

        /// <summary>
        /// The only property marked Required, yet the setter itself still accepts null and empty
        /// strings. ParametriAziendaConsolidatiEntity.OnIsValid adds the character rule for
        /// non-blank values.
        /// </summary>
        [DataMember]
        [Column(Name = "MaskContoConsolidato" )]
        [Required]
        public string MaskContoConsolidato
        {
            get
            {
                return mMaskContoConsolidato;
            }
            set
            {
                // String != compares content ordinally and case-sensitively. Changing "AA##" to
                // "aa##" notifies, while assigning an equal string built elsewhere does not.
                if (mMaskContoConsolidato != value)
                {
                    RaiseNotifyPropertyChanging("MaskContoConsolidato");
                    mMaskContoConsolidato = value;
                    RaiseNotifyPropertyChanged("MaskContoConsolidato");
                }
            }
        }

        /// <summary>
        /// Property and column names differ here (CodDivisaBase), and only the Column attribute
        /// ties them. Renaming the property keeps the mapping but changes the data member name,
        /// which defaults to the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisaBase" )]
        public string DivisaBase
        {
            get
            {
                return mDivisaBase;
            }
            set
            {
                if (mDivisaBase != value)
                {
                    // The notification names are string literals, so a property rename must update
                    // them by hand or listeners will watch a name that no longer exists.
                    RaiseNotifyPropertyChanging("DivisaBase");
                    mDivisaBase = value;
                    RaiseNotifyPropertyChanged("DivisaBase");
                }
            }
        }

        /// <summary>
        /// Holds a code, not an object. No lookup or format check happens here, so any string,
        /// including null or empty, is accepted.
        /// </summary>
        [DataMember]
        [Column(Name="CodCausaleBilancio" )]
        public string CausaleBilancio
        {
            get
            {
                return mCausaleBilancio;
            }
            set
            {
                // Going from null to "" counts as a change because != treats them as different, so
                // clearing a value in either form can raise notifications.
                if (mCausaleBilancio != value)
                {
                    RaiseNotifyPropertyChanging("CausaleBilancio");
                    mCausaleBilancio = value;
                    RaiseNotifyPropertyChanged("CausaleBilancio");
                }
            }
        }

        /// <summary>
        /// Maps to CodCausaleIntercompany. It is a separate column from the elimination codes
        /// further down.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleIntercompany")]
        public string CausaleIntercompany
        {
            get
            {
                return mCausaleIntercompany;
            }
            set
            {
                if (mCausaleIntercompany != value)
                {
                    RaiseNotifyPropertyChanging("CausaleIntercompany");
                    mCausaleIntercompany = value;
                    RaiseNotifyPropertyChanged("CausaleIntercompany");
                }
            }
        }

        /// <summary>
        /// The spacing inside the Column attributes varies across the class, but only the Name
        /// value matters.
        /// </summary>
        [DataMember]
        [Column(Name ="CodCausaleAmmortamento" )]
        public string CausaleAmmortamento
        {
            get
            {
                return mCausaleAmmortamento;
            }
            set
            {
                if (mCausaleAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAmmortamento");
                    mCausaleAmmortamento = value;
                    RaiseNotifyPropertyChanged("CausaleAmmortamento");
                }
            }
        }

        /// <summary>
        /// Two close names follow: this one maps to CodCausaleEliminazioneIntercompany and the next
        /// adds the Estera suffix. Each has its own field, column and notification string, and
        /// edits must not cross them.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleEliminazioneIntercompany")]
        public string CausaleEliminazioneIntercompany
        {
            get
            {
                return mCausaleEliminazioneIntercompany;
            }
            set
            {
                if (mCausaleEliminazioneIntercompany != value)
                {
                    RaiseNotifyPropertyChanging("CausaleEliminazioneIntercompany");
                    mCausaleEliminazioneIntercompany = value;
                    RaiseNotifyPropertyChanged("CausaleEliminazioneIntercompany");
                }
            }
        }

        /// <summary>
        /// Same setter pattern as its neighbour; only the Estera suffix separates the field, column
        /// and notification name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleEliminazioneIntercompanyEstera")]
        public string CausaleEliminazioneIntercompanyEstera
        {
            get
            {
                return mCausaleEliminazioneIntercompanyEstera;
            }
            set
            {
                if (mCausaleEliminazioneIntercompanyEstera != value)
                {
                    RaiseNotifyPropertyChanging("CausaleEliminazioneIntercompanyEstera");
                    mCausaleEliminazioneIntercompanyEstera = value;
                    RaiseNotifyPropertyChanged("CausaleEliminazioneIntercompanyEstera");
                }
            }
        }

        /// <summary>
        /// The property name, backing field, column Name and both notification strings all end in
        /// NotaIntegrativa. All of them must change together.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausaleBilancioNotaIntegrativa")]
        public string CausaleBilancioNotaIntegrativa
        {
            get
            {
                return mCausaleBilancioNotaIntegrativa;
            }
            set
            {
                if (mCausaleBilancioNotaIntegrativa != value)
                {
                    RaiseNotifyPropertyChanging("CausaleBilancioNotaIntegrativa");
                    mCausaleBilancioNotaIntegrativa = value;
                    RaiseNotifyPropertyChanged("CausaleBilancioNotaIntegrativa");
                }
            }
        }

        /// <summary>
        /// First of the Conto codes. Like the Causale codes above, it stores the raw string and
        /// performs no lookup.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoUtilePerdita" )]
        public string ContoUtilePerdita
        {
            get
            {
                return mContoUtilePerdita;
            }
            set
            {
                if (mContoUtilePerdita != value)
                {
                    RaiseNotifyPropertyChanging("ContoUtilePerdita");
                    mContoUtilePerdita = value;
                    RaiseNotifyPropertyChanged("ContoUtilePerdita");
                }
            }
        }

        /// <summary>
        /// Differs from the previous property only by the EsPrecedente suffix in the property,
        /// field, column and notification strings.
        /// </summary>
        [DataMember]
        [Column(Name="CodContoUtilePerditaEsPrecedente" )]
        public string ContoUtilePerditaEsPrecedente
        {
            get
            {
                return mContoUtilePerditaEsPrecedente;
            }
            set
            {
                if (mContoUtilePerditaEsPrecedente != value)
                {
                    RaiseNotifyPropertyChanging("ContoUtilePerditaEsPrecedente");
                    mContoUtilePerditaEsPrecedente = value;
                    RaiseNotifyPropertyChanged("ContoUtilePerditaEsPrecedente");
                }
            }
        }

        /// <summary>
        /// The getter returns the field directly, with no default substituted when it is null.
        /// </summary>
        [DataMember]
        [Column(Name="CodContoDifferenzeConsolidamento")]
        public string ContoDifferenzeConsolidamento
        {
            get
            {
                return mContoDifferenzeConsolidamento;
            }
            set
            {
                if (mContoDifferenzeConsolidamento != value)
                {
                    RaiseNotifyPropertyChanging("ContoDifferenzeConsolidamento");
                    mContoDifferenzeConsolidamento = value;
                    RaiseNotifyPropertyChanged("ContoDifferenzeConsolidamento");
                }
            }
        }

        /// <summary>
        /// Paired with ContoSquadraturaConsolidamento below. The two map to different columns and
        /// notify under different names.
        /// </summary>
        [DataMember]
        [Column(Name="CodContoSquadraturaBilancio" )]
        public string ContoSquadraturaBilancio
        {
            get
            {
                return mContoSquadraturaBilancio;
            }
            set
            {
                if (mContoSquadraturaBilancio != value)
                {
                    RaiseNotifyPropertyChanging("ContoSquadraturaBilancio");
                    mContoSquadraturaBilancio = value;
                    RaiseNotifyPropertyChanged("ContoSquadraturaBilancio");
                }
            }
        }

        [DataMember]
        [Column(Name="CodContoSquadraturaConsolidamento")]
        public string ContoSquadraturaConsolidamento
        {
            get
            {
                return mContoSquadraturaConsolidamento;
            }
            set
            {
                if (mContoSquadraturaConsolidamento != value)
                {
                    RaiseNotifyPropertyChanging("ContoSquadraturaConsolidamento");
                    mContoSquadraturaConsolidamento = value;
                    RaiseNotifyPropertyChanged("ContoSquadraturaConsolidamento");
                }
            }
        }

        /// <summary>
        /// Null until assigned, as for every string field here, so callers that format it must
        /// handle null.
        /// </summary>
        [DataMember]
        [Column(Name ="CodContoPassivitaDifferite" )]
        public string ContoPassivitaDifferite
        {
            get
            {
                return mContoPassivitaDifferite;
            }
            set
            {
                if (mContoPassivitaDifferite != value)
                {
                    RaiseNotifyPropertyChanging("ContoPassivitaDifferite");
                    mContoPassivitaDifferite = value;
                    RaiseNotifyPropertyChanged("ContoPassivitaDifferite");
                }
            }
        }

        /// <summary>
        /// Column CodContoOneriFiscaliDifferiti, same compare-then-notify setter as the rest.
        /// </summary>
        [DataMember]
        [Column(Name ="CodContoOneriFiscaliDifferiti" )]
        public string ContoOneriFiscaliDifferiti
        {
            get
            {
                return mContoOneriFiscaliDifferiti;
            }
            set
            {
                if (mContoOneriFiscaliDifferiti != value)
                {
                    RaiseNotifyPropertyChanging("ContoOneriFiscaliDifferiti");
                    mContoOneriFiscaliDifferiti = value;
                    RaiseNotifyPropertyChanged("ContoOneriFiscaliDifferiti");
                }
            }
        }

        /// <summary>
        /// One of a pair with ContoIntercompanyEconomico. Each keeps its own field, so setting one
        /// never changes the other.
        /// </summary>
        [DataMember]
        [Column(Name ="CodContoIntercompanyPatrimoniale" )]
        public string ContoIntercompanyPatrimoniale
        {
            get
            {
                return mContoIntercompanyPatrimoniale;
            }
            set
            {
                if (mContoIntercompanyPatrimoniale != value)
                {
                    RaiseNotifyPropertyChanging("ContoIntercompanyPatrimoniale");
                    mContoIntercompanyPatrimoniale = value;
                    RaiseNotifyPropertyChanged("ContoIntercompanyPatrimoniale");
                }
            }
        }

        [DataMember]
        [Column(Name ="CodContoIntercompanyEconomico" )]
        public string ContoIntercompanyEconomico
        {
            get
            {
                return mContoIntercompanyEconomico;
            }
            set
            {
                if (mContoIntercompanyEconomico != value)
                {
                    RaiseNotifyPropertyChanging("ContoIntercompanyEconomico");
                    mContoIntercompanyEconomico = value;
                    RaiseNotifyPropertyChanged("ContoIntercompanyEconomico");
                }
            }
        }

        /// <summary>
        /// Paired with ContoDiffCambioPassiva. Both use identical setter logic and differ only in
        /// their field, column and notification name.
        /// </summary>
        [DataMember]
        [Column(Name ="CodContoDiffCambioAttiva" )]
        public string ContoDiffCambioAttiva
        {
            get
            {
                return mContoDiffCambioAttiva;
            }
            set
            {
                if (mContoDiffCambioAttiva != value)
                {
                    RaiseNotifyPropertyChanging("ContoDiffCambioAttiva");
                    mContoDiffCambioAttiva = value;
                    RaiseNotifyPropertyChanged("ContoDiffCambioAttiva");
                }
            }
        }

        [DataMember]
        [Column(Name ="CodContoDiffCambioPassiva" )]
        public string ContoDiffCambioPassiva
        {
            get
            {
                return mContoDiffCambioPassiva;
            }
            set
            {
                if (mContoDiffCambioPassiva != value)
                {
                    RaiseNotifyPropertyChanging("ContoDiffCambioPassiva");
                    mContoDiffCambioPassiva = value;
                    RaiseNotifyPropertyChanged("ContoDiffCambioPassiva");
                }
            }
        }

        /// <summary>
        /// Nothing here ties this code to MaskContoConsolidato, so a value that does not follow the
        /// mask is still stored.
        /// </summary>
        [DataMember]
        [Column(Name ="CodContoAvviamento" )]
        public string ContoAvviamento
        {
            get
            {
                return mContoAvviamento;
            }
            set
            {
                if (mContoAvviamento != value)
                {
                    RaiseNotifyPropertyChanging("ContoAvviamento");
                    mContoAvviamento = value;
                    RaiseNotifyPropertyChanged("ContoAvviamento");
                }
            }
        }

        /// <summary>
        /// The Column Name string is the only link to storage, so a column rename means editing
        /// just this attribute, not the field or the notification strings.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoRiservaTraduzione" )]
        public string ContoRiservaTraduzione
        {
            get
            {
                return mContoRiservaTraduzione;
            }
            set
            {
                if (mContoRiservaTraduzione != value)
                {
                    RaiseNotifyPropertyChanging("ContoRiservaTraduzione");
                    mContoRiservaTraduzione = value;
                    RaiseNotifyPropertyChanged("ContoRiservaTraduzione");
                }
            }
        }

        /// <summary>
        /// The last Causale code sits after the account codes. Member order in the class does not
        /// set serialization order, since the data contract serializer sorts members without an
        /// Order alphabetically.
        /// </summary>
        [DataMember]
        [Column(Name ="CodCausaleCancPartecipazioni")]
        public string CausaleCancPartecipazioni
        {
            get
            {
                return mCausaleCancPartecipazioni;
            }
            set
            {
                if (mCausaleCancPartecipazioni != value)
                {
                    RaiseNotifyPropertyChanging("CausaleCancPartecipazioni");
                    mCausaleCancPartecipazioni = value;
                    RaiseNotifyPropertyChanged("CausaleCancPartecipazioni");
                }
            }
        }

        /// <summary>
        /// A single company code rather than a list; assigning a new value replaces the previous
        /// one outright.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAziendaAggregata" )]
        public string AziendaAggregata
        {
            get
            {
                return mAziendaAggregata;
            }
            set
            {
                if (mAziendaAggregata != value)
                {
                    RaiseNotifyPropertyChanging("AziendaAggregata");
                    mAziendaAggregata = value;
                    RaiseNotifyPropertyChanged("AziendaAggregata");
                }
            }
        }

        /// <summary>
        /// The only bool property. Its column keeps the property name, with no Cod prefix.
        /// </summary>
        [DataMember]
        [Column(Name = "EliminaRigheAZero")]
        public bool EliminaRigheAZero
        {
            get
            {
                return mEliminaRigheAZero;
            }
            set
            {
                // A plain value comparison, so setting true twice raises notifications only the
                // first time.
                if (mEliminaRigheAZero != value)
                {
                    RaiseNotifyPropertyChanging("EliminaRigheAZero");
                    mEliminaRigheAZero = value;
                    RaiseNotifyPropertyChanged("EliminaRigheAZero");
                }
            }
        }

        /// <summary>
        /// Kept as a string code, not an enum, so no set of allowed values is enforced here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipoScritturaEliminazioneIntercompany" )]
        public string TipoScritturaEliminazioneIntercompany
        {
            get
            {
                return mTipoScritturaEliminazioneIntercompany;
            }
            set
            {
                // Last setter in the class, with the same compare, notify, assign, notify order as
                // the rest.
                if (mTipoScritturaEliminazioneIntercompany != value)
                {
                    RaiseNotifyPropertyChanging("TipoScritturaEliminazioneIntercompany");
                    mTipoScritturaEliminazioneIntercompany = value;
                    RaiseNotifyPropertyChanged("TipoScritturaEliminazioneIntercompany");
                }
            }
        }
    }
}
