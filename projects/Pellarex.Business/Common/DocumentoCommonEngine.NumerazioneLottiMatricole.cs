/*
 * Checks the numbering of lots and serial numbers for document rows that load them automatically,
 * and loads a document's stock movement details when it is opened for editing.
 * CheckNumeroProgressivoAnagraficaDettaglio walks the rows and reads each numbering class's last
 * used number through GetNumerazioneLottiMatricole. It keeps a running counter per detail type,
 * class and year in a local list, so rows sharing a class add up; it only adds warnings and writes
 * nothing. ImpostaDocumentoInNuovo and ImpostaDocumentoInModifica copy a company setting onto the
 * entity. The latter also runs one SQL query over the entity's movement, detail and row tables and
 * hands the result, plus the fulfilment details, to the entity. The last two methods send checking
 * and updating of source-document detail quantities through one shared core routine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Data;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {

        /// <summary>
        /// Adds one warning for each automatically loaded lot or serial row whose next progressive
        /// number would have more digits than its numbering class allows; the document and the
        /// database are not changed.
        /// </summary>
        protected void CheckNumeroProgressivoAnagraficaDettaglio(MessageList messageList)
        {
            // && binds tighter than ||, so any active-cycle document is checked. A warehouse
            // document is checked only when it is not a stock correction and its warehouse reason
            // has a positive sign.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.Magazzino && Entity.TipoDocumento != TipologiaDocumento.CorrettivoGiacenze && Entity.CausaleMagazzinoEDI.SegnoCausale == Segno.Positivo)
            {
                // Running counters for this check, one entry per detail type, numbering class and
                // year. Each starts from the stored value and grows by each row's count, so the
                // database is read once per key within one call.
                List<RigaNumerazioniLottiMatricole> listaNum = new List<RigaNumerazioniLottiMatricole>();
                // Only rows that are not deleted and have lots or serials with automatic loading
                // take part.
                foreach (RigaDocumentoBase riga in Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => (a.GestitoLotti && a.LottiCaricoAutomatico || a.GestitoMatricole && a.MatricoleCaricoAutomatico) && a.State != EntityState.Deleted))
                {

                    // se si tratta di Riga rif. Evasione il numero progressivo va aumentato da dove è stato interrotto
                    int qta = Entity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == Entity.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == 1 && a.IdLotto == 0 && a.IdMatricola == 0).ToList().Count;
                    // The count above takes the row's first-level movement details, belonging to a
                    // new document or to this one, that have neither a lot nor a serial yet; it is
                    // the amount each counter below is advanced by.
                    DataTable dtNum = new DataTable();
                    DateTime data;

                    // The year for per-year numbering comes from the document date, falling back
                    // to the registration date when the document date is empty.
                    if (!DBHelper.IsNullDate(Entity.DataDocumento))
                    {
                        data = Entity.DataDocumento;
                    }
                    else
                    {
                        data = Entity.DataRegistrazione;
                    }

                    // anno stays 0 for classes numbered without a year, so all such counters of a
                    // class share the key with year 0; lunghezza is the allowed digit count of the
                    // progressive.
                    int anno = 0;
                    int numeroNext = 0;
                    short lunghezza = 0;
                    RigaNumerazioniLottiMatricole rigaLettura;
                    if (riga.GestitoLotti)
                    {
                        // The class settings give the digit length and whether numbering restarts
                        // each year.
                        ClasseNumerazioneLotti classeNumerazioneLotti = base.AlbeTor.GetClasseNumerazioneLotti(riga.ClasseNumerazioneLotti);
                        lunghezza = (short)classeNumerazioneLotti.LunghezzaNumeroProgressivo;
                        if (classeNumerazioneLotti.NumerazionePerAnno)
                        {
                            anno = data.Year;
                        }
                        // Looks for a counter already built by an earlier row with the same type,
                        // class and year.
                        rigaLettura = listaNum.FirstOrDefault(a => a.TipoDettaglio == TipoDettaglio.Lotti && a.ClasseNumerazione == riga.ClasseNumerazioneLotti && a.Anno == anno);
                        // la riga non è presente in lista, significa che và letta dal db e aggiunta
                        if (rigaLettura == null)
                        {
                            // First row for this key: read the stored last number. An empty table
                            // (article without lots, or class not loaded automatically) makes
                            // counting start from zero.
                            dtNum = GetNumerazioneLottiMatricole<ParametriLotti>(riga.Articolo, classeNumerazioneLotti.NumerazionePerAnno, anno);
                            if (dtNum.Rows.Count > 0)
                            {
                                // Example: stored UltimoNumero 120 and qta 5 give numeroNext 125,
                                // which is cached as the new last number for later rows.
                                numeroNext = DataTableHelper.GetField<int>(dtNum.Rows[0], "UltimoNumero") + qta;
                            }
                            else
                            {
                                numeroNext = qta;
                            }
                            rigaLettura = new RigaNumerazioniLottiMatricole();
                            rigaLettura.TipoDettaglio = TipoDettaglio.Lotti;
                            rigaLettura.ClasseNumerazione = riga.ClasseNumerazioneLotti;
                            rigaLettura.Anno = anno;
                            rigaLettura.UltimoNumero = numeroNext;
                            listaNum.Add(rigaLettura);
                        }
                        else
                        {
                            // A later row with the same key continues from the cached counter: 125
                            // plus qta 3 gives 128, and the cache is updated so the next row goes
                            // on from there.
                            numeroNext = rigaLettura.UltimoNumero + qta;
                            rigaLettura.UltimoNumero = numeroNext;
                        }
                    }
                    // Same steps for serial numbers. When a row has both lots and serials, this
                    // branch runs second and overwrites numeroNext and lunghezza, so the length
                    // check below uses the serial values.
                    if (riga.GestitoMatricole)
                    {
                        ClasseNumerazioneMatricole classeNumerazioneMatricole = base.AlbeTor.GetClasseNumerazioneMatricole(riga.ClasseNumerazioneMatricole);
                        lunghezza = (short)classeNumerazioneMatricole.LunghezzaNumeroProgressivo;
                        if (classeNumerazioneMatricole.NumerazionePerAnno)
                        {
                            anno = data.Year;
                        }
                        rigaLettura = listaNum.FirstOrDefault(a => a.TipoDettaglio == TipoDettaglio.Matricole && a.ClasseNumerazione == riga.ClasseNumerazioneMatricole && a.Anno == anno);
                        // la riga non è presente in lista, significa che và letta dal db e aggiunta
                        if (rigaLettura == null)
                        {
                            // Same reading as for lots, against the serial numbering table.
                            dtNum = GetNumerazioneLottiMatricole<ParametriMatricole>(riga.Articolo, classeNumerazioneMatricole.NumerazionePerAnno, anno);
                            if (dtNum.Rows.Count > 0)
                            {
                                numeroNext = DataTableHelper.GetField<int>(dtNum.Rows[0], "UltimoNumero") + qta;
                            }
                            else
                            {
                                numeroNext = qta;
                            }
                            rigaLettura = new RigaNumerazioniLottiMatricole();
                            rigaLettura.TipoDettaglio = TipoDettaglio.Matricole;
                            rigaLettura.ClasseNumerazione = riga.ClasseNumerazioneMatricole;
                            rigaLettura.Anno = anno;
                            rigaLettura.UltimoNumero = numeroNext;
                            listaNum.Add(rigaLettura);
                        }
                        else
                        {
                            numeroNext = rigaLettura.UltimoNumero + qta;
                            rigaLettura.UltimoNumero = numeroNext;
                        }
                    }

                    // Compares decimal digit counts: with lunghezza 4, 9999 passes while 10000 has
                    // five digits and raises the warning.
                    if (numeroNext.ToString().Length > lunghezza)
                    {
                        // Warning with code -1; the placeholders take the row number and the
                        // article code.
                        messageList.Add(new MessageItem("Riga: {0} - Per l'articolo {1} con dettagli a carico automatico si supererebbe il valore massimo del progressivo.", -1, MessageType.Warning, new string[] { riga.NumeroRiga.ToString(), riga.Articolo }));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the numbering rows for the article's lot or serial class, chosen by T. It
        /// returns an empty table when the article does not manage that detail type or its class
        /// does not load automatically. The caller reads UltimoNumero from the first row only.
        /// </summary>
        private DataTable GetNumerazioneLottiMatricole<T>(string articolo, bool numerazionePerAnno, int anno) where T : ParametriLottiMatricoleBase
        {
            string nomeTabella = string.Empty;
            string classeNumerazione = string.Empty;
            StringBuilder sb = new StringBuilder();
            var db = DataDBFactory.DBCreate();
            var par = new DataParameters();
            DataTable dt = new DataTable();
            var prodotto = base.AlbeTor.GetProdottiArticoli(articolo);

            // T decides the detail type. If T derives from both parameter classes, Matricole wins
            // because it is tested last; if from neither, the enum's default value is kept.
            Enum.TipoDettaglio tipoDettaglio = default(Enum.TipoDettaglio);
            if (typeof(ParametriLotti).IsAssignableFrom(typeof(T)))
            {
                tipoDettaglio = Enum.TipoDettaglio.Lotti;
            }
            if (typeof(ParametriMatricole).IsAssignableFrom(typeof(T)))
            {
                tipoDettaglio = Enum.TipoDettaglio.Matricole;
            }

            //se l'articolo non è di tipo corretto non gestisco la numerazione e ritorno un dataTable vuoto
            if (tipoDettaglio == Enum.TipoDettaglio.Lotti && !prodotto.GestitoLotti) return new DataTable();
            if (tipoDettaglio == Enum.TipoDettaglio.Matricole && !prodotto.GestitoMatricole) return new DataTable();

            // Table name and class come from the article's product data, not from the class on the
            // caller's row.
            switch (tipoDettaglio)
            {
                case TipoDettaglio.Lotti:
                    nomeTabella = "MAGNumerazioniLotti";
                    classeNumerazione = prodotto.ClasseNumerazioneLotti;
                    break;
                case TipoDettaglio.Matricole:
                    nomeTabella = "MAGNumerazioniMatricole";
                    classeNumerazione = prodotto.ClasseNumerazioneMatricole;
                    break;
            }

            // Parameters of the class; their Classe value, not classeNumerazione, is what the
            // query filters on.
            var parametri = base.AlbeTor.GetParametriLottiMatricole<T>(tipoDettaglio, classeNumerazione);
            // Se l'articolo non è a carico automatico
            if (!parametri.CaricoAutomatico)
                return new DataTable();

            sb.Clear();
            // Per-year classes also filter by year. The table name is one of two constants, while
            // values go through parameters.
            if (numerazionePerAnno)
            {
                sb.AppendFormat("SELECT * FROM {0} WHERE CodClasse = @Classe AND Anno = @Anno", nomeTabella);
            }
            else
            {
                sb.AppendFormat("SELECT * FROM {0} WHERE CodClasse = @Classe", nomeTabella);
            }

            par.Add(new DataParameter("Classe", DataType.String, parametri.Classe));
            // Anno is added in both cases; the query without a year simply does not reference it.
            par.Add(new DataParameter("Anno", DataType.Int, anno));

            // Fills dt with all columns; it stays empty when no numbering row exists yet, which
            // the caller treats as last number zero.
            db.ExecuteRead(dt, sb.ToString(), par);

            return dt;
        }

        /// <summary>
        /// Empty hook for a row's weights and packages; derived engines may override it, and the
        /// base version does nothing.
        /// </summary>
        protected virtual void ImpostaPesiColliArticolo(RigaDocumentoBase riga, ProdottiPesiColliResult prodottiPesiColliResult)
        {

        }

        /// <summary>
        /// On a new document, only the company setting ModificaQtaRigaQtaDettagli is copied onto
        /// the entity; applicaDefault has no effect in this base version.
        /// </summary>
        protected virtual void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            var parametriAzienda = base.AlbeTor.GetParametriAzienda();
            Entity.ModificaQtaRigaQtaDettagli = parametriAzienda.ModificaQtaRigaQtaDettagli;
        }

        /// <summary>
        /// Copies the same company setting, then reloads every stock movement detail of the
        /// document with the codes and descriptions shown on the rows, replacing the entity's
        /// detail lists.
        /// </summary>
        protected virtual void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            var parametriAzienda = base.AlbeTor.GetParametriAzienda();
            Entity.ModificaQtaRigaQtaDettagli = parametriAzienda.ModificaQtaRigaQtaDettagli;
            var db = DataDBFactory.DBCreate();
            var par = new DataParameters();
            StringBuilder sb = new StringBuilder();

            // The document id is the only value parameter. Table names and the key column come
            // from the entity, so the same query serves each document table set.
            par.Add(new DataParameter("@IdDoc", Pellarex.EstroAF.DataType.Int, Entity.IdDocumento));
            sb.Append("SELECT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            // Each lot-or-serial field is one shared column. When IdLotto > 0 the lot's value is
            // taken, otherwise the serial's when IdMatricola > 0, otherwise NULL.
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            sb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sb.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            // For this document type the flag is the first non-zero of the reason's available,
            // stock and incoming flags; other types read the available flag as it is.
            if (Entity.TipoDocumento == TipologiaDocumento.LavorazioneEsterna_PL)
            {
                sb.Append(@"CASE WHEN C.FlagQtaDisponibile <> 0 THEN C.FlagQtaDisponibile 
					                  ELSE CASE WHEN C.FlagQtaGiacenza <> 0 THEN C.FlagQtaGiacenza
								      ELSE C.FlagQtaEntrata
							      END
		                      END AS FlagQtaDisponibile ");
            }
            else
            {
                // No trailing comma here. FlagQtaDisponibile closes the column list unless the
                // attribute block follows, which opens with its own comma and ends without one, so
                // FROM always follows a well-formed list.
                sb.Append("C.FlagQtaDisponibile ");
            }
            // These attribute columns need the ATTL and ATTM joins added under the same condition
            // further down; both blocks must change together.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sb.Append(",");
                // Aggiunti alla select i campi attributi
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }
            // Movement details are joined to their detail row and document row by document key,
            // row id and detail number. The inner joins drop movement details with no matching
            // detail or row.
            sb.AppendFormat("FROM {0} DM ", Entity.TableNameDettagliMovimentazione);
            sb.AppendFormat("INNER JOIN {0} DR ON DM.IdDoc = DR.{1} AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ", Entity.TableNameDettagliRighe, Entity.Pk);
            sb.AppendFormat("INNER JOIN {0} R ON DR.{1} = R.{1} AND DR.IdRiga = R.IdRiga ", Entity.TableNameRighe, Entity.Pk);
            // Left joins keep details without lot, serial, coordinates, variants or warehouse
            // reason, leaving those columns NULL.
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                sb.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                sb.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            // Restricts the load to this document's movement details.
            sb.Append("WHERE DM.IdDoc = @IdDoc ");
            // NULLs are replaced by a long run of Z so missing values sort after present ones.
            // Details end up grouped by article, lot, serial, variants, coordinates, attribute and
            // job.
            sb.Append("ORDER BY ISNULL(R.CodArt,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AL.CodLotto,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricola,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(AM.CodMatricolaEsterna,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            sb.Append("ISNULL(V1.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V2.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V3.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V4.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(V5.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'),");
            sb.Append("ISNULL(CX.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CY.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CZ.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(CW.Descrizione,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ");
            sb.Append("ISNULL(DM.Attributo,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ'), ISNULL(DM.CodSottoCommessa,'ZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZZ') ");
            db.ExecuteCommand(sb.ToString(), par);
            // The rows are mapped to RigaDettaglioMovimentazioneBase objects that replace the
            // entity's movement details. The fulfilment details are then read separately by
            // document id.
            Entity.SetDettagliMovimentazione(db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sb.ToString(), par));
            Entity.SetDettaglioEvasione(ReadDettaglioEvasione(Entity.IdDocumento));
        }

        /// <summary>
        /// Runs the shared core with flag false on a new connection, adding its messages to the
        /// caller's list.
        /// </summary>
        private void CheckQtaDettagliDocumentoOrigine(MessageList msgList)
        {
            var db = DataDBFactory.DBCreate();
            AggiornaQtaDettagliDocumentoOrigineCore(db, false, msgList);
        }

        /// <summary>
        /// Runs the shared core with flag true on the caller's connection. Its messages go to a
        /// fresh list that is never returned, so the caller sees none of them.
        /// </summary>
        private void AggiornaQtaDettagliDocumentoOrigine(DataDB db)
        {
            AggiornaQtaDettagliDocumentoOrigineCore(db, true, new MessageList());
        }

    }
}
