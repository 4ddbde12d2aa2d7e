/*
 * Holds one row of a discount-percentage commission scale: a category code, an id and a row
 * number, a discount range from PercentualeScontoDa to PercentualeScontoA, and an agent percentage
 * in column PercAgente1. It is sealed and, like the other entities, raises changing and changed
 * notifications only when a value differs. The range is not checked here;
 * CategorieProvvigioniEntity.OnIsValid compares each row's Da and A and each row with the previous
 * one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaScalaSconti : AbstractUpdatableEntity
    {
        #region tags
        /// <summary>
        /// Category code in column CodCatProvv, the same column CategorieProvvigioniEntity uses for
        /// its own code.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatProvv")]
        public string CategoriaProvvigioni
        {
            get { return mCategoriaProvvigioni; }
            set
            {
                if (mCategoriaProvvigioni != value)
                {
                    base.RaiseNotifyPropertyChanging("CategoriaProvvigioni");
                    mCategoriaProvvigioni = value;
                    base.RaiseNotifyPropertyChanged("CategoriaProvvigioni");
                }
            }
        }
        [DataMember]
        [Column(Name = "idRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    base.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        /// <summary>
        /// A short, so at most 32767; the validation messages number rows by list position, not by
        /// this field.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public short NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    base.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    base.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercAgente1")]
        public decimal PercentualeAgentePredefinito
        {
            get { return mPercentualeAgentePredefinito; }
            set
            {
                if (mPercentualeAgentePredefinito != value)
                {
                    base.RaiseNotifyPropertyChanging("PercentualeAgentePredefinito");
                    mPercentualeAgentePredefinito = value;
                    base.RaiseNotifyPropertyChanged("PercentualeAgentePredefinito");
                }
            }
        }
        /// <summary>
        /// Upper end of the range; a valid row has Da strictly below A, so 0 to 10 passes and 10 to
        /// 10 fails.
        /// </summary>
        [DataMember]
        [Column(Name = "PercScontoA")]
        public decimal PercentualeScontoA
        {
            get { return mPercentualeScontoA; }
            set
            {
                if (mPercentualeScontoA != value)
                {
                    base.RaiseNotifyPropertyChanging("PercentualeScontoA");
                    mPercentualeScontoA = value;
                    base.RaiseNotifyPropertyChanged("PercentualeScontoA");
                }
            }
        }
        /// <summary>
        /// Lower end; for every row after the first it must exceed the previous row's A, so after 0
        /// to 10 the next row may start at 10.01 but not at 10.
        /// </summary>
        [DataMember]
        [Column(Name = "PercScontoDa")]
        public decimal PercentualeScontoDa
        {
            get { return mPercentualeScontoDa; }
            set
            {
                if (mPercentualeScontoDa != value)
                {
                    base.RaiseNotifyPropertyChanging("PercentualeScontoDa");
                    mPercentualeScontoDa = value;
                    base.RaiseNotifyPropertyChanged("PercentualeScontoDa");
                }
            }
        }
        #endregion

        private string mCategoriaProvvigioni;
        private int mIdRiga;
        private short mNumeroRiga;
        private decimal mPercentualeAgentePredefinito;
        private decimal mPercentualeScontoA;
        private decimal mPercentualeScontoDa;
    }
}
