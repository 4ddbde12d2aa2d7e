/*
 * Rebuilds the movement details of a phase-advancement row from the production order it is linked
 * to, then hands the rebuilt list to the parent engine. Read skips the rebuild when the parameters
 * are read-only and otherwise calls LeggiDettagliOrdineProduzione first. That method loads the
 * order's details with one query and moves them onto the current document and row. It then carries
 * over quantities the caller already had for matching details. The parameter object is shared
 * state: its DettagliMovimentazione list is replaced in place before base.Read receives that same
 * object.
 */
#region ==========> Using <==========

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    /// <summary>
    /// Engine per la determinazione dei dettagli movimentazione
    /// per l'avanzamento fasi
    /// </summary>
    public class DettagliMovimentazioneAvanzamentoFasiEngine : DettagliMovimentazioneEngine
    {
        #region ==========> Constructor <==========

        /// <summary>
        /// Costruttore standard del motore del modale Dettagli Movimentazione
        /// </summary>
        /// <param name="itemName">Nome Item Property</param>
        protected DettagliMovimentazioneAvanzamentoFasiEngine(string itemName)
            : base(itemName) { }

        #endregion

        /// <summary>
        /// Metodo sovrascritto per la lettura del modal entity di Dettagli
        /// Movimentazione Avanzamento Fasi.
        /// Esegue una query per ottenere i dettagli di movimentazione dell'ordine di produzione
        /// di provenienza e poi sovrascrive il metodo padre che si occupa di gestire
        /// la tabella temporanea per la visualizzazione
        /// </summary>
        /// <param name="param">Parametro per la ricerca</param>
        /// <returns>Modal entity di Dettagli Movimentazione</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The parameter must be a ParametriDettagli; with any other type the cast yields null
            // and the property access on the next line throws.
            ParametriDettagli parametriDettagli = param as ParametriDettagli;

            // In read-only mode the details already in the parameters reach base.Read unchanged,
            // with no query and no quantity reset.
            if (!parametriDettagli.IsReadOnly)
            {
                LeggiDettagliOrdineProduzione(parametriDettagli);
            }

            // The base engine gets the same object whose DettagliMovimentazione list was just
            // replaced, so the rebuild must run before this call.
            mEntity = base.Read(param);

            return mEntity;
        }

        /// <summary>
        /// Loads the movement details of the linked production order, re-targets them to the
        /// current document and row, and resets or restores quantities. It finally replaces
        /// parametriDettagli.DettagliMovimentazione with the result.
        /// </summary>
        private void LeggiDettagliOrdineProduzione(ParametriDettagli parametriDettagli)
        {
            // The company flag AbilitaGestioneAttributiDettagli is read once and drives both the
            // attribute columns and the ATTL/ATTM joins, so the two blocks always appear together.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();
            StringBuilder sql = new StringBuilder();

            // The query filters on the linked document, IdDocumentoCollegato, not on IdDocumento;
            // the current document's ids are written onto the rows only after loading.
            dp.Add(new DataParameter("@IdDoc", DataType.Int, parametriDettagli.IdDocumentoCollegato));

            sql.Append("SELECT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            // Each CASE takes the lot value when IdLotto > 0, otherwise the serial value when
            // IdMatricola > 0, otherwise NULL. For example, IdLotto 5 with IdMatricola 0 yields
            // AL.Anno.
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            
            // This is the last fixed column and has no trailing comma, so the optional attribute
            // block starts with its own comma and its final column also has none before FROM.
            sql.Append("C.FlagQtaDisponibile ");

            // Every attribute follows the same lot-or-serial CASE rule, giving ten text, five
            // numeric, five date and ten boolean columns named to match the row properties.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sql.Append(",");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");

                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");

                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");

                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }

            sql.AppendFormat("FROM PRDDocTesteDettaglioMovimentazione DM ");

            // Inner joins keep only movement details that have a matching detail row and document
            // row; the row supplies the article code returned as Articolo.
            sql.AppendFormat("INNER JOIN PRDDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sql.AppendFormat("INNER JOIN PRDDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");

            // The outer joins keep details that have no lot, serial, coordinate or variant; their
            // descriptive columns come back NULL.
            sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");

            sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");

            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

            // The warehouse reason is joined through the detail row's Codcausale to supply
            // FlagQtaDisponibile.
            sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                // The attribute tables join on the lot and serial aliases, so attributes appear
                // only when the lot or serial itself was found.
                sql.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                sql.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }

            sql.Append("WHERE DM.IdDoc = @IdDoc ");

            // Nel caso di rilavorazione, pre-seleziono automaticamente dettagli di movimentazione in rilavoro
            if (parametriDettagli.Rilavorazione)
            {
                // In rework the filter applies to lots when the article is lot-managed, otherwise
                // to serials. Rows with no matching lot or serial have a NULL state and fail the
                // comparison with 2, so they are excluded.
                if (parametriDettagli.GestitoLotti)
                {
                    sql.Append("AND AL.StatoQualita = 2 ");
                }
                else
                {
                    sql.Append("AND AM.StatoQualita = 2 ");
                }
            }

            // Sorts by article, lot, serial, external serial, variants, coordinates, attribute,
            // job and sub-job. ISNULL substitutes a long run of Z for missing values, placing them
            // after values that sort before that filler.
            sql.Append("ORDER BY ");
            sql.Append("ISNULL(R.CodArt,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AL.CodLotto,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricola,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricolaEsterna,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            sql.Append("ISNULL(V1.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V2.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V3.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V4.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V5.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'),");
            sql.Append("ISNULL(CX.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CY.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CZ.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CW.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            sql.Append("ISNULL(DM.Attributo,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodSottoCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ') ");

            db.ExecuteCommand(sql.ToString(), dp);

            // The loaded rows are new objects, separate from the ones already held in
            // parametriDettagli.DettagliMovimentazione.
            List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneOrdineProduzione = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), dp);

            foreach (RigaDettaglioMovimentazioneBase dettaglio in dettagliMovimentazioneOrdineProduzione)
            {
                // Each loaded row is moved from the production order onto the current document and
                // row, so the saved details belong to the phase advancement.
                dettaglio.IdDocumento = parametriDettagli.IdDocumento;
                dettaglio.IdRiga = parametriDettagli.IdRiga;

                // Azzero le quantit3 se non in rilavorazione
                if (!parametriDettagli.Rilavorazione)
                {
                    // Outside rework every detail starts at zero quantity; only those matched in
                    // the next loop get a quantity back.
                    dettaglio.QtaDettaglio = 0;
                    dettaglio.QtaDettaglioBase = 0;
                }
            }

            // Carries quantities from the details already held by the caller onto the loaded ones.
            // The match uses lot, serial, five variants and four coordinates but not attribute or
            // job, and takes only the first match. Example: a held detail with IdLotto 7 and
            // quantity 3 sets quantity 3 on the first loaded row with IdLotto 7 and identical
            // variants and coordinates.
            foreach (var dettParam in parametriDettagli.DettagliMovimentazione)
            {
                RigaDettaglioMovimentazioneBase dettaglioPrecedente = dettagliMovimentazioneOrdineProduzione.Where(
                    a => a.IdLotto == dettParam.IdLotto
                        && a.IdMatricola == dettParam.IdMatricola
                        && a.IdVariante1 == dettParam.IdVariante1
                        && a.IdVariante2 == dettParam.IdVariante2
                        && a.IdVariante3 == dettParam.IdVariante3
                        && a.IdVariante4 == dettParam.IdVariante4
                        && a.IdVariante5 == dettParam.IdVariante5
                        && a.IdCoordinataX == dettParam.IdCoordinataX
                        && a.IdCoordinataY == dettParam.IdCoordinataY
                        && a.IdCoordinataW == dettParam.IdCoordinataW
                        && a.IdCoordinataZ == dettParam.IdCoordinataZ).FirstOrDefault();

                // A held detail with no matching loaded row transfers nothing, and its quantity is
                // dropped when the list is cleared below.
                if (dettaglioPrecedente != null)
                {
                    dettaglioPrecedente.QtaDettaglio = dettParam.QtaDettaglio;
                    dettaglioPrecedente.QtaDettaglioBase = dettParam.QtaDettaglioBase;
                    if (parametriDettagli.Rilavorazione)
                    {
                        // In rework only matched rows are flagged; unmatched rows keep the
                        // quantities read from the order.
                        dettaglioPrecedente.Rilavorazione = true;
                    }
                }
            }

            // Rimuovo eventuali dettagli fittizi
            dettagliMovimentazioneOrdineProduzione.RemoveAll(a => a.IsDettaglioFittizio);

            // Lascio solo i dettagli di movimentazione provenienti dai dettagli dell'ordine di produzione
            parametriDettagli.DettagliMovimentazione.Clear();
            // The final list holds only the order's rows that are not fictitious, each carrying a
            // restored quantity, a zero quantity or, in rework, the quantity loaded from the
            // order.
            parametriDettagli.DettagliMovimentazione.AddRange(dettagliMovimentazioneOrdineProduzione);
        }
    }
}
