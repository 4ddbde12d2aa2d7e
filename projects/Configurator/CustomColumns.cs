/*
 * Serializable holder for a list of SDPGridColumnRow entries, returned by GetCustomColumnsResult.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Configurator
{
    #region CustomColumns

    [DataContract]
    public class CustomColumns : EntityDataInfoBase
    {
        #region Construtor

        /// <summary>
        /// Only instances built with new get the empty list; DataContractSerializer does not run
        /// constructors, so a deserialized instance gets Columns from the payload alone.
        /// </summary>
        public CustomColumns()
        {
            Columns = new List<SDPGridColumnRow>();
        }

        #endregion

        #region Fields

        [DataMember]
        public List<SDPGridColumnRow> Columns { get; set; }
        #endregion
    }

    #endregion
}
