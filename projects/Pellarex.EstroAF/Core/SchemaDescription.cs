/*
 * Wraps a single schema name as a bindable data-contract entity; SchemaDefaultInfos lists these as
 * AllSchemaOnDb.
 */
using System.Runtime.Serialization;
namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Definizione di uno Schema locale sul PC
    /// </summary>
    [DataContract()]
    public class SchemaDescription: AbstractBindableEntity
    {
        #region private vars

        private string mSchemaName;

        #endregion private vars

        #region public properties
        /// <summary>
        /// SchemaName
        /// </summary>
        [DataMember()]
        [Column(Name = "SchemaName")]
        public string SchemaName
        {
            get { return mSchemaName; }
            set
            {
                // Assigning the same name does nothing; a different one raises the changing
                // notification, stores it, then raises the changed notification.
                if (mSchemaName != value)
                {
                    RaiseNotifyPropertyChanging("SchemaName");
                    mSchemaName = value;
                    RaiseNotifyPropertyChanged("SchemaName");
                }
            }
        }
        #endregion public properties
    }
}
