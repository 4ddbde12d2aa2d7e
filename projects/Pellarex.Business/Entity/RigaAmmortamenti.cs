/*
 * Holds one row of per-period amounts for the record identified by IdCespite, as a data-contract
 * entity with a column name on each property. The row carries its identifiers, a period code and
 * description, nine decimal amounts, and the period's type and start and end dates. Every property
 * except the last three sets its value through the same pattern: it compares the new value with
 * the stored one, and only on a difference calls the base class's changing notification, assigns,
 * then calls the changed notification. No value is derived here; each amount is stored exactly as
 * assigned.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Entity
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaAmmortamenti : AbstractUpdatableEntity
    {

        /// <summary>
        /// Backing fields start at their type defaults until a setter runs: 0 for the ints and
        /// decimals, null for the two strings.
        /// </summary>
        private int mIdCespite;
        private int mIdRiga;
        private int mNrRiga;
        private string mPeriodo;
        private string mDescrizionePeriodo;
        /// <summary>
        /// The decimal fields are compared with decimal equality in their setters, which ignores
        /// scale, so the scale kept is whichever one first differed numerically.
        /// </summary>
        private decimal mCostoStorico;
        private decimal mFondo;
        private decimal mFondoFiscaleDifferito;
        private decimal mAliquotaAmmortamento;
        private decimal mQuotaAnnuale;
        private decimal mQuotaPeriodo;
        private decimal mQuotaFiscaleDifferita;
        private decimal mQuotaPassivitaFiscaliDifferite;
        #region Pubbliche

        /// <summary>
        /// No Name is given to DataMemberAttribute, so the serialized member name is the property
        /// name, IdCespite.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdCespite")]
        public int IdCespite
        {
            get { return mIdCespite; }
            set
            {
                // Assigning the value already held raises no notification; on a new instance,
                // setting IdCespite to 0 does nothing at all.
                if ((mIdCespite != value))
                {
                    // Changing fires while the old value is still in the field and Changed fires
                    // after the assignment, so a handler on the first reads the old value and one
                    // on the second reads the new one.
                    RaiseNotifyPropertyChanging("IdCespite");
                    mIdCespite = value;
                    RaiseNotifyPropertyChanged("IdCespite");
                }
            }
        }
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                // Same guard as IdCespite: only a real change reaches the notifications.
                if ((mIdRiga != value))
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if ((mNrRiga != value))
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        /// <summary>
        /// The column name is CodPeriodo, but the notifications below pass "Periodo", the property
        /// name, so anything matching events to columns must map between the two.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CodPeriodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                // String != compares contents, not references: an equal string in a new instance
                // raises nothing, while null to "" counts as a change and raises both
                // notifications.
                if ((mPeriodo != value))
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "DescrizionePeriodo")]
        public string DescrizionePeriodo
        {
            get { return mDescrizionePeriodo; }
            set
            {
                if ((mDescrizionePeriodo != value))
                {
                    RaiseNotifyPropertyChanging("DescrizionePeriodo");
                    mDescrizionePeriodo = value;
                    RaiseNotifyPropertyChanged("DescrizionePeriodo");
                }
            }
        }
        
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "CostoStorico")]
        public decimal CostoStorico
        {
            get { return mCostoStorico; }
            set
            {
                // Decimal comparison ignores trailing zeros: with 1.0 stored, assigning 1.00
                // raises nothing and the field keeps 1.0.
                if ((mCostoStorico != value))
                {
                    RaiseNotifyPropertyChanging("CostoStorico");
                    mCostoStorico = value;
                    RaiseNotifyPropertyChanged("CostoStorico");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "Fondo")]
        public decimal Fondo
        {
            get { return mFondo; }
            set
            {
                // Fondo changes only through this setter; it is not updated here when QuotaPeriodo
                // or QuotaAnnuale change.
                if ((mFondo != value))
                {
                    RaiseNotifyPropertyChanging("Fondo");
                    mFondo = value;
                    RaiseNotifyPropertyChanged("Fondo");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "FondoFiscaleDifferito")]
        public decimal FondoFiscaleDifferito
        {
            get { return mFondoFiscaleDifferito; }
            set
            {
                if ((mFondoFiscaleDifferito != value))
                {
                    RaiseNotifyPropertyChanging("FondoFiscaleDifferito");
                    mFondoFiscaleDifferito = value;
                    RaiseNotifyPropertyChanged("FondoFiscaleDifferito");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "AliquotaAmmortamento")]
        public decimal AliquotaAmmortamento
        {
            get { return mAliquotaAmmortamento; }
            set
            {
                if ((mAliquotaAmmortamento != value))
                {
                    RaiseNotifyPropertyChanging("AliquotaAmmortamento");
                    mAliquotaAmmortamento = value;
                    RaiseNotifyPropertyChanged("AliquotaAmmortamento");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "QuotaAnnuale")]
        public decimal QuotaAnnuale
        {
            get { return mQuotaAnnuale; }
            set
            {
                if ((mQuotaAnnuale != value))
                {
                    RaiseNotifyPropertyChanging("QuotaAnnuale");
                    mQuotaAnnuale = value;
                    RaiseNotifyPropertyChanged("QuotaAnnuale");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "QuotaPeriodo")]
        public decimal QuotaPeriodo
        {
            get { return mQuotaPeriodo; }
            set
            {
                // Each amount notifies only under its own name; changing QuotaPeriodo raises
                // nothing for Fondo or QuotaAnnuale.
                if ((mQuotaPeriodo != value))
                {
                    RaiseNotifyPropertyChanging("QuotaPeriodo");
                    mQuotaPeriodo = value;
                    RaiseNotifyPropertyChanged("QuotaPeriodo");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "QuotaFiscaleDifferita")]
        public decimal QuotaFiscaleDifferita
        {
            get { return mQuotaFiscaleDifferita; }
            set
            {
                if ((mQuotaFiscaleDifferita != value))
                {
                    RaiseNotifyPropertyChanging("QuotaFiscaleDifferita");
                    mQuotaFiscaleDifferita = value;
                    RaiseNotifyPropertyChanged("QuotaFiscaleDifferita");
                }
            }
        }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "QuotaPassivitaFiscaliDifferite")]
        public decimal QuotaPassivitaFiscaliDifferite
        {
            get { return mQuotaPassivitaFiscaliDifferite; }
            set
            {
                if ((mQuotaPassivitaFiscaliDifferite != value))
                {
                    RaiseNotifyPropertyChanging("QuotaPassivitaFiscaliDifferite");
                    mQuotaPassivitaFiscaliDifferite = value;
                    RaiseNotifyPropertyChanged("QuotaPassivitaFiscaliDifferite");
                }
            }
        }

        /// <summary>
        /// These three are auto-properties with no equality check and no calls to
        /// RaiseNotifyPropertyChanging or RaiseNotifyPropertyChanged, so assigning them raises no
        /// notification. TipoPeriodo starts at the enum's zero value.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoPeriodo")]
        public TipoPeriodoBilanci TipoPeriodo { get; set; }

        /// <summary>
        /// Until assigned, InizioPeriodo and FinePeriodo hold DateTime.MinValue; nothing here
        /// checks that the start comes before the end.
        /// </summary>
        [DataMemberAttribute()]
        [ColumnAttribute(Name = "InizioPeriodo")]
        public DateTime InizioPeriodo { get; set; }

        [DataMemberAttribute()]
        [ColumnAttribute(Name = "FinePeriodo")]
        public DateTime FinePeriodo { get; set; }

        #endregion  Fine Pubbliche  //////////////////////
    }
}
