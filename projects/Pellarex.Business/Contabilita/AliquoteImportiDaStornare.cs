/*
 * Temporary-table row that maps the CodIva, IvaDaScorporare and SezionaleIva columns onto
 * serializable properties, with the code column exposed under the property name Iva.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
  [DataContract(Namespace = "http://www.pellarex.example/entity")]
  public class AliquoteImportiDaStornare : AbstractTempTableItem
  {
    #region Proprieta'

    /// <summary>
    /// Bound to the column CodIva, so the property name and the column name differ.
    /// </summary>
    [DataMember]
    [Column(Name = "CodIva")]
    public string Iva { get; set; }

    [DataMember]
    [Column(Name = "IvaDaScorporare")]
    public decimal IvaDaScorporare { get; set; }

    [DataMember]
    [Column(Name = "SezionaleIva")]
    public string SezionaleIva { get; set; }

    #endregion
  }
}
