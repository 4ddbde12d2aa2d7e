/*
 * Parses a fixed-width bank statement file, line by line, into RigaFileBanca movement rows, and
 * writes a header and rows to the COGEstrattiContoBanca tables. LeggiFile reads the record type at
 * positions 1–2 of each line and sends the line to a ScriviRecord handler. The handlers share
 * state through the fields: RH starts a file and checks whether it was already imported, 61 checks
 * the account and starts a row, each 62 opens a movement, 63 lines enrich it, and EF flushes the
 * last one. A failed check sets a discard flag, so LeggiFile skips lines until the next RH, and
 * the reason is kept in ErroriScarti.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Parser state lives in the fields, so one instance should read one file at a time.
    /// </summary>
    public class RiconciliazioneBancariaDataLayer : DataLayerBase
    {
        /// <summary>
        /// True from an RH until the first 62, so that 62 fills the current row instead of flushing
        /// an empty one.
        /// </summary>
        private bool mFirstTime;
        /// <summary>
        /// Discard flag for the current file. It is set by the duplicate check or by a failed 61
        /// check, and cleared by the next RH.
        /// </summary>
        private bool mScarto;
        /// <summary>
        /// Bank id resolved by record 61 and copied into every new row by AssegnaCampiComuni.
        /// </summary>
        private int mBancaDitta;
        /// <summary>
        /// Taken from the RH record together with mDataCreazione; the pair is the key for the
        /// duplicate check and is copied into each row.
        /// </summary>
        private string mIdentificativoFile;
        private DateTime mDataCreazione;

        /// <summary>
        /// Replaced at every LeggiFile call, so it holds only the discard reasons of the last read.
        /// </summary>
        public MessageList ErroriScarti { get; set; }

        /// <summary>
        /// Sign character at position 25 of a 62 record.
        /// </summary>
        private const string SEGNO_CREDITO = "C";
        private const string DIVISA_EURO = "EUR";

        /// <summary>
        /// Protected, so only subclasses can create an instance.
        /// </summary>
        protected RiconciliazioneBancariaDataLayer(string itemName) :
            base(itemName)
        {
        }

        /// <summary>
        /// Lettura del file delle righe dei documenti
        /// </summary>
        public virtual List<RigaFileBanca> LeggiFile(string[] contenutoFile)
        {

            // Reset the error list and discard flag so that state from a previous call does not
            // leak into this read.
            ErroriScarti = new MessageList();
            List<RigaFileBanca> listDaSalvare = new List<RigaFileBanca>();
            // Placeholder row. Records 61 and 62 replace this local through ref, and the other
            // handlers receive whatever row is current.
            RigaFileBanca rigaFileBanca = new RigaFileBanca();
            mScarto = false;

            foreach (string riga in contenutoFile)
            {
                // Blank lines are skipped. A non-blank line shorter than 3 characters makes
                // Substring throw.
                if (!string.IsNullOrWhiteSpace(riga))
                {
                    string tipoRecord = riga.Substring(1, 2);
                    // While a file is discarded, only an RH can end the skipping, because it
                    // starts a new file and runs its own duplicate check.
                    if (mScarto && tipoRecord != "RH")
                    {
                        continue;
                    }

                    switch (tipoRecord)
                    {
                        case "RH":
                            this.ScriviRecordRH(riga, rigaFileBanca);
                            break;
                        case "61":
                            this.ScriviRecord61(riga, ref rigaFileBanca);
                            break;
                        case "62":
                            this.ScriviRecord62(riga, ref rigaFileBanca, listDaSalvare);
                            break;
                        case "63":
                            this.ScriviRecord63(riga, rigaFileBanca);
                            break;
                        case "64":
                            this.ScriviRecord64(riga, rigaFileBanca);
                            break;
                        case "65":
                            this.ScriviRecord65(riga, rigaFileBanca);
                            break;
                        case "EF":
                            this.ScriviRecordEF(riga, rigaFileBanca, listDaSalvare);
                            break;
                        default:
                            break;
                    }
                }
            }

            // Returns only rows flushed by a 62 or an EF. A row still pending when the input ends
            // without an EF is not returned.
            return listDaSalvare;
        }

        /// <summary>
        /// scrittura del record di tipo RH
        /// </summary>
        public virtual void ScriviRecordRH(string riga, RigaFileBanca rigaFileBanca)
        {
            mScarto = false;
            mFirstTime = true;

            // Fixed positions in the RH record: creation date at 13–18 and file identifier at
            // 19–38.
            mIdentificativoFile = riga.Substring(19, 20);
            mDataCreazione = GetData(riga.Substring(13, 6));

            // Must run after both fields are set, because the query uses them as parameters.
            ControllaDuplicazioneFile();
        }

        private void ControllaDuplicazioneFile()
        {
            // Looks for a header already written by SalvaTesta with the same identifier and
            // creation date. Any match discards the whole file.
            DataParameters dataParams = new DataParameters {
                                        new DataParameter("@IdentificativoFile", DataType.String, mIdentificativoFile),
                                        new DataParameter("@DataCreazione", DataType.Date, mDataCreazione) };
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            string cmd = "SELECT TOP 1 * FROM COGEstrattiContoBancaTesta" +
                            " WHERE IdentificativoFile = @IdentificativoFile AND DataCreazione = @DataCreazione ";
            dataDB.ExecuteRead(dt, cmd, dataParams);
            if (dt.Rows.Count > 0)
            {
                mScarto = true;
                ErroriScarti.Add(new MessageItem("Il file con identificativo " + mIdentificativoFile + " risulta essere già importato ed è stato scartato.", -1));
            } 

        }

        /// <summary>
        /// Uses ref so the caller's variable points to a new object. A row already added to the
        /// list is left unchanged.
        /// </summary>
        private void AssegnaCampiComuni(ref RigaFileBanca rigaFileBanca)
        {
            rigaFileBanca = new RigaFileBanca();
            rigaFileBanca.BancaDitta = mBancaDitta;
            rigaFileBanca.IdentificativoFile = mIdentificativoFile;
            rigaFileBanca.DataCreazione = mDataCreazione;
        }

        /// <summary>
        /// scrittura del record di tipo EF
        /// </summary>
        public virtual void ScriviRecordEF(string riga, RigaFileBanca rigaFileBanca, List<RigaFileBanca> listDaSalvare)
        {
            // A discarded file never contributes rows, even when a subclass calls this handler
            // directly.
            if (mScarto)
            {
                return;
            }

            // The pending row is added only if a 62 set its DataValuta, as judged by
            // DBHelper.IsNullDate. A statement with no movements adds nothing.
            if (!DBHelper.IsNullDate(rigaFileBanca.DataValuta))
            {
                listDaSalvare.Add(rigaFileBanca);
            }
        }

        /// <summary>
        /// scrittura del record di tipo 62
        /// </summary>
        public virtual void ScriviRecord62(string riga, ref RigaFileBanca rigaFileBanca, List<RigaFileBanca> listDaSalvare)
        {

            // A movement is complete only when the next 62 or an EF arrives, since 63 lines that
            // follow it fill more fields. So every 62 after the first flushes the previous row and
            // starts a fresh one.
            if (!mFirstTime)
            {
                listDaSalvare.Add(rigaFileBanca);
                AssegnaCampiComuni(ref rigaFileBanca);
            }

            // Fixed positions: value date at 13–18, booking date at 19–24, sign at 25, amount at
            // 26–40, CBI reason code at 41–42.
            rigaFileBanca.DataValuta = GetData(riga.Substring(13, 6));
            rigaFileBanca.DataRegistrazione = GetData(riga.Substring(19, 6));
            rigaFileBanca.CodCausaleCBI = riga.Substring(41, 2);
            CausaleCBI causaleCBI = AlbeTorCommon.GetCausaleCBI(AlbeTor, rigaFileBanca.CodCausaleCBI);
            // Rows whose CBI reason is marked EscludiDaLettura are still returned, only flagged.
            rigaFileBanca.Esclusa = causaleCBI.EscludiDaLettura;

            // The amount is the raw 15-character text converted as is. For example,
            // "000000000012345" becomes 12345. A "C" sign fills ImportoDare, and any other sign
            // fills ImportoAvere.
            if (riga.Substring(25, 1) == SEGNO_CREDITO)
                rigaFileBanca.ImportoDare = Convert.ToDecimal(riga.Substring(26, 15));
            else
                rigaFileBanca.ImportoAvere = Convert.ToDecimal(riga.Substring(26, 15));

            mFirstTime = false;
        }

        /// <summary>
        /// scrittura del record di tipo 63
        /// </summary>
        public virtual void ScriviRecord63(string riga, RigaFileBanca rigaFileBanca)
        {
            // The three-character tag at 13–15 picks the subtype. Any unknown tag is treated as
            // free description text.
            switch (riga.Substring(13, 3))
            {
                case "KKK":
                    this.ScriviRecord63KKK(riga, rigaFileBanca);
                    break;
                case "YYY":
                    this.ScriviRecord63YYY(riga, rigaFileBanca);
                    break;
                case "YY2":
                    this.ScriviRecord63YY2(riga, rigaFileBanca);
                    break;
                case "ZZ1":
                    this.ScriviRecord63ZZ1(riga, rigaFileBanca);
                    break;
                case "ZZ2":
                    this.ScriviRecord63ZZ2(riga, rigaFileBanca);
                    break;
                case "ZZ3":
                    this.ScriviRecord63ZZ3(riga, rigaFileBanca);
                    break;
                case "ID1":
                    this.ScriviRecord63ID1(riga, rigaFileBanca);
                    break;
                case "RI1":
                    this.ScriviRecord63RI1(riga, rigaFileBanca);
                    break;
                case "RI2":
                    this.ScriviRecord63RI2(riga, rigaFileBanca);
                    break;
                default:
                    this.ScriviRecord63Libero(riga, rigaFileBanca);
                    break;
            }
        }

        /// <summary>
        /// scrittura del record di tipo 63KKK
        /// </summary>
        public virtual void ScriviRecord63KKK(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63YYY
        /// </summary>
        public virtual void ScriviRecord63YYY(string riga, RigaFileBanca rigaFileBanca)
        {
            // Fiscal code at 24–39 and name at 40–79; the name is not written by SalvaRiga.
            rigaFileBanca.CodificaFiscaleOrdinante = riga.Substring(24, 16);
            rigaFileBanca.ClienteOrdinante = riga.Substring(40, 40);
        }

        /// <summary>
        /// scrittura del record di tipo 63YY2
        /// </summary>
        public virtual void ScriviRecord63YY2(string riga, RigaFileBanca rigaFileBanca)
        {
            // Reads 27 characters starting at position 66.
            rigaFileBanca.IBANOrdinante = riga.Substring(66, 27);
        }

        /// <summary>
        /// scrittura del record di tipo 63ZZ1
        /// </summary>
        public virtual void ScriviRecord63ZZ1(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63ZZ2
        /// </summary>
        public virtual void ScriviRecord63ZZ2(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63ZZ3
        /// </summary>
        public virtual void ScriviRecord63ZZ3(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63ID1
        /// </summary>
        public virtual void ScriviRecord63ID1(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63RI1
        /// </summary>
        public virtual void ScriviRecord63RI1(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63RI2
        /// </summary>
        public virtual void ScriviRecord63RI2(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// scrittura del record di tipo 63 (descrizione libera)
        /// </summary>
        public virtual void ScriviRecord63Libero(string riga, RigaFileBanca rigaFileBanca)
        {
            // The first free-text line sets the description, and later lines are appended after a
            // newline. Each read takes 107 characters, so the line must be at least 120 characters
            // long.
            if (String.IsNullOrEmpty(rigaFileBanca.DescrizioneEstesa))
            {
                rigaFileBanca.DescrizioneEstesa = riga.Substring(13, 107);
            }
            else
            {
                rigaFileBanca.DescrizioneEstesa = rigaFileBanca.DescrizioneEstesa + Environment.NewLine + riga.Substring(13, 107);
            }
        }

        /// <summary>
        /// scrittura del record di tipo 61
        /// </summary>
        public virtual void ScriviRecord61(string riga, ref RigaFileBanca rigaFileBanca)
        {
            // Account parts read from fixed positions, with lengths 2+2+1+5+5+12, which is 27
            // characters in total once joined by CreaCodiceIban.
            var paese = riga.Substring(99, 2);
            var checkdigit = riga.Substring(101, 2);
            var abiBanca = riga.Substring(51, 1);
            var capBanca = riga.Substring(52, 5);
            var abiConto = riga.Substring(57, 5);
            var numeroConto = riga.Substring(62, 12);
            var divisa = riga.Substring(74, 3);

            // Checks run in order: IBAN validity, currency, then bank lookup. The first two return
            // at once, so the later checks are not reached.
            if (!UtilityGestionale.IbanValido(UtilityGestionale.CreaCodiceIban(checkdigit, abiBanca, capBanca, abiConto, numeroConto, paese)))
            {
                mScarto = true;
                ErroriScarti.Add(new MessageItem("l'IBAN del file con Identificativo: " + mIdentificativoFile + " non è valido. Il file non è stato importato.", -1));
                return;
            }

            // Only EUR statements are accepted.
            if (divisa != DIVISA_EURO)
            {
                mScarto = true;
                ErroriScarti.Add(new MessageItem("La divisa del file con Identificativo: " + mIdentificativoFile + " non è in Euro. Il file non è stato importato.", -1));
                return;
            }

            var listBanche = AlbeTorCommon.GetBancheDittaIBAN(AlbeTor, paese, checkdigit, abiBanca, capBanca, abiConto, numeroConto);
            // Exactly one matching company bank is required. Both zero matches and several matches
            // discard the file.
            switch (listBanche.Count)
            {
                case 0:
                    mScarto = true;
                    ErroriScarti.Add(new MessageItem("La Banca del file con Identificativo: " + mIdentificativoFile + " non è censita. Il file non è stato importato.", -1));
                    break;
                case 1:
                    mBancaDitta = listBanche[0].IdBanca;
                    break;
                default:
                    mScarto = true;
                    ErroriScarti.Add(new MessageItem("L'IBAN del file con Identificativo: " + mIdentificativoFile + " ha diverse banche associate. Il file non è stato importato.", -1));
                    break;
            }

            // Starts a fresh row carrying the bank, file identifier and creation date, for the 62
            // records that follow.
            AssegnaCampiComuni(ref rigaFileBanca);

        }

        /// <summary>
        /// scrittura del record di tipo 64
        /// </summary>
        public virtual void ScriviRecord64(string riga, RigaFileBanca rigaFileBanca)
        {
        
        }

        /// <summary>
        /// scrittura del record di tipo 65
        /// </summary>
        public virtual void ScriviRecord65(string riga, RigaFileBanca rigaFileBanca)
        {

        }

        /// <summary>
        /// Salva il record in testa del file coinvolto
        /// </summary>
        public virtual void SalvaTesta(RigaFileBanca riga, int idEstratto)
        {
            // Writes one header row under the caller's idEstratto, which the rows from SalvaRiga
            // share in their IdEstratto column. Its identifier and creation date are what
            // ControllaDuplicazioneFile later matches.
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParams = new DataParameters {
                                        new DataParameter("@IdEstratto", DataType.Int, idEstratto),
                                        new DataParameter("@IdBancaDitta", DataType.Int, riga.BancaDitta),
                                        new DataParameter("@DataCreazione", DataType.Date, riga.DataCreazione),
                                        new DataParameter("@IdentificativoFile", DataType.String, riga.IdentificativoFile) };


            string cmd = @"INSERT INTO COGEstrattiContoBancaTesta (IdEstratto, IdBancaDitta, DataCreazione, IdentificativoFile) 
                            VALUES (@IdEstratto, @IdBancaDitta, @DataCreazione, @IdentificativoFile)";
            dataDB.ExecuteCommand(cmd, dataParams);

        }

        /// <summary>
        /// salva il record della riga
        /// </summary>
        public virtual void SalvaRiga(RigaFileBanca riga, int idEstratto, short idRiga)
        {
            // Each row is stored under the caller's idEstratto and idRiga. A null free-text
            // description is passed as is.
            DataParameters dataParams = new DataParameters {
                new DataParameter("@IdEstratto", DataType.Int, idEstratto),
                new DataParameter("@idRiga", DataType.Int, idRiga),                                        
                new DataParameter("@DataValuta", DataType.Date, riga.DataValuta),
                new DataParameter("@DataRegistrazione", DataType.Date, riga.DataRegistrazione),
                new DataParameter("@ImportoDare", DataType.Decimal, riga.ImportoDare),
                new DataParameter("@ImportoAvere", DataType.Decimal, riga.ImportoAvere),
                new DataParameter("@CodCausaleCBI", DataType.String, riga.CodCausaleCBI),
                new DataParameter("@Esclusa", DataType.Boolean, riga.Esclusa),
                new DataParameter("@CodificaFiscaleOrdinante", DataType.String, riga.CodificaFiscaleOrdinante),
                new DataParameter("@IbanOrdinante", DataType.String, riga.IBANOrdinante),
                new DataParameter("@DescrizioneEstesa", DataType.String, riga.DescrizioneEstesa)
                };


            string cmd = @"INSERT INTO COGEstrattiContoBancaRighe (IdEstratto, IdRiga, DataValuta, DataRegistrazione, ImportoDare, ImportoAvere, CodCausaleCBI, Esclusa, CodificaFiscaleOrdinante, IbanOrdinante, 
                                DescrizioneEstesa) 
                            VALUES (@IdEstratto, @IdRiga, @DataValuta, @DataRegistrazione, @ImportoDare, @ImportoAvere, @CodCausaleCBI, @Esclusa, @CodificaFiscaleOrdinante, @IbanOrdinante, @DescrizioneEstesa)";

            DataDBFactory.DBCreate().ExecuteCommand(cmd, dataParams);
        }

        /// <summary>
        /// Restituisce una data dalla stringa di input passata in formato ddMMyy
        /// </summary>
        private DateTime GetData(string data)
        {
            // Expects exactly six digits for day, month and two-digit year. Any other text makes
            // ParseExact throw a FormatException, which stops the whole LeggiFile call.
            return DateTime.ParseExact(data, "ddMMyy", CultureInfo.InvariantCulture);
        }
    }
}
