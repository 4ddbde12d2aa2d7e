/*
 * Turns the footers and shipping-service rows of one or more source documents into the footer of a
 * destination document, and records the outcome of a transformation in temporary result tables.
 * The footer method reads the source footer, copies its flags and addresses, and merges charges,
 * weights, discounts and surcharges across every source document linked to the same relation id.
 * The temporary-table methods must run before AddDocumentoNonCreato, which writes into whichever
 * result pair they created. The Check methods run queries over the simulation and selection tables
 * and return a warning MessageItem that blocks the step, or null when it may go on.
 */
using System;
using System.Collections.Generic;
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Data;
using System.Text;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Pellarex.Operativi
{
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        #region Funzioni di utilita'

        /// <summary>
        /// Gathers the shipping-service rows of every source document linked to idDocRelationInfo,
        /// appends them to the source header, then rebuilds the destination's service rows as
        /// copies of them.
        /// </summary>
        protected virtual void CompilaRigheServiziTrasporto(Pellarex.Common.DocumentMorphingEntity documentMorphingEntity, Pellarex.Operativi.DocumentoOperativoEntity entityDestinazione, Pellarex.Operativi.DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo)
        {
            StringBuilder stringBuilder = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            // The first SELECT keeps non-mergeable services (Accorpabile = 0) one result row per
            // source row. A source document with no service rows yields nothing, because the WHERE
            // on RT.Accorpabile excludes the NULLs the LEFT JOIN would produce.
            stringBuilder.Append("SELECT RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, DescrizioneServizio = TRAServiziSpedizione.Descrizione ");
            stringBuilder.AppendFormat("FROM {0} T ", ((AbstractPagedData)documentMorphingEntity.TabelleLinkEvasioneDocumenti).TableName);

            stringBuilder.Append("LEFT JOIN {C} RT ON T.IdDoc = RT.IdDoc ");
            stringBuilder.Append("LEFT JOIN TRAServiziSpedizione ON RT.IdServizio = TRAServiziSpedizione.IdServizio ");
            stringBuilder.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo AND RT.Accorpabile = 0 ");

            // UNION ALL keeps duplicates, so two identical non-mergeable services from two
            // documents both survive as two rows.
            stringBuilder.Append("UNION ALL ");

            stringBuilder.Append("SELECT RT.CodServizio, RT.CostoAtteso,  RT.IdServizio, RT.Gratuito, RT.Accorpabile, DescrizioneServizio = TRAServiziSpedizione.Descrizione ");
            stringBuilder.AppendFormat("FROM {0} T ", ((AbstractPagedData)documentMorphingEntity.TabelleLinkEvasioneDocumenti).TableName);

            stringBuilder.Append("LEFT JOIN {C} RT ON T.IdDoc = RT.IdDoc ");
            stringBuilder.Append("LEFT JOIN TRAServiziSpedizione ON RT.IdServizio = TRAServiziSpedizione.IdServizio ");
            stringBuilder.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo AND RT.Accorpabile = 1 ");
            // Grouping on every selected column collapses identical mergeable services into one
            // row. Example: two documents each carrying service 7 at cost 15 yield one row; the
            // same service at costs 15 and 18 yields two rows.
            stringBuilder.Append("GROUP BY RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, TRAServiziSpedizione.Descrizione ");

            // Both {C} placeholders are replaced at once. Only the CicloAttivo family reads the
            // ATT table; every other family, including PuntoCassa, reads the PAS table.
            stringBuilder.Replace("{C}", Common.UtilityGestionale.TipoFamiglia(documentMorphingEntity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRigheServiziTrasporto" : "PASDocRigheServiziTrasporto");

            DataTable righeServizieTrasporto = new DataTable();
            db.ExecuteRead(righeServizieTrasporto, stringBuilder.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));

            // Each result row becomes a new row on the source header, added to whatever rows it
            // already held.
            foreach (DataRow rigaServizioDocumento in righeServizieTrasporto.Rows)
            {
                //Compila testa sorgente
                RigaDocumentoServizioTrasporto rigaServizioTrasporto = testaSorgenteEntity.RigheServiziTrasporto.CreateRow();
                // The row is added to the collection before its fields are filled.
                testaSorgenteEntity.RigheServiziTrasporto.Add(rigaServizioTrasporto);

                List<string> listaCampiDaSaltare = new List<string>(new string[] { "IdDoc", "IdRiga", "NrRiga" });
                // Identity and numbering columns are skipped. The position argument is the row's
                // 1-based index in the result, so the third result row gets 3.
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaServizioTrasporto, rigaServizioDocumento, righeServizieTrasporto.Rows.IndexOf(rigaServizioDocumento) + 1, listaCampiDaSaltare);
            }

            // Compila testa destinazione
            entityDestinazione.EliminaRigheServiziTrasporto();
            // The destination rows are cleared first, so repeated calls do not accumulate. Then
            // one copy is made for every row now on the source header, including rows it held
            // before this call.
            foreach (RigaDocumentoServizioTrasporto rigaServizioTrasporto in testaSorgenteEntity.RigheServiziTrasporto)
            {
                RigaDocumentoServizioTrasporto rigaServizioTrasportoDestinazione = entityDestinazione.RigheServiziTrasporto.CreateRow();
                entityDestinazione.RigheServiziTrasporto.Add(rigaServizioTrasportoDestinazione);

                // The destination row keeps its own document id, row id and row number; all other
                // fields come from the source row.
                List<string> campiDaSaltare = new List<string>(new string[] { "IdDocumento", "IdRiga", "NumeroRiga" });
                EntityMapper.Copy(rigaServizioTrasporto, rigaServizioTrasportoDestinazione, campiDaSaltare);
            }
        }

        /// <summary>
        /// Passes the transport data of the source footer on to the transport sheet of the
        /// destination. Does nothing here: only engines whose documents have a transport sheet
        /// override it.
        /// </summary>
        protected virtual void CompilaCodaSchedaTrasporto(Pellarex.Operativi.DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
        {
        }

        /// <summary>
        /// Fills the destination footer from the source document named by rigaSimulazione's IdDoc.
        /// When a link table exists, it replaces charges and totals with sums over all linked
        /// source documents. It then copies addresses, extension fields and notes, and hands off to
        /// the transport sheet for active-cycle destinations.
        /// </summary>
        protected virtual void CompilaCodaDestinazione(Pellarex.Operativi.DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
        {
            var stringBuilder = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            //Carica i dati presenti nella coda documento del documento sorgente
            stringBuilder.Append("SELECT * FROM {C} ");
            stringBuilder.Append("WHERE IdDoc = @IdDoc");
            // Here CicloAttivo and PuntoCassa origins both read ATTDocCoda; every other family
            // reads PASDocCoda.
            stringBuilder.Replace("{C}", Common.UtilityGestionale.TipoFamiglia(((Pellarex.Common.DocumentMorphingEntity)this.Entity).TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo
                                            || Common.UtilityGestionale.TipoFamiglia(((Pellarex.Common.DocumentMorphingEntity)this.Entity).TipoDocumentoOrigine) == TipoFamigliaDocumento.PuntoCassa
                    ? "ATTDocCoda"
                    : "PASDocCoda");
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, Pellarex.EstroAF.DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDoc")));
            // The source footer is loaded into the entity the caller passed, so the caller sees
            // these values after the method returns.
            db.ExecuteRead(codaSorgenteEntity, stringBuilder.ToString(), parameters);

            //Compila testa destinazione
            entityDestinazione.CodaDocumento.AddebitaSpeseSpedizione = codaSorgenteEntity.AddebitaSpeseSpedizione;
            // These flags and manual values are copied as-is from the single source footer. Sconto
            // and Maggiorazione may be reset to zero further down.
            entityDestinazione.CodaDocumento.UsaCategorieCostoTrasporto = codaSorgenteEntity.UsaCategorieCostoTrasporto;
            entityDestinazione.CodaDocumento.AddebitaSpeseIncasso = codaSorgenteEntity.AddebitaSpeseIncasso;
            entityDestinazione.CodaDocumento.SpeseIncasso =
                codaSorgenteEntity.SpeseIncasso;
            entityDestinazione.CodaDocumento.AddebitaBolli = codaSorgenteEntity.AddebitaBolli;
            entityDestinazione.CodaDocumento.Sconto = codaSorgenteEntity.Sconto;
            entityDestinazione.CodaDocumento.Maggiorazione = codaSorgenteEntity.Maggiorazione;
            entityDestinazione.CodaDocumento.SpeseSpedizioneManuali = codaSorgenteEntity.SpeseSpedizioneManuali;

            // Tariff type and network are carried over only when the logistics module is licensed;
            // otherwise the destination keeps its own values.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Logistica))
            {
                entityDestinazione.CodaDocumento.TipologiaTariffario = codaSorgenteEntity.TipologiaTariffario;
                entityDestinazione.CodaDocumento.Network = codaSorgenteEntity.Network;
            }

            // Without a link table, the merged totals are skipped and the destination keeps only
            // the per-field copies made above.
            if (Entity.TabelleLinkEvasioneDocumenti != null)
            {
                DataTable totaliSpeseSaccatura = new DataTable();
                stringBuilder.Clear();

                stringBuilder.Append("SELECT TotaleSpedizione = SUM(TMP.SpeseSped), TotaleImballo = SUM(TMP.SpeseImballo), TotaleAccessorie =SUM(TMP.SpeseAcc), TotaleVarie =SUM(TMP.SpeseVarie) ");
                stringBuilder.Append(", TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                stringBuilder.Append(", TotaleImportoSconto = SUM(TMP.TotImpSconto), TotaleImportoMaggiorazione = SUM(TMP.TotImpoMagg), TotalePercSconto = SUM(TMP.TotPercSconto), TotalePercMagg = SUM(TMP.TotPercMagg) ");
                // The inner query first reduces each source document to one row using MAX over its
                // footer, so a document that appears in several link rows is counted once.
                // Example: document 10 with SpeseSped 12 in three link rows and document 11 with 8
                // in one give an inner 12 and 8, and a total of 20, not 44.
                stringBuilder.Append("FROM (");
                stringBuilder.Append("SELECT SpeseSped = MAX(C.SpeseSped), SpeseImballo = MAX(C.SpeseImballo), SpeseAcc = MAX(C.SpeseAcc),  SpeseVarie = MAX(C.SpeseVarie) ");
                stringBuilder.Append(", TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                stringBuilder.Append(", TotImpSconto = MAX(C.ImportoSconto), TotImpoMagg = MAX(C.ImportoMagg), TotPercSconto =  MAX(C.PercSconto), TotPercMagg = MAX(C.PercMagg) ");

                stringBuilder.AppendFormat("FROM {0} L ", ((AbstractPagedData)Entity.TabelleLinkEvasioneDocumenti).TableName);
                stringBuilder.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ",
                    Common.UtilityGestionale.TipoFamiglia(((Pellarex.Common.DocumentMorphingEntity)this.Entity).TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo
                                            || Common.UtilityGestionale.TipoFamiglia(((Pellarex.Common.DocumentMorphingEntity)this.Entity).TipoDocumentoOrigine) == TipoFamigliaDocumento.PuntoCassa
                            ? "ATTDocCoda"
                            : "PASDocCoda");
                stringBuilder.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                // The outer query sums those per-document rows into a single row of totals.
                stringBuilder.Append("GROUP BY L.IdDoc) TMP");

                DataParameters dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, Pellarex.EstroAF.DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDocRelationInfo")));
                db.ExecuteRead(totaliSpeseSaccatura, stringBuilder.ToString(), dataParameters);

                // Charges, discount amounts and surcharge amounts are overwritten with the totals
                // over all linked documents.
                if (totaliSpeseSaccatura.Rows.Count > 0)
                {
                    entityDestinazione.CodaDocumento.SpeseSpedizione = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleSpedizione");
                    entityDestinazione.CodaDocumento.SpeseImballo = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleImballo");
                    entityDestinazione.CodaDocumento.SpeseAccessorie = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleAccessorie");
                    entityDestinazione.CodaDocumento.SpeseVarie = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleVarie");
                    entityDestinazione.CodaDocumento.ImportoSconto = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleImportoSconto");
                    entityDestinazione.CodaDocumento.ImportoMaggiorazione = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleImportoMaggiorazione");

                    // The per-document percentages are re-read only when at least one linked
                    // document has a non-zero discount or surcharge percentage.
                    if (Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotalePercSconto") != 0
                        || Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotalePercMagg") != 0)
                    {
                        DataTable percSocntoMaggTable = new DataTable();
                        stringBuilder.Clear();
                        stringBuilder.Append("SELECT PercSconto, PercMagg ");
                        // This query is not grouped, so a document with several link rows appears
                        // several times. Repeats carry the same value and do not change the
                        // comparison below.
                        stringBuilder.AppendFormat("FROM {0} L ", ((AbstractPagedData)Entity.TabelleLinkEvasioneDocumenti).TableName);
                        stringBuilder.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ",
                                                            Common.UtilityGestionale.TipoFamiglia(((Pellarex.Common.DocumentMorphingEntity)this.Entity).TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo
                                                            || Common.UtilityGestionale.TipoFamiglia(((Pellarex.Common.DocumentMorphingEntity)this.Entity).TipoDocumentoOrigine) == TipoFamigliaDocumento.PuntoCassa
                                            ? "ATTDocCoda"
                                            : "PASDocCoda");
                        stringBuilder.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");


                        DataParameters parameter = new DataParameters();
                        parameter.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, Pellarex.EstroAF.DataTableHelper.GetField<Int32>(rigaSimulazione, "IdDocRelationInfo")));
                        db.ExecuteRead(percSocntoMaggTable, stringBuilder.ToString(), parameter);

                        if (totaliSpeseSaccatura.Rows.Count > 0)
                        {
                            decimal percSconto = 0;
                            decimal percMagg = 0;
                            bool diversoSconto = false;
                            bool diversoMagg = false;

                            // Decides whether all source documents share one discount percentage
                            // and one surcharge percentage. The first value read becomes the
                            // reference. After that, any different value, zero included, marks
                            // the set as mixed and stops further checks. Example: 5, 5 keeps it;
                            // 0, 5 or 5, 0 or 5, 10 marks it mixed.
                            foreach (DataRow rigaSac in percSocntoMaggTable.Rows)
                            {
                                if (!diversoSconto)
                                {
                                    if (rigaSac == percSocntoMaggTable.Rows[0])
                                    {
                                        percSconto = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(rigaSac, "PercSconto");
                                    }
                                    else
                                    {
                                        diversoSconto = percSconto != Pellarex.EstroAF.DataTableHelper.GetField<decimal>(rigaSac, "PercSconto")
                                            ? true
                                            : false;
                                    }

                                }

                                if (!diversoMagg)
                                {
                                    if (rigaSac == percSocntoMaggTable.Rows[0])
                                    {
                                        percMagg = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(rigaSac, "PercMagg");
                                    }
                                    else
                                    {
                                        diversoMagg = percMagg != Pellarex.EstroAF.DataTableHelper.GetField<decimal>(rigaSac, "PercMagg")
                                            ? true
                                            : false;
                                    }
                                }
                            }

                            // When the percentages differ across documents, the merged footer
                            // takes 0. When they agree, it keeps the value read from the single
                            // source footer.
                            entityDestinazione.CodaDocumento.Sconto = diversoSconto ? 0 : codaSorgenteEntity.Sconto;
                            entityDestinazione.CodaDocumento.Maggiorazione = diversoMagg ? 0 : codaSorgenteEntity.Maggiorazione;
                        }
                    }

                    // The totals for packages, weights and cubage are summed only when the source
                    // footer does not use automatic packing. Otherwise the destination keeps its
                    // current totals.
                    if (!codaSorgenteEntity.ImballaggioAutomatico)
                    {
                        entityDestinazione.CodaDocumento.TotaleNumeroColli = Pellarex.EstroAF.DataTableHelper.GetField<int>(totaliSpeseSaccatura.Rows[0], "TotaleNumColli");
                        entityDestinazione.CodaDocumento.TotalePesoNetto = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotalePesoNetto");
                        entityDestinazione.CodaDocumento.TotalePesoLordo = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotalePesoLordo");
                        entityDestinazione.CodaDocumento.TotaleCubaggio = Pellarex.EstroAF.DataTableHelper.GetField<decimal>(totaliSpeseSaccatura.Rows[0], "TotaleCubaggio");
                    }
                }
            }

            // Invoice and shipping addresses always come from the single source footer, never from
            // the merged documents.
            entityDestinazione.CodaDocumento.IndirizzoFattura = codaSorgenteEntity.IndirizzoFattura;
            entityDestinazione.CodaDocumento.RagioneSocialeSpedizione = codaSorgenteEntity.RagioneSocialeSpedizione;
            entityDestinazione.CodaDocumento.IndirizzoSpedizione = codaSorgenteEntity.IndirizzoSpedizione;
            entityDestinazione.CodaDocumento.CittaSpedizione = codaSorgenteEntity.CittaSpedizione;
            entityDestinazione.CodaDocumento.CapSpedizione = codaSorgenteEntity.CapSpedizione;
            entityDestinazione.CodaDocumento.ProvinciaSpedizione = codaSorgenteEntity.ProvinciaSpedizione;
            entityDestinazione.CodaDocumento.NazioneSpedizione = codaSorgenteEntity.NazioneSpedizione;

            // Extension fields are copied by name, and only where the destination defines a field
            // of the same name. Fields that exist only on the source are ignored.
            if (entityDestinazione.CodaDocumento.Extensions != null && codaSorgenteEntity.Extensions != null)
            {
                foreach (Pellarex.EstroAF.Core.FieldColumnInfo campo in codaSorgenteEntity.Extensions.Definitions)
                {
                    if (entityDestinazione.CodaDocumento.Extensions.Contains(campo.Name))
                        entityDestinazione.CodaDocumento.Extensions[campo.Name] = codaSorgenteEntity.Extensions[campo.Name];
                }
            }

            // Notes are read after every footer field has been set, with the same destination and
            // source footer.
            LeggiNoteDocumentiSorgente(entityDestinazione, codaSorgenteEntity);

            // i dati del trasporto vengono passati alla scheda trasporto solo per i documenti attivi
            // ma non per le note di credito
            if (Common.UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoDestinazione) == TipoFamigliaDocumento.CicloAttivo
                && this.Entity.TipoDocumentoDestinazione != TipologiaDocumento.NotaDiCreditoEmessa)
            {
                this.CompilaCodaSchedaTrasporto(entityDestinazione, codaSorgenteEntity);
            }
        }

        /// <summary>
        /// Creates a destination row of type R, copies the source row into it, and returns it typed
        /// as the base row class.
        /// </summary>
        protected virtual RigaDocumentoOperativo CreaRigaDocumento
            <R>(Pellarex.Operativi.DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, System.Collections.Generic.List<Int32> righeConsolidateDocumento, Int32 idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
        where R : RigaDocumentoOperativo, new()
        {
            // The row is created through the destination's collection for R and added before any
            // field is set.
            RigaDocumentoOperativo rigaDestinazione = (RigaDocumentoOperativo)RigheDocumentoExt.CreateRow(entityDestinazione.GetRigheDocumento<R>());
            entityDestinazione.GetRigheDocumento<R>().Add(rigaDestinazione);

            // Warehouse reason 1 is looked up from the source row's code and applied through the
            // destination entity before the field copy runs.
            CausaliMagazzino causale1 = AlbeTorCommon.GetCausaliMagazzino(base.AlbeTor, riga.Causale1);
            entityDestinazione.SetCausale1Magazzino(rigaDestinazione, causale1);

            // The field copy skips the names returned by GetListCampiDaEscludere, which derived
            // engines can change.
            EntityMapper.Copy(riga, rigaDestinazione, this.GetListCampiDaEscludere());

            // Marks the row as imported from a source document.
            rigaDestinazione.RigaImportata = true;

            // Runs last, after the row is fully filled, and links the movement detail to
            // idRigaElaborazione.
            AggiornaDettaglioMovimentazione(entityDestinazione, rigaDestinazione, riga, idRigaElaborazione);

            return rigaDestinazione;
        }

        /// <summary>
        /// Creates the header/detail pair of temporary tables for documents not created, either for
        /// the check list or for the negative outcome, depending on ListaControllo.
        /// </summary>
        protected void CreaTempTableDocNonCreati(DocumentMorphingEntity documentMorphingEntity)
        {
            // SELECT ... INTO with WHERE 0 = 1 creates an empty table with only the column shapes.
            // Master and detail are related on IdDocRelationInfo.
            string sqlMaster =
            string.Format("SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(80, '') AS RagioneSociale, CAST(0 As Smallint) As TipoDocumento INTO {0} WHERE 0 = 1", TempTablePlaceHolder);
            string sqlDetail = string.Format("SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(200, '') AS Errore, CAST(0 As Int) As TipoErrore INTO {0} WHERE 0 = 1", TempTablePlaceHolder);

            if (Entity.ListaControllo)
            {
                // A new table is made when none exists yet, or when a transformation id is set and
                // mTabelleEsitoDaCreare is still true. Resetting the flag means a second preview
                // in the same run reuses this table.
                if (documentMorphingEntity.ListaControlloNegativo == null || (documentMorphingEntity.IdTrasformazioneDocumenti > 0 && mTabelleEsitoDaCreare))
                {
                    documentMorphingEntity.ListaControlloNegativo = CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("ListaControlloNegativo", sqlMaster, sqlDetail,
                            new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));

                    // Impostalo a false, in caso di esecuzione di entrambe le anteprime (lista controllo e messaggi), cosi non creo la tabella due volte ma utilizzo quella gia creata nella prima.
                    mTabelleEsitoDaCreare = false;
                }
            }
            else
            {
                // Same rule as the check-list branch, but for the negative-outcome tables.
                if (documentMorphingEntity.EsitoNegativo == null || (documentMorphingEntity.IdTrasformazioneDocumenti > 0 && mTabelleEsitoDaCreare))
                {
                    documentMorphingEntity.EsitoNegativo = CreateTempTable1N<TestaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", sqlMaster, sqlDetail,
                           new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));

                    // Impostalo a false, in caso di esecuzione di entrambe le anteprime (lista controllo e messaggi), cosi non creo la tabella due volte ma utilizzo quella gia creata nella prima.
                    mTabelleEsitoDaCreare = false;
                }
            }
        }

        /// <summary>
        /// Creates the temporary table of created documents once; later calls reuse it while
        /// EsitoPositivo is not null.
        /// </summary>
        protected void CreaTempTableDocCreati(DocumentMorphingEntity documentMorphingEntity)
        {
            if (documentMorphingEntity.EsitoPositivo == null)
            {
                string sqlMaster = string.Format("SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDocumento, REPLICATE(40, '') AS RagioneSociale, REPLICATE(16, '') AS NumeroDocumento, CAST('' As DateTime) As DataDocumento, CAST('' As money) As TotaleDocumento, CAST(0 As Smallint) As TipoDocumento INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
                documentMorphingEntity.EsitoPositivo = CreateTempTable<TestaEsitoPositivo>("EsitoPositivo", sqlMaster);
            }
        }

        /// <summary>
        /// Metodo di inserimento testate e righe nelle tabelle dell'esito negativo.
        /// NB: il messaggio di risposta generica impostato in questo metodo deve essere sempre sostituito da quello piu verticalizzato. Non è ottimizzato, ma quello è il corretto.
        /// </summary>
        /// <param name="idDocRelationInfo"></param>
        /// <param name="ragioneSociale"></param>
        /// <param name="messageList"></param>
        protected void AddDocumentoNonCreato(int idDocRelationInfo, string ragioneSociale, MessageList messageList, DocumentMorphingEntity documentMorphingEntity, TipologiaDocumento tipoDocumento)
        {
            // Writes one header row for a document not created, then one detail row for each
            // message in messageList. The target pair, check list or negative outcome, is chosen
            // by documentMorphingEntity.ListaControllo.
            var tempDB = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameters.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            string nomeTabellaTeste = string.Empty;
            string nomeTabellaRighe = string.Empty;

            var sqlFields = "@idDocRelationInfo, @ragioneSociale, @tipoDocumento";
            // The chosen pair must already exist, normally created by CreaTempTableDocNonCreati,
            // because its table names are read here.
            if (documentMorphingEntity.ListaControllo)
            {
                nomeTabellaTeste = documentMorphingEntity.ListaControlloNegativo.Master.TableName;
                nomeTabellaRighe = documentMorphingEntity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                nomeTabellaTeste = documentMorphingEntity.EsitoNegativo.Master.TableName;
                nomeTabellaRighe = documentMorphingEntity.EsitoNegativo.Slave.TableName;
            }

            // Only the table name is concatenated into the SQL; all values go in as parameters.
            var sql = "INSERT INTO " + nomeTabellaTeste + " (IdDocRelationInfo, RagioneSociale, TipoDocumento) VALUES (" + sqlFields + ")";
            tempDB.ExecuteCommand(sql, parameters);

            // An empty message list leaves just the header row with no detail rows.
            foreach (var messageItem in messageList)
            {
                parameters = new DataParameters();
                parameters.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
                parameters.Add(new DataParameter("@errore", DataType.String, messageItem.Text));
                // The message type is stored as its Int16 value.
                parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(messageItem.Type)));

                sqlFields = "@idDocRelationInfo, @errore, @tipoErrore";
                sql = "INSERT INTO " + nomeTabellaRighe + " (IdDocRelationInfo, Errore, TipoErrore) VALUES (" + sqlFields + ")";
                tempDB.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Metodo che verifica se possiamo creare o meno i documenti in base al numero di righe che hanno.
        /// </summary>
        protected virtual MessageItem CheckNumeroRigheDocumento(AbstractWizardEntity entity)
        {
            // Counts the simulated rows of each destination document and returns a warning if any
            // document reaches 20000 rows. Example: 19999 rows passes; 20000 blocks.
            var tempDB = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            var sqlCommand = new StringBuilder();
            string msg = string.Empty;

            sqlCommand.Append("SELECT NumeroRighe = COUNT(IdDocRelationInfo) ");
            sqlCommand.AppendFormat("FROM {0} ", ((AbstractPagedData)this.Entity.Simulazione.Slave).TableName);
            sqlCommand.Append("GROUP BY IdDocRelationInfo ");

            tempDB.ExecuteRead(dt, sqlCommand.ToString());
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow riga in dt.Rows)
                {
                    // Every group is checked, but the message is the same for one or many
                    // oversized documents.
                    if (Pellarex.EstroAF.DataTableHelper.GetField<Int32>(riga, "NumeroRighe") >= 20000)
                        msg = "Non è possibile procedere, sono presenti documenti con più di 20000 righe.";
                }

                // With no oversized group, or an empty simulation table, the result is null, which
                // lets the step continue.
                if (!string.IsNullOrWhiteSpace(msg))
                {
                    return new MessageItem(msg,
                                     -1,
                                     MessageType.Warning);
                }

                return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Metodo che verifica se sono presenti documenti composti da sole righe di nota.
        /// </summary>
        protected virtual MessageItem CheckDocumentoSoleNote(AbstractWizardEntity entity)
        {
            // Finds destination documents whose rows all have TipoRiga 3, which the message calls
            // note rows.
            var tempDB = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            var sqlCommand = new StringBuilder();

            // INTERSECT matches a document's total row count with its count of TipoRiga 3 rows.
            // Example: (7, 4) against (7, 4) matches when all four rows are of that type; (7, 4)
            // against (7, 3) does not. A document with no such rows is absent from the second set.
            sqlCommand.Append("SELECT IdDocRelationInfo, COUNT(IdDocRelationInfo) ");
            sqlCommand.AppendFormat("FROM {0} ", ((AbstractPagedData)this.Entity.Simulazione.Slave).TableName);
            sqlCommand.Append("GROUP BY IdDocRelationInfo ");
            sqlCommand.Append("INTERSECT ");
            sqlCommand.Append("SELECT IdDocRelationInfo, COUNT(IdDocRelationInfo) ");
            sqlCommand.AppendFormat("FROM {0} ", ((AbstractPagedData)this.Entity.Simulazione.Slave).TableName);
            sqlCommand.Append("WHERE TipoRiga = 3 ");
            sqlCommand.Append("GROUP BY IdDocRelationInfo ");
            tempDB.ExecuteRead(dt, sqlCommand.ToString());

            // One matching document is enough to block the step.
            if (dt.Rows.Count > 0)
            {
                return new MessageItem("Non è possibile procedere, sono presenti documenti con sole righe di Nota.\n Modificare il Nr. Righe Massimo nel Documento nella fase di Impostazioni.",
                                 -1,
                                 MessageType.Warning);
            }
            else
                return null;
        }

        /// <summary>
        /// Metodo che verifica se sono state selezionate righe con quantità da evadere.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        protected virtual MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            //numero righe selezionate
            var tempDB = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            var sqlCommand = new StringBuilder();
            // Counts selected rows. In the branch below, the count is split into groups by
            // evadable quantity and row type.
            sqlCommand.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect ");

            // This condition must match the one before GROUP BY, so the extra columns are always
            // grouped. It holds for non-invoicing runs and for invoicing from customer order to
            // issued invoice.
            if (!this.Entity.IsFatturazione || (this.Entity.IsFatturazione && this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa))
            {
                //per PdC con escludi righe da evasione, così spunto tutte le righe 
                sqlCommand.Append(", QtaEvadibile, TipoRiga ");
            }

            // Rows with IsSelected equal to 0 are never counted.
            sqlCommand.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", this.Entity.TabellaSelezioni);

            // Without this grouping, the query returns a single row with the total count even when
            // nothing is selected.
            if (!this.Entity.IsFatturazione || (this.Entity.IsFatturazione && this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa))
            {
                //per PdC con escludi righe da evasione, così spunto tutte le righe 
                sqlCommand.Append("GROUP BY QtaEvadibile, TipoRiga ");
            }

            tempDB.ExecuteRead(dt, sqlCommand.ToString());

            if (dt.Rows.Count > 0)
            {
                // Only TotSelect of the first result row is tested. In the ungrouped query, that
                // row holds the total, and 0 means nothing was selected.
                if (Pellarex.EstroAF.DataTableHelper.GetField<Int32>(dt.Rows[0], "TotSelect") <= 0)
                    return new MessageItem("Per proseguire occorre selezionare almeno una riga",
                                     -1,
                                     MessageType.Warning);
                else
                {
                    // In invoicing runs, the zero-quantity check applies only to the
                    // customer-order-to-issued-invoice case; other invoicing runs pass here.
                    if (this.Entity.IsFatturazione)
                    {
                        if (this.Entity.TipoDocumentoOrigine == TipologiaDocumento.OrdineDaCliente && this.Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa)
                        {
                            // The filter runs in memory on the DataTable. Any selected group with
                            // evadable quantity at or below zero blocks the step, unless its
                            // TipoRiga is 3.
                            if (dt.Select("QtaEvadibile <= 0 AND TipoRiga <> 3").Count() > 0)
                                return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità in Evasione uguale a zero.",
                                           -1,
                                           MessageType.Warning);
                            else
                                return null;
                        }
                        else
                            return null;
                    }
                    else
                    {
                        // Non-invoicing runs always apply the zero-quantity check, with the same
                        // exemption for TipoRiga 3.
                        if (dt.Select("QtaEvadibile <= 0 AND TipoRiga <> 3").Count() > 0)
                            return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità in Evasione uguale a zero.",
                                       -1,
                                       MessageType.Warning);
                        else
                            return null;
                    }
                }
            }
            else
                return new MessageItem("Per proseguire occorre selezionare almeno una riga",
                                 -1,
                                 MessageType.Warning);
        }
        #endregion Funzioni di utilita'
    }
}
