/*
 * Fetches the header record of a goods-anomaly property from TRAProprietaDocumentiResiTesta by its
 * code. When no CodProprieta value is supplied, it skips the database and returns a new, empty
 * instance marked invalid. Otherwise the read record is valid only if it carries a non-blank code.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;


namespace Pellarex.Trasporti
{

  public class ProprietaAnomaliaMerceEDIProvider : EntityDataInfoProviderBase
  {

    protected override Type GetEDIType(string EDIName)
    {
      return typeof(ProprietaAnomaliaMerce);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      ProprietaAnomaliaMerce edi = new ProprietaAnomaliaMerce();
      // Checking for a null value first means the query never runs without a property code.
      if(Parameters["CodProprieta"].Value == null)
      {
        edi.IsValid = false;
      }
      else
      {
        //tabella di testata
        string query = "SELECT * FROM TRAProprietaDocumentiResiTesta WHERE CodProprieta = @CodProprieta";
        edi = DataDBFactory.DBCreate().ExecuteRead<ProprietaAnomaliaMerce>(query, Parameters);
        if (!string.IsNullOrWhiteSpace(edi.CodProprieta))
          edi.IsValid = true;
      }
      
      return edi;
    }
  }
}
