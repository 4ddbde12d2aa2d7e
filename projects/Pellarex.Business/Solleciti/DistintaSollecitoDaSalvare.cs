/*
 * Temp-table row that keeps a TipoSollecito for an IdAnagrafica while solicitations are defined on
 * the form. Both properties are data members mapped to same-named columns and notify only on an
 * actual change.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    /// <summary>
    /// Questo è il temp usato per mantenere separati i solleciti man mano che vengono definiti in maschera.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DistintaSollecitoDaSalvare : AbstractTempTableItem
    {
        /// <summary>
        /// Declared short here, while RigaSollecitiSlaveRC declares TipoSollecito as int, so values
        /// taken from there need an explicit cast.
        /// </summary>
        private short mTipoSollecito;
        [DataMember]
        [Column(Name = "TipoSollecito")]
        public short TipoSollecito
        {
            get { return mTipoSollecito; }
            set
            {
                if (mTipoSollecito != value)
                {
                    RaiseNotifyPropertyChanging("TipoSollecito");
                    mTipoSollecito = value;
                    RaiseNotifyPropertyChanged("TipoSollecito");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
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
    }
}
