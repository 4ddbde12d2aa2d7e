/*
 * Carries a parameter object and an amount to close; the amount setter raises changing, stores the
 * value, then raises changed, so handlers see the old value first and the new one after.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Scadenziario;

namespace Pellarex.Common
{
    public class ChiusuraAutomaticaEntity : EstroAF.AbstractModalEntity
    {
        [DataMember]
        public ChiusuraAutomaticaParamEntity ParametriChiusuraAutomatica { get; set; }

        private decimal mImportoDaChiudere;

        [DataMember]
        public decimal ImportoDaChiudere
        {
            get
            {
                return mImportoDaChiudere;
            }

            set
            {
                // An equal value returns without any event, so setting 100 twice in a row notifies
                // only once.
                if (mImportoDaChiudere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDaChiudere");
                    mImportoDaChiudere = value;
                    RaiseNotifyPropertyChanged("ImportoDaChiudere");
                }
            }
        }

   


    }
}
