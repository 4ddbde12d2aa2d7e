/*
 * Pairs a ParametriGenerazioneBlackList value with a DatiFiscalitaAgevolata value on an
 * AbstractModalEntity.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    public class DatiFiscalitaAgevolataEntity : AbstractModalEntity
    {
        #region fields
        DatiFiscalitaAgevolata mFiscalitaAgevolata;
        #endregion

        #region properties
        /// <summary>
        /// An auto-property, so assigning Parametri raises no change notification, unlike
        /// FiscalitaAgevolata.
        /// </summary>
        [DataMember]
        public ParametriGenerazioneBlackList Parametri { get; set; }

        public DatiFiscalitaAgevolata FiscalitaAgevolata
        {
            get
            {
                return this.mFiscalitaAgevolata;
            }

            set
            {
                // The comparison uses DatiFiscalitaAgevolata's != operator; reassigning the same
                // instance raises nothing.
                if (this.mFiscalitaAgevolata != value)
                {
                    this.RaiseNotifyPropertyChanging("FiscalitaAgevolata");
                    this.mFiscalitaAgevolata = value;
                    this.RaiseNotifyPropertyChanged("FiscalitaAgevolata");
                }
            }
        }
        #endregion
    }

}
