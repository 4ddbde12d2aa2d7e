/*
 * Drives the product card for a ProdottiEntity. OnInit binds every code field to its lookup view
 * and attaches browse filters that read the entity, or the current grid row, at browse time.
 * OnDataChanged dispatches on the property name. Changing the article copies article and family
 * data and the serial-number flags; a warranty start date yields its end date; a client fills the
 * location address; and the two serial ids mirror each other. The two serial fields are locked
 * again on each load and reopened according to the article's flags on Modify or on an article
 * change.
 */
namespace Pellarex.CRM
{
  using System;

  using Pellarex.CRM;
  using Pellarex.EstroAF;
  using Pellarex.EstroAF.Core;
  using Pellarex.EstroAF.Factories;

  using Pellarex.Common;
  using Pellarex.Enum;
  using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

  public class ProdottiManager : UIManagerBase
  {
    #region Properties

    /// <summary>
    /// Created in OnInit and used for every server lookup made by the data-change handlers.
    /// </summary>
    protected CardCommand mServerCommand;

    public ProdottiEntity Entity
    {
      get { return mEntity as ProdottiEntity; }
    }

    public CodeControlDescriptor TipologiaProdotto { get; protected set; }

    public CodeControlDescriptor FamigliaProdotto { get; protected set; }

    public CodeControlDescriptor ClasseProdotto { get; protected set; }

    public CodeControlDescriptor MarcaProdotto { get; protected set; }

    public CodeControlDescriptor ModelloProdotto { get; protected set; }

    public CodeControlDescriptor Articolo { get; protected set; }

    public CodeControlDescriptor GaranziaProdotto { get; protected set; }

    public CodeControlDescriptor GaranziaProduttoreProdotto { get; protected set; }

    public CodeControlDescriptor Anagrafica { get; protected set; }

    public CodeControlDescriptor AnagraficaFornitore { get; protected set; }

    public CodeControlDescriptor Installatore { get; protected set; }

    public CodeControlDescriptor Matricola { get; protected set; }

    public CodeControlDescriptor MatricolaProduttore { get; protected set; }

    public CodeControlDescriptor IndirizzoUbicazione { get; protected set; }

    /// <summary>
    /// Profiling grid. Its two column lookups below are filtered per row, and the value lookup
    /// depends on the row currently selected.
    /// </summary>
    public GridControlDescriptor RigheProfilazioneProdotti { get; protected set; }

    public CodeControlDescriptor RigheProfilazioneProdotti_Profilazione { get; protected set; }

    public CodeControlDescriptor RigheProfilazioneProdotti_Valutazione { get; protected set; }

    #endregion

    public override void OnInit()
    {
      mServerCommand = CreateCommand<CardCommand>();

      this.TipologiaProdotto.ViewName = "TipologieProdotti";
      this.FamigliaProdotto.ViewName = "Famiglie";
      this.ClasseProdotto.ViewName = "ClasseArticoli";
      // Typology, family and class cannot be typed in. They are meant to be filled by the article
      // handler through SetInfoArticolo and SetInfoFamiglia.
      TipologiaProdotto.IsReadOnly = true;
      FamigliaProdotto.IsReadOnly = true;
      ClasseProdotto.IsReadOnly = true;

      this.MarcaProdotto.ViewName = "Marche";
      this.ModelloProdotto.ViewName = "Modelli";
      this.Articolo.ViewName = "AnagraficaArticoli";
      this.GaranziaProdotto.ViewName = "Garanzie";
      // Both warranty lookups share one filter, so both views are expected to expose the
      // CodTipologiaProdotto, CodFamiglia, CodClasse, CodMarca and CodModello columns.
      this.GaranziaProdotto.BrowserFilter = GaranziaProdotto_BrowserFilter;
      this.GaranziaProduttoreProdotto.ViewName = "GaranzieProduttore";
      this.GaranziaProduttoreProdotto.BrowserFilter = GaranziaProdotto_BrowserFilter;
      this.Anagrafica.ViewName = "AnagraficaClienti";
      this.Anagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
      this.AnagraficaFornitore.ViewName = "AnagraficaFornitori";
      this.AnagraficaFornitore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
      // Installers come from the same supplier view as AnagraficaFornitore, but the filter keeps
      // only suppliers flagged as installers.
      this.Installatore.ViewName = "AnagraficaFornitori";
      this.Installatore.BrowserStart = UIUtility.BrowserStartAnagrafiche;
      this.Installatore.BrowserFilter = Installatore_BrowserFilter;
      this.Matricola.ViewName = "AnagraficaMatricole";
      this.Matricola.BrowserFilter = Matricola_BrowserFilter;
      // Locked until an article that manages serials is chosen or the card enters Modify.
      Matricola.IsReadOnly = true;
      this.MatricolaProduttore.ViewName = "AnagraficaMatricoleEsterne";
      this.MatricolaProduttore.BrowserFilter = MatricolaProduttore_BrowserFilter;
      MatricolaProduttore.IsReadOnly = true;
      this.IndirizzoUbicazione.ViewName = "AnagraficaIndirizziClienti";
      this.IndirizzoUbicazione.BrowserFilter = IndirizzoUbicazione_BrowserFilter;

      this.RigheProfilazioneProdotti_Profilazione.ViewName = "Profilazione";
      this.RigheProfilazioneProdotti_Profilazione.BrowserFilter = RigheProfilazioneProdotti_Profilazione_BrowserFilter;

      this.RigheProfilazioneProdotti_Valutazione.ViewName = "ValoriProfilazione";
      this.RigheProfilazioneProdotti_Valutazione.BrowserFilter = RigheProfilazioneProdotti_Valutazione_BrowserFilter;
    }

    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // Each load relocks both serial fields, whatever the article's flags are. OnAfterAction
      // reopens them on Modify.
      Matricola.IsReadOnly = true;
      MatricolaProduttore.IsReadOnly = true;
    }

    protected override void OnAfterAction(string action)
    {
      base.OnAfterAction(action);

      // Only Modify recomputes editability, using the GestisceMatricola flags already stored on
      // the entity.
      if (action == "Modify")
      {
        this.Matricola.IsReadOnly = !Entity.GestisceMatricola;
        this.MatricolaProduttore.IsReadOnly = !Entity.GestisceMatricolaEsterna;
      }
    }

    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      switch (e.Property)
      {
        case "Articolo":
          OnDataChanged_Articolo(e);
          break;
        case "DataInizioGaranzia":
          OnDataChanged_DataInizioGaranzia(e);
          break;
        case "DataInizioGaranziaProduttore":
          OnDataChanged_DataInizioGaranziaProduttore(e);
          break;
        case "IdAnagrafica":
          // An id of 0 means no client. Clearing the client also resets the location address to 0.
          if (Entity.IdAnagrafica != 0)
          {
            AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, Entity.IdAnagrafica);
            // If the client record is not valid, the current address is kept.
            if (anagrafica.IsValid == true)
            {
              Entity.IdIndirizzoUbicazione = (int)anagrafica.IdIndirizzoUbicazioneProdotti;
            }
          }
          else
          {
            Entity.IdIndirizzoUbicazione = 0;
          }
          break;
        case "IdMatricola":
          OnDataChanged_Matricola(e);
          break;
        case "IdMatricolaProduttore":
          OnDataChanged_MatricolaProduttore(e);
          break;
      }
    }

    protected virtual void OnDataChanged_Articolo(DataChangedEventArgs e)
    {
      // If the article is not found, nothing changes, including the serial fields' read-only
      // state.
      ProdottiArticoli articolo = Common.AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Articolo);
      if (articolo != null)
      {
        Entity.SetInfoArticolo(articolo);

        // Runs after SetInfoArticolo, so it uses the family the entity holds at that point. A
        // blank family skips the family lookup.
        if (!String.IsNullOrWhiteSpace(Entity.Famiglia))
        {
          Magazzino.Famiglia famiglia = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(mServerCommand.AlbeTor, Entity.Famiglia);
          Entity.SetInfoFamiglia(famiglia);
        }

        // The ternaries simply copy the article's booleans onto the entity.
        Entity.GestisceMatricola = articolo.GestitoMatricole ? true : false;
        Entity.GestisceMatricolaEsterna = articolo.MatricolaEsterna ? true : false;
        Entity.MatricolaEsternaObbligatoria = articolo.MatricolaEsternaObbligatoria;

        // Editability follows the article at once, without waiting for a Modify action.
        this.Matricola.IsReadOnly = !Entity.GestisceMatricola;
        this.MatricolaProduttore.IsReadOnly = !Entity.GestisceMatricolaEsterna;
      }
    }

    protected virtual void OnDataChanged_DataInizioGaranzia(DataChangedEventArgs e)
    {
      // Needs both a warranty code and a non-null start date. Changing only the warranty code does
      // not recompute the end date, because the dispatch reacts only to the start date.
      if (!String.IsNullOrWhiteSpace(Entity.Garanzia) && !DBHelper.IsNullDate(Entity.DataInizioGaranzia))
      {
        Garanzia entityGaranzia = AlbeTorCRM.GetGaranzia(mServerCommand.AlbeTor, Entity.Garanzia);
        // The end date is the day before the start plus Durata months. Starting on the 15th with
        // Durata 12 ends on the 14th a year later. Starting on the 31st with Durata 1, into a
        // 30-day month, AddMonths clamps to the 30th, so the end falls on the 29th.
        this.Entity.DataFineGaranzia = this.Entity.DataInizioGaranzia.AddMonths(entityGaranzia.Durata).AddDays(-1);
      }
    }

    protected virtual void OnDataChanged_DataInizioGaranziaProduttore(DataChangedEventArgs e)
    {
      if (!String.IsNullOrWhiteSpace(Entity.GaranziaProduttore) && !DBHelper.IsNullDate(Entity.DataInizioGaranziaProduttore))
      {
        // Same calculation as the customer warranty, using the producer warranty's Durata and
        // dates.
        Garanzia entityGaranzia = AlbeTorCRM.GetGaranziaProduttore(mServerCommand.AlbeTor, Entity.GaranziaProduttore);
        this.Entity.DataFineGaranziaProduttore = this.Entity.DataInizioGaranziaProduttore.AddMonths(entityGaranzia.Durata).AddDays(-1);
      }
    }

    protected virtual void OnDataChanged_Matricola(DataChangedEventArgs e)
    {
      // A zero id is not copied, so clearing one serial leaves the other in place. Otherwise both
      // fields end up holding the same id.
      if (Entity.IdMatricola != 0)
      {
        Entity.IdMatricolaProduttore = Entity.IdMatricola;
      }
    }

    protected virtual void OnDataChanged_MatricolaProduttore(DataChangedEventArgs e)
    {
      if (Entity.IdMatricolaProduttore != 0)
      {
        Entity.IdMatricola = Entity.IdMatricolaProduttore;
      }
    }

    protected void GaranziaProdotto_BrowserFilter(BrowserFilterArg arg)
    {
      // With no entity loaded, no filter or pattern is set and the lookup is unfiltered.
      if (Entity != null)
      {
        // The opening "TipologiaProdotto OR " must match the parameter added under the same
        // condition further down. Keep the two checks in step.
        if (!string.IsNullOrEmpty(Entity.TipologiaProdotto))
        {
          arg.Filters.ForceWherePattern = "TipologiaProdotto OR ";
        }

        // If the pattern is still null, C# concatenation treats it as empty. With typology T1, the
        // result is "TipologiaProdotto OR ((…Nulla OR …Vuota) AND …)": warranties for T1, or
        // generic ones whose five codes are all null or empty.
        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "((TipologiaProdottoNulla OR TipologiaProdottoVuota) AND ";
        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "(FamigliaNulla OR FamigliaVuota) AND ";
        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "(ClasseNulla OR ClasseVuota) AND ";
        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "(MarcaNulla OR MarcaVuota) AND ";
        arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "(ModelloNulla OR ModelloVuota))";

        if (!string.IsNullOrEmpty(Entity.TipologiaProdotto))
        {
          arg.Filters.Add(new DataParameter("TipologiaProdotto", "CodTipologiaProdotto", null, DataType.String, Operator.Equal, Entity.TipologiaProdotto));
        }

        // Null and empty string get separate parameters because equality with null and equality
        // with "" are different tests. The pattern ORs them for each code.
        arg.Filters.Add(new DataParameter("TipologiaProdottoNulla", "CodTipologiaProdotto", null, DataType.String, Operator.Equal, null));
        arg.Filters.Add(new DataParameter("TipologiaProdottoVuota", "CodTipologiaProdotto", null, DataType.String, Operator.Equal, ""));

        arg.Filters.Add(new DataParameter("FamigliaNulla", "CodFamiglia", null, DataType.String, Operator.Equal, null));
        arg.Filters.Add(new DataParameter("FamigliaVuota", "CodFamiglia", null, DataType.String, Operator.Equal, ""));

        arg.Filters.Add(new DataParameter("ClasseNulla", "CodClasse", null, DataType.String, Operator.Equal, null));
        arg.Filters.Add(new DataParameter("ClasseVuota", "CodClasse", null, DataType.String, Operator.Equal, ""));

        arg.Filters.Add(new DataParameter("MarcaNulla", "CodMarca", null, DataType.String, Operator.Equal, null));
        arg.Filters.Add(new DataParameter("MarcaVuota", "CodMarca", null, DataType.String, Operator.Equal, ""));

        arg.Filters.Add(new DataParameter("ModelloNulla", "CodModello", null, DataType.String, Operator.Equal, null));
        arg.Filters.Add(new DataParameter("ModelloVuota", "CodModello", null, DataType.String, Operator.Equal, ""));
      }
    }

    protected void Installatore_BrowserFilter(BrowserFilterArg arg)
    {
      // Lists only suppliers whose Installatore flag is true.
      arg.Filters.Add(new DataParameter("Installatore", "Installatore", null, DataType.Boolean, Operator.Equal, true));
    }

    protected void IndirizzoUbicazione_BrowserFilter(BrowserFilterArg arg)
    {
      // Always restricts to product-location addresses. When an entity is loaded it also filters
      // by its client, and IdAnagrafica 0 is compared as-is.
      arg.Filters.Add(new DataParameter("TipoIndirizzo", "TipoIndirizzo", null, DataType.Int, Operator.Equal, TipoIndirizzo.UbicazioneProdotto));

      if (Entity != null)
      {
        arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
      }
    }

    protected void Matricola_BrowserFilter(BrowserFilterArg arg)
    {
      // Narrows serials to the chosen article and, when non-zero, to the chosen supplier. The
      // supplier column is qualified with its table name.
      if (!string.IsNullOrEmpty(Entity.Articolo))
      {
        arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.Articolo));
      }

      if (Entity.IdAnagraficaFornitore != 0)
      {
        arg.Filters.Add(new DataParameter("Fornitore", "MAGAnagraficaMatricole.IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagraficaFornitore));
      }
    }

    protected void MatricolaProduttore_BrowserFilter(BrowserFilterArg arg)
    {
      if (!string.IsNullOrEmpty(Entity.Articolo))
      {
        arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.Articolo));
      }

      // A selected internal serial also narrows the producer serial list to that same IdMatricola.
      if (Entity.IdMatricola != 0)
      {
        arg.Filters.Add(new DataParameter("Matricola", "IdMatricola", null, DataType.Int, Operator.Equal, Entity.IdMatricola));
      }

      if (Entity.IdAnagraficaFornitore != 0)
      {
        arg.Filters.Add(new DataParameter("Fornitore", "MAGAnagraficaMatricole.IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.IdAnagraficaFornitore));
      }
    }

    protected void RigheProfilazioneProdotti_Profilazione_BrowserFilter(BrowserFilterArg arg)
    {
      // Excludes profiles of type Gara from the row's profile lookup.
      arg.Filters.Add(new DataParameter("TipoProfilazione", "TipoProfilazione", "CRMProfilazione", DataType.Int, Operator.NotEqual, TipoProfilazione.Gara));
    }

    protected void RigheProfilazioneProdotti_Valutazione_BrowserFilter(BrowserFilterArg arg)
    {
      // The filter depends on whichever grid row is current when the value lookup opens.
      RigaProfilazioneProdotti riga = RigheProfilazioneProdotti.CurrentItem as RigaProfilazioneProdotti;
      if (!string.IsNullOrWhiteSpace(riga.Profilazione))
      {
        arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, riga.ValoreProfilazione));
      }
      else
      {
        // With no profile on the row, the filter is still added, comparing CodValProfilazione
        // against -1 instead of the row's value.
        arg.Filters.Add(new DataParameter("CodValProfilazione", "CodValProfilazione", "CRMValProfilazioneRighe", DataType.Int, Operator.Equal, -1));
      }
    }
  }
}
