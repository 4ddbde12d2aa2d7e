/*
 * Runs numbering checks on documents and answers whether a numbering code (bollettario, class, VAT
 * sectional) has been used in a given year. The three Check methods compare a document with rows
 * already stored in the same year. They add Warning messages to the caller's MessageList and never
 * throw on a conflict. The boolean methods return true as soon as any matching row exists. Every
 * method builds its own parameterised SQL, gets a fresh DataDB from DataDBFactory and reads into a
 * new DataTable, so no state carries over between calls. DatiTabella supplies the numbering column
 * name that CheckSequenzialitaNumeroData and CheckNumerazioneDocumento put into their WHERE
 * clauses.
 */
using System;
using System.Data;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{

    /// <summary>
    /// Declares no fields, so instances hold no state between calls and the methods can be called
    /// in any order.
    /// </summary>
    public class ControlliNumerazioniDataLayer : DataLayerBase
    {
        /// <summary>
        /// Protected, so only derived types or code inside this class can create an instance;
        /// itemName is passed to DataLayerBase unchanged.
        /// </summary>
        protected ControlliNumerazioniDataLayer(string itemName): base(itemName)
        {
        }


        /// <summary>
        /// Warns when the document's number is out of order with its registration date. It looks
        /// for the nearest earlier-registered document with a greater number and the nearest
        /// later-registered document with a smaller number, within the same year, document type and
        /// numbering code. Each case can add one warning, so the method adds zero, one or two
        /// messages.
        /// </summary>
        public void CheckSequenzialitaNumeroData(MessageList messageList, DocumentoEntityBase entityBase)
        {

            // The numbering settings for this type, date, family, register and code; only Prefisso
            // is used here, to decide how numbers are cut before comparing.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityBase.TipoDocumento, entityBase.DataRegistrazione, entityBase.TipoFamiglia, entityBase.TipoRegistro, entityBase.CodiceNumerazione);
            string Numero;
            string numeroIntero = entityBase.NumeroDocumento;
            // With a prefix, the core number is the seven characters after it. With prefix "FT"
            // and number "FT0001234ZZ" this gives "0001234". The document's own number must have
            // at least prefix length plus 7 characters for Substring to succeed. With no prefix,
            // or a blank number, the whole number is kept.
            if (!string.IsNullOrWhiteSpace(numerazione.Prefisso) && !string.IsNullOrWhiteSpace(entityBase.NumeroDocumento))
            {
                numeroIntero = entityBase.NumeroDocumento.Substring(numerazione.Prefisso.Length, 7);
            }
            // Only element 2, the numbering-code column, is read from this array in this method.
            string[] infoTable = DatiTabella(entityBase.TipoDocumento);

            StringBuilder stbQuery = new StringBuilder();
            // Documents in the CicloAttivo and VenditeControparte families are searched in
            // ATTDocTeste; every other family is searched in PASDocTeste.
            if (entityBase.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || entityBase.TipoFamiglia == TipoFamigliaDocumento.VenditeControparte)
                stbQuery.Append("SELECT TOP 1 NumeroDocumento, DataRegistrazione, DataDocumento FROM ATTDocTeste ");
            else
                stbQuery.Append("SELECT TOP 1 NumeroDocumento, DataRegistrazione, DataDocumento FROM PASDocTeste ");
            // Excluding the document's own IdDoc stops an edited document from matching its own
            // stored row.
            stbQuery.Append("WHERE IdDoc <> @IdDoc ");
            stbQuery.Append("AND YEAR(DataRegistrazione) = @Anno ");
            // Strictly earlier registration in the same calendar year. A document registered on
            // the same day is never compared.
            stbQuery.Append("AND DataRegistrazione < @DataRegistrazione ");
            stbQuery.Append("AND TipoDocumento = @TipoDocumento ");
            // The column name comes from DatiTabella and is formatted into the text, while the
            // code value itself stays a parameter.
            stbQuery.AppendFormat("AND {0} = @CodiceNumerazione ", infoTable[2]);
            // Only finalised rows take part: issued for the ATT families, and for PAS either
            // stocked (received DDTs), registered (received invoices, credit notes and foreign
            // entries) or issued (received and processing orders). Other PAS types get no status
            // filter at all.
            if (entityBase.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || entityBase.TipoFamiglia == TipoFamigliaDocumento.VenditeControparte)
                stbQuery.Append("AND Emesso = 1 ");
            else
            {
                if (entityBase.TipoDocumento == TipologiaDocumento.DDTRicevuto || entityBase.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
                    stbQuery.Append("AND Magazzino = 1 ");
                if (entityBase.TipoDocumento == TipologiaDocumento.FatturaRicevuta || entityBase.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta || entityBase.TipoDocumento == TipologiaDocumento.PrimaNotaEsteroAFornitore || entityBase.TipoDocumento == TipologiaDocumento.PrimaNotaEsteroDaCliente)
                    stbQuery.Append("AND Registrato = 1 ");
                if (entityBase.TipoDocumento == TipologiaDocumento.OrdineMerceRicevuto || entityBase.TipoDocumento == TipologiaDocumento.OrdineInLavorazione)
                    stbQuery.Append("AND Emesso = 1 ");
            }
            // With TOP 1, descending date order returns the closest earlier document.
            stbQuery.Append("Order By DataRegistrazione DESC");

            // Mirror of the first query: strictly later registration, ascending order, so TOP 1
            // returns the closest later document. The status filters must stay identical to the
            // first query, or the two directions would check different sets of rows.
            StringBuilder stbQuery2 = new StringBuilder();
            if (entityBase.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || entityBase.TipoFamiglia == TipoFamigliaDocumento.VenditeControparte)
                stbQuery2.Append("SELECT TOP 1 NumeroDocumento, DataRegistrazione, DataDocumento FROM ATTDocTeste ");
            else
                stbQuery2.Append("SELECT TOP 1 NumeroDocumento, DataRegistrazione, DataDocumento FROM PASDocTeste ");
            stbQuery2.Append("WHERE IdDoc <> @IdDoc ");
            stbQuery2.Append("AND YEAR(DataRegistrazione) = @Anno ");
            stbQuery2.Append("AND DataRegistrazione > @DataRegistrazione ");
            stbQuery2.Append("AND TipoDocumento = @TipoDocumento ");
            stbQuery2.AppendFormat("AND {0} = @CodiceNumerazione ", infoTable[2]);
            if (entityBase.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || entityBase.TipoFamiglia == TipoFamigliaDocumento.VenditeControparte)
                stbQuery2.Append("AND Emesso = 1 ");
            else
            {
                if (entityBase.TipoDocumento == TipologiaDocumento.DDTRicevuto || entityBase.TipoDocumento == TipologiaDocumento.DDTRicevutoDaCliente)
                    stbQuery2.Append("AND Magazzino = 1 ");
                if (entityBase.TipoDocumento == TipologiaDocumento.FatturaRicevuta || entityBase.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta || entityBase.TipoDocumento == TipologiaDocumento.PrimaNotaEsteroAFornitore || entityBase.TipoDocumento == TipologiaDocumento.PrimaNotaEsteroDaCliente)
                    stbQuery2.Append("AND Registrato = 1 ");
                if (entityBase.TipoDocumento == TipologiaDocumento.OrdineMerceRicevuto || entityBase.TipoDocumento == TipologiaDocumento.OrdineInLavorazione)
                    stbQuery2.Append("AND Emesso = 1 ");
            }
            stbQuery2.Append("Order By DataRegistrazione ASC");
            


            DataDB db = DataDBFactory.DBCreate();
            // One parameter set serves both queries, because they use exactly the same parameter
            // names.
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, entityBase.IdDocumento));
            parameters.Add(new DataParameter("@Anno", DataType.Int, entityBase.DataRegistrazione.Year));
            parameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, entityBase.DataRegistrazione));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, entityBase.TipoDocumento));
            parameters.Add(new DataParameter("@CodiceNumerazione", DataType.String, entityBase.CodiceNumerazione));
            DataTable dtControlli = new DataTable();
            DataTable dtControlli2 = new DataTable();
            db.ExecuteRead(dtControlli, stbQuery.ToString(), parameters);
            db.ExecuteRead(dtControlli2, stbQuery2.ToString(), parameters);
            // If neither direction found a row, the method returns before fetching the user's
            // format settings.
            if (dtControlli.Rows.Count == 0 & dtControlli2.Rows.Count == 0)
                return;
            
            // User-specific format used to turn the dates into message text.
            FormatInfo data = CurrentUserContext.Data(Pellarex.EstroAF.UserContext.Current);
            // A neighbour with a blank number is skipped, since there is nothing to compare.
            if (dtControlli.Rows.Count > 0 && !string.IsNullOrWhiteSpace(dtControlli.Rows[0].GetField<string>("NumeroDocumento")))  
            {
                if (string.IsNullOrWhiteSpace(numerazione.Prefisso))
                    Numero = dtControlli.Rows[0].GetField<string>("NumeroDocumento");
                else
                {
                    // The neighbour's number is cut the same way as the document's own number, but
                    // a short one keeps everything after the prefix. With prefix "FT" and
                    // "FT12345": 7 - 2 - 7 = -2, so "12345" is used. A stored number shorter than
                    // the prefix would still make Substring fail.
                    if (dtControlli.Rows[0].GetField<string>("NumeroDocumento").Length - numerazione.Prefisso.Length - 7 < 0)
                        Numero = dtControlli.Rows[0].GetField<string>("NumeroDocumento").Substring(numerazione.Prefisso.Length);
                    else
                        Numero = dtControlli.Rows[0].GetField<string>("NumeroDocumento").Substring(numerazione.Prefisso.Length, 7);
                }

                // String comparison, not numeric: "0001240" against "0001234" gives > 0, so an
                // earlier document with a higher number raises the warning. Numbers of unequal
                // width can sort differently from their numeric values.
                if (Numero.CompareTo(numeroIntero) > 0)
                {
                    DateTime dataReg = dtControlli.Rows[0].GetField<DateTime>("DataRegistrazione");
                    string numDocumento = dtControlli.Rows[0].GetField<string>("NumeroDocumento");
                    DateTime dataDoc = dtControlli.Rows[0].GetField<DateTime>("DataDocumento");
                    // Arguments: registration date, full stored number and document date, all
                    // formatted with the user's settings; the entry is tagged with
                    // "NumeroDocumento".
                    messageList.Add(new MessageItem("Esiste un altro Documento registrato in data {0} con il Numero Documento {1} e Data Documento {0}", -1, "NumeroDocumento", MessageType.Warning, new string[] { dataReg.ToString(data), numDocumento, dataDoc.ToString(data) }));
                }
            }
            // Same steps for the later neighbour.
            if (dtControlli2.Rows.Count > 0 && !string.IsNullOrWhiteSpace(dtControlli2.Rows[0].GetField<string>("NumeroDocumento")))
            {
                if (string.IsNullOrWhiteSpace(numerazione.Prefisso))
                    Numero = dtControlli2.Rows[0].GetField<string>("NumeroDocumento");
                else
                {
                    if (dtControlli2.Rows[0].GetField<string>("NumeroDocumento").Length - numerazione.Prefisso.Length - 7 < 0)
                        Numero = dtControlli2.Rows[0].GetField<string>("NumeroDocumento").Substring(numerazione.Prefisso.Length);
                    else
                        Numero = dtControlli2.Rows[0].GetField<string>("NumeroDocumento").Substring(numerazione.Prefisso.Length, 7);
                }

                // Here the warning fires when a later-registered document carries a smaller
                // number, e.g. "0001200" < "0001234".
                if (Numero.CompareTo(numeroIntero) < 0)
                {
                    DateTime dataReg = dtControlli2.Rows[0].GetField<DateTime>("DataRegistrazione");
                    string numDocumento = dtControlli2.Rows[0].GetField<string>("NumeroDocumento");
                    DateTime dataDoc = dtControlli2.Rows[0].GetField<DateTime>("DataDocumento");
                    messageList.Add(new MessageItem("Esiste un altro Documento registrato in data {0} con il Numero Documento {1} e Data Documento {0}", -1, "NumeroDocumento", MessageType.Warning, new string[] { dataReg.ToString(data), numDocumento, dataDoc.ToString(data) }));
                }
            }

          
        }

        /// <summary>
        /// Warns when another issued document in ATTDocTeste already carries the same number in the
        /// same year, document type and numbering code. It adds at most one message.
        /// </summary>
        public void CheckNumerazioneDocumento(MessageList messageList, DocumentoEntityBase entityBase)
        {
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityBase.TipoDocumento, entityBase.DataRegistrazione, entityBase.TipoFamiglia, entityBase.TipoRegistro, entityBase.CodiceNumerazione);
            string numeroIntero = entityBase.NumeroDocumento;
            // Same prefix cut as in CheckSequenzialitaNumeroData, so the value compared below is
            // the seven-character core whenever a prefix is set.
            if (!string.IsNullOrWhiteSpace(numerazione.Prefisso) && !string.IsNullOrWhiteSpace(entityBase.NumeroDocumento))
            {
                numeroIntero = entityBase.NumeroDocumento.Substring(numerazione.Prefisso.Length, 7);
            }
            string[] infoTable = DatiTabella(entityBase.TipoDocumento);

            StringBuilder stbQuery = new StringBuilder();
            // ATTDocTeste and Emesso = 1 are fixed here, whatever the document's family.
            stbQuery.Append("SELECT TOP 1 NumeroDocumento, DataRegistrazione, DataDocumento FROM ATTDocTeste ");
            stbQuery.Append("WHERE IdDoc <> @IdDoc ");
            stbQuery.Append("AND Year(DataRegistrazione) = @anno ");
            stbQuery.Append("AND TipoDocumento = @TipoDocumento ");
            stbQuery.AppendFormat("AND {0} = @CodiceNumerazione ", infoTable[2]);
            stbQuery.Append("AND Emesso = 1 ");
            // The stored NumeroDocumento column is compared with numeroIntero. With a prefix this
            // is the cut core, so a row matches only if its stored number equals that core
            // exactly.
            stbQuery.Append("AND NumeroDocumento = @NumeroDoc ");
            stbQuery.Append("Order By DataRegistrazione DESC");

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, entityBase.IdDocumento));
            parameters.Add(new DataParameter("@anno", DataType.Int, entityBase.DataRegistrazione.Year));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, entityBase.TipoDocumento));
            parameters.Add(new DataParameter("@CodiceNumerazione", DataType.String, entityBase.CodiceNumerazione));
            parameters.Add(new DataParameter("@NumeroDoc", DataType.String, numeroIntero));
            DataTable dtControlli = new DataTable();
            db.ExecuteRead(dtControlli, stbQuery.ToString(), parameters);
            // No duplicate found means no message.
            if (dtControlli.Rows.Count == 0)
                return;
            

            // Fetched only once a duplicate is known, for formatting the dates.
            FormatInfo data = CurrentUserContext.Data(Pellarex.EstroAF.UserContext.Current);
            DateTime dataReg = dtControlli.Rows[0].GetField<DateTime>("DataRegistrazione");
            string numDocumento = dtControlli.Rows[0].GetField<string>("NumeroDocumento");
            DateTime dataDoc = dtControlli.Rows[0].GetField<DateTime>("DataDocumento");
            messageList.Add(new MessageItem("Esiste un altro Documento numerato in data {0} con il Numero Documento {1} e Data Documento {0}", -1, "NumeroDocumento", MessageType.Warning, new string[] { dataReg.ToString(data), numDocumento, dataDoc.ToString(data) }));
        }

        /// <summary>
        /// Warns when a protocol number clashes with other records of the same year. A clash is the
        /// same number, a lower number registered later, or a higher number registered earlier.
        /// Only general-ledger entries for customers and suppliers, and warehouse movements, are
        /// checked. Any other document type runs no query and adds nothing.
        /// </summary>
        public void CheckSequenzialitaProtocollo(MessageList messageList, DocumentoEntityBase entityBase)
        {
            StringBuilder stbQuery = new StringBuilder("");            
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            DataTable dt = new DataTable();

            // Fetched before the switch, so it is obtained even for document types that run no
            // query.
            FormatInfo data = CurrentUserContext.Data(Pellarex.EstroAF.UserContext.Current);

            switch (entityBase.TipoDocumento)
            {
                case TipologiaDocumento.PrimaNotaCliente:
                case TipologiaDocumento.PrimaNotaFornitore:
                    stbQuery.Append("SELECT Protocollo, DataRegistrazione ");
                    stbQuery.Append("FROM COGPrimeNoteTeste ");
                    // Compares with other non-provisional entries of the same year, VAT register
                    // type and sectional. The sectional value is taken from the entity's
                    // CodiceNumerazione.
                    stbQuery.Append("WHERE IdPrimaNota <> @idPN AND Year(DataRegistrazione) = @anno ");
                    stbQuery.Append("AND TipoRegIva = @tipoReg AND SezionaleIva = @sezionale ");
                    stbQuery.Append("AND (Provvisoria = 0) ");
                    // Example: protocol 5 registered mid-month clashes with protocol 3 registered
                    // later, protocol 8 registered earlier, or another protocol 5. Protocol 3
                    // registered earlier is in order and does not match.
                    stbQuery.Append("AND ((Protocollo = @protocollo) OR ");
                    stbQuery.Append("(Protocollo < @protocollo AND DataRegistrazione > @dataReg) OR ");
                    stbQuery.Append("(Protocollo > @protocollo AND DataRegistrazione < @dataReg)) ");
                    // There is no TOP here, so every clashing row is read, but only the first one,
                    // the lowest protocol, is reported.
                    stbQuery.Append("ORDER BY Protocollo");
                    parameters.Add(new DataParameter("@idPN", DataType.Int, entityBase.IdDocumento));
                    parameters.Add(new DataParameter("@anno", DataType.Int, entityBase.DataRegistrazione.Year));
                    parameters.Add(new DataParameter("@dataReg", DataType.Date, entityBase.DataRegistrazione));
                    parameters.Add(new DataParameter("@tipoReg", DataType.Int, entityBase.TipoRegistro));
                    parameters.Add(new DataParameter("@sezionale", DataType.String, entityBase.CodiceNumerazione));
                    parameters.Add(new DataParameter("@protocollo", DataType.Int, entityBase.Protocollo));
                    db.ExecuteRead(dt, stbQuery.ToString(), parameters);
                    if (dt.Rows.Count > 0)
                    {
                        DateTime dataReg = dt.Rows[0].GetField<DateTime>("DataRegistrazione");
                        int nProtocollo = dt.Rows[0].GetField<int>("Protocollo");
                        messageList.Add(new MessageItem("Esiste un'altra prima nota in data {0} con il numero protocollo {1}", -1, MessageType.Warning, new string[] { dataReg.ToString(data), nProtocollo.ToString() }));
                    }
                    break;
                case TipologiaDocumento.MovimentoDiMagazzino:
                    // Replaced with a new builder. Nothing was appended before reaching this case,
                    // so the result is the same as reusing it.
                    stbQuery = new StringBuilder();
                    // DataReg is aliased to DataRegistrazione, so the row is read with the same
                    // column name as the ledger case.
                    stbQuery.Append("SELECT TOP 1 T.Protocollo, T.DataReg as DataRegistrazione, C.IncDDT, T.CodBollettario ");
                    stbQuery.Append("FROM MAGMovTeste T ");
                    stbQuery.Append("INNER JOIN MAGCausaliMagazzino C ");
                    stbQuery.Append("  ON T.CodCausale = C.CodCausale ");
                    // Same-year movements whose causal has the matching DDT increment type and
                    // whose bollettario equals the entity's CodiceNumerazione.
                    stbQuery.Append("WHERE YEAR(T.DataReg) = @AnnoDataRegistrazione ");
                    stbQuery.Append(" AND C.IncDDT = @TipoDdt ");
                    stbQuery.Append(" AND T.CodBollettario = @CodBollettario ");
                    // Same three clash conditions as the ledger case, applied to T.Protocollo and
                    // T.DataReg.
                    stbQuery.Append(" AND ((T.Protocollo > @Protocollo ");
                    stbQuery.Append("     AND T.DataReg < @DataRegistrazione) ");
                    stbQuery.Append("   OR (T.Protocollo < @Protocollo ");
                    stbQuery.Append("     AND T.DataReg > @DataRegistrazione) ");
                    stbQuery.Append("   OR (T.Protocollo = @Protocollo)) ");
                    // Only the four DDT document types, plus rows whose TipoDocumento is 0, are
                    // taken into account.
                    stbQuery.Append(" AND (T.TipoDocumento = @tpdDDTEmesso ");
                    stbQuery.Append("   OR T.TipoDocumento = @tpdDDTEmessoAFornitore ");
                    stbQuery.Append("   OR T.TipoDocumento = @tpdDDTRicevuto ");
                    stbQuery.Append("   OR T.TipoDocumento = @tpdDDTRicevutoDaCliente ");
                    stbQuery.Append("   OR T.TipoDocumento = 0) ");
                    // The movement's own row is excluded only when it already has a positive id.
                    // An unsaved movement has nothing to exclude.
                    if (entityBase.IdDocumento > 0)
                    {
                        stbQuery.Append("AND IdMovMag <> @IdMovMag ");
                    }
                    // TOP 1 with this order reports the most recently registered clash, taking the
                    // highest protocol among those on the same date.
                    stbQuery.Append("ORDER BY DataReg DESC, Protocollo DESC ");
                    // Added unconditionally, even when the IdMovMag clause above was not appended.
                    parameters.Add(new DataParameter("@IdMovMag", DataType.Int, entityBase.IdDocumento));
                    parameters.Add(new DataParameter("@AnnoDataRegistrazione", DataType.Int, entityBase.DataRegistrazione.Year));
                    parameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, entityBase.DataRegistrazione));

                    TipoIncrementoBollettario tipoDdt;
                    // Customer register maps to increment type Acquisti and supplier register to
                    // Vendite. Every other register maps to Nessuno.
                    switch (entityBase.TipoRegistro)
                    {
                        case TipoRegistro.Cliente:
                            tipoDdt = TipoIncrementoBollettario.Acquisti;
                            break;
                        case TipoRegistro.Fornitore:
                            tipoDdt = TipoIncrementoBollettario.Vendite;
                            break;
                        default:
                            tipoDdt = TipoIncrementoBollettario.Nessuno;
                            break;
                    }
                    // The enum is passed as its integer value to match C.IncDDT.
                    parameters.Add(new DataParameter("@TipoDdt", DataType.Int, (int)tipoDdt));
                    parameters.Add(new DataParameter("@CodBollettario", DataType.String, entityBase.CodiceNumerazione));
                    parameters.Add(new DataParameter("@Protocollo", DataType.Int, entityBase.Protocollo));
                    parameters.Add(new DataParameter("@tpdDDTEmesso", DataType.Int, (int)TipologiaDocumento.DDTEmesso));
                    parameters.Add(new DataParameter("@tpdDDTEmessoAFornitore", DataType.Int, (int)TipologiaDocumento.DDTEmessoAFornitore));
                    parameters.Add(new DataParameter("@tpdDDTRicevuto", DataType.Int, (int)TipologiaDocumento.DDTRicevuto));
                    parameters.Add(new DataParameter("@tpdDDTRicevutoDaCliente", DataType.Int, (int)TipologiaDocumento.DDTRicevutoDaCliente));
                    db.ExecuteRead(dt, stbQuery.ToString(), parameters);
                    if (dt.Rows.Count > 0)
                    {                         
                        DateTime dataReg = dt.Rows[0].GetField<DateTime>("DataRegistrazione");
                        int nProtocollo = dt.Rows[0].GetField<int>("Protocollo");
                        messageList.Add(new MessageItem("Esiste un altro movimento di magazzino in data {0} con il numero protocollo {1}", -1, MessageType.Warning, new string[] { dataReg.ToString(data), nProtocollo.ToString() }));
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true if the bollettario code appears in the given year, first in the document
        /// headers and then in warehouse movements. The second query runs only when the first finds
        /// nothing.
        /// </summary>
        public bool BollettarioUtilizzato(TipoBollettario tipoBollettario, int anno, string codBollettario)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Append("SELECT TOP 1 IdDoc ");
            stbQuery.Append("FROM ");
            // Vendite reads ATTDocTeste and Acquisti reads PASDocTeste.
            if (tipoBollettario == TipoBollettario.Vendite)
            {
                stbQuery.Append("ATTDocTeste ");
            }
            if (tipoBollettario == TipoBollettario.Acquisti)
            {
                stbQuery.Append("PASDocTeste ");
            }
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodBollettario = @CodBollettario");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodBollettario", DataType.String, codBollettario));
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteRead(dt, stbQuery.ToString(), parameters);

            if (dt.Rows.Count > 0)
                return true;


            // The builder is cleared and reused. The same parameter set works because the movement
            // query uses the same two names.
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdMovMag ");
            stbQuery.Append("FROM MAGMovTeste ");
            stbQuery.Append("WHERE YEAR(DataReg) = @Anno ");
            stbQuery.Append("AND CodBollettario = @CodBollettario ");
            // The counterparty type is written into the SQL as a number. Vendite filters on
            // customer movements, and every other value of tipoBollettario filters on supplier
            // movements.
            if (tipoBollettario == TipoBollettario.Vendite)
                stbQuery.AppendFormat("AND TipoCliFor = {0} ", Convert.ToInt16(TipoAnagrafica.Cliente));
            else
                stbQuery.AppendFormat("AND TipoCliFor = {0} ", Convert.ToInt16(TipoAnagrafica.Fornitore));

            // A fresh table, so rows from the first read cannot make the second check true.
            dt = new DataTable();
            db.ExecuteRead(dt, stbQuery.ToString(), parameters);

            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if the order class code was used in the given year: customer orders
        /// (OrdineEmesso) in ATTDocTeste, supplier orders (OrdineMerceRicevuto) in PASDocTeste.
        /// </summary>
        public bool ClasseOrdineUtilizzata(TipoControparte tipoClienteFornitore, int anno, string codClasseOrdine)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdDoc ");
            stbQuery.Append("FROM ");
            
            if (tipoClienteFornitore == TipoControparte.Cliente)
            {
                stbQuery.Append("ATTDocTeste ");
            }
            if (tipoClienteFornitore == TipoControparte.Fornitore)
            {
                stbQuery.Append("PASDocTeste ");
            }
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            stbQuery.Append("AND TipoDocumento = @TipoDocumento");

            // The document type parameter is chosen with the same two conditions as the table, so
            // table and type always match.
            if (tipoClienteFornitore == TipoControparte.Cliente)
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineEmesso));
            }
            if (tipoClienteFornitore == TipoControparte.Fornitore)
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineMerceRicevuto));
            }
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasseOrdine));
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

       /// <summary>
       /// Same lookup as ClasseOrdineUtilizzata, with identical tables and document types; only the
       /// class code comes from codClasseOfferta.
       /// </summary>
       public bool ClasseOffertaUtilizzata(TipoControparte tipoClienteFornitore, int anno, string codClasseOfferta)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Append("SELECT TOP 1 IdDoc ");
            stbQuery.Append("FROM ");
            
            if (tipoClienteFornitore == TipoControparte.Cliente)
            {
                stbQuery.Append("ATTDocTeste ");
            }
            if (tipoClienteFornitore == TipoControparte.Fornitore)
            {
                stbQuery.Append("PASDocTeste ");
            }
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            stbQuery.Append("AND TipoDocumento = @TipoDocumento");

            if (tipoClienteFornitore == TipoControparte.Cliente)
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineEmesso));
            }
            if (tipoClienteFornitore == TipoControparte.Fornitore)
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.OrdineMerceRicevuto));
            }
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasseOfferta));
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }        
        /// <summary>
        /// Returns true if any intervention report (RapportoIntervento) registered in the given
        /// year has an intervention row with this class.
        /// </summary>
        public bool ClasseInterventoUtilizzata(int anno, string codClasseIntervento)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 T.IdDoc ");
            stbQuery.Append("FROM ATTDocTeste T ");
            // Because of the inner join, a header with no intervention rows never matches, and the
            // class is read from the row, not from the header.
            stbQuery.Append("INNER JOIN ATTDocInterventi I ON T.IdDoc = I.IdDoc ");
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND I.CodClasse = @CodClasse ");
            stbQuery.Append("AND TipoDocumento = @TipoDocumento");
           
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.RapportoIntervento));
            
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasseIntervento));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }
        /// <summary>
        /// Returns true if any job-order estimate registered in the given year uses this class.
        /// </summary>
        public bool ClassePreventivoPerCommessaUtilizzata(int anno, string codClassePreventivo)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdPreventivo ");
            stbQuery.Append("FROM ANAPreventiviCommessa ");
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClassePreventivo));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }
        /// <summary>
        /// Returns true if any receipt header registered in the given year uses this class.
        /// </summary>
        public bool ClasseScontrinoUtilizzata(int anno, string codClasseScontrino)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 CodClasse ");
            stbQuery.Append("FROM MAGScontriniTeste ");
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasseScontrino));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if any packing list registered in the given year uses this class.
        /// </summary>
        public bool ClassePackingListUtilizzata(int anno, string codClassePackingList)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 CodClasse ");
            stbQuery.Append("FROM ATTPackingTeste ");
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClassePackingList));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Expense notes are matched on the year of DataDocumento, not on a registration date.
        /// </summary>
        public bool ClasseNotaSpeseUtilizzata(int anno, string codClasse)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdNotaSpese ");
            stbQuery.Append("FROM TSHNotaspeseTeste ");
            stbQuery.Append("WHERE YEAR(DataDocumento) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasse));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if any travel record dated in the given year (DataDocumento) uses this
        /// class.
        /// </summary>
        public bool ClasseTrasferteUtilizzata(int anno, string codClasse)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdTrasferta ");
            stbQuery.Append("FROM TSHTrasferteTeste ");
            stbQuery.Append("WHERE YEAR(DataDocumento) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasse));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }
        /// <summary>
        /// Returns true if any timesheet dated in the given year (DataDocumento) uses this class.
        /// </summary>
        public bool ClasseTimeSheetUtilizzata(int anno, string codClasse)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdTimeSheet ");
            stbQuery.Append("FROM TSHTimeSheetTeste ");
            stbQuery.Append("WHERE YEAR(DataDocumento) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasse));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if any contract registered in the given year uses this class.
        /// </summary>
        public bool ClasseContrattoUtilizzata(int anno, string codClasseContratto)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("SELECT TOP 1 IdDoc ");
            stbQuery.Append("FROM CRMContratti  ");
            stbQuery.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            stbQuery.Append("AND CodClasse = @CodClasse ");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasseContratto));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }
        /// <summary>
        /// Returns true if a distinta with this class exists in the year.
        /// AnticipazioneContabileCosti is looked up in COGDistinteAnticipiTeste by class only;
        /// every other type is looked up in COGDistinte by document type and class.
        /// </summary>
        public bool NumerazioneDistintaUtilizzata(TipologiaDocumento tipoDocumento, short codEsercizio, string codClasse)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            if (tipoDocumento == TipologiaDocumento.AnticipazioneContabileCosti)
            {
                stbQuery.Append("SELECT TOP 1 idDistinta ");
                stbQuery.Append("FROM ");
                stbQuery.Append("COGDistinteAnticipiTeste ");
                stbQuery.Append("WHERE YEAR(DataDistinta) = @Anno ");
                stbQuery.Append("AND CodClasse = @CodClasse");
            }
            else
            {
                stbQuery.Append("SELECT TOP 1 idDistinta ");
                stbQuery.Append("FROM ");
                stbQuery.Append("COGDistinte ");
                stbQuery.Append("WHERE YEAR(DataDistinta) = @Anno ");
                stbQuery.Append("AND TipoDocumento = @TipoDocumento AND CodClasse = @CodClasse");
            }
            // codEsercizio is compared directly with YEAR(DataDistinta). The TipoDocumento
            // parameter is added in both branches, although only the second query names it.
            parameters.Add(new DataParameter("@Anno", DataType.Int, codEsercizio));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasse));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns true if any general-ledger entry with this VAT sectional and register type falls
        /// in the year. The year is given as a date range, from the first day of month 1 to the
        /// last day of month 12 of anno, built by DateUtility.
        /// </summary>
        public bool SezionaleIvaUtilizzato(string sezionale, TipoRegistro tipoRegistroIva, int anno)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Append("SELECT TOP 1 IDPrimaNota ");
            stbQuery.Append("FROM ");
            stbQuery.Append("COGPrimeNoteTeste ");
            stbQuery.Append("WHERE SezionaleIva = @sezionaleIva ");
            stbQuery.Append("AND TipoRegIva = @tipoRegistro ");
            stbQuery.Append("AND DataRegistrazione BETWEEN @DataInizio AND @DataFine ");
            parameters.Add(new DataParameter("@sezionaleIva", DataType.String, sezionale));
            parameters.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistroIva));
            parameters.Add(new DataParameter("@DataInizio", DataType.Date, DateUtility.PrimoGiornoMese(1, anno)));
            parameters.Add(new DataParameter("@DataFine", DataType.Date, DateUtility.UltimoGiornoMese(12, anno)));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        public bool ClasseContrattoStanziamentoUtilizzata(int anno, string codClasseContratto)
        {
            DataTable dt = new DataTable();
            DataParameters parameters = new DataParameters();
            StringBuilder stbQuery = new StringBuilder();
            stbQuery.Clear();
            stbQuery.Append("select top(1) Testa.IdGestioneStanziamento  ");
            stbQuery.Append("from BDGGestioneStanziamentoTeste Testa ");
            stbQuery.Append("inner join BDGGestioneStanziamentoRighe Righe on Righe.IdGestioneStanziamento = Testa.IdGestioneStanziamento ");
            // Rows are tied to financial years by matching Righe.Anno with Esercizio.CodEsercizio.
            stbQuery.Append("inner join STDEsercizi Esercizio on Righe.Anno = Esercizio.CodEsercizio ");
            stbQuery.Append("where @Anno between Esercizio.DataInizio and Esercizio.DataFine ");
            stbQuery.Append("and Testa.CodClasse = @CodClasse");
            parameters.Add(new DataParameter("@Anno", DataType.Int, anno));
            parameters.Add(new DataParameter("@CodClasse", DataType.String, codClasseContratto));
            DataDBFactory.DBCreate().ExecuteRead(dt, stbQuery.ToString(), parameters);
            if (dt.Rows.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Maps a document type to four names: the numbering table, its year column, the
        /// numbering-code column and the type column. In this file only element 2 is read.
        /// </summary>
        private string[] DatiTabella(TipologiaDocumento tipoDocumento)
        {
            // A document type not covered by any case gets this array back with all four elements
            // left null.
            string[] infoTable = new string[4];
            switch (tipoDocumento)
            {
                case TipologiaDocumento.Offerta:
                case TipologiaDocumento.Preventivo:
                    infoTable[0] = "STDClassiOfferte"; infoTable[1] = "Anno"; infoTable[2] = "CodClasseOfferta"; infoTable[3] = "TipoOfferta";
                    break;
                case TipologiaDocumento.OrdineEmesso:
                case TipologiaDocumento.OrdineMerceRicevuto:
                    infoTable[0] = "STDClassiOrdini"; infoTable[1] = "Anno"; infoTable[2] = "CodClasse"; infoTable[3] = "TipoOrdine";
                    break;
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.DDTEmessoAFornitore:
                case TipologiaDocumento.DDTRicevuto:
                case TipologiaDocumento.DDTRicevutoDaCliente:
                    infoTable[0] = "STDBollettari"; infoTable[1] = "Anno"; infoTable[2] = "CodBollettario"; infoTable[3] = "Vendite";
                    break;
                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.FatturaAccompagnatoria:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    infoTable[0] = "COGNumerazioniIva"; infoTable[1] = "Anno"; infoTable[2] = "SezionaleIva"; infoTable[3] = "TiporegIva";
                    break;
                case TipologiaDocumento.FatturaEsteraEmessa:
                case TipologiaDocumento.FatturaEsteraRicevuta:
                case TipologiaDocumento.FatturaEsteraOmaggio:
                case TipologiaDocumento.PrimaNotaEsteroAFornitore:
                case TipologiaDocumento.PrimaNotaEsteroDaCliente:
                    // Foreign documents use CodEsercizio as the year column and have no type
                    // column, so element 3 is empty.
                    infoTable[0] = "COGNumerazioniExtra"; infoTable[1] = "CodEsercizio"; infoTable[2] = "SezionaleIva"; infoTable[3] = string.Empty;
                    break;
                case TipologiaDocumento.RichiestaDiAcquisto:
                    infoTable[0] = "STDClassiRichiesteAcquisto"; infoTable[1] = "Anno"; infoTable[2] = "CodClasse"; infoTable[3] = string.Empty;
                    break;
                case TipologiaDocumento.OrdineInLavorazione:
                    infoTable[0] = "STDClassiOrdiniLavorazione"; infoTable[1] = "Anno"; infoTable[2] = "CodClasse"; infoTable[3] = string.Empty;
                    break;
                case TipologiaDocumento.RapportoIntervento:
                    infoTable[0] = "CRMClassiInterventi"; infoTable[1] = "Anno"; infoTable[2] = "CodClasse"; infoTable[3] = string.Empty;
                    break;
            }

            return infoTable;
        }
    }
}
