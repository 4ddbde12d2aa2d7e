/*
 * Represents one row of a temporary table holding a single article code, mapped to column CodArt.
 * Its setter raises changing and changed notifications only when the value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCodArt : AbstractTempTableItem
    {

        private String mCodArt;
        [DataMember()]
        [Column(Name = "CodArt")]
        public String CodArt
        {
            get { return mCodArt; }
            set
            {
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }
    }
}
