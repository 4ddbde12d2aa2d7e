/*
 * Holds the CodiceRepartoDa and CodiceRepartoA filters for a report entity derived from
 * InvioMailBaseReportEntity. Both are capped at 10 characters, are mapped from the Reparto input
 * property, and raise changing and changed notifications only when the value actually changes. No
 * OnIsValid override is declared, so validation is whatever the base class does.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RepartiReportEntity : InvioMailBaseReportEntity
    {
        #region Private Data Members

        private string mCodiceRepartoDa;
        private string mCodiceRepartoA;

        #endregion

        #region Data Members

        /// <summary>
        /// Stored as given, and nothing here compares it with CodiceRepartoA.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Reparto")]
        public string CodiceRepartoDa
        {
            get { return mCodiceRepartoDa; }
            set
            {
                // Changing is raised while the old code is still stored, and Changed is raised
                // after the new one is written.
                if (mCodiceRepartoDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceRepartoDa");
                    mCodiceRepartoDa = value;
                    RaiseNotifyPropertyChanged("CodiceRepartoDa");
                }
            }
        }
        /// <summary>
        /// Shares the Reparto source property and the 10-character limit with CodiceRepartoDa.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Reparto")]
        public string CodiceRepartoA
        {
            get { return mCodiceRepartoA; }
            set
            {
                if (mCodiceRepartoA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceRepartoA");
                    mCodiceRepartoA = value;
                    RaiseNotifyPropertyChanged("CodiceRepartoA");
                }
            }
        }
        #endregion
        
    }
}
