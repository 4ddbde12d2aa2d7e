/*
 * Reads one goods-pickup reason from TRACausaliResi using the @CodCausaleRitiro parameter in the
 * inherited Parameters collection. The read record is returned as the entity and is flagged valid
 * only when a code was read.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;


namespace Pellarex.Trasporti
{

  public class CausaleRitiroMerceEDIProvider : EntityDataInfoProviderBase
  {

    protected override Type GetEDIType(string EDIName)
    {
      return typeof(CausaleRitiroMerce);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      CausaleRitiroMerce edi = new CausaleRitiroMerce();
      string query = "select * from TRACausaliResi where CodCausale = @CodCausaleRitiro";
      edi = DataDBFactory.DBCreate().ExecuteRead<CausaleRitiroMerce>(query, Parameters);
      // A null, empty or whitespace-only code counts as not found.
      if (!string.IsNullOrWhiteSpace(edi.CodCausale))
        edi.IsValid = true;

      return edi;
    }
  }
}
