/*
 * Holds one analytic commessa movement linked to another document, the parameters that can rebuild
 * it, and checks on its rows. MovimentoAnaliticoCollegato carries a header (Testa) and rows
 * (Righe); validation, splitting and clearing all read or rewrite that object. Row operations also
 * change the header: splitting marks the movement manual, and clearing resets the moved amount and
 * the deviation. Regeneration replaces the whole movement with a new one built by Parametri.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Linq;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class MovimentoAnaliticoComEntity : AbstractModalEntity
	{
    private MovimentoAnaliticoCom mMovimentoAnaliticoCollegato;

    public MovimentoAnaliticoComEntity() : base() 
    {    
      // Starts with an empty movement, so MovimentoAnaliticoCollegato is not null right after
      // construction.
      MovimentoAnaliticoCollegato = new MovimentoAnaliticoCom();
    }

    [DataMember]
    public MovimentoAnaliticoCom MovimentoAnaliticoCollegato
    {
      get { return mMovimentoAnaliticoCollegato; }
      // Notifications fire only when a different instance is assigned; assigning the same
      // reference does nothing.
      set
      {
        if (mMovimentoAnaliticoCollegato != value)
        {
          RaiseNotifyPropertyChanging(nameof(this.MovimentoAnaliticoCollegato));
          mMovimentoAnaliticoCollegato = value;
          RaiseNotifyPropertyChanged(nameof(this.MovimentoAnaliticoCollegato));
        }
      }
    }

    [DataMember]
    public ParametriMovimentiAnaliticiComEntity Parametri { get; set; }

    [DataMember]
    public bool AbilitaGestioneDateValidita { get; set; }

    /// <summary>
    /// Can be set from outside only through SetParametriAziendaAnaliticaEDI, yet it is still
    /// serialized as a data member.
    /// </summary>
    [DataMember]
    public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; protected set; }

    #region Validation

    protected override void OnIsValid(MessageList messageList)
    {
      base.OnIsValid(messageList);

      // Each flag records that its message is already in the list, so each problem is reported
      // once however many rows have it.
      bool buttaVerificheCommessa = false;
      bool buttaVerificheContoAnalitico = false;

      foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in MovimentoAnaliticoCollegato.Righe)
      {
        // Once both messages are in, no row can add more, so the scan stops. Example: row 1 lacks
        // only the commessa and row 2 lacks only the analytic account; after row 2 both flags are
        // true and the loop ends at row 3.
        if (buttaVerificheCommessa && buttaVerificheContoAnalitico)
          break;

        if (!buttaVerificheCommessa)
        {
          if (string.IsNullOrWhiteSpace(riga.CodCommessa))
          {
            messageList.Add(new MessageItem("Esistono righe per le quali non è stata definita la Commessa"));
            buttaVerificheCommessa = true;
          }
        }

        // This if has no braces, so it governs the whole if block that follows.
        if (!buttaVerificheContoAnalitico)

          if (string.IsNullOrWhiteSpace(riga.ContoAnalitico))
          {
            messageList.Add(new MessageItem("Esistono righe per le quali non è stato definito il Conto Analitico"));
            buttaVerificheContoAnalitico = true;
          }
          
      }
    }
    #endregion Validation

    #region Metodi

    public void SetParametriAziendaAnaliticaEDI(ParametriAziendaAnalitica parametriAziendaAnaliticaEDI)
    {
      this.ParametriAziendaAnaliticaEDI = parametriAziendaAnaliticaEDI;
    }
    /// <summary>
    /// The new row copies the source fields unchanged, including Ore, Quantita and CostoUnitario,
    /// so both rows carry the same amounts after the call.
    /// </summary>
    public void SplitRigaMovimento(RigaMovimentoAnaliticoComCollegatoEntity rigaDaSplittare)
    {
      MovimentoAnaliticoCollegato.Testa.MovimentoManuale = true;

      // Max throws on an empty Righe, so at least one row must exist. Example: rows numbered 1, 2
      // and 5 give 6 for the new row, whatever the gaps.
      int newNrRiga = MovimentoAnaliticoCollegato.Righe.Max(r => r.NrRiga) + 1;

      RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoNew =  MovimentoAnaliticoCollegato.Righe.CreateRow();
      rigaMovimentoNew.Articolo = rigaDaSplittare.Articolo;
      rigaMovimentoNew.CategoriaMerceologica = rigaDaSplittare.CategoriaMerceologica;
      rigaMovimentoNew.CodCommessa = rigaDaSplittare.CodCommessa;
      rigaMovimentoNew.ContoAnalitico = rigaDaSplittare.ContoAnalitico;
      rigaMovimentoNew.DescrizioneContoAnalitico = rigaDaSplittare.DescrizioneContoAnalitico;
      rigaMovimentoNew.CodCommessa = rigaDaSplittare.CodCommessa;
      rigaMovimentoNew.CodLineaProdotto = rigaDaSplittare.CodLineaProdotto;
      rigaMovimentoNew.CodSottoCommessa = rigaDaSplittare.CodSottoCommessa;
      rigaMovimentoNew.CodUnitaBusiness = rigaDaSplittare.CodUnitaBusiness;
      rigaMovimentoNew.CodUnitaMisura = rigaDaSplittare.CodUnitaMisura;
      rigaMovimentoNew.Commento = rigaDaSplittare.Commento;
      rigaMovimentoNew.IdMovCommessa = rigaDaSplittare.IdMovCommessa;
      rigaMovimentoNew.LavorazioneEsterna = rigaDaSplittare.LavorazioneEsterna;
      rigaMovimentoNew.LavorazioneInterna = rigaDaSplittare.LavorazioneInterna;
      rigaMovimentoNew.LinkIdRigaPrimaNota = rigaDaSplittare.LinkIdRigaPrimaNota;
      rigaMovimentoNew.LinkNrRigaPrimaNota = rigaDaSplittare.LinkNrRigaPrimaNota;
      rigaMovimentoNew.Macchina = rigaDaSplittare.Macchina;
      rigaMovimentoNew.NrRiga = newNrRiga;
      rigaMovimentoNew.Operaio = rigaDaSplittare.Operaio;
      rigaMovimentoNew.Ore = rigaDaSplittare.Ore;
      rigaMovimentoNew.Quantita = rigaDaSplittare.Quantita;
      rigaMovimentoNew.Ruolo = rigaDaSplittare.Ruolo;
      rigaMovimentoNew.LinkIdRiga = rigaDaSplittare.LinkIdRiga;
      rigaMovimentoNew.LinkNrRiga = rigaDaSplittare.LinkNrRiga;
      rigaMovimentoNew.DescrizioneLinkIdRiga = rigaDaSplittare.DescrizioneLinkIdRiga;
      rigaMovimentoNew.DataCompetenza = rigaDaSplittare.DataCompetenza;
      rigaMovimentoNew.CostoUnitario = rigaDaSplittare.CostoUnitario;
      rigaMovimentoNew.CausaleAnalitica = rigaDaSplittare.CausaleAnalitica;
      rigaMovimentoNew.TipoMovimento = rigaDaSplittare.TipoMovimento;

      // The copy is appended at the end of Righe, not placed next to the source row.
      MovimentoAnaliticoCollegato.Righe.Add(rigaMovimentoNew);
    }

    public void CancellaRigheMovimento()
    {
      // A new list is assigned instead of clearing the old one, so code still holding the old list
      // keeps its rows.
      MovimentoAnaliticoCollegato.Righe = new ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>();
      MovimentoAnaliticoCollegato.Testa.MovimentoVB = decimal.Zero;
      // With no rows nothing is moved, so the whole total becomes the deviation: a total of 1000
      // gives MovimentoVB 0 and ScostamentoVB 1000.
      MovimentoAnaliticoCollegato.Testa.ScostamentoVB = MovimentoAnaliticoCollegato.Testa.TotaleImportoVB;
    }

    public void CancellaRigeneraMovimento()
    {
      // Drops the current header and rows for the movement built by Parametri, which must be set.
      // It goes through the property setter, so notifications fire when the returned instance
      // differs.
      MovimentoAnaliticoCollegato = Parametri.GeneraMovimentoAnalitico(false);
    }

    #endregion Metodi
  }
}
