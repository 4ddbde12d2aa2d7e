/*
 * Saves the lot and serial-number master records used by a document's stock-movement detail rows,
 * and clears a document's links when it is reused as a template. AggiungiAnagraficaDettaglio first
 * fills the rows through LeggiDatiAnagraficiDettagli. For each row it then finds or allocates an
 * IdLotto or IdMatricola, replaces placeholder codes, and rewrites the MAGAnagraficaLotti or
 * MAGAnagraficaMatricole row by deleting it and inserting it again. Values read from an existing
 * master row (insertion user and date, reference, quality state) go into the rewritten row, so
 * saving again keeps them. The row then goes to InserisciAttributi. The lot and serial branches
 * mirror each other, so a change to one usually needs the same change in the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System.Reflection;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : Pellarex.EstroAF.Engines.CardEngineBase
    {
        /// <summary>
        /// Writes one master record per detail row that carries a lot (when GestitoLotti) and one
        /// per row that carries a serial (when GestitoMatricole); a row with both gets both. It
        /// runs inside the caller's DataDB, so every statement shares that connection. Row objects
        /// are changed in place: IdLotto, IdMatricola, Lotto, Matricola and Precompilato may be set
        /// here and stay visible to the caller after the call. An empty list writes nothing.
        /// </summary>
        protected void AggiungiAnagraficaDettaglio(Pellarex.EstroAF.DataDB db, List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione, string articolo, bool GestitoLotti, bool LottiCaricoAutomatico, string ClasseNumerazioneLotti, bool GestitoMatricole, bool MatricoleCaricoAutomatico, string ClasseNumerazioneMatricole)
        {
            // These locals are declared once for the whole loop. Each branch assigns Utente,
            // DataInserimento and Riferimento on both paths of its existence check before using
            // them, so values from an earlier row are not reused.
            StringBuilder sql;
            DataParameters parameters;
            string Utente = "";
            DateTime DataInserimento = new DateTime();
            string Riferimento = "";

            #region Compilazione valori campi delle righe dettaglio

            //Leggo il dettaglio dell'anagrafica dei singoli lotti/matricole
            this.LeggiDatiAnagraficiDettagli(righeDettaglioMovimentazione, GestitoLotti, GestitoMatricole);

            #endregion

            // Each row is handled on its own: lot first, then serial, then attributes. A row with
            // a blank Lotto and a blank Matricola reaches only InserisciAttributi.
            foreach (RigaDettaglioMovimentazioneBase r in righeDettaglioMovimentazione)
            {
                // One table is shared by the lot and serial reads of the same row.
                DataTable dt = new DataTable();
                // Quality state used when no master row exists yet. An existing row's value
                // replaces it.
                StatoQualita StatoQualita = StatoQualita.Idoneo;
                #region Salvo Lotto
                // Whitespace-only lot codes count as absent, so nothing is written for them.
                if (GestitoLotti && !string.IsNullOrWhiteSpace(r.Lotto))
                {
                    int IdAnagrafica = 0;
                    // The document's own party becomes the lot's owner for load documents, and for
                    // positive-sign transfers that are not internal production unloads. This
                    // applies only when the row names no supplier. Example: a Carico document with
                    // IdFornitoreLottoMatricola 0 stores Entity.IdAnagrafica. Any row with a
                    // nonzero supplier id keeps that id, whatever the document type.
                    if ((Entity.TipoFamiglia == TipoFamigliaDocumento.Carico ||
                        (Entity.TipoFamiglia == TipoFamigliaDocumento.Trasferimento && Entity.TipoDocumento != TipologiaDocumento.ScaricoInternoProduzione && Entity.CausaleMagazzinoEDI.SegnoCausale == Segno.Positivo))
                        && r.IdFornitoreLottoMatricola == 0)
                    {
                        IdAnagrafica = Entity.IdAnagrafica;
                    }
                    else
                    {
                        IdAnagrafica = r.IdFornitoreLottoMatricola;
                    }

                    string Descrizione = r.DescrizioneLottoMatricola;
                    DateTime DataCarico = DBHelper.NullDateValue;
                    // A load date is proposed only when automatic loading is on for lots and the
                    // row has no date. A date already on the row is always kept.
                    if (LottiCaricoAutomatico && DBHelper.IsNullDate(r.DataCarico))
                    {
                        // The proposal rule comes from the lot numbering parameters of the given
                        // numbering class.
                        switch (((ParametriLottiMatricoleBase)AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>(this.AlbeTor, TipoDettaglio.Lotti, ClasseNumerazioneLotti)).DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                DataCarico = UserContext.Current.DataApplicazione;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                // DataDocumento is used when it is set. An unset document date
                                // falls back to the registration date.
                                DataCarico = (Entity.DataDocumento != DBHelper.NullDateValue) ? Entity.DataDocumento : Entity.DataRegistrazione;
                                break;
                            // Any unexpected enum value behaves like Nessuna and leaves the load
                            // date as the null date.
                            default:
                            case DataCaricoProposta.Nessuna:
                                DataCarico = DBHelper.NullDateValue;
                                break;
                        }
                    }
                    else
                    {
                        DataCarico = r.DataCarico;
                    }



                    //Leggo i dati esistenti dalla MAGAnagraficaLotti, in funzione del dettaglio
                    int idLotto = 0;
                    // A zero IdLotto means the row is not yet tied to a master record. An existing
                    // record is looked up first, using the article's yearly numbering setting, and
                    // a new id is drawn only if none matches.
                    if (r.IdLotto == 0)
                    {
                        NumerazioneLottiMatricoleDataLayer dtl = this.CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                        var NumerazioneXAnno = dtl.NumerazionePerAnno(
                            articolo,
                            TipoDettaglio.Lotti);


                        if (IsDettaglioPresente(
                            articolo,
                            r,
                            GestitoLotti,
                            GestitoMatricole, NumerazioneXAnno,
                            ref idLotto))
                        {
                            r.IdLotto = idLotto;
                        }
                        else
                        {
                            // A new id comes from the MAGAnagraficaLotti counter, so the delete
                            // below finds nothing and the insert creates the record.
                            r.IdLotto = this.GetNextCounter("MAGAnagraficaLotti");
                        }
                    }

                    // The placeholder code is replaced by a generated lot code based on the
                    // article and the registration date. Precompilato marks the row as
                    // auto-assigned.
                    if (r.Lotto == "<Da Assegnare>")
                    {
                        NumerazioneLottiMatricoleDataLayer dtl = this.CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                        r.Lotto = dtl.GetCodice<ParametriLotti>(true, articolo, Entity.DataRegistrazione);
                        //assegnazione automatica eseguita ;
                        r.Precompilato = true;
                    }

                    // With no description given, the lot code itself is stored as the description.
                    if (String.IsNullOrEmpty(Descrizione))
                    {
                        Descrizione = r.Lotto;
                    }


                    // This collection is reused for the delete and the insert that follow, so
                    // @IdLotto is defined once for all three statements.
                    parameters = new DataParameters();
                    parameters.Add(new DataParameter("IdLotto", DataType.Int, r.IdLotto));
                    sql = new StringBuilder();
                    sql.Append("SELECT UtenteInserimento, DataInserimento, Riferimento,DataScadenza, DataProduzione, StatoQualita FROM MAGAnagraficaLotti WHERE IdLotto = @IdLotto");

                    // This read keeps the audit and quality fields of a record that is about to be
                    // deleted and rewritten. DataScadenza and DataProduzione are selected too, but
                    // the rewritten row takes those two from r.
                    db.ExecuteRead(dt, sql.ToString(), parameters);

                    // With an existing record, its creator, creation date, reference and quality
                    // state are kept. Otherwise the current user and application date become the
                    // creation audit, and the row supplies the reference.
                    if (dt.Rows.Count > 0)
                    {
                        Utente = dt.Rows[0].GetField<string>("UtenteInserimento");
                        DataInserimento = dt.Rows[0].GetField<DateTime>("DataInserimento");
                        Riferimento = dt.Rows[0].GetField<string>("Riferimento");
                        StatoQualita = (StatoQualita)dt.Rows[0].GetField<short>("StatoQualita");
                    }
                    else
                    {
                        Utente = UserContext.Current.User;
                        DataInserimento = UserContext.Current.DataApplicazione;
                        Riferimento = r.Riferimento;
                    }

                    // A reference is generated only for rows whose available-quantity flag is
                    // positive and only when none exists, so a stored reference is never replaced.
                    if (r.FlagQtaDisponibile == Pellarex.Enum.Segno.Positivo && String.IsNullOrWhiteSpace(Riferimento))
                    {
                        Riferimento = GeneraRiferimentoDettaglio();
                    }

                    parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
                    parameters.Add(new DataParameter("Lotto", DataType.String, r.Lotto));
                    parameters.Add(new DataParameter("Descrizione", DataType.String, Descrizione));
                    parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, IdAnagrafica));
                    parameters.Add(new DataParameter("Riferimento", DataType.String, Riferimento));
                    parameters.Add(new DataParameter("UtenteInserimento", DataType.String, Utente));
                    parameters.Add(new DataParameter("DataInserimento", DataType.Date, DataInserimento));
                    parameters.Add(new DataParameter("DataCarico", DataType.Date, DataCarico));
                    parameters.Add(new DataParameter("DataScadenza", DataType.Date, r.DataScadenza));
                    parameters.Add(new DataParameter("DataProduzione", DataType.Date, r.DataProduzione));
                    parameters.Add(new DataParameter("StatoQualita", DataType.Int, StatoQualita));

                    // Anno values of 0 or 1 are treated as unset. The year is then taken from the
                    // load date, or from the insertion date when the load date is the null date.
                    // Any other value on the row is used as is.
                    if (r.Anno == 0 || r.Anno == 1)
                    {
                        parameters.Add(new DataParameter("Anno", DataType.Int, (DataCarico != DBHelper.NullDateValue ? DataCarico.Year : DataInserimento.Year)));
                    }
                    else
                    {
                        parameters.Add(new DataParameter("Anno", DataType.Int, r.Anno));
                    }

                    // Extra column parameters for this lot are added under their own names. The
                    // same method is called twice more below to build the column and value lists,
                    // and the INSERT pairs columns with values by position, so all three calls
                    // must yield the same names in the same order.
                    foreach (DataParameter dp in GetParametersCampiNCPAnagraficaLottiMatricole(
                        GestitoLotti,
                        r.IdLotto))
                    {
                        parameters.Add(dp);
                    }



                    // The lot is rewritten as a delete followed by an insert, not an update. Both
                    // run through the same db and parameter set.
                    sql = new StringBuilder();
                    sql.Append("DELETE FROM MAGAnagraficaLotti WHERE IdLotto = @IdLotto");
                    db.ExecuteCommand(sql.ToString(), parameters);

                    // IdMemoNote is always written as 0 by the insert.
                    sql.Clear();
                    sql.Append("INSERT INTO MAGAnagraficaLotti (IdLotto, CodArt, CodLotto, Descrizione, Riferimento, DataCarico, IdAnagrafica, IdMemoNote, UtenteInserimento, DataInserimento, DataScadenza, DataProduzione, Anno, StatoQualita, ");
                    var currentStr = new StringBuilder();
                    foreach (DataParameter dp in GetParametersCampiNCPAnagraficaLottiMatricole(
                        GestitoLotti,
                        r.IdLotto))
                    {
                        currentStr.Append(dp.Name);
                        currentStr.Append(", ");
                    }
                    // The trailing ", " is cut from the extra column names. Example: names X and Y
                    // give "X, Y, ", which is trimmed to "X, Y". With no extra names, the base
                    // list's own trailing ", " is cut instead, so the list ends at StatoQualita
                    // before ")" is added.
                    if (currentStr.Length > 0)
                    {
                        sql.Append(currentStr.ToString().Substring(0, currentStr.ToString().Length - 2));
                    }
                    else
                    {
                        sql = new StringBuilder(sql.ToString().Substring(0, sql.ToString().Length - 2));
                    }
                    sql.Append(") ");
                    // The value list mirrors the column list position by position. Adding a fixed
                    // column means adding its value here in the same place.
                    sql.Append("VALUES (@IdLotto, @Articolo, @Lotto, @Descrizione, @Riferimento, @DataCarico, @IdAnagrafica, 0, @UtenteInserimento ,@DataInserimento, @DataScadenza, @DataProduzione, @Anno, @StatoQualita, ");
                    currentStr = new StringBuilder();
                    foreach (DataParameter dp in GetParametersCampiNCPAnagraficaLottiMatricole(
                        GestitoLotti,
                        r.IdLotto))
                    {
                        currentStr.Append("@" + dp.Name);
                        currentStr.Append(", ");
                    }
                    if (currentStr.Length > 0)
                    {
                        sql.Append(currentStr.ToString().Substring(0, currentStr.ToString().Length - 2));
                    }
                    else
                    {
                        // Same trimming as for the column list, so both lists end cleanly before
                        // ")" whether or not extra fields exist.
                        sql = new StringBuilder(sql.ToString().Substring(0, sql.ToString().Length - 2));
                    }
                    sql.Append(") ");

                    db.ExecuteCommand(sql.ToString(), parameters);
                }
                #endregion

                #region Salvo Matricola
                // The serial branch follows the lot branch step by step. Its differences are the
                // external serial code, the year rule and the flag passed for extra fields.
                if (GestitoMatricole && !string.IsNullOrWhiteSpace(r.Matricola))
                {
                    // The owner is chosen by the same rule as for lots: the document's party only
                    // when the row has no supplier id.
                    int IdAnagrafica = 0;
                    if ((Entity.TipoFamiglia == TipoFamigliaDocumento.Carico ||
                        (Entity.TipoFamiglia == TipoFamigliaDocumento.Trasferimento && Entity.TipoDocumento != TipologiaDocumento.ScaricoInternoProduzione && Entity.CausaleMagazzinoEDI.SegnoCausale == Segno.Positivo))
                        && r.IdFornitoreLottoMatricola == 0)
                    {
                        IdAnagrafica = Entity.IdAnagrafica;
                    }
                    else
                    {
                        IdAnagrafica = r.IdFornitoreLottoMatricola;
                    }

                    string Descrizione = r.DescrizioneLottoMatricola;
                    DateTime DataCarico = DBHelper.NullDateValue;
                    // Automatic load-date proposal here depends on the serial setting and the
                    // serial numbering class, separate from the lot settings.
                    if (MatricoleCaricoAutomatico && DBHelper.IsNullDate(r.DataCarico))
                    {
                        switch (((ParametriLottiMatricoleBase)AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(this.AlbeTor, TipoDettaglio.Matricole, ClasseNumerazioneMatricole)).DataCaricoProposta)
                        {
                            case DataCaricoProposta.DataApplicazione:
                                DataCarico = UserContext.Current.DataApplicazione;
                                break;
                            case DataCaricoProposta.DataDocumento:
                                DataCarico = (Entity.DataDocumento != DBHelper.NullDateValue) ? Entity.DataDocumento : Entity.DataRegistrazione;
                                break;
                            default:
                            case DataCaricoProposta.Nessuna:
                                DataCarico = DBHelper.NullDateValue;
                                break;
                        }
                    }
                    else
                    {
                        DataCarico = r.DataCarico;
                    }



                    //Leggo i dati esistenti dalla MAGAnagraficaMatricole, in funzione del dettaglio
                    int idMatricola = 0;
                    // A zero IdMatricola triggers the existence lookup with the serial yearly
                    // numbering setting. If nothing is found, a new id comes from the
                    // MAGAnagraficaMatricole counter.
                    if (r.IdMatricola == 0)
                    {
                        NumerazioneLottiMatricoleDataLayer dtl = this.CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                        var NumerazioneXAnno = dtl.NumerazionePerAnno(
                            articolo,
                            TipoDettaglio.Matricole);


                        if (IsDettaglioPresente(
                            articolo,
                            r,
                            GestitoLotti,
                            GestitoMatricole,
                            NumerazioneXAnno,
                            ref idMatricola))
                        {
                            r.IdMatricola = idMatricola;
                        }
                        else
                        {
                            r.IdMatricola = this.GetNextCounter("MAGAnagraficaMatricole");
                        }
                    }

                    // The serial placeholder is replaced by a generated serial code in the same
                    // way as lot codes, and the row is flagged as auto-assigned.
                    if (r.Matricola == "<Da Assegnare>")
                    {
                        NumerazioneLottiMatricoleDataLayer dtl = this.CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                        r.Matricola = dtl.GetCodice<ParametriMatricole>(true, articolo, Entity.DataRegistrazione);
                        //assegnazione automatica eseguita ;
                        r.Precompilato = true;
                    }

                    if (String.IsNullOrEmpty(Descrizione))
                    {
                        Descrizione = r.Matricola;
                    }


                    // A fresh parameter set keyed by @IdMatricola serves the read, the delete and
                    // the insert of the serial record.
                    parameters = new DataParameters();
                    parameters.Add(new DataParameter("IdMatricola", DataType.Int, r.IdMatricola));
                    sql = new StringBuilder();
                    sql.Append("SELECT UtenteInserimento, DataInserimento, Riferimento, DataScadenza, DataProduzione, StatoQualita FROM MAGAnagraficaMatricole WHERE IdMatricola = @IdMatricola");

                    db.ExecuteRead(dt, sql.ToString(), parameters);

                    // Existing audit fields and quality state are kept exactly as in the lot
                    // branch.
                    if (dt.Rows.Count > 0)
                    {
                        Utente = dt.Rows[0].GetField<string>("UtenteInserimento");
                        DataInserimento = dt.Rows[0].GetField<DateTime>("DataInserimento");
                        Riferimento = dt.Rows[0].GetField<string>("Riferimento");
                        StatoQualita = (StatoQualita)dt.Rows[0].GetField<short>("StatoQualita");
                    }
                    else
                    {
                        Utente = UserContext.Current.User;
                        DataInserimento = UserContext.Current.DataApplicazione;
                        Riferimento = r.Riferimento;
                    }

                    if (r.FlagQtaDisponibile == Pellarex.Enum.Segno.Positivo && String.IsNullOrWhiteSpace(Riferimento))
                    {
                        Riferimento = GeneraRiferimentoDettaglio();
                    }

                    parameters.Add(new DataParameter("Articolo", DataType.String, articolo));
                    parameters.Add(new DataParameter("Matricola", DataType.String, r.Matricola));
                    // Serial records also store the external serial code, which lot records lack.
                    parameters.Add(new DataParameter("MatricolaEsterna", DataType.String, r.MatricolaEsterna));
                    parameters.Add(new DataParameter("Descrizione", DataType.String, Descrizione));
                    parameters.Add(new DataParameter("IdAnagrafica", DataType.String, IdAnagrafica));
                    parameters.Add(new DataParameter("Riferimento", DataType.String, Riferimento));
                    parameters.Add(new DataParameter("UtenteInserimento", DataType.String, Utente));
                    parameters.Add(new DataParameter("DataInserimento", DataType.Date, DataInserimento));
                    parameters.Add(new DataParameter("DataCarico", DataType.Date, DataCarico));
                    parameters.Add(new DataParameter("DataScadenza", DataType.Date, r.DataScadenza));
                    parameters.Add(new DataParameter("DataProduzione", DataType.Date, r.DataProduzione));
                    // Unlike lots, the serial year always comes from the load date, with no check
                    // of r.Anno.
                    parameters.Add(new DataParameter("Anno", DataType.Int, DataCarico.Year));
                    parameters.Add(new DataParameter("StatoQualita", DataType.Int, StatoQualita));

                    // Extra fields are requested with false, which selects the serial set rather
                    // than the lot set. The same value is passed in the two list-building loops
                    // below so names and values stay aligned.
                    foreach (DataParameter dp in GetParametersCampiNCPAnagraficaLottiMatricole(
                        false,
                        r.IdMatricola))
                    {
                        parameters.Add(dp);
                    }



                    // The serial record is replaced by deleting and inserting, so any columns
                    // outside this INSERT are reset on each save.
                    sql = new StringBuilder();
                    sql.Append("DELETE FROM MAGAnagraficaMatricole WHERE IdMatricola = @IdMatricola");
                    db.ExecuteCommand(sql.ToString(), parameters);

                    sql.Clear();
                    sql.Append("INSERT INTO MAGAnagraficaMatricole (IdMatricola, CodArt, CodMatricola, CodMatricolaEsterna, Descrizione, Riferimento, DataCarico, IdAnagrafica, IdMemoNote, UtenteInserimento, DataInserimento, DataScadenza, DataProduzione, Anno, StatoQualita, ");
                    var currentStr = new StringBuilder();
                    foreach (DataParameter dp in GetParametersCampiNCPAnagraficaLottiMatricole(
                        false,
                        r.IdMatricola))
                    {
                        currentStr.Append(dp.Name);
                        currentStr.Append(", ");
                    }
                    if (currentStr.Length > 0)
                    {
                        sql.Append(currentStr.ToString().Substring(0, currentStr.ToString().Length - 2));
                    }
                    else
                    {
                        // When there are no extra fields, the trailing ", " after StatoQualita is
                        // removed before the list is closed.
                        sql = new StringBuilder(sql.ToString().Substring(0, sql.ToString().Length - 2));
                    }
                    sql.Append(") ");
                    sql.Append("VALUES (@IdMatricola, @Articolo, @Matricola, @MatricolaEsterna, @Descrizione, @Riferimento, @DataCarico, @IdAnagrafica, 0, @UtenteInserimento ,@DataInserimento, @DataScadenza, @DataProduzione, @Anno, @StatoQualita, ");
                    currentStr = new StringBuilder();
                    foreach (DataParameter dp in GetParametersCampiNCPAnagraficaLottiMatricole(
                        false,
                        r.IdMatricola))
                    {
                        currentStr.Append("@" + dp.Name);
                        currentStr.Append(", ");
                    }
                    if (currentStr.Length > 0)
                    {
                        sql.Append(currentStr.ToString().Substring(0, currentStr.ToString().Length - 2));
                    }
                    else
                    {
                        sql = new StringBuilder(sql.ToString().Substring(0, sql.ToString().Length - 2));
                    }
                    sql.Append(") ");

                    // The insert uses the same parameter set, which already holds every fixed and
                    // extra value named in the statement.
                    db.ExecuteCommand(sql.ToString(), parameters);
                }
                #endregion


                // Attributes are written once per row, after both master records, so the ids set
                // above are available. GestitoLotti decides which attribute table is used.
                InserisciAttributi(db, r, GestitoLotti);
            }
        }

        /// <summary>
        /// Virtual method for overriding in entities for UpdateParametriDettagli
        /// </summary>
        /// <param name="parametriDettagli"></param>
        protected virtual void AggiornaParametriDettagliVersamento(ParametriDettagli parametriDettagli)
        {
        }

        /// <summary>
        /// Inserts one attribute row for a detail row. It does nothing unless detail attributes are
        /// enabled in the company parameters, the row has a positive IdLotto or IdMatricola, and
        /// AttributiPresenti is set. It only inserts and never deletes first.
        /// </summary>
        protected virtual void InserisciAttributi(Pellarex.EstroAF.DataDB db, RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione, Boolean gestitoLotti)
        {
            ParametriAzienda p = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            if (p.AbilitaGestioneAttributiDettagli == false) return;
            // Rows whose ids are both zero have no master record to hang attributes on, so they
            // are skipped.
            if (rigaDettaglioMovimentazione.IdLotto > 0 || rigaDettaglioMovimentazione.IdMatricola > 0)
            {
                if (rigaDettaglioMovimentazione.AttributiPresenti)
                {
                    StringBuilder sql = new StringBuilder();
                    DataParameters parameters = new DataParameters();
                    // Both ids are always supplied, but the statement refers only to the one named
                    // by campoChiave, so the other parameter is not used.
                    parameters.Add(new DataParameter("IdLotto", DataType.Int, rigaDettaglioMovimentazione.IdLotto));
                    parameters.Add(new DataParameter("IdMatricola", DataType.Int, rigaDettaglioMovimentazione.IdMatricola));
                    parameters.Add(new DataParameter("AttributoText1", DataType.String, rigaDettaglioMovimentazione.AttributoText1));
                    parameters.Add(new DataParameter("AttributoText2", DataType.String, rigaDettaglioMovimentazione.AttributoText2));
                    parameters.Add(new DataParameter("AttributoText3", DataType.String, rigaDettaglioMovimentazione.AttributoText3));
                    parameters.Add(new DataParameter("AttributoText4", DataType.String, rigaDettaglioMovimentazione.AttributoText4));
                    parameters.Add(new DataParameter("AttributoText5", DataType.String, rigaDettaglioMovimentazione.AttributoText5));
                    parameters.Add(new DataParameter("AttributoText6", DataType.String, rigaDettaglioMovimentazione.AttributoText6));
                    parameters.Add(new DataParameter("AttributoText7", DataType.String, rigaDettaglioMovimentazione.AttributoText7));
                    parameters.Add(new DataParameter("AttributoText8", DataType.String, rigaDettaglioMovimentazione.AttributoText8));
                    parameters.Add(new DataParameter("AttributoText9", DataType.String, rigaDettaglioMovimentazione.AttributoText9));
                    parameters.Add(new DataParameter("AttributoText10", DataType.String, rigaDettaglioMovimentazione.AttributoText10));
                    parameters.Add(new DataParameter("AttributoNum1", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum1));
                    parameters.Add(new DataParameter("AttributoNum2", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum2));
                    parameters.Add(new DataParameter("AttributoNum3", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum3));
                    parameters.Add(new DataParameter("AttributoNum4", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum4));
                    parameters.Add(new DataParameter("AttributoNum5", DataType.Decimal, rigaDettaglioMovimentazione.AttributoNum5));
                    parameters.Add(new DataParameter("AttributoDate1", DataType.Date, rigaDettaglioMovimentazione.AttributoDate1));
                    parameters.Add(new DataParameter("AttributoDate2", DataType.Date, rigaDettaglioMovimentazione.AttributoDate2));
                    parameters.Add(new DataParameter("AttributoDate3", DataType.Date, rigaDettaglioMovimentazione.AttributoDate3));
                    parameters.Add(new DataParameter("AttributoDate4", DataType.Date, rigaDettaglioMovimentazione.AttributoDate4));
                    parameters.Add(new DataParameter("AttributoDate5", DataType.Date, rigaDettaglioMovimentazione.AttributoDate5));
                    parameters.Add(new DataParameter("AttributoBool1", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool1));
                    parameters.Add(new DataParameter("AttributoBool2", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool2));
                    parameters.Add(new DataParameter("AttributoBool3", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool3));
                    parameters.Add(new DataParameter("AttributoBool4", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool4));
                    parameters.Add(new DataParameter("AttributoBool5", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool5));
                    parameters.Add(new DataParameter("AttributoBool6", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool6));
                    parameters.Add(new DataParameter("AttributoBool7", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool7));
                    parameters.Add(new DataParameter("AttributoBool8", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool8));
                    parameters.Add(new DataParameter("AttributoBool9", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool9));
                    parameters.Add(new DataParameter("AttributoBool10", DataType.Boolean, rigaDettaglioMovimentazione.AttributoBool10));
                    sql.Clear();
                    // When gestitoLotti is true, attributes go to MAGAttributiLotto keyed by
                    // IdLotto; otherwise they go to MAGAttributiMatricola keyed by IdMatricola. A
                    // row with both a lot and a serial therefore gets one attribute row, in the
                    // lot table when lots are managed.
                    string campoChiave = gestitoLotti ? "IdLotto" : "IdMatricola";
                    string tabella = gestitoLotti ? "MAGAttributiLotto" : "MAGAttributiMatricola";
                    // The table and key column are inserted as text from the two fixed choices
                    // above. The attribute values travel as parameters. The ten text, five
                    // numeric, five date and ten boolean columns line up with the VALUES list
                    // below in the same order.
                    sql.AppendFormat("INSERT INTO {0} ({1}, AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,\r\n" +
                        "                                                                         AttNum1, AttNum2, AttNum3, AttNum4, AttNum5,\r\n" +
                        "                                                                         AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,\r\n" +
                        "                                                                         AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10) ", tabella, campoChiave);
                    sql.AppendFormat("VALUES (@{0}, @AttributoText1, @AttributoText2, @AttributoText3, @AttributoText4, @AttributoText5, @AttributoText6, @AttributoText7, @AttributoText8, @AttributoText9, @AttributoText10,\r\n" +
                        "                                                   @AttributoNum1, @AttributoNum2, @AttributoNum3, @AttributoNum4, @AttributoNum5,\r\n" +
                        "                                                   @AttributoDate1, @AttributoDate2, @AttributoDate3, @AttributoDate4, @AttributoDate5,\r\n" +
                        "                                                   @AttributoBool1, @AttributoBool2, @AttributoBool3, @AttributoBool4, @AttributoBool5, @AttributoBool6, @AttributoBool7, @AttributoBool8, @AttributoBool9, @AttributoBool10)", campoChiave);
                    db.ExecuteCommand(sql.ToString(), parameters);
                }
            }
        }


        /// <summary>
        /// Virtual method for overriding in entities
        /// </summary>
        /// <param name="riga"></param>
        /// <param name="rigaDettaglio"></param>
        protected virtual void AggiornaQuantitaNonFatturata(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase rigaDettaglio)
        { }


        /// <summary>
        /// Prepares the loaded document to serve as a template. It reopens every row, detaches
        /// movement details from their document id, and removes every link and evaded quantity from
        /// the fulfilment details. It changes Entity in place and writes nothing to the database.
        /// </summary>
        protected virtual void ImpostaDocumentoDaTemplate_Entity()
        {
            // ToList gives a List so ForEach can set RigaChiusa to false on each row, reopening
            // rows that were closed.
            Entity
                .GetRigheDocumento<RigaDocumentoBase>()
                .ToList()
                .ForEach(
                    a => a.RigaChiusa = false);

            // Setting IdDocumento to 0 leaves the movement details without an owning document id.
            Entity.DettagliMovimentazione.ForEach(
                a => a.IdDocumento = default(int));

            // Each fulfilment detail loses its own document id, its link to a connected document,
            // row and detail numbers, and every evaded quantity (plain, base-unit and cross-area),
            // and is marked open. As a result, the new document starts with nothing fulfilled.
            Entity.DettaglioEvasione.ForEach(a =>
            {
                a.IdDocumento = default(int);
                a.TipoDocumentoCollegato = default(TipologiaDocumento);
                a.IdDocumentoCollegato = default(int);
                a.IdRigaDocumentoCollegato = default(int);
                a.NrDettaglioDocumentoCollegato = 0;
                a.NrDettaglioEvasioneDocumentoCollegato = 0;
                a.NrDettaglioMovimentazioneDocumentoCollegato = 0;
                a.QtaCrossAreaEvasa = 0;
                a.QtaCrossAreaEvasaBase = 0;
                a.QtaEvasa = 0;
                a.QtaEvasaBase = 0;
                a.Chiusa = false;
            });


        }
    }


}
