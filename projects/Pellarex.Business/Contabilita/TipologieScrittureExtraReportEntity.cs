/*
 * Carries a from and to code range as report parameters, each a string with a StringLen(10)
 * attribute. The setters raise change notifications only when a value differs. Nothing here
 * validates the order of the range or requires either bound.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class TipologieScrittureExtraReportEntity : Common.InvioMailBaseReportEntity
    {
        /// <summary>
        /// Null until set; the StringLen attribute states a maximum of 10, and the setter itself
        /// does not enforce it.
        /// </summary>
        private String mDalCodice;
        [DataMember]
        [StringLen(10)]
        public String DalCodice
        {
            get { return mDalCodice; }
            set
            {
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        private String mAlCodice;
        [DataMember]
        [StringLen(10)]
        public String AlCodice
        {
            get { return mAlCodice; }
            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging("AlCodice");
                    mAlCodice = value;
                    RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }
    }}
