/*
 * Stores one temp-table entry made of an integer row id and a Testo string, using the same base
 * class and IdRiga column as ErroreScarto.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Scarto : AbstractTempTableItem
    {
        #region DATAMEMBER
        [DataMember(), Column(Name ="IdRiga")]
        public int Id { get; set; }

        [DataMember(), Column(Name ="Testo")]
        public string Testo { get; set; }
        #endregion
    }
}
