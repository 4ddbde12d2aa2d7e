/*
 * Gets a carrier's shipping costs from one of two stored procedures, chosen by the boolean
 * IsCicloAttivo parameter: TRAGetSpeseVettore when it is true, TRAGetSpeseVettorePassivo when it
 * is false. The flag is removed before the call. Unlike the sibling providers, this one never sets
 * IsValid itself.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Trasporti
{
  public class SpeseSpedizioneVettoreDataInfoProvider : EntityDataInfoProviderBase
  {
    protected override Type GetEDIType(string EDIName)
    {
      return typeof(SpeseSpedizioneVettore);
    }

    protected override Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    protected override EntityDataInfoBase CreateEDI(string entityName)
    {

      var db = DataDBFactory.DBCreate();

      // The cast needs IsCicloAttivo to hold a bool; a null value throws during unboxing.
      var ciclo = (bool)Parameters.FindByName("IsCicloAttivo").Value;
      SpeseSpedizioneVettore edi = null;

      // Every other parameter is copied into ps, so the procedure receives them without the
      // selector flag.
      var ps = new DataParameters();
      foreach (DataParameter p in Parameters)
      {
        if (p.Name != "IsCicloAttivo")
          ps.Add(p);
      }
      if (ciclo)
      {
        edi = db.ExecuteStoredProc<SpeseSpedizioneVettore>("TRAGetSpeseVettore", ps);
      }
      else
      {
        edi = db.ExecuteStoredProc<SpeseSpedizioneVettore>("TRAGetSpeseVettorePassivo", ps);
      }

      return edi;
    }
  }
}
