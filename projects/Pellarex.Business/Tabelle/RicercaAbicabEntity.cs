/*
 * Holds one serializable AbstractPagedData under the name RicercaBanche on an AbstractModalEntity.
 * Its setter raises changing and changed notices around the store only when the new reference
 * differs.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Entità base per la ricerca delle banche
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RicercaAbicabEntity : AbstractModalEntity
    {
        #region "Dati privi"
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private AbstractPagedData mRicercaBanche;
        #endregion

        #region "Proprietà"
        [DataMember]
        public AbstractPagedData RicercaBanche
        {
            get
            {
                return mRicercaBanche;
            }

            set
            {
                // The != comparison runs on AbstractPagedData; for a class without its own
                // operator this is reference identity, so assigning the same object again raises
                // nothing.
                if (mRicercaBanche != value)
                {
                    RaiseNotifyPropertyChanging("RicercaBanche");
                    mRicercaBanche = value;
                    RaiseNotifyPropertyChanged("RicercaBanche");
                }
            }
        }
        #endregion
    }
}
