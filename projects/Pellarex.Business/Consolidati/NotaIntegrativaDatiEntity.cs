using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
  /// <summary>
  /// Entity di tipo Card per la gestione della tabella NotaIntegrativaDati
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class NotaIntegrativaDatiEntity : AbstractCardEntity
  {
    #region Definizioni
    /// <summary>
    /// Variabile di appoggio per la propietà IdNIDati
    /// </summary>
    private int mIdNIDati;

    /// <summary>
    /// Variabile di appoggio per la propietà IdTabellaNotaIntegrativa
    /// </summary>
    private int mIdTabellaNotaIntegrativa;

    /// <summary>
    /// Variabile di appoggio per la propietà Azienda
    /// </summary>
    private string mAzienda;

    /// <summary>
    /// Variabile di appoggio per la propietà Periodo
    /// </summary>
    private string mPeriodo;
    #endregion

    #region Costructors
    /// <summary>
    /// Costruttore di default di NotaIntegrativaDatiEntity
    /// </summary>
    public NotaIntegrativaDatiEntity()
    {
      // Creates an empty table at once so members that read NotaIntegrativaTabelleEDI do not start
      // from null; RigheNotaIntegrativaDati is not created here.
      NotaIntegrativaTabelleEDI = new NotaIntegrativaTabelle();
    }

    #endregion

    #region Properties

    /// <summary>
    /// CodAzienda
    /// </summary>
    [DataMember]
    [Column(Name = "CodAzienda")]
    [Required]
    public string Azienda
    {
      get
      {
        return mAzienda;
      }
      set
      {
        if (mAzienda != value)
        {
          RaiseNotifyPropertyChanging("Azienda");
          mAzienda = value;
          RaiseNotifyPropertyChanged("Azienda");
        }
      }
    }

    /// <summary>
    /// IdNIDati
    /// </summary>
    [DataMember]
    [Column(Name = "IdNIDati")]
    public int IdNIDati
    {
      get
      {
        return mIdNIDati;
      }
      set
      {
        if (mIdNIDati != value)
        {
          RaiseNotifyPropertyChanging("IdNIDati");
          mIdNIDati = value;
          RaiseNotifyPropertyChanged("IdNIDati");
        }
      }
    }

    /// <summary>
    /// Rappresenta la tabella in uso per stampare la nota
    /// </summary>
    [DataMember]
    [Column(Name = "IdNITabella")]
    [Required]
    public int IdTabellaNotaIntegrativa
    {
      get
      {
        return mIdTabellaNotaIntegrativa;
      }
      set
      {
        if (mIdTabellaNotaIntegrativa != value)
        {
          RaiseNotifyPropertyChanging("IdTabellaNotaIntegrativa");
          mIdTabellaNotaIntegrativa = value;
          RaiseNotifyPropertyChanged("IdTabellaNotaIntegrativa");
        }
      }
    }

    /// <summary>
    /// Proprietà che gestisce le informazioni di ciascuna riga della tabella
    /// </summary>
    [DataMember]
    public NotaIntegrativaTabelle NotaIntegrativaTabelleEDI { get; set; }

    /// <summary>
    /// Periodo
    /// </summary>
    [DataMember]
    [Column(Name = "CodPeriodo")]
    [Required]
    public string Periodo
    {
      get
      {
        return mPeriodo;
      }
      set
      {
        if (mPeriodo != value)
        {
          RaiseNotifyPropertyChanging("Periodo");
          mPeriodo = value;
          RaiseNotifyPropertyChanged("Periodo");
        }
      }
    }

    /// <summary>
    /// Collection delle righe di NotaIntegrativaDatiEntity
    /// </summary>
    [DataMember]
    public ObservableSlave1N<RigaNotaIntegrativaDatiEntity> RigheNotaIntegrativaDati { get; set; }
    #endregion

    #region Methods
    /// <summary>
    /// Serve per calcolare i totali di una riga
    /// </summary>
    /// <param name="riga"></param>
    public void CalcolaTotaliRiga(RigaNotaIntegrativaDatiEntity riga)
    {
      // The total is rebuilt from zero on every call, so calling it again never accumulates.
      riga.Totale = 0;
      // Sums columns 1 to Count-1 only. The last column is left out of the total and is compared
      // against it below.
      for (int i = 1; i < NotaIntegrativaTabelleEDI.TipoTabellaEDI.Righe.Count(); i++)
      {
        // Each column is added with its own sign from the table type. Every number from 1 to
        // Count-1 must have a matching row definition, or SegnoColonna finds nothing.
        riga.Totale = riga.Totale + ValoreColonna(riga, i);
      }
      // Example with 3 columns: Importo1=100 with sign 1 and Importo2=30 with sign -1 give Totale
      // 70. If Importo3=80, Differenza is 80-70=10.
      riga.Differenza = ValoreUltimaColonna(riga) - riga.Totale;
    }

    /// <summary>
    /// Servizio di validazione della card
    /// </summary>
    /// <param name="messageList"></param>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    /// <summary>
    /// Ritorna il segno da utilizzare per il calcolo di una determinata colonna
    /// </summary>
    /// <param name="nrColonna"></param>
    /// <returns></returns>
    public int SegnoColonna(int nrColonna)
    {
      // The Segno enum value is used as a multiplier exactly as it stands.
      return (int)NotaIntegrativaTabelleEDI.TipoTabellaEDI.Righe.FirstOrDefault(a => a.NrRiga == nrColonna).Segno;
    }

    /// <summary>
    /// Serve per impostare su tutte le righe il valore della tabella selezionata
    /// </summary>
    /// <param name="notaIntegrativaTabelle"></param>
    /// <param name="applicaNuovo"></param>
    public void SetTabella(NotaIntegrativaTabelle notaIntegrativaTabelle, bool applicaNuovo)
    {
      // The table is replaced even when applicaNuovo is false; the existing rows are then kept as
      // they are.
      NotaIntegrativaTabelleEDI = notaIntegrativaTabelle;

      if (applicaNuovo)
      {
        // Serve per eliminare le righe della tabella già caricate sulla griglia
        for (int i = RigheNotaIntegrativaDati.Count() - 1; i >= 0; i--)
        {
          // Removes from the end so the indexes of rows not yet removed do not shift.
          RigheNotaIntegrativaDati.Remove(RigheNotaIntegrativaDati[i]);
        }
        // Aggiunge le righe sulla griglia utilizzando la riga della tabella
        foreach (RigaNotaIntegrativaTabelle rigaTbl in notaIntegrativaTabelle.Righe)
        {
          // Only Importo1 is zeroed; the other amounts keep whatever CreateRow gives them.
          RigaNotaIntegrativaDatiEntity riga = RigheNotaIntegrativaDati.CreateRow();
          riga.Descrizione = rigaTbl.Descrizione;
          riga.IdNITabellaRiga = rigaTbl.IdRiga;
          riga.Importo1 = 0;
          RigheNotaIntegrativaDati.Add(riga);
        }
      }
    }

    /// <summary>
    /// Imposta i valori presenti dentro notaIntegrativaTabelle
    /// </summary>
    /// <param name="notaIntegrativaTabelle"></param>
    public void SetValoriTabella(NotaIntegrativaTabelle notaIntegrativaTabelle)
    {
      // Only the first Valori column and the first Saldo column are filled. Any further columns of
      // the same kind are ignored.
      RigaTipoTabelle colonna1 = notaIntegrativaTabelle.TipoTabellaEDI.Righe.FirstOrDefault(a => a.TipoColonna == TipoColonnaNotaIntegrativa.Valori);
      RigaTipoTabelle colonna2 = notaIntegrativaTabelle.TipoTabellaEDI.Righe.FirstOrDefault(a => a.TipoColonna == TipoColonnaNotaIntegrativa.Saldo);
      int nrColonna1 = 0;
      int nrColonna2 = 0;
      string colonna1Descrizione = null;
      string colonna2Descrizione = null;

      if (colonna1 != null)
      {
        nrColonna1 = colonna1.NrRiga;
        // The field name follows the column number, so NrRiga 3 gives "Importo3".
        colonna1Descrizione = "Importo" + nrColonna1;
      }
      if (colonna2 != null)
      {
        nrColonna2 = colonna2.NrRiga;
        colonna2Descrizione = "Importo" + nrColonna2;
      }

      foreach (NotaIntegrativaValoriTabelle righeValori in notaIntegrativaTabelle.RigheValori)
      {
        // Every NrRiga in RigheValori must match a row already on the grid.
        RigaNotaIntegrativaDatiEntity righeNota = RigheNotaIntegrativaDati.FirstOrDefault(a => a.NrRiga == righeValori.NrRiga);
        // Zero means no column was found, so a column numbered 0 would also be skipped.
        if (nrColonna1 != 0)
        {
          // The Valori column receives the previous period's balance, and the Saldo column below
          // receives the current one.
          righeNota.Fields[colonna1Descrizione] = righeValori.SaldoEsPrecedente;
        }
        if (nrColonna2 != 0)
        {
          righeNota.Fields[colonna2Descrizione] = righeValori.SaldoEsCorrente;
        }
      }
    }

    /// <summary>
    /// Ritorna il valore del campo in esame con il segno indicato nella tabella
    /// </summary>
    /// <param name="nrColonna"></param>
    /// <returns>Valore moltiplicato per il segno della colonna</returns>
    public decimal ValoreColonna(RigaNotaIntegrativaDatiEntity riga, int nrColonna)
    {
      // For example, column 2 reads field "Importo2" and multiplies it by that column's sign.
      string importo = "Importo" + nrColonna;
      return riga.Field<decimal>(importo) * SegnoColonna(nrColonna);
    }

    /// <summary>
    /// Ritorna il valore dell'ultima colonna della riga
    /// </summary>
    /// <returns></returns>
    public decimal ValoreUltimaColonna(RigaNotaIntegrativaDatiEntity riga)
    {
      // Assumes the last column is numbered as the count of definitions. With 4 definitions it
      // reads "Importo4", and without any sign.
      int nrCol = NotaIntegrativaTabelleEDI.TipoTabellaEDI.Righe.Count();
      string importo = "Importo" + nrCol;
      return riga.Field<decimal>(importo);
    }
    #endregion
  }
}
