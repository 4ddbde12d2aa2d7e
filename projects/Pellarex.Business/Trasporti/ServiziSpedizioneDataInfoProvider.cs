/*
 * Looks up one shipping service in TRAServiziSpedizione by the @CodServizio parameter and returns
 * it as the entity. IsValid is set only when the row that was read has a non-blank CodServizio.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Trasporti
{

  public class ServiziSpedizioneDataInfoProvider : EntityDataInfoProviderBase
  {

    protected override Type GetEDIType(string EDIName)
    {
      return typeof(ServiziSpedizione);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      ServiziSpedizione edi = new ServiziSpedizione();

      // The \r\n and the padding inside the literal are only whitespace in the SQL text.
      var query = "select *  from TRAServiziSpedizione \r\n                          where CodServizio = @CodServizio";
      edi = DataDBFactory.DBCreate().ExecuteRead<ServiziSpedizione>(query, Parameters);
      if (!string.IsNullOrWhiteSpace(edi.CodServizio))
        edi.IsValid = true;

      return edi;
    }

  }

}
