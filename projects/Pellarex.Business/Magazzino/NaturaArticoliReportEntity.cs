/*
 * Holds the filters for the NaturaArticoli report. A code range is mapped from the Natura input. A
 * Classe filter is applied as a record selection. The SoloNatureScollegate flag is sent as a
 * report formula. Setters notify only when the value changes, and validation adds nothing.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class NaturaArticoliReportEntity : InvioMailBaseReportEntity
    {
        #region Private Data Members

        private string mCodiceDa;
        private string mCodiceA;
        private string mClasse;
        private bool mSoloNatureScollegate;
        #endregion
        
        #region Data Members

        /// <summary>
        /// No StringLen limit is declared on CodiceDa or CodiceA, and both are mapped from the
        /// Natura input property.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Natura")]
        public string CodiceDa
        {
            get { return mCodiceDa; }
            set
            {
                // Changing is raised while the old code is still stored, and Changed is raised
                // after the new one is written.
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Natura")]
        public string CodiceA
        {
            get { return mCodiceA; }
            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }
        /// <summary>
        /// Becomes an equality condition on MAGClasseArticoli.CodClasse. It is mapped from the
        /// Classe input and has IgnoreIfDefault set for the unset value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, FieldName = "CodClasse", TableName = "MAGClasseArticoli", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Classe")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }
        /// <summary>
        /// Sent to the report as the formula cbkNoClasse rather than as a record selection.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "cbkNoClasse")]
        public bool SoloNatureScollegate
        {
            get { return mSoloNatureScollegate; }
            set
            {
                if (mSoloNatureScollegate != value)
                {
                    RaiseNotifyPropertyChanging("SoloNatureScollegate");
                    mSoloNatureScollegate = value;
                    RaiseNotifyPropertyChanged("SoloNatureScollegate");
                }
            }
        }
        #endregion

        #region Gestione messaggi

        /// <summary>
        /// Adds no validation messages and does not call the base version.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion
    }
}
