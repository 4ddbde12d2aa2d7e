/*
 * Prepares the entity behind an Intrastat modal window from the parameters passed to Read. Missing
 * or manual parameters start a manual session priced in the user's base currency. Any other
 * parameters load existing Intrastat data for them. That data supplies the header, the year's
 * statistical values, an error message when the year has no parameters, the EDI currency and the
 * adjustment flag. The Entity property only casts mEntity, so Read assigns mEntity from base.Read
 * before anything touches Entity.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Intrastat
{
  public class IntrastatEngine : ModalEngineBase
  {
    protected IntrastatEngine(string itemName) : base(itemName)
    { }

    public IntrastatEntity Entity
    {
      get
      {
        // The as cast yields null when mEntity holds another type, and every Entity access in Read
        // would then fail.
        return mEntity as IntrastatEntity;
      }
    }


    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);
      ParametriIntrastat parametroIntrastatValori = new ParametriIntrastat();
      // Parameters of any other type become null here, which sends Read down the manual branch.
      Entity.ParametriIntrastat = param as ParametriGenerazioneIntrastat;
      if (Entity.ParametriIntrastat == null || Entity.ParametriIntrastat.Manuale)
      {
        //Nuova elaborazione manuale
        if (Entity.ParametriIntrastat != null && Entity.ParametriIntrastat.Manuale)
        {

          // Manual parameters that already exist keep their year, so that year's statistical
          // values for sales and purchases are loaded.
          parametroIntrastatValori = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.ParametriIntrastat.Anno);
          Entity.ValoriStatisticiCessioni = parametroIntrastatValori.Cessioni_ValoriStatistici;
          Entity.ValoriStatisticiAcquisti = parametroIntrastatValori.Acquisti_ValoriStatistici;

        }
        else
        {
          // With no parameters, a new object is created so that setting Manuale and later reads of
          // ParametriIntrastat have an instance.
          Entity.ParametriIntrastat = new ParametriGenerazioneIntrastat();
        }

        // Both entry cases leave the branch marked manual.
        Entity.ParametriIntrastat.Manuale = true;
        // ValutaEDI is replaced only when the base-currency lookup is valid; otherwise it keeps
        // whatever base.Read left.
        Valuta vEDI = AlbeTorCommon.GetValuta(AlbeTor, CurrentUserContext.DivisaBase(UserContext.Current));
        if (vEDI.IsValid == true)
        {
          Entity.ValutaEDI = vEDI;
        }


      }
      else
      {
        //Rieseguo l'elaborazione
        DatiIntrastat datiIntrastat = new DatiIntrastat();
        datiIntrastat = AlbeTorIntrastat.GetIntrastat(AlbeTor, Entity.ParametriIntrastat, false);



        // A missing header is replaced by an empty one, so the Rettifica assignment below always
        // has an object.
        if (datiIntrastat.Testa == null)
        {
          Entity.TestaIntrastatEngine = new TestaIntrastat();
        }
        else
        {
          Entity.TestaIntrastatEngine = datiIntrastat.Testa;
        }

        parametroIntrastatValori = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, Entity.ParametriIntrastat.Anno);
        Entity.ValoriStatisticiCessioni = parametroIntrastatValori.Cessioni_ValoriStatistici;
        Entity.ValoriStatisticiAcquisti = parametroIntrastatValori.Acquisti_ValoriStatistici;
        // A valid parameter set clears the message list; an invalid one leaves a single error
        // naming the year.
        if (parametroIntrastatValori.IsValid == true)
        {
          Entity.MessageList = null;
        }
        else
        {
          Entity.MessageList = new MessageList();
          Entity.MessageList.Add(new MessageItem("Non sono stati definiti i parametri Intrastat per l'anno {0}", -1, MessageType.Error, Entity.ParametriIntrastat.Anno.ToString()));


        }

        // The EDI currency switches only for a non-blank header counter-value currency that
        // differs from the base currency; a blank or equal code keeps the earlier value.
        if (datiIntrastat.Testa != null && datiIntrastat.Testa.DivisaControvalore != CurrentUserContext.DivisaBase(UserContext.Current) && string.IsNullOrWhiteSpace(datiIntrastat.Testa.DivisaControvalore) == false)
        {
          Valuta vEDI = AlbeTorCommon.GetValuta(AlbeTor, datiIntrastat.Testa.DivisaControvalore);
          if (vEDI.IsValid == true)
          {
            Entity.ValutaEDI = vEDI;
          }
        }

        // Only for these two document types is the causale's Rettifica flag copied onto the
        // header; if no causale is found, the header keeps its own flag.
        if (Entity.ParametriIntrastat.TipoDocumentoGenerante == TipologiaDocumento.FattureContabilita || Entity.ParametriIntrastat.TipoDocumentoGenerante == TipologiaDocumento.FatturePA_ScadenzarioDiretto)
        {
          CausaliIntrastat causale = AlbeTorIntrastat.GetCausaliIntrastat(AlbeTor, Entity.ParametriIntrastat.CausaleIntrastat);
          if (causale != null)
          {
            Entity.TestaIntrastatEngine.Rettifica = causale.Rettifica;
          }

        }
      }

      return Entity;

    }
  }
}
