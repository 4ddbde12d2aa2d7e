/*
 * Builds the parameterised SQL queries that pick customer-order heads and rows for the document
 * importer. Each method starts from three SQL fragments produced by the base builders and appends
 * filters driven by the settings on Entity. GetTmpTableTeste yields the head query. The
 * two-argument GetTmpTableRighe yields the rows of heads already chosen, and the ref overload
 * yields a flat row list across orders. CreaTestaRigheImportatore binds a head query and a row
 * query into a one-to-many temp table. Every query method fills its own DataParameters, whose
 * names must match the placeholders it appends, and hands back SQL, parameters and a temp-table
 * name together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    public class ImportatoreORDClienti : ImportatoreDataLayerBase
    {
        /// <summary>
        /// Protected, so instances can only be made by derived classes or by this class itself; the
        /// item name goes straight to the base constructor.
        /// </summary>
        protected ImportatoreORDClienti(String ItemName) : base(ItemName) { }

        /// <summary>
        /// Flat row query used when rows are chosen without first choosing heads; SQL, parameters
        /// and the name SoloRighe are written into paramSoloRighe.
        /// </summary>
        public override Pellarex.EstroAF.TempTable GetTmpTableRighe(Pellarex.EstroAF.TempTable tempTableRigheDocumento, ref ImportatoreTempTableParameter paramSoloRighe)
        {
            List<StringBuilder> lstStringBuilder = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            // The three fragments are joined in order 0, 1, 2, and only the third receives the
            // filters below; every appended clause starts with AND so it continues the condition
            // already in that fragment.
            lstStringBuilder = this.ComponiSQLRighe(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlRighe = lstStringBuilder[2];

            // Leaves out the document being edited, so it cannot import its own rows; with
            // IdDocumento 0 or less no exclusion is added.
            if (this.Entity.IdDocumento > 0)
            {
                sqlRighe.Append("AND T.IdDoc <> " + this.Entity.IdDocumento.ToString() + " ");
            }

            //Parametri StatoChiusura.
            parametriWhere.Add(new DataParameter("@StatoChiusura", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.StatoChiusuraDocumento.Chiuso));
            // Closed documents are skipped, and only issued documents are kept.
            sqlRighe.Append("AND StatoChiusura <> @StatoChiusura "); //Stato Chiusura.
            sqlRighe.Append("AND Emesso = 1 ");
            // Order-to-order import also accepts unregistered framework orders (OrdineQuadro = 1);
            // every other source/destination pair needs registered documents.
            if (this.Entity.Source == Pellarex.Enum.TipologiaDocumento.OrdineDaCliente && this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineDaCliente)
            {
                sqlRighe.Append("AND ((ATTProprieta.OrdineQuadro = 1 AND Registrato = 0) OR Registrato = 1) ");
            }
            else
            {
                sqlRighe.Append("AND Registrato = 1 ");
            }

            //Data evasione.
            if (!DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                // Rows due after the requested date are dropped. The row's DataPresConsegna is
                // used, falling back to DataPresConsegnaRichiesta, and a row with both null is
                // kept. For example, a row due two days after the limit is excluded, while a row
                // with no date at all passes.
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, this.Entity.DataPresuntaConsegna));

                //E' previsto che in alcuni punti il campo si chiami R.DataPresConsegna (ordini clienti),
                //R.DataPresConsegnaRichiesta (RDA/Buono fornire).
                sqlRighe.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                sqlRighe.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // A StatoOrdine of 0 means the order state is not filtered.
            if (this.Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", Pellarex.EstroAF.DataType.Int, this.Entity.StatoOrdine));
                sqlRighe.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            //Priorita.
            parametriWhere.Add(new DataParameter("@Priorita", Pellarex.EstroAF.DataType.Int, this.Entity.Priorita));
            // A null priority counts as 0, so Priorita 0 lets every order through. Priorita 2
            // keeps only orders at 2 or above and drops unprioritised ones.
            sqlRighe.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            // External production orders accept only aggregated bill-of-materials articles, and
            // bills whose Provenienza is EMS or Distinta are left out.
            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineProduzioneEsterno)
            {
                sqlRighe.Append("AND TipoArticoloProduzione = " + ((short)TipoArticoloProduzione.DistintaBaseAggregata).ToString() + " ");
                //Le distinte EMS non vengono gestite attraverso l'importatore.
                sqlRighe.Append("AND PRDDistintaTesta.Provenienza <> " + ((short)Pellarex.Enum.ProvenienzaProduttiva.EMS).ToString() + " ");
                sqlRighe.Append("AND PRDDistintaTesta.Provenienza <> " + ((short)Pellarex.Enum.ProvenienzaProduttiva.Distinta).ToString() + " ");
            }

            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.DDTEmissioneIndiretta)
            {
                // For a DDT destination, only ordinary or balance orders qualify, with a null
                // TipoOrdine read as 0 and so matching neither unless an enum value is 0.
                parametriWhere.Add(new DataParameter("@TipoOrdineOrdinario", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Ordinario));
                parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Saldo));
                sqlRighe.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdineOrdinario OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo) ");
            }

            // For invoice and receipt destinations, the OrdinarioSaldo setting widens the match to
            // prepaid and balance orders, while any other setting must equal TipoOrdine exactly;
            // both cases need SegueFattura non-zero. Destination falls into only one of the DDT or
            // invoice branches, so @TipoOrdineSaldo is never added twice.
            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaEmissioneIndiretta || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleEmissioneIndiretta)
            {
                if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.OrdinarioSaldo)
                {
                    parametriWhere.Add(new DataParameter("@TipoOrdinePrepagato", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Prepagato));
                    parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Saldo));
                    sqlRighe.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo) ");
                }
                else
                {
                    parametriWhere.Add(new DataParameter("@TipoDocumentoPrepagati", Pellarex.EstroAF.DataType.Int, this.Entity.TipoDocumentoPrepagati));
                    sqlRighe.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                }
                sqlRighe.Append("AND T.SegueFattura <> 0 ");
            }

            // Supplier-order destinations skip suspended rows, with a null InSospensione counting
            // as not suspended.
            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineAFornitore || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineFornitoreDiretto)
            {
                sqlRighe.Append("AND ISNULL(InSospensione,0) = 0 ");
            }

            //Classe Ordine.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                // A blank or whitespace Numerazione leaves the order class unfiltered.
                parametriWhere.Add(new DataParameter("@CodClasseOrdine", Pellarex.EstroAF.DataType.String, this.Entity.Numerazione));
                sqlRighe.Append("AND T.CodClasse = @CodClasseOrdine ");
            }
            //Tipologie di Fatturazione.
            if (!string.IsNullOrWhiteSpace(this.Entity.TipologieFatturazione))
            {
                // An explicit billing type takes precedence. Without one, DDT destinations and
                // invoice/receipt destinations each admit billing types whose
                // TipologiaDocumentoFatturazione is null or 0, plus one further code (3 or 4
                // respectively). Other destinations get no billing-type filter.
                parametriWhere.Add(new DataParameter("@TipologieFatturazione", Pellarex.EstroAF.DataType.String, this.Entity.TipologieFatturazione));
                sqlRighe.Append("AND T.CodTipologiaFat = @TipologieFatturazione ");
            }
            else if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.DDTEmissioneIndiretta)
            {
                sqlRighe.Append("AND (ISNULL(TF.TipologiaDocumentoFatturazione,0) = 0 ");
                sqlRighe.Append("OR TF.TipologiaDocumentoFatturazione = 3) ");
            }
            else if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaEmissioneIndiretta || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleEmissioneIndiretta)
            {
                sqlRighe.Append("AND (ISNULL(TF.TipologiaDocumentoFatturazione,0) = 0 ");
                sqlRighe.Append("OR TF.TipologiaDocumentoFatturazione = 4) ");
            }
            parametriWhere.Add(new DataParameter("@SituazionePagamento", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoSituazionePagamentoOrdini.SospesoOEsauritoPagamento));
            // Applied in every case: orders whose payment situation is SospesoOEsauritoPagamento
            // are excluded.
            sqlRighe.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");
            //Se sto cercando righe da emissione diretta DDT o emissione diretta FT e non voglio che un ordine venga mescolato con
            //altri occorre rispettare la fatturazione per destinazioni.
            if (this.Entity.Source == Pellarex.Enum.TipologiaDocumento.OrdineDaCliente || this.Entity.Source == Pellarex.Enum.TipologiaDocumento.DDTEmesso)
            {
                // Billing by destination is enforced only when all three hold: an invoice
                // destination, destination management on, and a non-zero billing registry id. Then
                // only orders whose C.IdAnagraficaRiferimento equals that id remain.
                if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaEmissioneIndiretta && this.Entity.AbilitaGestioneDestini && this.Entity.IdAnagraficaFatturazione != 0)
                {
                    parametriWhere.Add(new DataParameter("@IdAnagraficaFatturazione", Pellarex.EstroAF.DataType.Int, this.Entity.IdAnagraficaFatturazione));
                    sqlRighe.Append("AND C.IdAnagraficaRiferimento = @IdAnagraficaFatturazione ");
                }
            }
            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineProduzioneEsterno)
            {
                // Keeps only rows with no entry in TmpTableLink, tested on both link columns, so
                // rows already linked are not offered again for external production.
                sqlRighe.Append("AND TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null ");
            }

            // ORDER BY has to follow every filter, since no condition can be appended after it.
            sqlRighe.Append("ORDER BY ");

            // OrdinaPerDocumento groups rows by document, newest first. Otherwise rows of
            // different orders are interleaved by priority and earliest delivery date. In both
            // cases R.NrRiga is the last key, so the rows of one document keep their sequence.
            if (this.Entity.OrdinaPerDocumento)
            {
                sqlRighe.Append("T.DataDocumento DESC, T.NumeroDocumento DESC, Priorita DESC, ");
                sqlRighe.Append("DataPresConsegna ASC, ");
            }
            else
            {
                sqlRighe.Append("Priorita DESC, ");
                sqlRighe.Append("DataPresConsegna ASC, T.DataDocumento DESC, ");
                sqlRighe.Append("T.NumeroDocumento DESC, ");
            }

            sqlRighe.Append("R.NrRiga ASC ");

            // The query reaches the caller through the ref parameter whether or not a temp table
            // is built below.
            paramSoloRighe.SqlQuery = lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString();
            paramSoloRighe.ParametriWhere = parametriWhere;
            paramSoloRighe.TempTableName = "SoloRighe";

            Pellarex.EstroAF.TempTable retVal = null;

            // Only with mSoloStruttura set does the same query and parameter set build a
            // TestaRigaImportatoreORDCliente temp table; otherwise null is returned.
            if (this.mSoloStruttura)
            {
                retVal = this.CreateTempTable<TestaRigaImportatoreORDCliente>("SoloRighe",
                    lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString(), parametriWhere);
            }
            return retVal;
        }
        /// <summary>
        /// Pairs the head query and the row query into one temp table typed with the customer-order
        /// head and row classes, linked by propertyRelation.
        /// </summary>
        protected override Pellarex.EstroAF.TempTable1N CreaTestaRigheImportatore(String sqlQueryTesta, DataParameters parametriWhereTesta,
            String sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation)
        {
            return this.CreateTempTable1N<TestaImportatoreORDCliente, RigaImportatoreORDCliente>("TempTableTesteRighe", sqlQueryTesta, parametriWhereTesta, sqlQueryRighe, parametriWhereRighe, propertyRelation);
        }
        
        /// <summary>
        /// Row query restricted to heads already held in tempTableTeste, so the order-level filters
        /// are not repeated. Only the production filters, the delivery-date limit and row-number
        /// order are added, and the result is named Righe.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableRighe(Pellarex.EstroAF.TempTable tempTableTeste, Pellarex.EstroAF.TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> lstStringBuilder = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            lstStringBuilder = this.ComponiSQLRighe(tempTableTeste, tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlRighe = lstStringBuilder[2];

            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineProduzioneEsterno)
            {
                sqlRighe.Append("AND TipoArticoloProduzione = " + ((short)TipoArticoloProduzione.DistintaBaseAggregata).ToString() + " ");
                //Le distinte EMS non vengono gestite attraverso l'importatore.
                sqlRighe.Append("AND PRDDistintaTesta.Provenienza <> " + ((short)Pellarex.Enum.ProvenienzaProduttiva.EMS).ToString() + " ");
                sqlRighe.Append("AND PRDDistintaTesta.Provenienza <> " + ((short)Pellarex.Enum.ProvenienzaProduttiva.Distinta).ToString() + " ");

                // In this method the link exclusion sits inside the production branch together
                // with the article filters.
                sqlRighe.Append("AND TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null ");
            }
            //Data evasione.
            if (!DBHelper.IsNullDate(this.Entity.DataPresuntaConsegna))
            {
                parametriWhere.Add(new DataParameter("@DataEvasione", DataType.Date, this.Entity.DataPresuntaConsegna));

                //E' previsto che in alcuni punti il campo si chiami R.DataPresConsegna (ordini clienti),
                //R.DataPresConsegnaRichiesta (RDA/Buono fornire).
                sqlRighe.Append("AND (ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) Is Null ");
                sqlRighe.Append("OR ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) <= @DataEvasione) ");
            }

            // Rows return in their document sequence.
            sqlRighe.Append("ORDER BY R.NrRiga ASC ");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString();
            retVal.ParametriWhere = parametriWhere;
            retVal.TempTableName = "Righe";
            return retVal;
        }

        /// <summary>
        /// Head query with the same order-level filters as the flat row query; it only returns SQL
        /// and parameters under the name Teste and creates no table.
        /// </summary>
        public override ImportatoreTempTableParameter GetTmpTableTeste(Pellarex.EstroAF.TempTable tempTableRigheDocumento)
        {
            List<StringBuilder> lstStringBuilder = new List<StringBuilder>();
            DataParameters parametriWhere = new DataParameters();
            lstStringBuilder = this.ComponiSQLTeste(tempTableRigheDocumento, ref parametriWhere);

            StringBuilder sqlRighe = lstStringBuilder[2];

            if (this.Entity.IdDocumento > 0)
            {
                sqlRighe.Append("AND T.IdDoc <> " + this.Entity.IdDocumento.ToString() + " ");
            }

            //Parametri StatoChiusura.
            parametriWhere.Add(new DataParameter("@StatoChiusura", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.StatoChiusuraDocumento.Chiuso));
            sqlRighe.Append("AND StatoChiusura <> @StatoChiusura "); //Stato Chiusura.
            sqlRighe.Append("AND Emesso = 1 ");
            if (this.Entity.Source == Pellarex.Enum.TipologiaDocumento.OrdineDaCliente && this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineDaCliente)
            {
                sqlRighe.Append("AND ((ATTProprieta.OrdineQuadro = 1 AND Registrato = 0) OR Registrato = 1) ");
            }
            else
            {
                sqlRighe.Append("AND Registrato = 1 ");
            }
            // Unlike the flat row query, heads drop already-linked production rows only when
            // SoloRigheDaEvadere is false.
            if (!this.Entity.SoloRigheDaEvadere && this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineProduzioneEsterno)
            {
                sqlRighe.Append("AND TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null ");
            }

            if (this.Entity.StatoOrdine != 0)
            {
                parametriWhere.Add(new DataParameter("@StatoOrdine", Pellarex.EstroAF.DataType.Int, this.Entity.StatoOrdine));
                sqlRighe.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.DDTEmissioneIndiretta)
            {
                parametriWhere.Add(new DataParameter("@TipoOrdineOrdinario", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Ordinario));
                parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Saldo));
                sqlRighe.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdineOrdinario OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo) ");
            }

            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaEmissioneIndiretta || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleEmissioneIndiretta)
            {
                if (this.Entity.TipoDocumentoPrepagati == Pellarex.Enum.TipoOrdinePrepagati.OrdinarioSaldo)
                {
                    parametriWhere.Add(new DataParameter("@TipoOrdinePrepagato", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Prepagato));
                    parametriWhere.Add(new DataParameter("@TipoOrdineSaldo", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoOrdinePrepagati.Saldo));
                    sqlRighe.Append("AND (ISNULL(T.TipoOrdine,0) = @TipoOrdinePrepagato OR ISNULL(T.TipoOrdine,0) = @TipoOrdineSaldo) ");
                }
                else
                {
                    parametriWhere.Add(new DataParameter("@TipoDocumentoPrepagati", Pellarex.EstroAF.DataType.Int, this.Entity.TipoDocumentoPrepagati));
                    sqlRighe.Append("AND ISNULL(T.TipoOrdine,0) = @TipoDocumentoPrepagati ");
                }
                sqlRighe.Append("AND SegueFattura <> 0 ");
            }

            //Priorita.
            parametriWhere.Add(new DataParameter("@Priorita", Pellarex.EstroAF.DataType.Int, this.Entity.Priorita));
            sqlRighe.Append("AND ISNULL(T.Priorita,0) >= @Priorita ");

            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineProduzioneEsterno)
            {
                sqlRighe.Append("AND TipoArticoloProduzione = " + ((short)TipoArticoloProduzione.DistintaBaseAggregata).ToString() + " ");
                sqlRighe.Append("AND PRDDistintaTesta.Provenienza <> " + ((short)Pellarex.Enum.ProvenienzaProduttiva.EMS).ToString() + " ");
                sqlRighe.Append("AND PRDDistintaTesta.Provenienza <> " + ((short)Pellarex.Enum.ProvenienzaProduttiva.Distinta).ToString() + " ");
            }

            if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineAFornitore || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.OrdineFornitoreDiretto)
            {
                sqlRighe.Append("AND ISNULL(InSospensione,0) = 0 ");
            }

            //Classe Ordine.
            if (!string.IsNullOrWhiteSpace(this.Entity.Numerazione))
            {
                parametriWhere.Add(new DataParameter("@CodClasseOrdine", Pellarex.EstroAF.DataType.String, this.Entity.Numerazione));
                sqlRighe.Append("AND T.CodClasse = @CodClasseOrdine ");
            }
            //Tipologie di Fatturazione.
            if (!string.IsNullOrWhiteSpace(this.Entity.TipologieFatturazione))
            {
                parametriWhere.Add(new DataParameter("@TipologieFatturazione", Pellarex.EstroAF.DataType.String, this.Entity.TipologieFatturazione));
                sqlRighe.Append("AND T.CodTipologiaFat = @TipologieFatturazione ");
            }
            else if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.DDTEmissioneIndiretta)
            {
                sqlRighe.Append("AND (ISNULL(TF.TipologiaDocumentoFatturazione,0) = 0 ");
                sqlRighe.Append("OR TF.TipologiaDocumentoFatturazione = 3) ");
            }
            else if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaEmissioneIndiretta || this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.RicevutaFiscaleEmissioneIndiretta)
            {
                sqlRighe.Append("AND (ISNULL(TF.TipologiaDocumentoFatturazione,0) = 0 ");
                sqlRighe.Append("OR TF.TipologiaDocumentoFatturazione = 4) ");
            }
            parametriWhere.Add(new DataParameter("@SituazionePagamento", Pellarex.EstroAF.DataType.Int, Pellarex.Enum.TipoSituazionePagamentoOrdini.SospesoOEsauritoPagamento));
            sqlRighe.Append("AND T.SituazionePagOrdine <> @SituazionePagamento ");
            //Se sto cercando righe da emissione diretta DDT o emissione diretta FT e non voglio che un ordine venga mescolato con
            //altri occorre rispettare la fatturazione per destinazioni.
            if (this.Entity.Source == Pellarex.Enum.TipologiaDocumento.OrdineDaCliente || this.Entity.Source == Pellarex.Enum.TipologiaDocumento.DDTEmesso)
            {
                if (this.Entity.Destination == Pellarex.Enum.TipologiaDocumento.FatturaEmissioneIndiretta && this.Entity.AbilitaGestioneDestini && this.Entity.IdAnagraficaFatturazione != 0)
                {
                    parametriWhere.Add(new DataParameter("@IdAnagraficaFatturazione", Pellarex.EstroAF.DataType.Int, this.Entity.IdAnagraficaFatturazione));
                    sqlRighe.Append("AND C.IdAnagraficaRiferimento = @IdAnagraficaFatturazione ");
                }
            }

            // Heads are sorted by priority, then earliest DataEvasione, then newest document. This
            // is the last text of the query, so it needs no trailing space.
            sqlRighe.Append("ORDER BY Priorita DESC, ");
            sqlRighe.Append("DataEvasione ASC, DataDocumento DESC, ");
            sqlRighe.Append("NumeroDocumento DESC");

            ImportatoreTempTableParameter retVal = new ImportatoreTempTableParameter();
            retVal.SqlQuery = lstStringBuilder[0].ToString() + " " + lstStringBuilder[1].ToString() + " " + sqlRighe.ToString();
            retVal.ParametriWhere = parametriWhere;
            retVal.TempTableName = "Teste";
            return retVal;
        }
    }
}
