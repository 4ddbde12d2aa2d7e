/*
 * Does the same lookup as the header provider, but for the line records in
 * TRAProprietaDocumentiResiRighe, matched on both CodProprieta and TipoDocumento. A missing
 * property code returns a new invalid instance without running a query. Otherwise validity depends
 * on a non-blank code in the row that was read.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Trasporti
{

  public class ProprietaAnomaliaMerceRigheEDIProvider : EntityDataInfoProviderBase
  {

    protected override Type GetEDIType(string EDIName)
    {
      return typeof(ProprietaAnomaliaMerceRighe);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    protected override EntityDataInfoBase CreateEDI(string entityName)
    {
      ProprietaAnomaliaMerceRighe edi = new ProprietaAnomaliaMerceRighe();
      if (Parameters["CodProprieta"].Value == null)
      {
        edi.IsValid = false;
      }
      else
      {
        // Parameters must also hold TipoDocumento, because only the property code is checked
        // beforehand.
        string query = "SELECT * FROM TRAProprietaDocumentiResiRighe WHERE CodProprieta = @CodProprieta AND TipoDocumento=@TipoDocumento";
        edi = DataDBFactory.DBCreate().ExecuteRead<ProprietaAnomaliaMerceRighe>(query, Parameters);
        if (!string.IsNullOrWhiteSpace(edi.CodProprieta))
          edi.IsValid = true;
      }

      return edi;
    }
  }
}
