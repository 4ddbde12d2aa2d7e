/*
 * Fills the temporary tables used to build picking-list documents. Article flags and customer data
 * are copied for the rows listed in the row temp table. Each selected document row is then
 * expanded with its head, tail and PA data into the morphing table and numbered for processing.
 * CompilaTempDocumentMorphing inner-joins the customer table, which drops rows whose customer is
 * missing, and left-joins the article table, which leaves article flags null, so
 * CompilaTempMAGArticoli and CompilaTempAnagrafiche must fill those tables first. RicreaIdColumn
 * rebuilds the morphing table's IdColumn as a plain NOT NULL integer. Each step is raw SQL run on
 * a new DataDB from DataDBFactory, with the temp table names interpolated into the text.
 */
using System.ComponentModel;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Vendite;

public partial class PickingListEngine : DocumentMorphingEngine
{
    /// <summary>
    /// Adds one row to the morphing table for each row of tmpRigheArticoli that meets all of these
    /// conditions: its document has head, tail and PA records, its customer is in tmpAnagrafiche,
    /// and its row type is allowed. It then renumbers the whole table. The INSERT has no column
    /// list, so the column order of the SELECT must match the morphing table exactly. That includes
    /// the T.* and R.* expansions, the unnamed '',0 values and the trailing 0,0. Adding or moving a
    /// column on either side shifts every value after it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual void CompilaTempDocumentMorphing(TempTable tmpMAGArticoli, TempTable tmpAnagrafiche, TempTable tmpRigheArticoli, TempTable tmpDocumentMorphing)
    {
        // This is passed as a parameter, not interpolated. The SQL uses it only to choose which
        // row types are copied.
        var dataParameter = new DataParameter("@ConsideraNoteDocumento",
                                              DataType.Boolean,
                                              Entity.ConsideraNoteDocumento);
        // Both statements below run one after the other on this single DataDB instance.
        var dataDB = DataDBFactory.DBCreate();
		// The row-type list is a comma-separated string that FUNSPLIT turns into rows for the
		// join. Type 3 is in the list only when the flag is 1, so with the flag off no type 3 row
		// reaches the table. The two offsets are the current maximum IdColumn and IdInterno, or 0
		// on an empty table, so rows from a later call continue the numbering. For example, if the
		// maximum IdInterno is 5, the new rows get 6, 7 and so on, which keeps IdInterno unique
		// for the join in the second statement.
		var sql = $@"DECLARE @TipiRiga VARCHAR(20) 

                      IF @ConsideraNoteDocumento = 1
                      BEGIN
                          SET @TipiRiga = '1,2,3,4,8'
                      END
                      ELSE
                      BEGIN
                          SET @TipiRiga = '1,2,4,8'
                      END

                      DECLARE @OffsetDocumentMorphing INT
                      SELECT @OffsetDocumentMorphing = ISNULL(Max(IdColumn),0) FROM {tmpDocumentMorphing.TableName}

                      DECLARE @OffsetIdInterno INT
                      SELECT @OffsetIdInterno = ISNULL(Max(IdInterno),0) FROM {tmpDocumentMorphing.TableName}

                      INSERT INTO {tmpDocumentMorphing.TableName} ";
		// QtaEvadibile comes from RA.QtaDaEvadere, and the three availability columns start at 0.
		// QtaNonFatturata and QtaNonFatturataBase become 0 when null or not positive, so -2 is
		// stored as 0. DataPresuntaConsegna takes DataPresConsegna when it is neither null nor
		// empty, otherwise DataPresConsegnaRichiesta, and is null when both are null or empty.
		// Deposito and CodCausale1 come from detail row 1. GestitoDettagliOrUbicazioni is 1 when
		// the article has GestitoLotti or GestitoMatricole set, or when the depot of detail 1 or 2
		// has GestisceUbicazioni set. The three IdMov columns are forced to 0 for row type 3.
		sql += $@"SELECT ATTDocRighe.IdDoc, ATTDocRighe.TipoRiga, ATTDocRighe.IdRiga, ATTDocRighe.NrRiga, 
                          ATTDocRighe.CodArt, Dettaglio1.CodDep AS Deposito, ATTDocRighe.CodUnMis, MA.CodUnMisBase, 
                          Anag.RagioneSociale,
                       QtaRichiesta = ATTDocRighe.Qta,
                          CAST(0 As DECIMAL(19,8)) As QtaDisponibile,
                          CAST(0 As DECIMAL(19,8)) As QtaDisponibileResiduo,
                          QtaEvadibile = RA.QtaDaEvadere,
                          CAST(0 As DECIMAL(19,8)) As QtaNonEvadibile,
                       QtaNonFatturata = CASE WHEN ISNULL(ATTDocRighe.QtaNonFatturata, 0) > 0 THEN ATTDocRighe.QtaNonFatturata ELSE CAST(0 as decimal(19,8)) END,
                       QtaNonFatturataBase = CASE WHEN ISNULL(ATTDocRighe.QtaNonFatturataBase, 0) > 0 THEN ATTDocRighe.QtaNonFatturataBase ELSE CAST(0 as decimal(19,8)) END,
                          ATTDocRighe.FattoreConversione,         
                          -- Campi utilizzati nella creazione della simulazione righe
                          ATTDocRighe.Descrizione, CodCausale1 = Dettaglio1.CodCausale, ATTDocRighe.ValoreUnitario, 
                          ATTDocRighe.PercSconto1, ATTDocRighe.PercSconto2, ATTDocRighe.PercSconto3, ATTDocRighe.PercSconto4, ATTDocRighe.ScontoAValore, ATTDocRighe.Imponibile, 
                          ATTDocRighe.Imposta, ATTDocRighe.Totale, ATTDocRighe.NrColli, ATTDocRighe.PesoNetto, ATTDocRighe.PesoLordo, ATTDocRighe.Cubaggio,           
                          ATTDocRighe.ImportoSconto as ImportoScontoRiga,ATTDocRighe.IdListino, ATTDocRighe.IdListinoAcquisto, ISNULL(ATTDocRighe.IdAnagraficaFornitore,0) AS IdAnagraficaFornitore,
                          '',0, ATTDocRighe.LinkCodArtPadre,
                          ATTDocRighe.DataInizioRateiRisconti, ATTDocRighe.DataFineRateiRisconti, ATTDocRighe.NrGiorniRateiRisconti,
                          DataPresuntaConsegna = CASE WHEN (ATTDocRighe.DataPresConsegna IS NULL OR ATTDocRighe.DataPresConsegna = '') AND 
                                                          (ATTDocRighe.DataPresConsegnaRichiesta IS NULL OR ATTDocRighe.DataPresConsegnaRichiesta = '') 
                                                          THEN Null 
                                                      WHEN (ATTDocRighe.DataPresConsegna IS NULL OR ATTDocRighe.DataPresConsegna = '') AND 
                                                              (Not ATTDocRighe.DataPresConsegnaRichiesta Is Null) 
                                                          THEN ATTDocRighe.DataPresConsegnaRichiesta 
                                                      WHEN (Not ATTDocRighe.DataPresConsegna IS NULL) 
                                                          THEN ATTDocRighe.DataPresConsegna 
                                              END, 
                          -- Campi relativi ai criteri di rottura di Testa
                          ATTDocTeste.TipoDocumento, ATTDocTeste.CodProprieta, ATTDocTeste.TipoAnagrafica, ATTDocTeste.IdAnagrafica, ATTDocTeste.DataDocumento, ATTDocTeste.DataRegistrazione, 
                          ATTDocTeste.DataCompetenza, ATTDocTeste.DataIva, ATTDocTeste.NumeroDocumento, ATTDocTeste.SezionaleIva, ATTDocTeste.NostroRif, ATTDocTeste.VostroRif, 
                          ATTDocTeste.IdBanca, ATTDocTeste.IdBancaDitta, ATTDocTeste.IdScadenza, ATTDocTeste.CodPagamento, ATTDocTeste.CodArea, ATTDocTeste.CodBollettario, 
                          ATTDocTeste.CodDivisa, ATTDocTeste.Fixing, ATTDocTeste.TotMerce, ATTDocTeste.TotOmaggi, ATTDocTeste.TotImponibile, 
                          ATTDocTeste.TotNonImp, ATTDocTeste.TotImposta, ATTDocTeste.TotDocumento, ATTDocTeste.Acconto, ATTDocTeste.Abbuono, ATTDocTeste.Contrassegno, 
                          ATTDocTeste.TotDaPagare, ATTDocTeste.TotMerceVB, ATTDocTeste.TotOmaggiVB, ATTDocTeste.TotImponibileVB, ATTDocTeste.TotNonImpVB, 
                          ATTDocTeste.TotImpostaVB, ATTDocTeste.TotDocumentoVB, ATTDocTeste.AccontoVB, ATTDocTeste.AbbuonoVB, ATTDocTeste.ContrassegnoVB, 
                          ATTDocTeste.TotDaPagareVB, ATTDocTeste.Intra, ATTDocTeste.CodCausaleIntra, ATTDocTeste.InSospensione, ATTDocTeste.Emesso, ATTDocTeste.Registrato, 
                          ATTDocTeste.Magazzino, ATTDocTeste.Stampato, ATTDocTeste.SegueFattura, ATTDocTeste.DataEvasione, ATTDocTeste.StatoChiusura, ATTDocTeste.Partita, 
                          ATTDocTeste.CalcoliSuImponibile, ATTDocTeste.ValoreUnitarioIvato, ATTDocTeste.Commento, ATTDocTeste.ScadenzeInFattura, ATTDocTeste.CodClasse, 
                          ATTDocTeste.AccontoInCassa, ATTDocTeste.CodDep, ATTDocTeste.CodCausale, ATTDocTeste.IdAgente, 
                          ATTDocTeste.ImportoProvvigione, ATTDocTeste.ImportoProvvigioneVB, ATTDocTeste.ImportoScontoAgenti, 
                          ATTDocTeste.ImportoScontoAgentiVB, ATTDocTeste.ProvvigioneFatturata, ATTDocTeste.Utente, ATTDocTeste.UltimaModifica, 
                          ATTDocTeste.IdMemoNote, ATTDocTeste.ScadenzeModificate, ATTDocTeste.ScadenzeManuali, ATTDocTeste.Riferimento, ATTDocTeste.QuadraImpostaInValuta, 
                          ATTDocTeste.CodTipologiaFat, 
                          ATTDocTeste.TotImportoConai, ATTDocTeste.TotImportoConaiVB, ATTDocTeste.Priorita, 
                          ATTDocTeste.CodClasseOfferta, 
                          ATTDocTeste.DataEvasioneRichiesta, ATTDocTeste.StatoOrdine, 
                          ATTDocTeste.TotImpOmaggi, 
                          ATTDocTeste.TotImpOmaggiVB, ATTDocTeste.TotImpSpeseCoda, ATTDocTeste.TotImpSpeseCodaVb, ATTDocTeste.RicValRigheImp, 
                          ATTDocTeste.Inviato, 
                          ATTDocTeste.DocInEsenzione, ATTDocTeste.NoIntraBis, ATTDocTeste.EsenzioneSpeseCoda, 
                          ATTDocTeste.UtenteInserimento, ATTDocTeste.DataInserimento, ATTDocTeste.NoIntraQuater, ATTDocTeste.FiscalitaBL, ATTDocTeste.CodiceCIG,ATTDocTeste.CodiceCUP,
                          ATTDocTeste.DataManualeCalcoloScadenze, ATTDocTeste.NonConsiderareAncheSeSopraLaSoglia, ATTDocTeste.CodCausaleAnaCom, ATTDocTeste.AnaDettaglio,
                          ATTDocPA.RiferimentoTipoDocumento, ATTDocPA.RiferimentoNumeroDocumento, ATTDocPA.RiferimentoDataDocumento, ATTDocPA.RiferimentoCommessaConvenzione, 
                          ATTDocPA.RiferimentoTipoDocumento2, ATTDocPA.RiferimentoNumeroDocumento2, ATTDocPA.RiferimentoDataDocumento2, ATTDocPA.RiferimentoCommessaConvenzione2, 
                          ATTDocPA.RiferimentoTipoDocumento3, ATTDocPA.RiferimentoNumeroDocumento3, ATTDocPA.RiferimentoDataDocumento3, ATTDocPA.RiferimentoCommessaConvenzione3, 
                          ATTDocPA.RiferimentoTipoDocumento4, ATTDocPA.RiferimentoNumeroDocumento4, ATTDocPA.RiferimentoDataDocumento4, ATTDocPA.RiferimentoCommessaConvenzione4, 
                          ATTDocPA.CodiceDestinatario,
                          -- Campi relativi ai criteri di rottura di Riga
                          ATTDocRighe.CodIva, ATTDocRighe.percEsenzConai, ATTDocRighe.ImportoContributoConaiTONEURO,          
                          -- Campi relativi ai criteri di rottura di Coda
                          ATTDocCoda.PercSconto, ATTDocCoda.ImportoSconto, ATTDocCoda.ImportoScontoVB, ATTDocCoda.PercMagg, ATTDocCoda.ImportoMagg, ATTDocCoda.ImpMaggVB, 
                          ATTDocCoda.AddebitaBolli, ATTDocCoda.AddebitaSpeseIncasso, ATTDocCoda.SpeseBolli, ATTDocCoda.SpeseIncasso, ATTDocCoda.SpeseSped, 
                          ATTDocCoda.SpeseImballo, ATTDocCoda.SpeseAcc, ATTDocCoda.SpeseVarie, ATTDocCoda.SpeseBolliVB, ATTDocCoda.SpeseIncassoVB, ATTDocCoda.SpeseSpedVB, 
                          ATTDocCoda.SpeseImballoVB, ATTDocCoda.SpeseAccVB, ATTDocCoda.SpeseVarieVB, ATTDocCoda.Aspetto, ATTDocCoda.CausaleTrasporto, ATTDocCoda.CodPorto, 
                          ATTDocCoda.idIndirizzoFattura, ATTDocCoda.IdIndirizzoMerce, ATTDocCoda.IdVettore1, ATTDocCoda.IdVettore2, ATTDocCoda.IdVettore3, 
                          ATTDocCoda.TotNumColli, ATTDocCoda.TotPesoNetto, ATTDocCoda.TotPesoLordo, ATTDocCoda.TotCubaggio, ATTDocCoda.DataTrasporto, ATTDocCoda.OraTrasporto, 
                          ATTDocCoda.CodTrasporto, ATTDocCoda.CodIva1, ATTDocCoda.Aliquota1, ATTDocCoda.Imponibile1, ATTDocCoda.Imposta1, ATTDocCoda.Totale1, 
                          ATTDocCoda.ImponibileVB1, ATTDocCoda.ImpostaVB1, ATTDocCoda.TotaleVB1, ATTDocCoda.CodIva2, ATTDocCoda.Aliquota2, ATTDocCoda.Imponibile2, 
                          ATTDocCoda.Imposta2, ATTDocCoda.Totale2, ATTDocCoda.ImponibileVB2, ATTDocCoda.ImpostaVB2, ATTDocCoda.TotaleVB2, ATTDocCoda.CodIva3, 
                          ATTDocCoda.Aliquota3, ATTDocCoda.Imponibile3, ATTDocCoda.Imposta3, ATTDocCoda.Totale3, ATTDocCoda.ImponibileVB3, ATTDocCoda.ImpostaVB3, 
                          ATTDocCoda.TotaleVB3, ATTDocCoda.CodIva4, ATTDocCoda.Aliquota4, ATTDocCoda.Imponibile4, ATTDocCoda.Imposta4, ATTDocCoda.Totale4, 
                          ATTDocCoda.ImponibileVB4, ATTDocCoda.ImpostaVB4, ATTDocCoda.TotaleVB4, ATTDocCoda.CodIva5, ATTDocCoda.Aliquota5, ATTDocCoda.Imponibile5, 
                          ATTDocCoda.Imposta5, ATTDocCoda.Totale5, ATTDocCoda.ImponibileVB5, ATTDocCoda.ImpostaVB5, ATTDocCoda.TotaleVB5, ATTDocCoda.ImballaggioAutomatico, 
                          ATTDocCoda.CastellettoManuale, ATTDocCoda.RagSocSped, ATTDocCoda.IndirizzoSped, ATTDocCoda.CittaSped, ATTDocCoda.CapSped, ATTDocCoda.ProvSped, 
                          ATTDocCoda.NazioneSped, ATTDocCoda.AbilitaSchedaDiTrasporto, ATTDocCoda.DatiVettore, ATTDocCoda.TipoCommittente, ATTDocCoda.IdCommittente, 
                          ATTDocCoda.DatiCommittente, ATTDocCoda.TipoCaricatore, ATTDocCoda.IdCaricatore, ATTDocCoda.DatiCaricatore, ATTDocCoda.TipoProprietarioMerce, 
                          ATTDocCoda.IdProprietarioMerce, ATTDocCoda.DatiProprietarioMerce, ATTDocCoda.Dichiarazioni, ATTDocCoda.TipologiaMerce, ATTDocCoda.QuantitaMerce, 
                          ATTDocCoda.PesoMerce, ATTDocCoda.LuogoCarico, ATTDocCoda.LuogoScarico, ATTDocCoda.Osservazioni, ATTDocCoda.Istruzioni, 
                          ATTDocCoda.IdVettoreSchedaTrasporto, ATTDocCoda.StampaNoteTesta, ATTDocCoda.StampaNoteCoda,
                          Ordinamento = CONVERT(int,0),
                          IdRigaElaborazione = CONVERT(int,0),
                          RigheAgenti = Convert(int,0),
                          IdInterno = ROW_NUMBER() OVER ( ORDER BY ATTDocTeste.IDDOC) + @OffsetIdInterno,
                          GestitoDettagliOrUbicazioni = CASE WHEN (ISNULL(MA.GestitoLotti,0) = 1 OR ISNULL(MA.GestitoMatricole,0)  = 1 OR
                                                                  ISNULL(Deposito1.GestisceUbicazioni,0) = 1 OR ISNULL(Deposito2.GestisceUbicazioni,0) = 1) THEN 1 ELSE 0 END,
                          GestitoVarianti = MA.GestitoVarianti,
                          NrVarianti = MA.NrVarianti,
                          IdMovCdcManuale = CASE WHEN ATTDocRighe.TipoRiga = 3 THEN 0 ELSE ATTDocRighe.LinkMovimentoANACdc END,
                          IdMovComManuale = CASE WHEN ATTDocRighe.TipoRiga = 3 THEN 0 ELSE ATTDocTeste.LinkMovimentoANACommesse END,
                          IdMovCdcDettagliManuale = CASE WHEN ATTDocRighe.TipoRiga = 3 THEN 0 ELSE ATTDocTeste.LinkMovimentoANACdc END,
                          DettagliManuali = Convert(bit,0), ATTDocTeste.codConto,
                          ATTDocRighe.CodCommessa, ATTDocRighe.CodSottocommessa, ATTDocTeste.TipoOrdine, NrProgressivoRiga = CONVERT(int,0), ATTDocTeste.IdDichiarazione, ATTDocTeste.IdDichiarazione2,
                          ATTDocCoda.SoggettoARitenutaAccontoAttiva, ATTDocCoda.PercentualeRitenutaAccontoAttiva, ATTDocCoda.RitenutaAccontoManuale, 
                          ATTDocRighe.SoggettoARitenutaAccontoAttiva AS SoggettoARitenutaAccontoAttivaRighe,
                          CAST(0 AS BIT) AS ForzaChiusuraRiga, ATTDocRighe.CodCDC, ATTDocRighe.CodSottoCDC, ATTDocCoda.IdAnagraficaRiferimento, ATTDocCoda.IdAnagraficaSpedizione,
                          ATTDocCoda.NumeroOrdineCliente, ATTDocCoda.DataNumeroOrdineCliente, ATTDocRighe.Qta, ATTDocRighe.ServizioPrepagato, ATTDocPA.TipoDocumentoPA, ATTDocTeste.SoggettoSuperBonus,
                          ATTDocTeste.IdAgente2,
                          ATTDocTeste.IdCapoArea1,
                          ATTDocTeste.IdCapoArea2,
                          ATTDocTeste.GestioneAgentiInTesta,
                       T.*, R.*, IdColumn = ROW_NUMBER() OVER ( ORDER BY ATTDocRighe.IDDOC, ATTDocRighe.IdRiga) + @OffsetDocumentMorphing, 0, 0 
                      FROM {tmpRigheArticoli.TableName} RA
                      INNER JOIN ATTDocTeste ON RA.IdDoc = ATTDocTeste.IdDoc
                      INNER JOIN ATTDocRighe ON 
                       ATTDocTeste.IdDoc = ATTDocRighe.IdDoc AND
                       RA.IdRiga = ATTDocRighe.IdRiga
                      INNER JOIN ATTDocCoda ON 
                       ATTDocTeste.IdDoc = ATTDocCoda.IdDoc 
                      INNER JOIN ATTDocPA ON  
                       ATTDocTeste.IdDoc = ATTDocPA.IdDoc 
                      INNER JOIN {tmpAnagrafiche.TableName} Anag ON 
                          ATTDocTeste.IdAnagrafica = Anag.IdAnagrafica
                      INNER JOIN FUNSPLIT(@TipiRiga, ',') ON
                       ATTDocRighe.TipoRiga = Valore
                      LEFT JOIN ATTDocInterventi ON ATTDocTeste.IdDoc = ATTDocInterventi.IdDoc  
                      LEFT OUTER JOIN STDTipiSolleciti ON 
                       Anag.TipoUltimoSollecito = STDTipiSolleciti.TipoSollecito
                      LEFT OUTER JOIN STDTipologieBloccoClienti ON 
                       STDTipiSolleciti.NumeroBlocco = STDTipologieBloccoClienti.NumeroBlocco
                      LEFT OUTER JOIN {tmpMAGArticoli.TableName} MA ON RA.CodiceArticolo  = MA.CodArt       
                      LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON 
                       (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) 
                      LEFT JOIN MAGDepositi  Deposito1 ON 
                       (Dettaglio1.CodDep = Deposito1.CodDep) 
                      LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON 
                       (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) 
                      LEFT JOIN MAGDepositi  Deposito2 ON 
                       (Dettaglio2.CodDep = Deposito2.CodDep)
                      LEFT JOIN STDTipologieFatturazione ON                      
                       ATTDocTeste.CodTipologiaFat = STDTipologieFatturazione.CodTipologia
                      LEFT JOIN ATTDocTeste_NCP T
                       ON ATTDocTeste.iddoc = t.IdDoc_NCP
                      LEFT JOIN ATTDocRighe_NCP R
                       ON ATTDocRighe.iddoc = r.IdDocRiga_NCP
                       AND ATTDocRighe.IdRiga = R.IdRiga_NCP";
		// Because of the inner joins, a row is dropped when its document has no ATTDocCoda or
		// ATTDocPA record or its customer is not in tmpAnagrafiche. The left joins to the article
		// table, the detail rows and the depots leave their columns null when nothing matches.
		// ISNULL turns those nulls into 0 inside GestitoDettagliOrUbicazioni, but GestitoVarianti
		// and NrVarianti stay null for articles missing from tmpMAGArticoli.
		dataDB.ExecuteCommand(sql, dataParameter);

        // Renumbers every row in the table, not just the rows inserted above. Ordinamento restarts
        // at 1 for each CodArt and Deposito pair, and IdRigaElaborazione runs across the whole
        // table. IdColumn is overwritten with IdRigaElaborazione, so the insert offsets give way
        // to one sequence starting at 1. pickingListEntity.Ordinamento is interpolated as a
        // literal. A value of 1 orders by document date, number and row number. Any other value
        // orders by article, depot, Priorita descending, delivery date (nulls replaced by the
        // far-future @DataFinale, so undated rows come last), QtaRichiesta ascending, then date
        // and number.
        sql = 
$@"DECLARE @DataFinale DATETIME                    
                  SET @DataFinale = convert(datetime,'30001231',112) 

                  IF ({pickingListEntity.Ordinamento} = 1)
               BEGIN
                ;WITH Ordinamento (IdInterno, Ordinamento, IdRigaElaborazione)
                AS (
	                SELECT  IdInterno,
		                    Ordinamento = ROW_NUMBER() OVER (PARTITION BY T.CodArt, T.Deposito 
										                    ORDER BY T.DataDocumento, T.NumeroDocumento, T.NrRiga ),
		                    IdRigaElaborazione = ROW_NUMBER() OVER (ORDER BY T.DataDocumento, T.NumeroDocumento, T.NrRiga )
	                FROM {tmpDocumentMorphing.TableName} T        
                )

                UPDATE T SET
	                Ordinamento = o.Ordinamento,
	                IdRigaElaborazione = o.IdRigaElaborazione,
	                T.IdColumn = o.IdRigaElaborazione    
                FROM {tmpDocumentMorphing.TableName} T
                INNER JOIN Ordinamento  o
	                ON t.IdInterno = o.IdInterno
               END
               ELSE
               BEGIN
                ;WITH Ordinamento (IdInterno, Ordinamento, IdRigaElaborazione)
                AS (
	                SELECT  IdInterno,
		                    Ordinamento = ROW_NUMBER() OVER (PARTITION BY T.CodArt, T.Deposito ORDER BY T.CodArt, T.Deposito, T.Priorita DESC, ISNULL(DataPresuntaConsegna, @DataFinale) ASC, QtaRichiesta, T.DataDocumento, T.NumeroDocumento),
		                    IdRigaElaborazione = ROW_NUMBER() OVER (ORDER BY T.CodArt, T.Deposito, T.Priorita DESC, ISNULL(DataPresuntaConsegna, @DataFinale) ASC, QtaRichiesta, T.DataDocumento, T.NumeroDocumento)
	                FROM {tmpDocumentMorphing.TableName} T
	                )
  
                UPDATE T SET
	                Ordinamento = o.Ordinamento,
	                IdRigaElaborazione = o.IdRigaElaborazione,
	                T.IdColumn = o.IdRigaElaborazione        
                FROM {tmpDocumentMorphing.TableName} T
                INNER JOIN Ordinamento  o
	                ON t.IdInterno = o.IdInterno
               END ";
        // Example for the second ordering: two rows with the same article and depot, one with
        // Priorita 2 and one with Priorita 1, get Ordinamento 1 and 2 respectively, whatever their
        // dates. With equal priority, the earlier delivery date comes first and an undated row
        // follows any dated one. The UPDATE matches rows on IdInterno, so it depends on IdInterno
        // being unique in the table.
        dataDB.ExecuteCommand(sql);
    }

	/// <summary>
	/// Rebuilds IdColumn of the morphing table as a plain INT NOT NULL column that keeps its
	/// current values. It adds a new column, copies the values, drops the old column along with any
	/// constraint found on it, then renames the new column. The returned string is the last
	/// statement executed, the final ALTER COLUMN.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	protected virtual string RicreaIdColumn(TempTable tmpDocumentMorphing)
	{
		var dataDB = DataDBFactory.DBCreate();
		// ADD puts the new column at the end of the table's column order, so after the rename
		// IdColumn is the last column, which matters to any INSERT that supplies values by
		// position. The column starts nullable because existing rows have no value in it until the
		// copy below.
		var sql = $@"ALTER TABLE {tmpDocumentMorphing.TableName} 
                            ADD IdColumnNew [int] NULL";
		dataDB.ExecuteCommand(sql);

		// The values must be copied before the old column is dropped. Otherwise the rebuilt column
		// would be all null and the NOT NULL change at the end would fail.
		sql = $"UPDATE {tmpDocumentMorphing.TableName} SET IdColumnNew = IdColumn";
		dataDB.ExecuteCommand(sql);

		// Receives the names of indexes on the temp table that cover a column named IdColumn.
		var existingPrimaryKeys = new DataTable();
		// The index is looked up through the tempdb catalog views because the table lives there.
		// The object name is made by removing the [tempdb].[dbo].[ prefix and every closing
		// bracket from TableName. A TableName in any other form therefore matches nothing, and no
		// constraint is dropped. The join to sys.stats on index_id keeps only indexes that have
		// matching statistics.
		sql =
$@" select PKIndexName = i.name
                        from tempdb.sys.objects o
                        join tempdb.sys.columns c
                            on c.object_id = o.object_id
                        join tempdb.sys.indexes i 
                            on i.object_id = o.object_id
                        join tempdb.sys.stats s
                            on i.object_id = s.object_id and i.index_id = s.stats_id
                        join tempdb.sys.index_columns ic
                            on ic.object_id = o.object_id
                            and ic.index_id = i.index_id
                            and ic.column_id = c.column_id
                        where o.name = '{tmpDocumentMorphing.TableName.Replace("[tempdb].[dbo].[", "").Replace("]", "")}'
                        and c.name = 'IdColumn'";
		dataDB.ExecuteRead(existingPrimaryKeys, sql);
		// If no index matches, the drop is skipped. If several match, only the first row's name is
		// used.
		if (existingPrimaryKeys.Rows.Count > 0)
		{
			var primaryKeyName = DataTableHelper.GetField<string>(existingPrimaryKeys.Rows[0], "PKIndexName");
			if (!string.IsNullOrWhiteSpace(primaryKeyName))
			{
				// SQL Server will not drop a column while a constraint or index still references
				// it, so this must run before the DROP COLUMN below.
				sql = $@"ALTER TABLE {tmpDocumentMorphing.TableName} DROP CONSTRAINT {primaryKeyName}";
				dataDB.ExecuteCommand(sql);
			}
		}
		sql = $@"ALTER TABLE {tmpDocumentMorphing.TableName} DROP COLUMN IdColumn";
		dataDB.ExecuteCommand(sql);

		// sp_rename is called through tempdb so that it resolves the temp table. The object
		// argument is TableName followed by .[IdColumnNew]. The rename restores the column name
		// that the other statements in this class use.
		sql = $@"EXEC tempdb.sys.sp_rename '{tmpDocumentMorphing.TableName}.[IdColumnNew]', 'IdColumn', 'COLUMN'; ";
		dataDB.ExecuteCommand(sql);

		// The column is made NOT NULL only after the copy, once every row holds its old IdColumn
		// value. No primary key is recreated afterwards.
		sql = $@"ALTER TABLE {tmpDocumentMorphing.TableName} ALTER COLUMN IdColumn INT NOT NULL ";
		dataDB.ExecuteCommand(sql);

		return sql;
	}

    /// <summary>
    /// Adds one row per distinct article referenced by tmpRigheArticoli, with GestitoLotti,
    /// GestitoMatricole, GestitoVarianti, NrVarianti and CodUnMisBase from MAGAnagraficaArticoli.
    /// The GROUP BY collapses repeated references to the same article into one row per distinct
    /// combination of those values. Codes that are missing from MAGAnagraficaArticoli are not
    /// added.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual void CompilaTempMAGArticoli(TempTable tmpMAGArticoli, TempTable tmpRigheArticoli)
    {
        var sql = $@"INSERT INTO {tmpMAGArticoli.TableName} (CodArt, GestitoLotti, GestitoMatricole, GestitoVarianti, NrVarianti, CodUnMisBase)
                    SELECT MAGAnagraficaArticoli.CodArt, GestitoLotti, GestitoMatricole, GestitoVarianti, NrVarianti, CodUnMisBase              
                    FROM MAGAnagraficaArticoli 
                    INNER JOIN {tmpRigheArticoli.TableName} R ON MAGAnagraficaArticoli.CodArt = R.CodiceArticolo
                    GROUP BY MAGAnagraficaArticoli.CodArt, GestitoLotti, GestitoMatricole, GestitoVarianti, NrVarianti, CodUnMisBase ";
        var dataDB = DataDBFactory.DBCreate();
        dataDB.ExecuteCommand(sql);

    }

    /// <summary>
    /// Adds the distinct customers of the documents listed in tmpRigheArticoli. General data comes
    /// from STDAnagrafiche, and IdAgente, CodCatCliente and TipoUltimoSollecito come from
    /// STDAnagraficaClienti. TipoAnagrafica is fixed at 1. Only anagrafiche that have a
    /// STDAnagraficaClienti record and Cliente = 1 are kept. Documents whose anagrafica fails
    /// either test therefore produce no rows in the morphing table, whose insert inner-joins this
    /// table. DISTINCT removes repeats when several listed rows share a document or a customer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual void CompilaTempAnagrafiche(TempTable tmpAnagrafiche, TempTable tmpRigheArticoli)
    {
        var sql = $@"INSERT INTO {tmpAnagrafiche.TableName} (IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Localita, Cap, Provincia, CodNazione, PartitaIva, CodiceFiscale, Telefono, 
                                                Telefono2, Portatile, Fax, E_mail, Internet, CodDivisa, CodLingua, TipoAnagrafica, CassaCorrispettivi, 
                                                IdAgente, CodCatCliente, TipoUltimoSollecito)
		        SELECT DISTINCT a.IdAnagrafica, a.RagioneSociale, a.RagioneSociale2, a.Indirizzo, a.Citta, a.Localita, a.Cap, a.Provincia, a.CodNazione, a.PartitaIva, a.CodiceFiscale, 
                        a.Telefono, a.Telefono2, a.Portatile, a.Fax, a.E_mail, a.Internet, a.CodDivisa, a.CodLingua, TipoAnagrafica = 1, 
                        a.CassaCorrispettivi, b.IdAgente, b.CodCatCliente, b.TipoUltimoSollecito
		        FROM {tmpRigheArticoli.TableName} R
                    INNER JOIN ATTDocTeste ON R.IdDoc = ATTDocTeste.IdDoc
                    INNER JOIN STDAnagrafiche a ON ATTDocTeste.IdAnagrafica = a.IdAnagrafica
			        INNER JOIN STDAnagraficaClienti b on a.IdAnagrafica = b.IdAnagrafica
		        WHERE Cliente = 1";
        var dataDB = DataDBFactory.DBCreate();

        dataDB.ExecuteCommand(sql);
    }
}
