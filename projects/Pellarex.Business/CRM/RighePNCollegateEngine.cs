/*
 * Loads the linked rows for one document into a paged list for a modal view, together with the
 * document's currency and that currency's exchange rate at the user's application date. Read
 * copies the document id and currency from the parameter entity, gets the rate, then queries the
 * rows by that id.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.CRM
{
  public class RighePNCollegateEngine : ModalEngineBase    
  {
    
    #region Costruttore

    protected RighePNCollegateEngine(String itemName) : base(itemName)
    {}

    #endregion
    
    #region Proprietà

    public RighePNCollegateEntity Entity 
    {
      // The as-cast returns null, not an exception, if mEntity is some other type.
      get { return mEntity as RighePNCollegateEntity; }
    }

    #endregion
    
    #region Overrides

    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);

      // param must be a RighePNCollegateParamEntity; otherwise the cast gives null and the next
      // line throws.
      var paramEntity = param as RighePNCollegateParamEntity;

      Entity.IdDocumento = paramEntity.IdDocumento;
      Entity.Divisa = paramEntity.Divisa;
      // Needs Divisa already set on the entity, and uses the date from the current UserContext.
      Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, UserContext.Current.DataApplicazione);

      // Needs IdDocumento, set above, because the query filters on it.
      Entity.RighePNCollegate = LeggiRighePNCollegate();

      return mEntity;
    }

    #endregion
    
    #region Metodi Privati

    
    private PagedData LeggiRighePNCollegate()
    {
      DataParameters values = new DataParameters();
      values.Add(new DataParameter("@IdDocumento", DataType.Int, Entity.IdDocumento));
      // Provvisoria is always sent as false; the caller cannot change it.
      values.Add(new DataParameter("@Provvisoria", DataType.Boolean, false));

      // The rows are typed as RigaPNDocumentoCruscottoControparte, and the name RighePNCollegate
      // selects the data source.
      return CreatePagedData<RigaPNDocumentoCruscottoControparte>("RighePNCollegate", values);
    }

    #endregion

    #region Metodi statici

    #endregion
  }
}
