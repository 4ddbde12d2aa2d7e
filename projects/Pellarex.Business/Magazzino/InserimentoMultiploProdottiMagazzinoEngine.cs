/*
 * Gathers the rows produced by multiple product insertion into RigaMovimentoResult items for a
 * warehouse movement result.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
  public class InserimentoMultiploProdottiMagazzinoEngine :  InserimentoMultiploProdottiEngine
  {
    protected InserimentoMultiploProdottiMagazzinoEngine(string itemName)
      : base(itemName)
    {}

    protected override void AddRigheResult(ResultEntity result)
    {
      // Each entry of mListaParametriResult is passed to AddRigaResult, and the list is stored
      // under "RigheResult".
      var righeResult = new List<RigaMovimentoResult>();      
      // aggiungo le r. restituite
      foreach (RigaParametriResult rigaResult in mListaParametriResult)
      {        
        AddRigaResult(righeResult, rigaResult);
      }      
      result.Data.Add("RigheResult", righeResult);
    }
  }
}
