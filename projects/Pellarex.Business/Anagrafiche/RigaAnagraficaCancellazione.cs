/*
 * Temp-table row pairing an anagrafica id with a company name. Each property maps to a column and
 * notifies only when its value actually changes.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class RigaAnagraficaCancellazione : AbstractTempTableItem 
    {
        public RigaAnagraficaCancellazione()
            : base()
        {
        }
        private int mIdAnagrafica;
        /// <summary>
        /// Serialized under the short name "RC01" rather than the property name. Renaming the
        /// property keeps the serialized form, but changing this Name alters it.
        /// </summary>
        [DataMember(Name = "RC01")]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica 
        {
            get { return mIdAnagrafica; }
            set 
            {
                if (this.mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        private String mRagioneSociale;
        [DataMember(Name = "RC02")]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public String RagioneSociale {
            get { return mRagioneSociale; }
            set {
                if (this.mRagioneSociale != value) {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
    }
}
