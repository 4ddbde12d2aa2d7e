#region Using directives
using Pellarex.Enum;
using Pellarex.EstroAF;

using Pellarex.Operativi;
#endregion

namespace Pellarex.Terzisti
{
  /// <summary>
  /// Gestisce la stampa della situazione degli ordini di lavorazione
  /// </summary>
	public class SituazioneOrdiniLavorazioneManager : StampeOrdiniOperativiManager
	{
    /// <summary>
    /// Comando server
    /// </summary>
    protected ReportCommand mServerCommand;

    /// <summary>
    /// Entity
    /// </summary>
    public new SituazioneOrdiniLavorazioneEntity Entity
    {
      get
      {
        // Unlike the other managers this uses 'as', so a mismatched entity gives null and the
        // accesses below throw NullReferenceException.
        return this.mEntity as SituazioneOrdiniLavorazioneEntity;
      }
    }

    /// <summary>
    /// Campo di controllo dell'articolo
    /// </summary>
    public CodeControlDescriptor Articolo { get; protected set; }

    /// <summary>
    /// Campo di controllo delle Sottocommesse
    /// </summary>
    public CodeControlDescriptor Sottocommessa { get; protected set; }

    /// <summary>
    /// Inizializzazione della manager
    /// </summary>
    public override void OnInit()
    {
      base.OnInit();

      //Classi Ordine di lavorazione terzisti
      this.CodClasse.ViewName = "CodClasseOrdiniLavTerzisti";

      //Stati Lavoro per Stati Ordine
      this.StatoOrdine.ViewName = "StatoOrdinePAS";

      //Anagrafica Terzisti
      this.IdAnagrafica.ViewName = "AnagraficaTerzisti";

      this.Sottocommessa.ViewName = "Sottocommesse";
      // The filter reads Entity.Commessa each time the browser opens, so it always follows the
      // current project.
      this.Sottocommessa.BrowserFilter = this.Sottocommessa_BrowserFilter;
    }

    /// <summary>
    /// Eseguita alla fine del caricamento dei dati
    /// </summary>
    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // The order-fulfilment report looks up articles in the processing view, and that branch sets
      // no NoMagazzino filter.
      if (this.Entity.TipoReport == SituazioneOrdiniLavorazioneEntity.TipoReportSituazioneOrdiniLavorazione.SituazioneOrdiniTerzista)
      {
        this.Articolo.ViewName = "AnagraficaArticoliLavorazioni";
      }
      else
      {
        this.Articolo.ViewName = "AnagraficaArticoli";
        this.Articolo.BrowserFilter = this.CodiceArticolo_BrowserFilter;
      }

      // Same rule as in OnDataChanged: no project means the sub-project field is read-only.
      this.Sottocommessa.IsReadOnly = string.IsNullOrEmpty(this.Entity.Commessa);
    }

    /// <summary>
    /// È eseguita quando il valore di una proprietà è stato modificato
    /// </summary>
    /// <param name="e">Argomenti dell'evento</param>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      // Sub-projects are filtered by CodCommessa, so a value chosen under the previous project is
      // cleared on every project change.
      if (e.Property == "Commessa")
      {
        //Resetta Sottocommessa
        this.Entity.Sottocommessa = string.Empty;

        if (string.IsNullOrEmpty(this.Entity.Commessa))
        {
          //Disabilita Sottocommesse
          this.Sottocommessa.IsReadOnly = true;
        }
        else
        {
          //Abilita Sottocommesse
          this.Sottocommessa.IsReadOnly = false;
        }
      }
    }

    /// <summary>
    /// Filtra la lista della ricerca
    /// È possibile passare dei filtri al lato server
    /// </summary>
    /// <param name="arg">Argomenti dell'evento</param>
    private void CodiceArticolo_BrowserFilter(BrowserFilterArg arg)
    {
      arg.Filters.ForceWherePattern = "NoMagazzino";
      arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", null, DataType.Boolean, Operator.Equal, false));
    }

    /// <summary>
    /// Filtra la lista della ricerca
    /// È possibile passare dei filtri al lato server
    /// </summary>
    /// <param name="arg">Argomenti dell'evento</param>
    private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
    {
      // A whitespace-only Commessa leaves the field editable (IsNullOrEmpty is false), yet no
      // filter is added here and every sub-project is listed.
      if (!string.IsNullOrWhiteSpace(this.Entity.Commessa))
      {
        arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, this.Entity.Commessa));
      }
    }
  }
}
