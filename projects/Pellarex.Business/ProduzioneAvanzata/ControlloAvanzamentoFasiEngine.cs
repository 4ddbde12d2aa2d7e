/*
 * Loads a modal entity and adds the phase-progress rows recorded against one production document
 * line. Read runs the base Read first, which supplies mEntity, and only then reads through the
 * Entity cast. LeggiAvanzamentoFasi runs a parameterised query on PRDDocAvanzamentoFasi, filtered
 * by document id and line id, and the data layer maps the rows into an ObservableList.
 */
using Pellarex.EstroAF; // GenericParamEntity; AbstractModalEntity; ObservableList; DataDBFactory; DataDB; DataParameters; DataParameter; DataType
using Pellarex.EstroAF.Engines; // ModalEngineBase

using System.Text;

namespace Pellarex.ProduzioneAvanzata

{

  public class ControlloAvanzamentoFasiEngine : ModalEngineBase
  {
    protected ControlloAvanzamentoFasiEngine(string itemName) : base(itemName)
    {
    }

    //Entità
    public ControlloAvanzamentoFasiEntity Entity
    {
      get { return mEntity as ControlloAvanzamentoFasiEntity; }
    }


    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);

      //Leggo l'avanzamento delle fasi
      ControlloAvanzamentoFasiParamEntity paramAvanzamento = param as ControlloAvanzamentoFasiParamEntity;
      // Any other parameter type leaves AvanzamentoFasi as the base Read left it.
      if (paramAvanzamento != null)
      {
        Entity.AvanzamentoFasi = LeggiAvanzamentoFasi(paramAvanzamento);
      }

      return Entity;
    }

    private ObservableList<RigaControlloAvanzamentoFasi> LeggiAvanzamentoFasi(ControlloAvanzamentoFasiParamEntity parametri)
    {
      StringBuilder sql = new StringBuilder();

      DataDB dataDb = DataDBFactory.DBCreate();

      DataParameters dataParams = new DataParameters();
      // Both ids go in as Int parameters rather than being concatenated into the SQL text.
      dataParams.Add(new DataParameter("@IdDoc", DataType.Int, parametri.IdDocumento));
      dataParams.Add(new DataParameter("@IdRiga", DataType.Int, parametri.IdRiga));


      sql.Append("SELECT AF.IdFeedBack, AF.DataReg, T.NumeroDocumento, AF.CodCausale, F.Descrizione, ");
      sql.Append("AF.CodCentro, AF.CodMacchina, AF.CodOperaio, AF.TempoLavorazione, AF.Qta, ");
      sql.Append("CT.IdMovCommessa ");
      sql.Append("FROM PRDDocAvanzamentoFasi AF ");
      sql.Append("LEFT JOIN PRDDocTeste T ON T.IdDoc = AF.IdDocLink ");
      sql.Append("LEFT JOIN PRDDocFasi F ON F.IdDoc = AF.IdDocLink AND F.IdRiga = AF.IdRigaLink ");
      // Progress rows with no job-movement head of type 94 for the same feedback id are still
      // returned, with IdMovCommessa null.
      sql.Append("LEFT JOIN ANAMovCommessaTeste CT ON(CT.IdDoc = AF.IdFeedback AND CT.TipoDocumento = 94) ");
      sql.Append("WHERE AF.IdDocLink = @IdDoc AND AF.IdRigaLink = @IdRiga ");


      return dataDb.ExecuteRead<ObservableList<RigaControlloAvanzamentoFasi>>(sql.ToString(), dataParams);
    }
  }

}
