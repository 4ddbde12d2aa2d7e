/*
 * Card engine for an Intrastat print-status record. Reading by key also fills Periodo from Mese,
 * using the year's periodicity for the record's list type. The other overrides only pass through
 * to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
  public class StatoStampeIntrastatEngine : CardEngineBase
  {
    protected StatoStampeIntrastatEngine(string item) : base(item)
    { }

    protected StatoStampeIntrastatEntity Entity
    {
      get
      {
        // A direct cast, so a business entity of another type throws instead of returning null.
        return (StatoStampeIntrastatEntity)mBusinessEntity;
      }
    }

    protected override AbstractCardEntity Read()
    {
      base.Read();

      return Entity;
    }

    protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
    {
      base.Read(pkValue, onlyBrowsing);

      ParametriIntrastat parametri = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.Anno);
      // Periodicita returns one entry per month, indexed from zero, hence Mese - 1; Mese must lie
      // between 1 and 12.
      if (parametri.Periodicita(Entity.TipoElencoIntrastat)[Entity.Mese - 1] == Enum.TipoPeriodicitaIntrastat.Trimestrale)
      {
        // Each month of a quarter maps to that quarter's fixed code, for example Mese 5 gives 24.
        switch (Entity.Mese)
        {
          case 1:
          case 2:
          case 3:
            Entity.Periodo = 21;
            break;
          case 4:
          case 5:
          case 6:
            Entity.Periodo = 24;
            break;
          case 7:
          case 8:
          case 9:
            Entity.Periodo = 27;
            break;
          case 10:
          case 11:
          case 12:
            Entity.Periodo = 30;
            break;
        }

      }
      else
      {
        // For monthly periodicity Periodo is the month itself, for example Mese 5 gives 5.
        Entity.Periodo = Entity.Mese;
      }
      return Entity;
    }

    protected override void CheckUpdate(MessageList messageList)
    {
      base.CheckUpdate(messageList);
    }

    protected override void PrepareUpdate()
    {
      base.PrepareUpdate();
    }

    protected override void Update(DataDB db)
    {
      base.Update(db);
    }
  }
}
