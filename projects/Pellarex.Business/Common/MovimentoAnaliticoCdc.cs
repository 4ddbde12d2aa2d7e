using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class MovimentoAnaliticoCdc : AbstractUpdatableEntity
  {
    /// <summary>
    /// Starts with an empty header and row list so both calculations can run on a new instance.
    /// DataContractSerializer skips this constructor, so a payload without MACdc01 or MACdc02
    /// leaves Testa or Righe null, and both methods then throw.
    /// </summary>
    public MovimentoAnaliticoCdc()
    {
      Testa = new TestaMovimentoAnaliticoCdcCollegatoEntity();
      Righe = new ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity>();
    }

    #region Campi
    private TestaMovimentoAnaliticoCdcCollegatoEntity mTesta;
    [DataMember(Name = "MACdc01")]
    public TestaMovimentoAnaliticoCdcCollegatoEntity Testa
    {
      get { return mTesta; }
      set
      {
        if (mTesta != value)
        {
          RaiseNotifyPropertyChanging("Testa");
          mTesta = value;
          RaiseNotifyPropertyChanged("Testa");
        }
      }
    }

    private ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> mRighe;
    [DataMember(Name = "MACdc02")]
    public ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> Righe
    {
      get { return mRighe; }
      set
      {
        if (mRighe != value)
        {
          RaiseNotifyPropertyChanging("Righe");
          mRighe = value;
          RaiseNotifyPropertyChanged("Righe");
        }
      }
    }
    #endregion

    /// <summary>
    /// TotaleImportoVB is made positive first, so ScostamentoVB is always a difference of
    /// magnitudes. Example with ANASegueCOGE true: TotaleImportoVB -500 and rows with CostoVB 300
    /// and RicavoVB 100 give MovimentoVB 200 and ScostamentoVB 300.
    /// </summary>
    public void CalcoloTotaleMovimento(bool ANASegueCOGE)
    {
      // Totale importo VB COGE positivo
      Testa.TotaleImportoVB = Math.Abs(Testa.TotaleImportoVB);

      // CALCOLO TOTALE MOVIMENTO VB
      if (ANASegueCOGE)
      {
        // se la base dati segue la coge gli importi vengono visualizzati con il segno del conto di contropartita, e nel calcolo va tolto il segno a uno dei tipi di importo
        Testa.MovimentoVB = Math.Abs(Righe.Sum(r => r.CostoVB - r.RicavoVB));
      }
      else
      {
        Testa.MovimentoVB = Righe.Sum(r => r.CostoVB + r.RicavoVB);
      }

      // CALCOLO SCOSTAMENTO
      Testa.ScostamentoVB = Testa.TotaleImportoVB - Math.Abs(Testa.MovimentoVB);
    }

    /// <summary>
    /// The last row takes 100 minus the rounded others, so the total is exactly 100. Three rows of
    /// 100 on a total of 300 get 33.33, 33.33 and 33.34. TotaleImportoVB is the divisor and must be
    /// non-zero whenever the rows are.
    /// </summary>
    public void RicalcolaPercentualiRighe()
    {
      int nrRighe = Righe.Count();

      // With no rows, rows summing to zero or a zero total, every percentage is left as it was.
      if (Righe.Sum(r => r.CostoVB + r.RicavoVB) == 0 || Testa.TotaleImportoVB == 0) return;

      decimal perc = 100;
      RigaMovimentoAnaliticoCdcCollegatoEntity riga = null;
      for (int i = 0; i < nrRighe - 1; i++)
      {
        riga = Righe.ElementAt(i);
        riga.Percentuale = Math.Round(100 * (riga.CostoVB + riga.RicavoVB) / Testa.TotaleImportoVB, 2, MidpointRounding.AwayFromZero);
        perc -= riga.Percentuale;
      }

      // If any row has a zero amount, the last row keeps its previous percentage.
      if (Righe.FirstOrDefault(r => r.CostoVB + r.RicavoVB == 0) == null)
      {
        riga = Righe.ElementAt(nrRighe - 1);
        riga.Percentuale = perc;
      }
    }
  }
}
