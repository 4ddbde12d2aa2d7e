/*
 * Runs a multi-state wizard that fills a temp table of candidate cespiti from filters and copies
 * the selected ones, with their matricole, into a master/detail set. From that set it builds one
 * MovimentiCespitiEntity and, when the Contabilita module is licensed, one
 * PrimaNotaContabileEntity with optional CDC and commessa analytic lines. CurrentState (Filtri,
 * Selezione, Simulazione, ListaControllo) decides what ToNextState and ToLastState run, and
 * CheckEntity validates the same states on save or post. Outcomes and errors go to temp tables
 * returned in ResultEntity.Data, and documents reach the database only through EffettuaSalvataggio
 * inside one transaction. Temp tables held on the entity are dropped before their replacements are
 * built.
 */
using Pellarex.Analitica;
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.ContabilitaCespiti
{
    /// <summary>
    /// Besides the two lookup caches below, the engine keeps its working state on the wizard entity
    /// reached through Entity; the only constructor is protected and just forwards itemName to
    /// WizardEngineBase.
    /// </summary>
    public class DismissioneCespitiEngine : WizardEngineBase
    {
        #region Protected functions
        //--------------------------------------------------------

        #region Constructors
        //--------------------------------------------------------
        protected DismissioneCespitiEngine(string itemName) : base(itemName)
        {
        }

        // Variabili per velocizzare il recupero degli oggetti dal database
        private Dictionary<string, ModelloDiRiparto> mCodRipartoToModelloRiparto = new();
        /// <summary>
        /// Lookup caches filled lazily by the analytic helpers: mContoToPianoDeiConti maps an
        /// account code to its PianoDeiConti and mCodRipartoToModelloRiparto maps a riparto code to
        /// its ModelloDiRiparto, so repeated prima nota rows on the same account or model fetch
        /// each record once. Nothing here removes entries, so they last as long as the engine
        /// instance.
        /// </summary>
        private Dictionary<string, PianoDeiConti> mContoToPianoDeiConti = new();
        #endregion

        /// <summary>
        /// Typed view of mEntity; the cast throws InvalidCastException if the base holds an entity
        /// of another type.
        /// </summary>
        protected DismissioneCespitiEntity Entity
        {
            get { return (DismissioneCespitiEntity)mEntity; }
        }

        /// <summary>
        /// Loads the entity through the base class, attaches the company-level cespiti parameters,
        /// then lets ImpostaDatiImpostazioni write its defaults, so those default fields are
        /// reassigned on every read whatever the entity held before.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            var ParamsAzCespiti = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);
            Entity.SetParametriAziendaCespiti(ParamsAzCespiti);
            ImpostaDatiImpostazioni();
            return Entity;

        }

        /// <summary>
        /// Validation hook used by the base wizard: the check depends on both CurrentState and the
        /// operation. Impostazioni and Selezione are checked only on SaveState, Simulazione on
        /// SaveState and on Post; any other pair adds nothing and leaves messageList as passed.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (mEntity.CurrentState == "Impostazioni" && operation == WizardOperation.SaveState)
            {
                ControllaImpostazioni(messageList);
            }
            else if (mEntity.CurrentState == "Selezione" && operation == WizardOperation.SaveState)
            {
                ControllaSelezionati(messageList);
            }
            else if ((mEntity.CurrentState == "Simulazione") && (operation == WizardOperation.SaveState || operation == WizardOperation.Post))
            {
                ControllaDati(messageList);
            }
        }

        /// <summary>
        /// Jumps straight to the end of the wizard and runs the real posting. From Filtri it
        /// refreshes the candidates and marks every row selected; from Selezione it keeps the
        /// existing IsSelected marks. It builds the dismissal set only if none is stored yet, then
        /// calls EseguiContabilizzazione with toListaControllo false, the path that can save the
        /// documents.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    Refresh(result);
                    // Refresh adds a message only when the filters match nothing, so any message
                    // ends the jump here and the result goes back with that warning and the empty
                    // table, with nothing selected.
                    if (!result.HasMessages)
                    {
                        // No message means at least one candidate exists, and all of them are
                        // marked selected with a single UPDATE.
                        SelezionaCespiti();
                    }
                    else
                    {
                        return result;
                    }
                    break;

                // From Selezione the rows keep the IsSelected values they already have.
                case "Selezione":
                    break;
            }
            // An existing dismissal set is reused as it is; only when the entity holds none is one
            // built from the current selection, with aggiornaEntita true so it is stored on Entity
            // rather than returned in result.Data.
            if (Entity.RigheDismissioniDaContabilizzare == null)
            {
                PreparaDismissione(result, true);
            }
            EseguiContabilizzazione(result, false);
            return result;
        }
        /// <summary>
        /// Marks every candidate row as selected: the UPDATE has no WHERE clause, and the table
        /// name is written into the command text.
        /// </summary>
        private void SelezionaCespiti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new();

            sql.AppendFormat("UPDATE {0} ", Entity.RigheCespitiDaDismettere.TableName);
            sql.AppendFormat("SET {0}.IsSelected = 1 ", Entity.RigheCespitiDaDismettere.TableName);
            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Runs the work for leaving the current state: Filtri rebuilds the candidate table,
        /// Selezione builds the dismissal set and returns it, Simulazione builds and validates the
        /// documents with toListaControllo true so nothing is saved, and ListaControllo builds them
        /// again with toListaControllo false so they can be saved. Other states return an empty
        /// result.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    Refresh(result);
                    break;
                case "Selezione":
                    PreparaDismissione(result, false);
                    break;
                case "Simulazione":
                    EseguiContabilizzazione(result, true);
                    break;
                case "ListaControllo":
                    EseguiContabilizzazione(result, false);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Going to the first or previous state needs no work; an empty ResultEntity carries no
        /// messages and no data, and the same holds for ToPreviousState below.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        #region Impostazioni
        /// <summary>
        /// Writes fixed defaults for the impostazioni step: property code, comment texts, both
        /// causali, numbering class and the default exercise. WarningBloccanti starts true, which
        /// makes a missing ammortamento stop EseguiContabilizzazione and keeps warnings on in the
        /// movement and prima nota engines.
        /// </summary>
        private void ImpostaDatiImpostazioni()
        {
            Entity.ProprietaPrimeNote = "DFPN";
            var esercizio = AlbeTorCommon.GetEsercizio(AlbeTor);

            Entity.CommentoPrimaNota = (new TextItem("Cessione Cespiti")).ToString();
            Entity.CommentoMovimentoCespite = (new TextItem("Cessione Cespiti")).ToString();

            Entity.WarningBloccanti = true;
            Entity.CausaleCespite = "DISM";
            Entity.CausaleContabile = "DISM";
            Entity.ClasseNumerazione = Entity.ClasseDefault;
            // The property record is looked up with the ProprietaPrimeNote code assigned at the
            // top of this method, so that assignment has to come first.
            Entity.SetProprietaPrimaNota(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.ProprietaPrimeNote));
            Entity.SetDefaultEsercizio(esercizio);
        }
        #endregion

        #region GestioneCespiti

        /// <summary>
        /// Rebuilds the candidate table through CreateTempTableSP with CSPCespitiDaDismettere and
        /// the filter fields on the entity. The previous table is dropped first so repeated
        /// refreshes leave no temp tables behind. The new table is stored on Entity and added to
        /// result.Data even when empty; an empty table also adds a warning, which ToLastState
        /// treats as a stop.
        /// </summary>
        private void Refresh(ResultEntity result)
        {
            if (Entity.RigheCespitiDaDismettere != null)
            {
                DropTempTable(Entity.RigheCespitiDaDismettere);
            }

            // Esercizio is passed as an int and the code, category, class and subclass filters as
            // strings, each taken from the entity unchanged, blanks included.
            DataParameters parameters = new();
            parameters.Add(new DataParameter("DalCodice", DataType.String, Entity.DalCodice));
            parameters.Add(new DataParameter("AlCodice", DataType.String, Entity.AlCodice));
            parameters.Add(new DataParameter("Categoria", DataType.String, Entity.Categoria));
            parameters.Add(new DataParameter("Classe", DataType.String, Entity.Classe));
            parameters.Add(new DataParameter("Sottoclasse", DataType.String, Entity.Sottoclasse));
            parameters.Add(new DataParameter("Esercizio", DataType.Int, Entity.Esercizio));

            var tempTable = CreateTempTableSP<RigaCespitiDaDismettere>("RigheCespitiDaDismettere", "CSPCespitiDaDismettere", parameters);
            if(tempTable.IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono Cespiti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
            }

            Entity.RigheCespitiDaDismettere = tempTable;
            result.Data.Add(tempTable);
        }

        /// <summary>
        /// Selezione check: counts rows whose IsSelected differs from Unselected, so any other
        /// value counts as selected; a count of zero adds a warning.
        /// </summary>
        private void ControllaSelezionati(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            // Unselected is cast to short so it appears in the SQL text as a number.
            string sqlSelected = string.Format("SELECT COUNT(*) FROM {0} WHERE IsSelected <> {1} ", Entity.RigheCespitiDaDismettere.TableName, (short)TempTableColumnIsSelected.Unselected);
            if ((int)db.ExecuteScalar(sqlSelected, (DataParameters)null) == 0)
            {
                messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
            }
        }

        #endregion

        #region CheckCespiti

        /// <summary>
        /// Impostazioni check: each missing field adds its own warning tagged with the property
        /// name, and every check runs, so three blank fields give three messages. An Esercizio of 0
        /// counts as unset, and blank or whitespace-only strings count as missing.
        /// </summary>
        private void ControllaImpostazioni(MessageList messageList)
        {
            if (Entity.Esercizio == 0)
            {
                messageList.Add(new MessageItem("Impostare l'esercizio", -1, "Esercizio", MessageType.Warning));
            }
            if(DBHelper.IsNullDate(Entity.DataRegistrazione))
            {
                messageList.Add(new MessageItem("Compilare la Data Registrazione", -1, "DataRegistrazione", MessageType.Warning));
            }
            if (DBHelper.IsNullDate(Entity.DataCompetenza))
            {
                messageList.Add(new MessageItem("Compilare la Data Competenza", -1, "DataCompetenza", MessageType.Warning));
            }
            if (string.IsNullOrWhiteSpace(Entity.ProprietaPrimeNote))
            {
                messageList.Add(new MessageItem("Compilare la Proprietà della Prima Nota Contabile", -1, "ProprietaPrimeNote", MessageType.Warning));
            }
            if (string.IsNullOrWhiteSpace(Entity.SezionaleContabile))
            {
                messageList.Add(new MessageItem("Compilare il Sezionale della Prima Nota Contabile", -1, "SezionaleContabile", MessageType.Warning));
            }
            if (string.IsNullOrWhiteSpace(Entity.ClasseNumerazione))
            {
                messageList.Add(new MessageItem("Compilare il Classe Numerazione del Movimento Cespite", -1, "ClasseNumerazione", MessageType.Warning));
            }
        }

        /// <summary>
        /// Simulazione check: reads every row of the dismissal master table and warns, naming the
        /// cespite, for each row with a zero QtaDaDismettere or a blank CodConto.
        /// ControlloCodiciConto then runs on the same rows, also when the table is empty.
        /// </summary>
        private void ControllaDati(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            List<RigaCespitiDaDismettere> dati = db.ExecuteRead<List<RigaCespitiDaDismettere>> ($"SELECT * FROM {Entity.RigheDismissioniDaContabilizzare.Master.TableName}");
            if (dati.Count != 0)
            {
                foreach (RigaCespitiDaDismettere riga in dati)
                {
                    if (riga.QtaDaDismettere == 0)
                    {
                        messageList.Add(new MessageItem("Il Cespite {0} ha una Quantità da dismettere pari a zero.", -1, MessageType.Warning, riga.CodCespite));
                    }
                    if(string.IsNullOrWhiteSpace(riga.CodConto))
                    {
                        messageList.Add(new MessageItem("Manca il Conto Immobilizzazione per il Cespite {0}", -1, MessageType.Warning, riga.CodCespite));
                    }
                }
            }
            ControlloCodiciConto(messageList, dati);
        }

        /// <summary>
        /// Checks the company accounts the rows will need: for each difference type that occurs at
        /// least once (Plusvalenza, Minusvalenza, InsussistenzaPassiva) the matching account on
        /// Entity must be set. One warning per type is added however many rows have it, so ten
        /// Minusvalenza rows with a blank ContoMinusvalenze give one message.
        /// </summary>
        private void ControlloCodiciConto(MessageList messageList, List<RigaCespitiDaDismettere> righeDaDismettere)
        {
            if (righeDaDismettere.Any(r => r.TipoDifferenzaCivilistica == Enum.TipoRisultatoDismissione.Plusvalenza) && string.IsNullOrWhiteSpace(Entity.ContoPlusvalenze))
            {
                messageList.Add(new MessageItem("Impostare nei Parametri Azienda Cespiti il Codice Conto relativo alla rilevazione delle Plusvalenze", -1, MessageType.Warning));
            }
            if (righeDaDismettere.Any(r => r.TipoDifferenzaCivilistica == Enum.TipoRisultatoDismissione.Minusvalenza) && string.IsNullOrWhiteSpace(Entity.ContoMinusvalenze))
            {
                messageList.Add(new MessageItem("Impostare nei Parametri Azienda Cespiti il Codice Conto relativo alla rilevazione delle Minusvalenze", -1, MessageType.Warning));
            }
            if (righeDaDismettere.Any(r => r.TipoDifferenzaCivilistica == Enum.TipoRisultatoDismissione.InsussistenzaPassiva) && string.IsNullOrWhiteSpace(Entity.ContoInsussistenze))
            {
                messageList.Add(new MessageItem("Impostare nei Parametri Azienda Cespiti il Codice Conto relativo alla rilevazione delle Insussistenze Passive", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Copies the selected candidates into the master/detail set
        /// RigheDismissioniDaContabilizzare: master rows from GetSqlCespitiSelezionati and
        /// matricola rows from GetSqlMatricoleSelezionate, linked on CodCespite. Both tables of any
        /// previous set are dropped first.
        /// </summary>
        private void PreparaDismissione(ResultEntity result, bool aggiornaEntita)
        {
            if (Entity.RigheDismissioniDaContabilizzare != null)
            {
                DropTempTable(Entity.RigheDismissioniDaContabilizzare.Master);
                DropTempTable(Entity.RigheDismissioniDaContabilizzare.Slave);
            }

            DataParameters parameters = new();
            // Both queries share this parameter list: @IsSelectedUnSelected keeps only selected
            // rows, and @Materiali limits matricole to rows of TipologiaCespite.Materiale.
            parameters.Add(new DataParameter("@IsSelectedUnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
            parameters.Add(new DataParameter("@Materiali", DataType.Int, TipologiaCespite.Materiale));

            PropertyRelation relation = new("CodCespite", "CodCespite", DataType.String);

            var tempTable = CreateTempTable1N<RigaCespitiDaDismettere, RigaMatricoleDaDismettere>("RigheDismissioniDaContabilizzare", GetSqlCespitiSelezionati(), parameters
            , GetSqlMatricoleSelezionate(), parameters, relation);

            // With aggiornaEntita true (from ToLastState) the set is stored on Entity and not
            // returned; with false (from ToNextState in Selezione) it is only added to result.Data
            // and this method does not assign it to Entity.
            if (aggiornaEntita)
            {
                Entity.RigheDismissioniDaContabilizzare = tempTable;
            }
            else
            {
                result.Data.Add(tempTable);
            }
        }

        /// <summary>
        /// Builds the SELECT INTO for the master table: the candidate columns plus the analytic
        /// flags and section of the immobilizzazione account (PDC) and of the category's fondo
        /// account (PDC2). Each analytic code is resolved by a CASE chain that takes the first
        /// non-blank source, where blank means NULL or empty because of ISNULL(x, '') &lt;&gt; ''.
        /// </summary>
        private string GetSqlCespitiSelezionati()
        {
            StringBuilder sql = new();
            sql.Clear();
            sql.Append("SELECT T.CodCespite, T.Descrizione, T.QtaDaDismettere, T.ValoreDaDismettere, T.AmmortamentiPrecedenti, ");
            sql.Append("T.FondiDismessi, T.QuotaGiaAmmortizzata, T.ValoreNetto, T.RicavoVendita, T.Differenza, T.TipoDifferenzaEnum, ");
            sql.Append("T.CodConto, T.DescrizioneConto, T.Categoria, T.CodClasseCespite, T.CodSottoClasseCespite, T.CostoStoricoAcquisto, ");
            sql.Append("T.DataAcquisto, T.TipoCespite, T.AmmortamentiPrecedentiBil, T.FondiDismessiBil, T.QuotaGiaAmmortizzataBil, ");
            sql.Append("T.ValoreNettoBil, T.DifferenzaBil, T.TipoDifferenzaEnumBil, ");
            sql.Append("CSPCategorieCespiti.CodContoFdoAmmto, PDC.GeneraMovCdc, PDC.GeneraMovCom, PDC.SezioneBilancio AS SezioneContabile, PDC2.GeneraMovCdc AS GeneraMovCdcFdo, PDC2.GeneraMovCom AS GeneraMovComFdo, PDC2.SezioneBilancio AS SezioneContabileFdo,  ");

            // With AccorpaCategoria the rows of one category are posted together, so codes come
            // from the category first and the account second, and no code stored on the single
            // cespite is read. For example a non-blank category CodRiparto wins over the account's
            // CodRipartoAna; if the category's is blank the account's is used.
            if(Entity.AccorpaCategoria)
            {
                sql.Append("CodRiparto = CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC.CodRipartoAna END, ");
                sql.Append("CodRipartoFdo = CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC2.CodRipartoAna END, ");
                sql.Append("CodCDC = CASE WHEN ISNULL(CSPCategorieCespiti.CodCDC, '') <> '' THEN CSPCategorieCespiti.CodCDC ELSE '' END, ");
                // When the category has no sottocentro, the first row marked Default = 1 in
                // ANAMatriceCentriCosto for the category's centro is used; TOP 1 takes one row if
                // several are marked, and the sottocommessa below follows the same pattern with
                // ANAMatriceCommesse.
                sql.Append("CodSottoCDC = CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCDC, '') <> '' THEN CSPCategorieCespiti.CodSottoCDC ELSE(SELECT TOP 1 CodSottoCdc FROM ANAMatriceCentriCosto WHERE ANAMatriceCentriCosto.CodCdc = ISNULL(CSPCategorieCespiti.CodCDC, '')  AND[Default] = 1) END, ");
                sql.Append("CodContoANACdc = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC.CodContoANACdc END, ");
                sql.Append("CodContoANACdcFdo = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC2.CodContoANACdc END, ");
                sql.Append("CodCommessa = CASE WHEN ISNULL(CSPCategorieCespiti.CodCommessa, '') <> '' THEN CSPCategorieCespiti.CodCommessa ELSE '' END, ");
                sql.Append("CodSottoCommessa = CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCommessa, '') <> '' THEN CSPCategorieCespiti.CodSottoCommessa ELSE(SELECT TOP 1 CodSottocommessa FROM ANAMatriceCommesse WHERE ANAMatriceCommesse.CodCommessa = ISNULL(CSPCategorieCespiti.CodCommessa, '') AND[Default] = 1) END, ");
                sql.Append("CodContoANACom = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC.CodContoAnaliticoDefault END, ");
                sql.Append("CodContoANAComFdo = CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC2.CodContoAnaliticoDefault END ");
            }
            else
            {
                // Without AccorpaCategoria each cespite is posted on its own, so the chain has
                // three levels: the cespite's own code, then the category's, then the account's.
                // CDC and commessa have no account level and end in an empty string.
                sql.Append("CodRiparto = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodRiparto, '') <> '' THEN CSPCespitiInAmmortamento.CodRiparto ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC.CodRipartoAna END END, ");
                sql.Append("CodRipartoFdo = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodRiparto, '') <> '' THEN CSPCespitiInAmmortamento.CodRiparto ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodRiparto, '') <> '' THEN CSPCategorieCespiti.CodRiparto ELSE PDC2.CodRipartoAna END END, ");
                sql.Append("CodCDC = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodCDC, '') <> '' THEN CSPCespitiInAmmortamento.CodCDC ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodCDC, '') <> '' THEN CSPCategorieCespiti.CodCDC ELSE '' END END, ");
                sql.Append("CodSottoCDC = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodSottoCDC, '') <> '' THEN  CSPCespitiInAmmortamento.CodSottoCDC ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCDC, '') <> '' THEN CSPCategorieCespiti.CodSottoCDC ELSE(SELECT TOP 1 CodSottoCdc FROM ANAMatriceCentriCosto WHERE ANAMatriceCentriCosto.CodCdc = ISNULL(CSPCespitiInAmmortamento.CodCDC,CSPCategorieCespiti.CodCDC) AND[Default] = 1) END END, ");
                sql.Append("CodContoANACdc = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACdc, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACdc ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC.CodContoANACdc END END, ");
                sql.Append("CodContoANACdcFdo = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACdc, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACdc ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACdc, '') <> '' THEN CSPCategorieCespiti.CodContoANACdc ELSE PDC2.CodContoANACdc END END, ");
                sql.Append("CodCommessa = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodCommessa, '') <> '' THEN CSPCespitiInAmmortamento.CodCommessa ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodCommessa, '') <> '' THEN CSPCategorieCespiti.CodCommessa ELSE '' END END, ");
                sql.Append("CodSottoCommessa = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodSottoCommessa, '') <> '' THEN CSPCespitiInAmmortamento.CodSottoCommessa ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodSottoCommessa, '') <> '' THEN CSPCategorieCespiti.CodSottoCommessa ELSE(SELECT TOP 1 CodSottocommessa FROM ANAMatriceCommesse WHERE ANAMatriceCommesse.CodCommessa = ISNULL(CSPCespitiInAmmortamento.CodCommessa,CSPCategorieCespiti.CodCommessa) AND[Default] = 1) END END, ");
                sql.Append("CodContoANACom = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACom, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACom ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC.CodContoAnaliticoDefault END END, ");
                sql.Append("CodContoANAComFdo = CASE WHEN ISNULL(CSPCespitiInAmmortamento.CodContoANACom, '') <> '' THEN CSPCespitiInAmmortamento.CodContoANACom ELSE CASE WHEN ISNULL(CSPCategorieCespiti.CodContoANACom, '') <> '' THEN CSPCategorieCespiti.CodContoANACom ELSE PDC2.CodContoAnaliticoDefault END END  ");
            }

            // The INTO target is the TempTablePlaceHolder value rather than a fixed table name;
            // every query builder in this class uses the same pattern.
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.AppendFormat("FROM {0} T ", Entity.RigheCespitiDaDismettere.TableName);
            // The inner joins drop any candidate without a matching cespite or category row; the
            // left joins keep rows whose account or fondo account is missing from
            // STDPianoDeiConti, leaving those PDC or PDC2 columns NULL.
            sql.Append("INNER JOIN CSPCespitiInAmmortamento ON T.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
            sql.Append("INNER JOIN CSPCategorieCespiti ON CSPCespitiInAmmortamento.CodCategoria = CSPCategorieCespiti.CodCategoria ");
            sql.Append("LEFT OUTER JOIN STDPianoDeiConti PDC ON T.CodConto = PDC.CodConto ");
            sql.Append("LEFT OUTER JOIN STDPianoDeiConti PDC2 ON CSPCategorieCespiti.CodContoFdoAmmto = PDC2.CodConto ");
            sql.AppendFormat("WHERE IsSelected <> @IsSelectedUnSelected ");
            return sql.ToString();
        }

        /// <summary>
        /// Builds the detail query: undismissed matricole (Dismesso = 0) of selected Materiale
        /// rows, each copied with Dismesso set to 1. Manual mode in EseguiContabilizzazione reads
        /// only rows with Dismesso &lt;&gt; 0, so every matricola starts included and any whose
        /// flag is cleared is left out.
        /// </summary>
        private string GetSqlMatricoleSelezionate()
        {
            StringBuilder sql = new();
            sql.Clear();
            sql.Append("SELECT M.CodCespite, IdMatricola, NrSerie, Matricola, 1 as Dismesso, Ubicazione, Note, IdMovCespiteDism, IdRigaDism, NrSerieGenerale ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM CSPMatricole M ");
            sql.AppendFormat("RIGHT OUTER JOIN {0} D ", Entity.RigheCespitiDaDismettere.TableName);
            sql.Append("ON (D.CodCespite = M.CodCespite) ");
            sql.Append("WHERE IsSelected <> @IsSelectedUnSelected ");
            sql.Append("AND D.TipoCespite = @Materiali ");
            sql.Append("AND M.Dismesso = 0 ");
            return sql.ToString();
        }

        /// <summary>
        /// Creates the empty table for created documents: WHERE 0 = 1 returns no rows, so SELECT
        /// INTO copies only the column shape of DataReg, IdMovCespite and IdDoc and adds a
        /// Descrizione column; AggiornaEsitoPositivo fills it later.
        /// </summary>
        private string GetSqlContabilizzate()
        {
            StringBuilder sql = new();
            sql.Append("SELECT DataReg, REPLICATE(200, '') AS Descrizione, IdMovCespite, IdDoc ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM CSPCespitiMovTesta ");
            sql.Append("WHERE 0 = 1 ");
            return sql.ToString();
        }

        /// <summary>
        /// Same empty-shape technique for the error master table, keyed by CodCespite with a
        /// Messaggio column; AggiornaEsitoNegativoMasterListaControllo fills it.
        /// </summary>
        private string GetSqlErroriMaster()
        {
            StringBuilder sql = new();
            sql.Append("SELECT CodCespite,  REPLICATE(200, '') AS Messaggio ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM CSPCespitiMovRighe ");
            sql.Append("WHERE 0 = 1 ");
            return sql.ToString();
        }

        /// <summary>
        /// Error detail table: the master's columns plus TipoErrore cast to INT, so a MessageType
        /// can be stored as a number.
        /// </summary>
        private string GetSqlErroriSlave()
        {
            StringBuilder sql = new();
            sql.Append("SELECT CodCespite,  REPLICATE(200, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM CSPCespitiMovRighe ");
            sql.Append("WHERE 0 = 1 ");
            return sql.ToString();
        }

        /// <summary>
        /// Builds the dismissal documents from the master table. It drops old result tables,
        /// creates empty ones, reads the rows ordered by Categoria and checks ammortamento first.
        /// If that finds errors and WarningBloccanti is on, only the error table is returned.
        /// Otherwise it builds one movement and, with Contabilita licensed, one prima nota,
        /// validates them, records outcomes and saves only when toListaControllo is false and the
        /// prima nota validated.
        /// </summary>
        private void EseguiContabilizzazione(ResultEntity result, bool toListaControllo)
        {
            PulisciTabelleTemporanee();
            PropertyRelation relation = new PropertyRelation("CodCespite", "CodCespite", DataType.String);
            var tblContabilizzate = CreateTempTable<DismissioneCespitiRigaEsitoPositivo>("RigheMovimentiCreati", GetSqlContabilizzate());
            var tblEsitoNegativo = CreateTempTable1N<DismissioneCespitiRigaEsitoNegativoMaster, DismissioneCespitiRigaEsitoNegativoSlave>("EsitoNegativo", GetSqlErroriMaster(), GetSqlErroriSlave(), relation);
            // ORDER BY Categoria makes category grouping work: AccorpaCategoria mode flushes its
            // totals whenever Categoria changes, so each category must form one contiguous run to
            // produce one set of rows.
            string sql = "SELECT * FROM " + Entity.RigheDismissioniDaContabilizzare.Master.TableName + " ORDER BY Categoria";
            DataDB db = DataDBFactory.DBCreate();
            List<RigaCespitiDaDismettere> righeDaDismettere = db.ExecuteRead<List<RigaCespitiDaDismettere>>(sql);

            // CheckAmmortamentoEffettuato sits left of &&, so it runs and writes its error rows on
            // every call; WarningBloccanti only decides whether those errors stop the build. With
            // WarningBloccanti off the build continues and the same error rows are still returned
            // in tblEsitoNegativo.
            if (CheckAmmortamentoEffettuato(righeDaDismettere, tblEsitoNegativo) && Entity.WarningBloccanti)
            {
                result.Data.Add(tblEsitoNegativo);
            }
            else
            {
                ObservableList<RigaMatricoleCespiti> matricole = new();
                // Automatic mode picks matricole by quantity straight from CSPMatricole; manual
                // mode takes the detail rows still marked with Dismesso <> 0.
                if (Entity.DismissioneAutomaticaMatricole)
                {
                    matricole = db.ExecuteRead<ObservableList<RigaMatricoleCespiti>>(GetSqlDismissioneAutomatica());
                }
                else
                {
                    matricole = db.ExecuteRead<ObservableList<RigaMatricoleCespiti>>("SELECT * FROM " + Entity.RigheDismissioniDaContabilizzare.Slave.TableName + " WHERE Dismesso <> 0");
                }

                // Both documents are built in memory through their own engines; nothing is written
                // until EffettuaSalvataggio.
                var movimentoCespiteEngine = CreateEngine<MovimentiCespitiEngine>("MovimentiCespiti");
                var movCespiteEntity = movimentoCespiteEngine.ExecuteRead<MovimentiCespitiEntity>();
                var primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                var primaNotaEntity = primaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>();
                // In Simulazione both engines get WarningOff false; in other states WarningOff is
                // the negation of WarningBloccanti.
                if (mEntity.CurrentState == "Simulazione")
                {
                    movCespiteEntity.WarningOff = false;
                    primaNotaEntity.WarningOff = false;
                }
                else
                {
                    movCespiteEntity.WarningOff = !Entity.WarningBloccanti;
                    primaNotaEntity.WarningOff = !Entity.WarningBloccanti;
                }
                // The first row seeds the group state for category grouping, so the list must hold
                // at least one row at this point.
                string categoriaOld = righeDaDismettere[0].Categoria;
                CategorieCespiti categoria;
                // These are running sums for the current category in AccorpaCategoria mode; totale
                // instead accumulates what AggiungiRigheContabili returns across all rows or
                // flushes and becomes the prima nota total.
                decimal totalePlus = decimal.Zero;
                decimal totaleMinus = decimal.Zero;
                decimal totaleInsus = decimal.Zero;
                decimal totaleRicavi = decimal.Zero;
                decimal totaleFondi = decimal.Zero;
                decimal totale = decimal.Zero;

                bool generaMovimentoCdc = righeDaDismettere[0].GeneraMovimentoCdc;
                bool generaMovimentoCom = righeDaDismettere[0].GeneraMovimentoCom;
                SezioneBilancio sezioneContabile = righeDaDismettere[0].SezioneContabile;
                string modelloRiparto = righeDaDismettere[0].ModelloRiparto;
                string commessa = righeDaDismettere[0].Commessa;
                string sottocommessa = righeDaDismettere[0].Sottocommessa;
                string contoanaliticocom = righeDaDismettere[0].ContoAnaliticoCom;
                string sottocentro = righeDaDismettere[0].Sottocentro;
                string centroDiCosto = righeDaDismettere[0].CentroDiCosto;
                string contoAnaliticoCdc = righeDaDismettere[0].ContoAnaliticoCdc;
                bool generaMovimentoCdcFdo = righeDaDismettere[0].GeneraMovimentoCdcFdo;
                bool generaMovimentoComFdo = righeDaDismettere[0].GeneraMovimentoComFdo;
                SezioneBilancio sezioneContabileFdo = righeDaDismettere[0].SezioneContabileFdo;
                string modelloRipartoFdo = righeDaDismettere[0].ModelloRipartoFdo;
                string comAnaliticoFdo = righeDaDismettere[0].ContoAnaliticoComFdo;
                string cdcAnaliticoFdo = righeDaDismettere[0].ContoAnaliticoCdcFdo;

                foreach (var riga in righeDaDismettere)
                {
                    // Movement rows are added for every row whether or not Contabilita is
                    // licensed; only the accounting rows depend on that module.
                    AggiungiRigheMovimentoCespite(movCespiteEntity, riga, matricole);
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                    {
                        if (Entity.AccorpaCategoria)
                        {
                            // A new category flushes the previous category's totals into prima
                            // nota rows, then reloads the analytic settings from this row and
                            // zeroes the totals. For categories A, A, B the flush happens at the
                            // first B row, and B's totals are flushed after the loop.
                            if (riga.Categoria != categoriaOld)
                            {
                                totale += AggiungiRigheContabili(primaNotaEntity, totaleRicavi, totaleFondi, categoriaOld, totalePlus, totaleMinus, totaleInsus, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoanaliticocom, generaMovimentoCdcFdo, generaMovimentoComFdo, sezioneContabileFdo, modelloRipartoFdo, cdcAnaliticoFdo, comAnaliticoFdo);
                                categoriaOld = riga.Categoria;
                                modelloRiparto = riga.ModelloRiparto;
                                commessa = riga.Commessa;
                                sottocommessa = riga.Sottocommessa;
                                contoanaliticocom = riga.ContoAnaliticoCom;
                                generaMovimentoCdc = riga.GeneraMovimentoCdc;
                                generaMovimentoCom = riga.GeneraMovimentoCom;
                                sezioneContabile = riga.SezioneContabile;
                                modelloRipartoFdo = riga.ModelloRipartoFdo;
                                comAnaliticoFdo = riga.ContoAnaliticoComFdo;
                                generaMovimentoCdcFdo = riga.GeneraMovimentoCdcFdo;
                                generaMovimentoComFdo = riga.GeneraMovimentoComFdo;
                                sezioneContabileFdo = riga.SezioneContabileFdo;
                                centroDiCosto = riga.CentroDiCosto;
                                sottocentro = riga.Sottocentro;
                                contoAnaliticoCdc = riga.ContoAnaliticoCdc;
                                cdcAnaliticoFdo = riga.ContoAnaliticoCdcFdo;
                                totaleInsus = decimal.Zero;
                                totaleMinus = decimal.Zero;
                                totalePlus = decimal.Zero;
                                totaleRicavi = decimal.Zero;
                                totaleFondi = decimal.Zero;
                            }
                            categoria = AlbeTorCommon.GetCategorieCespiti(AlbeTor, riga.Categoria);
                            // When the row's CodConto equals the category's ContoImmobilizzazioni
                            // the running ricavo total becomes zero, otherwise RicavoVendita is
                            // added; likewise the fondo total is zero for a category whose
                            // ContoImmobilizzazioni and ContoFondoAmmortamento are the same
                            // account, otherwise QuotaGiaAmmortizzataCivilistica is added.
                            totaleRicavi = (riga.CodConto == categoria.ContoImmobilizzazioni) ? decimal.Zero : totaleRicavi + riga.RicavoVendita;
                            totaleFondi = (categoria.ContoImmobilizzazioni == categoria.ContoFondoAmmortamento) ? decimal.Zero : totaleFondi + riga.QuotaGiaAmmortizzataCivilistica;
                            // Each row's DifferenzaCivilistica goes into the total for its type;
                            // any other type adds nothing.
                            switch (riga.TipoDifferenzaCivilistica)
                            {
                                case Enum.TipoRisultatoDismissione.Plusvalenza:
                                    totalePlus += riga.DifferenzaCivilistica;
                                    break;
                                case Enum.TipoRisultatoDismissione.Minusvalenza:
                                    totaleMinus += riga.DifferenzaCivilistica;
                                    break;
                                case Enum.TipoRisultatoDismissione.InsussistenzaPassiva:
                                    totaleInsus += riga.DifferenzaCivilistica;
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Per-row mode: the amounts are this row's alone, and differenzaImmo
                            // is the balancing amount for the immobilizzazione account. A
                            // Plusvalenza is subtracted and any other difference added; for
                            // example fondo 600, ricavo 500 and a Plusvalenza of 100 give 600 +
                            // 500 - 100 = 1000.
                            categoria = AlbeTorCommon.GetCategorieCespiti(AlbeTor, riga.Categoria);

                            totaleRicavi = (riga.CodConto == categoria.ContoImmobilizzazioni) ? decimal.Zero : riga.RicavoVendita;
                            totaleFondi = (categoria.ContoImmobilizzazioni == categoria.ContoFondoAmmortamento) ? decimal.Zero : riga.QuotaGiaAmmortizzataCivilistica;
                            decimal differenzaImmo;
                            if (riga.TipoDifferenzaCivilistica == Enum.TipoRisultatoDismissione.Plusvalenza)
                            {
                                differenzaImmo = totaleFondi + totaleRicavi - riga.DifferenzaCivilistica;
                            }
                            else
                            {
                                differenzaImmo = totaleFondi + totaleRicavi + riga.DifferenzaCivilistica;
                            }
                            // The row's own analytic settings are passed, so each cespite gets its
                            // own set of prima nota rows.
                            totale += AggiungiRigheContabili(primaNotaEntity, totaleRicavi, totaleFondi, differenzaImmo, riga, categoria, riga.GeneraMovimentoCdc, riga.GeneraMovimentoCom, riga.SezioneContabile, riga.ModelloRiparto, riga.CentroDiCosto, riga.Sottocentro, riga.ContoAnaliticoCdc, riga.Commessa, riga.Sottocommessa, riga.ContoAnaliticoCom, riga.GeneraMovimentoCdcFdo, riga.GeneraMovimentoComFdo, riga.SezioneContabileFdo, riga.ModelloRipartoFdo, riga.ContoAnaliticoCdcFdo, riga.ContoAnaliticoComFdo);
                        }
                    }
                }

                // Creazione testate
                CreaTestaMovimentoCespite(movCespiteEntity, matricole);
                // The last category's totals are flushed here, because inside the loop a category
                // is flushed only when the next one starts.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    if (Entity.AccorpaCategoria)
                    {
                        totale += AggiungiRigheContabili(primaNotaEntity, totaleRicavi, totaleFondi, categoriaOld, totalePlus, totaleMinus, totaleInsus, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoanaliticocom, generaMovimentoCdcFdo, generaMovimentoComFdo, sezioneContabileFdo, modelloRipartoFdo, cdcAnaliticoFdo, comAnaliticoFdo);
                    }
                    // The header is filled after all rows so it can take the summed total, which
                    // counts both the dare and the avere amounts of every row written.
                    CreaTestaPrimaNota(primaNotaEntity, totale);
                }
                // contabili becomes true only when the prima nota validates, which also needs the
                // Contabilita module, and it gates the save below.
                bool contabili = false;
                // The movement is validated first; the prima nota is checked only when the
                // movement passes, so a movement failure records movement errors alone.
                var messaggiMovimentoCespite = movimentoCespiteEngine.ExecuteCheckEntity();
                if (movCespiteEntity.IsValidated)
                {
                    AggiornaEsitoPositivoTabelle(toListaControllo, tblContabilizzate, true, movCespiteEntity.IdMovCespite, 0);
                    if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                    {
                        var messaggiPrimaNota = primaNotaEngine.ExecuteCheckEntity();
                        if (primaNotaEntity.IsValidated)
                        {
                            // Each validated document adds one positive-outcome row, so a full
                            // success writes two rows: one for the movement and one for the prima
                            // nota.
                            AggiornaEsitoPositivoTabelle(toListaControllo, tblContabilizzate, false, 0, primaNotaEntity.IdPrimaNota);
                            contabili = true;
                        }
                        else
                        {
                            AggiornaEsitoNegativoTabelle(tblEsitoNegativo, messaggiPrimaNota, false);
                        }
                    }
                    // With toListaControllo true nothing is saved; otherwise saving needs
                    // contabili, so without the Contabilita module this path does not call
                    // EffettuaSalvataggio.
                    if (!toListaControllo)
                    {
                        if (contabili)
                        {
                            EffettuaSalvataggio(db, movimentoCespiteEngine, primaNotaEngine);
                        }
                    }
                }
                else
                {
                    AggiornaEsitoNegativoTabelle(tblEsitoNegativo, messaggiMovimentoCespite, true);
                }
                // Both result tables are refreshed and returned whatever the outcome.
                Refresh(tblContabilizzate);
                Refresh(tblEsitoNegativo);
                result.Data.Add(tblContabilizzate);
                result.Data.Add(tblEsitoNegativo);
            }
        }

        /// <summary>
        /// Writes one positive-outcome row with the text for the movement or the prima nota. With
        /// listaControllo true both IDs are stored as 0; otherwise the given IDs are stored, where
        /// callers pass 0 for the document the row is not about.
        /// </summary>
        private void AggiornaEsitoPositivoTabelle(bool listaControllo, TempTable tblContabilizzate, bool movimentoCespite, int idMovimentoCespite, int idPrimaNota)
        {
            string esitoPositivo = string.Empty;

            if (movimentoCespite)
            {
                esitoPositivo = "Movimento Cespite creato correttamente";
            }
            else
            {
                esitoPositivo = "Prima Nota creata correttamente";
            }

            if (listaControllo)
            {
                AggiornaEsitoPositivo(tblContabilizzate.TableName, Entity.DataRegistrazione, (new TextItem(esitoPositivo)).ToString());
            }
            else
            {
                AggiornaEsitoPositivo(tblContabilizzate.TableName, Entity.DataRegistrazione, (new TextItem(esitoPositivo)).ToString(), idMovimentoCespite, idPrimaNota);
            }
        }

        /// <summary>
        /// Writes one master error row keyed by the literal MovCespite or PNota text, then one
        /// detail row per message under the same key with its text and type. Each message is cast
        /// to TextItem, so every message must be one for the cast to succeed.
        /// </summary>
        private void AggiornaEsitoNegativoTabelle(TempTable1N tblEsitoNegativo, MessageList mes, bool movimentoCespite)
        {
            string msgMaster = string.Empty;
            string msgSlave = string.Empty;

            if (movimentoCespite)
            {
                msgMaster = "MovCespite";
                msgSlave = "Errore durante la creazione del movimento cespite";
            }
            else
            {
                msgMaster = "PNota";
                msgSlave = "Errore durante la creazione della prima nota";
            }

            AggiornaEsitoNegativoMasterListaControllo(tblEsitoNegativo.Master.TableName, (new TextItem(msgMaster)).ToString(), (new TextItem(msgSlave)).ToString());
            for (int i = 0; i < mes.Count; i++)
            {
                AggiornaEsitoNegativoSlaveListaControllo(tblEsitoNegativo.Slave.TableName, (new TextItem(msgMaster)).ToString(), ((TextItem)mes[i]).Text, mes[i].Type);
            }

        }

        /// <summary>
        /// Saves both documents in one transaction on the shared DataDB: the movement first, then
        /// the prima nota when Contabilita is licensed. Any exception rolls both back and is
        /// rethrown, and the connection is closed in every case, so a failing prima nota leaves no
        /// saved movement behind.
        /// </summary>
        private static void EffettuaSalvataggio(DataDB db,
            MovimentiCespitiEngine movimentoCespiteEngine,
            PrimaNotaEngine primaNotaEngine)
        {
            try
            {
                db.Open();
                db.BeginTransaction();
                movimentoCespiteEngine.ExecuteUpdate(db);
                if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
                {
                    primaNotaEngine.ExecuteUpdate(db);
                }
                db.CommitTransaction();
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Drops result tables from an earlier run when the entity still refers to them, before
        /// EseguiContabilizzazione creates new ones.
        /// </summary>
        private void PulisciTabelleTemporanee()
        {
            if (Entity.RigheMovimentiCreati != null)
            {
                DropTempTable(Entity.RigheMovimentiCreati);
            }

            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }
        }

        /// <summary>
        /// Returns true when any row has no ammortamento for Entity.Esercizio and
        /// CostoStoricoAcquisto differs from QuotaGiaAmmortizzata. A cost of 1000 with 1000 already
        /// ammortized passes even with no quota this year, while 1000 against 800 fails. Each
        /// failure writes a master row and an Error detail row keyed by the cespite code, and every
        /// row is checked before returning.
        /// </summary>
        private bool CheckAmmortamentoEffettuato(List<RigaCespitiDaDismettere> righeDaDismettere, TempTable1N tblEsitoNegativo)
        {
            bool error = false;
            foreach (var riga in righeDaDismettere)
            {
                CespitiDataLayer cespitiDataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
                if (!cespitiDataLayer.EsisteAmmortamentoEsercizio(riga.CodCespite, Entity.Esercizio) && riga.CostoStoricoAcquisto != riga.QuotaGiaAmmortizzata)
                {
                    AggiornaEsitoNegativoMasterListaControllo(tblEsitoNegativo.Master.TableName, (new TextItem(string.Format("{0}", riga.CodCespite))).ToString(), (new TextItem("Errore durante i controlli")).ToString());
                    string checkSlave = string.Format("Non esistono quote di ammortamento dell'esercizio per il Cespite {0}", riga.CodCespite);

                    AggiornaEsitoNegativoSlaveListaControllo(tblEsitoNegativo.Slave.TableName, (new TextItem(string.Format("{0}", riga.CodCespite))).ToString(), checkSlave, MessageType.Error);
                    error = true;
                }
            }
            Refresh(tblEsitoNegativo);
            return error;
        }

        /// <summary>
        /// Questa query serve per recuperare le matricole dei cespiti da dismettere automaticamente, da questa query bisogna anche considerare la quantità da dismettere 
        /// ad esempio se ho una quantità da dismettere pari a 1 di un cespite con 2 matricole la data macroS dovrà contre la matricola con progressivo pari a 1
        /// (non dovrà contene due matricole per la stessa riga anche se il cespite ne ha di più), idem se la quantità da dismettere fosse pari a 2 la data macro
        /// dovrà contenere le due matricole (una con progessivo 1 e una con progressivo 2).
        /// </summary>
        /// <returns></returns>
        private string GetSqlDismissioneAutomatica()
        {
            StringBuilder sql = new();
            // Matricolato numbers each cespite's undismissed matricole 1, 2, 3 in IdMatricola
            // order, and the join keeps those numbered up to QtaDaDismettere, so 3 matricole with
            // a quantity of 2 give the two lowest IdMatricola. The LEFT JOIN means a master row
            // without matching matricole still yields one row with all columns NULL, and only
            // master rows with tipoCespite = 1 are read.
            sql.Append(";WITH Matricolato(CodCespite,IdMatricola, NrSerie, Matricola, Dismesso, Ubicazione, Note, IdMovCespiteDism, IdRigaDism, NrSerieGenerale, Progressivo) ");
            sql.Append("AS (SELECT CodCespite,IdMatricola, NrSerie, Matricola, 1 as Dismesso, Ubicazione, Note, IdMovCespiteDism, IdRigaDism, NrSerieGenerale, ");
            sql.Append("Progressivo = ROW_NUMBER() OVER (PARTITION BY M.codcespite ORDER BY M.codcespite,idmatricola) ");
            sql.Append("FROM CSPMatricole M ");
            sql.Append("WHERE Dismesso = 0) ");
            sql.Append("SELECT M.* ");
            sql.AppendFormat("FROM {0} R ", Entity.RigheDismissioniDaContabilizzare.Master.TableName);
            sql.Append("LEFT JOIN Matricolato M ON R.CodCespite = M.CodCespite AND M.progressivo <= R.QtaDaDismettere  ");
            sql.Append("WHERE R.tipoCespite = 1 ");
            return sql.ToString();
        }

        /// <summary>
        /// Fills the prima nota header from the wizard settings: causale, property, dates,
        /// sezionale, base currency at fixing 1 and the total passed in. Protocol and reference
        /// come from the current numbering of a definitive prima nota on the sezionale at the
        /// registration date; the accounting and registration exercises are found from the
        /// competence and registration dates.
        /// </summary>
        private void CreaTestaPrimaNota(PrimaNotaContabileEntity primaNotaEntity, decimal importo)
        {
            primaNotaEntity.CausaleContabile = Entity.CausaleContabile;
            primaNotaEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleContabile), true);
            primaNotaEntity.Proprieta = Entity.ProprietaPrimeNote;
            primaNotaEntity.DataRegistrazione = Entity.DataRegistrazione;
            primaNotaEntity.DataDocumento = Entity.DataRegistrazione;
            primaNotaEntity.DataCompetenzaContabile = Entity.DataCompetenza;
            primaNotaEntity.SezionaleIva = Entity.SezionaleContabile;
            primaNotaEntity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            primaNotaEntity.Fixing = 1;
            primaNotaEntity.Commento = Entity.CommentoPrimaNota;
            primaNotaEntity.TotaleDocumento = importo;
            primaNotaEntity.TotaleDocumentoVB = importo;
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Enum.TipologiaDocumento.PrimaNotaDefinitiva, Entity.DataRegistrazione, Enum.TipoFamigliaDocumento.Contabile, Enum.TipoRegistro.Chiuso, Entity.SezionaleContabile);
            primaNotaEntity.Protocollo = numerazione.UltimoNumero;
            primaNotaEntity.Riferimento = numerazione.Riferimento;
            primaNotaEntity.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            primaNotaEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.ProprietaPrimeNote), false);

            // With the Analitica module, CodCausaleCommessa is copied from Impostazioni after
            // SetParametriAzienda has run, and then SetDatiDefaultAnalitica is called.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                primaNotaEntity.CodCausaleCommessa = primaNotaEntity.Impostazioni.CodCausaleCommessa;
                primaNotaEntity.SetDatiDefaultAnalitica();
            }
            primaNotaEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenza));
            primaNotaEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione));
            primaNotaEntity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));
        }

        /// <summary>
        /// Category-grouped version: writes the prima nota rows for one category's totals and
        /// returns the sum of their amounts. Ricavo, fondo, minusvalenza and insussistenza rows go
        /// in dare and plusvalenza in avere, and the immobilizzazione account takes the balance.
        /// Zero amounts write no row.
        /// </summary>
        private decimal AggiungiRigheContabili(
            PrimaNotaContabileEntity primaNotaEntity,
            decimal ricavoVendita,
            decimal parteGiaAmmortizzata,
            string categoria,
            decimal plusvalenza,
            decimal minusvalenza,
            decimal insussistenza,
            bool generaMovimentoCdc,
            bool generaMovimentoCom,
            SezioneBilancio sezioneContabile,
            string modelloRiparto,
            string centroDiCosto,
            string sottocentro,
            string contoAnaliticoCdc,
            string commessa,
            string sottocommessa,
            string contoAnaliticoCom,
            bool generaMovimentoCdcFdo,
            bool generaMovimentoComFdo,
            SezioneBilancio sezioneContabileFdo,
            string modelloRipartoFdo,
            string contoAnaliticoCdcFdo,
            string contoAnaliticoComFdo)
        {
            decimal result = decimal.Zero;
            CategorieCespiti categ = AlbeTorCommon.GetCategorieCespiti(AlbeTor, categoria);
            // totale is the balance for the immobilizzazione account. For fondo 600, ricavo 500
            // and plusvalenza 100 it is 1000, written in avere, so dare 500 + 600 = 1100 matches
            // avere 100 + 1000; the method then returns 2200, because both sides are summed.
            decimal totale = parteGiaAmmortizzata + ricavoVendita - plusvalenza + minusvalenza + insussistenza;

            if (ricavoVendita != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categ.ContoImmobilizzazioni, (new TextItem("Ricavo dismissione Cespite categoria {0}", -1, categoria)).ToString(), ricavoVendita, ricavoVendita, 0, 0, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoAnaliticoCom);
                result += ricavoVendita;
            }
            if (parteGiaAmmortizzata != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categ.ContoFondoAmmortamento, (new TextItem("Fondo dismissione categoria {0}", -1, categoria)).ToString(), parteGiaAmmortizzata, parteGiaAmmortizzata, 0, 0, generaMovimentoCdcFdo, generaMovimentoComFdo, sezioneContabileFdo, modelloRipartoFdo, centroDiCosto, sottocentro, contoAnaliticoCdcFdo, commessa, sottocommessa, contoAnaliticoComFdo);
                result += parteGiaAmmortizzata;
            }
            if (plusvalenza != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, Entity.ContoPlusvalenze, (new TextItem("Plusvalenza categoria {0}", -1, categoria)).ToString(), 0, 0, plusvalenza, plusvalenza, Entity.ContoPlusvalenzeGeneraCdc, Entity.ContoPlusvalenzeGeneraCom, Entity.SezioneBilancioPlusvalenze, modelloRiparto, centroDiCosto, sottocentro, Entity.ContoANACdcPlusvalenze, commessa, sottocommessa, Entity.ContoANAComPlusvalenze);
                result += plusvalenza;
            }
            if (minusvalenza != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, Entity.ContoMinusvalenze, (new TextItem("Minusvalenza categoria {0}", -1, categoria)).ToString(), minusvalenza, minusvalenza, 0, 0, Entity.ContoMinusvalenzeGeneraCdc, Entity.ContoMinusvalenzeGeneraCom, Entity.SezioneBilancioMinusvalenze, modelloRiparto, centroDiCosto, sottocentro, Entity.ContoANACdcMinusvalenze, commessa, sottocommessa, Entity.ContoANAComMinusvalenze);
                result += minusvalenza;
            }
            if (insussistenza != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, Entity.ContoInsussistenze, (new TextItem("Insussistenza Passiva categoria {0}", -1, categoria)).ToString(), insussistenza, insussistenza, 0, 0, Entity.ContoInsussistenzeGeneraCdc, Entity.ContoInsussistenzeGeneraCom, Entity.SezioneBilancioInsussistenze, modelloRiparto, centroDiCosto, sottocentro, Entity.ContoANACdcInsussistenze, commessa, sottocommessa, Entity.ContoANAComInsussistenze);
                result += insussistenza;
            }

            // A negative balance goes to dare as its absolute value and a positive one to avere;
            // zero writes no immobilizzazione row.
            if (totale < decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categ.ContoImmobilizzazioni, (new TextItem("Immobilizz. dismissione categoria {0}", -1, categoria)).ToString(), Math.Abs(totale), Math.Abs(totale), 0, 0, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoAnaliticoCom);
                result += Math.Abs(totale);
            }
            else if (totale > decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categ.ContoImmobilizzazioni, (new TextItem("Immobilizz. dismissione categoria {0}", -1, categoria)).ToString(), 0, 0, totale, totale, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoAnaliticoCom);
                result += totale;
            }
            return result;
        }

        /// <summary>
        /// Per-cespite version: same layout as the category one, but the ricavo row goes to the
        /// row's own CodConto, comments name the cespite and the immobilizzazione amount arrives
        /// already computed. The difference row is chosen by TipoDifferenzaCivilistica, Plusvalenza
        /// in avere and the other two in dare; any other type writes nothing.
        /// </summary>
        private decimal AggiungiRigheContabili(
            PrimaNotaContabileEntity primaNotaEntity,
            decimal ricavoVendita,
            decimal parteGiaAmmortizzata,
            decimal importoImmobilizzazione,
            RigaCespitiDaDismettere riga,
            CategorieCespiti categoria,
            bool generaMovimentoCdc,
            bool generaMovimentoCom,
            SezioneBilancio sezioneContabile,
            string modelloRiparto,
            string centroDiCosto,
            string sottocentro,
            string contoAnaliticoCdc,
            string commessa,
            string sottocommessa,
            string contoAnaliticoCom,
            bool generaMovimentoCdcFdo,
            bool generaMovimentoComFdo,
            SezioneBilancio sezioneContabileFdo,
            string modelloRipartoFdo,
            string contonaliticoCdcFdo,
            string contoAnaliticoComFdo)
        {
            decimal result = decimal.Zero;

            if (ricavoVendita != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, riga.CodConto, (new TextItem("Ricavo dismissione {0}", -1, riga.CodCespite)).ToString(), ricavoVendita, ricavoVendita, 0, 0, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoAnaliticoCom);
                result += ricavoVendita;
            }
            if (parteGiaAmmortizzata != decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categoria.ContoFondoAmmortamento, (new TextItem("Fondo dismissione {0}", -1, riga.CodCespite)).ToString(), parteGiaAmmortizzata, parteGiaAmmortizzata, 0, 0, generaMovimentoCdcFdo, generaMovimentoComFdo, sezioneContabileFdo, modelloRipartoFdo, centroDiCosto, sottocentro, contonaliticoCdcFdo, commessa, sottocommessa, contoAnaliticoComFdo);
                result += parteGiaAmmortizzata;
            }
            if (riga.DifferenzaCivilistica != decimal.Zero)
            {
                switch (riga.TipoDifferenzaCivilistica)
                {
                    case Enum.TipoRisultatoDismissione.Plusvalenza:
                        CreaRigaPrimaNota(primaNotaEntity, Entity.ContoPlusvalenze, (new TextItem("Plusvalenza {0}", -1, riga.CodCespite)).ToString(), 0, 0, riga.DifferenzaCivilistica, riga.DifferenzaCivilistica, Entity.ContoPlusvalenzeGeneraCdc, Entity.ContoPlusvalenzeGeneraCom, Entity.SezioneBilancioPlusvalenze, modelloRiparto, centroDiCosto, sottocentro, Entity.ContoANACdcPlusvalenze, commessa, sottocommessa, Entity.ContoANAComPlusvalenze);
                        result += riga.DifferenzaCivilistica;
                        break;
                    case Enum.TipoRisultatoDismissione.Minusvalenza:
                        CreaRigaPrimaNota(primaNotaEntity, Entity.ContoMinusvalenze, (new TextItem("Minusvalenza {0}", -1, riga.CodCespite)).ToString(), riga.DifferenzaCivilistica, riga.DifferenzaCivilistica, 0, 0, Entity.ContoMinusvalenzeGeneraCdc, Entity.ContoMinusvalenzeGeneraCom, Entity.SezioneBilancioMinusvalenze, modelloRiparto, centroDiCosto, sottocentro, Entity.ContoANACdcMinusvalenze, commessa, sottocommessa, Entity.ContoANAComMinusvalenze);
                        result += riga.DifferenzaCivilistica;
                        break;
                    case Enum.TipoRisultatoDismissione.InsussistenzaPassiva:
                        CreaRigaPrimaNota(primaNotaEntity, Entity.ContoInsussistenze, (new TextItem("Insuss. Passiva {0}", -1, riga.CodCespite)).ToString(), riga.DifferenzaCivilistica, riga.DifferenzaCivilistica, 0, 0, Entity.ContoInsussistenzeGeneraCdc, Entity.ContoInsussistenzeGeneraCom, Entity.SezioneBilancioInsussistenze, modelloRiparto, centroDiCosto, sottocentro, Entity.ContoANACdcInsussistenze, commessa, sottocommessa, Entity.ContoANAComInsussistenze);
                        result += riga.DifferenzaCivilistica;
                        break;
                }
            }
            // Same sign rule as the category version: below zero is written in dare as its
            // absolute value, above zero in avere, and zero writes nothing.
            if (importoImmobilizzazione < decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categoria.ContoImmobilizzazioni, (new TextItem("Imm. dismissione {0}", -1, riga.CodCespite)).ToString(), Math.Abs(importoImmobilizzazione), Math.Abs(importoImmobilizzazione), 0, 0, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoAnaliticoCom);
                result += Math.Abs(importoImmobilizzazione);
            }
            else if (importoImmobilizzazione > decimal.Zero)
            {
                CreaRigaPrimaNota(primaNotaEntity, categoria.ContoImmobilizzazioni, (new TextItem("Imm. dismissione {0}", -1, riga.CodCespite)).ToString(), 0, 0, importoImmobilizzazione, importoImmobilizzazione, generaMovimentoCdc, generaMovimentoCom, sezioneContabile, modelloRiparto, centroDiCosto, sottocentro, contoAnaliticoCdc, commessa, sottocommessa, contoAnaliticoCom);
                result += importoImmobilizzazione;
            }
            return result;
        }

        /// <summary>
        /// Appends one contropartita row in the base currency at fixing 1 and, with the Analitica
        /// module, its analytic lines. The row is added before its fields are filled, and its
        /// IdRiga is read afterwards to link the analytic lines. CDC lines go to the detailed
        /// movement when DettagliCdc is set, otherwise to a riparto-model movement; commessa lines
        /// are added separately.
        /// </summary>
        private void CreaRigaPrimaNota(PrimaNotaContabileEntity primaNotaEntity, string codiceConto, string commento,
            decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB,
            bool generaMovimentoCdc, bool generaMovimentoCom, SezioneBilancio sezioneContabile, string modelloRiparto, string centroDiCosto, string sottocentro
            , string contoAnaliticoCdc, string commessa, string sottocommessa, string contoAnaliticoCom)
        {
            var riga = primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow() as PrimaNotaRigaContabile;
            primaNotaEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga);

            riga.TipoRiga = TipoRigaPrimaNota.Contropartita;
            riga.CodiceConto = codiceConto;
            // The account result uses no operative anagrafica and the prima nota's competence and
            // registration dates as they stand at this moment.
            riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, riga.CodiceConto, Enum.TipoAnagraficaOperativa.Nessuna, 0, primaNotaEntity.DataCompetenzaContabile, primaNotaEntity.DataRegistrazione));
            riga.CodiceDivisa = CurrentUserContext.DivisaBase(UserContext.Current);
            riga.Fixing = decimal.One;
            riga.Commento = commento;
            riga.ImportoDare = importoDare;
            riga.ImportoDareVB = importoDareVB;
            riga.ImportoAvere = importoAvere;
            riga.ImportoAvereVB = importoAvereVB;
            riga.GeneraMovimentoAnaliticoCDC = generaMovimentoCdc;
            riga.GeneraMovimentoAnaliticoCom = generaMovimentoCom;
            riga.SezioneBilancio = sezioneContabile;
            // The CDC and commessa checks are independent, so one row can produce both kinds of
            // analytic line.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) & generaMovimentoCdc)
            {
                if (primaNotaEntity.DettagliCdc)
                {
                    AddMovimentoAnaliticoCDCDettagli(primaNotaEntity, riga.ImportoDareVB, riga.ImportoAvereVB, codiceConto, centroDiCosto, sottocentro, contoAnaliticoCdc, riga.IdRiga, sezioneContabile);
                }
                else
                {
                    AddMovimentoAnaliticoCDC(primaNotaEntity, importoDareVB, importoAvereVB, codiceConto, modelloRiparto, riga.IdRiga);
                }

            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) & generaMovimentoCom)
            {
                AddMovimentoAnaliticoCom(primaNotaEntity, riga.ImportoDareVB, riga.ImportoAvereVB, codiceConto, commessa, sottocommessa, contoAnaliticoCom, riga.IdRiga, sezioneContabile);
            }
        }

        /// <summary>
        /// Adds one riparto-model CDC movement for a prima nota row. Existing heads and lines are
        /// copied into new lists, the new head gets IdRelation one above the current maximum, and
        /// the whole set is stored back. With heads 1 and 2 the new one is 3; the first call uses
        /// 1.
        /// </summary>
        private void AddMovimentoAnaliticoCDC(
            PrimaNotaEntity primaNotaEntity,
            decimal importoDareVB,
            decimal importoAvereVB,
            string conto,
            string modelloRiparto,
            int idRiga)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> testa = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            int idRel = 1;
            if (primaNotaEntity.GetMovimentiAnaliticiCDC() != null)
            {
                testa = primaNotaEntity.GetMovimentiAnaliticiCDC().Master.ToList();
                righe = primaNotaEntity.GetMovimentiAnaliticiCDC().UnfilteredSlave.ToList();
                idRel = primaNotaEntity.GetMovimentiAnaliticiCDC().Master.Max(m => m.IdRelation) + 1;
            }

            TestaMovimentoAnaliticoCdcCollegatoEntity t = new TestaMovimentoAnaliticoCdcCollegatoEntity();
            t.IdDoc = primaNotaEntity.IdPrimaNota;
            t.IdRelation = idRel;
            t.TipoDocumento = primaNotaEntity.TipoDocumento;
            t.DataRegistrazione = Entity.DataRegistrazione;
            t.DataCompetenza = Entity.DataCompetenza;
            // Both amounts start as dare plus avere; rows from CreaRigaPrimaNota always have one
            // side at zero, so this is the row's amount.
            t.TotaleImportoVB = importoDareVB + importoAvereVB;
            t.CodContoContabile = conto;
            t.MovimentoVB = importoDareVB + importoAvereVB;
            t.IdRigaContabile = idRiga;
            // The account goes through the cache so GetRigaMovimento can read IsContoAnaliticoCDC
            // for it later.
            if (!mContoToPianoDeiConti.ContainsKey(t.CodContoContabile)) { mContoToPianoDeiConti.Add(t.CodContoContabile, AlbeTorCommon.GetPianoDeiConti(AlbeTor, t.CodContoContabile)); }
            // Without a riparto model the head is still added, with TipoRipartizione Nessuno and
            // no lines.
            if (!string.IsNullOrWhiteSpace(modelloRiparto))
            {
                // Recupero il modello
                if (!mCodRipartoToModelloRiparto.ContainsKey(modelloRiparto)) { mCodRipartoToModelloRiparto.Add(modelloRiparto, AlbeTorCommon.GetModelloDiRiparto(AlbeTor, modelloRiparto)); }
                ModelloDiRiparto modello = mCodRipartoToModelloRiparto[modelloRiparto];
                t.CodiceModelloRiparto = modello.CodRiparto;
                t.TipoRipartizione = modello.TipoRipartizione;

                // Sistemo il Tipo
                var sezioneBilancio = mContoToPianoDeiConti[t.CodContoContabile].SezioneBilancio;
                // An Ambo account has no fixed section, so the section is derived from the sign of
                // dare minus avere.
                if (sezioneBilancio == SezioneBilancio.Ambo)
                {
                    sezioneBilancio = UtilityGestionale.GetSezioneBilancio(Enum.TipoRegistro.Chiuso, Enum.Segno.Negativo,
                    importoDareVB - importoAvereVB);
                }
                // The four conditions together decide a single sign flip of the head's amounts,
                // applied once even when several hold. A Passivo account with dare 300, avere 0
                // and a Costo model meets none, so 300 stays; an Attivo account with dare 300
                // meets the first and becomes -300.
                if ((sezioneBilancio == SezioneBilancio.Attivo && importoDareVB != decimal.Zero) ||
                    (sezioneBilancio == SezioneBilancio.Passivo && importoAvereVB != decimal.Zero) ||
                    (sezioneBilancio == SezioneBilancio.Attivo && t.TipoRipartizione != Enum.TipoRipartoAnalitico.Ricavo) ||
                    (sezioneBilancio != SezioneBilancio.Attivo && t.TipoRipartizione != Enum.TipoRipartoAnalitico.Costo))
                {
                    t.TotaleImportoVB *= -1;
                    t.MovimentoVB *= -1;
                }

                // Creo le righe del movimento senza agire sul DB
                foreach (RigaModelloDiRiparto r in modello.RigheModelloDiRiparto)
                {
                    // One line per model line, each with that line's CDC, sottocentro, account and
                    // percentage.
                    righe.Add(GetRigaMovimento(t, r.CodCDC, r.CodSottoCdc, r.CodContoAnalitico, r.PercRiparto, primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc, primaNotaEntity.Impostazioni.TipoPianoContiAnalitica));
                }
            }
            else
            {
                t.TipoRipartizione = Enum.TipoRipartoAnalitico.Nessuno;
            }

            testa.Add(t);
            primaNotaEntity.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(testa, righe, new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
        }

        /// <summary>
        /// Builds one CDC line for a model line, with IdRiga and NumeroRiga set to 1 on every line.
        /// A zero percentage counts as 100. The share is MovimentoVB times the percentage over 100,
        /// put in CostoVB or RicavoVB by TipoRipartizione: MovimentoVB -500 at 40 gives -200, and
        /// any other TipoRipartizione sets neither.
        /// </summary>
        private RigaMovimentoAnaliticoCdcCollegatoEntity GetRigaMovimento(TestaMovimentoAnaliticoCdcCollegatoEntity testa,
            string centroDiCosto, string sottocentro, string contoAnaliticoCdc, decimal percentuale, bool forzaContoContabile, Enum.TipoContoAnalitico tipoPianoConti)
        {
            RigaMovimentoAnaliticoCdcCollegatoEntity riga = new();
            riga.IdRelation = testa.IdRelation;
            riga.IdRiga = 1;
            riga.NumeroRiga = 1;
            riga.CodiceCDC = centroDiCosto;
            riga.CodSottoCdc = sottocentro;
            riga.ContoAnalitico = contoAnaliticoCdc;
            // A blank analytic account takes the accounting account only when the plan is
            // Sincronizza_trasparente, forcing is on and the cached account is a CDC analytic
            // account; the cache entry was added by AddMovimentoAnaliticoCDC.
            if (string.IsNullOrWhiteSpace(riga.ContoAnalitico) && tipoPianoConti == Enum.TipoContoAnalitico.Sincronizza_trasparente && forzaContoContabile
                && mContoToPianoDeiConti[testa.CodContoContabile].IsContoAnaliticoCDC) riga.ContoAnalitico = testa.CodContoContabile;
            riga.Percentuale = (percentuale == decimal.Zero ? new decimal(100) : percentuale);
            riga.DataCompetenza = testa.DataCompetenza;
            switch (testa.TipoRipartizione)
            {
                case Enum.TipoRipartoAnalitico.Costo:
                    riga.CostoVB = testa.MovimentoVB * riga.Percentuale / new decimal(100);
                    break;
                case Enum.TipoRipartoAnalitico.Ricavo:
                    riga.RicavoVB = testa.MovimentoVB * riga.Percentuale / new decimal(100);
                    break;
            }
            return riga;
        }

        /// <summary>
        /// Adds one line to the single detailed CDC movement, creating its head on the first call
        /// from the commessa causale, whose TipoRipartizione and Segno then apply to every later
        /// line. Blank centro and sottocentro fall back to the prima nota's Impostazioni.
        /// </summary>
        private void AddMovimentoAnaliticoCDCDettagli(
            PrimaNotaContabileEntity primaNotaEntity,
            decimal importoDare,
            decimal importoAvere,
            string conto,
            string centroDiCosto,
            string sottocentro,
            string contoAnaliticoCdc,
            int idRiga,
            SezioneBilancio sezioneBilancio)
        {
            if (primaNotaEntity.GetMovimentoAnaliticoCdc() == null)
            {
                MovimentoAnaliticoCdc mCdc = new();
                mCdc.Testa.DataRegistrazione = Entity.DataRegistrazione;
                mCdc.Testa.DataCompetenza = Entity.DataCompetenza;
                mCdc.Testa.IdDoc = primaNotaEntity.IdPrimaNota;
                mCdc.Testa.TipoDocumento = primaNotaEntity.TipoDocumento;
                mCdc.Testa.CausaleAnalitica = primaNotaEntity.CodCausaleCommessa;
                CausaleMovimentoAnalitico cau = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, primaNotaEntity.CodCausaleCommessa);
                mCdc.Testa.TipoRipartizione = cau.TipoRipartizione;
                mCdc.Testa.Segno = cau.Segno;
                primaNotaEntity.SetMovimentoAnaliticoCdcDettagli(mCdc);
            }
            RigaMovimentoAnaliticoCdcCollegatoEntity r = new RigaMovimentoAnaliticoCdcCollegatoEntity();

            r.CodiceCDC = string.IsNullOrWhiteSpace(centroDiCosto) ? primaNotaEntity.Impostazioni.CentroDiCosto : centroDiCosto;
            r.CodSottoCdc = string.IsNullOrWhiteSpace(sottocentro) ? primaNotaEntity.Impostazioni.SottocentroDiCosto : sottocentro;
            r.ContoAnalitico = contoAnaliticoCdc;
            r.LinkIdRiga = 0;
            r.LinkIdRigaPrimaNota = idRiga;

            // I costi vanno trattati in maniera assoluta a prescindere del segno di importoDare o di importoAvere
            decimal totale = decimal.Zero;
            if (sezioneBilancio == SezioneBilancio.Ambo)
            {
                sezioneBilancio = UtilityGestionale.GetSezioneBilancio(Enum.TipoRegistro.Chiuso, Enum.Segno.Negativo, importoDare - importoAvere);
            }
            // Two independent flips set the sign and can cancel. For an Attivo account with dare
            // 500 and a Costo head, the first gives -500 and the second (Attivo without Ricavo)
            // gives 500 again; CostoVB is then 500 times the head's Segno.
            if ((sezioneBilancio == SezioneBilancio.Attivo && importoDare != decimal.Zero) || (sezioneBilancio != SezioneBilancio.Attivo && importoAvere != decimal.Zero))
            {
                totale = (importoDare + importoAvere) * -1;
            }
            else
            {
                totale = importoDare + importoAvere;
            }
            if ((sezioneBilancio == SezioneBilancio.Attivo && primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione != Enum.TipoRipartoAnalitico.Ricavo) ||
                    (sezioneBilancio != SezioneBilancio.Attivo && primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione != Enum.TipoRipartoAnalitico.Costo))
            {
                totale *= -1;
            }

            // Only Costo heads fill CostoVB; every other TipoRipartizione fills RicavoVB.
            if (primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.TipoRipartizione == Enum.TipoRipartoAnalitico.Costo)
            {
                r.CostoVB = totale * (int)primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.Segno;
            }
            else
            {
                r.RicavoVB = totale * (int)primaNotaEntity.GetMovimentoAnaliticoCdc().Testa.Segno;
            }
            // A blank analytic account is filled with the accounting account under the same
            // forcing rule as riparto lines, here with ForzaContoAnaliticoSeNonValorizzatoCdc.
            if (string.IsNullOrWhiteSpace(r.ContoAnalitico))
            {
                if (!mContoToPianoDeiConti.ContainsKey(conto)) { mContoToPianoDeiConti.Add(conto, AlbeTorCommon.GetPianoDeiConti(AlbeTor, conto)); }
                if (primaNotaEntity.Impostazioni.TipoPianoContiAnalitica == Enum.TipoContoAnalitico.Sincronizza_trasparente && primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc
                    && mContoToPianoDeiConti[conto].IsContoAnaliticoCDC) r.ContoAnalitico = conto;
            }
            r.DataCompetenza = Entity.DataCompetenza;
            primaNotaEntity.GetMovimentoAnaliticoCdc().Righe.Add(r);
        }

        /// <summary>
        /// Commessa counterpart of AddMovimentoAnaliticoCDCDettagli: one shared head built on first
        /// use, Impostazioni defaults for blank commessa and sottocommessa, and the same double
        /// sign flip. It differs by also setting LinkIdRiga to the prima nota row, by using the Com
        /// forcing flags, and by marking every line TipoMovimento Costo.
        /// </summary>
        private void AddMovimentoAnaliticoCom(
            PrimaNotaContabileEntity primaNotaEntity,
            decimal importoDare,
            decimal importoAvere,
            string conto,
            string commessa,
            string sottocommessa,
            string contoAnaliticoCom,
            int idRiga,
            SezioneBilancio sezioneBilancio)
        {
            if (primaNotaEntity.GetMovimentoAnaliticoCom() == null)
            {
                MovimentoAnaliticoCom c = new();
                c.Testa.DataRegistrazione = Entity.DataRegistrazione;
                c.Testa.DataCompetenza = Entity.DataCompetenza;
                c.Testa.IdDoc = primaNotaEntity.IdPrimaNota;
                c.Testa.TipoDocumento = primaNotaEntity.TipoDocumento;
                c.Testa.CodCausale = primaNotaEntity.CodCausaleCommessa;
                CausaleMovimentoAnalitico cau = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, primaNotaEntity.CodCausaleCommessa);
                c.Testa.TipoRipartizione = cau.TipoRipartizione;
                c.Testa.Segno = cau.Segno;
                primaNotaEntity.SetMovimentoAnaliticoCom(c);
            }
            RigaMovimentoAnaliticoComCollegatoEntity r = new RigaMovimentoAnaliticoComCollegatoEntity();

            r.CodCommessa = string.IsNullOrWhiteSpace(commessa) ? primaNotaEntity.Impostazioni.Commessa : commessa;
            r.CodSottoCommessa = string.IsNullOrWhiteSpace(sottocommessa) ? primaNotaEntity.Impostazioni.Sottocommessa : sottocommessa;
            r.ContoAnalitico = contoAnaliticoCom;
            r.LinkIdRiga = idRiga;
            r.LinkIdRigaPrimaNota = idRiga;

            // I costi vanno trattati in maniera assoluta a prescindere del segno di importoDare o di importoAvere
            decimal totale = decimal.Zero;
            if (sezioneBilancio == SezioneBilancio.Ambo)
            {
                sezioneBilancio = UtilityGestionale.GetSezioneBilancio(Enum.TipoRegistro.Chiuso, Enum.Segno.Negativo, importoDare - importoAvere);
            }
            if ((sezioneBilancio == SezioneBilancio.Attivo && importoDare != decimal.Zero) || (sezioneBilancio != SezioneBilancio.Attivo && importoAvere != decimal.Zero))
            {
                totale = (importoDare + importoAvere) * -1;
            }
            else
            {
                totale = importoDare + importoAvere;
            }

            if ((sezioneBilancio == SezioneBilancio.Attivo && primaNotaEntity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione != Enum.TipoRipartoAnalitico.Ricavo) ||
                    (sezioneBilancio != SezioneBilancio.Attivo && primaNotaEntity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione != Enum.TipoRipartoAnalitico.Costo))
            {
                totale *= -1;
            }

            if (primaNotaEntity.GetMovimentoAnaliticoCom().Testa.TipoRipartizione == Enum.TipoRipartoAnalitico.Costo)
            {
                r.CostoVB = totale * (int)primaNotaEntity.GetMovimentoAnaliticoCom().Testa.Segno;
            }
            else
            {
                r.RicavoVB = totale * (int)primaNotaEntity.GetMovimentoAnaliticoCom().Testa.Segno;
            }
            if (string.IsNullOrWhiteSpace(r.ContoAnalitico))
            {
                if (!mContoToPianoDeiConti.ContainsKey(conto)) { mContoToPianoDeiConti.Add(conto, AlbeTorCommon.GetPianoDeiConti(AlbeTor, conto)); }
                if (primaNotaEntity.Impostazioni.TipoPianoContiAnalitica == Enum.TipoContoAnalitico.Sincronizza_trasparente && primaNotaEntity.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCom
                    && mContoToPianoDeiConti[conto].IsContoAnaliticoCOM) r.ContoAnalitico = conto;
            }
            r.DataCompetenza = Entity.DataCompetenza;
            r.TipoMovimento = Enum.TipoMovimentoAnalitico.Costo;
            primaNotaEntity.GetMovimentoAnaliticoCom().Righe.Add(r);
        }

        /// <summary>
        /// Fills the movement head after the row loop, so SetMatricoleMovimento receives matricole
        /// whose IdRigaDismissioneCespite has already been set; the EDI exercise comes from the
        /// competence date.
        /// </summary>
        private void CreaTestaMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity, ObservableList<RigaMatricoleCespiti> matricole)
        {
            movimentoCespiteEntity.DataRegistrazione = Entity.DataRegistrazione;
            movimentoCespiteEntity.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenza));
            movimentoCespiteEntity.Classe = Entity.ClasseNumerazione;
            movimentoCespiteEntity.Commento = Entity.CommentoMovimentoCespite;
            movimentoCespiteEntity.SetMatricoleMovimento(matricole);
            movimentoCespiteEntity.DaDeterminazioneQuote = false;
        }

        /// <summary>
        /// Adds the movement rows for one cespite: the main row with the quantity, then
        /// zero-quantity rows for the quota, the ricavo and the difference, each only when
        /// non-zero.
        /// </summary>
        private void AggiungiRigheMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity,
            RigaCespitiDaDismettere riga,
            ObservableList<RigaMatricoleCespiti> matricole)
        {
            // Main row: fiscal value QuotaGiaAmmortizzata + ValoreNetto and civil value
            // ValoreDaDismettere, so 600 + 400 gives a fiscal 1000. Only this row receives the
            // matricole, so they link to it.
            CreaRigaMovimentoCespite(movimentoCespiteEntity, riga.CodCespite, riga.QtaDaDismettere, riga.QuotaGiaAmmortizzata + riga.ValoreNetto, riga.ValoreDaDismettere, Entity.CausaleCespite, (new TextItem("Dismissione Cespite")).ToString(), matricole);
            // The quota row is written when either the fiscal or the civil quota is non-zero, and
            // it carries both.
            if (riga.QuotaGiaAmmortizzata != 0 || riga.QuotaGiaAmmortizzataCivilistica != 0)
            {
                CreaRigaMovimentoCespite(movimentoCespiteEntity, riga.CodCespite, 0, riga.QuotaGiaAmmortizzata, riga.QuotaGiaAmmortizzataCivilistica, "QDIS", (new TextItem("Quota Dismessa")).ToString());
            }
            if (riga.RicavoVendita != 0)
            {
                CreaRigaMovimentoCespite(movimentoCespiteEntity, riga.CodCespite, 0, riga.RicavoVendita, riga.RicavoVendita, "RICV", (new TextItem("Ricavo vendita Cespite")).ToString());
            }
            // The difference row uses the same amount for both values and a causale chosen by
            // type; other types write nothing.
            if (riga.DifferenzaCivilistica != 0)
            {
                switch (riga.TipoDifferenzaCivilistica)
                {
                    case Enum.TipoRisultatoDismissione.Minusvalenza:
                        CreaRigaMovimentoCespite(movimentoCespiteEntity, riga.CodCespite, 0, riga.DifferenzaCivilistica, riga.DifferenzaCivilistica, "MNUS", (new TextItem("Minusvalenza")).ToString());
                        break;
                    case Enum.TipoRisultatoDismissione.Plusvalenza:
                        CreaRigaMovimentoCespite(movimentoCespiteEntity, riga.CodCespite, 0, riga.DifferenzaCivilistica, riga.DifferenzaCivilistica, "PLUS", (new TextItem("Plusvalenza")).ToString());
                        break;
                    case Enum.TipoRisultatoDismissione.InsussistenzaPassiva:
                        CreaRigaMovimentoCespite(movimentoCespiteEntity, riga.CodCespite, 0, riga.DifferenzaCivilistica, riga.DifferenzaCivilistica, "INSP", (new TextItem("Insussistenza Passiva")).ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Overload for rows without matricole: it passes null, so no matricola is linked.
        /// </summary>
        private void CreaRigaMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity,
            string codCespite, int qta, decimal importoFiscale, decimal importoCivilistico, string causale, string commento) =>
            CreaRigaMovimentoCespite(movimentoCespiteEntity, codCespite, qta, importoFiscale, importoCivilistico, causale, commento, null);

        /// <summary>
        /// Appends a movement row and, when matricole are given, sets IdRigaDismissioneCespite on
        /// every matricola whose Cespite matches to this row's IdRiga. The row is added before its
        /// fields are set, and IdRiga is read afterwards.
        /// </summary>
        private void CreaRigaMovimentoCespite(MovimentiCespitiEntity movimentoCespiteEntity,
            string codCespite, int qta, decimal importoFiscale, decimal importoCivilistico, string causale, string commento, ObservableList<RigaMatricoleCespiti> matricole)
        {
            RigaMovimento rigaMovimento = movimentoCespiteEntity.RigheMovimento.CreateRow();
            movimentoCespiteEntity.RigheMovimento.Add(rigaMovimento);
            rigaMovimento.Causale = causale;
            rigaMovimento.CodCespite = codCespite;
            rigaMovimento.Quantita = qta;
            rigaMovimento.ValoreCivilistico = importoCivilistico;
            rigaMovimento.ValoreFiscale = importoFiscale;
            rigaMovimento.Commento = commento;
            if (matricole != null)
            {
                // tmpRiga is the local that the lambda below captures.
                RigaMovimento tmpRiga = rigaMovimento;
                matricole.Where((RigaMatricoleCespiti a) => a.Cespite == tmpRiga.CodCespite).ToList().ForEach(delegate (RigaMatricoleCespiti a)
                {
                    a.IdRigaDismissioneCespite = tmpRiga.IdRiga;
                });
            }
        }

        /// <summary>
        /// Overload for lista controllo mode: both IDs are stored as 0.
        /// </summary>
        private void AggiornaEsitoPositivo(string tblContabilizzate,
            DateTime dataRegistrazione, string testo)
        {
            AggiornaEsitoPositivo(tblContabilizzate, dataRegistrazione, testo, 0, 0);
        }

        /// <summary>
        /// Inserts one outcome row with parameterized values; only the table name is written into
        /// the command text.
        /// </summary>
        private void AggiornaEsitoPositivo(string tblContabilizzate,
            DateTime dataRegistrazione, string testo, int idMovCespite, int idPrimaNota)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new();
            parameters.Add(new DataParameter("@DataReg", DataType.Date, dataRegistrazione));
            parameters.Add(new DataParameter("@Descrizione", DataType.String, testo));
            parameters.Add(new DataParameter("@IdMovCespite", DataType.Int, idMovCespite));
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, idPrimaNota));

            StringBuilder sql = new();
            sql.AppendFormat("INSERT INTO {0} ", tblContabilizzate);
            sql.Append("(DataReg, Descrizione, IdMovCespite, IdDoc) ");
            sql.Append("VALUES (@DataReg, @Descrizione, @IdMovCespite, @IdDoc) ");
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Inserts one error detail row; TipoErrore carries the MessageType as an int parameter.
        /// </summary>
        private void AggiornaEsitoNegativoSlaveListaControllo(string tabellaEsitoNegativoSlave, string cespite, string erroreSlave, MessageType tipoErrore)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new();
            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@MessaggioSlave", DataType.String, erroreSlave));
            parameters.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));

            StringBuilder sql = new();
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} (CodCespite, Messaggio, TipoErrore ) ", tabellaEsitoNegativoSlave);
            sql.Append("VALUES (@CodCespite, @MessaggioSlave, @TipoErrore) ");
            db.ExecuteCommand(sql.ToString(), parameters);
        }

        /// <summary>
        /// Inserts one error master row; detail rows with the same CodCespite belong to it through
        /// the CodCespite relation given when the table was created.
        /// </summary>
        private void AggiornaEsitoNegativoMasterListaControllo(string tabellaEsitoNegativoMaster, string cespite, string erroreMaster)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new();
            parameters.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            parameters.Add(new DataParameter("@MessaggioMaster", DataType.String, erroreMaster));

            StringBuilder sql = new();
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} (CodCespite, Messaggio) ", tabellaEsitoNegativoMaster);
            sql.Append("VALUES (@CodCespite, @MessaggioMaster) ");
            db.ExecuteCommand(sql.ToString(), parameters);
        }
        #endregion

        #endregion
    }
}
