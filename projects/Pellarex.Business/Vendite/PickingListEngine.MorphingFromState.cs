/*
 * Fills the document-morphing temp table with open order rows and then gives them a processing
 * order, using three SQL batches that must run in sequence. The first batch reads the rows listed
 * in the row-source temp table and joins them to their document head, row, tail and PA data and to
 * the customer and article temp tables. It appends the results after any rows already in the
 * target, with no stock quantities set yet. The second batch numbers every row in the target,
 * either by document order or by article and warehouse priority, and copies that number into
 * IdColumn. The third batch then puts a clustered primary key on IdColumn.
 */
using System;
using System.ComponentModel;
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Analitica;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// Reads the source row table (RA), the customer table (Anag) and the article table (MA)
        /// and writes only tmpDocumentMorphing. The row table must hold IdDoc, IdRiga, QtaDaEvadere
        /// and CodiceArticolo. EditorBrowsable Never hides the method from IntelliSense, but it
        /// remains a protected virtual override point.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void CompilaTempDocumentMorphingFromState(TempTable tmpMAGArticoli, TempTable tmpAnagrafiche, TempTable tmpRigheArticoli, TempTable tmpDocumentMorphing)
        {
            // Binds the entity's ConsideraNoteDocumento flag as @ConsideraNoteDocumento. Only the
            // first batch receives it, and that batch uses it to choose which row types to copy.
            DataParameter ConsideraNote = new DataParameter("@ConsideraNoteDocumento", DataType.Boolean, Entity.ConsideraNoteDocumento);
            // One DataDB instance runs all three commands in turn, so each batch sees the changes
            // made by the ones before it.
            DataDB DB = DataDBFactory.DBCreate();

            // Runs against the target temp table before any rows are added. The Max(IdColumn) and
            // Max(IdInterno) offsets read below see the table as this call leaves it.
            var s = RicreaIdColumn(tmpDocumentMorphing);

            // The row-type list gets '3' only when the notes flag is 1; otherwise it is '1,2,4,8'.
            // Both offsets fall back to 0 on an empty table. New rows are numbered after existing
            // ones, so with an existing max IdColumn of 5 the inserted rows get 6, 7 and so on.
            // The INSERT column list is positional and must match the SELECT below in count and
            // order.
            s = @"DECLARE @TipiRiga VARCHAR(20) 

                            IF @ConsideraNoteDocumento = 1
                            BEGIN
                                SET @TipiRiga = '1,2,3,4,8'
                            END
                            ELSE
                            BEGIN
                                SET @TipiRiga = '1,2,4,8'
                            END

                            DECLARE @OffsetDocumentMorphing INT
                            SELECT @OffsetDocumentMorphing = ISNULL(Max(IdColumn),0) FROM " + tmpDocumentMorphing.TableName + @"

                            DECLARE @OffsetIdInterno INT
                            SELECT @OffsetIdInterno = ISNULL(Max(IdInterno),0) FROM " + tmpDocumentMorphing.TableName + @"

                            INSERT INTO " + tmpDocumentMorphing.TableName + @" 
                            (" + ElencoCampiInsertIntoTempDocumentMorphingFromState() + ")";

            s = s + string.Format(@"SELECT {0}, ATTDocRighe.IdDoc, ATTDocRighe.TipoRiga, ATTDocRighe.IdRiga, ATTDocRighe.NrRiga, 
                                ATTDocRighe.CodArt, Dettaglio1.CodDep AS Deposito, ATTDocRighe.CodUnMis,  
                                Anag.RagioneSociale,                    
		                        QtaRichiesta = ATTDocRighe.Qta,
                                CAST(0 As DECIMAL(19,8)) As QtaDisponibile,
                                CAST(0 As DECIMAL(19,8)) As QtaDisponibileResiduo,
                                QtaEvadibile = RA.QtaDaEvadere,
                                CAST(0 As DECIMAL(19,8)) As QtaNonEvadibile,
		                        -- Campi utilizzati nella creazione della simulazione righe
                                ATTDocRighe.Descrizione, CodCausale1 = Dettaglio1.CodCausale, ATTDocRighe.ValoreUnitario, 
                                ATTDocRighe.PercSconto1, ATTDocRighe.PercSconto2, ATTDocRighe.PercSconto3, ATTDocRighe.PercSconto4, ATTDocRighe.ScontoAValore, ATTDocRighe.Imponibile, 
                                ATTDocRighe.Imposta, ATTDocRighe.Totale, ATTDocRighe.NrColli, ATTDocRighe.PesoNetto, ATTDocRighe.PesoLordo, ATTDocRighe.Cubaggio,           
                                ATTDocRighe.ImportoSconto as ImportoScontoRiga,ATTDocRighe.IdListino, ATTDocRighe.IdListinoAcquisto, ISNULL(ATTDocRighe.IdAnagraficaFornitore,0) AS IdAnagraficaFornitore,
                                ATTDocRighe.LinkCodArtPadre,                               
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
                                ATTDocCoda.IdVettoreSchedaTrasporto, 
                                Ordinamento = CONVERT(int,0),
                                IdRigaElaborazione = CONVERT(int,0),
                                RigheAgenti = Convert(int,0),
                                IdInterno = ROW_NUMBER() OVER ( ORDER BY ATTDocTeste.IDDOC) + @OffsetIdInterno,
                                ATTDocTeste.DataManualeCalcoloScadenze, ATTDocTeste.NonConsiderareAncheSeSopraLaSoglia, 
                                ATTDocRighe.DataInizioRateiRisconti, ATTDocRighe.DataFineRateiRisconti, ATTDocRighe.NrGiorniRateiRisconti,
                                IdMovCdcManuale = CASE WHEN ATTDocRighe.TipoRiga = 3 THEN 0 ELSE ATTDocRighe.LinkMovimentoANACdc END,
                                IdMovComManuale = CASE WHEN ATTDocRighe.TipoRiga = 3 THEN 0 ELSE ATTDocTeste.LinkMovimentoANACommesse END,
                                IdMovCdcDettagliManuale = CASE WHEN ATTDocRighe.TipoRiga = 3 THEN 0 ELSE ATTDocTeste.LinkMovimentoANACdc END,
                                ATTDocTeste.CodCausaleAnaCom, ATTDocTeste.AnaDettaglio,
                                ATTDocPA.RiferimentoTipoDocumento, ATTDocPA.RiferimentoNumeroDocumento, ATTDocPA.RiferimentoDataDocumento, ATTDocPA.RiferimentoCommessaConvenzione, 
                                ATTDocPA.RiferimentoTipoDocumento2, ATTDocPA.RiferimentoNumeroDocumento2, ATTDocPA.RiferimentoDataDocumento2, ATTDocPA.RiferimentoCommessaConvenzione2, 
                                ATTDocPA.RiferimentoTipoDocumento3, ATTDocPA.RiferimentoNumeroDocumento3, ATTDocPA.RiferimentoDataDocumento3, ATTDocPA.RiferimentoCommessaConvenzione3, 
                                ATTDocPA.RiferimentoTipoDocumento4, ATTDocPA.RiferimentoNumeroDocumento4, ATTDocPA.RiferimentoDataDocumento4, ATTDocPA.RiferimentoCommessaConvenzione4, 
                                ATTDocPA.CodiceDestinatario, ATTDocTeste.IdDichiarazione, ATTDocTeste.IdDichiarazione2,
                                ATTDocCoda.SoggettoARitenutaAccontoAttiva, ATTDocCoda.PercentualeRitenutaAccontoAttiva, ATTDocCoda.RitenutaAccontoManuale, 
                                ATTDocRighe.SoggettoARitenutaAccontoAttiva AS SoggettoARitenutaAccontoAttivaRighe,
                                CAST(0 AS BIT) AS ForzaChiusuraRiga,
                                GestitoDettagliOrUbicazioni = CASE WHEN (ISNULL(MA.GestitoLotti,0) = 1 OR ISNULL(MA.GestitoMatricole,0)  = 1 OR
                                                                        ISNULL(Deposito1.GestisceUbicazioni,0) = 1 OR ISNULL(Deposito2.GestisceUbicazioni,0) = 1) THEN 1 ELSE 0 END,
                                GestitoVarianti = MA.GestitoVarianti,
                                NrVarianti = MA.NrVarianti,                                
                                DettagliManuali = Convert(bit,0), ATTDocTeste.codConto,
                                ATTDocRighe.CodCommessa, ATTDocRighe.CodSottocommessa, ATTDocTeste.TipoOrdine, NrProgressivoRiga = CONVERT(int,0), 
                                ATTDocRighe.CodCDC, ATTDocRighe.CodSottoCDC, ATTDocCoda.IdAnagraficaRiferimento, ATTDocCoda.IdAnagraficaSpedizione,
                                ATTDocCoda.NumeroOrdineCliente, ATTDocCoda.DataNumeroOrdineCliente, ATTDocRighe.Qta, ATTDocRighe.ServizioPrepagato, ATTDocTeste.SoggettoSuperBonus,
                                ATTDocTeste.IdAgente2,
                                ATTDocTeste.IdCapoArea1,
                                ATTDocTeste.IdCapoArea2,
                                ATTDocTeste.GestioneAgentiInTesta,
		                        IdColumn = ROW_NUMBER() OVER ( ORDER BY ATTDocRighe.IDDOC, ATTDocRighe.IdRiga) + @OffsetDocumentMorphing
	                        FROM {1} RA
	                        INNER JOIN ATTDocTeste ON RA.IdDoc = ATTDocTeste.IdDoc
	                        INNER JOIN ATTDocRighe ON 
		                        ATTDocTeste.IdDoc = ATTDocRighe.IdDoc AND
		                        RA.IdRiga = ATTDocRighe.IdRiga
	                        INNER JOIN ATTDocCoda ON 
		                        ATTDocTeste.IdDoc = ATTDocCoda.IdDoc 
	                        INNER JOIN ATTDocPA ON  
		                        ATTDocTeste.IdDoc = ATTDocPA.IdDoc 
                            INNER JOIN {2} Anag ON 
                                ATTDocTeste.IdAnagrafica = Anag.IdAnagrafica
	                        INNER JOIN FUNSPLIT(@TipiRiga, ',') ON
		                        ATTDocRighe.TipoRiga = Valore
	                        LEFT JOIN ATTDocInterventi ON ATTDocTeste.IdDoc = ATTDocInterventi.IdDoc  
	                        LEFT OUTER JOIN STDTipiSolleciti ON 
		                        Anag.TipoUltimoSollecito = STDTipiSolleciti.TipoSollecito
	                        LEFT OUTER JOIN STDTipologieBloccoClienti ON 
		                        STDTipiSolleciti.NumeroBlocco = STDTipologieBloccoClienti.NumeroBlocco
	                        LEFT OUTER JOIN {3} MA ON RA.CodiceArticolo = MA.CodArt       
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
		                        AND ATTDocRighe.IdRiga = R.IdRiga_NCP",
                                                Entity.IdTrasformazioneDocumenti, tmpRigheArticoli.TableName, tmpAnagrafiche.TableName, tmpMAGArticoli.TableName);

            // Must run before the ordering batch, which reads the rows this insert creates.
            DB.ExecuteCommand(s, ConsideraNote);

            // The ordering flag is written into the SQL as a literal. When it is 1, rows are
            // ordered by document date, number and row number. Otherwise they are ordered by
            // article and warehouse, then higher Priorita first, then earlier delivery date, then
            // smaller requested quantity, then document date and number. A NULL delivery date
            // takes the fixed @DataFinale value in that sort. Ordinamento restarts at 1 for each
            // CodArt and Deposito pair, while IdRigaElaborazione runs 1..N over the whole table.
            // For example, rows for article A at priorities 2 and 1 plus one row for article B
            // give A(2)=1/1, A(1)=2/2 and B=1/3. The CTE reads the whole table, so rows added by
            // earlier calls are renumbered too. IdColumn is then overwritten with
            // IdRigaElaborazione, which replaces the offset values from the insert with a dense
            // 1..N sequence.
            s = String.Format(@"DECLARE @DataFinale DATETIME                    
                        SET @DataFinale = convert(datetime,'30001231',112) 

                        IF ({0} = 1)
		                BEGIN
			                ;WITH Ordinamento (IdInterno, Ordinamento, IdRigaElaborazione)
			                AS (
				                SELECT  IdInterno,
						                Ordinamento = ROW_NUMBER() OVER (PARTITION BY T.CodArt, T.Deposito 
															                ORDER BY T.DataDocumento, T.NumeroDocumento, T.NrRiga ),
						                IdRigaElaborazione = ROW_NUMBER() OVER (ORDER BY T.DataDocumento, T.NumeroDocumento, T.NrRiga )
				                FROM {1} T        
			                )

			                UPDATE T SET
				                Ordinamento = o.Ordinamento,
				                IdRigaElaborazione = o.IdRigaElaborazione,
				                T.IdColumn = o.IdRigaElaborazione    
			                FROM {2} T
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
				                FROM {3} T
				                )
        
			                UPDATE T SET
				                Ordinamento = o.Ordinamento,
				                IdRigaElaborazione = o.IdRigaElaborazione,
				                T.IdColumn = o.IdRigaElaborazione        
			                FROM {4} T
			                INNER JOIN Ordinamento  o
				                ON t.IdInterno = o.IdInterno
		                END ", pickingListEntity.Ordinamento, tmpDocumentMorphing.TableName, tmpDocumentMorphing.TableName, tmpDocumentMorphing.TableName, tmpDocumentMorphing.TableName);

            // Runs after the insert and before the key is added. IdColumn only becomes unique
            // across the whole table once this renumbering is done.
            DB.ExecuteCommand(s);

            // FLOOR(RAND()*999991)+10 gives an integer from 10 to 1000000, because RAND() never
            // reaches 1. Each run therefore builds a different constraint name. The ALTER TABLE
            // text is assembled as a string and run through sp_executesql because the constraint
            // name is only known at run time.
            s = @"--Impostiamo la PK		
                 DECLARE @stringa AS NVARCHAR(255),
                 @Random AS NVARCHAR(255)

                 SELECT @Random=CAST(FLOOR(RAND()*(1000000-10+1))+10 AS NVARCHAR(255))

                 SET @stringa = N'ALTER TABLE " + tmpDocumentMorphing.TableName + @" ADD CONSTRAINT PK_DocumentMorphingDocumenti_' + @Random + N' PRIMARY KEY CLUSTERED (IdColumn)'

                 EXEC sp_executesql @stringa ";

            // Adding the clustered key fails if IdColumn holds NULLs or duplicates, or if the
            // table already has a primary key. In that case the inserted and ordered rows stay in
            // the table without the key.
            DB.ExecuteCommand(s);
        } //Fine CompilaTempDocumentMorphingFromState
    }
}
