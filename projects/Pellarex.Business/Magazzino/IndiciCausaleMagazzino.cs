/*
 * Pairs a text value QtaValDeposito with an integer TipoAzione in an updatable, serializable
 * entity that also implements ICloneable. Both properties notify before and after each real
 * change. Neither property carries a ColumnAttribute. The two-argument constructor fills both
 * values, and Clone builds a fresh instance that EntityMapper.Copy fills from this one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Magazzino
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class IndiciCausaleMagazzino : AbstractUpdatableEntity, ICloneable
    {
        #region Private Variables

        private String mQtaValDeposito;
        private Int32 mTipoAzione;
        #endregion Private Variables

        #region Public Propierts

        [DataMember()]
        public String QtaValDeposito
        {
            get
            {
                return mQtaValDeposito;
            }
            set
            {
                if (mQtaValDeposito != value)
                {
                    RaiseNotifyPropertyChanging("QtaValDeposito");
                    mQtaValDeposito = value;
                    RaiseNotifyPropertyChanged("QtaValDeposito");
                }
            }
        }

        [DataMember()]
        public Int32 TipoAzione
        {
            get
            {
                return mTipoAzione;
            }
            set
            {
                if (mTipoAzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoAzione");
                    mTipoAzione = value;
                    RaiseNotifyPropertyChanged("TipoAzione");
                }
            }
        }
        #endregion Public Propierts

        public IndiciCausaleMagazzino() { }
        /// <summary>
        /// Writes qtaValDeposito straight into the field, so no notification fires for it.
        /// TipoAzione goes through its setter and notifies only when tipoAzione is not 0, the
        /// field's initial value.
        /// </summary>
        public IndiciCausaleMagazzino(string qtaValDeposito, int tipoAzione) 
        {
            mQtaValDeposito = qtaValDeposito;
            TipoAzione = tipoAzione;
        }

        /// <summary>
        /// Starts from the parameterless constructor so the copy holds initial values before
        /// EntityMapper.Copy runs. It returns object, as ICloneable requires, so callers must cast
        /// the result.
        /// </summary>
        public object Clone()
        {
           IndiciCausaleMagazzino item = new IndiciCausaleMagazzino();
            EntityMapper.Copy(this, item);
            return item;
        }
    }
}
