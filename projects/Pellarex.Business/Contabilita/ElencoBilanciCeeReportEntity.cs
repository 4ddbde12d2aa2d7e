/*
 * Carries a from and to pair of Int16 identifiers as report input. Both are marked with
 * MapInputProperty and DataMember and raise change notifications only when the value differs.
 * Nothing here checks that IdBilancioDa is not greater than IdBilancioA.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoBilanciCeeReportEntity : Common.InvioMailBaseReportEntity
    {
        /// <summary>
        /// Lower bound of the range; 0 until assigned, like IdBilancioA.
        /// </summary>
        private Int16 mIdBilancioDa;

        [DataMember()]
        [MapInputProperty()]
        public Int16 IdBilancioDa
        {
            get { return mIdBilancioDa; }
            set
            {
                if (mIdBilancioDa != value)
                {
                    RaiseNotifyPropertyChanging("IdBilancioDa");
                    mIdBilancioDa = value;
                    RaiseNotifyPropertyChanged("IdBilancioDa");
                }
            }
        }

        private Int16 mIdBilancioA;

        [DataMember()]
        [MapInputProperty()]
        public Int16 IdBilancioA
        {
            get { return mIdBilancioA; }
            set
            {
                if (mIdBilancioA != value)
                {
                    RaiseNotifyPropertyChanging("IdBilancioA");
                    mIdBilancioA = value;
                    RaiseNotifyPropertyChanged("IdBilancioA");
                }
            }
        }


    }
}
