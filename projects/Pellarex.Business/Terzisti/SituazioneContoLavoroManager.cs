#region Using directives

using Pellarex.Common;
using Pellarex.EstroAF;
#endregion

namespace Pellarex.Terzisti
{
  /// <summary>
  /// Gestisce la stampa della situazione del conto lavoro
  /// </summary>
	public class SituazioneContoLavoroManager : CategorieArticoliRptManager
	{
    /// <summary>
    /// Comando server
    /// </summary>
    protected ReportCommand mServerCommand;

    /// <summary>
    /// Entity
    /// </summary>
    public new SituazioneContoLavoroEntity Entity
    {
      get
      {
        // A direct cast, so a mismatched entity type throws InvalidCastException instead of
        // yielding null.
        return (SituazioneContoLavoroEntity)this.mEntity;
      }
    }

    /// <summary>
    /// Campo di controllo dell'articolo
    /// </summary>
    public CodeControlDescriptor Articolo { get; protected set; }

    /// <summary>
    /// Campo di controllo del terzista
    /// </summary>
    public CodeControlDescriptor IdAnagrafica { get; protected set; }

    /// <summary>
    /// Inizializzazione della manager
    /// </summary>
    public override void OnInit()
    {
      base.OnInit();
      // OnDataChanged uses this command's AlbeTor to find the financial year, so it must be
      // created here before any data change arrives.
      this.mServerCommand = this.CreateCommand<ReportCommand>();

      // Articolo and IdAnagrafica are dereferenced here, so they must already be assigned when
      // OnInit runs.
      this.Articolo.ViewName = "AnagraficaArticoli";
      this.Articolo.BrowserFilter = this.CodiceArticolo_BrowserFilter;
      this.IdAnagrafica.ViewName = "AnagraficaTerzisti";
      this.IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
    }

    /// <summary>
    /// Eseguita alla fine del caricamento dei dati
    /// </summary>
    protected override void OnDataLoaded()
    {
      base.OnDataLoaded();

      // The warning repeats on every load and every change of DataRegistrazione for as long as the
      // flag stays true.
      this.CheckMagazzinoDaAggiornare();
    }

    /// <summary>
    /// È eseguita quando il valore di una proprietà è stato modificato
    /// </summary>
    /// <param name="e">Argomenti dell'evento</param>
    protected override void OnDataChanged(DataChangedEventArgs e)
    {
      base.OnDataChanged(e);

      if (e.Property == "DataRegistrazione")
      {
        //Ricalcolo l'esercizio e il relativo periodo
        Esercizio esercizio = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, this.Entity.DataRegistrazione);
        // SetEsercizio runs before the check, so the check sees the entity with the new date's
        // financial year already set.
        this.Entity.SetEsercizio(esercizio);

        //Verifico se è necessario aggiornare il magazzino
        this.CheckMagazzinoDaAggiornare();
      }
    }

    /// <summary>
    /// Filtra la lista della ricerca
    /// È possibile passare dei filtri al lato server
    /// </summary>
    /// <param name="arg">Argomenti dell'evento</param>
    private void CodiceArticolo_BrowserFilter(BrowserFilterArg arg)
    {
      // Only articles whose NoMagazzino is false are listed in the browser.
      arg.Filters.ForceWherePattern = "NoMagazzino";
      arg.Filters.Add(new DataParameter("NoMagazzino", "NoMagazzino", null, DataType.Boolean, Operator.Equal, false));
    }

    /// <summary>
    /// Verifica se il magazzino necessita di essere aggiornato e mostra i messaggi opportuni
    /// </summary>
    private void CheckMagazzinoDaAggiornare()
    {
      if (this.Entity.MagazzinoDaAggiornare)
      {
        //Mostro un avviso
        MessageList lsMessage = new MessageList();
        lsMessage.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Warning));
        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), lsMessage);
      }
    }
  }
}
