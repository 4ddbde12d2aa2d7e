/*
 * Exchanges data with an external finance system through files in a configured interchange folder.
 * Read copies the company accounting parameters onto the entity. Action then runs either
 * "CheckDati", which reports configuration and file state to the caller, or "Execute", which
 * optionally exports master data and open items, stamps the export dates and imports movement
 * lines into accounting entries. The import groups consecutive lines that share an entry
 * identifier into one entry, saving each group when the identifier changes and once more at the
 * end. Shared fields hold the entry being built, the current line, pending split-payment totals
 * and the distinta state, so the helpers depend on the order in which ImportaMovimenti calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Contabilita;
using Pellarex.Vendite;
using Pellarex.Distinte;
using System.Net.Http;
using Newtonsoft.Json;
using Pellarex.Cespiti;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using System.Net.Http.Headers;

namespace Pellarex.Servizi
{
  public partial class FlussiDocFinanceEngine : ActionViewEngineBase
  {
    private const string SEPARATORE = ";";

    /// <summary>
    /// Lives in the interchange folder; when ElaboraScarti is set, PreparaPercorsiLog copies it to
    /// the temp folder so its lines are imported instead of the movement file.
    /// </summary>
    private const string NOME_FILE_SCARTI = "Scarti.txt";

    /// <summary>
    /// Deleted at the start of each import; Action returns its lines only when mGeneratoFileLog is
    /// set.
    /// </summary>
    private const string NOME_FILE_LOG = "Log.txt";

    private const string DIR_BACKUP_LOG = "BACKUP_LOG";
    private const string DIR_BACKUP_SCARTI = "BACKUP_SCARTI";

    protected PrimaNotaContabileEntity mPrimaNotaContabileEntity;
    protected DistinteEffettiEntity mDistintaEffettiEntity;
    protected PrimeNoteContabiliEngine mPrimaNotaContabileEngine;
    protected DistinteEffettiEngine mDistintaEngine;
    /// <summary>
    /// Decides whether AddRigaSplitPayment posts the pending tax on the Dare side (Positivo) or on
    /// the Avere side (any other value).
    /// </summary>
    protected Segno mSegnoSplitPayment;
    /// <summary>
    /// Pending split-payment tax in base currency; a non-zero value after AddRiga triggers
    /// AddRigaSplitPayment, which posts it and resets both totals to zero.
    /// </summary>
    private decimal mTotaleImpostaSPVB;
    private decimal mTotaleImpostaSP;
    protected bool mDistintaEffetti;
    /// <summary>
    /// CheckDistinta sets this to true for the opening line of an entry, and each further line of
    /// the same entry resets it to false, so only the opening line carries the flag.
    /// </summary>
    protected bool mNonConsiderareRigaInDistinta;
    protected decimal mImportoConRitenuta;

    private MessageList mMessageList = new MessageList();
    private string[] mContenutoLog;

    /// <summary>
    /// Action adds the log contents to the result only when this is true after the import.
    /// </summary>
    protected bool mGeneratoFileLog;
    /// <summary>
    /// Raw line being processed; it is assigned before the parameterless helpers such as
    /// GetIdentificativoPN are called.
    /// </summary>
    protected string mRigaMovimento = string.Empty;
    /// <summary>
    /// Filled only when the Scadenze module is licensed; otherwise it stays null.
    /// </summary>
    private List<PianoDeiConti> mContiPatrimonialiGestitiScadenze;

    protected FlussiDocFinanceEngine(string itemName)
      : base(itemName)
    { }

    protected FlussiDocFinanceEntity Entity
    {
      get { return mEntity as FlussiDocFinanceEntity; }
    }

    /// <summary>
    /// LeggiParametriAzienda writes into Entity, so it runs after base.Read; parameters are
    /// reloaded on every Read.
    /// </summary>
    protected override AbstractActionViewEntity Read(GenericParamEntity param)
    {
      base.Read(param);

      LeggiParametriAzienda();

      return Entity;
    }
    /// <summary>
    /// Any action name other than "Execute" or "CheckDati" returns an empty ResultEntity.
    /// </summary>
    protected override ResultEntity Action(string actionName)
    {
      ResultEntity result = new ResultEntity();

      switch (actionName)
      {

        case "Execute":

          if (Entity.PianoDeiConti || Entity.AnagraficaClienti || Entity.AnagraficaFornitori)
          {
            EstraiTracciatoAnagrafiche();
          }

          if (Entity.ScadenzeAperte)
          {
            EstraiTracciatoScadenze();
          }

          // Runs on every Execute but changes only the dates whose export flags are set.
          AggiornaDateUltimaExp();

          if (Entity.ImportaMovimenti)
          {
            ImportaMovimenti();
            if (mGeneratoFileLog)
            {
              // The log is read back from the interchange folder, where the import wrote it, and
              // returned as an array of lines.
              result.Data.Add("ContenutoLog", File.ReadAllLines(Path.Combine(Entity.PathInterscambio, NOME_FILE_LOG)));
            }
          }

          // The coge year and return number are read after the import, so they reflect any update
          // AggiornaRitornoCoge made.
          result.Data.Add("GeneratoFileLog", mGeneratoFileLog);
          result.Data.Add("AnnoCogeUltimaImp", Entity.AnnoCogeUltimaImp);
          result.Data.Add("UltimoRitornoCogeImportato", Entity.UltimoRitornoCogeImportato);

          break;
        case "CheckDati":
          CheckDati(result);
          break;
      }
      return result;
    }

    /// <summary>
    /// Copies the interchange settings, default ratings, financial items, cash-flow options and
    /// coge counters from the company parameters onto the entity.
    /// </summary>
    private void LeggiParametriAzienda()
    {
      ParametriAziendaContabili parAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor);
      Entity.PathInterscambio = parAziendaContabili.PathInterscambioDF;
      Entity.DataUltimaImportazioneAC = parAziendaContabili.DataUltimaExpClientiDF;
      Entity.DataUltimaImportazioneAF = parAziendaContabili.DataUltimaExpFornitoriDF;
      Entity.DataUltimaImportazionePDC = parAziendaContabili.DataUltimaExpPianoDeiContiDF;
      Entity.CodAzienda = parAziendaContabili.CodAziendaDF;
      Entity.NomeFileAnagrafiche = parAziendaContabili.NomeFileAnagraficheDF;
      Entity.NomeFileScadenziario = parAziendaContabili.NomeFileScadenziarioDF;
      Entity.NomeFileMovimenti = parAziendaContabili.NomeFileMovimentiDF;
      Entity.RatingDefaultClientiDF = parAziendaContabili.RatingDefaultClientiDF;
      Entity.RatingDefaultFornitoriDF = parAziendaContabili.RatingDefaultFornitoriDF;
      Entity.VoceFinanziariaDefaultClientiDF = parAziendaContabili.VoceFinanaziariaDefaultClientiDF;
      Entity.VoceFinanziariaDefaultFornitoriDF = parAziendaContabili.VoceFinanziariaDefaultFornitoriDF;
      Entity.PagamentoCashFlow = parAziendaContabili.PagamentoCashFlow;
      Entity.EscludiDaCashFlowDocPrimaDi = parAziendaContabili.EscludiDaCashFlowDocPrimaDi;
      Entity.UtenteLoginDF = parAziendaContabili.UtenteLoginDF;
      Entity.AnnoCogeUltimaImp = parAziendaContabili.AnnoCogeUltimaImpDF;
      Entity.UltimoRitornoCogeImportato = parAziendaContabili.RitornoCogeDF;
      Entity.TipologiaPagamentoAperture = parAziendaContabili.TipologiaPagamentoApertureDF;
      Entity.CodContoSplitPayment = parAziendaContabili.ContoIvaSplitPayment;
      // The base currency ISO code comes from a separate currency lookup, not from the accounting
      // parameters.
      Entity.CodIsoValutaBase = AlbeTorCommon.GetValuta(base.AlbeTor).CodiceIso;
      Entity.AbilitaDateValidita = parAziendaContabili.AbilitaGestioneDateValidita;
      Entity.PrecisioneCambio = parAziendaContabili.PrecisioneCambio;
      Entity.ProprietaPrimaNotaDF = parAziendaContabili.ProprietaPrimaNotaDF;
      Entity.NoteSuCommentoDF = parAziendaContabili.NoteSuCommentoDF;
    }

    private void CheckDati(ResultEntity result)
    {
      // If any of these five settings is blank, the result holds only CheckFailed=true and none of
      // the file checks below run.
      if (string.IsNullOrWhiteSpace(Entity.CodAzienda) ||
        string.IsNullOrWhiteSpace(Entity.PathInterscambio) ||
        string.IsNullOrWhiteSpace(Entity.NomeFileMovimenti) ||
        string.IsNullOrWhiteSpace(Entity.NomeFileAnagrafiche) ||
        string.IsNullOrWhiteSpace(Entity.NomeFileScadenziario)
        )
      {
        result.Data.Add("CheckFailed", true);
        return;
      }
      result.Data.Add("FileImportVuoto", FileImportVuoto());
      result.Data.Add("CheckFailed", false);
      result.Data.Add("EsisteFileImport", File.Exists(Path.Combine(Entity.PathInterscambio, Entity.NomeFileMovimenti)));
      result.Data.Add("EsisteFileScarti", File.Exists(Path.Combine(Entity.PathInterscambio, NOME_FILE_SCARTI)));
      result.Data.Add("PathInterscambioVuoto", Entity.PathInterscambio == string.Empty);
      result.Data.Add("PathInterscambioValido", Directory.Exists(Entity.PathInterscambio));
      // The numbering checks read the movement file only when movements are to be imported;
      // otherwise fixed values false and 0 are reported.
      if (Entity.ImportaMovimenti)
      {
        result.Data.Add("IncongruenzaNumerazioneFile", CheckIncongruenzaAnnoCoge());
        result.Data.Add("RitornoCogeFile", GetRitornoCogeRead());
      }
      else
      {
        result.Data.Add("IncongruenzaNumerazioneFile", false);
        result.Data.Add("RitornoCogeFile", 0);
      }
    }

    /// <summary>
    /// Applies only to the Importazione operation type, where both a missing file and a zero-length
    /// file count as empty; any other type reports false.
    /// </summary>
    private bool FileImportVuoto()
    {
      if (Entity.TipoOperazione == TipoOperazioneDocFinance.Importazione)
      {
        string nomeFileImportazione = Path.Combine(Entity.PathInterscambio, Entity.NomeFileMovimenti);
        if (!File.Exists(nomeFileImportazione))
          return true;
        if (new FileInfo(nomeFileImportazione).Length != 0)
          return false;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Takes the return number from the first line of the movement file; a missing or zero-length
    /// file yields 0.
    /// </summary>
    private int GetRitornoCogeRead()
    {
      string percorsoFileMovimenti = Path.Combine(Entity.PathInterscambio, Entity.NomeFileMovimenti);
      if (File.Exists(percorsoFileMovimenti))
      {
        string riga = string.Empty;
        if (new FileInfo(percorsoFileMovimenti).Length != 0)
          riga = File.ReadAllLines(percorsoFileMovimenti)[0];
        else return 0;
        return GetRitornoCoge(riga);
      }
      return 0;
    }

    /// <summary>
    /// Flags a gap only when the file's year equals the last imported year and its return number is
    /// not exactly the next one. Example: stored year Y and number 7; a file with Y and 9 gives
    /// true, Y and 8 gives false, and any other year gives false.
    /// </summary>
    private bool CheckIncongruenzaAnnoCoge()
    {
      string percorsoFileMovimenti = Path.Combine(Entity.PathInterscambio, Entity.NomeFileMovimenti);
      if (File.Exists(percorsoFileMovimenti))
      {
        string riga = string.Empty;
        if (new FileInfo(percorsoFileMovimenti).Length != 0)
          riga = File.ReadAllLines(percorsoFileMovimenti)[0];
        else
          return false;
        return Entity.AnnoCogeUltimaImp == GetAnnoCoge(riga) && GetRitornoCoge(riga) != Entity.UltimoRitornoCogeImportato + 1;
      }
      return false;
    }

    /// <summary>
    /// Fixed-width field: four characters starting at offset 243, trailing spaces trimmed; a line
    /// shorter than 247 characters or a non-numeric value throws.
    /// </summary>
    private int GetAnnoCoge(string riga)
    {
      return Int32.Parse(riga.Substring(243, 4).TrimEnd());
    }

    /// <summary>
    /// Four characters starting at offset 247, so the line needs at least 251 characters or
    /// Substring throws.
    /// </summary>
    private int GetRitornoCoge(string riga)
    {
      return Int32.Parse(riga.Substring(247, 4).TrimEnd());
    }

    private void AggiornaDateUltimaExp()
    {
      string comando = string.Empty;
      var db = DataDBFactory.DBCreate();
      DataParameters param = new DataParameters();
      // The stamp is the user's application date, and the same parameter object is reused for each
      // update below.
      param.Add(new DataParameter("@dataApp", DataType.Date, UserContext.Current.DataApplicazione));

      if (Entity.PianoDeiConti)
      {
        comando = "UPDATE STDParametriAziendaExt SET DataUltimaExpPianoDeiContiDF = @dataApp";
        db.ExecuteCommand(comando, param);
        Entity.DataUltimaImportazionePDC = UserContext.Current.DataApplicazione;
      }

      if (Entity.AnagraficaClienti)
      {
        comando = "UPDATE STDParametriAziendaExt SET DataUltimaExpClientiDF = @dataApp";
        db.ExecuteCommand(comando, param);
        Entity.DataUltimaImportazioneAC = UserContext.Current.DataApplicazione;
      }

      if (Entity.AnagraficaFornitori)
      {
        comando = "UPDATE STDParametriAziendaExt SET DataUltimaExpFornitoriDF = @dataApp";
        db.ExecuteCommand(comando, param);
        Entity.DataUltimaImportazioneAF = UserContext.Current.DataApplicazione;
      }
    }

    /// <summary>
    /// Both the module license and the company setting must be enabled; the parameters are fetched
    /// again on each call.
    /// </summary>
    private bool GestioneInfragruppo()
    {
      return LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) && AlbeTorCommon.GetParametriAziendaContabili(base.AlbeTor).GestisciPrimeNoteInfragruppo;
    }

    private void ImportaMovimenti()
    {
      string percorsoLog = Path.Combine(Entity.PathInterscambio, NOME_FILE_LOG);
      string percorsoScarti = Path.Combine(Entity.PathInterscambio, NOME_FILE_SCARTI);
      string percorsoImpoazione = Path.Combine(Entity.PathInterscambio, Entity.NomeFileMovimenti);

      string tempPath = Path.GetTempPath();
      // Must run before the lines are read, because in ElaboraScarti mode it places the copy of
      // the rejected lines in the temp folder.
      PreparaPercorsiLog(percorsoLog, percorsoScarti, tempPath);

      List<string> lst;
      if (Entity.ElaboraScarti)
      {
        lst = new List<string>(File.ReadAllLines(Path.Combine(tempPath, NOME_FILE_SCARTI)));
      }
      else
      {
        lst = new List<string>(File.ReadAllLines(percorsoImpoazione));
      }

      string idPN = string.Empty;
      string idPNPrecedente = string.Empty;
      string numeratoreAnnoPrecedente = string.Empty;

      // A single engine serves every entry in the file; the distinta engine exists only when the
      // Effetti module is licensed, the same condition CheckDistinta tests before using it.
      mPrimaNotaContabileEngine = CreateEngine<PrimeNoteContabiliEngine>("PrimeNoteContabili");
      if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
      {
        mDistintaEngine = CreateEngine<DistinteEffettiEngine>("DistintaEffetti");
      }

      List<string> righeGiaLavorate = new List<string>();

      if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
        RecuperaContiGestitiScadenze();

      // Blank lines are skipped and do not break the grouping of an entry.
      foreach (string riga in lst.Where(s => !string.IsNullOrWhiteSpace(s)))
      {
        mRigaMovimento = riga;
        idPN = GetIdentificativoPN();
        // An empty previous identifier means this is the first line, so an entry is opened without
        // saving anything.
        if (idPNPrecedente != "")
        {
          if (idPNPrecedente == idPN)
          {
            // Same identifier: the line joins the open entry and, being a follow-up line, is not
            // flagged for the distinta.
            mNonConsiderareRigaInDistinta = false;
            AddRiga(mPrimaNotaContabileEntity, riga);
            righeGiaLavorate.Add(riga);
            if (mTotaleImpostaSPVB != 0)
            {
              int idCliFor = GetIdAnagrafica();
              AddRigaSplitPayment(mPrimaNotaContabileEntity, idCliFor);
            }
          }
          else
          {
            // Identifier changed: the previous entry is saved with its own numerator before the
            // shared state is rebuilt from the new line. Example: identifiers A, A, B give entry A
            // from the first two lines, saved when B arrives; B is saved by the final call below.
            Salva(percorsoLog, percorsoScarti, idPNPrecedente, righeGiaLavorate, numeratoreAnnoPrecedente);
            CheckDistinta();
            numeratoreAnnoPrecedente = GetNumeratoreAnnoMovimento();
            CreaTestaEPrimaRigaPN(mPrimaNotaContabileEngine, riga);
            righeGiaLavorate.Add(riga);
          }
        }
        else
        {
          CheckDistinta();
          numeratoreAnnoPrecedente = GetNumeratoreAnnoMovimento();
          CreaTestaEPrimaRigaPN(mPrimaNotaContabileEngine, riga);
          righeGiaLavorate.Add(riga);

        }
        idPNPrecedente = idPN;
      }
      // Saves the last group; with no non-blank lines it is called with an empty identifier.
      Salva(percorsoLog, percorsoScarti, idPNPrecedente, righeGiaLavorate, numeratoreAnnoPrecedente);
      // The movement file is deleted only on a normal import; rejected-line reprocessing leaves it
      // in place.
      if (!Entity.ElaboraScarti)
      {
        if (File.Exists(percorsoImpoazione))
        {
          File.Delete(percorsoImpoazione);
        }
      }
      if (!Entity.ElaboraScarti)
      {
        // Runs only on a normal import, so reprocessing rejected lines never advances the stored
        // coge counters.
        AggiornaRitornoCoge();
      }
      // Reset so the next Execute reads the movement file again unless the caller sets the flag
      // anew.
      Entity.ElaboraScarti = false;
    }

    private void RecuperaContiGestitiScadenze()
    {
      string sqlContiPatrimoniali = GetQueryPianoDeiConti(Entity.DataUltimaImportazionePDC, true);
      var db = DataDBFactory.DBCreate();
      mContiPatrimonialiGestitiScadenze = db.ExecuteRead<List<PianoDeiConti>>(sqlContiPatrimoniali);
    }

    /// <summary>
    /// Merges into an existing row with the split-payment account, the same customer or supplier
    /// and a non-zero amount on the side matching mSegnoSplitPayment, otherwise appends a new row.
    /// Example: pending 10 then 5 for the same customer with Positivo gives one row with Dare 15.
    /// </summary>
    private void AddRigaSplitPayment(PrimaNotaContabileEntity mPrimaNotaContabileEntity, int idCliFor)
    {
      if (mTotaleImpostaSPVB == 0)
        return;

      PrimaNotaRigaContabile spV = mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().
                                                                    FirstOrDefault((PrimaNotaRigaContabile a) => a.CodiceConto == Entity.CodContoSplitPayment &&
                                                                                                                                a.IdCliForSplitPayment == idCliFor &&
                                                                                                                                ((mSegnoSplitPayment == Segno.Negativo && a.ImportoAvereVB != 0) ||
                                                                                                                                (mSegnoSplitPayment == Segno.Positivo && a.ImportoDareVB != 0)));
      if (spV == null)
      {
        spV = (PrimaNotaRigaContabile)mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
        mPrimaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(spV);
      }

      // Account, analytics and blocking date are reassigned even on a reused row.
      spV.CodiceConto = Entity.CodContoSplitPayment;
      PianoDeiConti pianoDeiContiInfo = AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, spV.CodiceConto);
      spV.SetInfoAnalitica(pianoDeiContiInfo, mPrimaNotaContabileEntity.GeneraMovimentoCommessa, mPrimaNotaContabileEntity.GeneraMovimentoCentroDiCosto);
      spV.DataBlocco = pianoDeiContiInfo.DataBlocco;
      spV.IdCliForSplitPayment = idCliFor;

      //Approfittiamo per gestire le righe in divisa
      ValorizzaDatiDivisaRigaContabile(spV);

      if (mSegnoSplitPayment == Segno.Positivo)
      {
        spV.ImportoDareVB += mTotaleImpostaSPVB;
        spV.ImportoDare += mTotaleImpostaSP;
      }
      else
      {
        spV.ImportoAvereVB += mTotaleImpostaSPVB;
        spV.ImportoAvere += mTotaleImpostaSP;
      }
      // Cleared so the same tax is not posted again by a later line.
      mTotaleImpostaSP = default(decimal);
      mTotaleImpostaSPVB = default(decimal);
    }

    /// <summary>
    /// Writes the year and return number to parameter record 1 and mirrors them on the entity; the
    /// database update happens only if the check passes with warnings off, while the entity values
    /// change either way.
    /// </summary>
    private void AggiornaRitornoCoge()
    {
      int annoCoge = GetAnnoCoge();
      int ritornoCoge = GetRitornoCoge();
      ParametriAziendaEngine parametriAziendaEngine = CreateEngine<ParametriAziendaEngine>("ParametriAzienda");
      ParametriAziendaEntity parametriAziendaEntity = parametriAziendaEngine.ExecuteRead<ParametriAziendaEntity>(1);
      parametriAziendaEntity.AltriDatiParametriAzienda.AnnoCogeUltimaImpDF = annoCoge;
      parametriAziendaEntity.AltriDatiParametriAzienda.UltimoRitornoCogeImportatoDF = ritornoCoge;
      Entity.AnnoCogeUltimaImp = annoCoge;
      Entity.UltimoRitornoCogeImportato = ritornoCoge;
      parametriAziendaEntity.WarningOff = true;
      parametriAziendaEngine.ExecuteCheckEntity();
      if (parametriAziendaEntity.IsValidated)
      {
        parametriAziendaEngine.ExecuteUpdate();
      }
    }

    /// <summary>
    /// Runs before each new entry's header; when it applies, a fresh distinta entity is read and
    /// the opening line is flagged.
    /// </summary>
    private void CheckDistinta()
    {
      if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti) && IsPrimaNotaPresentazioneEffetti())
      {
        mDistintaEffetti = true;
        mDistintaEffettiEntity = (DistinteEffettiEntity)mDistintaEngine.ExecuteRead();
        mNonConsiderareRigaInDistinta = true;
      }
      else
      {
        mDistintaEffetti = false;
      }
    }

    /// <summary>
    /// Any Scarti file from a previous run is removed from the interchange folder; in ElaboraScarti
    /// mode it is first copied to temp, and an older temp copy is deleted first because File.Copy
    /// without overwrite throws when the target exists.
    /// </summary>
    private void PreparaPercorsiLog(string percorsoLog, string percorsoScarti, string temp)
    {
      if (File.Exists(percorsoScarti))
      {
        if (Entity.ElaboraScarti)
        {
          if (File.Exists(Path.Combine(temp, NOME_FILE_SCARTI)))
          {
            File.Delete(Path.Combine(temp, NOME_FILE_SCARTI));
          }
          File.Copy(percorsoScarti, Path.Combine(temp, NOME_FILE_SCARTI));
        }
        File.Delete(percorsoScarti);
      }

      if (File.Exists(percorsoLog))
      {
        File.Delete(percorsoLog);
      }
    }

    /// <summary>
    /// Reads a new entry from the engine, fills its header from the line, adds the line as the
    /// first row and posts any split-payment tax that row produced.
    /// </summary>
    private void CreaTestaEPrimaRigaPN(PrimeNoteContabiliEngine primaNotaContabileEngine, string rigaMovimento)
    {
      mPrimaNotaContabileEntity = primaNotaContabileEngine.ExecuteRead<PrimaNotaContabileEntity>();
      FillTesta(rigaMovimento);

      AddRiga(mPrimaNotaContabileEntity, rigaMovimento);
      if (mTotaleImpostaSPVB != 0)
      {
        int idCliFor = GetIdAnagrafica();
        AddRigaSplitPayment(mPrimaNotaContabileEntity, idCliFor);
      }
    }

  }
}
