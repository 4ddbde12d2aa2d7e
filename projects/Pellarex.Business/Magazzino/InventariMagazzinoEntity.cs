/*
 * Extends CategorieArticoliRptEntity with selections over MAGArticoliInventari: a DataInventario
 * range, a Deposito code, a Descrizione pattern, an ArticoloDa/ArticoloA pair and a Dettagliata
 * flag. Most properties carry DataParameter attributes that name the table field and a comparison
 * operator with IgnoreIfDefault = true; the article bounds carry only StringLen. Setters raise
 * changing and changed notifications only when the value differs.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InventariMagazzinoEntity : CategorieArticoliRptEntity
    {
        #region VARIABLES
        /// <summary>
        /// Fields have no access modifier and are therefore private; the DateTime fields start at
        /// DateTime.MinValue and the strings at null.
        /// </summary>
        DateTime mDatainventarioDa;
        DateTime mDatainventarioA;
        string mDeposito;
        bool mDettagliata;
        string mArticoloDa;
        string mArticoloA;
        string mDescrizione;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Declared with Operator.Greater, while DatainventarioA uses LessEqual, so as declared the
        /// lower bound is exclusive and the upper bound inclusive. Example: Da = 1 March and A = 31
        /// March select dates after 1 March up to 31 March. Since DateTime comparison includes the
        /// time of day, an A value at midnight leaves out later times on 31 March.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "MAGArticoliInventari", FieldName = "DataInventario", Operator = Operator.Greater, IgnoreIfDefault = true)]
        public DateTime DatainventarioDa
        {
            get { return mDatainventarioDa; }
            set
            {
                if (mDatainventarioDa != value)
                {
                    RaiseNotifyPropertyChanging("DatainventarioDa");
                    mDatainventarioDa = value;
                    RaiseNotifyPropertyChanged("DatainventarioDa");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "MAGArticoliInventari", FieldName = "DataInventario", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime DatainventarioA
        {
            get { return mDatainventarioA; }
            set
            {
                if (mDatainventarioA != value)
                {
                    RaiseNotifyPropertyChanging("DatainventarioA");
                    mDatainventarioA = value;
                    RaiseNotifyPropertyChanged("DatainventarioA");
                }
            }
        }
        /// <summary>
        /// Equal condition on CodDep, limited to 10 characters, with IgnoreIfDefault = true for the
        /// null starting value.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", TableName = "MAGArticoliInventari", FieldName = "CodDep", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Sent in the Formulas group under the name VisualizzaDettagli, the same name
        /// ListaArticoliInventarioEntity gives its own VisualizzaDettagli property.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "VisualizzaDettagli")]
        public bool Dettagliata
        {
            get { return mDettagliata; }
            set
            {
                if (mDettagliata != value)
                {
                    RaiseNotifyPropertyChanging("Dettagliata");
                    mDettagliata = value;
                    RaiseNotifyPropertyChanged("Dettagliata");
                }
            }
        }
        /// <summary>
        /// Unlike the other selections, ArticoloDa and ArticoloA carry no DataParameter or
        /// MapInputProperty attribute, only a 50-character StringLen.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        /// <summary>
        /// Declared with Operator.Like on the Descrizione field and allowed up to 1024 characters.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = "RecordSelections", TableName = "MAGArticoliInventari", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Descrizione
        {
            get { return mDescrizione; }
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
        #endregion

        #region METHODS
        /// <summary>
        /// Empty override: no validation messages are added, and the OnIsValid of
        /// CategorieArticoliRptEntity is not called.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }
        #endregion
    }
}
