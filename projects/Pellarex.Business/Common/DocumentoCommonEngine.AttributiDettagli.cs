/*
 * These methods handle the lot and serial-number movement details of a document: one validates
 * that the required attributes of each detail are filled, and two load master data and attribute
 * values for the details from the lot or serial tables. The validation joins the detailed rows
 * with Entity.DettagliMovimentazione, keeps only the details whose attributes matter for the
 * movement, and reports each missing required attribute into the supplied MessageList without
 * throwing. The two loaders build one SELECT per call over the master table, LEFT JOINed with its
 * attribute table, then copy each result onto the detail with the same lot or serial ID. The check
 * reads values from the same Entity.DettagliMovimentazione objects that LeggiAttributiDettagli
 * fills, so it only sees attributes already loaded or entered.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Pellarex.Enum;
using System.Data;
using System.Text;
using System.Data.OleDb;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {
        #region SIGN BOOK
        /// <summary>
        /// CheckAttributiObbligatori
        /// </summary>
        private void CheckAttributiObbligatori(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList)
        {
            // Company parameters are fetched through the AlbeTor context and decide below whether
            // detail attributes are managed at all.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(base.AlbeTor);

            // The check runs only when three conditions all hold: the engine is not linked, the
            // company enables attribute management on details, and the document's settings make
            // movement details mandatory; otherwise nothing is added to messageList.
            if (!LinkedEngine &&
                parametriAzienda.AbilitaGestioneAttributiDettagli &&
                Entity.Impostazioni.DettagliMovimentazioneObbligatori)
            {
                // The join key concatenates row ID, detail number and movement-detail number with
                // a NUL separator, so different triples cannot collide; without it, for example, 1
                // and 23 would give the same text as 12 and 3. Each match produces a new object
                // that takes row data (number, article, causal flags) from the detailed row and
                // lot, serial and attribute values from the movement detail.
                var righeDocAttributi = righeDettagliate.Join(Entity.DettagliMovimentazione,
                    a => a.IdRiga + "\0" + a.NrDettaglio + "\0" + a.NrDettaglioMovimentazione,
                    b => b.IdRiga + "\0" + b.NrDettaglio + "\0" + b.NrDettaglioMovimentazione,
                    (c, d) => new RigaDocumentoDettagliata()
                    {
                        IdRiga = c.IdRiga,
                        NumeroRiga = c.NumeroRiga,
                        NrDettaglio = c.NrDettaglio,
                        NrDettaglioMovimentazione = c.NrDettaglioMovimentazione,
                        Articolo = c.Articolo,
                        Causale1_MovimentoDaDepositoADeposito = c.Causale1_MovimentoDaDepositoADeposito,
                        Causale1_FlagQtaDisponibile = c.Causale1_FlagQtaDisponibile,
                        Causale2_FlagQtaDisponibile = c.Causale2_FlagQtaDisponibile,
                        IdLotto = d.IdLotto,
                        IdMatricola = d.IdMatricola,
                        Lotto = d.Lotto,
                        Matricola = d.Matricola,
                        AttributoText1 = d.AttributoText1,
                        AttributoText2 = d.AttributoText2,
                        AttributoText3 = d.AttributoText3,
                        AttributoText4 = d.AttributoText4,
                        AttributoText5 = d.AttributoText5,
                        AttributoText6 = d.AttributoText6,
                        AttributoText7 = d.AttributoText7,
                        AttributoText8 = d.AttributoText8,
                        AttributoText9 = d.AttributoText9,
                        AttributoText10 = d.AttributoText10,
                        AttributoNum1 = d.AttributoNum1,
                        AttributoNum2 = d.AttributoNum2,
                        AttributoNum3 = d.AttributoNum3,
                        AttributoNum4 = d.AttributoNum4,
                        AttributoNum5 = d.AttributoNum5,
                        AttributoDate1 = d.AttributoDate1,
                        AttributoDate2 = d.AttributoDate2,
                        AttributoDate3 = d.AttributoDate3,
                        AttributoDate4 = d.AttributoDate4,
                        AttributoDate5 = d.AttributoDate5,
                        AttributoBool1 = d.AttributoBool1,
                        AttributoBool2 = d.AttributoBool2,
                        AttributoBool3 = d.AttributoBool3,
                        AttributoBool4 = d.AttributoBool4,
                        AttributoBool5 = d.AttributoBool5,
                        AttributoBool6 = d.AttributoBool6,
                        AttributoBool7 = d.AttributoBool7,
                        AttributoBool8 = d.AttributoBool8,
                        AttributoBool9 = d.AttributoBool9,
                        AttributoBool10 = d.AttributoBool10
                    }).ToList().Where(a => {
                        // A detail is kept only if one of the three conditions below sets ret to
                        // true.
                        bool ret = false;

                        // For a deposit-to-deposit movement, the first detail is kept only when
                        // the first causal's available-quantity flag is -1.
                        if ((a.Causale1_MovimentoDaDepositoADeposito && a.Causale1_MovimentoDaDepositoADeposito == true && (int)a.Causale1_FlagQtaDisponibile == -1 && a.NrDettaglio == 1)) ret = true;
                        // Likewise, the second detail of a deposit-to-deposit movement is kept
                        // only when the second causal's flag is -1. For example, with flags +1 and
                        // -1 only the details numbered 2 are validated.
                        if ((a.Causale1_MovimentoDaDepositoADeposito && (int)a.Causale2_FlagQtaDisponibile == -1 && a.NrDettaglio == 2)) ret = true;
                        // Movements that are not deposit-to-deposit keep every joined detail
                        // whatever its number or flags.
                        if (!a.Causale1_MovimentoDaDepositoADeposito) ret = true;

                        return ret;
                    });

                foreach (RigaDocumentoDettagliata r in righeDocAttributi)
                {
                    // Details flagged IsDettaglioFittizio are not validated and produce no
                    // message.
                    if (!r.IsDettaglioFittizio)
                    {
                        // The attribute family is read per detail from the detail's article, so
                        // details of different articles are checked against their own attribute
                        // lists.
                        FamigliaAttributi famAtt = AlbeTorCommon.GetFamigliaAttributiArticolo(AlbeTor, r.Articolo);
                        // The three counters map family attributes to slots by position within
                        // each data type: the nth String attribute is checked against
                        // AttributoTextn, the nth Date against AttributoDaten, and the nth Intero
                        // or Decimal against AttributoNumn. For example, the family [String A,
                        // Date B, String C, Intero D] maps A to Text1, B to Date1, C to Text2 and
                        // D to Num1.
                        int cntText = 1;
                        int cntDate = 1;
                        int cntNumeric = 1;

                        string msg = string.Empty;

                        // Boolean attributes are skipped and never advance a counter, so they
                        // cannot be reported as missing and do not shift the slots of the other
                        // types.
                        foreach (Attributo att in famAtt.Attributi.Where(a => a.TipoDato != TipoDatoAttributo.Boolean))
                        {
                            // Data types with no case here are ignored and move no counter.
                            switch (att.TipoDato)
                            {
                                case TipoDatoAttributo.String:
                                    // The text counter only has cases up to 10, matching the ten
                                    // text slots; an 11th String attribute advances the counter
                                    // but matches no case, so it is never checked.
                                    switch (cntText)
                                    {
                                        case 1:
                                            // The message contains the row number, the attribute
                                            // description and the movement-detail number, so each
                                            // missing attribute of each detail gets its own entry.
                                            // It is built before the Obbligatorio test but added
                                            // only when that test and the emptiness test both
                                            // pass.
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            // A text slot counts as empty when it is null, empty
                                            // or only whitespace.
                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText1)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 2:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText2)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 3:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText3)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 4:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText4)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 5:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText5)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 6:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText6)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 7:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText7)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 8:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText8)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 9:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText9)) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 10:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && string.IsNullOrWhiteSpace(r.AttributoText10)) messageList.Add(new MessageItem(msg));
                                            break;
                                    }

                                    // The counter advances for every String attribute, required or
                                    // not, so optional attributes still take up their slot.
                                    cntText++;
                                    break;

                                case TipoDatoAttributo.Date:
                                    // Date attributes use five slots; a sixth Date attribute
                                    // advances the counter without a matching case and is not
                                    // checked.
                                    switch (cntDate)
                                    {
                                        case 1:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            // Emptiness of a date is decided by
                                            // DBHelper.IsNullDate rather than by a null test on
                                            // the field.
                                            if (att.Obbligatorio && DBHelper.IsNullDate(r.AttributoDate1)) messageList.Add(new MessageItem(msg));               
                                            break;
                                        case 2:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && DBHelper.IsNullDate(r.AttributoDate2)) messageList.Add(new MessageItem(msg));  
                                            break;
                                        case 3:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && DBHelper.IsNullDate(r.AttributoDate3)) messageList.Add(new MessageItem(msg));  
                                            break;
                                        case 4:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && DBHelper.IsNullDate(r.AttributoDate4)) messageList.Add(new MessageItem(msg));  
                                            break;
                                        case 5:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && DBHelper.IsNullDate(r.AttributoDate5)) messageList.Add(new MessageItem(msg));  
                                            break;
                                    }

                                    // Like the text counter, this advances for optional dates too,
                                    // keeping later dates aligned with their slots.
                                    cntDate++;
                                    break;

                                // Intero and Decimal share one counter and the five numeric slots,
                                // so an integer attribute followed by a decimal one maps to Num1
                                // and Num2.
                                case TipoDatoAttributo.Intero:
                                case TipoDatoAttributo.Decimal:
                                    switch (cntNumeric)
                                    {
                                        case 1:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            // A numeric slot counts as missing when it equals 0,
                                            // so a required numeric attribute whose value is
                                            // genuinely zero is also reported.
                                            if (att.Obbligatorio && r.AttributoNum1 == 0) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 2:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && r.AttributoNum2 == 0) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 3:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && r.AttributoNum3 == 0) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 4:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && r.AttributoNum4 == 0) messageList.Add(new MessageItem(msg));
                                            break;
                                        case 5:
                                            msg = "Impostare sulla riga " + r.NumeroRiga.ToString() + " l'attributo obbligatorio " + att.Descrizione + " relativo al dettaglio " + r.NrDettaglioMovimentazione.ToString();

                                            if (att.Obbligatorio && r.AttributoNum5 == 0) messageList.Add(new MessageItem(msg));
                                            break;
                                    }

                                    // The shared numeric counter advances once per Intero or
                                    // Decimal attribute, whether required or not.
                                    cntNumeric++;
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// LeggiAttributiDettagli
        /// </summary>
        private void LeggiAttributiDettagli(RigaDocumentoBase riga)
        {
            // Only details of this row that carry a lot or serial ID (greater than 0) are
            // considered. The query is deferred, so the calls below enumerate
            // Entity.DettagliMovimentazione again each time.
            var righeDettaglioMovimentazione = Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && (a.IdLotto > 0 || a.IdMatricola > 0));
            // The first lot/serial detail of the row decides whether a reload is needed for
            // movements that are not deposit-to-deposit.
            RigaDettaglioMovimentazioneBase dettaglioLottoMatricola = righeDettaglioMovimentazione.FirstOrDefault();
            // For deposit-to-deposit movements the deciding detail is the first one with a
            // negative available-quantity flag, which the check below treats as the destination
            // side.
            RigaDettaglioMovimentazioneBase dettaglioLottoMatricolaDestinazione = righeDettaglioMovimentazione.Where(a => a.FlagQtaDisponibile == Segno.Negativo).FirstOrDefault();

            if (righeDettaglioMovimentazione != null && righeDettaglioMovimentazione.Count() > 0)
            {
                // Attributes are read only when the deciding detail has none yet
                // (AttributiPresenti false); if it already has attributes, no detail of the row is
                // reloaded, even if other details lack them.
                if (!riga.Causale1_MovimentoDaDepositoADeposito && dettaglioLottoMatricola != null && !dettaglioLottoMatricola.AttributiPresenti ||
                    (riga.Causale1_MovimentoDaDepositoADeposito && dettaglioLottoMatricolaDestinazione != null && !dettaglioLottoMatricolaDestinazione.AttributiPresenti))
                {
                    StringBuilder sb = new StringBuilder();
                    // The DataDB instance comes from the factory and is used for the single read
                    // below.
                    DataDB dataDB = DataDBFactory.DBCreate();
                    string tabellaAnagraficaLottoMatricola = "";
                    string tabellaAttributiLottoMatricola = "";
                    string campoIdLottoMatricola = "";
                    string strInIdLottiMatricola = "";

                    // Lots take precedence: if the row manages both lots and serials, the lot
                    // tables and IdLotto are used. If it manages neither, no IDs are collected and
                    // the empty-list test below skips the query.
                    if (riga.GestitoLotti)
                    {
                        tabellaAnagraficaLottoMatricola = "MAGAnagraficaLotti";
                        tabellaAttributiLottoMatricola = "MAGAttributiLotto";
                        campoIdLottoMatricola = "IdLotto";
                    }
                    else if (riga.GestitoMatricole)
                    {
                        tabellaAnagraficaLottoMatricola = "MAGAnagraficaMatricole";
                        tabellaAttributiLottoMatricola = "MAGAttributiMatricola";
                        campoIdLottoMatricola = "IdMatricola";
                    }

                    // Every lot/serial detail of the row contributes its ID, not only the deciding
                    // one, so details that already have attributes are read again and overwritten.
                    foreach (RigaDettaglioMovimentazioneBase rm in righeDettaglioMovimentazione)
                    {
                        if (riga.GestitoLotti)
                        {
                            strInIdLottiMatricola += rm.IdLotto.ToString() + ",";
                        }
                        else if (riga.GestitoMatricole)
                        {
                            strInIdLottiMatricola += rm.IdMatricola.ToString() + ",";
                        }
                    }

                    // The query runs only if at least one ID was collected.
                    if (!string.IsNullOrWhiteSpace(strInIdLottiMatricola))
                    {
                        // The trailing comma is removed to form a valid IN list; for example, lots
                        // 12 and 15 give "12,15," and then "12,15".
                        strInIdLottiMatricola = strInIdLottiMatricola.Substring(0, strInIdLottiMatricola.Length - 1);
                   
                        // The serial table is told apart by its name; only its query also returns
                        // CodMatricolaEsterna under the alias MatricolaEsterna.
                        if (tabellaAnagraficaLottoMatricola == "MAGAnagraficaMatricole")
                        {
                            // IdDettaglio aliases the lot or serial key for matching below; A.*
                            // brings the master data. The LEFT JOIN keeps master rows with no
                            // attribute record, whose attribute columns then come back null.
                            sb.AppendFormat(@"SELECT A.{0} As IdDettaglio, MatricolaEsterna = A.CodMatricolaEsterna, A.*, AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                                                AttNum1, AttNum2, AttNum3, AttNum4, AttNum5, 
				                                                AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
				                                                AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10
                                    FROM {1} A
                                    LEFT JOIN {2} ATTR
	                                    ON A.{0} = ATTR.{0}
                                    WHERE A.{0} IN ({3})", campoIdLottoMatricola, tabellaAnagraficaLottoMatricola, tabellaAttributiLottoMatricola, strInIdLottiMatricola);
                        }
                        else
                        {
                           // Same query for lots, without the external serial code alias.
                           sb.AppendFormat(@"SELECT A.{0} As IdDettaglio, A.*, AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                                                AttNum1, AttNum2, AttNum3, AttNum4, AttNum5, 
				                                                AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
				                                                AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10
                                    FROM {1} A
                                    LEFT JOIN {2} ATTR
	                                    ON A.{0} = ATTR.{0}
                                    WHERE A.{0} IN ({3})", campoIdLottoMatricola, tabellaAnagraficaLottoMatricola, tabellaAttributiLottoMatricola, strInIdLottiMatricola);
                        }
                        
                        List<AttributiDettagliMovimentazione> dettAttrs = new List<AttributiDettagliMovimentazione>();

                        // The query result is read into a list of AttributiDettagliMovimentazione;
                        // the empty list created above is replaced by this result.
                        dettAttrs = dataDB.ExecuteRead<List<AttributiDettagliMovimentazione>>(sb.ToString());

                        // Each detail is matched to the result by its lot or serial ID, chosen
                        // with the same precedence as above.
                        foreach (RigaDettaglioMovimentazioneBase dett in righeDettaglioMovimentazione)
                        {
                            int idDettaglio = 0;

                            if (riga.GestitoLotti)
                            {
                                idDettaglio = dett.IdLotto; 
                            }
                            else if (riga.GestitoMatricole)
                            {
                                idDettaglio = dett.IdMatricola;
                            }

                            // If several result rows have the same ID, only the first is used; a
                            // detail with no matching row is left unchanged.
                            AttributiDettagliMovimentazione dettAttr = dettAttrs.Where(a => a.IdDettaglio == idDettaglio).FirstOrDefault();

                            if (dettAttr != null)
                            {
                                // The read values are copied onto the movement detail itself, so
                                // the change is visible through Entity.DettagliMovimentazione.
                                // IdDettaglio, the query-side matching key, is named in the list
                                // passed as third argument.
                                EntityMapper.Copy(dettAttr, dett, new List<string>() { "IdDettaglio" });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LeggiDatiAnagraficiDettagli
        /// </summary>
        private void LeggiDatiAnagraficiDettagli(List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazione, bool gestitoLotti, bool gestitoMatricole)
        {
            // A null or empty list makes the method return without querying.
            if (righeDettaglioMovimentazione != null && righeDettaglioMovimentazione.Count() > 0)
            {
                // Only details that have neither master data nor attributes loaded are read; a
                // detail with either flag already set is skipped entirely. Unlike
                // LeggiAttributiDettagli, the choice is made per detail and not through one
                // deciding detail.
                var righeDettaglio = righeDettaglioMovimentazione.Where(a => (!a.DatiAnagraficiPresenti && !a.AttributiPresenti));

                // The builder, data access object and table-name variables are created before the
                // ID loop and are unused if no ID is collected.
                StringBuilder sb = new StringBuilder();
                DataDB dataDB = DataDBFactory.DBCreate();
                string tabellaAnagraficaLottoMatricola = "";
                string tabellaAttributiLottoMatricola = "";
                string campoIdLottoMatricola = "";
                string strInIdLottiMatricola = "";

                // The table choice comes from the caller's flags, not from the row; lots take
                // precedence when both are true, and with neither flag no IDs are gathered and no
                // query runs.
                if (gestitoLotti)
                {
                    tabellaAnagraficaLottoMatricola = "MAGAnagraficaLotti";
                    tabellaAttributiLottoMatricola = "MAGAttributiLotto";
                    campoIdLottoMatricola = "IdLotto";
                }
                else if (gestitoMatricole)
                {
                    tabellaAnagraficaLottoMatricola = "MAGAnagraficaMatricole";
                    tabellaAttributiLottoMatricola = "MAGAttributiMatricola";
                    campoIdLottoMatricola = "IdMatricola";
                }

                // IDs of the selected details are concatenated with a trailing comma, in list
                // order.
                foreach (RigaDettaglioMovimentazioneBase rm in righeDettaglio)
                {
                    if (gestitoLotti)
                    {
                        strInIdLottiMatricola += rm.IdLotto.ToString() + ",";
                    }
                    else if (gestitoMatricole)
                    {
                        strInIdLottiMatricola += rm.IdMatricola.ToString() + ",";
                    }
                }

                if (!string.IsNullOrWhiteSpace(strInIdLottiMatricola))
                {
                    // The trailing comma is removed, turning "7,9," into "7,9".
                    strInIdLottiMatricola = strInIdLottiMatricola.Substring(0, strInIdLottiMatricola.Length - 1);

                    // A single query form is used for both lots and serials: master columns
                    // through A.*, attribute columns through the LEFT JOIN, and the key aliased as
                    // IdDettaglio for matching.
                    sb.AppendFormat(@"SELECT A.{0} As IdDettaglio, A.*,
                                              AttText1, AttText2, AttText3, AttText4, AttText5, AttText6, AttText7, AttText8, AttText9, AttText10,
                                              AttNum1, AttNum2, AttNum3, AttNum4, AttNum5, 
				                              AttDate1, AttDate2, AttDate3, AttDate4, AttDate5,
				                              AttBool1, AttBool2, AttBool3, AttBool4, AttBool5, AttBool6, AttBool7, AttBool8, AttBool9, AttBool10
                                FROM {1} A
                                LEFT JOIN {2} ATTR
	                                ON A.{0} = ATTR.{0}
                                WHERE A.{0} IN ({3})", campoIdLottoMatricola, tabellaAnagraficaLottoMatricola, tabellaAttributiLottoMatricola, strInIdLottiMatricola);

                    List<AttributiDettagliMovimentazione> dettAttrs = new List<AttributiDettagliMovimentazione>();

                    // The whole IN list is read in one round trip rather than once per detail.
                    dettAttrs = dataDB.ExecuteRead<List<AttributiDettagliMovimentazione>>(sb.ToString());

                    // Only the filtered details are updated; details skipped by the filter keep
                    // their current values.
                    foreach (RigaDettaglioMovimentazioneBase dett in righeDettaglio)
                    {
                        int idDettaglio = 0;

                        if (gestitoLotti)
                        {
                            idDettaglio = dett.IdLotto;
                        }
                        else if (gestitoMatricole)
                        {
                            idDettaglio = dett.IdMatricola;
                        }

                        // Matching uses the ID chosen by the same lot-over-serial precedence as
                        // the table choice, so it reads the same column the query filtered on.
                        AttributiDettagliMovimentazione dettAttr = dettAttrs.Where(a => a.IdDettaglio == idDettaglio).FirstOrDefault();

                        if (dettAttr != null)
                        {
                            // The values are copied onto the caller's detail objects in place,
                            // with IdDettaglio named in the third argument as the matching key.
                            EntityMapper.Copy(dettAttr, dett, new List<string>() { "IdDettaglio" });
                        }
                    }
                }
            }
        }        
        #endregion
    }
}
