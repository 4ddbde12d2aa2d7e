/*
 * Lists accounting registrations that still have open installments, lets the user choose how much
 * of each to close, and turns that choice into one closing journal entry. Read and
 * SetValoriIniziali fill the filters with defaults. The "Refresh" action runs LeggiRighe to build
 * a temp table of rows with their balances, and OnSelectAll marks or clears every row of that
 * table at once. The "Save" action runs CreaPrimaNota, which fills the header of a new entry, adds
 * one customer or supplier line per selected row with its closing installments, then withholding,
 * contribution, split payment and rounding lines, and last a counterpart line that balances them
 * all. Entity is the shared state: Save reads the temp table that Refresh stored in Entity.Righe,
 * and DatiPercipienti is reset at the start of each save and filled while the customer and
 * supplier lines are built, so the withholding and contribution lines can only follow them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Keeps no fields of its own. The filters, the temp table of rows, the accumulated withholding
    /// totals and the flags set during a save all sit on the object returned by Entity, so every
    /// method below reads and writes that one instance.
    /// </summary>
    public class CruscottoDocumentiEngine : ActionViewEngineBase
    {
        /// <summary>
        /// !! Base constructor callable only from entity factory method !!
        /// </summary>
        protected CruscottoDocumentiEngine(String item) : base(item) { }

        #region Proprietà

        /// <summary>
        /// Proprieta' Entity
        /// </summary>
        protected new CruscottoDocumentiEntity Entity
        {
            // The cast reinterprets the base class's entity field, so if the factory supplied any
            // other entity type the first use of Entity throws InvalidCastException.
            get { return (CruscottoDocumentiEntity)mEntity; }
        }


        #endregion

        #region Metodi

        /// <summary>
        /// Lettura dei dati
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first and the defaults are applied after it, so SetValoriIniziali
            // overwrites any value the base read put into the same filter properties.
            base.Read(param);
            SetValoriIniziali();
            // Every payment type is loaded without a filter. The list becomes
            // TipologiePagamentoElenco, which LeggiRighe passes through
            // UtilityContabilita.GeneraStringListaTipologiePagamento to build the payment type
            // filter of the query.
            List<RigaTipologiaPagamento> LstTipologiePagamento = DataDBFactory.DBCreate().ExecuteRead<List<RigaTipologiaPagamento>>(String.Format("SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento"));
            Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(LstTipologiePagamento);

            return Entity;
        }

        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // The exercise in MelreRoIncPag is recomputed from DataRegistrazione as it stands
            // after the template is applied, so it matches that date rather than the one
            // SetValoriIniziali derived from the application date.
            Entity.MelreRoIncPag = AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataRegistrazione);
            return Entity;
        }

        protected override ResultEntity Action(String actionName)
        {
            ResultEntity result = new ResultEntity();
            // Only "Refresh" and "Save" are handled; any other action name returns the empty
            // ResultEntity created above, with no data and no messages.
            switch (actionName)
            {
                case "Refresh":
                    {
                        // Rebuilds the temp table from the current filters and keeps it in
                        // Entity.Righe. Save later reads the selected rows from that table by its
                        // name, so a Refresh must have run before a Save has anything to post.
                        Entity.Righe = LeggiRighe();
                        result.Data.Add(Entity.Righe);
                        break;
                    }
                case "Save":
                    {
                        // The same result object is passed in so that the Enasarco warning and the
                        // validation messages raised during the save land in the ResultEntity
                        // returned to the caller.
                        result = CreaPrimaNota(result);
                        break;
                    }
            }
            return result;
        }

        protected override ResultEntity OnSelectAll(Boolean selected, IPagedData pagedData1N)
        {
            base.OnSelectAll(selected, pagedData1N);

            // Stays 0 on deselect, so TotaleRighe then reports zero without querying the table.
            Decimal somma = 0;
            ResultEntity result= new ResultEntity();
            DataDB database = DataDBFactory.DBCreate();
            if (selected)
            {
                // The update has no WHERE clause, so every row of the temp table, not only the
                // visible page, is marked for full settlement, with the amount to close set equal
                // to its Saldo.
                database.ExecuteCommand("Update " + pagedData1N.TableName + " SET SaldaDocumento = 1, ImportoInChiusura = Saldo");
                // Each amount is multiplied by SegnoIVA, so documents of opposite sign offset each
                // other: two selected rows with Saldo 100 and SegnoIVA 1 and with Saldo 30 and
                // SegnoIVA -1 give 100 - 30 = 70. Only rows whose IsSelected is 1 count, so the
                // total follows the IsSelected values present in the table at this point.
                somma = database.ExecuteScalar<Decimal>(String.Format("SELECT SUM(ImportoInChiusura*SegnoIVA) from {0} WHERE IsSelected = {1}", pagedData1N.TableName, 1));
            }
            else database.ExecuteCommand("Update " + pagedData1N.TableName + " SET SaldaDocumento = 0, ImportoInChiusura = 0");
            result.Data.Add("TotaleRighe", somma);
            return result;
        }

        #region Metodi Read

        /// <summary>
        /// Metodo di inizializzazione valori Default
        /// </summary>
        private void SetValoriIniziali()
        {
            Entity.TipoDocumentoCruscotto = TipoDocCruscottoDoc.Tutti;
            Entity.TipoAnalisi = TipoAnalisiCruscottoDoc.Attiva;
            // The default registration range spans the month of the application date, from
            // DateHelper.FirstDayOfMonth to DateHelper.LastDayOfTheMonth; LeggiRighe applies it as
            // @DaDataReg and @ADataReg.
            Entity.DaDataRegistrazione = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione);
            Entity.ADataRegistrazione = DateHelper.LastDayOfTheMonth(UserContext.Current.DataApplicazione); ;
            // AggiungiRigaContropartita posts the balancing amount on ContoContabile, so by
            // default the counterpart of every generated entry goes to the company's ContoCassa.
            Entity.ContoContabile = AlbeTorCommon.GetParametriAziendaConti(AlbeTor).ContoCassa;
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            Entity.DataCompetenza = UserContext.Current.DataApplicazione;
            // MelreRoIncPag holds the exercise of the registration date. CreaTestaPrimaNota passes
            // it to SetEsercizioRegistrazione, while the competence exercise is looked up
            // separately from DataCompetenza.
            Entity.MelreRoIncPag = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Entity.Divisa = AlbeTorCommon.GetParametriAzienda(AlbeTor).DivisaBase;
            // This flag decides in AggiornaListaTotali whether each withholding amount gets its
            // own entry, and so its own journal line in CreaRigheContributi, or merges into one
            // entry per account and registry entry.
            Entity.RegistrazioniRitenuteDettagliate = AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor).RegistrazioneRitenuteDettagliate;
            // The property code is used twice: here to fetch the default definitive sectional, and
            // in CreaTestaPrimaNota through SetProprieta on the new entry.
            Entity.Proprieta = "DFPN";
            Entity.SezionaleContabile = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta).SezionaleContabileDefinitivo;
            // An empty payment condition means LeggiRighe applies no filter on T.CodPagamento.
            Entity.CondizionePagamento = String.Empty;
            // Entity.Cambio supplies the document and base currency rounding used when IRPEF and
            // the company contribution shares are prorated in CalcolaTotaliPercipientiAttivi and
            // CalcolaTotaliPercipienti.
            Entity.Cambio = AlbeTorCommon.GetCambio(AlbeTor);
            Entity.StatoPagamentoDoc = StatoPagamentoCruscottoDoc.Tutti;

            // The causal follows the analysis type chosen above: Attiva gives "INC", any other
            // value gives "PAG". CreaTestaPrimaNota writes it on the new entry and loads the
            // causal's full record through SetCausale.
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                Entity.CausaleContabile = "INC";
            }
            else
            {
                Entity.CausaleContabile = "PAG";
            }
        }

        #endregion

        private TempTable LeggiRighe()
        {
            // Besides the parameter filters, the query always drops causals whose SegnoIVA or
            // Operazione is 0, causals with TipoVentilazione 1, headers with TipoCliFor 3,
            // installments whose TipoRata is not 0, and registrations linked to an ATTDocTeste row
            // with a non-zero TipoOrdine. Registrations with no such row pass, because IsNull
            // turns the missing TipoOrdine into 0.
            StringBuilder sqlBuilder = new StringBuilder();
            DataParameters parameters = new DataParameters();
            // With the Percipienti module licensed, the Saldo column and the HAVING clause use
            // variants that, for rows whose TipoAnagrafica is not 1, count only installments
            // passing a StatoAutorizzScad test; without the module every installment counts.
            var booleanModuloRitenuteAcconto = LicenseHelper.IsEnabled(ModuliGestionali.Percipienti);

            //parametri
            parameters.Add(new DataParameter("@TipoAnalisi", DataType.Int, Entity.TipoAnalisi));
            // 0 keeps all documents, 1 only causals with SegnoIVA 1, 2 only those with SegnoIVA
            // -1; any other value drops every row, because none of the three conditions holds.
            parameters.Add(new DataParameter("@TipoDocumentoCruscotto", DataType.Int, Entity.TipoDocumentoCruscotto));
            // Each date bound is optional: a NULL parameter disables that side of the filter,
            // while a given bound is inclusive, compared with >= or <=.
            parameters.Add(new DataParameter("@DaDataReg", DataType.Date, Entity.DaDataRegistrazione));
            parameters.Add(new DataParameter("@ADataReg", DataType.Date, Entity.ADataRegistrazione));
            // 0 lists the documents of every registry entry; a non-zero value restricts the list
            // to headers with that IdAnagrafica.
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            parameters.Add(new DataParameter("@DaDataDoc", DataType.Date, Entity.DaDataDocumento));
            parameters.Add(new DataParameter("@ADataDoc", DataType.Date, Entity.ADataDocumento));
            parameters.Add(new DataParameter("@CondizionePagamento", DataType.String, Entity.CondizionePagamento));
            // @SezionaleIva and @Divisa are compared with '' without ISNULL, so only an empty
            // string turns their filter off, unlike the payment condition and the dates.
            parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.SezionaleIva));
            // Divisa defaults to the company base currency, so by default only registrations whose
            // T.CodDivisa equals it are listed. The same value also goes in as @DivisaDocumento,
            // the currency STDArrotondaValoreUnitario rounds to inside SaldoNetto.
            parameters.Add(new DataParameter("@Divisa", DataType.String, Entity.Divisa));
            parameters.Add(new DataParameter("@DivisaDocumento", DataType.String, Entity.Divisa));
            // When false, only document type 21 is read and closures come from the NoProvv
            // columns; when true, types 21 and 22 are read and the full closure columns are used.
            // The choice applies alike in TotChiusure, Saldo, SaldoNetto and HAVING.
            parameters.Add(new DataParameter("@ConsideraDocumentiProvvisori", DataType.Boolean, Entity.ConsideraDocumentiProvvisori));
            // When true, only installments whose payment type has Effetto 0 remain; installments
            // with no payment type get NULL from the LEFT JOIN and fail that test too.
            parameters.Add(new DataParameter("@EscludiTipoEffetti", DataType.Boolean, Entity.EscludiTipoEffetti));
            // Used only in HAVING: 0 keeps every document, 1 keeps documents whose closure total
            // for the chosen provisional mode is zero, and 2 keeps documents where either closure
            // total is non-zero.
            parameters.Add(new DataParameter("@StatoPagamentoDoc", DataType.Int, Entity.StatoPagamentoDoc));
            // The list is split on ',' by FUNSPLIT. When its length is 0 no payment type filter
            // applies; otherwise only installments whose IdTipologiaPagamento is in the list
            // remain.
            parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco)));

            // One row per registration header: the header joins its causal and registry entry,
            // then each of its installments (Aperture) with its closures from COGChiusureScadenze,
            // and GROUP BY folds them back. Although Aperture is a LEFT JOIN, the test
            // Aperture.TipoRata = 0 rejects rows without an installment. TotAperture is Dare minus
            // Avere when TipoAnagrafica is 1, otherwise Avere minus Dare, times SegnoIVA: 122 in
            // Dare with SegnoIVA -1 gives -122.
            sqlBuilder.Append(@"Select T.IdPrimaNota, T.IdDoc, T.TipoDocumento, RagioneSociale, T.CodCausale, T.DataRegistrazione, T.DataDocumento, T.NumeroDocumento, T.Partita, T.TotDocumentoVB, 
            Aperture.TipoAnagrafica, T.IdAnagrafica, CC.SegnoIVA, t.TipoDocumentoPrimaNota, 
            CASE Aperture.TipoAnagrafica 
	            WHEN 1 
		            THEN Sum(Aperture.ImportoDareVB - Aperture.ImportoAvereVB) * CC.SegnoIVA 
		            ELSE Sum(Aperture.ImportoAvereVB - Aperture.ImportoDareVB) * CC.SegnoIVA  
	            END as TotAperture,
            TotChiusure = CASE @ConsideraDocumentiProvvisori WHEN 0 THEN Sum(IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) ELSE Sum(IsNull(Chiusure.ImportoChiusuraVB,0)) END,");

            // Saldo is the open amount less what has been closed: when the opening side outweighs
            // the other, closures are subtracted, otherwise added, and the sum is multiplied by
            // SegnoIVA and cast to DECIMAL(19,8). For TipoAnagrafica 1, two installments of 50 in
            // Dare with 40 already closed on the first give (50 - 40) + (50 - 0) = 60, which
            // becomes -60 with SegnoIVA -1.
            if (booleanModuloRitenuteAcconto)
            {
                // In this variant the side that is not TipoAnagrafica 1 sums only installments
                // with StatoAutorizzScad 0 or 2. The others yield NULL inside SUM and are ignored,
                // so when every installment is excluded the Saldo itself is NULL.
                sqlBuilder.Append(@"Saldo = CASE @ConsideraDocumentiProvvisori WHEN 0 THEN
                    CASE Aperture.TipoAnagrafica 
	                    WHEN 1 
		                    THEN CASE 
			                    WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				                    THEN cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) END 
		                    ELSE CASE
			                    WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) THEN cast((Sum(CASE WHEN Aperture.StatoAutorizzScad IN (0,2) 
						                    THEN (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) END)*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum(CASE WHEN Aperture.StatoAutorizzScad IN (0,2)
						                    THEN (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) END)*CC.SegnoIVA) as DECIMAL(19,8)) END 
			                    END
                    ELSE
                    CASE Aperture.TipoAnagrafica 
	                    WHEN 1 
		                    THEN CASE 
			                    WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				                    THEN cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) END 
		                    ELSE CASE
			                    WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB)
				                    THEN cast((Sum(CASE WHEN Aperture.StatoAutorizzScad IN (0,2) 
						                    THEN (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB,0) END)*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum(CASE WHEN Aperture.StatoAutorizzScad IN (0,2) 
						                    THEN (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB,0) END)*CC.SegnoIVA) as DECIMAL(19,8)) END 
			                    END
                    END,");
            }
            else
            {
                // Same formulas without the StatoAutorizzScad test, so every installment of the
                // document counts toward Saldo on both sides.
                sqlBuilder.Append(@"Saldo = CASE @ConsideraDocumentiProvvisori WHEN 0 THEN
                    CASE Aperture.TipoAnagrafica 
	                    WHEN 1 
		                    THEN CASE 
			                    WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				                    THEN cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) END 
		                    ELSE CASE
			                    WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB)
				                    THEN cast((Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) END 
			                    END
                    ELSE
                    CASE Aperture.TipoAnagrafica 
	                    WHEN 1 
		                    THEN CASE 
			                    WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				                    THEN cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) END 
		                    ELSE CASE
			                    WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB)
				                    THEN cast((Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) 
				                    ELSE cast((Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB,0))*CC.SegnoIVA) as DECIMAL(19,8)) END 
			                    END
                    END,");
            }

            // ImportoInChiusura, SaldaDocumento and Arrotondamento start at zero as columns for
            // the user's choices, read back by AggiungiScadenze and CreaRighePrimaNota.
            // SaldoNetto, unsigned by SegnoIVA, is 0 when @TipoAnalisi is 1; otherwise it is the
            // open amount less residual IRPEF and Enasarco and less the INPS and INAIL shares,
            // each a parcel percentage scaled by opened over parcel contribution minus the part
            // already closed, guarded against zero divisors and rounded in @DivisaDocumento. The
            // closing columns give residual withholdings, opened minus closed.
            sqlBuilder.Append(@"ImportoInChiusura  = CAST (0 as DECIMAL(19,8)), Cast(0 as Bit) as SaldaDocumento, CAST (0 as DECIMAL(19,8)) as Arrotondamento, 
            SaldoNetto = CASE @ConsideraDocumentiProvvisori WHEN 0 THEN
            CASE @TipoAnalisi 
	            WHEN 1 
		            THEN CAST (0 as DECIMAL(19,8)) 
		            ELSE CASE 
			            WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) 
				            THEN cast(Sum(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) - (Aperture.ImportoIrpefVB 
					            - IsNull(Chiusure.ImportoIrpefVB,0)) - (Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcoPercVB,0)) 
                                - (CASE WHEN P.ContributoVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoPercVB,0)*(IsNull(Aperture.ImportoInps,0)/P.ContributoVB), @DivisaDocumento) ELSE 0 END 
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInps,0) <> 0 AND IsNull(Chiusure.ImportoInps,0) <> 0 THEN P.ContributoPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInps,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInps,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
								- (CASE WHEN P.ContributoInailVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoInailPercVB,0)*(IsNull(Aperture.ImportoInail,0)/P.ContributoInailVB), @DivisaDocumento) ELSE 0 END
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInail,0) <> 0 AND IsNull(Chiusure.ImportoInail,0) <> 0 THEN P.ContributoInailPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInail,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInail,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
								) as DECIMAL(19,8)) 
				            ELSE cast(Sum(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) + (Aperture.ImportoIrpefVB 
					            + IsNull(Chiusure.ImportoIrpefVB,0)) + (Aperture.EnasarcoPercVB + IsNull(Chiusure.EnasarcopercVB,0)) 
                                 + (CASE WHEN P.ContributoVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoPercVB,0)*(IsNull(Aperture.ImportoInps,0)/P.ContributoVB), @DivisaDocumento) ELSE 0 END 
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInps,0) <> 0 AND IsNull(Chiusure.ImportoInps,0) <> 0 THEN P.ContributoPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInps,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInps,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
                                + (CASE WHEN P.ContributoInailVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoInailPercVB,0)*(IsNull(Aperture.ImportoInail,0)/P.ContributoInailVB), @DivisaDocumento) ELSE 0 END
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInail,0) <> 0 AND IsNull(Chiusure.ImportoInail,0) <> 0 THEN P.ContributoInailPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInail,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInail,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
								) as DECIMAL(19,8))
				            END 
			            END
            ELSE
            CASE @TipoAnalisi 
	            WHEN 1 
		            THEN CAST (0 as DECIMAL(19,8)) 
		            ELSE CASE 
			            WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) 
				            THEN cast(Sum(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB,0)) - (Aperture.ImportoIrpefVB 
					            - IsNull(Chiusure.ImportoIrpefVB,0)) - (Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcoPercVB,0)) 

								- (CASE WHEN P.ContributoVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoPercVB,0)*(IsNull(Aperture.ImportoInps,0)/P.ContributoVB), @DivisaDocumento) ELSE 0 END 
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInps,0) <> 0 AND IsNull(Chiusure.ImportoInps,0) <> 0 THEN P.ContributoPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInps,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInps,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
								- (CASE WHEN P.ContributoInailVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoInailPercVB,0)*(IsNull(Aperture.ImportoInail,0)/P.ContributoInailVB), @DivisaDocumento) ELSE 0 END
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInail,0) <> 0 AND IsNull(Chiusure.ImportoInail,0) <> 0 THEN P.ContributoInailPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInail,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInail,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
								) as DECIMAL(19,8)) 	
				            ELSE cast(Sum(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB,0)) + (Aperture.ImportoIrpefVB 
					            + IsNull(Chiusure.ImportoIrpefVB,0)) + (Aperture.EnasarcoPercVB + IsNull(Chiusure.EnasarcopercVB,0)) 
                                + (CASE WHEN P.ContributoVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoPercVB,0)*(IsNull(Aperture.ImportoInps,0)/P.ContributoVB), @DivisaDocumento) ELSE 0 END 
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInps,0) <> 0 AND IsNull(Chiusure.ImportoInps,0) <> 0 THEN P.ContributoPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInps,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInps,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
                                + (CASE WHEN P.ContributoInailVB <> 0 THEN dbo.STDArrotondaValoreUnitario(ISNULL(P.ContributoInailPercVB,0)*(IsNull(Aperture.ImportoInail,0)/P.ContributoInailVB), @DivisaDocumento) ELSE 0 END
								- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Aperture.ImportoInail,0) <> 0 AND IsNull(Chiusure.ImportoInail,0) <> 0 THEN P.ContributoInailPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiusure.ImportoInail,0),  @DivisaDocumento)/dbo.STDArrotondaValoreUnitario(IsNull(Aperture.ImportoInail,0),  @DivisaDocumento)) ELSE 0 END,  @DivisaDocumento))
								) as DECIMAL(19,8))
				            END 
			            END
            END, 
            ImportoIrpefVB = Sum(Aperture.ImportoIrpefVB - IsNull(Chiusure.ImportoIrpefVB,0)), ImportoEnasarcoVB = Sum(Aperture.ImportoEnasarcoVB - IsNull(Chiusure.ImportoEnasarcoVB,0)), 
            EnasarcoPercVB = Sum(Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcoPercVB,0)), EnasarcoAzVB = Sum(Aperture.EnasarcoAzVB - IsNull(Chiusure.EnasarcoAzVB,0)), 
            ImportoInpsVB = Sum(Aperture.ImportoInpsVB - IsNull(Chiusure.ImportoInpsVB,0)), ImportoInailVB = Sum(Aperture.ImportoInailVB - IsNull(Chiusure.ImportoInailVB,0)) 
            INTO " + base.TempTablePlaceHolder + @" 

            FROM COGPrimeNoteTeste T 
            INNER JOIN COGCausaliContabili CC On t.CodCausale = CC.CodCausale 
            INNER JOIN STDAnagrafiche ANAG on T.IdAnagrafica = Anag.IdAnagrafica 
            LEFT JOIN COGScadenze Aperture On Aperture.TipoDocumento = T.TipoDocumentoPrimaNota AND Aperture.IdDoc = T.IdPrimaNota AND Aperture.TipoAnagrafica = T.TipoCliFor AND Aperture.IdAnagrafica = T.IdAnagrafica 
            LEFT JOIN PRCDatiParcelle P ON Aperture.IdDoc = P.IdPrimaNota AND Aperture.TipoDocumento = P.TipoDocumento 
            LEFT JOIN ATTDocTeste AT ON T.IdDoc = AT.IdDoc 
            LEFT JOIN STDTipologiePagamento ON Aperture.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento 
            OUTER APPLY COGChiusureScadenze (Aperture.IdScadenza, Aperture.NrRata, 0, null, -1) Chiusure 

            WHERE CC.SegnoIVA <> 0 
            AND CC.Operazione <> 0 
            AND (@ConsideraDocumentiProvvisori = 0 AND T.TipoDocumentoPrimaNota = 21 OR (@ConsideraDocumentiProvvisori = 1 AND (T.TipoDocumentoPrimaNota = 21 OR T.TipoDocumentoPrimaNota = 22))) 
            AND IsNull(AT.TipoOrdine,0) = 0 
            AND (@TipoAnalisi = 0 AND CC.TipoRegIVA = 1 OR (@TipoAnalisi <> 0 AND (CC.TipoRegIVA = 2 OR CC.TipoRegIVA = 3)))
            AND (@TipoDocumentoCruscotto = 0 OR (@TipoDocumentoCruscotto = 1 AND CC.SegnoIVA = 1) OR (@TipoDocumentoCruscotto = 2 AND CC.SegnoIVA = -1)) 
            AND (ISNULL(@DaDataReg, '') = '' OR (ISNULL(@DaDataReg, '') <> '' AND T.DataRegistrazione >= @DaDataReg)) 
            AND (ISNULL(@ADataReg, '') = '' OR (ISNULL(@ADataReg, '') <> '' AND T.DataRegistrazione <= @ADataReg)) 
            AND (ISNULL(@DaDataDoc, '') = '' OR (ISNULL(@DaDataDoc, '') <> '' AND T.DataDocumento >= @DaDataDoc)) 
            AND (ISNULL(@ADataDoc, '') = '' OR (ISNULL(@ADataDoc, '') <> '' AND T.DataDocumento <= @ADataDoc)) 
            AND (@IdAnagrafica = 0 OR (@IdAnagrafica <> 0 AND T.IdAnagrafica = @IdAnagrafica)) 
            AND (ISNULL(@CondizionePagamento, '') = '' OR(ISNULL(@CondizionePagamento,'') <> '' AND T.CodPagamento = @CondizionePagamento)) 
            AND (@SezionaleIva = '' OR (@SezionaleIva <> '' AND T.SezionaleIva = @SezionaleIva)) 
            AND (@Divisa = '' OR(@Divisa <> '' AND T.CodDivisa = @Divisa)) 
            AND Aperture.TipoRata = 0 
            AND (@EscludiTipoEffetti = 0 OR(@EscludiTipoEffetti = 1 AND STDTipologiePagamento.Effetto = 0)) AND CC.TipoVentilazione <> 1 AND T.TipoCliFor <> 3 
            AND ((LEN(@ListaTipologiePagamento) = 0) OR((LEN(@ListaTipologiePagamento) <> 0) 
            AND Aperture.IdTipologiaPagamento IN(SELECT IdTipologiaPagamento FROM STDTipologiePagamento 
	            INNER JOIN FUNSPLIT(@ListaTipologiePagamento, ',') ON IdTipologiaPagamento = Valore))) 

            GROUP BY T.IdPrimaNota, RagioneSociale,  T.CodCausale, T.DataRegistrazione, T.DataDocumento, T.NumeroDocumento, T.Partita, T.TotDocumentoVB, Aperture.TipoAnagrafica, 
            T.IdAnagrafica, CC.SegnoIVA, t.TipoDocumentoPrimaNota, T.IdDoc, T.TipoDocumento ");

            // HAVING drops documents whose open amount, computed like Saldo but before the
            // SegnoIVA factor, is zero, and then applies @StatoPagamentoDoc. A NULL open amount
            // also fails the <> 0 test, so a document whose installments are all excluded by the
            // authorization test disappears from the list.
            if (booleanModuloRitenuteAcconto)
            {
                // Here the authorization test is StatoAutorizzScad <> 1, with the same effect of a
                // NULL inside SUM as in the Saldo variant.
                sqlBuilder.Append(@"HAVING (CASE  @ConsideraDocumentiProvvisori When 0 
		            THEN (
			            (CASE Aperture.TipoAnagrafica WHEN 1
			            THEN CASE WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				            THEN cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) as DECIMAL(19,8)) 
				            ELSE cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) as DECIMAL(19,8)) END 
			            ELSE CASE WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) 
				            THEN cast(Sum(CASE WHEN Aperture.StatoAutorizzScad <> 1 THEN(Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) END) as DECIMAL(19,8)) 
				            ELSE cast(Sum(CASE WHEN Aperture.StatoAutorizzScad <> 1 THEN(Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) END) as DECIMAL(19,8)) END 
				            END)) 
		            ELSE (
			            (CASE Aperture.TipoAnagrafica WHEN 1 
			            THEN CASE WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				            THEN cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraVB,0)) as DECIMAL(19,8)) 
				            ELSE cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraVB,0)) as DECIMAL(19,8)) END 
			            ELSE CASE WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) 
				            THEN cast(Sum(CASE WHEN Aperture.StatoAutorizzScad <> 1 THEN (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB,0) END) as DECIMAL(19,8)) 
				            ELSE cast(Sum(CASE WHEN Aperture.StatoAutorizzScad <> 1 THEN (Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB,0) END) as DECIMAL(19,8)) END 
			            END) ) 
		            END) <> 0 
                    AND ((@StatoPagamentoDoc = 0 OR (@StatoPagamentoDoc = 1 AND @ConsideraDocumentiProvvisori = 0 AND Sum(IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) = 0) OR (@StatoPagamentoDoc = 2 AND Sum(IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) <> 0)) 
                    OR (@StatoPagamentoDoc = 0 OR (@StatoPagamentoDoc = 1 AND @ConsideraDocumentiProvvisori = 1 AND Sum(IsNull(Chiusure.ImportoChiusuraVB,0)) = 0) OR (@StatoPagamentoDoc = 2 AND Sum(IsNull(Chiusure.ImportoChiusuraVB,0)) <> 0)) ) ");
            }
            else
            {
                // Variant without the authorization test: every installment counts toward the open
                // amount that is checked against zero.
                sqlBuilder.Append(@"HAVING (CASE  @ConsideraDocumentiProvvisori When 0 
		            THEN (
			            (CASE Aperture.TipoAnagrafica WHEN 1
			            THEN CASE WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				            THEN cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) as DECIMAL(19,8)) 
				            ELSE cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) as DECIMAL(19,8)) END 
			            ELSE CASE WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) 
				            THEN cast(Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) as DECIMAL(19,8)) 
				            ELSE cast(Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) as DECIMAL(19,8)) END 
				            END)) 
		            ELSE (
			            (CASE Aperture.TipoAnagrafica WHEN 1 
			            THEN CASE WHEN Sum(Aperture.ImportoDareVB) >= Sum(Aperture.ImportoAvereVB) 
				            THEN cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) - IsNull(Chiusure.ImportoChiusuraVB,0)) as DECIMAL(19,8)) 
				            ELSE cast(Sum((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraVB,0)) as DECIMAL(19,8)) END 
			            ELSE CASE WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) 
				            THEN cast(Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB,0)) as DECIMAL(19,8)) 
				            ELSE cast(Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB,0)) as DECIMAL(19,8)) END 
			            END) ) 
		            END) <> 0 
                    AND ((@StatoPagamentoDoc = 0 OR (@StatoPagamentoDoc = 1 AND @ConsideraDocumentiProvvisori = 0 AND Sum(IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) = 0) OR (@StatoPagamentoDoc = 2 AND Sum(IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) <> 0)) 
                    OR (@StatoPagamentoDoc = 0 OR (@StatoPagamentoDoc = 1 AND @ConsideraDocumentiProvvisori = 1 AND Sum(IsNull(Chiusure.ImportoChiusuraVB,0)) = 0) OR (@StatoPagamentoDoc = 2 AND Sum(IsNull(Chiusure.ImportoChiusuraVB,0)) <> 0)) )");
            }

            // Keeps the list chronological by registration date, and by document number within one
            // date.
            sqlBuilder.Append(@"ORDER BY DataRegistrazione, NumeroDocumento ");

            // The text, with the base class placeholder as the SELECT INTO target, goes to
            // CreateTempTable under the name "Righe", mapped to RigaCruscottoDocumenti.
            // OnSelectAll and GetRigheSelezioante address the resulting table through its
            // TableName.
            return CreateTempTable<RigaCruscottoDocumenti>("Righe", sqlBuilder.ToString(), parameters);
        }

        private ResultEntity CreaPrimaNota(ResultEntity result)
        {
            PrimaNotaContabileDefEntity primaNota = null;
            PrimaNotaEngine engine = null;

            // DatiPercipienti is replaced before any line is built, so the IRPEF, Enasarco, INPS
            // and INAIL totals of an earlier save are not carried into this one; every later step
            // writes into this fresh object.
            Entity.DatiPercipienti = new DatiPercipienti();

            // The entry comes from a separate PrimaNotaEngine created by name. Its ExecuteRead
            // supplies the entity to fill, and the same engine validates and stores it below.
            engine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            primaNota = engine.ExecuteRead<PrimaNotaContabileDefEntity>();
            // The header goes first because every line builder reads its DataCompetenzaContabile,
            // DataRegistrazione, Divisa, Fixing, CambioEDI and analytics flags.
            CreaTestaPrimaNota(primaNota);
            CreaRighePrimaNota(primaNota);

            // EnasarcoGestitoCliFor becomes true in CreaRigaContributi when a contribution account
            // generates installments. Without CondizionePagamentoPN the save then stops here with
            // a warning and Completata false, before validation, so nothing is stored.
            if (Entity.EnasarcoGestitoCliFor && String.IsNullOrEmpty(Entity.CondizionePagamentoPN))
            {
                result.MessageList.Add(new MessageItem("Sono stati selezionati dei documenti contenenti Parcelle che contengono importi Enasarco che generano scadenze, ma non è stata impostata la condizione di pagamento della Prima Nota da generare.", -1, MessageType.Warning));
                result.Data.Add("Completata", false);
                return result;
            }

            // ExecuteCheckEntity runs before IsValidated is read, and only a validated entry is
            // written through ExecuteUpdate. On success the result carries Completata true and the
            // new IdPrimaNota; otherwise it carries Completata false and the validation messages.
            var messaggiValidazione = engine.ExecuteCheckEntity();
            if (primaNota.IsValidated)
            {
                engine.ExecuteUpdate();
                result.Data.Add("Completata", true);
                result.Data.Add("IdPrimaNota", primaNota.IdPrimaNota);
            }
            else
            {
                result.Data.Add("Completata", false);
                result.MessageList.Add(messaggiValidazione);
            }

            return result;
        }

        private void CreaTestaPrimaNota(PrimaNotaContabileDefEntity pn)
        {
            pn.CausaleContabile = Entity.CausaleContabile;
            // CausaleContabile is written first, then SetCausale receives the causal's full record
            // fetched from AlbeTorCommon for the same code.
            pn.SetCausale(AlbeTorCommon.GetCausaliContabili(base.AlbeTor, Entity.CausaleContabile), false);
            pn.TipoPrimaNotaContDoc = TipoPrimaNotaContabileDoc.Definitiva;
            pn.DataRegistrazione = Entity.DataRegistrazione;
            pn.SetEsercizioRegistrazione(Entity.MelreRoIncPag);
            // The document date of the new entry is its registration date, not the date of any
            // document being closed, as one entry covers many documents.
            pn.DataDocumento = Entity.DataRegistrazione;
            pn.DataCompetenzaContabile = Entity.DataCompetenza;
            // Two exercises are set: the registration exercise from MelreRoIncPag and the
            // accounting one looked up from DataCompetenza, so they differ when the competence and
            // registration dates fall in different exercises.
            pn.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(base.AlbeTor, Entity.DataCompetenza));
            pn.Proprieta = Entity.Proprieta;
            pn.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(base.AlbeTor, Entity.Proprieta), true);

            // With the Analitica module, the commessa causal is copied from the entry's
            // Impostazioni before SetDatiDefaultAnalitica is called on the entry.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                pn.CodCausaleCommessa = pn.Impostazioni.CodCausaleCommessa;
                pn.SetDatiDefaultAnalitica();
            }

            // The sectional picked in SetValoriIniziali from the DFPN property is written into
            // SezionaleIva of the entry.
            pn.SezionaleIva = Entity.SezionaleContabile;
            pn.Divisa = Entity.Divisa;
            // Both warning switches are set on the generated entry before CreaPrimaNota validates
            // it.
            pn.IgnoraWarningAnno = true;
            pn.WarningOff = true;
            // This is the payment condition CreaPrimaNota requires when a contribution line
            // generates installments.
            pn.CondizionePagamento = Entity.CondizionePagamentoPN;
        }

        private void CreaRighePrimaNota(PrimaNotaContabileDefEntity primaNota)
        {
            // Running totals: sommaDare and sommaAvere collect the customer and supplier lines,
            // arrotondamento the rounding entered per row, the two contribution totals the Dare
            // and Avere sides filled by CreaRigheContributi, and totaleImpostaSP the split payment
            // VAT gathered by AggiungiScadenze.
            Decimal sommaDare = 0;
            Decimal sommaAvere = 0;
            Decimal arrotondamento = 0;
            Decimal importoTotaliDareContributi = 0;
            Decimal importoTotaliAvereContributi = 0;
            Decimal totaleImpostaSP = 0;
            PrimaNotaRigaContabile rigaContabile = null;

            //Per ogni apertura genero la riga
            foreach (var rigaCruscotto in GetRigheSelezioante())
            {
                // Each selected row yields one customer or supplier line whose amounts are the sum
                // of its closing installments; AggiungiScadenze also adds split payment VAT into
                // totaleImpostaSP through the ref argument.
                rigaContabile = AggiungiRigaContabileAnagrafica(primaNota, rigaCruscotto, ref totaleImpostaSP);
                sommaDare = sommaDare + rigaContabile.ImportoDareVB;
                sommaAvere = sommaAvere + rigaContabile.ImportoAvereVB;

                // Rounding keeps its sign across rows, so +0.02 and -0.05 leave -0.03, which
                // CreaRigaAbbuono posts on the passive rounding account.
                if (rigaCruscotto.Arrotondamento != 0)
                {
                    arrotondamento += rigaCruscotto.Arrotondamento;
                }
            }
            //Creo le righe dei Contributi
            if (Entity.DatiPercipienti.TotaleIrpefVB != 0 || Entity.DatiPercipienti.TotaleEnasarcoVB != 0 || Entity.DatiPercipienti.TotaleInpsVB != 0 || Entity.DatiPercipienti.TotaleInailVB != 0)
            {
                if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Passiva)
                {
                    CreaRigheContributi(primaNota, ref importoTotaliDareContributi, ref importoTotaliAvereContributi);
                }
            }
            //Creo le righe di Ritenuta d'Acconto
            if (Entity.DatiPercipienti.TotaleIrpefVB != 0 && Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                CreaRigheRitenutaAccontoAttiva(primaNota);
            }
            // A zero split total adds no giroconto line; otherwise the line's side follows the
            // sign of the total.
            if (totaleImpostaSP != 0)
            {
                ImpostaGirocontoSplitPayment(totaleImpostaSP, primaNota);
            }
            //Creo la riga di Arrotondamento
            if (arrotondamento != 0)
            {
                CreaRigaAbbuono(primaNota, arrotondamento);
            }
            //Creo la riga di Contropartita
            AggiungiRigaContropartita(primaNota, sommaDare, sommaAvere, arrotondamento, (importoTotaliDareContributi - importoTotaliAvereContributi), totaleImpostaSP);
        }

        private List<RigaCruscottoDocumenti> GetRigheSelezioante()
        {
            DataDB database = DataDBFactory.DBCreate();
            // Rows count as selected when IsSelected is not 0. The table is the one Refresh
            // stored, so the SaldaDocumento, ImportoInChiusura and Arrotondamento values edited in
            // it are what the save reads.
            string query = String.Format("SELECT * FROM {0} WHERE IsSelected <> {1}", Entity.Righe.TableName, 0);

            return database.ExecuteRead<List<RigaCruscottoDocumenti>>(query);
        }

        private void CreaRigaAbbuono(PrimaNotaContabileDefEntity primaNota, Decimal arrotondamento)
        {
            // The row is created and added to the entry before it is filled; the fields set below
            // are written on that same added row.
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);

            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceDivisa = primaNota.Divisa;
            rigaContabile.Fixing = primaNota.Fixing;
            ParametriAziendaConti paramConto = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);


            // In both analysis types, a positive rounding goes to ContoAbbuoniAttivo on the Avere
            // side and a negative one to ContoAbbuoniPassivo on the Dare side, always as an
            // absolute value: 0.03 gives Avere 0.03, -0.03 gives Dare 0.03. Each analytics flag is
            // on only if both the account and the entry generate that movement.
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Attiva)
            {
                if (arrotondamento > 0)
                {
                    rigaContabile.CodiceConto = paramConto.ContoAbbuoniAttivo;
                    rigaContabile.GeneraMovimentoAnaliticoCDC = paramConto.ContoAbbuoniAttivoGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto;
                    rigaContabile.GeneraMovimentoAnaliticoCom = paramConto.ContoAbbuoniAttivoGeneraCom && primaNota.GeneraMovimentoCommessa;
                    rigaContabile.SezioneBilancio = paramConto.ContoAbbuoniAttivoSezioneBilancio;
                    rigaContabile.CodModelloRiparto = paramConto.ContoAbbuoniAttivoModelloRiparto;
                    rigaContabile.ImportoAvere = Math.Abs(arrotondamento);
                    rigaContabile.ImportoAvereVB = Math.Abs(arrotondamento);
                }
                else
                {
                    rigaContabile.CodiceConto = paramConto.ContoAbbuoniPassivo;
                    rigaContabile.GeneraMovimentoAnaliticoCDC = paramConto.ContoAbbuoniPassivoGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto;
                    rigaContabile.GeneraMovimentoAnaliticoCom = paramConto.ContoAbbuoniPassivoGeneraCom && primaNota.GeneraMovimentoCommessa;
                    rigaContabile.SezioneBilancio = paramConto.ContoAbbuoniPassivoSezioneBilancio;
                    rigaContabile.CodModelloRiparto = paramConto.ContoAbbuoniPassivoModelloRiparto;
                    rigaContabile.ImportoDare = Math.Abs(arrotondamento);
                    rigaContabile.ImportoDareVB = Math.Abs(arrotondamento);
                }
            }
            else
            {
                if (arrotondamento > 0)
                {
                    rigaContabile.CodiceConto = paramConto.ContoAbbuoniAttivo;
                    rigaContabile.GeneraMovimentoAnaliticoCDC = paramConto.ContoAbbuoniAttivoGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto;
                    rigaContabile.GeneraMovimentoAnaliticoCom = paramConto.ContoAbbuoniAttivoGeneraCom && primaNota.GeneraMovimentoCommessa;
                    rigaContabile.SezioneBilancio = paramConto.ContoAbbuoniAttivoSezioneBilancio;
                    rigaContabile.CodModelloRiparto = paramConto.ContoAbbuoniAttivoModelloRiparto;
                    rigaContabile.ImportoAvere = Math.Abs(arrotondamento);
                    rigaContabile.ImportoAvereVB = Math.Abs(arrotondamento);

                }
                else
                {
                    rigaContabile.CodiceConto = paramConto.ContoAbbuoniPassivo;
                    rigaContabile.GeneraMovimentoAnaliticoCDC = paramConto.ContoAbbuoniPassivoGeneraCdc && primaNota.GeneraMovimentoCentroDiCosto;
                    rigaContabile.GeneraMovimentoAnaliticoCom = paramConto.ContoAbbuoniPassivoGeneraCom && primaNota.GeneraMovimentoCommessa;
                    rigaContabile.SezioneBilancio = paramConto.ContoAbbuoniPassivoSezioneBilancio;
                    rigaContabile.CodModelloRiparto = paramConto.ContoAbbuoniPassivoModelloRiparto;
                    rigaContabile.ImportoDare = Math.Abs(arrotondamento);
                    rigaContabile.ImportoDareVB = Math.Abs(arrotondamento);
                }
            }
            
            // The line result is fetched with no registry type or entry, passing 0 and 0, for the
            // rounding account and the entry's dates.
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, 0, 0, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
        }

        private void AggiungiRigaContropartita(PrimaNotaContabileDefEntity primaNota, Decimal importoScadenzeDare, Decimal importoScadenzeAvere, Decimal arrotondamento, Decimal importoContributo, Decimal importoSplitPayment)
        {
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceDivisa = primaNota.Divisa;
            rigaContabile.Fixing = primaNota.Fixing;

            // When the customer and supplier lines total more in Dare, the balance goes to Avere,
            // otherwise, ties included, to Dare. In a Passiva save with a supplier line of Dare
            // 1000 and IRPEF 200 posted in Avere, the net contribution is 0 - 200, so Avere = 1000
            // + 0 - 0 - 0 - 200 = 800, and Dare 1000 matches Avere 200 + 800.
            if (importoScadenzeDare > importoScadenzeAvere)
            {
                if (importoSplitPayment < 0)
                {
                    // A negative split total was posted in Avere by the giroconto, so it reduces
                    // this line: Dare 1000 and a split of -220 give Avere 780, and 780 + 220
                    // balance 1000.
                    rigaContabile.ImportoAvere = importoScadenzeDare - (importoScadenzeAvere + Math.Abs(importoSplitPayment));
                    rigaContabile.ImportoAvere -= arrotondamento;
                    rigaContabile.ImportoAvere += importoContributo;
                    rigaContabile.ImportoAvereVB = importoScadenzeDare - (importoScadenzeAvere + Math.Abs(importoSplitPayment));
                    rigaContabile.ImportoAvereVB -= arrotondamento;
                    rigaContabile.ImportoAvereVB += importoContributo;
                }
                else
                {
                    // A non-negative split total was posted in Dare, so it is added here: Dare
                    // 1000 and a split of 220 give Avere 1220, matching 1000 + 220 in Dare.
                    rigaContabile.ImportoAvere = importoScadenzeDare + Math.Abs(importoSplitPayment);
                    rigaContabile.ImportoAvere -= importoScadenzeAvere;
                    rigaContabile.ImportoAvere -= arrotondamento;
                    rigaContabile.ImportoAvere += importoContributo;
                    rigaContabile.ImportoAvereVB = importoScadenzeDare + Math.Abs(importoSplitPayment);
                    rigaContabile.ImportoAvereVB -= importoScadenzeAvere;
                    rigaContabile.ImportoAvereVB -= arrotondamento;
                    rigaContabile.ImportoAvereVB += importoContributo;
                }

            }
            else
            {
                if (importoSplitPayment < 0)
                {
                    // A negative split total sits in Avere, so it is added here: customer Avere
                    // 1220 and a split of -220 give Dare 1440, matching 1220 + 220 in Avere.
                    rigaContabile.ImportoDare = importoScadenzeAvere + Math.Abs(importoSplitPayment);
                    rigaContabile.ImportoDare -= importoScadenzeDare;
                    rigaContabile.ImportoDare += arrotondamento;
                    rigaContabile.ImportoDare -= importoContributo;
                    rigaContabile.ImportoDareVB = importoScadenzeAvere + Math.Abs(importoSplitPayment);
                    rigaContabile.ImportoDareVB -= importoScadenzeDare;
                    rigaContabile.ImportoDareVB += arrotondamento;
                    rigaContabile.ImportoDareVB -= importoContributo;
                }
                else
                {
                    // Customer Avere 1220 with a split of 220 posted in Dare gives 1220 - (0 +
                    // 220) + 0 - 0 = 1000, so Dare 220 + 1000 balance Avere 1220. Rounding is
                    // added here and contributions subtracted, mirroring the Avere branch.
                    rigaContabile.ImportoDare = importoScadenzeAvere - (importoScadenzeDare + Math.Abs(importoSplitPayment));
                    rigaContabile.ImportoDare += arrotondamento;
                    rigaContabile.ImportoDare -= importoContributo;
                    rigaContabile.ImportoDareVB = importoScadenzeAvere - (importoScadenzeDare + Math.Abs(importoSplitPayment));
                    rigaContabile.ImportoDareVB += arrotondamento;
                    rigaContabile.ImportoDareVB -= importoContributo;
                }
            }

            // The counterpart account is ContoContabile from the filters, ContoCassa unless
            // changed; its analytics info and DataBlocco come from its chart of accounts entry.
            rigaContabile.CodiceConto = Entity.ContoContabile;
            PianoDeiConti infoConto = AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto);
            rigaContabile.SetInfoAnalitica(infoConto, primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            rigaContabile.DataBlocco = infoConto.DataBlocco;

            // The row was only created, not yet added, so a counterpart whose amounts are both
            // zero is discarded. The result is not checked for sign, so a negative value stays on
            // its chosen side.
            if (rigaContabile.ImportoDare != 0 || rigaContabile.ImportoAvere != 0)
            {
                primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            }
        }

        private void AggiungiScadenze(PrimaNotaContabileDefEntity primaNota, PrimaNotaRigaContabile rigaPN, RigaCruscottoDocumenti rigaCruscotto, ref Decimal totaleImpostaSP)
        {
            Int32 idPrimaNota = rigaCruscotto.IdPrimaNota;
            Decimal impScadenza;
            // The amount to close is the whole Saldo when SaldaDocumento is set, otherwise the
            // ImportoInChiusura entered by the user. An amount of 0 or below stops the loop before
            // its first installment, so the line keeps 0 in Dare and Avere.
            if (rigaCruscotto.SaldaDocumento)
            {
                impScadenza = rigaCruscotto.Saldo;
            }
            else
            {
                impScadenza = rigaCruscotto.ImportoInChiusura;
            }


            ScadenzeDataLayer scadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            TipologiaDocumento tipoAperture = rigaCruscotto.TipoDoc == TipologiaDocumento.PrimaNotaDefinitiva ? TipologiaDocumento.PrimaNotaDefinitiva : TipologiaDocumento.PrimaNotaDefinitiva;
            //Leggo le aperture
            var aperture = scadenzeDataLayer.ReadAperture(tipoAperture, idPrimaNota).Aperture;
            Decimal StoreImpScadenza = impScadenza;
            Decimal totaleDare = 0;
            Decimal totaleAvere = 0;
            Int16 rataApertura = 0;

            // Installments with a residual of 0 are skipped and the rest are consumed in the order
            // read: closing 150 against residuals of 100 and 100 closes the first fully and 50 of
            // the second, after which the remainder of 0 stops the loop.
            foreach (RigaScadenza apertura in aperture.Where(a => a.SaldoChiusuraVB != 0))
            {
                if (StoreImpScadenza <= 0)
                {
                    break;
                }

                // The closing installment starts from apertura.Clone(), and the amounts, links,
                // dates and flags below are then overwritten on it.
                RigaScadenza rigaScad = apertura.Clone() as RigaScadenza;
                ValorizzaImportiScadenza(rigaScad, apertura.ImportoDareVB, apertura.ImportoAvereVB, Math.Abs(apertura.SaldoChiusuraVB), StoreImpScadenza);
                totaleDare += rigaScad.ImportoDareVB;
                totaleAvere += rigaScad.ImportoAvereVB;
                // The remainder drops by the absolute closed amount, whichever side that amount
                // sits on.
                StoreImpScadenza -= Math.Abs(rigaScad.ImportoDareVB - rigaScad.ImportoAvereVB);
                // IdScadenza is the negated IdRiga of the journal line, the same value
                // AggiungiRigaContabileAnagrafica sets on that line, which ties the line to its
                // closing installments; NumeroRata counts from 1 within this line.
                rigaScad.IdScadenza = -rigaPN.IdRiga;
                rigaScad.NumeroRata = ++rataApertura;
                rigaScad.TipoRata = TipoRata.Normale;
                // LinkApertura and RataApertura point back to the opening installment;
                // GetTotaleImposta below and GetDatiParcella in CalcolaTotaliPercipienti read
                // them.
                rigaScad.LinkApertura = apertura.IdScadenza;
                rigaScad.RataApertura = apertura.NumeroRata;
                rigaScad.IdDocumento = 0;
                rigaScad.IdRiga = rigaPN.IdRiga;
                // Every closing installment falls due on the registration date of the new entry,
                // in the currency chosen in the filters.
                rigaScad.DataScadenza = Entity.DataRegistrazione;
                rigaScad.TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
                rigaScad.Divisa = Entity.Divisa;
                rigaScad.DataModificata = true;
                rigaScad.ImportoModificato = true;
                rigaScad.AnnotazioneModificata = true;
                rigaScad.RataDaInsoluto = false;
                rigaScad.BancaCliente = 0;
                rigaScad.InsolutoNoSopensione = false;

                // Closures of effect-type installments of customers are flagged with
                // ChiusuraTipologiaEffetto.
                if (rigaScad.Effetto && rigaScad.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    rigaScad.ChiusuraTipologiaEffetto = true;
                }

                primaNota.ScadenzeChiusura.Add(rigaScad);
                // Withholding data on the opening, in either currency, sends Passiva closures to
                // CalcolaTotaliPercipienti, only when the causal found for the installment is
                // valid, and Attiva closures to CalcolaTotaliPercipientiAttivi.
                if (apertura.ImportoIrpef != 0 || apertura.ImportoIrpefVB!=0 || apertura.ImportoEnasarco!=0 || apertura.ImportoEnasarcoVB!=0 || apertura.ImportoInps!=0 
                    || apertura.ImportoInpsVB != 0 || apertura.ImportoInail != 0 || apertura.ImportoInailVB != 0)
                {
                    if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Passiva)
                    {
                        CausaliPercipienti causale = AlbeTorCommon.GetCausaliPercipienti(AlbeTor, apertura.IdScadenza);
                        if (causale.IsValid)
                        {
                            CalcolaTotaliPercipienti(rigaCruscotto, causale, rigaScad);
                        }
                    }
                    else
                    {
                        CalcolaTotaliPercipientiAttivi(rigaCruscotto.SegnoIva, apertura, rigaScad);
                    }
                }

                // The company accounting parameters are read again for each installment; split
                // payment counts only when the handling for the installment's side is Automatica.
                ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                Boolean tipoSplitPaymentAttivo = parametriAziendaContabili.GestioneSplitPayment == TipoGestioneSplitPayment.Automatica;
                Boolean tipoSplitPaymentPassivo = parametriAziendaContabili.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.Automatica;
                String contoSplitVenditePassivo = parametriAziendaContabili.ContoDebitoFornitoreSplitPayment;

                // && binds tighter than ||, so the test reads: automatic active split with a
                // customer, or automatic passive split with a supplier, and in both cases the
                // journal line must be SoggettoSplitPayment.
                if (tipoSplitPaymentAttivo && rigaScad.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && rigaPN.SoggettoSplitPayment ||
                    tipoSplitPaymentPassivo && rigaScad.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && rigaPN.SoggettoSplitPayment)
                {
                    SplitPayment importoImpostaSP = AlbeTorScadenze.GetTotaleImposta(AlbeTor, rigaScad.LinkApertura, rigaScad.RataApertura, rigaScad.ImportoDare, rigaScad.ImportoDareVB, rigaScad.ImportoAvere, rigaScad.ImportoAvereVB, rigaScad.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore);

                    if (importoImpostaSP != null)
                    {
                        // The VAT on the closed part, rounded in base currency, accumulates across
                        // all rows into the caller's totaleImpostaSP; a null answer adds nothing.
                        totaleImpostaSP += primaNota.CambioEDI.ValutaBase.Arrotonda(importoImpostaSP.TotaleImpostaVB);
                    }
                }
            }

            // The line's amounts are the totals of its closures, with the same values in document
            // and base currency fields; CreaRighePrimaNota sums them right after this method
            // returns.
            rigaPN.ImportoDare = totaleDare;
            rigaPN.ImportoDareVB = totaleDare;
            rigaPN.ImportoAvere = totaleAvere;
            rigaPN.ImportoAvereVB = totaleAvere;
        }

        private void CalcolaTotaliPercipientiAttivi(Segno segnoIva, RigaScadenza rigaApertura, RigaScadenza rigaChiusura)
        {
            //Controllo se il documento è per intero
            if ((rigaApertura.ImportoDare != 0 && rigaApertura.ImportoDare == rigaChiusura.ImportoAvere) || (rigaApertura.ImportoAvere != 0 && rigaApertura.ImportoAvere == rigaChiusura.ImportoDare))
            {
                if (segnoIva == Segno.Positivo)
                {
                    Entity.DatiPercipienti.TotaleIrpefVB += rigaApertura.ImportoIrpefVB;
                }
                else
                {
                    Entity.DatiPercipienti.TotaleIrpefVB -= rigaApertura.ImportoIrpefVB;
                }
                //Valorizzo il riga chiusura
                rigaChiusura.ImportoIrpef = rigaApertura.ImportoIrpefVB;
                rigaChiusura.ImportoIrpefVB = rigaApertura.ImportoIrpefVB;
            }
            else // Calcolo il percipiente se il documento non è per intero
            {
                // A partial closure prorates IRPEF by the closed amount over the opposite opening
                // side, rounded in document currency: an opening of 1000 in Dare, a closure of 400
                // in Avere and IRPEF 200 give 0.4 and 80.
                Decimal percentuale;
                if (rigaChiusura.ImportoDare != 0)
                {
                    percentuale = rigaChiusura.ImportoDare / rigaApertura.ImportoAvere;
                }
                else
                {
                    percentuale = rigaChiusura.ImportoAvere / rigaApertura.ImportoDare;
                }
                if (segnoIva == Segno.Positivo)
                {
                    Entity.DatiPercipienti.TotaleIrpefVB += Entity.Cambio.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                }
                else
                {
                    Entity.DatiPercipienti.TotaleIrpefVB -= Entity.Cambio.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                }

                rigaChiusura.ImportoIrpef = Entity.Cambio.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
                rigaChiusura.ImportoIrpefVB = Entity.Cambio.ValutaDocumento.Arrotonda(rigaApertura.ImportoIrpef * percentuale);
            }
        }

        /// <summary>
        /// The closure goes on the side opposite the opening and never exceeds the residual: an
        /// opening in Dare with residual 100 is closed in Avere for 100 when 150 is asked and for
        /// 60 when 60 is asked. An opening with zero Dare is treated as an Avere opening, and
        /// ImportoChiusura mirrors the closed amount.
        /// </summary>
        private static void ValorizzaImportiScadenza(RigaScadenza rigaChiusura, Decimal aperturaDare, Decimal aperturaAvere, Decimal saldoApertura, Decimal importoDaChiudere)
        {
            if (aperturaDare != 0)
            {
                rigaChiusura.ImportoDare = 0;
                rigaChiusura.ImportoDareVB = 0;

                if (importoDaChiudere >= saldoApertura)
                {
                    rigaChiusura.ImportoAvere = saldoApertura;
                    rigaChiusura.ImportoAvereVB = saldoApertura;
                }
                else
                {
                    rigaChiusura.ImportoAvere = importoDaChiudere;
                    rigaChiusura.ImportoAvereVB = importoDaChiudere;
                }

                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoAvere;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoAvereVB;
            }
            else
            {
                rigaChiusura.ImportoAvere = 0;
                rigaChiusura.ImportoAvereVB = 0;

                if (importoDaChiudere >= saldoApertura)
                {
                    rigaChiusura.ImportoDare = saldoApertura;
                    rigaChiusura.ImportoDareVB = saldoApertura;
                }
                else
                {
                    rigaChiusura.ImportoDare = importoDaChiudere;
                    rigaChiusura.ImportoDareVB = importoDaChiudere;
                }

                rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
                rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
            }
        }

        private PrimaNotaRigaContabile AggiungiRigaContabileAnagrafica(PrimaNotaContabileDefEntity primaNota, RigaCruscottoDocumenti riga, ref Decimal totaleImpostaSP)
        {
            AnagraficaOperativa infoAnagrafica = null;
            // The line is created and added before AggiungiScadenze runs, and its IdRiga, negated,
            // becomes IdScadenza on the line and on each of its closing installments.
            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            infoAnagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, riga.TipoAnagrafica, riga.IdAnagrafica);
            rigaContabile.SezioneBilancio = infoAnagrafica.SezioneBilancio;
            rigaContabile.CodModelloRiparto = infoAnagrafica.ModelloRiparto;

            // With ContabilitaPlus the account comes from the original registration's line for
            // this registry entry; otherwise it is the registry entry's own account.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ContabilitaPlus))
            {
                rigaContabile.CodiceConto = GetCodiceContoAnagraficaDaRigaContabile(riga.IdPrimaNota, riga.TipoAnagrafica, riga.IdAnagrafica);
            }
            else
            {
                rigaContabile.CodiceConto = infoAnagrafica.Conto;
            }

            rigaContabile.TipoAnagrafica = riga.TipoAnagrafica;
            rigaContabile.IdAnagrafica = riga.IdAnagrafica;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));

            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            rigaContabile.Partita = riga.Partita;
            rigaContabile.GeneraScadenze = true;
            rigaContabile.IdScadenza = -rigaContabile.IdRiga;
            rigaContabile.CodiceDivisa = primaNota.Divisa;
            rigaContabile.Fixing = primaNota.Fixing;
            // The line's amounts are set inside AggiungiScadenze, so the analytics below, which
            // read ImportoDareVB and ImportoAvereVB, must run after this call.
            AggiungiScadenze(primaNota, rigaContabile, riga, ref totaleImpostaSP);

            if (GestioneInfragruppo())
            {
                rigaContabile.ContoInfragruppo = infoAnagrafica.Infragruppo;
            }

            DateTime dataDocumento = riga.DataDocumento;

            // The comment is written only for a non-null document date, formatted with the current
            // user's date format.
            if (!DBHelper.IsNullDate(dataDocumento))
            {
                rigaContabile.Commento = new TextItem("Documento {0} del {1}", riga.NumeroDocumento, dataDocumento.ToString(CurrentUserContext.Data(UserContext.Current))).ToString();
            }

            rigaContabile.TipoScadenzaCollegata = TipoRata.Normale;

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                GeneraAnaliticaChiusuraCliFor(primaNota, rigaContabile, riga.TipoAnagrafica, riga.IdAnagrafica, riga.IdPrimaNota);
            }
            return rigaContabile;
        }

        private void GeneraAnaliticaChiusuraCliFor(PrimaNotaContabileDefEntity primaNota, PrimaNotaRigaContabile rigaContabile, TipoAnagraficaOperativa tipoAnagrafica, Int32 idAnagrafica, Int32 idPrimaNota)
        {
            // The base is the sum of both sides, negated for a revenue line in Dare or a cost line
            // in Avere: Ricavi with Dare 50 gives -50. Only the commessa movement uses this signed
            // total; the cost centre movement gets Dare and Avere separately.
            Decimal totale = rigaContabile.ImportoDareVB + rigaContabile.ImportoAvereVB;
            if ((rigaContabile.SezioneBilancio == SezioneBilancio.Ricavi && rigaContabile.ImportoDareVB != 0) || (rigaContabile.SezioneBilancio == SezioneBilancio.Costi && rigaContabile.ImportoAvereVB != 0))
            {
                totale = totale * (-1);
            }

            // A cost centre movement is copied from the opening's analytic data only when
            // analytics follow general accounting, recovery from openings is on, an opening
            // movement is found and the line generates cost centre movements.
            if (primaNota.Impostazioni.ANASegueCOGE && primaNota.Impostazioni.RecuperaAnaCdcAperture)
            {
                MovimentiAnaliticiCDCDettagliDataLayer dataLayerAnaliticaCdc = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
                RigaMovimentoAnaliticoCdcCollegatoEntity apertura = dataLayerAnaliticaCdc.GetInfoAnaliticaRigaApertura(idPrimaNota, tipoAnagrafica, idAnagrafica);

                if (apertura != null && rigaContabile.GeneraMovimentoAnaliticoCDC)
                {
                    dataLayerAnaliticaCdc.AddMovimentoAnaliticoCDCDettagli((PrimaNotaContabileEntity)primaNota,
                                                                            rigaContabile.ImportoDareVB,
                                                                            rigaContabile.ImportoAvereVB,
                                                                            rigaContabile.CodiceConto,
                                                                            apertura.CodiceCDC,
                                                                            apertura.CodSottoCdc,
                                                                            apertura.ContoAnalitico,
                                                                            apertura.CausaleAnalitica,
                                                                            apertura.CodLineaProdotto,
                                                                            apertura.CodUnitaBusiness,
                                                                            rigaContabile.IdRiga,
                                                                            rigaContabile.SezioneBilancio,
                                                                            0);
                }
            }

            // The commessa movement needs only its own recovery setting, a found opening movement
            // and the line's commessa flag.
            if (primaNota.Impostazioni.RecuperaAnaComAperture)
            {
                MovimentiAnaliticiComDataLayer dataLayerAnaliticaCom = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                RigaMovimentoAnaliticoComCollegatoEntity apertura = dataLayerAnaliticaCom.GetInfoAnaliticaRigaApertura(idPrimaNota, tipoAnagrafica, idAnagrafica);

                if (apertura != null && rigaContabile.GeneraMovimentoAnaliticoCom)
                {
                    dataLayerAnaliticaCom.AddMovimentoAnaliticoCom((PrimaNotaContabileEntity)primaNota,
                                                                    totale,
                                                                    rigaContabile.CodiceConto,
                                                                    apertura.CodCommessa,
                                                                    apertura.CodSottoCommessa,
                                                                    apertura.ContoAnalitico,
                                                                    apertura.CausaleAnalitica,
                                                                    apertura.CodLineaProdotto,
                                                                    apertura.CodUnitaBusiness,
                                                                    rigaContabile.IdRiga,
                                                                    rigaContabile.SezioneBilancio,
                                                                    0,
                                                                    apertura.TipoMovimento);
                }
            }
        }

        private void ImpostaGirocontoSplitPayment(Decimal totaleImpostaSP, PrimaNotaContabileEntity primaNota)
        {
            // The sign picks the side and the amount is posted as an absolute value: 220 gives
            // Dare 220, -220 gives Avere 220.
            if (totaleImpostaSP != 0)
            {
                TipoSezioneContabile tipoSezione;
                if (totaleImpostaSP > 0)
                {
                    tipoSezione = TipoSezioneContabile.Dare;
                }
                else
                {
                    tipoSezione = TipoSezioneContabile.Avere;
                }
                totaleImpostaSP = Math.Abs(totaleImpostaSP);

                if (tipoSezione == TipoSezioneContabile.Dare)
                {
                    //la riga del conto scadenze si crea dare
                    AggiungiRigaSplitPayment(totaleImpostaSP, 0, primaNota);
                }
                else
                {
                    AggiungiRigaSplitPayment(0, totaleImpostaSP, primaNota);
                }
            }
        }

        private void AggiungiRigaSplitPayment(Decimal importoDare, Decimal importoAvere, PrimaNotaContabileEntity primaNota)
        {
            String contoSplitPayment = String.Empty;
            ParametriAziendaContabili paramAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            // Passiva uses ContoDebitoFornitoreSplitPayment, falling back to ContoIvaCredito when
            // it is empty; Attiva uses ContoIvaSplitPayment, falling back to ContoIvaDebito.
            if (Entity.TipoAnalisi == TipoAnalisiCruscottoDoc.Passiva)
            {
                contoSplitPayment = (String.IsNullOrEmpty(paramAziendaContabili.ContoDebitoFornitoreSplitPayment)) ? paramAziendaContabili.ContoIvaCredito : paramAziendaContabili.ContoDebitoFornitoreSplitPayment;
            }
            else
            {
                contoSplitPayment = (String.IsNullOrEmpty(paramAziendaContabili.ContoIvaSplitPayment)) ? paramAziendaContabili.ContoIvaDebito : paramAziendaContabili.ContoIvaSplitPayment;
            }

            PrimaNotaRigaContabile rigaContabile = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.IdAnagrafica = 0;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaContabile.CodiceConto = contoSplitPayment;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            // Amounts are rounded in base currency and written alike in document and base currency
            // fields.
            rigaContabile.ImportoDare = primaNota.CambioEDI.ValutaBase.Arrotonda(importoDare);
            rigaContabile.ImportoDareVB = primaNota.CambioEDI.ValutaBase.Arrotonda(importoDare);
            rigaContabile.ImportoAvere = primaNota.CambioEDI.ValutaBase.Arrotonda(importoAvere);
            rigaContabile.ImportoAvereVB = primaNota.CambioEDI.ValutaBase.Arrotonda(importoAvere);
            rigaContabile.Commento = new TextItem("Giroconto automatico per Split Payment").ToString();
            rigaContabile.CodiceDivisa = primaNota.Divisa;
            rigaContabile.Fixing = primaNota.Fixing;

            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaContabile);
        }

        private void CreaRigheRitenutaAccontoAttiva(PrimaNotaContabileEntity primaNota)
        {
            ParametriAziendaVendite parametroVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            String contoDare = parametroVendite.CodRitenutaAccontoAttivaDaAccertare;
            String contoAvere = parametroVendite.CodRitenutaAccontoAttivaAccertata;

            //Riga Conto Ritenute
            PrimaNotaRigaContabile riga1 = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga1);
            ImpostaDatiRigaRitenutaAccontoAttiva(primaNota, contoDare, riga1);

            // A positive total goes to Avere on the "da accertare" account and Dare on the
            // "accertata" account, a negative one the other way round: 80 gives Avere 80 on the
            // first and Dare 80 on the second, so the pair nets to zero.
            if (Entity.DatiPercipienti.TotaleIrpefVB > 0)
            {
                riga1.ImportoDare = 0;
                riga1.ImportoDareVB = 0;
                riga1.ImportoAvere = Entity.DatiPercipienti.TotaleIrpefVB;
                riga1.ImportoAvereVB = Entity.DatiPercipienti.TotaleIrpefVB;
            }
            else
            {
                riga1.ImportoDare = Entity.DatiPercipienti.TotaleIrpefVB * (-1);
                riga1.ImportoDareVB = Entity.DatiPercipienti.TotaleIrpefVB * (-1);
                riga1.ImportoAvere = 0;
                riga1.ImportoAvereVB = 0;
            }

            //Riga Conto Erario
            PrimaNotaRigaContabile riga2 = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga2);
            ImpostaDatiRigaRitenutaAccontoAttiva(primaNota, contoAvere, riga2);

            if (Entity.DatiPercipienti.TotaleIrpefVB < 0)
            {
                riga2.ImportoDare = 0;
                riga2.ImportoDareVB = 0;
                riga2.ImportoAvere = Entity.DatiPercipienti.TotaleIrpefVB * (-1);
                riga2.ImportoAvereVB = Entity.DatiPercipienti.TotaleIrpefVB * (-1);
            }
            else
            {
                riga2.ImportoDare = Entity.DatiPercipienti.TotaleIrpefVB;
                riga2.ImportoDareVB = Entity.DatiPercipienti.TotaleIrpefVB;
                riga2.ImportoAvere = 0;
                riga2.ImportoAvereVB = 0;
            }
        }

        private void ImpostaDatiRigaRitenutaAccontoAttiva(PrimaNotaContabileEntity primaNota, String conto, PrimaNotaRigaContabile rigaContabile)
        {
            rigaContabile.TipoRiga = TipoRigaPrimaNota.Contropartita;
            rigaContabile.CodiceConto = conto;
            rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaContabile.IdAnagrafica = 0;
            rigaContabile.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaContabile.CodiceConto, rigaContabile.TipoAnagrafica, rigaContabile.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            rigaContabile.SetInfoAnalitica(AlbeTorCommon.GetPianoDeiConti(AlbeTor, conto), primaNota.GeneraMovimentoCommessa, primaNota.GeneraMovimentoCentroDiCosto);
            rigaContabile.CodiceDivisa = primaNota.Divisa;
            rigaContabile.Fixing = primaNota.Fixing;
        }

        private void CreaRigheContributi(PrimaNotaContabileDefEntity primaNota, ref Decimal importoContributiDare, ref Decimal importoContributiAvere)
        {
            String contoInps = String.Empty;
            Boolean contoInpsGeneraCdc = false;
            Boolean contoInpsGeneraCom = false;
            SezioneBilancio contoInpsSezioneBilancio = SezioneBilancio.Costi;
            String contoInpsModelloRiparto = String.Empty;
            String contoInpsAzienda = String.Empty;
            Boolean contoInpsAziendaGeneraCdc = false;
            Boolean contoInpsAziendaGeneraCom = false;
            SezioneBilancio contoInpsAziendaSezioneBilancio = SezioneBilancio.Costi;
            String contoInpsAziendaModelloRiparto = String.Empty;
            String contoInail = String.Empty;
            Boolean contoInailGeneraCdc = false;
            Boolean contoInailGeneraCom = false;
            SezioneBilancio contoInailSezioneBilancio = SezioneBilancio.Costi;
            String contoInailModelloRiparto = String.Empty;
            String contoCostoInail = String.Empty;
            Boolean contoCostoInailGeneraCdc = false;
            Boolean contoCostoInailGeneraCom = false;
            SezioneBilancio contoCostoInailSezioneBilancio = SezioneBilancio.Costi;
            String contoCostoInailModelloRiparto = String.Empty;

            // If the company percipient parameters are not valid, the accounts stay empty, the
            // flags false and the section Costi, as initialized above.
            RecuperaContiContributi(ref contoInps, ref contoInpsGeneraCdc, ref contoInpsGeneraCom, ref contoInpsSezioneBilancio, ref contoInpsModelloRiparto, ref contoInpsAzienda, ref contoInpsAziendaGeneraCdc, ref contoInpsAziendaGeneraCom, ref contoInpsAziendaSezioneBilancio, ref contoInpsAziendaModelloRiparto, ref contoInail,
                                    ref contoInailGeneraCdc, ref contoInailGeneraCom, ref contoInailSezioneBilancio, ref contoInailModelloRiparto, ref contoCostoInail, ref contoCostoInailGeneraCdc, ref contoCostoInailGeneraCom, ref contoCostoInailSezioneBilancio, ref contoCostoInailModelloRiparto);

            //Creo la riga Contributo e la riga Conto Ritenute
            foreach (TotaliChiusuraPercipientiExt totale in Entity.DatiPercipienti.TotaliChiusuraIrpef)
            {
                // Zero totals produce no line. Withholdings kept on the percipient side, IRPEF
                // here and Enasarco, INPS and INAIL below, go to Avere when positive and Dare when
                // negative; the two company contribution lists use the opposite sides. Each VB
                // amount also goes into the matching ref total for the counterpart.
                if (totale.Totale != 0)
                {
                    if (totale.Totale > 0)
                    {
                        CreaRigaContributi(0, 0, totale.Totale, totale.TotaleVB, primaNota, totale.Conto, totale.GeneraAnaliticaCdc, totale.GeneraAnaliticaCom, totale.SezioneBilancio, totale.ModelloRiparto);
                        importoContributiAvere += totale.TotaleVB;
                    }
                    else
                    {
                        //Nota: per decretare la differenza tra libro dare e avere al netto delle ritenute, si devono considerare le ritenute come importo negativo quindi totale IRPEF -
                        CreaRigaContributi(Math.Abs(totale.Totale), Math.Abs(totale.Totale), 0, 0, primaNota, totale.Conto, totale.GeneraAnaliticaCdc, totale.GeneraAnaliticaCom, totale.SezioneBilancio, totale.ModelloRiparto);
                        importoContributiDare += Math.Abs(totale.TotaleVB);
                    }
                }
            }
            // Enasarco entries carry their own account and IdAnagraficaEnasarco, which
            // CreaRigaContributi writes on the line.
            if (Entity.DatiPercipienti.TotaliChiusuraEnasarco.Count > 0)
            {
                foreach (TotaliChiusuraPercipientiExt totale in Entity.DatiPercipienti.TotaliChiusuraEnasarco)
                {
                    if (totale.Totale != 0)
                    {
                        if (totale.Totale > 0)
                        {
                            CreaRigaContributi(0, 0, totale.Totale, totale.TotaleVB, primaNota, totale.Conto, totale.GeneraAnaliticaCdc, totale.GeneraAnaliticaCom, totale.SezioneBilancio, totale.ModelloRiparto, totale.IdAnagraficaEnasarco);
                            importoContributiAvere += totale.TotaleVB;
                        }
                        else
                        {
                            CreaRigaContributi(Math.Abs(totale.Totale), Math.Abs(totale.TotaleVB), 0, 0, primaNota, totale.Conto, totale.GeneraAnaliticaCdc, totale.GeneraAnaliticaCom, totale.SezioneBilancio, totale.ModelloRiparto, totale.IdAnagraficaEnasarco);
                            importoContributiDare += Math.Abs(totale.TotaleVB);
                        }
                    }
                }
            }
            // INPS and INAIL entries have no account of their own, so they are posted on the
            // company accounts from RecuperaContiContributi.
            if (Entity.DatiPercipienti.TotaliChiusuraInps.Count > 0)
            {
                foreach (TotaliChiusuraPercipienti totale in Entity.DatiPercipienti.TotaliChiusuraInps)
                {
                    if (totale.Totale != 0)
                    {
                        if (totale.Totale > 0)
                        {
                            CreaRigaContributi(0, 0, totale.Totale, totale.TotaleVB, primaNota, contoInps, contoInpsGeneraCdc, contoInpsGeneraCom, contoInpsSezioneBilancio, contoInpsModelloRiparto);
                            importoContributiAvere += totale.TotaleVB;
                        }
                        else
                        {
                            //Nota: per decretare la differenza tra libro dare e avere al netto delle ritenute, si devono considerare le ritenute come importo negativo quindi totale IRPEF -
                            CreaRigaContributi(Math.Abs(totale.Totale), Math.Abs(totale.Totale), 0, 0, primaNota, contoInps, contoInpsGeneraCdc, contoInpsGeneraCom, contoInpsSezioneBilancio, contoInpsModelloRiparto);
                            importoContributiDare += Math.Abs(totale.TotaleVB);
                        }
                    }
                }
            }
            // Company INPS is a cost: a positive total goes to Dare on the company INPS account, a
            // negative one to Avere.
            if (Entity.DatiPercipienti.TotaliChiusuraInpsAzienda.Count > 0)
            {
                foreach (TotaliChiusuraPercipienti totale in Entity.DatiPercipienti.TotaliChiusuraInpsAzienda)
                {
                    if (totale.Totale != 0)
                    {
                        if (totale.Totale > 0)
                        {
                            CreaRigaContributi(totale.Totale, totale.TotaleVB, 0, 0, primaNota, contoInpsAzienda, contoInpsAziendaGeneraCdc, contoInpsAziendaGeneraCom, contoInpsAziendaSezioneBilancio, contoInpsAziendaModelloRiparto);
                            importoContributiDare += totale.TotaleVB;
                        }
                        else
                        {
                            CreaRigaContributi(0, 0, Math.Abs(totale.Totale), Math.Abs(totale.Totale), primaNota, contoInpsAzienda, contoInpsAziendaGeneraCdc, contoInpsAziendaGeneraCom, contoInpsAziendaSezioneBilancio, contoInpsAziendaModelloRiparto);
                            importoContributiAvere += Math.Abs(totale.TotaleVB);
                        }
                    }
                }
            }
            if (Entity.DatiPercipienti.TotaliChiusuraInail.Count > 0)
            {
                foreach (TotaliChiusuraPercipienti totale in Entity.DatiPercipienti.TotaliChiusuraInail)
                {
                    if (totale.Totale != 0)
                    {
                        if (totale.Totale > 0)
                        {
                            CreaRigaContributi(0, 0, totale.Totale, totale.TotaleVB, primaNota, contoInail, contoInailGeneraCdc, contoInailGeneraCom, contoInailSezioneBilancio, contoInailModelloRiparto);
                            importoContributiAvere += totale.TotaleVB;
                        }
                        else
                        {
                            //Nota: per decretare la differenza tra libro dare e avere al netto delle ritenute, si devono considerare le ritenute come importo negativo quindi totale IRPEF -
                            CreaRigaContributi(Math.Abs(totale.Totale), Math.Abs(totale.Totale), 0, 0, primaNota, contoInail, contoInailGeneraCdc, contoInailGeneraCom, contoInailSezioneBilancio, contoInailModelloRiparto);
                            importoContributiDare += Math.Abs(totale.TotaleVB);
                        }
                    }
                }
            }
            if (Entity.DatiPercipienti.TotaliChiusuraInailAzienda.Count > 0)
            {
                foreach (TotaliChiusuraPercipienti totale in Entity.DatiPercipienti.TotaliChiusuraInailAzienda)
                {
                    if (totale.Totale != 0)
                    {
                        if (totale.Totale > 0)
                        {
                            CreaRigaContributi(totale.Totale, totale.TotaleVB, 0, 0, primaNota, contoCostoInail, contoCostoInailGeneraCdc, contoCostoInailGeneraCom, contoCostoInailSezioneBilancio, contoCostoInailModelloRiparto);
                            importoContributiDare += totale.TotaleVB;
                        }
                        else
                        {
                            CreaRigaContributi(0, 0, Math.Abs(totale.Totale), Math.Abs(totale.Totale), primaNota, contoCostoInail, contoCostoInailGeneraCdc, contoCostoInailGeneraCom, contoCostoInailSezioneBilancio, contoCostoInailModelloRiparto);
                            importoContributiAvere += Math.Abs(totale.TotaleVB);
                        }
                    }
                }
            }
        }

        private void CreaRigaContributi(Decimal importoDare, Decimal importoDareVB, Decimal importoAvere, Decimal importoAvereVB, PrimaNotaContabileDefEntity primaNota, String conto,
            Boolean generaCdc, Boolean generaCom, SezioneBilancio sezioneBilancio, String modelloRiparto)
        {
            // Forwards with registry entry 0, so the line carries no IdAnagrafica.
            CreaRigaContributi(importoDare, importoDareVB, importoAvere, importoAvereVB, primaNota, conto, generaCdc, generaCom, sezioneBilancio, modelloRiparto, 0);
        }

        private void CreaRigaContributi(Decimal importoDare, Decimal importoDareVB, Decimal importoAvere, Decimal importoAvereVB, PrimaNotaContabileDefEntity primaNota, String conto,
            Boolean generaCdc, Boolean generaCom, SezioneBilancio sezioneBilancio, String modelloRiparto, Int32 idAnagraficaRiga)
        {
            PrimaNotaRigaContabile riga = (PrimaNotaRigaContabile)primaNota.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            primaNota.GetRigheContabili<PrimaNotaRigaContabile>().Add(riga);

            riga.TipoRiga = TipoRigaPrimaNota.Contropartita;
            riga.CodiceConto = conto;
            riga.IdAnagrafica = idAnagraficaRiga;
            PianoDeiConti pian = AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.CodiceConto);

            // If the account generates installments, the line takes the account's registry type,
            // generates installments and sets EnasarcoGestitoCliFor, which makes CreaPrimaNota
            // require CondizionePagamentoPN.
            if (pian.GeneraScadenze)
            {
                riga.TipoAnagrafica = pian.TipoAnagrafica;
                riga.GeneraScadenze = true;
                Entity.EnasarcoGestitoCliFor = true;
            }
            else
            {
                riga.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                riga.GeneraScadenze = false;
            }

            riga.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, riga.CodiceConto, riga.TipoAnagrafica, riga.IdAnagrafica, primaNota.DataCompetenzaContabile, primaNota.DataRegistrazione));
            riga.GeneraMovimentoAnaliticoCDC = generaCdc;
            riga.GeneraMovimentoAnaliticoCom = generaCom;
            riga.SezioneBilancio = sezioneBilancio;
            riga.CodModelloRiparto = modelloRiparto;
            riga.ImportoDare = importoDare;
            riga.ImportoDareVB = importoDareVB;
            riga.ImportoAvere = importoAvere;
            riga.ImportoAvereVB = importoAvereVB;
            // The currency comes from the filters and the fixing from the entry's exchange data.
            riga.CodiceDivisa = Entity.Divisa;
            riga.Fixing = primaNota.CambioEDI.Fixing;

            if (GestioneInfragruppo())
            {
                riga.ContoInfragruppo = pian.Infragruppo;
            }
        }

        private void RecuperaContiContributi(ref String contoInps, ref Boolean contoInpsGeneraCdc, ref Boolean contoInpsGeneraCom, ref SezioneBilancio contoInpsSezioneBilancio, ref String contoInpsModelloRiparto,
                                                ref String contoCostoInps, ref Boolean contoCostoInpsGeneraCdc, ref Boolean contoCostoInpsGeneraCom, ref SezioneBilancio contoCostoInpsSezioneBilancio, ref String contoCostoInpsModelloRiparto,
                                                ref String contoInail, ref Boolean contoInailGeneraCdc, ref Boolean contoInailGeneraCom, ref SezioneBilancio contoInailSezioneBilancio, ref String contoInailModelloRiparto,
                                                ref String contoCostoInail, ref Boolean contoCostoInailGeneraCdc, ref Boolean contoCostoInailGeneraCom, ref SezioneBilancio contoCostoInailSezioneBilancio, ref String contoCostoInailModelloRiparto)
        {
            ParametriAziendaPercipienti param = AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor);

            if (param.IsValid)
            {
                contoInps = param.ContoInps;
                contoInpsGeneraCdc = param.ContoInpsGeneraCdc;
                contoInpsGeneraCom = param.ContoInpsGeneraCom;
                contoInpsSezioneBilancio = param.ContoInpsSezioneBilancio;
                contoInpsModelloRiparto = param.ContoInpsModelloRiparto;

                // ContoContributiInpsAzienda fills the contoCostoInps group, which
                // CreaRigheContributi receives into its contoInpsAzienda variables.
                contoCostoInps = param.ContoContributiInpsAzienda;
                contoCostoInpsGeneraCdc = param.ContoCostoInpsGeneraCdc;
                contoCostoInpsGeneraCom = param.ContoCostoInpsGeneraCom;
                contoCostoInpsSezioneBilancio = param.ContoCostoInpsSezioneBilancio;
                contoCostoInpsModelloRiparto = param.ContoCostoInpsModelloRiparto;

                contoInail = param.ContoInail;
                contoInailGeneraCdc = param.ContoInailGeneraCdc;
                contoInailGeneraCom = param.ContoInailGeneraCom;
                contoInailSezioneBilancio = param.ContoInailSezioneBilancio;
                contoInailModelloRiparto = param.ContoInailModelloRiparto;

                contoCostoInail = param.ContoContributiInailAzienda;
                contoCostoInailGeneraCdc = param.ContoCostoInailGeneraCdc;
                contoCostoInailGeneraCom = param.ContoCostoInailGeneraCom;
                contoCostoInailSezioneBilancio = param.ContoCostoInailSezioneBilancio;
                contoCostoInailModelloRiparto = param.ContoCostoInailModelloRiparto;
            }
        }

        private void CalcolaTotaliPercipienti(RigaCruscottoDocumenti rigaCruscotto, CausaliPercipienti causale, RigaScadenza rigaChiusura)
        {
            Decimal importo = 0;
            //Mi salvo i contributi in variabili Generali (Ho messo un flag per mappare i contributi nel PN)

            Entity.ModificaContributi(rigaCruscotto);
            //Controllo e aggiorno i totali a seconda della tipologia di percipiente
            importo = rigaCruscotto.ImportoIrpefVB;
            // IRPEF for the closure is the row's residual IRPEF from the query, not prorated by
            // the closed amount, and TotaleIrpefVB is assigned rather than added.
            Entity.DatiPercipienti.TotaleIrpefVB = importo;
            rigaChiusura.ImportoIrpef = importo;
            rigaChiusura.ImportoIrpefVB = importo;

            // The amount enters the IRPEF list under the causal's ContoErario; a closure with an
            // Avere amount enters it negated.
            AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraIrpef, importo, rigaChiusura.ImportoAvereVB, causale.ContoErario, causale.ContoErarioGeneraCdc,
                                causale.ContoErarioGeneraCom, causale.ContoErarioSezioneBilancio, causale.ContoErarioModelloRiparto, rigaCruscotto.SegnoIva);

            importo = rigaCruscotto.ImportoEnasarcoPercipientiVB;
            Entity.DatiPercipienti.TotaleEnasarcoVB = importo;
            rigaChiusura.EnasarcoPercipienti = importo;
            rigaChiusura.EnasarcoPercipientiVB = importo;

            if (importo != 0)
            {
                // Enasarco entries are kept per registry entry only when the closure has one and
                // the account's chart entry is linked to a registry type; otherwise
                // IdAnagraficaEnasarco is 0.
                var piano = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, causale.ContoEnasarcoPercipiente);

                if (rigaChiusura.IdAnagrafica != 0 && piano.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
                {
                    AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraEnasarco, importo, rigaChiusura.ImportoAvereVB, causale.ContoEnasarcoPercipiente, causale.ContoEnasarcoPercipienteGeneraCom, causale.ContoEnasarcoPercipienteGeneraCom,
                        causale.ContoEnasarcoPercipienteSezioneBilancio, causale.ContoEnasarcoPercipienteModelloRiparto, rigaCruscotto.SegnoIva, rigaChiusura.IdAnagrafica);

                }
                else { 
                AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraEnasarco, importo, rigaChiusura.ImportoAvereVB, causale.ContoEnasarcoPercipiente, causale.ContoEnasarcoPercipienteGeneraCom, causale.ContoEnasarcoPercipienteGeneraCom,
                                    causale.ContoEnasarcoPercipienteSezioneBilancio, causale.ContoEnasarcoPercipienteModelloRiparto, rigaCruscotto.SegnoIva);
                }

            }

            importo = rigaCruscotto.ImportoInpsVB;
            Entity.DatiPercipienti.TotaleInpsVB = importo;
            rigaChiusura.ImportoInps = importo;
            rigaChiusura.ImportoInpsVB = importo;

            if (importo != 0)
            {
                // Percipient INPS and INAIL go to single-entry lists with no account;
                // CreaRigheContributi posts them on the company accounts.
                AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraInps, importo, rigaChiusura.ImportoAvereVB);
            }

            importo = rigaCruscotto.ImportoInailVB;
            Entity.DatiPercipienti.TotaleInailVB = importo;
            rigaChiusura.ImportoInail = importo;
            rigaChiusura.ImportoInailVB = importo;

            if (importo != 0)
            {
                AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraInail, importo, rigaChiusura.ImportoAvereVB);
            }

            Parcella parcella = AlbeTorCommon.GetDatiParcella(AlbeTor, rigaChiusura.LinkApertura);
            // Company shares are prorated by the closed amount over the parcel total: a total of
            // 1000, a closure of 250 and a company contribution of 40 give 0.25 and 10. A parcel
            // total of 0 gives 0.
            Decimal percentuale = parcella.TotaleDocumento != 0 ? ((rigaChiusura.ImportoDare != 0 ? rigaChiusura.ImportoDare : rigaChiusura.ImportoAvere) / parcella.TotaleDocumento) : 0;

            importo = Entity.Cambio.ValutaDocumento.Arrotonda(parcella.ContributoAziendaVB * percentuale);
            Entity.DatiPercipienti.TotaleInpsAziendaVB = importo;
            rigaChiusura.ImportoInps = importo;
            rigaChiusura.ImportoInpsVB = importo;

            if (importo != 0)
            {
                AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraInpsAzienda, importo, rigaChiusura.ImportoAvereVB);
            }

            // The INAIL company share uses ContributoInailPercipiente and base currency rounding.
            importo = Entity.Cambio.ValutaBase.Arrotonda(parcella.ContributoInailPercipiente * percentuale);
            Entity.DatiPercipienti.TotaleInailAziendaVB = importo;
            rigaChiusura.ImportoInail = importo;
            rigaChiusura.ImportoInailVB = importo;

            if (importo != 0)
            {
                AggiornaListaTotali(Entity.DatiPercipienti.TotaliChiusuraInailAzienda, importo, rigaChiusura.ImportoAvereVB);
            }
        }

        private void AggiornaListaTotali(List<TotaliChiusuraPercipienti> totaleDaAggiornare, Decimal importoContributoVB, decimal importoAvere)
        {
            // Single-entry list: the first call creates the only entry, with an empty account, and
            // later calls add into it; as in the other overloads, a closure with an Avere amount
            // counts negatively.
            if (totaleDaAggiornare.FirstOrDefault() == null)
            {
                if (importoAvere != 0)
                {
                    totaleDaAggiornare.Add(new TotaliChiusuraPercipienti(String.Empty, (-importoContributoVB), (-importoContributoVB)));
                }
                else
                {
                    totaleDaAggiornare.Add(new TotaliChiusuraPercipienti(String.Empty, importoContributoVB, importoContributoVB));
                }
            }
            else
            {
                if (importoAvere != 0)
                {
                    TotaliChiusuraPercipienti totale = totaleDaAggiornare.FirstOrDefault();
                    totale.Totale -= importoContributoVB;
                    totale.TotaleVB -= importoContributoVB;
                }
                else
                {
                    TotaliChiusuraPercipienti totale = totaleDaAggiornare.FirstOrDefault();
                    totale.Totale += importoContributoVB;
                    totale.TotaleVB += importoContributoVB;
                }
            }
        }

        private void AggiornaListaTotali(List<TotaliChiusuraPercipientiExt> totaleDaAggiornare, Decimal importoContributoVB, decimal importoAvere, String conto, Boolean generaCdc, Boolean generaCom,
            SezioneBilancio sezioneBilancio, String modelloRiparto, Segno segnoIva)
        {
            // Forwards with IdAnagraficaEnasarco 0, so entries made through it group only by
            // account.
            AggiornaListaTotali(totaleDaAggiornare, importoContributoVB, importoAvere, conto, generaCdc, generaCom, sezioneBilancio, modelloRiparto, segnoIva, 0);
        }

        /// <summary>
        /// With detailed registrations every call adds its own entry. Otherwise a new entry is
        /// added only when no entry has both the same account and the same
        /// IdAnagraficaEnasarco. In every other case the amount merges into that entry. A closure
        /// with an Avere amount subtracts, because the amount is taken with negative sign.
        /// </summary>
        private void AggiornaListaTotali(List<TotaliChiusuraPercipientiExt> totaleDaAggiornare, Decimal importoContributoVB, decimal importoAvere, String conto, Boolean generaCdc, Boolean generaCom,
            SezioneBilancio sezioneBilancio, String modelloRiparto, Segno segnoIva, Int32 idAnagraficaEnasarco)
        {
            // The flag comes from the company percipient parameters read in SetValoriIniziali.
            if (Entity.RegistrazioniRitenuteDettagliate)
            {
                if (importoAvere != 0)
                {
                    totaleDaAggiornare.Add(new TotaliChiusuraPercipientiExt(conto, (-importoContributoVB), (-importoContributoVB), generaCdc, generaCom, sezioneBilancio, modelloRiparto, idAnagraficaEnasarco));
                }
                else
                {
                    totaleDaAggiornare.Add(new TotaliChiusuraPercipientiExt(conto, importoContributoVB, importoContributoVB, generaCdc, generaCom, sezioneBilancio, modelloRiparto, idAnagraficaEnasarco));
                }
            }
            else
            {
                if (totaleDaAggiornare.Find(a => a.Conto == conto && a.IdAnagraficaEnasarco == idAnagraficaEnasarco) == null)
                {
                    if (importoAvere != 0)
                    {
                        totaleDaAggiornare.Add(new TotaliChiusuraPercipientiExt(conto, (-importoContributoVB), (-importoContributoVB), generaCdc, generaCom, sezioneBilancio, modelloRiparto, idAnagraficaEnasarco));
                    }
                    else
                    {
                        totaleDaAggiornare.Add(new TotaliChiusuraPercipientiExt(conto, importoContributoVB, importoContributoVB, generaCdc, generaCom, sezioneBilancio, modelloRiparto, idAnagraficaEnasarco));
                    }
                }
                else
                {
                    if (importoAvere != 0)
                    {
                        totaleDaAggiornare.Find(a => a.Conto == conto && a.IdAnagraficaEnasarco == idAnagraficaEnasarco).Totale -= importoContributoVB;
                        totaleDaAggiornare.Find(a => a.Conto == conto && a.IdAnagraficaEnasarco == idAnagraficaEnasarco).TotaleVB -= importoContributoVB;
                    }
                    else
                    {
                        totaleDaAggiornare.Find(a => a.Conto == conto && a.IdAnagraficaEnasarco == idAnagraficaEnasarco).Totale += importoContributoVB;
                        totaleDaAggiornare.Find(a => a.Conto == conto && a.IdAnagraficaEnasarco == idAnagraficaEnasarco).TotaleVB += importoContributoVB;
                    }
                }
            }
        }

        private String GetCodiceContoAnagraficaDaRigaContabile(Int32 idPrimaNota, TipoAnagraficaOperativa tipoAnagrafica, Int32 idAnagrafica)
        {
            // TOP 1 has no ORDER BY, so if the registration has several lines with TipoRiga 1 for
            // this registry entry, the database picks which account is returned.
            String query = String.Format(@"SELECT TOP 1 CodConto FROM COGPrimeNoteRCont WHERE IdPrimaNota = {0} AND TipoCliFor = {1} 
                                    AND IdCliFor = {2} AND TipoRiga = 1", 
            idPrimaNota, (Int32)tipoAnagrafica, idAnagrafica);
            return DataDBFactory.DBCreate().ExecuteScalar<String>(query); 
        }

        private Boolean GestioneInfragruppo()
        {
            // Both the Infragruppo license and the company's GestisciPrimeNoteInfragruppo setting
            // must be on; it is evaluated on each call, once per customer, supplier or
            // contribution line.
            return (LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo)) && AlbeTorCommon.GetParametriAziendaContabili(AlbeTor).GestisciPrimeNoteInfragruppo;
        }
    }
        #endregion
}
