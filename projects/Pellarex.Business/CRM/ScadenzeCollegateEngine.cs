/*
 * Loads the due dates linked to one document into a paged list for a modal view, with the
 * document's currency and that currency's exchange rate at the user's application date. Read
 * copies the document id, document family and currency from the parameter entity, then
 * LeggiScadenzeCollegate picks the data source from the family and queries it by document id.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
  public class ScadenzeCollegateEngine : ModalEngineBase    
  {
    
    #region Costruttore

    protected ScadenzeCollegateEngine(String itemName) : base(itemName)
    {}

    #endregion
    
    #region Proprietà

    public ScadenzeCollegateEntity Entity 
    {
      // The as-cast returns null, not an exception, if mEntity is some other type.
      get { return mEntity as ScadenzeCollegateEntity; }
    }

    #endregion
    
    #region Overrides

    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);

      // param must be a ScadenzeCollegateParamEntity; otherwise the cast gives null and the next
      // line throws.
      var paramEntity = param as ScadenzeCollegateParamEntity;   
      
      Entity.IdDocumento = paramEntity.IdDocumento;
      Entity.TipoFamiglia = paramEntity.TipoFamiglia;
      Entity.Divisa = paramEntity.Divisa;
      // Needs Divisa already set, and uses the date from the current UserContext.
      Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, UserContext.Current.DataApplicazione);

      // Needs IdDocumento and TipoFamiglia, both set above, because the query choice and its
      // filter depend on them.
      Entity.ScadenzeCollegate = LeggiScadenzeCollegate();

      return mEntity;
    }

    #endregion
    
    #region Metodi Privati

    private PagedData LeggiScadenzeCollegate()
    {
      DataParameters values = new DataParameters();
      values.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));

      // Only one data-source name is used per call: the document family chooses among three names.
      var ctlText = string.Empty;
      // CicloAttivo and CicloPassivo get their own sources, and Contabile uses
      // ScadenzeCollegatePN. Any other family leaves ctlText empty.
      switch (Entity.TipoFamiglia)
      {
        case TipoFamigliaDocumento.CicloAttivo:
          ctlText = "ScadenzeCollegateCicloAttivo";
          break;

        case TipoFamigliaDocumento.CicloPassivo:
          ctlText = "ScadenzeCollegateCicloPassivo";
          break;

        case TipoFamigliaDocumento.Contabile:
          ctlText = "ScadenzeCollegatePN";
          break;
      }

      
      // Every family shares the same row type and the same @IdDocumento parameter; only the source
      // name changes.
      return CreatePagedData<ScadenzeCollegateCruscottoControparte>(ctlText, values);
    }

    #endregion

    #region Metodi statici

    #endregion
  }
}
