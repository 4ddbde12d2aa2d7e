/*
 * Builds Ri.Ba. collection files for the distinte the user selected, as a RIBA-specific engine on
 * top of the bonifici file generation engine. EseguiSimulazione copies the selected rows of the
 * DaGenerareFile table into a Simulazione temp table; GeneraFile then reads that table, skips
 * distinte already in the negative-outcome table, and for each remaining one calls
 * GeneraFileDistinta. That method returns a GenerazioneFileBonRIBA holding an IB header, a body of
 * seven records per effect (14, 20, 30, 40, 50, 51, 70) and an EF tail. The ScriveRecord helpers
 * each turn values into one fixed-width line whose field widths add up to 120 characters, sized
 * through UtilityGestionale.FormatoStringa. The support name in mNomeSupporto is shared state:
 * GeneraFile sets it before each GeneraFileDistinta call, and the header and tail read it.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Data;
///<summary>Classe che gestisce la generazione dei file</summary>
namespace Pellarex.Distinte
{
  /// <summary>
  /// RIBA engine that reuses the wizard flow of GenerazioneFileBonificiEngine and overrides
  /// reading, simulation and file generation, so that each selected distinta becomes its own Ri.Ba.
  /// file content.
  /// </summary>
  public class GenerazioneFileBonRIBAEngine : GenerazioneFileBonificiEngine
  {
    private int mTotRecord;
    /// <summary>
    /// Support name written into the IB and EF records; GeneraFile sets it from the file name part
    /// of Entity.PercorsoFile before each GeneraFileDistinta call, so the header and tail of one
    /// file carry the same value.
    /// </summary>
    private string mNomeSupporto = string.Empty;
    /// <summary>
    /// Protected, so only derived classes can construct it; itemName goes to the base constructor
    /// unchanged.
    /// </summary>
    protected GenerazioneFileBonRIBAEngine(string itemName) : base(itemName) { }

    #region Converters

    /// <summary>
    /// Typed view of the base mEntity. The 'as' cast yields null when the entity is of another
    /// type, so every member here that dereferences Entity relies on a GenerazioneFileBonRIBAEntity
    /// having been loaded.
    /// </summary>
    protected GenerazioneFileBonRIBAEntity Entity
    {
      get
      {
        return this.mEntity as GenerazioneFileBonRIBAEntity;
      }
    }
    /// <summary>
    /// Lets the base load the entity, then forces the distinta type to RIBA, so the RIBA branch in
    /// GeneraFile is taken whatever value was stored.
    /// </summary>
    protected override AbstractWizardEntity Read()
    {
      base.Read();
      this.Entity.TipoDistintaContabilizzare = TipoFileGenerazioneAmmistrazione.RIBA;
      return this.Entity;
    }
    /// <summary>
    /// Same as Read for an entity restored from a named template: the RIBA type is reapplied after
    /// the base has filled the fields.
    /// </summary>
    protected override AbstractWizardEntity ReadFromTemplate(string templateName)
    {
      base.ReadFromTemplate(templateName);
      this.Entity.TipoDistintaContabilizzare = TipoFileGenerazioneAmmistrazione.RIBA;
      return this.Entity;
    }
    #endregion

    /// <summary>
    /// Tells the base whether a simulation table exists; GetSimulazioneTableName dereferences
    /// Simulazione, so it is meant for when this returns false.
    /// </summary>
    protected override bool IsTempTableSimulazioneNull()
    {
      return this.Entity.Simulazione == null;
    }

    protected override string GetSimulazioneTableName()
    {
      return this.Entity.Simulazione.TableName;
    }

    /// <summary>
    /// Creates a temp table listing, for one distinta, the customer, bank and tax-identity data of
    /// its installments of type Rata, leaving out rows whose StatoEffetto is 4.
    /// </summary>
    protected override TempTable TemporaneoEffetti(int idDistinta)
    {
      DataParameters parameters = new DataParameters();
      parameters.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
      parameters.Add(new DataParameter("@TipoRata", DataType.Int, TipoRata.Rata));

      // The LEFT JOINs keep installments whose customer has no matching bank or no
      // customer-registry row; their bank columns then come back null. TempTablePlaceHolder stands
      // for the temp table name in the SELECT ... INTO.
      System.Text.StringBuilder sql = new System.Text.StringBuilder();
      sql.AppendFormat("SELECT COGScadenze.IdAnagrafica AS IdAnagrafica, RagioneSociale, IdBanca, Abi, Cab, CodicePaeseIBAN, NumeroCC, CheckDigitIBAN, CodiceCIN, Iban , PartitaIva, CodiceFiscale, AutorizzaRID ");
      sql.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
      sql.AppendFormat("FROM COGScadenze ");
      sql.AppendFormat("INNER JOIN STDAnagrafiche on COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
      sql.AppendFormat("LEFT JOIN STDBancheClienti on COGScadenze.IdAnagrafica = STDBancheClienti.IdAnagrafica AND COGScadenze.IdBancaCliente = STDBancheClienti.IdBanca ");
      sql.AppendFormat("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
      sql.AppendFormat("WHERE COGScadenze.IdDistinta = @IdDistinta ");
      sql.AppendFormat("AND COGScadenze.TipoRata = @TipoRata ");
      sql.AppendFormat("AND COGScadenze.StatoEffetto <> 4");

      return CreateTempTable<RigaTemporaneoEffetti>("TemporaneoEffetti", sql.ToString(), parameters);
    }

    //Eseguo il calcolo ei simulazione
    protected override void EseguiSimulazione(ResultEntity result, DataParameters parameters, bool aggiornaEntita)
    {
      // Runs the base simulation first, then drops any earlier Simulazione temp table so that
      // repeated simulations do not leave an old table behind.
      base.EseguiSimulazione(result, parameters, aggiornaEntita);
      if (this.Entity.Simulazione != null)
      {
        DropTempTable(this.Entity.Simulazione);
      }

      //Creo una tabella temporanea con il numero di righe selezionate
      string sql = string.Format("SELECT IdDistinta, NumeroDistinta, IdBancaDitta, DescrBancaDitta, DistintaAccorpata, DataDistinta, ArrotondamentoVB, Totale, TotaleVB, CodClasse INTO {0} FROM {1} WHERE IsSelected <> {2}", this.TempTablePlaceHolder, this.Entity.DaGenerareFile.TableName, 0);
      var simulazione = CreateTempTable<RigaTemporaneoDistinte>("Simulazione", sql);

      // With aggiornaEntita the new table becomes the entity's Simulazione; otherwise it is only
      // returned in result.Data and Entity.Simulazione is not reassigned.
      if (aggiornaEntita)
      {
        this.Entity.Simulazione = simulazione;
      }
      else
      {
        result.Data.Add(simulazione);
      }

      // When the simulation produced messages, the result data asks for the Selezione state.
      if (result.MessageList.Count != 0)
      {
        result.Data.Add("CurrentState", "Selezione");
      }

    }

    /// <summary>
    /// Builds one Ri.Ba. file per selected distinta and records the outcome. Rows come from the
    /// Simulazione table that EseguiSimulazione stores on the entity, so that must have run with
    /// aggiornaEntita set. Distinte already present in the EsitoNegativo master table are skipped.
    /// When the Simulazione table is empty nothing is added to result.Data.
    /// </summary>
    protected override void GeneraFile(ResultEntity result)
    {
      DataDB db = DataDBFactory.DBCreate();
      List<RigaTemporaneoDistinte> listDistinteDaGenerare = db.ExecuteRead<List<RigaTemporaneoDistinte>>("SELECT * FROM " + Entity.Simulazione.TableName, new DataParameters());

      // Both outcome tables are created even when there is nothing to generate, but they are
      // refreshed and returned only inside the branch below.
      TempTable registrazioniPositive = CreaTabellaEsitoPositivo();
      TempTable1N registrazioniNegative = CreaTabellaEsitoNegativo();

      if (listDistinteDaGenerare.Count > 0)
      {
        List<GenerazioneFileBonRIBA> listFileDaGenerare = new List<GenerazioneFileBonRIBA>();
        GenerazioneFileBonRIBA generazioneFileBonificiDistinta=null;
        MessageList msgGeneraDistinta = null;
        // Distinte that already have a negative outcome are excluded by IdDistinta; the Exists
        // lookup runs once per selected row.
        List<RigaEsitoNegativo> distinteDaNonGenerare = db.ExecuteRead<List<RigaEsitoNegativo>>("SELECT * FROM " + Entity.EsitoNegativo.Master.TableName, new DataParameters());
        foreach (RigaTemporaneoDistinte row in listDistinteDaGenerare.Where(rd => !distinteDaNonGenerare.Exists(e => e.IdDistinta == rd.IdDistinta)))
        {
          // A fresh result object and message list per distinta keep the errors of one distinta
          // from affecting the outcome of the others.
          generazioneFileBonificiDistinta = new GenerazioneFileBonRIBA();
          msgGeneraDistinta = new MessageList();

          if (this.Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.RIBA)
          {
            // The support name is only the file name part of PercorsoFile, with .rib appended when
            // that text does not contain .rib anywhere; for example out\riba gives riba.rib.
            mNomeSupporto = new System.IO.FileInfo(Entity.PercorsoFile).Name;
            if (mNomeSupporto.IndexOf(".rib") == -1)
            {
              mNomeSupporto += ".rib";
            }
            // mNomeSupporto has to be set before this call, because GeneraFileDistinta writes it
            // into the IB and EF records.
            generazioneFileBonificiDistinta = this.GeneraFileDistinta(row.IdDistinta, row.DistintaAccorpata, row.IdBancaDitta, msgGeneraDistinta);
            // The count is that of all selected distinte, before the exclusion above; with a
            // single one, NomeFile is the full path of PercorsoFile as given, with no .rib suffix
            // added.
            if (listDistinteDaGenerare.Count == 1)
            {
              generazioneFileBonificiDistinta.NomeFile = new System.IO.FileInfo(Entity.PercorsoFile).FullName;
            }
            else
            {
              // With several distinte the .rib suffix is added to the path and stored back on the
              // entity, so later iterations find it and do not append it again.
              if (Entity.PercorsoFile.IndexOf(".rib") == -1)
              {
                this.Entity.PercorsoFile = this.Entity.PercorsoFile + ".rib";
              }
              // Drops the last four characters, the .rib suffix when it ends the path, to get the
              // common root for the per-distinta names.
              string rootFile = Entity.PercorsoFile.Substring(0, Entity.PercorsoFile.Length - 4);
              // Example: root out\riba and NumeroDistinta 12/A give out\riba_12_A.rib; with
              // CodClasse X\Y the name becomes out\riba_12_A_X Y.rib. Slashes in the number become
              // underscores and backslashes in the class become spaces.
              if (String.IsNullOrWhiteSpace(row.CodClasse))
              {
                generazioneFileBonificiDistinta.NomeFile = rootFile + "_" + row.NumeroDistinta.Replace("/", "_") + ".rib";
              }
              else
              {
                generazioneFileBonificiDistinta.NomeFile = rootFile + "_" + row.NumeroDistinta.Replace("/", "_") + "_" + row.CodClasse.Replace("\\", " ") + ".rib";
              }
            }
            // Only distinte built without messages are returned for writing.
            if (msgGeneraDistinta.IsEmpty)
              listFileDaGenerare.Add(generazioneFileBonificiDistinta);
          }

          // On success the created file is recorded and the distinta's generation info is updated;
          // otherwise the messages go to the negative-outcome table and the distinta is not
          // updated.
          if (msgGeneraDistinta.IsEmpty)
          {
            AddFileCreato(row.DataDistinta, row.IdDistinta, row.NumeroDistinta, generazioneFileBonificiDistinta.NomeFile, registrazioniPositive);
            AggiornaInfoGenerazioneFile(row.IdDistinta);
          }
          else
          {
            AddFileNonCreato(msgGeneraDistinta, registrazioniNegative, row.IdDistinta, row.NumeroDistinta, row.DataDistinta);
          }

        }
        // Reloads both outcome tables before they are returned along with the file list under
        // FileDaScrivere.
        Refresh(registrazioniPositive);
        Refresh(registrazioniNegative);
        result.Data.Add("FileDaScrivere", listFileDaGenerare);
        result.Data.Add(registrazioniPositive);
        result.Data.Add(registrazioniNegative);
      }
    }
    #region Metodi supporto

    /// <summary>
    /// Formats a date as ddMMyy for the Ri.Ba. date fields: day and month are zero-padded to two
    /// digits and the year is Year - 2000, so a day of 7 becomes 07 and a year of 2031 becomes 31.
    /// </summary>
    private string GetDateTime(DateTime data)
    {
      string retVal = string.Empty;
      string anno = (data.Year - 2000).ToString();
      string mese = data.Month.ToString();
      if (mese.Length == 1)
        mese = "0" + mese;
      string giorno = data.Day.ToString();
      if (giorno.Length == 1)
        giorno = "0" + giorno;
      retVal = giorno + mese + anno;
      return retVal;
    }

    /// <summary>
    /// Turns an amount into the digits-only text the numeric fields take. It formats with the
    /// base-currency FormatInfo of the current user, then removes the decimal separator, the group
    /// separator, the currency symbol and spaces; if the format yields 1.234,50 €, the text becomes
    /// 123450. The number of digits therefore depends on the decimals of that format.
    /// </summary>
    private string DecimalToString(decimal valore)
    {
      FormatInfo formato = CurrentUserContext.ValutaBase(UserContext.Current);
      try
      {
        return valore.ToString(formato).Replace(formato.NumberDecimalSeparator, "").Replace(formato.NumberGroupSeparator, "").Replace(formato.Symbol, "").Replace(" ", "");
      }
      catch (Exception ex)
      {
        // On failure the separators and symbol in use are attached to the exception as debug data,
        // and the bare throw rethrows it with its original stack trace.
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("NumberDecimalSeparator " + (string.IsNullOrWhiteSpace(formato.NumberDecimalSeparator) ? "= null" : formato.NumberDecimalSeparator));
        sb.AppendLine("NumberGroupSeparator " + (string.IsNullOrWhiteSpace(formato.NumberGroupSeparator) ? "= null" : formato.NumberGroupSeparator));
        sb.AppendLine("Symbol " + (string.IsNullOrWhiteSpace(formato.Symbol) ? "= null" : formato.Symbol));
        ex.AddDebugData(sb.ToString());
        throw;
      }
    }
    
    /// <summary>
    /// Cleans an account number to a fixed width: it strips spaces, slashes, backslashes, dots and
    /// parentheses, upper-cases the text, cuts it to lunghezzaMax, then left-pads it with zeros.
    /// For example 12/34 5 with lunghezzaMax 12 becomes 000000012345. An empty input skips the
    /// cleaning and becomes all zeros; a null input throws on Length.
    /// </summary>
    private string NormalizzaNumeroCC(string numeroCC, int lunghezzaMax)
    {
      string retVal = numeroCC;
      if (numeroCC.Length > 0)
      {
        retVal = retVal.Replace(" ", "");
        retVal = retVal.Replace("/", "");
        retVal = retVal.Replace(@"\", "");
        retVal = retVal.Replace(".", "");
        retVal = retVal.Replace("(", "");
        retVal = retVal.Replace(")", "");
        retVal = retVal.ToUpper();
        if (retVal.Length > lunghezzaMax)
          retVal = retVal.Substring(0, lunghezzaMax);
      }
      if (retVal.Length < lunghezzaMax)
        retVal = retVal.PadLeft(lunghezzaMax, '0');
      return retVal;
    }
    #endregion

    #region Funzioni per generare il file Ri.Ba.


    /// <summary>
    /// Builds the full content of one Ri.Ba. file for a distinta. The effects come from the
    /// COGGenerazioneFileBonifici stored procedure, run into a temp table with the distinta id and
    /// the accorpata flag. For each effect seven body records are appended to Record_Corpo; the
    /// header and tail use the company bank's SIA and ABI codes and the current application date.
    /// Errors go to msg, which the caller checks to decide whether the file is kept.
    /// </summary>
    private GenerazioneFileBonRIBA GeneraFileDistinta(int idDistinta, bool accorpata, int bancaDitta, MessageList msg)
    {
      #region Variabili

      GenerazioneFileBonRIBA retVal = new GenerazioneFileBonRIBA();
      TempTable tempTable = null;

      DataParameters parametri = new DataParameters();
      parametri.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
      parametri.Add(new DataParameter("@Accorpata", DataType.Boolean, accorpata));

      tempTable = CreateTempTableSP<DistinteFile>("DistinteFile", "COGGenerazioneFileBonifici", parametri);
      ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(base.AlbeTor);
      // The company identifier written into record 50 is its codice fiscale, falling back to the
      // partita IVA when the codice fiscale is blank.
      string codFisc = string.Empty;
      if (string.IsNullOrWhiteSpace(parametriAzienda.CodiceFiscale))
        codFisc = parametriAzienda.PartitaIva;
      else
        codFisc = parametriAzienda.CodiceFiscale;

      BancaDitta banca = AlbeTorCommon.GetBancheDitta(base.AlbeTor, bancaDitta);
      // The bank's encoding setting chooses the encoding name stored with the file: UTF8, or 1252
      // for any other value.
      retVal.Codifica = banca.Codifica == TipoCodifica.UTF8 ? "UTF8" : "1252";

      ///Scrivio nel file il record di testa
      retVal.Record_Testa = ScriveRecordIBRiba(banca.CodiceSIA,
                                               banca.CodiceABI,
                                               UserContext.Current.DataApplicazione,
                                               mNomeSupporto,
                                               "E",
                                               0,
                                               "");

      #endregion

      DataDB db = DataDBFactory.DBCreate();
      List<RigaGenerazioneDistinte> generazioneDistinte = db.ExecuteRead<List<RigaGenerazioneDistinte>>("SELECT * FROM " + tempTable.TableName, new DataParameters());

      // Both counters start at 1 and are incremented together at the end of each effect, so they
      // always hold the same value, and all records of one effect share it.
      int numProgressivoRecord = 1;
      int numSequenziaElenNidocumento = 1;
      decimal totImporto;
      totImporto = 0;
      #region Elaborazione Effetti

      foreach (RigaGenerazioneDistinte dsRigaCorrente in generazioneDistinte)
      {
        // Customer data is read once per effect row.
        AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(base.AlbeTor, dsRigaCorrente.IdAnagrafica);

        #region PrimoSegmentoNumeroNotiIndirizzo
        DataTable dtBancheDebitore = GetBancheCliente(dsRigaCorrente.IdAnagrafica, dsRigaCorrente.IdBancaCliente);
        // An effect whose customer bank is not found adds an error and stops the loop: later
        // effects are not written, and because msg is then not empty the caller does not keep this
        // file.
        if (dtBancheDebitore.Rows.Count == 0)
        {
          msg.Add(new MessageItem("Non esiste la banca del cliente {0} ", -1, MessageType.Error, new string[] { anagraficaCliente.RagioneSociale }));
          break;
        }

        // The amount is the row's SaldoVB; it goes into record 14 and into the running total for
        // the EF record.
        decimal importo = dsRigaCorrente.SaldoVB;
      

        string contoAddebito = string.Empty;
        string divisa = string.Empty;

        // Record 14 carries the due date, the amount, the company bank ABI, CAB and account, and
        // the debtor bank's Abi, Cab and NumeroCc from the first matching bank row. contoAddebito
        // and divisa are empty, so those fields are blank, and the last argument E fills the
        // currency field.
        retVal.Record_Corpo += ScriveRecord14Riba(numProgressivoRecord,
                                                  dsRigaCorrente.DataScadenza,
                                                  importo,
                                                  banca.CodiceABI,
                                                  banca.CodiceCAB,
                                                  banca.NumeroConto,
                                                  dtBancheDebitore.Rows[0].GetField<string>("Abi"),
                                                  dtBancheDebitore.Rows[0].GetField<string>("Cab"),
                                                  dtBancheDebitore.Rows[0].GetField<string>("NumeroCc"),
                                                  contoAddebito,
                                                  divisa,
                                                  "E");

        //Ragione sociale -03- RAGGIONE SOCIALE COMPLETA DI DITTA DI ADDEBITO
        RagioniSociale segmenti = null;
        // The company name is split into up to four 24-character segments for record 20; any text
        // past 96 characters is dropped.
        segmenti = SplitRagioneSociale(parametriAzienda.RagioneSociale, 24);

        retVal.Record_Corpo += ScriveRecord20Riba(numSequenziaElenNidocumento, numProgressivoRecord, segmenti);

        //Scrivo la ragione sociale del cliente nel file
        string codFiscPartIvaCitt = string.Empty;


        // UsaPartitaIvaRiba chooses which customer identifier comes first: the partita IVA when
        // set, otherwise the codice fiscale; each falls back to the other when blank.
        if (anagraficaCliente.UsaPartitaIvaRiba)
        {
          if (string.IsNullOrWhiteSpace(anagraficaCliente.PartitaIva))
            codFiscPartIvaCitt = anagraficaCliente.CodiceFiscale;
          else
            codFiscPartIvaCitt = anagraficaCliente.PartitaIva;
        }
        else
        {
          if (string.IsNullOrWhiteSpace(anagraficaCliente.CodiceFiscale))
            codFiscPartIvaCitt = anagraficaCliente.PartitaIva;
          else
            codFiscPartIvaCitt = anagraficaCliente.CodiceFiscale;
        }
        // Record 30 gets the customer's two name lines and the chosen identifier; the third
        // segment is passed empty.
        retVal.Record_Corpo += ScriveRecord30Riba(numSequenziaElenNidocumento,
                                                  numProgressivoRecord,
                                                  anagraficaCliente.RagioneSociale,
                                                  anagraficaCliente.RagioneSociale2,
                                                  string.Empty,
                                                  codFiscPartIvaCitt);

        //Scrivio il record con l'indirizzo
        DataTable dtIndirizziCliente = LeggiIndirizziAnagrafica(dsRigaCorrente.IdAnagrafica);
        string indirizzo, cap, comune, provincia;

        // An address from STDAnagIndirizzi with TipoIndirizzo 2 takes precedence, using only its
        // first row; without one the address fields of the customer record are used.
        if (dtIndirizziCliente.Rows.Count == 0)
        {
          indirizzo = anagraficaCliente.Indirizzo;
          cap = anagraficaCliente.Cap;
          comune = anagraficaCliente.Citta;
          provincia = anagraficaCliente.Provincia;
        }
        else
        {
          indirizzo = dtIndirizziCliente.Rows[0].GetField<string>("Indirizzo");
          cap = dtIndirizziCliente.Rows[0].GetField<string>("Cap");
          comune = dtIndirizziCliente.Rows[0].GetField<string>("Citta");
          provincia = dtIndirizziCliente.Rows[0].GetField<string>("Provincia");
        }

        // Bank description and agency are joined with no separator for the domiciliary bank field,
        // while comune and provincia are joined with a space.
        retVal.Record_Corpo += ScriveRecord40Riba(numSequenziaElenNidocumento,
                                                  numProgressivoRecord,
                                                  indirizzo,
                                                  cap,
                                                  comune + " " + provincia,
                                                  dtBancheDebitore.Rows[0].GetField<string>("Descrizione") + dtBancheDebitore.Rows[0].GetField<string>("Agenzia"));

        //Scrivo il riferimento del debitore
        string refDebitore1 = string.Empty;
        string refDebitore2 = string.Empty;

        // For an accorpata distinta the reference lists the document numbers merged into this
        // effect, split into two 40-character parts: 95 characters give the first 40 and the next
        // 40 and lose the last 15, while 60 characters give 40 and 20.
        if (accorpata)
        {
          string tempRef = GetStrNrDocEffettoAccorpato(dsRigaCorrente.DataScadenza, dsRigaCorrente.IdAnagrafica, dsRigaCorrente.IdBancaCliente, dsRigaCorrente.IdDistinta, dsRigaCorrente.CodiceCup, dsRigaCorrente.CodiceCig);
          if (tempRef.Length > 40)
          {
            refDebitore1 = tempRef.Substring(0, 40);
            if (tempRef.Length - 40 > 40)
              refDebitore2 = tempRef.Substring(40, 40);
            else
              refDebitore2 = tempRef.Substring(40, tempRef.Length - 40);
          }
          else
            refDebitore1 = tempRef;
        }
        else
        {
          // For a single effect the first reference is the document number and the document date
          // in the user's date format, and the second is the installment number.
          FormatInfo formato = CurrentUserContext.Data(UserContext.Current);
          refDebitore1 = "Doc: " + dsRigaCorrente.NumeroDocumento + " del " + dsRigaCorrente.DataDoc.ToString(formato);
          refDebitore2 = "Rata: " + dsRigaCorrente.NrRata.ToString();
        }

        // Every branch below assigns refDebitore2, so the second part set above is always
        // replaced: by CUP and CIG when both are present, by whichever one is present, or else by
        // the due date in the user's date format.
        if (!string.IsNullOrWhiteSpace(dsRigaCorrente.CodiceCup))
        {
          if (!string.IsNullOrWhiteSpace(dsRigaCorrente.CodiceCig))
          {
            refDebitore2 = " Cup: " + dsRigaCorrente.CodiceCup + " Cig: " + dsRigaCorrente.CodiceCig;
          }
          else
          {
            refDebitore2 = " Cup: " + dsRigaCorrente.CodiceCup;
          }
        }
        else if (!string.IsNullOrWhiteSpace(dsRigaCorrente.CodiceCig))
          refDebitore2 = " Cig: " + dsRigaCorrente.CodiceCig;
        else
        {
          FormatInfo formato = CurrentUserContext.Data(UserContext.Current);
          refDebitore2 = " Scad:" + dsRigaCorrente.DataScadenza.ToString(formato);
        }

        // Record 50 holds the two debtor references and the company identifier chosen before the
        // loop.
        retVal.Record_Corpo += ScriveRecord50Riba(numSequenziaElenNidocumento,
                                                  numProgressivoRecord,
                                                  refDebitore1,
                                                  refDebitore2,
                                                  codFisc);

        //Ragione sociale dell'ordinante
        //Numero del documento (ricevuta)
        retVal.Record_Corpo += ScriveRecord51Riba(numSequenziaElenNidocumento,
                                                  dsRigaCorrente.NumeroEffetto,
                                                  parametriAzienda.RagioneSociale,
                                                  "",
                                                  -1,
                                                  Pellarex.EstroAF.DBHelper.NullDateValue);

        //Scrivo nepure un record di fine pagamento
        retVal.Record_Corpo += ScriveRecord70Riba(numProgressivoRecord, "", -1, -1, -1, "");

        #endregion
        // The total feeds the EF tail; both counters advance only after all seven records of this
        // effect are written.
        totImporto += importo;
        numSequenziaElenNidocumento++;
        numProgressivoRecord++;


        #endregion
      }
      #region RECORD DI CODA

      int numTotalRecord;
      // Example: with 3 effects the sequence counter ends at 4, so the tail declares 3
      // disposizioni and 3 * 7 + 2 = 23 records. If the loop stopped early, both counts cover only
      // the effects written.
      numTotalRecord = ((numSequenziaElenNidocumento - 1) * 7) + 2; //Lo moltiplico per 7 perchè ci sono 7 record per ogni effetto, più il record di testa e quello di coda
      // The sum of the amounts is passed in the slot named for negative totals, and 0 in the one
      // for positive totals.
      retVal.Record_Coda = ScriveRecordEFRiba(banca.CodiceSIA,
                                              banca.CodiceABI,
                                              UserContext.Current.DataApplicazione,
                                              mNomeSupporto,
                                              (numSequenziaElenNidocumento-1).ToString(),
                                              totImporto,
                                              0,
                                              numTotalRecord,
                                              "E",
                                              0,
                                              "");
      #endregion

      return retVal;
    }

    /// <summary>
    /// Builds the EF tail record: the same sender, receiver, date and support fields as the IB
    /// header, then the number of disposizioni, the two totals and the record count. Widths
    /// 1+2+5+5+6+20+6+7+15+15+7+24+1+6 add up to 120 characters; unlike the body records, no
    /// newline is appended here.
    /// </summary>
    private string ScriveRecordEFRiba(string mittente, string ricevente, DateTime dataCreazione, string nomeSupporto, string numeroDisposizioni, decimal totImportiNegativi,
                            decimal totImportiPositivi, int numeroRecord, string codiceDivisa, int giornataApplicativa, string campoADisposizione)
    {
      #region Variabili
      string retVal = string.Empty;
      string strMittente = UtilityGestionale.FormatoStringa<string>(mittente, 5);
      string strRicevente = UtilityGestionale.FormatoStringa<int>(ricevente, 5);
      string strDataCreazione = UtilityGestionale.FormatoStringa<string>(this.GetDateTime(dataCreazione), 6);
      string strSupporto = UtilityGestionale.FormatoStringa<string>(nomeSupporto, 20);
      string strNumeroDisposizioni = UtilityGestionale.FormatoStringa<int>(numeroDisposizioni, 7);
      // Totals become digits-only text through DecimalToString before being fitted into 15
      // positions.
      string strTotaleNegativi = UtilityGestionale.FormatoStringa<int>(this.DecimalToString(totImportiNegativi), 15);
      string strTotalePositivi = UtilityGestionale.FormatoStringa<int>(this.DecimalToString(totImportiPositivi), 15);
      string strNumRecord = string.Empty;
      string strCodiceDivisa = UtilityGestionale.FormatoStringa<string>(codiceDivisa, 1);
      string strGiornataApplicativa = UtilityGestionale.FormatoStringa<int>(giornataApplicativa, 6);
      string strCampoADisposizione = UtilityGestionale.FormatoStringa<string>(campoADisposizione, 6);
      #endregion

      #region Corpo

      strNumRecord = UtilityGestionale.FormatoStringa<int>(numeroRecord, 7);
      retVal = " ";
      retVal = retVal + "EF";
      retVal = retVal + strMittente;           // codice "MITTENTE"
      retVal = retVal + strRicevente;          // codice "RICEVENTE"
      retVal = retVal + strDataCreazione;            // data supporto
      retVal = retVal + strSupporto;                 // nome supporto
      // An empty formatted value is replaced by blanks of the same width so the following fields
      // stay at their fixed offsets; the other fallbacks in these builders follow the same
      // pattern.
      if (strCampoADisposizione.Length > 0)
        retVal = retVal + strCampoADisposizione;             // campi disposizione
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 6);             // campi disposizione
      retVal = retVal + strNumeroDisposizioni;       // numero disposizioni
      retVal = retVal + strTotaleNegativi;            // totale importi negativi
      retVal = retVal + strTotalePositivi;              // totale importi positivi
      retVal = retVal + strNumRecord;                       // numero record
      retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 24);                                       //campi riservati;




      if (strCodiceDivisa.Length > 0)
        retVal = retVal + strCodiceDivisa;        //codice valuta 
      else
        retVal = retVal + " ";                    //codice valuta 

      retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 6);      //campi riservati;


      #endregion

      return retVal;
    }

    /// <summary>
    /// Builds record 70, the closing record of each effect: progressive, 78 reserved blanks,
    /// circuit indicator, three one-character flags and the control keys, 120 characters before the
    /// newline. A flag of -1 is written as a single space instead of a digit, and the caller passes
    /// -1 for all three.
    /// </summary>
    private string ScriveRecord70Riba(int numeroProgressivo, string indicativoCircuito, int tipoDocPerDebitore, int flagRichiestaEsito, int flagStampaAvviso, string chiaviDiControllo)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numeroProgressivo, 7);
      string strIndicCircuito = UtilityGestionale.FormatoStringa<string>(indicativoCircuito, 12);
      string strTipoDocPerDebitore = string.Empty;
      string strFlagRichiesta = string.Empty;
      string strFlagStampa = string.Empty;

      if (tipoDocPerDebitore == -1)
        strTipoDocPerDebitore = " ";
      else
        strTipoDocPerDebitore = UtilityGestionale.FormatoStringa<int>(tipoDocPerDebitore, 1);

      if (flagRichiestaEsito == -1)
        strFlagRichiesta = " ";
      else
        strFlagRichiesta = UtilityGestionale.FormatoStringa<int>(flagRichiestaEsito, 1);

      if (flagStampaAvviso == -1)
        strFlagStampa = " ";
      else
        strFlagStampa = UtilityGestionale.FormatoStringa<int>(flagStampaAvviso, 1);

      string strChiaviDiControllo = UtilityGestionale.FormatoStringa<string>(chiaviDiControllo, 17);

      #endregion

      retVal = retVal + " ";
      retVal = retVal + "70";
      retVal = retVal + strNumProgr;
      retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 78);



      if (strIndicCircuito.Length > 0)
        retVal = retVal + strIndicCircuito;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 12);



      if (strTipoDocPerDebitore.Length > 0)
        retVal = retVal + strTipoDocPerDebitore;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 1);



      if (strFlagRichiesta.Length > 0)
        retVal = retVal + strFlagRichiesta;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 1);



      if (strFlagStampa.Length > 0)
        retVal = retVal + strFlagStampa;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 1);



      if (strChiaviDiControllo.Length > 0)
        retVal = retVal + strChiaviDiControllo;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 17);



      retVal = retVal + "\n";

      return retVal;
    }

    /// <summary>
    /// Builds record 51 with the receipt number and the creditor name fitted into 20 positions. A
    /// numAutorizzazione of -1 and a date that DBHelper.IsNullDate reports as null both produce
    /// blanks. The field widths add up to 120 characters before the newline.
    /// </summary>
    private string ScriveRecord51Riba(int numeroProgressivo, int numeroRicevuta, string denomCredit, string provincia, int numAutorizzazione, DateTime dataAutorizzazione)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numeroProgressivo, 7);
      string strNumRicevuta = UtilityGestionale.FormatoStringa<int>(numeroRicevuta, 10);
      string strDenomCredit = UtilityGestionale.FormatoStringa<string>(denomCredit, 20);
      string strProvincia = UtilityGestionale.FormatoStringa<string>(provincia, 15);
      string strDataAutorizzazione;
      if (DBHelper.IsNullDate(dataAutorizzazione))
        strDataAutorizzazione = UtilityGestionale.FormatoStringa<string>("", 6);
      else
        strDataAutorizzazione = UtilityGestionale.FormatoStringa<string>(this.GetDateTime(dataAutorizzazione), 6);
      #endregion

      retVal = retVal + " ";
      retVal = retVal + "51";
      retVal = retVal + strNumProgr;
      retVal = retVal + strNumRicevuta;

      retVal = retVal + strDenomCredit;

      if (strProvincia.Length > 0)      
        retVal = retVal + strProvincia;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 15);

      if (numAutorizzazione != -1)
        retVal = retVal + UtilityGestionale.FormatoStringa<int>(numAutorizzazione, 10);
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 10);

      retVal = retVal + strDataAutorizzazione;
      retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 49);
      retVal = retVal + "\n";

      return retVal;
    }
    /// <summary>
    /// Collects the document numbers of the opening installments (TipoRata.Apertura) of one
    /// customer in the distinta that share due date, customer bank, CUP and CIG, that is, those
    /// merged into the same effect. Each number is prefixed by Doc: with no separator between them,
    /// so documents 10 and 11 give Doc: 10Doc: 11. No matching row returns an empty string.
    /// </summary>
    private string GetStrNrDocEffettoAccorpato(DateTime dataScadenza, int idAnagrafica, int idBancaCliente, int idDistinta, string codiceCup, string codiceCig)
    {
      string strNrDoc = string.Empty;

      DataParameters p = new DataParameters();
      p.Add(new DataParameter("@TipoRata", DataType.Int, (int)Pellarex.Enum.TipoRata.Apertura));
      p.Add(new DataParameter("@IdDistinta", DataType.Int, idDistinta));
      p.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
      p.Add(new DataParameter("@TipoAnagrafica", DataType.Int, (int)TipoAnagrafica.Cliente));
      p.Add(new DataParameter("@DataScadenza", DataType.Date, dataScadenza));
      p.Add(new DataParameter("@IDBancaCliente", DataType.Int, idBancaCliente));
      p.Add(new DataParameter("@CodiceCup", DataType.String, codiceCup));
      p.Add(new DataParameter("@CodiceCig", DataType.String, codiceCig));

      System.Text.StringBuilder sqlRead = new System.Text.StringBuilder();
      sqlRead.AppendFormat("SELECT COGScadenze.NumeroDocumento ");
      sqlRead.AppendFormat("FROM CogScadenze ");
      sqlRead.AppendFormat("LEFT JOIN COGPrimeNoteTeste ON COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota ");
      sqlRead.AppendFormat("WHERE TipoRata = @TipoRata AND IdDistinta = @IdDistinta AND CogScadenze.IdAnagrafica = @IdAnagrafica AND TipoAnagrafica = @TipoAnagrafica ");
      // ISNULL turns a missing CUP or CIG in the database into an empty string, so such a row
      // matches an empty-string parameter.
      sqlRead.AppendFormat("AND DataScadenza = @DataScadenza AND IDBancaCliente = @IDBancaCliente AND ISNULL(CodiceCup, '') = @CodiceCup AND ISNULL(CodiceCig, '') = @CodiceCig ");

      DataTable dtb = new DataTable();
      DataDBFactory.DBCreate().ExecuteRead(dtb, sqlRead.ToString(), p);
      for (int i = 0; i < dtb.Rows.Count; i++)
      {
        if (string.IsNullOrWhiteSpace(strNrDoc))
          strNrDoc = "Doc: " + dtb.Rows[i].GetField<string>("NumeroDocumento");
        else
          strNrDoc += "Doc: " + dtb.Rows[i].GetField<string>("NumeroDocumento");
      }

      return strNrDoc;
    }

    /// <summary>
    /// Builds record 50: two 40-character debtor references, then the identifier between 10 and 4
    /// blanks, or 30 blanks when the formatted identifier is empty; 120 characters before the
    /// newline. The numero parameter is not written.
    /// </summary>
    private string ScriveRecord50Riba(int numero, int numeroProgressivo, string primoSegmento, string secondoSegmento, string codiceFiscCliente)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numeroProgressivo, 7);
      string strPrimoSegmento = UtilityGestionale.FormatoStringa<string>(primoSegmento, 40);
      string strSecondoSegmento = UtilityGestionale.FormatoStringa<string>(secondoSegmento, 40);
      string strCodiceFiscCliente = UtilityGestionale.FormatoStringa<string>(codiceFiscCliente, 16);
      #endregion

      retVal = retVal + " ";
      retVal = retVal + "50";
      retVal = retVal + strNumProgr;
      retVal = retVal + strPrimoSegmento;


      if (strSecondoSegmento.Length > 0)
        retVal = retVal + strSecondoSegmento;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 40);




      if (strCodiceFiscCliente.Length > 0)
      {
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 10);
        retVal = retVal + strCodiceFiscCliente;
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 4);
      }
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 30);


      retVal = retVal + "\n";

      return retVal;
    }

    /// <summary>
    /// Builds record 40 with address (30), CAP (5, through the int variant of FormatoStringa),
    /// comune and provincia (25) and domiciliary bank (50), which make 120 characters before the
    /// newline. The numero parameter is not written.
    /// </summary>
    private string ScriveRecord40Riba(int numero, int numeroProgressivo, string indirizzo, string cap, string comuneProvincia, string bancaSportelloDomic)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numeroProgressivo, 7);
      string strCap;
      string strIndirizzo = UtilityGestionale.FormatoStringa<string>(indirizzo, 30);

      strCap = UtilityGestionale.FormatoStringa<int>(cap, 5);
      string strComuneProvincia = UtilityGestionale.FormatoStringa<string>(comuneProvincia, 25);
      string strBancaSportelloDomic = UtilityGestionale.FormatoStringa<string>(bancaSportelloDomic, 50);
      #endregion

      retVal = retVal + " ";
      retVal = retVal + "40";
      retVal = retVal + strNumProgr;
      retVal = retVal + strIndirizzo;

      retVal = retVal + strCap;
      retVal = retVal + strComuneProvincia;



      if (strBancaSportelloDomic.Length > 0)
        retVal = retVal + strBancaSportelloDomic;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 50);


      retVal = retVal + "\n";

      return retVal;
    }

    /// <summary>
    /// Reads the customer's addresses with TipoIndirizzo 2 from STDAnagIndirizzi; the caller uses
    /// only the first row.
    /// </summary>
    private DataTable LeggiIndirizziAnagrafica(int idAnagrafica)
    {
      DataTable dtbIndirizzi = new DataTable();
      DataDB db = DataDBFactory.DBCreate();
      DataParameters p = new DataParameters();
      p.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
      p.Add(new DataParameter("@TipoIndirizzo", DataType.Int, 2));
      System.Text.StringBuilder sqlRead = new System.Text.StringBuilder();
      sqlRead.AppendFormat("SELECT * FROM STDAnagIndirizzi ");
      sqlRead.AppendFormat("WHERE IdAnagrafica = @IdAnagrafica AND ");
      sqlRead.AppendFormat("TipoIndirizzo = @TipoIndirizzo ");

      db.ExecuteRead(dtbIndirizzi, sqlRead.ToString(), p);
      return dtbIndirizzi;
    }
    /// <summary>
    /// Builds record 30 with two 30-character name segments, the 16-character identifier and 34
    /// blanks. A first segment longer than 30 moves its excess to the front of the second: a
    /// 35-character name with second line B gives the first 30 characters, then the last 5 followed
    /// by B. terzoSegmento is not written.
    /// </summary>
    private string ScriveRecord30Riba(int numero, int numeroProgressivo, string primoSegmento, string secondoSegmento, string terzoSegmento, string codiceFiscCliente)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numeroProgressivo, 7);
      string segmentoTmp = string.Empty;

      if (primoSegmento.Length > 30)
      {
        segmentoTmp = primoSegmento;
        primoSegmento = segmentoTmp.Substring(0, 30);
        secondoSegmento = segmentoTmp.Substring(30, segmentoTmp.Length - 30) + secondoSegmento;
      }

      string strPrimoSegmento = UtilityGestionale.FormatoStringa<string>(primoSegmento, 30);
      string strSecondoSegmento = UtilityGestionale.FormatoStringa<string>(secondoSegmento, 30);
      string strTerzoSegmento = string.Empty;
      string strCodiceFiscCliente = UtilityGestionale.FormatoStringa<string>(codiceFiscCliente, 16);
      #endregion

      retVal = retVal + " ";
      retVal = retVal + "30";
      retVal = retVal + strNumProgr;
      retVal = retVal + strPrimoSegmento;

      if (strSecondoSegmento.Length > 0)
        retVal = retVal + strSecondoSegmento;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 30);




      if (strCodiceFiscCliente.Length > 0)
        retVal = retVal + strCodiceFiscCliente;
      else
        retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 16);



      retVal = retVal + UtilityGestionale.FormatoStringa<string>("", 34);
      retVal = retVal + "\n";

      return retVal;
    }

    /// <summary>
    /// Builds record 20 from four 24-character segments of the company name plus 14 blanks:
    /// 1+2+7+96+14 = 120 characters before the newline. The numero parameter is not written.
    /// </summary>
    private string ScriveRecord20Riba(int numero, int numeroProgressivo, RagioniSociale segmenti)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numeroProgressivo, 7);
      string strAragSoc1 = UtilityGestionale.FormatoStringa<string>(segmenti.aRagSoc1, 24);
      string strAragSoc2 = UtilityGestionale.FormatoStringa<string>(segmenti.aRagSoc2, 24);
      string strAragSoc3 = UtilityGestionale.FormatoStringa<string>(segmenti.aRagSoc3, 24);
      string strAragSoc4 = UtilityGestionale.FormatoStringa<string>(segmenti.aRagSoc4, 24);
      #endregion

      retVal += " ";
      retVal += "20";
      retVal += strNumProgr;
      retVal += strAragSoc1;

      if (strAragSoc2.Length > 0)
        retVal += strAragSoc2;
      else
        retVal += UtilityGestionale.FormatoStringa<string>("", 24);

      if (strAragSoc3.Length > 0)
        retVal += strAragSoc3;
      else
        retVal += UtilityGestionale.FormatoStringa<string>("", 24);

      if (strAragSoc4.Length > 0)
        retVal += strAragSoc4;
      else
        retVal += UtilityGestionale.FormatoStringa<string>("", 24);

      retVal += UtilityGestionale.FormatoStringa<string>("", 14);
      retVal += "\n";

      return retVal;
    }

    /// <summary>
    /// Cuts a name into up to four consecutive pieces of lunghezza characters; 50 characters with
    /// lunghezza 24 give 24, 24 and 2, leaving the fourth piece unset. Anything past 4 * lunghezza
    /// is lost, and an empty name leaves all four pieces unset.
    /// </summary>
    private RagioniSociale SplitRagioneSociale(string ragioneSociale, int lunghezza)
    {
      RagioniSociale retVal = new RagioniSociale();

      if (ragioneSociale.Length > 0)
      {
        if (ragioneSociale.Length <= lunghezza)
          retVal.aRagSoc1 = ragioneSociale;
        else
        {
          retVal.aRagSoc1 = ragioneSociale.Substring(0, lunghezza);
          if (ragioneSociale.Length - (lunghezza) < lunghezza)
            retVal.aRagSoc2 = ragioneSociale.Substring(lunghezza, (ragioneSociale.Length - lunghezza));
          else
          {
            retVal.aRagSoc2 = ragioneSociale.Substring(lunghezza, lunghezza);
            if (ragioneSociale.Length - (2 * lunghezza) < lunghezza)
              retVal.aRagSoc3 = ragioneSociale.Substring(2 * lunghezza, ragioneSociale.Length - (2 * lunghezza));
            else
            {
              retVal.aRagSoc3 = ragioneSociale.Substring(2 * lunghezza, lunghezza);
              if (ragioneSociale.Length - (3 * lunghezza) < lunghezza)
                retVal.aRagSoc4 = ragioneSociale.Substring(3 * lunghezza, ragioneSociale.Length - (3 * lunghezza));
              else
                retVal.aRagSoc4 = ragioneSociale.Substring(3 * lunghezza, lunghezza);
            }
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Builds record 14, the amount record of an effect. Fixed literals are the code 30000, the
    /// sign - before the company bank ABI and CAB, and 4 before the customer code field. With the
    /// 12 blanks after the progressive and the 6 before the currency code, the widths add up to 120
    /// characters before the newline.
    /// </summary>
    private string ScriveRecord14Riba(int numProgressivo, DateTime dataPagamento, decimal importo, string abiAssuntrice, string cabAssuntrice, string conto,
            string abiDomiciliataria, string cabDomiciliataria, string rifDebitore,
            string codiceAzienda, string codiceClienteDebitore, string codiceDivisa)
    {
      #region Variabili
      string retVal = string.Empty;
      string strNumProgr = UtilityGestionale.FormatoStringa<int>(numProgressivo, 7);
      string strDataPagamento = UtilityGestionale.FormatoStringa<string>(this.GetDateTime(dataPagamento), 6);
      string strCodiceSegnalazione = "30000";
      // The amount is digits only, from DecimalToString, fitted into 13 positions.
      string strImporto = UtilityGestionale.FormatoStringa<int>(this.DecimalToString(importo), 13);
      string strAbiAssuntrice = UtilityGestionale.FormatoStringa<int>(abiAssuntrice, 5);
      string strCabAssuntrice = UtilityGestionale.FormatoStringa<int>(cabAssuntrice, 5);
      string strConto = UtilityGestionale.FormatoStringa<string>(conto, 12);
      string strAbiDomiciliatria = UtilityGestionale.FormatoStringa<int>(abiDomiciliataria, 5);
      string strCabDomiciliataria = UtilityGestionale.FormatoStringa<int>(cabDomiciliataria, 5);
      string strRifDebitore = UtilityGestionale.FormatoStringa<string>(rifDebitore, 12);
      string strCodiceAzienda = UtilityGestionale.FormatoStringa<string>(codiceAzienda, 5);
      string strCodiceClienteDebitore = UtilityGestionale.FormatoStringa<string>(codiceClienteDebitore, 16);
      string strCodiceDivisa = UtilityGestionale.FormatoStringa<string>(codiceDivisa, 1);
      #endregion

      retVal += " ";
      retVal += "14";
      retVal += strNumProgr;
      retVal += UtilityGestionale.FormatoStringa<string>("", 12);

      retVal += strDataPagamento;
      retVal += strCodiceSegnalazione;
      retVal += strImporto;


      retVal += "-";
      retVal += strAbiAssuntrice;
      retVal += strCabAssuntrice;

      // Each optional field falls back to blanks of its own width when its formatted value is
      // empty or whitespace, so later fields keep their offsets.
      if (String.IsNullOrWhiteSpace(strConto))
        retVal += UtilityGestionale.FormatoStringa<string>("", 12);
      else
        retVal += strConto;

      if (String.IsNullOrWhiteSpace(strAbiDomiciliatria))
        retVal += UtilityGestionale.FormatoStringa<string>("", 5);
      else
        retVal += strAbiDomiciliatria;

      if (String.IsNullOrWhiteSpace(strCabDomiciliataria))
        retVal += UtilityGestionale.FormatoStringa<string>("", 5);
      else
        retVal += strCabDomiciliataria;


      if (String.IsNullOrWhiteSpace(strRifDebitore))
        retVal += UtilityGestionale.FormatoStringa<string>("", 12);
      else
        retVal += strRifDebitore;

      if (String.IsNullOrWhiteSpace(strCodiceAzienda))
        retVal += UtilityGestionale.FormatoStringa<string>("", 5);
      else
        retVal += strCodiceAzienda;

      retVal += "4";
      if (String.IsNullOrWhiteSpace(strCodiceClienteDebitore))
        retVal += UtilityGestionale.FormatoStringa<string>("", 16);
      else
        retVal += strCodiceClienteDebitore;

      retVal += UtilityGestionale.FormatoStringa<string>("", 6);

      if (String.IsNullOrWhiteSpace(strCodiceDivisa))
        retVal += UtilityGestionale.FormatoStringa<string>("", 1);
      else
        retVal += strCodiceDivisa;

      retVal += "\n";

      return retVal;
    }
    /// <summary>
    /// Returns the customer's bank rows with the given IdBanca; the caller treats an empty table as
    /// an error and uses only the first row.
    /// </summary>
    private DataTable GetBancheCliente(int idAnagrafica, int idBanca)
    {
      DataTable dtbCBanche = new DataTable();

      DataParameters p = new DataParameters();
      p.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
      p.Add(new DataParameter("@IdBanca", DataType.Int, idBanca));
      System.Text.StringBuilder sqlRead = new System.Text.StringBuilder("SELECT * FROM STDBancheClienti ");
      sqlRead.AppendFormat("WHERE IdAnagrafica = @IdAnagrafica AND IdBanca = @IdBanca ");
      DataDBFactory.DBCreate().ExecuteRead(dtbCBanche, sqlRead.ToString(), p);
      return dtbCBanche;
    }

    /// <summary>
    /// Fits the header values to their widths, then hands them to RiBa_CreaRecord_IB. A
    /// centroApplicativo of 0 becomes five blanks instead of a number.
    /// </summary>
    private string ScriveRecordIBRiba(string mittente, string ricevente, DateTime dataCreazione, string nomeSupporto, string codiceDivisa, int centroApplicativo, string campoADisposizione)
    {
      #region Variabili
      string retVal = string.Empty;
      string strMittente = UtilityGestionale.FormatoStringa<string>(mittente, 5);
      string strRicevente = UtilityGestionale.FormatoStringa<string>(ricevente, 5);
      string strDataCreazione = UtilityGestionale.FormatoStringa<string>(GetDateTime(dataCreazione), 6);
      string strSupporto = UtilityGestionale.FormatoStringa<string>(nomeSupporto, 20);
      string strCodiceDivisa = UtilityGestionale.FormatoStringa<string>(codiceDivisa, 1);
      string strCentroApplicativo = string.Empty;
      if (centroApplicativo == 0)
        strCentroApplicativo = UtilityGestionale.FormatoStringa<string>(string.Empty, 5);
      else
        strCentroApplicativo = UtilityGestionale.FormatoStringa<int>(centroApplicativo, 5);

      string strCampoADisposizione = UtilityGestionale.FormatoStringa<string>(campoADisposizione, 6);
      #endregion

      return RiBa_CreaRecord_IB(strMittente, strRicevente, strDataCreazione, strSupporto, strCodiceDivisa, strCentroApplicativo, strCampoADisposizione);
    }

    /// <summary>
    /// Concatenates the already sized IB fields: 1+2+5+5+6+20+6+68+1+1+5 = 120 characters, with 68
    /// reserved blanks, the currency code or a space, and one more space before the application
    /// centre. No newline is appended.
    /// </summary>
    private string RiBa_CreaRecord_IB(string mittente, string ricevente, string dataCreazione, string nomeSupporto, string codiceDivisa, string centroApplicativo, string campoADisposizione)
    {
      string retVal = string.Empty;

      retVal += " ";
      retVal += "IB";
      retVal += mittente;
      retVal += ricevente;
      retVal += dataCreazione;
      retVal += nomeSupporto;
      if (campoADisposizione.Length > 0)
        retVal += campoADisposizione;
      else
        retVal += UtilityGestionale.FormatoStringa<string>("", 6);


      retVal += UtilityGestionale.FormatoStringa<string>("", 68);
      if (codiceDivisa.Length > 0)
        retVal += codiceDivisa;
      else
        retVal += " ";
      retVal += " ";

      retVal += centroApplicativo;
      return retVal;
    }
    #endregion
  }
}
