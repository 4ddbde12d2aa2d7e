/*
 * Loads one carrier-category row from TRACategorieVettori for the framework's entity lookup. It
 * matches IdCategoriaVettori against the @IdVettore parameter taken from the inherited Parameters
 * collection, and marks the result valid only when a nonzero id comes back.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Trasporti
{
  
  public class CategoriaVettoriDataInfoProvider : EntityDataInfoProviderBase
  {

    protected override Type GetEDIType(string EDIName)
    {
      return typeof(CategoriaVettori);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      CategoriaVettori edi = new CategoriaVettori();

      var query = "select *  from TRACategorieVettori \r\n                          where IdCategoriaVettori = @IdVettore";
             
      edi = DataDBFactory
        .DBCreate()
        .ExecuteRead<CategoriaVettori>(query, Parameters);
       
        
      
      // A zero id counts as no matching row, so IsValid is left as it was read.
      if (edi.IdCategoriaVettori != 0)
        edi.IsValid = true;

      return edi;
    }

  }

}
