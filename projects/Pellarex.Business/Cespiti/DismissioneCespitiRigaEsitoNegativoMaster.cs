/*
 * Holds a CodCespite and Messaggio pair in a type derived from AbstractTempTableItem, with each
 * value exposed as a data member mapped to a column of the same name. Both setters follow one
 * pattern. They compare the new value with the stored one, and only when the two differ do they
 * call RaiseNotifyPropertyChanging, assign, then call RaiseNotifyPropertyChanged.
 */
namespace Pellarex.Cespiti
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DismissioneCespitiRigaEsitoNegativoMaster : AbstractTempTableItem
    {
        #region Fields

        private string mCodCespite;
        private string mMessaggio;
        #endregion
        #region Properties
        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                // String != compares contents, so assigning an equal string, or null when the
                // field is already null, skips the assignment and both calls.
                if (mCodCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
                }
            }
        }
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        #endregion
    }
}
