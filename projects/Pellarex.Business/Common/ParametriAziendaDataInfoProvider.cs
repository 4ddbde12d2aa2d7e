/*
 * Loads one company-parameter entity from the database, choosing its concrete type and the shape
 * of its SQL from the entity name it is given. GetEDIType maps a name to the entity type.
 * CreateEDI builds the query in stages: it starts from the common column list, adds extra columns,
 * joins and filters for each entity, and then adds the common table and where text for names that
 * did not add it themselves. It then runs the query into the matching type and post-processes some
 * results. The two Spese helpers add computed analytic-expense columns only when the Analitica
 * module is licensed. Entity names must stay consistent across every switch and the name list in
 * CreateEDI.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Provider for the company-parameter entity family; each entity name selects a subclass of
    /// ParametriAzienda and a different SELECT over the same company parameters table.
    /// </summary>
    public class ParametriAziendaDataInfoProvider : EntityDataInfoProviderBase   
    {
        /// <summary>
        /// Maps an entity name to its CLR type by exact, case-sensitive string match. Any name not
        /// listed, including a misspelling, falls through to the base ParametriAzienda type. The
        /// names here match the read switch in CreateEDI, which uses the same default, so adding an
        /// entity means updating both methods.
        /// </summary>
        protected override System.Type GetEDIType(string EDIName)
        {
            switch (EDIName)
            {
                case "ParametriAziendaContabili":
                    return typeof(ParametriAziendaContabili);
                case "ParametriAziendaMagazzino":
                    return typeof(ParametriAziendaMagazzino);
                case "ParametriAziendaDistintaBase":
                    return typeof(ParametriAziendaDistintaBase);
                case "ParametriAziendaVendite":
                    return typeof(ParametriAziendaVendite);
                case "ParametriAziendaChiusuraApertura":
                    return typeof(ParametriAziendaChiusuraApertura);
                case "ParametriAziendaConti":
                    return typeof(ParametriAziendaConti);
                case "ParametriAziendaAcquisti":
                    return typeof(ParametriAziendaAcquisti);
                case "ParametriAziendaFido":
                    return typeof(ParametriAziendaFido);
                case "ParametriAziendaIndirizzi":
                    return typeof(ParametriAziendaIndirizzi);
                case "ParametriAziendaAnagrafiche":
                    return typeof(ParametriAziendaAnagrafiche);
                case "ParametriAziendaAnalitica":
                    return typeof(ParametriAziendaAnalitica);
                case "ParametriAziendaTerzisti":
                    return typeof(ParametriAziendaTerzisti);
                case "ParametriAziendaProduzione":
                    return typeof(ParametriAziendaProduzione);
                case "ParametriAziendaConsolidati":
                    return typeof(ParametriAziendaConsolidati);
                case "ParametriAziendaTimesheet":
                    return typeof(ParametriAziendaTimesheet);
                case "ParametriAziendaQualita":
                    return typeof(ParametriAziendaQualita);
                case "ParametriAziendaIntegrazioni":
                    return typeof(ParametriAziendaIntegrazioni);
                case "ParametriAziendaResi":
                    return typeof(ParametriAziendaResi);
                default:
                    // Example: "ParametriAziendaExtra" matches no case and yields
                    // typeof(ParametriAzienda), the same type CreateEDI reads for unknown names.
                    return typeof(ParametriAzienda);
            }
        }

        /// <summary>
        /// No entity in this family reports a generic parameter type, whatever name is passed.
        /// </summary>
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Builds and runs the SELECT for entityName and returns the mapped entity. The text is
        /// assembled as common columns, then extra columns, then TabellaComune, then joins, then
        /// WhereComune, then extra AND conditions. For example, "ParametriAziendaResi" becomes
        /// CampiComuni + its column list + TabellaComune + the STDParametriResi join + WhereComune
        /// + " AND IdParametriReso = 1". Unknown names get only the common columns, table and where
        /// text, and are read as plain ParametriAzienda.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            /* ATTENZIONE: se si modifica il seguito della stored xprcCaricaParametriAzienda, è neccessario farlo anche
               in questo punto per mantenere l'allineamento */
            CampiAzienda campi = new CampiAzienda();
            // The builder starts with the shared column list. Every extra fragment appended below
            // begins with a comma, so it continues that list instead of starting a new one.
            StringBuilder sb = new StringBuilder(campi.CampiComuni);
            switch (entityName)
            {
                // Purchases add two columns and the analytic-expense columns from
                // GetAcquistiSpeseAnalitica, which are empty without the Analitica license.
                // Because STDParametriTerzisti is an INNER JOIN, the company row is returned only
                // if a matching terzista parameters row exists.
                case "ParametriAziendaAcquisti":
                    string campiAgg = ", ConsideraDepTerzistaIndSpedMerce, AggValMagDaFR ";
                    string spese = this.GetAcquistiSpeseAnalitica();
                    string joinTerzistiAcquisti =
                        " INNER JOIN STDParametriTerzisti ON STDParametriAzienda.IdParametri = STDParametriTerzisti.IdParametriTerzista ";
                    sb.Append(campiAgg + spese + campi.TabellaComune + joinTerzistiAcquisti + campi.WhereComune);
                    break;


                case "ParametriAziendaResi":
                    // The embedded \r\n and padding are only whitespace inside the column list and
                    // do not change the query.
                    string campiAggResi = ", ProprietaDocumentoReso, ProprietaRitiroMerciFornitori, CausaleDocumentoReso, \r\n                                                      StatoRitiroCreazione, StatoRitiroChiusura, StatoAnomaliaCreazione, StatoAnomaliaChiusura, CausaleRimborsoAssicurativo";
                    string joinResi = " INNER JOIN STDParametriResi ON STDParametriAzienda.IdParametri = STDParametriResi.IdParametriReso ";
                    // nella join prendo sempre i dati IdParametriReso = 1 perchè è il parametro generale
                    string whereResi = " AND IdParametriReso = 1";
                    // The fixed-id filter goes after WhereComune because it starts with AND and so
                    // must extend an existing WHERE clause.
                    sb.Append(campiAggResi + campi.TabellaComune + joinResi + campi.WhereComune + whereResi);
                    break;

                // Address variant: the joined address depends on the TipoIndirizzo query
                // parameter, so this is the only read below that passes base.Parameters.
                case "ParametriAziendaIndirizzi":

                    // Address columns are aliased with an Indirizzo suffix so they do not collide
                    // with the company's own RagioneSociale, Indirizzo, Cap and similar columns
                    // from the common list.
                    string campiAggIndirizzi = ", IdIndirizzo, TipoIndirizzo, STDIndirizziAzienda.RagioneSociale AS RagioneSocialeIndirizzo, STDIndirizziAzienda.RagioneSociale2 AS RagioneSociale2Indirizzo, STDIndirizziAzienda.Indirizzo AS IndirizzoIndirizzo, STDIndirizziAzienda.Cap AS CapIndirizzo, STDIndirizziAzienda.Citta AS CittaIndirizzo, STDIndirizziAzienda.Provincia AS ProvinciaIndirizzo, STDIndirizziAzienda.CodNazione AS CodNazioneIndirizzo, STDIndirizziAzienda.CodDepTerzista, STDIndirizziAzienda.Telefono AS TelefonoIndirizzo, STDParametriAzienda.Telefono2, STDIndirizziAzienda.E_mail AS E_mailIndirizzo, STDParametriAzienda.Fax,STDIndirizziAzienda.CodCausaleIntra ";
                    // The LEFT JOIN keeps the company row even when no address of the requested
                    // type exists; in that case the address columns come back null.
                    string joinIndirizzi = " LEFT JOIN STDIndirizziAzienda ON STDParametriAzienda.IdParametri = STDIndirizziAzienda.IdParametri  AND TipoIndirizzo = @TipoIndirizzo ";

                    string condizioneWhere = "";
                    // For billing, the address is narrowed to the default invoice address id.
                    // Because this condition sits in the WHERE clause and not in the join, a
                    // company with no matching address returns no row for this type.
                    if ((TipoIndirizzo)base.Parameters.FindByName("TipoIndirizzo").Value == TipoIndirizzo.Fatturazione)
                    {
                        condizioneWhere += " AND STDIndirizziAzienda.IdIndirizzo = STDParametriAziendaExt.IdIndSpedFatturaDefault ";
                    }

                    // For goods shipment, the address is narrowed to the default shipment address
                    // id in the same way. Any other TipoIndirizzo adds no condition, so any joined
                    // address of that type can be returned.
                    if ((TipoIndirizzo)base.Parameters.FindByName("TipoIndirizzo").Value == TipoIndirizzo.SpedizioneMerce)
                    {
                        condizioneWhere += " AND STDIndirizziAzienda.IdIndirizzo = STDParametriAziendaExt.IdIndSpedMerceDefault ";
                    }

                    sb.Append(campiAggIndirizzi + campi.TabellaComune + joinIndirizzi + campi.WhereComune + condizioneWhere);

                    break;

                // Bill-of-materials variant takes every column of PRDParametriDistintaBase. The
                // LEFT JOIN still returns the company row when no such parameters exist, with
                // those columns null.
                case "ParametriAziendaDistintaBase":
                    string campiAggDisBase = ", PRDParametriDistintaBase.* ";
                    string joinDistinta = " LEFT JOIN PRDParametriDistintaBase ON STDParametriAzienda.IdParametri = PRDParametriDistintaBase.IdParametri ";
                    sb.Append(campiAggDisBase + campi.TabellaComune + joinDistinta + campi.WhereComune);
                    break;

                case "ParametriAziendaTerzisti":
                    // The columns continue on the next statement. Costing columns are aliased with
                    // a Terzisti suffix so they map to separately named properties.
                    string campiAggTerzisti = ", CodCauUmatPrima, CodCauSMatPrima, CodCauProdFinito, CodCauEMatPrima, ConsideraDepositoTerz, CodCauEMPReso, GeneraAnaliticaComTerz, ";
                    campiAggTerzisti += "CodCauUMPReso, CodDepEMPReso, ValorizConsuntivo, ConsideraDepTerzistaIndSpedMerce, ConsideraListinoLavEspDistinta, ConsideraListinoLavEspDistinta, TipoValCostoPF AS TipoValCostoPFTerzisti, TipoValCostoMPSL AS TipoValCostoMPSLTerzisti, CodCausaleUtilizzoMaterialiPrel, CodCausaleScaricoChiusuraSaldo, CodCausaleCaricoPFContoLavoro, CodCausaleScaricoMaterialiContoLavoro, IdCoordinataXTerzista, IdCoordinataYTerzista, IdCoordinataZTerzista, IdCoordinataWTerzista, TipoGenerazioneAnalitica ";

                    // INNER JOIN, as in the purchases case: no terzista parameters row means no
                    // result row.
                    string joinTerzisti =
                        " INNER JOIN STDParametriTerzisti ON STDParametriAzienda.IdParametri = STDParametriTerzisti.IdParametriTerzista ";

                    sb.Append
                    (
                        campiAggTerzisti + campi.TabellaComune + joinTerzisti + campi.WhereComune
                    );

                    break;

                case "ParametriAziendaProduzione":
                    // Production order parameters are read through the POP alias. The embedded
                    // line breaks are only whitespace inside the SQL.
                    string campiAggParametriProduzione = ", POP.CodClasse, POP.GestisciSfrido,POP.UtilizzaPrelievo, POP.CodDepSL, POP.CodCauSL, POP.CodCauWIP, POP.CodDepWIP,\r\n                                POP.CodCauSfrido, POP.CodDepSfrido, POP.CodCauMP, POP.CodCauMPPrel, POP.ValorizConsuntivo, POP.ValorizConsuntivoFasi, \r\n                                POP.Sovralavorazione, POP.Sovrapproduzione, POP.GeneraAnaliticaComPrelVers, POP.CodCausaleANAComGenerazioneOrdini, POP.CodClasseMPS,\r\n                                POP.AvanzaFaseExt, POP.CodCausaleAvanzamentoFaseExt, POP.DeltaQtaLavorata,\r\n                                POP.CodCausaleFasiEsterne, POP.CodCausaleFasiInterne, POP.CodCausaleFasiAttrezzaggio, \r\n                                POP.CodCentro, POP.CodMacchina, POP.CodOperaio, POP.DettagliMovimentazioneObbligatoriTestaOP, POP.CaricaDettagliAutomaticiTestaOP, \r\n                                POP.DettagliMovimentazioneObbligatoriMateriePrime, POP.ScaricaDettagliAutomaticiMateriePrime, POP.UtilizzaTurni, POP.TipoValorizzazioneAnalitica, \r\n                                POP.MovimentoAnaliticoDettagliato, POP.EmailErroriComandoProduzione, POP.CalcolaImpegnatoProduzioneDaRapportoFabbisogno, POP.NuovaRigaQtaZeroMagazzino ";
                    
                    // INNER JOIN, so a company without a PRDParametriOrdineProduzione row yields
                    // no result.
                    string joinParametriProduzione = 
                        " INNER JOIN PRDParametriOrdineProduzione POP ON STDParametriAzienda.IdParametri = POP.IdParametri ";
                    
                    sb.Append(campiAggParametriProduzione + campi.TabellaComune + joinParametriProduzione + campi.WhereComune);

                    break;

                // Analytic variant returns every APA column plus four looked-up values. Each
                // lookup is a scalar subquery with TOP 1, so it returns at most one value and null
                // when nothing matches.
                case "ParametriAziendaAnalitica":

                    string campiAggAnalitica = ", APA.* ";
                    campiAggAnalitica += ", DescrizioneContoAnaliticaDefault = (select top 1 Descrizione from ANAPianoConti where CodConto = APA.ContoAnaliticaDefault) ";
                    // Picks the sub cost center flagged [Default] = 1 for the default cost center.
                    // The sub commessa on the next line is chosen the same way.
                    campiAggAnalitica += ", CodSottoCdcDefault = (SELECT TOP 1 CodSottoCdc FROM ANAMatriceCentriCosto WHERE APA.CodCDCDefault = CodCdc AND [Default] = 1) ";
                    campiAggAnalitica += ", CodSottoCommessaDefault = (SELECT TOP 1 CodSottocommessa FROM ANAMatriceCommesse WHERE APA.CodCommessaDefault = CodCommessa AND [Default] = 1) ";
                    // Goes from the default commessa to its customer and returns that customer's
                    // CodUnitaBusiness. The LEFT JOIN makes this null when the commessa has no
                    // matching customer.
                    campiAggAnalitica += ", LineaBusinessDaCommessa = (SELECT TOP 1 STDAnagraficaClienti.CodUnitaBusiness FROM ANACommesse LEFT JOIN STDAnagraficaClienti ON (ANACommesse.IdCliente = STDAnagraficaClienti.IdAnagrafica) WHERE ANACommesse.CodCommessa = APA.CodCommessaDefault) ";

                    string joinAnalitica =
                        " INNER JOIN ANAParametriAnalitica APA ON STDParametriAzienda.IdParametri = APA.IdParametri ";

                    sb.Append(campiAggAnalitica + campi.TabellaComune + joinAnalitica + campi.WhereComune);
                    break;

                
                // Sales adds no join, only the computed expense columns. Without the Analitica
                // license the fragment is empty, and the query becomes just the common columns,
                // table and where text.
                case "ParametriAziendaVendite":
                    string spesevendite = this.GetVenditeSpeseAnalitica();
                    sb.Append(spesevendite + campi.TabellaComune + campi.WhereComune);
                    break;

                // Reads the analytic flags and balance-sheet section of five accounts. Each alias
                // P to P4 gives one account its own column prefix; for example, P4, joined on
                // CodContoCassa, fills ContoCassaGeneraCdc, ContoCassaGeneraCom,
                // ContoCassaSezioneBil and ContoCassaRiparto.
                case "ParametriAziendaConti":
                    string campiAggConti = ", P.GeneraMovCdc AS ContoAbbuoniAttGeneraCdc, P.GeneraMovCom AS ContoAbbuoniAttGeneraCom, P.SezioneBilancio AS ContoAbbuoniAttSezBil, P.CodRipartoAna AS ContoAbbuoniAttRiparto ";
                    campiAggConti += ", P1.GeneraMovCdc AS ContoAbbuoniPassGeneraCdc, P1.GeneraMovCom AS ContoAbbuoniPassGeneraCom, P1.SezioneBilancio AS ContoAbbuoniPassSezBil, P1.CodRipartoAna AS ContoAbbuoniPassRiparto ";
                    campiAggConti += ", P2.GeneraMovCdc AS ContoDiffCambiPassGeneraCdc, P2.GeneraMovCom AS ContoDiffCambiPassGeneraCom, P2.SezioneBilancio AS ContoDiffCambiPassSezBil, P2.CodRipartoAna AS ContoDiffCambiPassRiparto ";
                    campiAggConti += ", P3.GeneraMovCdc AS ContoDiffCambiAttGeneraCdc, P3.GeneraMovCom AS ContoDiffCambiAttGeneraCom, P3.SezioneBilancio AS ContoDiffCambiAttSezBil, P3.CodRipartoAna AS ContoDiffCambiAttRiparto ";
                    campiAggConti += ", P4.GeneraMovCdc AS ContoCassaGeneraCdc, P4.GeneraMovCom AS ContoCassaGeneraCom, P4.SezioneBilancio AS ContoCassaSezioneBil, P4.CodRipartoAna AS ContoCassaRiparto ";

                    // LEFT OUTER JOINs keep the company row when an account code is empty or
                    // unknown; that account's four columns are then null.
                    string joinConti = "LEFT OUTER JOIN STDPianoDeiConti P ON STDParametriAzienda.AcqCodContoAbbuoni = P.CodConto ";
                    joinConti += "LEFT OUTER JOIN STDPianoDeiConti P1 ON STDParametriAzienda.CodContoAbbuoni = P1.CodConto ";
                    joinConti += "LEFT OUTER JOIN STDPianoDeiConti P2 ON STDParametriAzienda.CodContDiffCambiPassiva = P2.CodConto ";
                    joinConti += "LEFT OUTER JOIN STDPianoDeiConti P3 ON STDParametriAzienda.CodContDiffCambiAttiva = P3.CodConto ";
                    joinConti += "LEFT OUTER JOIN STDPianoDeiConti P4 ON STDParametriAzienda.CodContoCassa = P4.CodConto ";

                    sb.Append(campiAggConti + campi.TabellaComune + joinConti + campi.WhereComune);
                    break;

                // These two variants need nothing beyond the common columns. They still append
                // table and where here, so they must stay in the exclusion list below, or that
                // text would be appended twice.
                case "ParametriAziendaChiusuraApertura":
                    sb.Append(campi.TabellaComune + campi.WhereComune);
                    break;

                case "ParametriAziendaAnagrafiche":
                    sb.Append(campi.TabellaComune + campi.WhereComune);
                    break;

            }// SWITCH END

            // This lists exactly the names whose case above already appended TabellaComune and
            // WhereComune. Every other name, including Contabili, Magazzino, Fido, Consolidati,
            // Timesheet, Qualita, Integrazioni and unknown names, gets them in the else branch. A
            // new case in the first switch must be added to this list as well.
            if (entityName == "ParametriAziendaAcquisti" || entityName == "ParametriAziendaVendite" || entityName == "ParametriAziendaConti" || entityName == "ParametriAziendaChiusuraApertura" || entityName == "ParametriAziendaDistintaBase"
                || entityName == "ParametriAziendaTerzisti" || entityName == "ParametriAziendaAnagrafiche" 
                || entityName == "ParametriAziendaAnalitica" || entityName == "ParametriAziendaProduzione" || entityName == "ParametriAziendaIndirizzi" || entityName == "ParametriAziendaResi")
            {
                //non fare niente
            }
            else
            {
                // Example: "ParametriAziendaFido" has no case above, so its query is CampiComuni +
                // TabellaComune + WhereComune.
                sb.Append(campi.TabellaComune + campi.WhereComune);
            }
                

            // Prelevo i dati dal DB
            Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            // Declared as the base type; each branch reads into its concrete subclass. The later
            // casts rely on the branch having produced that subclass.
            ParametriAzienda result = null;

            switch (entityName)
            {
                case "ParametriAziendaContabili":
                    // Each branch passes the same SQL text; the generic argument alone decides
                    // which subclass the row is mapped into.
                    result = db.ExecuteRead<ParametriAziendaContabili>(sb.ToString());
                    break;

                case "ParametriAziendaMagazzino":
                    result = db.ExecuteRead<ParametriAziendaMagazzino>(sb.ToString());
                    break;

                case "ParametriAziendaDistintaBase":
                    result = db.ExecuteRead<ParametriAziendaDistintaBase>(sb.ToString());
                    break;

                case "ParametriAziendaTerzisti":
                    result = db.ExecuteRead<ParametriAziendaTerzisti>(sb.ToString());
                    break;


                case "ParametriAziendaProduzione":
                    result = db.ExecuteRead<ParametriAziendaProduzione>(sb.ToString());
                    break;

                case "ParametriAziendaVendite":
                    result = db.ExecuteRead<ParametriAziendaVendite>(sb.ToString());
                    break;

                case "ParametriAziendaChiusuraApertura":
                    result = db.ExecuteRead<ParametriAziendaChiusuraApertura>(sb.ToString());
                    break;

                case "ParametriAziendaConti":
                    result = db.ExecuteRead<ParametriAziendaConti>(sb.ToString());
                    break;

                case "ParametriAziendaAcquisti":
                    result = db.ExecuteRead<ParametriAziendaAcquisti>(sb.ToString());
                    break;

                case "ParametriAziendaFido":
                    result = db.ExecuteRead<ParametriAziendaFido>(sb.ToString());
                    break;

                case "ParametriAziendaIndirizzi":
                    // Only this read passes base.Parameters, which supplies the value for
                    // @TipoIndirizzo in the address join.
                    result = db.ExecuteRead<ParametriAziendaIndirizzi>(sb.ToString(), base.Parameters);
                    break;

                case "ParametriAziendaAnagrafiche":
                    result = db.ExecuteRead<ParametriAziendaAnagrafiche>(sb.ToString());
                    break;

                case "ParametriAziendaAnalitica":
                    result = db.ExecuteRead<ParametriAziendaAnalitica>(sb.ToString());
                    break;

                case "ParametriAziendaConsolidati":
                    result = db.ExecuteRead<ParametriAziendaConsolidati>(sb.ToString());
                    break;

                case "ParametriAziendaTimesheet":
                    result = db.ExecuteRead<ParametriAziendaTimesheet>(sb.ToString());
                    break;

                case "ParametriAziendaQualita":
                    #region ParametriAziendaQualita
                    // Quality parameters come from the common query; their child rows are loaded
                    // separately just below.
                    result = db.ExecuteRead<ParametriAziendaQualita>(sb.ToString());
                    
                    // The child rows are read with a fixed IdParametri of 1, not with an id taken
                    // from the result.
                    string sqlLeggiRighe = "SELECT * FROM QLTRigheParametriPuntualita WHERE IdParametri = 1";
                    // The whole result set is read as a list and attached to the entity through
                    // SetRighe.
                    List<Common.RigaParametriPuntualita> righe = db.ExecuteRead<List<Common.RigaParametriPuntualita>>(sqlLeggiRighe);
                    ((ParametriAziendaQualita)result).SetRighe(righe);
                    break;

                    #endregion


                case "ParametriAziendaIntegrazioni":
                    // Five credential fields are stored encoded. When the read is valid they are
                    // replaced in place with the output of Base64Helper.Decrypt, so the returned
                    // entity holds the decrypted values.
                    result = db.ExecuteRead<ParametriAziendaIntegrazioni>(sb.ToString());
                    if (result.IsValid)
                    {
                        ((ParametriAziendaIntegrazioni)result).PasswordConservazioneSostitutiva = Base64Helper.Decrypt(((ParametriAziendaIntegrazioni)result).PasswordConservazioneSostitutiva);
                        ((ParametriAziendaIntegrazioni)result).PasswordSignBook = Base64Helper.Decrypt(((ParametriAziendaIntegrazioni)result).PasswordSignBook);
                        ((ParametriAziendaIntegrazioni)result).BearerTokenTilby = Base64Helper.Decrypt(((ParametriAziendaIntegrazioni)result).BearerTokenTilby);
                        ((ParametriAziendaIntegrazioni)result).CompanyIdFluida = Base64Helper.Decrypt(((ParametriAziendaIntegrazioni)result).CompanyIdFluida);
                        ((ParametriAziendaIntegrazioni)result).ApiKeyFluida = Base64Helper.Decrypt(((ParametriAziendaIntegrazioni)result).ApiKeyFluida);
                    }
                    break;

                case "ParametriAziendaResi":
                    result = db.ExecuteRead<ParametriAziendaResi>(sb.ToString());
                    break;

                default:
                    // Unknown names are read as plain ParametriAzienda, consistent with the
                    // GetEDIType default.
                    result = db.ExecuteRead<ParametriAzienda>(sb.ToString());
                    break;
            }// SWITCH END



            // Aggiungo informazioni di valuta base
            if (result.IsValid)
            {

                // The base currency object is resolved from DivisaBase through AlbeTor, cast to
                // EDIAbstractFactoryBase. This runs only for valid results, so an invalid result
                // is returned without ValutaBase set.
                var valuta =  AlbeTorCommon.GetValuta((EDIAbstractFactoryBase)this.AlbeTor,result.DivisaBase);
                result.ValutaBase = valuta;
            }

            // An invalid result is still returned, not replaced with null, so callers can tell
            // from IsValid whether the parameters were found.
            return result;
        }

        /// <summary>
        /// Builds up to twelve computed purchase-expense columns: six cost-center (Cdc) flags and
        /// six commessa (Com) flags. Each is a scalar subquery that returns 1 or 0. It returns an
        /// empty string when the Analitica module is not licensed.
        /// </summary>
        private string GetAcquistiSpeseAnalitica()
        {
            StringBuilder sb = new StringBuilder();

            // Cost-center block. For each expense type: if SpeseACQInAnaCdc is 0 the flag is 0; if
            // TipoContoSpeseAnaCdcAcq is 1 it is 1; otherwise it copies GeneraMovCdc of the
            // configured account, or 0 when that account is empty.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                
                // Example: SpeseACQInAnaCdc = 1, TipoContoSpeseAnaCdcAcq = 0 and
                // CodContoCostoBolli empty give 0. If the account is set and its GeneraMovCdc is
                // 1, the result is 1. Stamp duty uses CodContoCostoBolli, while the other five
                // expenses use the Acq-prefixed accounts.
                sb.Append(", SpeseBolliGeneraMovAnaCdc = (SELECT CASE WHEN SpeseACQInAnaCdc = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaCdcAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(CodContoCostoBolli, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoCostoBolli) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseImballoGeneraMovAnaCdc = (SELECT CASE WHEN SpeseACQInAnaCdc = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaCdcAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoImballo, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = AcqCodContoImballo) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseIncassoGeneraMovAnaCdc = (SELECT CASE WHEN SpeseACQInAnaCdc = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaCdcAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoIncasso, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = AcqCodContoIncasso) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseSpedizioneGeneraMovAnaCdc = (SELECT CASE WHEN SpeseACQInAnaCdc = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaCdcAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoSped, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = AcqCodContoSped) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseAccessorieGeneraMovAnaCdc = (SELECT CASE WHEN SpeseACQInAnaCdc = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaCdcAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoAcc, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = AcqCodContoAcc) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseVarieGeneraMovAnaCdc = (SELECT CASE WHEN SpeseACQInAnaCdc = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaCdcAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoVarie, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = AcqCodContoVarie) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");
            }

            // Commessa block, with the same structure as above, driven by SpeseACQInAnaCom and
            // TipoContoSpeseAnaComAcq and reading GeneraMovCom.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {

                // The column names repeat the Cdc ones with a Com suffix, so both sets of flags
                // can exist on the entity side by side.
                sb.Append(", SpeseBolliGeneraMovAnaCom = (SELECT CASE WHEN SpeseACQInAnaCom = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaComAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(CodContoCostoBolli, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoCostoBolli) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseImballoGeneraMovAnaCom = (SELECT CASE WHEN SpeseACQInAnaCom = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaComAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoImballo, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = AcqCodContoImballo) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseIncassoGeneraMovAnaCom = (SELECT CASE WHEN SpeseACQInAnaCom = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaComAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoIncasso, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = AcqCodContoIncasso) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseSpedizioneGeneraMovAnaCom = (SELECT CASE WHEN SpeseACQInAnaCom = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaComAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoSped, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = AcqCodContoSped) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseAccessorieGeneraMovAnaCom = (SELECT CASE WHEN SpeseACQInAnaCom = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaComAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoAcc, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = AcqCodContoAcc) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseVarieGeneraMovAnaCom = (SELECT CASE WHEN SpeseACQInAnaCom = 1 THEN " +
                    "CASE WHEN TipoContoSpeseAnaComAcq = 1 THEN 1 " +
                    "ELSE (SELECT CASE WHEN ISNULL(AcqCodContoVarie, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = AcqCodContoVarie) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");
            }

            // The fragment starts with a comma when it is not empty, so the caller can place it
            // straight after the other extra columns.
            return sb.ToString();
        }

        /// <summary>
        /// Sales version of the expense flags, with twelve Cdc and Com columns gated by the same
        /// license. It has no TipoConto override: a flag is 0 when SpeseVENInAnaCdc or
        /// SpeseVENInAnaCom is off, and otherwise copies the account's GeneraMovCdc or
        /// GeneraMovCom, or 0 when that account is empty.
        /// </summary>
        private string GetVenditeSpeseAnalitica()
        {
            StringBuilder sb = new StringBuilder();

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {

                // For stamp duty the account depends on UsaCassaValoriBollati: 1 uses
                // CodContoValoriBollati, otherwise CodContoCostoBolliVen. This subquery reads from
                // both ANAParametriAnalitica and STDParametriAzienda so the CASE can see the flags
                // from either table.
                sb.Append(", SpeseBolliGeneraMovAnaCdc = (SELECT CASE WHEN SpeseVENInAnaCdc = 1 THEN " +
                    "CASE WHEN UsaCassaValoriBollati = 1 THEN (SELECT CASE WHEN ISNULL(CodContoValoriBollati, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoValoriBollati) END FROM STDParametriAzienda) " +
                    "ELSE (SELECT CASE WHEN ISNULL(CodContoCostoBolliVen, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoCostoBolliVen) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica, STDParametriAzienda) ");

                // Example: SpeseVENInAnaCdc = 1 and CodContoImballo set to an account whose
                // GeneraMovCdc is 1 give SpeseImballoGeneraMovAnaCdc = 1. An empty CodContoImballo
                // gives 0.
                sb.Append(", SpeseImballoGeneraMovAnaCdc = (SELECT CASE WHEN SpeseVENInAnaCdc = 1 THEN (SELECT CASE WHEN ISNULL(CodContoImballo, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoImballo) END FROM STDParametriAzienda) ELSE 0 END " +
                    " FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseIncassoGeneraMovAnaCdc = (SELECT CASE WHEN SpeseVENInAnaCdc = 1 THEN (SELECT CASE WHEN ISNULL(CodContoIncasso, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoIncasso) END FROM STDParametriAzienda) ELSE 0 END " +
                    "FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseSpedizioneGeneraMovAnaCdc = (SELECT CASE WHEN SpeseVENInAnaCdc = 1 THEN (SELECT CASE WHEN ISNULL(CodContoSped, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoSped) END FROM STDParametriAzienda) " +
                    " ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseAccessorieGeneraMovAnaCdc = (SELECT CASE WHEN SpeseVENInAnaCdc = 1 THEN " +
                    " (SELECT CASE WHEN ISNULL(CodContoAcc, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoAcc) END FROM STDParametriAzienda) " +
                    " ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseVarieGeneraMovAnaCdc = (SELECT CASE WHEN SpeseVENInAnaCdc = 1 THEN (SELECT CASE WHEN ISNULL(CodContoVarie, '') = '' THEN 0 ELSE (SELECT GeneraMovCdc FROM STDPianoDeiConti WHERE CodConto = CodContoVarie) END FROM STDParametriAzienda) " +
                    " ELSE 0 END FROM ANAParametriAnalitica) ");
            }

            // Commessa block: the same expense types and the same stamp-duty account choice,
            // driven by SpeseVENInAnaCom and reading GeneraMovCom.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {

                sb.Append(", SpeseBolliGeneraMovAnaCom = (SELECT CASE WHEN SpeseVENInAnaCom = 1 THEN " +
                    "CASE WHEN UsaCassaValoriBollati = 1 THEN (SELECT CASE WHEN ISNULL(CodContoValoriBollati, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoValoriBollati) END FROM STDParametriAzienda) " +
                    "ELSE (SELECT CASE WHEN ISNULL(CodContoCostoBolliVen, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoCostoBolliVen) END FROM STDParametriAzienda) END " +
                    "ELSE 0 END FROM ANAParametriAnalitica, STDParametriAzienda) ");

                sb.Append(", SpeseImballoGeneraMovAnaCom = (SELECT CASE WHEN SpeseVENInAnaCom = 1 THEN " +
                    " (SELECT CASE WHEN ISNULL(CodContoImballo, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoImballo) END FROM STDParametriAzienda) ELSE 0 END " +
                    "FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseIncassoGeneraMovAnaCom = (SELECT CASE WHEN SpeseVENInAnaCom = 1 THEN (SELECT CASE WHEN ISNULL(CodContoIncasso, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoIncasso) END FROM STDParametriAzienda) " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseSpedizioneGeneraMovAnaCom = (SELECT CASE WHEN SpeseVENInAnaCom = 1 THEN (SELECT CASE WHEN ISNULL(CodContoSped, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoSped) END FROM STDParametriAzienda) " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseAccessorieGeneraMovAnaCom = (SELECT CASE WHEN SpeseVENInAnaCom = 1 THEN (SELECT CASE WHEN ISNULL(CodContoAcc, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoAcc) END FROM STDParametriAzienda) " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");

                sb.Append(", SpeseVarieGeneraMovAnaCom = (SELECT CASE WHEN SpeseVENInAnaCom = 1 THEN (SELECT CASE WHEN ISNULL(CodContoVarie, '') = '' THEN 0 ELSE (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoVarie) END FROM STDParametriAzienda) " +
                    "ELSE 0 END FROM ANAParametriAnalitica) ");
            }
            // Empty when Analitica is not licensed; otherwise a comma-led list that the sales case
            // appends directly after the common columns.
            return sb.ToString();
        }

    }  // Class End



} // Namespace End
