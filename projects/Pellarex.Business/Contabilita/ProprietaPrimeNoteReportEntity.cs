/*
 * Holds report parameters that select a range of property codes and a prime-note document flag.
 * Both code bounds are limited by StringLen to 10 characters and name Proprieta as their mapped
 * source. Every setter raises changing and changed notifications only when the value actually
 * changes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaPrimeNoteReportEntity : InvioMailBaseReportEntity
    {
        private string mCodiceProprietaDa;

        /// <summary>
        /// CodiceProprietaDa and CodiceProprietaA share the same SourcePropertyName, so both bounds
        /// are mapped from one input value.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Proprieta")]
        public string CodiceProprietaDa
        {
            get { return mCodiceProprietaDa; }
            set
            {
                if (mCodiceProprietaDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceProprietaDa");
                    mCodiceProprietaDa = value;
                    RaiseNotifyPropertyChanged("CodiceProprietaDa");
                }
            }
        }

        private string mCodiceProprietaA;

        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "Proprieta")]
        public string CodiceProprietaA
        {
            get { return mCodiceProprietaA; }
            set
            {
                if (mCodiceProprietaA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceProprietaA");
                    mCodiceProprietaA = value;
                    RaiseNotifyPropertyChanged("CodiceProprietaA");
                }
            }
        }

        private bool mPrimaNotaDocumento;
        /// <summary>
        /// The DataParameter attribute ties this flag to field PNDocumento of table
        /// COGPrimeNoteProprieta, with an Equal operator in the RecordSelections group.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "PNDocumento", TableName = "COGPrimeNoteProprieta",
            Operator = Operator.Equal)]
        [MapInputProperty(SourcePropertyName = "PrimaNotaDocumento")]
        public bool PrimaNotaDocumento
        {
            get { return mPrimaNotaDocumento; } 
            set
            {
                if (mPrimaNotaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("PrimaNotaDocumento");
                    mPrimaNotaDocumento = value;
                    RaiseNotifyPropertyChanged("PrimaNotaDocumento");
                }
            }
        }
    }


}
