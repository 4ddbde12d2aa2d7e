/*
 * Produces a report that fills _RPTTMPEstratto through the stored procedure named by GetSPName,
 * restricted by default to STDAnagraficaFornitori rows flagged Percipiente. Read resets the
 * options to SoloAperte, the Sintetica print and an empty Partita, and sets TipoPrimeNote from the
 * company parameter ConsideraProvvisorie. GetHeaderSelection, GetFormulas and GetLocations all
 * read the same TipoStampa, TipologiaScadenze and TipoPrimeNote values, so the header text,
 * formulas and procedure inputs agree. GetLocations adds a fixed set of procedure parameters to
 * the caller's DataParameters before it registers the fill delegate.
 */
using System.Collections.Generic;

using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Percipienti
{
  public class SituazionePercipientiReportEngine : InvioMailBaseReportEngine
  {
    #region Constructors

    protected SituazionePercipientiReportEngine(string itemName) : base(itemName)
    { }

    #endregion

    #region Internal Properties

    protected SituazionePercipientiReportEntity Entity
    {
      get { return mEntity as SituazionePercipientiReportEntity; }
    }

    #endregion

    #region Protected Methods

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      base.Read(param);

      Entity.TipologiaScadenze = TipoScadenze.SoloAperte;
      Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
      Entity.Partita = string.Empty;
      // Tutte is chosen only when the company parameters set ConsideraProvvisorie; otherwise only
      // definitive entries are the default.
      if (AlbeTorCommon.GetParametriAzienda(this.AlbeTor).ConsideraProvvisorie)
        Entity.TipoPrimeNote = TipoPrimaNota.Tutte;
      else
        Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;

      return Entity;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      List<TextItem> listaSelezioni = base.GetHeaderSelection();

      // Dates in the header lines are formatted with the current user's format settings.
      FormatInfo fi = CurrentUserContext.Data(UserContext.Current);

      if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
        listaSelezioni.Add(new TextItem("Sintetico"));
      else
        listaSelezioni.Add(new TextItem("Dettagliato"));

      // SoloAperte shows a single date taken from RateAperteFinoAl; otherwise the Dal/Al line is
      // added only when both RateAperteDal and RateAperteFinoAl are set.
      if (Entity.TipologiaScadenze == TipoScadenze.SoloAperte)
        listaSelezioni.Add(new TextItem("Elaborazione per Rata, solo Rate Aperte. Situazione Al {0}", -1, Entity.RateAperteFinoAl.ToString(fi)));
      else
      {
        listaSelezioni.Add(new TextItem("Elaborazione per Rata, Tutte le Rate. "));
        if (!DBHelper.IsNullDate(Entity.RateAperteDal) && !DBHelper.IsNullDate(Entity.RateAperteFinoAl))
          listaSelezioni.Add(new TextItem("Dal {0} Al {1}", -1, Entity.RateAperteDal.ToString(fi), Entity.RateAperteFinoAl.ToString(fi)));
      }

      if (!DBHelper.IsNullDate(Entity.RateChiuseAl))
        listaSelezioni.Add(new TextItem("Rate Chiuse Al {0}", -1, Entity.RateChiuseAl.ToString(fi)));

      if (!string.IsNullOrWhiteSpace(Entity.Partita))
        listaSelezioni.Add(new TextItem("Partita {0}", -1, Entity.Partita));

      // A value other than the three handled cases adds no document-type line.
      switch (Entity.TipoPrimeNote)
      {
        case TipoPrimaNota.Tutte:
          listaSelezioni.Add(new TextItem("Tutti i documenti"));
          break;
        case TipoPrimaNota.Definitiva:
          listaSelezioni.Add(new TextItem("Doc Definitivi"));
          break;
        case TipoPrimaNota.Provvisoria:
          listaSelezioni.Add(new TextItem("Doc Provvisori"));
          break;
      }
      
      return listaSelezioni;
    }

    protected override DataParameters GetFormulas()
    {
      DataParameters parameters = base.GetFormulas();

      // Both formulas are booleans taken from the same options the header describes.
      parameters.Add(new DataParameter("SoloAperte", DataType.Boolean, Entity.TipologiaScadenze == TipoScadenze.SoloAperte));
      parameters.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica));

      return parameters;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters result = base.GetRecordSelections();
      // Unless VisualizzaAncheNonPercipienti is set, only STDAnagraficaFornitori rows with
      // Percipiente equal to true are selected.
      if (!Entity.VisualizzaAncheNonPercipienti)
        result.Add(new DataParameter("Percipiente", "Percipiente", "STDAnagraficaFornitori", DataType.Boolean, Operator.Equal, true));

      return result;
    }

    protected override List<Location> GetLocations(DataParameters parameters)
    {
      var locations = base.GetLocations(parameters);
      
      // These procedure inputs are constants such as empty strings, zero, false or the null date;
      // only Sintetica, Definitive and Provvisorie depend on the entity.
      parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, string.Empty));
      parameters.Add(new DataParameter("StatoEffetto", DataType.Int, 0));
      parameters.Add(new DataParameter("InternalCall", DataType.Boolean, false));
      parameters.Add(new DataParameter("Distinta", DataType.Boolean, false));
      parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, TipoAnagraficaOperativa.Fornitore));
      parameters.Add(new DataParameter("EscludiPareggiate", DataType.Boolean, true));
      parameters.Add(new DataParameter("Sintetica", DataType.Boolean, Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica));
      // Tutte turns on both Definitive and Provvisorie; Definitiva turns on only the first,
      // Provvisoria only the second.
      parameters.Add(new DataParameter("Definitive", DataType.Boolean, Entity.TipoPrimeNote == TipoPrimaNota.Definitiva || Entity.TipoPrimeNote == TipoPrimaNota.Tutte));
      // Without the PrimeNoteProvvisorie module licence, Provvisorie is false even when
      // TipoPrimeNote is Provvisoria or Tutte.
      if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
        parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria || Entity.TipoPrimeNote == TipoPrimaNota.Tutte));
      else
        parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
      parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, false));
      parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, DBHelper.NullDateValue));
      parameters.Add(new DataParameter("DataValutazioneImporti", DataType.Date, DBHelper.NullDateValue));
      parameters.Add(new DataParameter("CodDivisa", DataType.String, string.Empty));
      parameters.Add(new DataParameter("DataDocFinoAl", DataType.Date, DBHelper.NullDateValue));
      parameters.Add(new DataParameter("ConsideraEffetti", DataType.Int, 0));
      parameters.Add(new DataParameter("Categoriasoggetto", DataType.String, string.Empty));
      parameters.Add(new DataParameter("AnalisiAttiva", DataType.Boolean, false));
      parameters.Add(new DataParameter("CodContoAnagrafico", DataType.String, string.Empty));
      parameters.Add(new DataParameter("CodDivisaFiltro", DataType.String, string.Empty));

      locations.Add(new Location()
      {
        ReportTable = "_RPTTMPEstratto",
        FillReportTable = () =>
        {
          // The procedure runs when the report table is filled and receives the parameter set
          // built above, together with whatever the caller passed in.
          var dataFactory = DataDBFactory.DBCreate();
          dataFactory.ExecuteStoredProc(GetSPName(), parameters);
        }
      });
      return locations;
    }

    /// <summary>
    /// Derived engines can override this to run another procedure with the same parameters and
    /// target table.
    /// </summary>
    protected virtual string GetSPName()
    {
      return "COGScadenzeLimiteDataDocumento";
    }

    #endregion
  }
}
