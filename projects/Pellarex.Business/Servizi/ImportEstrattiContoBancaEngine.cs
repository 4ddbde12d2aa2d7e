/*
 * Imports a bank statement file. On the Execute action the data layer parses the entity's file
 * content into rows, and the rows are stored as headers with numbered lines beneath them. Any
 * other action name returns an empty ResultEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
  public class ImportEstrattiContoBancaEngine : ActionViewEngineBase
  {
    protected ImportEstrattiContoBancaEngine(string itemName) : base(itemName)
    {
    }
    protected ImportEstrattiContoBancaEntity Entity { get { return (ImportEstrattiContoBancaEntity)mEntity; } }
    protected override AbstractActionViewEntity Read(GenericParamEntity param)
    {
      base.Read(param);
      return Entity;
    }
    protected override ResultEntity Action(string actionName)
    {
      var result = new ResultEntity();
      if (actionName == "Execute")
      {
        RiconciliazioneBancariaDataLayer dl = CreateDataLayer<RiconciliazioneBancariaDataLayer>("RiconciliazioneBancariaDataLayer");
        List<RigaFileBanca> righeFile = dl.LeggiFile(Entity.ContenutoFile);
        string idFile = string.Empty;
        int cntrTesta = 0;
        short cntrRiga = 0;
        foreach (var riga in righeFile)
        {
          if (idFile != riga.IdentificativoFile)
          {
            cntrTesta = GetNextCounter("COGEstrattiContoBancaTesta");
            cntrRiga = 1;
            dl.SalvaTesta(riga, cntrTesta);
            idFile = riga.IdentificativoFile;
          }
          dl.SalvaRiga(riga, cntrTesta, cntrRiga);
          cntrRiga += 1;
        }
        result.MessageList.AddRange(dl.ErroriScarti);
        // The count is every row parsed, taken without regard to any entries in ErroriScarti.
        result.Data.Add("NumeroMovimentiImportati", righeFile.Count);
      }
      return result;
    }
  }
}
