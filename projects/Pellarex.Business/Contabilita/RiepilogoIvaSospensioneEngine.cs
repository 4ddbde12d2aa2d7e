/*
 * Builds a report of IVA documents still in suspension, showing for each customer or supplier
 * document how much taxable amount, tax, non-deductible tax and total has been paid or collected,
 * and how much remains. Read loads the filter entity and company settings. The header, formula and
 * record-selection overrides then turn the same entity fields into printed filter text, report
 * labels and sort fields, and generic record filters. When SoloFattureDaIncassare is set, record
 * selections are skipped and GetLocations registers a fill step for _RPTTMPIvaInSosp. When
 * invoked, that step creates a temporary table of document-by-reference rows, computes
 * non-deductible shares on it and inserts grouped remainders into the report table, using the
 * parameters GetLocations added.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The overrides below read filters through Entity and rely on mEntity holding a
    /// RiepilogoIvaSospensioneEntity, which Read assigns from base.Read.
    /// </summary>
    public class RiepilogoIvaSospensioneEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Only forwards itemName to the base engine; being protected, the constructor is reachable
        /// only from this type or derived ones.
        /// </summary>
        protected RiepilogoIvaSospensioneEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity. The as cast yields null when mEntity holds another entity type,
        /// and the overrides below dereference it without checks.
        /// </summary>
        protected RiepilogoIvaSospensioneEntity Entity
        {
            get { return this.mEntity as RiepilogoIvaSospensioneEntity; }
        }

        /// <summary>
        /// Replaces mEntity with the entity returned by base.Read before anything reads Entity,
        /// then fills company-level fields through InizializzaValori; the reference returned is the
        /// same object the other overrides read.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            short anno = (short)UserContext.Current.DataApplicazione.Year;

            Pellarex.Common.ParametriIva parametri = Pellarex.Common.AlbeTorCommon.GetParametriIva(this.AlbeTor, anno);
            if (parametri.IsValid)
            {
                if (parametri.IvaTrimestrale)
                {
                    //INIZIO PRIMO QUARTIERE
                    DateUtility.PrimoMeseTrimestre(DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
                }
            }

            // Must follow the assignment of mEntity, since InizializzaValori writes through
            // Entity.
            InizializzaValori();
            return this.mEntity;
        }

        /// <summary>
        /// Appends readable filter lines to the base header list in a fixed order: register,
        /// unpaid-only flag, document dates, payment dates, activity code.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> list = base.GetHeaderSelection();
            FormatInfo format = CurrentUserContext.Data(UserContext.Current);
            string incassatiPagati = string.Empty;

            if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
                list.Add(new TextItem("Acquisti", -1));
            else
                list.Add(new TextItem("Vendite", -1));

            if (this.Entity.SoloFattureDaIncassare)
            {
                if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
                    list.Add(new TextItem("Documenti non ancora Pagati", -1));
                else
                    list.Add(new TextItem("Documenti non ancora Incassati", -1));
            }

            // The three date tests are mutually exclusive, so at most one document-date line is
            // added, and none when both dates are null. For example, DataDocumentoDa set and
            // DataDocumentoA null gives only "Documenti Dal {0}", with the start date formatted by
            // the user's format.
            if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa) && !DBHelper.IsNullDate(this.Entity.DataDocumentoA))
                list.Add(new TextItem("Documenti Dal {0} Al {1}", -1, new string[] { this.Entity.DataDocumentoDa.ToString(format), this.Entity.DataDocumentoA.ToString(format) }));

            if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa) && DBHelper.IsNullDate(this.Entity.DataDocumentoA))
                list.Add(new TextItem("Documenti Dal {0}", -1, new string[] { this.Entity.DataDocumentoDa.ToString(format) }));

            if (DBHelper.IsNullDate(this.Entity.DataDocumentoDa) && !DBHelper.IsNullDate(this.Entity.DataDocumentoA))
                list.Add(new TextItem("Documenti Fino Al {0}", -1, new string[] { this.Entity.DataDocumentoA.ToString(format) }));

            // The payment-date lines reuse the same three-way pattern with a prefix chosen by
            // register; for example, purchases with only DataIncassoA give "Pagati Fino Al {0}".
            if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
                incassatiPagati = "Pagati ";
            else
                incassatiPagati = "Incassati ";

            if (!DBHelper.IsNullDate(this.Entity.DataIncassoDa) && !DBHelper.IsNullDate(this.Entity.DataIncassoA))
                list.Add(new TextItem(incassatiPagati + "Dal {0} Al {1}", -1, new string[] { this.Entity.DataIncassoDa.ToString(format), this.Entity.DataIncassoA.ToString(format) }));

            if (!DBHelper.IsNullDate(this.Entity.DataIncassoDa) && DBHelper.IsNullDate(this.Entity.DataIncassoA))
                list.Add(new TextItem(incassatiPagati + "Dal {0}", -1, new string[] { this.Entity.DataIncassoDa.ToString(format) }));

            if (DBHelper.IsNullDate(this.Entity.DataIncassoDa) && !DBHelper.IsNullDate(this.Entity.DataIncassoA))
                list.Add(new TextItem(incassatiPagati + "Fino Al {0}", -1, new string[] { this.Entity.DataIncassoA.ToString(format) }));

            // The activity code is printed only when non-empty. Registration dates and
            // SezionaleIva filter records but add no header line.
            if (!string.IsNullOrEmpty(this.Entity.CodAttivita))
                list.Add(new TextItem("Codice Attività: {0}", -1, new string[] { this.Entity.CodAttivita }));



            return list;
        }

        /// <summary>
        /// Adds report formula values: six labels that switch wording between purchases (paying,
        /// supplier) and sales (collecting, customer), plus sort and cutoff values only in the mode
        /// that does not use the temporary table.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            DataParameters list = base.GetFormulas();

            if (this.Entity.TipoRegistroIva == TipoRegistro.Acquisti)
            {
                list.Add(new DataParameter("TitoloImposta", DataType.String, "da Recuperare"));
                list.Add(new DataParameter("DescrIncPag", DataType.String, "Pagato"));
                list.Add(new DataParameter("TipoOperazione", DataType.String, "Pagamento"));
                list.Add(new DataParameter("DescrCliFor", DataType.String, "Fornitore"));
                list.Add(new DataParameter("TitoloParteIncassata", DataType.String, "Parte Pagata/Maturata"));
                list.Add(new DataParameter("TitoloParteDaIncassare", DataType.String, "Parte da Pagare/Maturare"));
            }
            else
            {
                list.Add(new DataParameter("TitoloImposta", DataType.String, "da Pagare"));
                list.Add(new DataParameter("DescrIncPag", DataType.String, "Incassato"));
                list.Add(new DataParameter("TipoOperazione", DataType.String, "Incasso"));
                list.Add(new DataParameter("DescrCliFor", DataType.String, "Cliente"));
                list.Add(new DataParameter("TitoloParteIncassata", DataType.String, "Parte Incassata/Maturata"));
                list.Add(new DataParameter("TitoloParteDaIncassare", DataType.String, "Parte da Incassare/Maturare"));
            }

            // In unpaid-only mode no OrdinaPer or DataFine is added; that mode's INSERT carries
            // its own ORDER BY.
            if (!this.Entity.SoloFattureDaIncassare)
            {
                // Any payment-date bound sorts by COGPrimeNoteRiferimenti.DataIva. Otherwise rows
                // sort by the original document date, and a set EscludiIncassiPagamenti is also
                // passed as DataFine.
                if (!DBHelper.IsNullDate(this.Entity.DataIncassoDa) || !DBHelper.IsNullDate(this.Entity.DataIncassoA))
                    list.Add(new DataParameter("OrdinaPer", DataType.String, "COGPrimeNoteRiferimenti.DataIva"));
                else
                {
                    list.Add(new DataParameter("OrdinaPer", DataType.String, "TestaDocOriginale.DataDocumento"));
                    if (!DBHelper.IsNullDate(this.Entity.EscludiIncassiPagamenti))
                    {
                        list.Add(new DataParameter("DataFine", DataType.Date, this.Entity.EscludiIncassiPagamenti));
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Builds generic record filters only when SoloFattureDaIncassare is false. In the other
        /// mode the same conditions are written into the temporary-table SQL instead, so this
        /// returns just the base selections.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters list = base.GetRecordSelections();

            if (!this.Entity.SoloFattureDaIncassare)
            {
                // In this mode the register type is always filtered, matched against
                // COGCausaliContabili.TipoRegIVA.
                list.Add(new DataParameter("TipoRegIVA", "TipoRegIVA", "COGCausaliContabili", DataType.Int, Operator.Equal, this.Entity.TipoRegistroIva));

                //Data documento
                if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa) && !DBHelper.IsNullDate(this.Entity.DataDocumentoA))
                {
                    // With both bounds set, one Between filter is added whose two-date list holds
                    // the start first, then the end.
                    List<DateTime> dates = new List<DateTime>();
                    dates.Clear();
                    dates.Add(this.Entity.DataDocumentoDa);
                    dates.Add(this.Entity.DataDocumentoA);
                    list.Add(new DataParameter("DataDocumento", "DataDocumento", "TestaDocOriginale", DataType.Date, Operator.Between, dates));
                }
                else
                {
                    // At most one bound is set here, so this adds a single GreatEqual or LessEqual
                    // filter, or nothing when both are null dates; each shape uses its own
                    // parameter name.
                    if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa))
                        list.Add(new DataParameter("DataDocumentoDa", "DataDocumento", "TestaDocOriginale", DataType.Date, Operator.GreatEqual, this.Entity.DataDocumentoDa));
                    if (!DBHelper.IsNullDate(this.Entity.DataDocumentoA))
                        list.Add(new DataParameter("DataDocumentoA", "DataDocumento", "TestaDocOriginale", DataType.Date, Operator.LessEqual, this.Entity.DataDocumentoA));
                }

                //Incassi /Pagamenti
                if (!DBHelper.IsNullDate(this.Entity.DataIncassoDa) && !DBHelper.IsNullDate(this.Entity.DataIncassoA))
                {
                    List<DateTime> dates = new List<DateTime>();
                    dates.Clear();
                    dates.Add(this.Entity.DataIncassoDa);
                    dates.Add(this.Entity.DataIncassoA);
                    // Payment bounds filter the DataIva of the matched COGPrimeNoteRiferimenti
                    // rows, not a date on the document header.
                    list.Add(new DataParameter("DataIva", "DataIva", "COGPrimeNoteRiferimenti", DataType.Date, Operator.Between, dates));
                }
                else
                {
                    if (!DBHelper.IsNullDate(this.Entity.DataIncassoDa))
                        list.Add(new DataParameter("DataIvaDa", "DataIva", "COGPrimeNoteRiferimenti", DataType.Date, Operator.GreatEqual, this.Entity.DataIncassoDa));
                    if (!DBHelper.IsNullDate(this.Entity.DataIncassoA))
                        list.Add(new DataParameter("DataIvaA", "DataIva", "COGPrimeNoteRiferimenti", DataType.Date, Operator.LessEqual, this.Entity.DataIncassoA));
                }

                //Data Registrazione
                if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(this.Entity.DataRegistrazioneA))
                {
                    List<DateTime> dates = new List<DateTime>();
                    dates.Clear();
                    dates.Add(this.Entity.DataRegistrazioneDa);
                    dates.Add(this.Entity.DataRegistrazioneA);
                    // Registration dates apply to TestaDocOriginale.DataRegistrazione with the
                    // same Between or one-sided rule.
                    list.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "TestaDocOriginale", DataType.Date, Operator.Between, dates));
                }
                else
                {
                    if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa))
                        list.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", "TestaDocOriginale", DataType.Date, Operator.GreatEqual, this.Entity.DataRegistrazioneDa));
                    if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneA))
                        list.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", "TestaDocOriginale", DataType.Date, Operator.LessEqual, this.Entity.DataRegistrazioneA));
                }

                // CodAttivita is matched on COGNumerazioniIva and SezionaleIva on the document
                // header; empty strings add no filter.
                if (!string.IsNullOrEmpty(this.Entity.CodAttivita))
                    list.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, this.Entity.CodAttivita));

                if (!string.IsNullOrEmpty(this.Entity.SezionaleIva))
                    list.Add(new DataParameter("SezionaleIva", "SezionaleIva", "TestaDocOriginale", DataType.String, Operator.Equal, this.Entity.SezionaleIva));
            }
            return list;
        }


        /// <summary>
        /// Adds SQL parameters to the caller's collection and registers the temporary report table
        /// only in unpaid-only mode; the fill lambda captures that same parameters variable.
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> list = base.GetLocations(parameters);

            // All seven parameters are added even for null dates or empty codes.
            // CreaTabellaTemporanea references @dataIva only when EscludiIncassiPagamenti is set,
            // and the date pairs and @CodAttivita only under their matching tests.
            parameters.Add(new DataParameter("@dataIva", DataType.Date, this.Entity.EscludiIncassiPagamenti));
            parameters.Add(new DataParameter("@tipoRegistro", DataType.Int, this.Entity.TipoRegistroIva));
            parameters.Add(new DataParameter("@dataDa", DataType.Date, this.Entity.DataDocumentoDa));
            parameters.Add(new DataParameter("@dataA", DataType.Date, this.Entity.DataDocumentoA));
            parameters.Add(new DataParameter("@dataRegistrazioneDa", DataType.Date, this.Entity.DataRegistrazioneDa));
            parameters.Add(new DataParameter("@dataRegistrazioneA", DataType.Date, this.Entity.DataRegistrazioneA));
            parameters.Add(new DataParameter("@CodAttivita", DataType.String, this.Entity.CodAttivita));

            if (this.Entity.SoloFattureDaIncassare)
            {
                // @SezionaleIva is added only here, which matches CreaTabellaTemporanea being
                // reached only through this branch.
                parameters.Add(new DataParameter("@SezionaleIva", DataType.String, this.Entity.SezionaleIva));

                // The fill action runs later, when FillReportTable is invoked. Only then is the
                // temporary table created and updated and the INSERT executed with these
                // parameters. The INSERT also references @UserName and @ItemName, which this
                // method does not add.
                list.Add(new Location()
                {
                    ReportTable = "_RPTTMPIvaInSosp",
                    FillReportTable = () =>
                    {
                        DataDBFactory.DBCreate().ExecuteCommand(GetSqlTabellaTemporanea(parameters).ToString(), parameters);
                    }
                });
            }

            return list;
        }

        /// <summary>
        /// Order matters: the table must exist before the UPDATE, and the INSERT reads the
        /// IndetraibilePag and IndetraibileTotale values the UPDATE writes, which are zero right
        /// after creation. The UPDATE runs at once; only the INSERT text is returned.
        /// </summary>
        private string GetSqlTabellaTemporanea(DataParameters parameters)
        {

            TempTable temporanea = CreaTabellaTemporanea(parameters);

            AggiornaImportiTabellaTemporanea(temporanea);

            return GetSqlFillReportTable(temporanea);
        }

        /// <summary>
        /// Collapses temporary rows, one per document and matched reference, into one row per
        /// group. Header amounts repeat on every reference row, so MAX takes them once while SUM
        /// adds the payments. Example: ImponibileDoc 100 and ImpostaDoc 22, with two payments each
        /// of ImponibilePag 25 and ImpostaPag 5.5, give ImponibileDaPagare 50, ImpostaDaPagare 11
        /// and TotaleDaPagare 61. IdPrimaNota and OriginaleSplit are grouped too, so entries that
        /// share party, date and number stay separate.
        /// </summary>
        private string GetSqlFillReportTable(TempTable temporanea)
        {
            StringBuilder script = new StringBuilder();
            script.Clear();
            script.AppendFormat(@"INSERT INTO _RPTTMPIvaInSosp (IdAnagrafica, DataDocumento, NumeroDocumento, ImponibileDoc, ImpostaDoc, TotaleDoc,
                                                            ImponibilePag, ImpostaPag, TotalePag, ImponibileDaPagare, ImpostaDaPagare, TotaleDaPagare, IndetraibilePag, IndetraibileDaPagare,
                                                            UserName, ItemName)
                                SELECT IdAnagrafica,
                                        DataDocumento, 
                                        NumeroDocumento, 
                                        ImponibileDoc = MAX(ImponibileDoc),
                                        ImpostaDoc = MAX(ImpostaDoc),
                                        TotaleDoc = MAX(TotaleDoc),
                                        ImponibilePag = SUM(ImponibilePag),
                                        Impostapag = SUM(ImpostaPag),
                                        TotalePag = SUM(TotalePag),
                                        ImponibileDaPagare = MAX(ImponibileDoc) - SUM(ImponibilePag),
                                        ImpostaDaPagare = MAX(ImpostaDoc) - SUM(ImpostaPag),
                                        TotaleDaPagare = ( MAX(ImponibileDoc) - SUM(ImponibilePag) ) + ( MAX(ImpostaDoc) - SUM(ImpostaPag) ),
                                        IndetraibilePag = SUM(IndetraibilePag), 
                                        IndetraibileDaPagare = MAX(IndetraibileTotale) - SUM(IndetraibilePag),
                                        @UserName, 
                                        @ItemName
                                FROM {0}
                                GROUP BY IdAnagrafica, 
                                        DataDocumento, 
                                        NumeroDocumento, 
                                        IdPrimaNota, OriginaleSplit ", temporanea.TableName);

            if ( Entity.VisualizzaSoloSplitPayment  ) {
                 // Split rows count as settled once everything but the tax is paid. Example:
                 // TotaleDoc 122, ImpostaDoc 22, TotalePag 100 gives 122 - 100 - 22 = 0, so the
                 // row is dropped. Only a nonzero remainder is kept here.
                 script.Append("HAVING MAX(TotaleDoc) - SUM(TotalePag) - MAX(ImpostaDoc) <> 0 ");
            }
            else {
                // Outside split-only mode, each group is tested by its own flag. Split groups
                // ignore the tax, as above. Other groups are kept while total minus paid is
                // nonzero: TotaleDoc 122 with TotalePag 122 drops the row, while TotalePag 61
                // keeps it. OriginaleSplit may appear bare in HAVING because it is a GROUP BY
                // column.
                script.Append(@"HAVING 
                                                                                                              ((OriginaleSplit = 1 AND MAX(TotaleDoc) - SUM(TotalePag) - MAX(ImpostaDoc) <> 0) OR
                                                                                                              (OriginaleSplit = 0 AND MAX(TotaleDoc) - SUM(TotalePag) <> 0)) ");
            }

            script.Append("ORDER BY DataDocumento, IdAnagrafica, NumeroDocumento ");

            return script.ToString();
        }

     

        /// <summary>
        /// Fills the non-deductible columns on every temporary row from the sum of
        /// COGPrimeNoteRIva.indetraibile for its IdPrimaNota, split by the paid share. Example: a
        /// sum of 10 with TotaleDoc 122 and TotalePag 61 gives IndetraibilePag 5 and
        /// IndetraibileDaPagare 5. A zero TotaleDoc sets both to 0, avoiding division by zero; a
        /// zero TotalePag gives 0 paid and the full sum still due. The script binds no parameters,
        /// only the table name.
        /// </summary>
        private void AggiornaImportiTabellaTemporanea(TempTable temporanea)
        {
            StringBuilder script = new StringBuilder();
            script.Clear();
            script.AppendFormat(@"UPDATE {0} SET
                                IndetraibileTotale = (Select SUM(indetraibile) from COGPrimeNoteRIva where IdPrimaNota = {0}.IdPrimaNota),
                                IndetraibilePag = CASE WHEN TotaleDoc = 0 THEN 0 
                                                                                                                              ELSE(
                                CASE WHEN TotalePag = 0 THEN 0 ELSE
                                (TotalePag/TotaleDoc * (Select SUM(indetraibile) from COGPrimeNoteRIva where IdPrimaNota = {0}.IdPrimaNota)) END) END,
                                IndetraibileDaPagare = CASE WHEN TotaleDoc = 0 THEN 0 
                                ELSE(
                                CASE WHEN TotalePag = 0 THEN (Select SUM(indetraibile) from COGPrimeNoteRIva where IdPrimaNota = {0}.IdPrimaNota) ELSE
                                ((Select SUM(indetraibile) from COGPrimeNoteRIva where IdPrimaNota = {0}.IdPrimaNota) - (TotalePag/TotaleDoc * (Select SUM(indetraibile) from COGPrimeNoteRIva where  IdPrimaNota = {0}.IdPrimaNota))) END)     END",temporanea.TableName);
            DataDBFactory.DBCreate().ExecuteCommand(script.ToString());
        }

        /// <summary>
        /// Writes one row per document header and matching reference into a new temporary table,
        /// with signed amounts, the paid portion of each and an OriginaleSplit flag. Being virtual,
        /// derived engines can replace this selection.
        /// </summary>
        protected virtual TempTable CreaTabellaTemporanea(DataParameters parameters)
        {
            FormatInfo format = Pellarex.Common.CurrentUserContext.Data(UserContext.Current);
            StringBuilder script = new StringBuilder();
            script.Append("SELECT TestaDocOriginale.IdPrimaNota, TestaDocOriginale.IdAnagrafica, TestaDocOriginale.DataDocumento, TestaDocOriginale.NumeroDocumento, ");
            // Every amount is multiplied by the causale's SegnoIVA, so document figures and paid
            // figures carry the same sign.
            script.Append("COGCausaliContabili.SegnoIVA*TestaDocOriginale.TotImponibileVB as ImponibileDoc,COGCausaliContabili.SegnoIVA*TestaDocOriginale.TotImpostaVB as ImpostaDoc, ");
            script.Append("COGCausaliContabili.SegnoIVA*TestaDocOriginale.TotDocumentoVB as TotaleDoc, ");
            // Paid taxable part. For register type 1 rows that pass the link test (IdLink set, no
            // reverse charge, intra or self-invoice), the paid amount is scaled by TotImponibileVB
            // over TotDocumentoVB minus TotImpostaVB; for example, paid 50, imponibile 100, total
            // 122 and tax 22 give 50. Other rows use paid minus reference tax, such as 61 - 11 =
            // 50, except that a reference with tax but no paid amount counts as 0.
            script.Append(@"ImponibilePag = CASE WHEN TestaDocOriginale.TipoRegIva = 1 
					                        THEN CASE WHEN(IdLink <> 0 AND ReverseCharge = 0 AND Intra = 0 AND GeneraAutofattura = 0) 
						                        THEN (COGCausaliContabili.SegnoIVA * IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB, 0) * 100 / (TestaDocOriginale.TotDocumentoVB - TestaDocOriginale.TotImpostaVB)) * TestaDocOriginale.TotImponibileVB / 100
						                        ELSE
						                        CASE WHEN IsNull(COGPrimeNoteRiferimenti.ImpostaVB,0) <> 0 AND IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0) = 0 
							                        THEN 0 
						                        ELSE
						                        COGCausaliContabili.SegnoIVA* IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0) -COGCausaliContabili.SegnoIVA * IsNull(COGPrimeNoteRiferimenti.ImpostaVB, 0) 
						                        END 
					                        END
				                          ELSE 
				                            CASE WHEN IsNull(COGPrimeNoteRiferimenti.ImpostaVB,0) <> 0 AND IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0) = 0 
					                             THEN 0 
					                        ELSE
				                            COGCausaliContabili.SegnoIVA* IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0) -COGCausaliContabili.SegnoIVA * IsNull(COGPrimeNoteRiferimenti.ImpostaVB, 0) 
				                            END
				                        END,");
            // Paid tax is 0 for register type 1 rows passing the same link test; otherwise it is
            // the signed reference tax, and a missing reference gives 0 through IsNull.
            script.Append("ImpostaPag = CASE WHEN TestaDocOriginale.TipoRegIva = 1 THEN CASE WHEN (IdLink <> 0 AND ReverseCharge = 0 AND Intra = 0 AND GeneraAutofattura = 0) THEN 0 ");
            script.Append("ELSE COGCausaliContabili.SegnoIVA*IsNull(COGPrimeNoteRiferimenti.ImpostaVB,0) END ");
            script.Append("ELSE COGCausaliContabili.SegnoIVA*IsNull(COGPrimeNoteRiferimenti.ImpostaVB,0) END, ");
            script.Append("TotalePag =  COGCausaliContabili.SegnoIVA*IsNull(COGPrimeNoteRiferimenti.ImportopagatoVB,0), ");
            // The Indetraibile columns start as zero MONEY, so the table has typed columns for the
            // later UPDATE to fill.
            script.Append("IndetraibilePag = CAST(0 AS MONEY), ");
            script.Append("IndetraibileDaPagare = CAST(0 AS MONEY), ");
            script.Append("IndetraibileTotale = CAST(0 AS MONEY), ");
            // OriginaleSplit repeats the link test without checking TipoRegIva; the report HAVING
            // uses it to decide whether the tax is left out of the remainder.
            script.Append("OriginaleSplit = CASE WHEN (IdLink <> 0 AND ReverseCharge = 0 AND Intra = 0 AND GeneraAutofattura = 0) THEN 1 ELSE 0 END ");
            script.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            script.Append("FROM COGPrimeNoteTeste as TestaDocOriginale ");
            script.Append("LEFT OUTER JOIN COGCausaliContabili ON (TestaDocOriginale.CodCausale = COGCausaliContabili.CodCausale) ");
            // The cutoff on DataIva sits in the ON clause, so references after @dataIva drop out
            // of the join while the document still appears, with NULL reference columns, as
            // unpaid.
            script.Append("LEFT OUTER JOIN COGPrimeNoteRiferimenti ON (TestaDocOriginale.IdPrimaNota = COGPrimeNoteRiferimenti.IdLinkPrimaNota ");
            if (!DBHelper.IsNullDate(Entity.EscludiIncassiPagamenti))
            {
                script.Append("AND COGPrimeNoteRiferimenti.DataIva <= @dataIva ");
            }
            script.Append(") LEFT OUTER JOIN COGNumerazioniIva ON (TestaDocOriginale.TipoRegIva = COGNumerazioniIva.TiporegIva AND TestaDocOriginale.SezionaleIva = COGNumerazioniIva.SezionaleIva) ");
            script.Append("WHERE ");
            // Only headers whose own DataIva is NULL are taken. The causale conditions in WHERE
            // also drop headers without a matching COGCausaliContabili row, because NULL never
            // equals @tipoRegistro.
            script.Append("TestaDocOriginale.DataIva is NULL AND ");
            script.Append("COGCausaliContabili.TipoRegIVA = @tipoRegistro AND CogCausaliContabili.Operazione <> 0 ");
            // These date filters mirror GetRecordSelections and use the parameters GetLocations
            // added.
            if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa) && !DBHelper.IsNullDate(this.Entity.DataDocumentoA))
            {
                script.Append("AND TestaDocOriginale.DataDocumento BETWEEN @dataDa AND @dataA ");
            }
            else
            {
                if (!DBHelper.IsNullDate(this.Entity.DataDocumentoDa))
                    script.Append("AND TestaDocOriginale.DataDocumento >= @dataDa ");
                if (!DBHelper.IsNullDate(this.Entity.DataDocumentoA))
                    script.Append("AND TestaDocOriginale.DataDocumento <= @dataA ");
            }

            if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(this.Entity.DataRegistrazioneA))
            {
                script.Append("AND TestaDocOriginale.DataRegistrazione BETWEEN @dataRegistrazioneDa AND @dataRegistrazioneA ");
            }
            else
            {
                if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneDa))
                    script.Append("AND TestaDocOriginale.DataRegistrazione >= @dataRegistrazioneDa ");
                if (!DBHelper.IsNullDate(this.Entity.DataRegistrazioneA))
                    script.Append("AND TestaDocOriginale.DataRegistrazione <= @dataRegistrazioneA ");
            }

            // A row is kept either when no reference matched (both ids null or 0, an unpaid
            // document) or when the reference has both ids and a non-empty DataIva.
            script.Append("AND ((IsNull(COGPrimeNoteRiferimenti.IdPrimaNota,0) = 0 AND IsNull(COGPrimeNoteRiferimenti.IdLinkPrimaNota,0) = 0) ");
            script.Append("OR (IsNull(COGPrimeNoteRiferimenti.IdPrimaNota,0) <> 0 AND IsNull(COGPrimeNoteRiferimenti.IdLinkPrimaNota,0) <> 0 ");
            script.Append("AND IsNull(COGPrimeNoteRiferimenti.DataIva,'') <> '' ");
            script.Append(")) ");

            // Split-payment numbering and ordinary numbering are reported separately, as chosen by
            // VisualizzaSoloSplitPayment; a header with no COGNumerazioniIva row fails both tests.
            if (Entity.VisualizzaSoloSplitPayment)
                script.Append("AND COGNumerazioniIva.SplitPayment <> 0 ");
            else
                script.Append("AND COGNumerazioniIva.SplitPayment = 0 ");

            // The numbering year must equal the year of the payment DataIva when something was
            // paid, or the year of the document date when nothing was, so rows joined to another
            // year's numbering are dropped. Provisional headers are excluded.
            script.Append("AND ((COGNumerazioniIva.Anno = YEAR(COGPrimeNoteRiferimenti.DataIva) AND ISNULL(COGPrimeNoteRiferimenti.ImportoPagatoVB, 0) <> 0) OR (COGNumerazioniIva.Anno = YEAR(TestaDocOriginale.DataDocumento) ");
            script.Append("AND ISNULL(COGPrimeNoteRiferimenti.ImportoPagatoVB, 0) = 0)) AND TestaDocOriginale.Provvisoria = 0 ");
            // The optional filters use @SezionaleIva and @CodAttivita, both added by GetLocations
            // before the fill step runs.
            if (!string.IsNullOrEmpty(this.Entity.SezionaleIva))
              script.Append("AND TestaDocOriginale.SezionaleIva = @SezionaleIva ");
            if (!string.IsNullOrEmpty(this.Entity.CodAttivita))
                script.Append("AND CodAttivita = @CodAttivita ");
            // CreateTempTable receives the script, whose INTO target is TempTablePlaceHolder,
            // along with the parameters, and returns the TempTable whose TableName the UPDATE and
            // INSERT use.
            return CreateTempTable<RiepilogoIvaSospEntity>("Temporanea", script.ToString(), parameters);
        }

        /// <summary>
        /// Copies the company's AttivitaSeparate setting into the entity's
        /// GestioneAttivitaSeparate; it writes through Entity, so mEntity must already be set.
        /// </summary>
        private void InizializzaValori()
        {
            Pellarex.Common.ParametriAziendaContabili parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.GestioneAttivitaSeparate = parametriAzienda.AttivitaSeparate;
        }
    }
}
