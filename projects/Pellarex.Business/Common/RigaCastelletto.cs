/*
 * Holds one row of amounts keyed by an Iva code: a description, rates, taxable, non-deductible,
 * tax and total amounts, a second set of amounts suffixed VB, and flags such as ReverseCharge.
 * Every setter follows one pattern. It compares the new value with the backing field and, only
 * when they differ, raises RaiseNotifyPropertyChanging, assigns, then raises
 * RaiseNotifyPropertyChanged. Listeners therefore get a before and an after notification for real
 * changes and nothing for repeated assignments. Most properties map to a column of the same name;
 * Iva maps to CodIva, and the two ImpostaACosto properties have no column. Clone builds a new row
 * and lets EntityMapper copy the values across.
 */
using System;
using Pellarex;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaCastelletto : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// These notifications carry the name CodIva, the column name, not the property name Iva. A
        /// listener that filters on "Iva" therefore sees no change from this setter.
        /// </summary>
        [DataMember]
        [Column(Name = "CodIva")]
        public string Iva
        {
            get { return mCodIva; }
            // String != compares by value and is case-sensitive. Assigning "A" over "a" raises
            // both events, assigning the same text again raises none, and assigning null over null
            // counts as no change.
            set { if (mCodIva != value) { RaiseNotifyPropertyChanging("CodIva"); mCodIva = value; RaiseNotifyPropertyChanged("CodIva"); } }
        }
        string mCodIva;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
        }
        string mDescrizione;

        /// <summary>
        /// Decimal equality ignores scale. With 22.0 held, assigning 22.00 counts as no change, so
        /// no events fire and the stored value keeps its single decimal digit. The same holds for
        /// every decimal property below.
        /// </summary>
        [DataMember]
        [Column(Name = "Aliquota")]
        public decimal Aliquota
        {
            get { return mAliquota; }
            set { if (mAliquota != value) { RaiseNotifyPropertyChanging("Aliquota"); mAliquota = value; RaiseNotifyPropertyChanged("Aliquota"); } }
        }
        /// <summary>
        /// The explicit = 0 and = false initializers here and below equal the CLR defaults and
        /// change nothing.
        /// </summary>
        decimal mAliquota = 0;

        [DataMember]
        [Column(Name = "AliquotaIndetraibile")]
        public decimal AliquotaIndetraibile
        {
            get { return mAliquotaIndetraibile; }
            set { if (mAliquotaIndetraibile != value) { RaiseNotifyPropertyChanging("AliquotaIndetraibile"); mAliquotaIndetraibile = value; RaiseNotifyPropertyChanged("AliquotaIndetraibile"); } }
        }
        decimal mAliquotaIndetraibile = 0;

        [DataMember]
        [Column(Name = "Imponibile")]
        public decimal Imponibile
        {
            get { return mImponibile; }
            set { if (mImponibile != value) { RaiseNotifyPropertyChanging("Imponibile"); mImponibile = value; RaiseNotifyPropertyChanged("Imponibile"); } }
        }
        decimal mImponibile = 0;

        [DataMember]
        [Column(Name = "Indetraibile")]
        public decimal Indetraibile
        {
            get { return mIndetraibile; }
            set { if (mIndetraibile != value) { RaiseNotifyPropertyChanging("Indetraibile"); mIndetraibile = value; RaiseNotifyPropertyChanged("Indetraibile"); } }
        }
        decimal mIndetraibile = 0;

        [DataMember]
        [Column(Name = "Imposta")]
        public decimal Imposta
        {
            get { return mImposta; }
            set { if (mImposta != value) { RaiseNotifyPropertyChanging("Imposta"); mImposta = value; RaiseNotifyPropertyChanged("Imposta"); } }
        }
        decimal mImposta = 0;

        /// <summary>
        /// ImpostaACosto and ImpostaACostoVB carry DataMember but no Column attribute, so they are
        /// serialized but not bound to a column like their neighbours.
        /// </summary>
        [DataMember]
        public decimal ImpostaACosto
        {
            get { return mImpostaACosto; }
            set { if (mImpostaACosto != value) { RaiseNotifyPropertyChanging("ImpostaACosto"); mImpostaACosto = value; RaiseNotifyPropertyChanged("ImpostaACosto"); } }
        }
        decimal mImpostaACosto = 0;

        [DataMember]
        public decimal ImpostaACostoVB
        {
            get { return mImpostaACostoVB; }
            set { if (mImpostaACostoVB != value) { RaiseNotifyPropertyChanging("ImpostaACostoVB"); mImpostaACostoVB = value; RaiseNotifyPropertyChanged("ImpostaACostoVB"); } }
        }
        decimal mImpostaACostoVB = 0;

        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get { return mTotale; }
            set { if (mTotale != value) { RaiseNotifyPropertyChanging("Totale"); mTotale = value; RaiseNotifyPropertyChanged("Totale"); } }
        }
        decimal mTotale = 0;

        #region proprieta di sola visualizzazione tramite valuta di bilancio
        [DataMember]
        [Column(Name = "ImponibileVB")]
        public decimal ImponibileVB
        {
            // In this region the setter is written before the getter. The order has no effect, and
            // the change-notification logic is the same as in the other properties.
            set { if (mImponibileVB != value) { RaiseNotifyPropertyChanging("ImponibileVB"); mImponibileVB = value; RaiseNotifyPropertyChanged("ImponibileVB"); } }
            get { return mImponibileVB; }
        }
        decimal mImponibileVB = 0;

        [DataMember]
        [Column(Name = "IndetraibileVB")]
        public decimal IndetraibileVB
        {
            set { if (mIndetraibileVB != value) { RaiseNotifyPropertyChanging("IndetraibileVB"); mIndetraibileVB = value; RaiseNotifyPropertyChanged("IndetraibileVB"); } }
            get { return mIndetraibileVB; }
        }
        decimal mIndetraibileVB = 0;

        [DataMember]
        [Column(Name = "ImpostaVB")]
        public decimal ImpostaVB
        {
            set { if (mImpostaVB != value) { RaiseNotifyPropertyChanging("ImpostaVB"); mImpostaVB = value; RaiseNotifyPropertyChanged("ImpostaVB"); } }
            get { return mImpostaVB; }
        }
        decimal mImpostaVB = 0;

        [DataMember]
        [Column(Name = "TotaleVB")]
        public decimal TotaleVB
        {
            set { if (mTotaleVB != value) { RaiseNotifyPropertyChanging("TotaleVB"); mTotaleVB = value; RaiseNotifyPropertyChanged("TotaleVB"); } }
            get { return mTotaleVB; }
        }
        decimal mTotaleVB = 0;
        #endregion

        [DataMember]
        [Column(Name = "PartecipaAlMonteAcquisti")]
        public bool PartecipaAlMonteAcquisti
        {
            get { return mPartecipaAlMonteAcquisti; }
            // The bool flags use the same guard, so setting false on a new row raises no events,
            // because false is already the stored value.
            set { if (mPartecipaAlMonteAcquisti != value) { RaiseNotifyPropertyChanging("PartecipaAlMonteAcquisti"); mPartecipaAlMonteAcquisti = value; RaiseNotifyPropertyChanged("PartecipaAlMonteAcquisti"); } }
        }
        bool mPartecipaAlMonteAcquisti = false;

        [DataMember]
        [Column(Name = "TipoNonImponibile")]
        public bool TipoNonImponibile
        {
            get { return mTipoNonImponibile; }
            set { if (mTipoNonImponibile != value) { RaiseNotifyPropertyChanging("TipoNonImponibile"); mTipoNonImponibile = value; RaiseNotifyPropertyChanged("TipoNonImponibile"); } }
        }
        bool mTipoNonImponibile = false;

        [DataMember]
        [Column(Name = "AliquotaIvaACosto")]
        public decimal AliquotaIvaACosto
        {
            get { return mAliquotaIvaACosto; }
            set { if (mAliquotaIvaACosto != value) { RaiseNotifyPropertyChanging("AliquotaIvaACosto"); mAliquotaIvaACosto = value; RaiseNotifyPropertyChanged("AliquotaIvaACosto"); } }
        }
        decimal mAliquotaIvaACosto = 0;

        [DataMember]
        [Column(Name = "ReverseCharge")]
        public bool ReverseCharge
        {
            get { return mReverseCharge; }
            set { if (mReverseCharge != value) { RaiseNotifyPropertyChanging("ReverseCharge"); mReverseCharge = value; RaiseNotifyPropertyChanged("ReverseCharge"); } }
        }
        bool mReverseCharge = false;

        #region ICloneable Membri di

        /// <summary>
        /// Returns object, as ICloneable requires, so callers must cast to RigaCastelletto. The new
        /// row starts with default values, and EntityMapper.Copy then fills it from this one. How
        /// deep that copy goes, and whether it fires the change events on the new row, depends on
        /// EntityMapper.
        /// </summary>
        public object Clone()
        {
            RigaCastelletto riga = new RigaCastelletto();
            EntityMapper.Copy(this, riga);
            return riga;
        }

        #endregion
    }
}
