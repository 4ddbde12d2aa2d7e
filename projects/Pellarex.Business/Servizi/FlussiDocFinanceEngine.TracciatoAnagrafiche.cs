/*
 * Writes a fixed-width ASCII export of chart-of-accounts, client and supplier records, and reads
 * fields back out of the fixed-width movement line held in mRigaMovimento.
 * EstraiTracciatoAnagrafiche opens one output file and passes the same writer to
 * EstraiPianoDeiConti and EstraiAnagrafica. Each of those runs a query from GetQueryPianoDeiConti
 * or GetQueryAnagrafica and pads or cuts every value through FormatField and Filler, so each
 * record keeps a constant width. The reading helpers slice mRigaMovimento at fixed offsets,
 * rebuild dotted account codes through RicostruisciCodConto, and sometimes query the database. The
 * type;id code written for clients and suppliers has the same shape that IsRigaCF,
 * GetTipoAnagrafica and GetIdAnagrafica split apart.
 */
namespace Pellarex.Servizi;

using CommonEntity;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Enum = Pellarex.Enum;

public partial class FlussiDocFinanceEngine : ActionViewEngineBase
{
    /// <summary>
    /// Returns true only when every check passes in turn. Intracomunitario must be unset, and
    /// TotImpostaVB must be nonzero on the Vendite register. The registration year must be 2015 or
    /// later, and girocontoSplitAttivoIncasso must be set. The VAT section for that register, year
    /// and SezionaleIva must have SplitPayment, and the counterpart's flag must be set. Any failed
    /// check returns false at once, so the section and master-data lookups run only after the
    /// cheaper checks pass.
    /// </summary>
    public bool IsPrimaNotaSplitPayment(ScadenzeDF scadenza, bool girocontoSplitAttivoIncasso)
    {
        var isSplitPayment = false;

        if (scadenza.Intracomunitario)
            return false;

        if (scadenza.TotImpostaVB != 0 && scadenza.TipoRegistroIva == Enum.TipoRegistro.Vendite)
        {
            if (scadenza.DataRegistrazione.Year >= 2015)
            {
                if (!girocontoSplitAttivoIncasso)
                    return false;

                var sezionale = AlbeTorCommon.GetSezionaleIva(AlbeTor, scadenza.TipoRegistroIva, (short)scadenza.DataRegistrazione.Year, scadenza.SezionaleIva);
                if (sezionale.SplitPayment)
                {
                    // For a client the SoggettoSplitPayment flag decides; for any other type the
                    // supplier record's NoSoggettoSplitPayment flag is read as it stands.
                    if (scadenza.TipoAnagrafica == Enum.TipoAnagrafica.Cliente)
                        isSplitPayment = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, scadenza.IdAnagrafica).SoggettoSplitPayment;
                    else
                        isSplitPayment = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, scadenza.IdAnagrafica).NoSoggettoSplitPayment;

                    if (isSplitPayment)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Listaggio delle righe utili per lo STD_DocFinance
    /// </summary>
    /// <returns></returns>
    private string GetSqlScadenzePrevisionali()
    {
        // string.Format fills {0} with the table name of TabellaScadenzeAperte. Each CASE on
        // TipoAnagrafica takes the client-side column when it equals 1 and the supplier-side one
        // otherwise. Fixing and NumeroDocumento come from ATTDocTeste for TipoDocumento 2, 3 or 4,
        // and from PASDocTeste for any other value. A blank or missing currency ISO code falls
        // back to 'IT'. Both bank tables join on IdBancaCliente plus IdAnagrafica. Rows are sorted
        // by DataScadenza, then counterpart, installment and NrRata.
        var query = @"SELECT S.TipoAnagrafica, S.IdAnagrafica, S.IdTipologiaPagamento, S.TipoDocumento, S.DataScadenza, S.IdDoc as IdScadenza, S.NrRata, S.DataDoc,
                                S.Annotazioni, STDTipologiePagamento.Effetto, CASE WHEN ISNULL(D.CodiceIso,'') = '' THEN 'IT' ELSE D.CodiceIso END  AS IsoNazione, S.IdBancaDitta, 
                            S.CodDivisa, A.RagioneSociale, S.SaldoNetto, S.SaldoNettoVB,
                            IdBancaDefault = CASE S.TipoAnagrafica WHEN 1 THEN AC.IdBancaDefault ELSE AF.IdBancaDefault END,
                            DescrBancaCF = CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Descrizione ELSE STDBancheFornitori.Descrizione END,
                            AbiBancaCF = CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Abi ELSE STDBancheFornitori.Abi END,
                            CabBancaCF = CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Cab ELSE STDBancheFornitori.Cab END,
                            CodicePaeseIBAN =  CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.CodicePaeseIBAN ELSE STDBancheFornitori.CodicePaeseIBAN END,
                            CodiceCIN =  CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.CodiceCIN ELSE STDBancheFornitori.CodiceCIN END,
                            NumeroCc =  CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.NumeroCc ELSE STDBancheFornitori.NumeroCc END,
                            CheckDigitIBAN =  CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.CheckDigitIBAN ELSE STDBancheFornitori.CheckDigitIBAN END,
                            IBAN =  CASE S.TipoAnagrafica WHEN 1 THEN STDBancheClienti.IBAN ELSE STDBancheFornitori.IBAN END,
                            GiorniRitardo = CASE S.TipoAnagrafica WHEN 1 THEN AC.GiorniRitardoDF ELSE AF.GiorniRitardoDF END,
                            RatingDF = CASE S.TipoAnagrafica WHEN 1 THEN AC.RatingDF ELSE AF.RatingDF END ,
                            CASE WHEN ISNULL(D.CodiceIso,'') = '' THEN 'IT' ELSE D.CodiceIso END  AS IsoNazione,
							CASE S.TipoDocumento WHEN 2 THEN ATTDocTeste.Fixing 
														WHEN 3 THEN ATTDocTeste.Fixing
														WHEN 4 THEN ATTDocTeste.Fixing
														ELSE PASDocTeste.Fixing END as Fixing,
							CASE S.TipoDocumento WHEN 2 THEN ATTDocTeste.NumeroDocumento
														WHEN 3 THEN ATTDocTeste.NumeroDocumento
														WHEN 4 THEN ATTDocTeste.NumeroDocumento
														ELSE PASDocTeste.NumeroDocumento END as NumeroDocumento,
                            STDBancheDitta.NomeBancaDF as NomeBanca, STDBancheDitta.RbnDF,
                            VoceFinanziariaAnagrafica = CASE S.TipoAnagrafica WHEN 1 THEN AC.VoceFinanziariaDF ELSE AF.VoceFinanziariaDF END,
                            CodConto = CASE S.TipoAnagrafica WHEN 1 THEN AC.CodConto ELSE AF.CodConto END
                        FROM {0} S
                        LEFT JOIN STDDivise D ON D.CodDivisa = S.CodDivisa      
                        INNER JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica
                        LEFT JOIN STDBancheClienti ON S.IdBancaCliente = STDBancheClienti.IdBanca AND S.IdAnagrafica = STDBancheClienti.IdAnagrafica               
                        LEFT JOIN STDBancheFornitori ON S.IdBancaCliente = STDBancheFornitori.IdBanca AND S.IdAnagrafica = STDBancheFornitori.IdAnagrafica  
                        LEFT JOIN STDAnagraficaClienti AC ON S.IdAnagrafica = AC.IdAnagrafica
                        LEFT JOIN STDAnagraficaFornitori AF ON S.IdAnagrafica = AF.IdAnagrafica
						LEFT Join ATTDocTeste on S.IdDoc = ATTDocTeste.IdDoc 
						LEFT Join PASDocTeste on S.IdDoc = PASDocTeste.IdDoc 
                        LEFT JOIN STDBancheDitta ON S.IdBancaDitta = STDBancheDitta.IdBanca
                        LEFT JOIN STDTipologiePagamento ON s.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento      
                        ORDER BY DataScadenza, TipoAnagrafica, IdAnagrafica, IdScadenza, NrRata";

        return string.Format(query, this.Entity.TabellaScadenzeAperte.TableName);
    }

    /// <summary>
    /// Builds one file at PathInterscambio/NomeFileAnagrafiche and overwrites any earlier content.
    /// The chart of accounts comes first, then clients, then suppliers, and each section is written
    /// only when its entity flag is set. With all flags off the file is still created, empty. ASCII
    /// encoding replaces any non-ASCII character with '?', so one character stays one byte and the
    /// fixed widths also hold in bytes.
    /// </summary>
    private void EstraiTracciatoAnagrafiche()
    {
        var outputFile = new StreamWriter(Path.Combine(this.Entity.PathInterscambio, this.Entity.NomeFileAnagrafiche), false, Encoding.ASCII);

        try
        {
            //Estrazione del piano dei conti
            if (this.Entity.PianoDeiConti)
                this.EstraiPianoDeiConti(outputFile);

            //Estrazione dell'anagrafica clienti
            if (this.Entity.AnagraficaClienti)
                this.EstraiAnagrafica(outputFile, Enum.TipoAnagrafica.Cliente);

            //Estrazione dell'anagrafica fornitori
            if (this.Entity.AnagraficaFornitori)
                this.EstraiAnagrafica(outputFile, Enum.TipoAnagrafica.Fornitore);
        }
        finally
        {
            // The finally block closes the writer even when a query or lookup throws, so whatever
            // was written is flushed and the handle released.
            outputFile.Close();
            outputFile.Dispose();
        }
    }
    /// <summary>
    /// Writes one 644-character record per account: company code (10), undotted code (16), a '-'
    /// separator, description (80), 118 blanks, "01" padded to 4, and 415 blanks. Dots are stripped
    /// so the code fits in 16 characters; RicostruisciCodConto restores them from the company mask
    /// when a code is read back. Both parameters are always bound, but the query text refers to
    /// them only when UltimeModifiche or Valide is set.
    /// </summary>
    private void EstraiPianoDeiConti(StreamWriter sw)
    {
        var parameters = new DataParameters();
        parameters.Add(new DataParameter("@dataUltimaExp", DataType.Date, this.Entity.DataUltimaImportazionePDC));
        parameters.Add(new DataParameter("@dataApplicazione", DataType.Date, UserContext.Current.DataApplicazione));

        var query = this.GetQueryPianoDeiConti(this.Entity.DataUltimaImportazionePDC);
        var database = DataDBFactory.DBCreate();

        foreach(var pdc in database.ExecuteRead<List<AnagraficheDF>>(query, parameters))
                    {
                        var riga = new StringBuilder();
                        //Campo 1: CodAzienda
                        riga.Append(this.FormatField(this.Entity.CodAzienda, 10));
                        //Campo 2: CodConto
                        riga.Append(this.FormatField(pdc.CodConto.Replace(".", ""), 16));
                        //Campo 3: Separatore di Sezione
                        riga.Append("-");
                        //Campo 4: Descrizione
                        riga.Append(this.FormatField(pdc.Descrizione, 80));
                        //Campo 5-10: Vuoti
                        riga.Append(this.Filler(118));
                        //Campo 11: Importazione
                        riga.Append(this.FormatField("01", 4));
                        //Campo 12-581: Vuoti
                        riga.Append(this.Filler(415));

                        sw.WriteLine(riga);
                    }
    }

    /// <summary>
    /// Writes one record per client or supplier, in the order given by GetQueryAnagrafica. Every
    /// branch appends the same number of characters, so each line is 764 characters long. The code
    /// field holds the enum's integer value, a semicolon and IdAnagrafica: value 1 with id 345
    /// gives 1;345, padded to 16. When IdBancaDefault is 0, the first bank of that counterpart is
    /// fetched for each row. Otherwise the bank columns already joined by the query are used.
    /// </summary>
    private void EstraiAnagrafica(StreamWriter sw, Enum.TipoAnagrafica tipoAnagrafica)
    {
        var parameters = new DataParameters();
        var dataUltimaExp = tipoAnagrafica == Enum.TipoAnagrafica.Cliente ? this.Entity.DataUltimaImportazioneAC : this.Entity.DataUltimaImportazioneAF;
        parameters.Add(new DataParameter("@dataUltimaExp", DataType.Date, dataUltimaExp));

        var query = this.GetQueryAnagrafica(tipoAnagrafica, dataUltimaExp);
        var database = DataDBFactory.DBCreate();
        var anagraficheCF = database.ExecuteRead<List<AnagraficheDF>>(query, parameters);
        // Fetched once before the loop and used for every row whose IdBancaDitta is 0.
        var bancaDittaDefaultDF = AlbeTorCommon.GetBancheDittaDefaultDocFinance(this.AlbeTor);
        var infoBancaDefault = new AnagraficaBanche();

                // A single builder is reused for all rows and cleared at the start of each one.
                var riga = new StringBuilder();
                foreach (var anagrafica in anagraficheCF)
                {
                    // infoBancaDefault is reassigned on every row, so bank data from one
                    // counterpart never carry over into the next record.
                    if (anagrafica.IdBancaDefault == 0) //Banca Default TABELLA
                        infoBancaDefault = AlbeTorCommon.GetPrimaAnagraficaBanche(AlbeTor, tipoAnagrafica, anagrafica.IdAnagrafica);
                    else //Banca Default nell'anagrafica
                        infoBancaDefault = new AnagraficaBanche();

                    riga.Clear();
                    //Campo 1: CodAzienda
                    riga.Append(this.FormatField(this.Entity.CodAzienda, 10));
                    //Campo 2: CodConto -> TipoAnagrafica;IdAnagrafica
                    riga.Append(this.FormatField(((int)tipoAnagrafica).ToString() + ";" + anagrafica.IdAnagrafica.ToString(), 16));
                    //Campo 3: Tipo Anagrafica
                    riga.Append(tipoAnagrafica == Enum.TipoAnagrafica.Cliente ? "C" : "F");
                    //Campo 4: Ragione Sociale
                    riga.Append(this.FormatField(anagrafica.RagioneSociale, 80));
                    //Campo 5: Primo Indirizzo SPAZIO (dimensione 6)
                    riga.Append(Filler(6));
                    //Campo 6: Indirizzo
                    riga.Append(this.FormatField(anagrafica.Indirizzo, 40));
                    //Campo 7: CAP
                    riga.Append(this.FormatField(anagrafica.CAP, 9));
                    //Campo 8: Citta
                    riga.Append(this.FormatField(anagrafica.Citta, 40));
                    //Campo 9: Provincia. Se lo Stato è Estero allora lasciamo vuoto, altrimenti restituiamo la provincia
                    if (string.IsNullOrWhiteSpace(anagrafica.IsoNazione) || anagrafica.IsoNazione == "IT")
                    {
                        riga.Append(this.FormatField(anagrafica.Provincia, 2));
                    }
                    else
                    {
                        riga.Append(Filler(2));
                    }
                    //Campo 10: Stato
                    riga.Append(this.FormatField(anagrafica.IsoNazione, 4));
                    //Campo 11-12: Banca Documento e IdRbn
                    if (anagrafica.IdBancaDitta != 0)
                    {
                        // Name and code come from the STDBancheDitta row joined by the query. When
                        // IdBancaDitta is 0, the company default fetched before the loop fills the
                        // same 12 characters.
                        riga.Append(this.FormatField(anagrafica.NomeBancaDF, 8));
                        riga.Append(this.FormatField(anagrafica.RbnDF, 4));
                    }
                    else
                    {
                        riga.Append(this.FormatField(bancaDittaDefaultDF.NomeBancaDocFinance, 8));
                        riga.Append(this.FormatField(bancaDittaDefaultDF.RbnDocFinance, 4));
                    }
                    //Campo 13: Rating
                    riga.Append(this.FormatField(anagrafica.RatingDF, 2));
                    //Campo 14: Giorni Ritardo Medio di Pagamento
                    riga.Append(this.FormatField(anagrafica.GiorniRitardoDF.ToString(), 3));
                    //Campo 15: ImportazDatiContabili
                    riga.Append(this.FormatField("01", 4));
                    //Campo 16-18: Dati Bancari di Pagamento
                    if (anagrafica.IdBancaDefault == 0)
                    {
                        // NumeroCc (12), Abi (5) and Cab (5) total 22 characters, matching the
                        // Filler(22) used for foreign banks. This keeps the fiscal code that
                        // follows at the same offset in every record.
                        if (string.IsNullOrWhiteSpace(infoBancaDefault.CodiceIso) || infoBancaDefault.CodiceIso == "IT")
                        {
                            riga.Append(this.FormatField(infoBancaDefault.NumeroCc, 12));
                            riga.Append(this.FormatField(infoBancaDefault.Abi, 5));
                            riga.Append(this.FormatField(infoBancaDefault.Cab, 5));
                        }
                        else
                        {
                            riga.Append(Filler(22));
                        }
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(anagrafica.IsoBanca) || anagrafica.IsoBanca == "IT")
                        {
                            riga.Append(this.FormatField(anagrafica.NumeroCc, 12));
                            riga.Append(this.FormatField(anagrafica.Abi, 5));
                            riga.Append(this.FormatField(anagrafica.Cab, 5));
                        }
                        else
                        {
                            riga.Append(Filler(22));
                        }
                    }
                    // The fiscal code, 16 characters, is written straight after the 22-character
                    // bank block.
                    riga.Append(this.FormatField(anagrafica.CodiceFiscale, 16));
                    //Campo 19-20: Vuoti
                    riga.Append(Filler(11));
                    //Campo 21: Email
                    riga.Append(this.FormatField(anagrafica.E_mail, 80));
                    //Campo 22-27: Dati IBAN
                    if (anagrafica.IdBancaDefault == 0)
                    {
                        // Both IBAN branches emit 50 characters. For an Italian or blank-country
                        // bank: CIN (1), the literal IT (2), check digits (2), 11 blanks and the
                        // IBAN (34). For a foreign bank, 5 blanks replace the first three parts.
                        // The literal IT is written whatever the stored IBAN itself begins with.
                        if (string.IsNullOrWhiteSpace(infoBancaDefault.CodiceIso) || infoBancaDefault.CodiceIso == "IT")
                        {
                            riga.Append(FormatField(infoBancaDefault.CodiceCIN, 1)); //CIN IBAN
                            riga.Append("IT");
                            riga.Append(FormatField(infoBancaDefault.CheckDigitIBAN, 2));
                            riga.Append(Filler(11));
                            riga.Append(FormatField(infoBancaDefault.Iban, 34));
                        }
                        else
                        {
                            riga.Append(Filler(5));
                            riga.Append(Filler(11));
                            riga.Append(FormatField(infoBancaDefault.Iban, 34));
                        }
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(anagrafica.IsoBanca) || anagrafica.IsoBanca == "IT")
                        {
                            riga.Append(FormatField(anagrafica.CodiceCIN, 1));
                            riga.Append("IT");
                            riga.Append(FormatField(anagrafica.CheckDigitIBAN, 2));
                            riga.Append(Filler(11));
                            riga.Append(FormatField(anagrafica.Iban, 34));
                        }
                        else
                        {
                            riga.Append(Filler(5));
                            riga.Append(Filler(11));
                            riga.Append(FormatField(anagrafica.Iban, 34));
                        }
                    }
                    //Campo 28: Voce Finanziaria
                    riga.Append(this.FormatField(anagrafica.VoceFinanziariaDF, 6));
                    //Campo 30-31: Vuoti
                    riga.Append(this.Filler(202));
                    //Campo 32-34: Vuoti
                    riga.Append(this.Filler(120));
                    //Campo 39.PartitaIva
                    riga.Append(this.FormatField(anagrafica.PartitaIva, 28));

                    // WriteLine adds the writer's line terminator after each fixed-width record.
                    sw.WriteLine(riga);
                }
    }

    private string GetQueryAnagrafica(Enum.TipoAnagrafica tipoAnagrafica, DateTime dataUltimaExp)
    {
        StringBuilder query = new StringBuilder();
        if (tipoAnagrafica == Enum.TipoAnagrafica.Cliente)
        {
            query.Append(@"SELECT A.IdAnagrafica, AC.IdBancaDitta, AC.IdBancaDefault, A.RagioneSociale,A.Indirizzo,A.Citta,A.CAP,A.Provincia, 
	                            CASE WHEN ISNULL(A.CodNazione,'') = '' THEN 'IT' ELSE N.CodIso END  AS IsoNazione, A.CodiceFiscale, A.E_mail, A.PartitaIva,  BD.NomeBancaDF, BD.RbnDF, AC.FineValidita, AC.RatingDF, 
	                            AC.GiorniRitardoDF,BC.CodNazione as NazioneBanca, CASE WHEN ISNULL(BC.CodNazione,'') = '' THEN 'IT' ELSE NC.CodIso END AS IsoBanca, BC.Abi, BC.Cab, BC.NumeroCc, BC.CheckDigitIBAN, 
	                            BC.Iban, BC.CodiceCIN, AC.VoceFinanziariaDF
                            FROM STDAnagrafiche A
                            INNER JOIN STDAnagraficaClienti AC ON A.IdAnagrafica = AC.IdAnagrafica
                            LEFT JOIN STDNazioni N ON A.CodNazione = N.CodNazione
                            LEFT JOIN STDBancheDitta BD  ON AC.IdBancaDitta = BD.IdBanca
                            LEFT JOIN STDBancheClienti BC  ON AC.IdBancaDefault = Bc.IdBanca AND AC.IdAnagrafica  = BC.IdAnagrafica 
                            LEFT JOIN STDNazioni NC ON BC.CodNazione = NC.CodNazione
                            WHERE
	                            Cliente = 1 AND A.CassaCorrispettivi = 0 AND AC.EscludiDF = 0");
            if (this.Entity.UltimeModifiche)
                query.Append(" AND A.UltimaModifica >= @dataUltimaExp ");

            if (this.Entity.Valide)
                query.Append(" AND (AC.FineValidita is null or AC.FineValidita >= GETDATE())");
        }
        else
        {
            query.Append(@"SELECT A.IdAnagrafica, AF.IdBancaDitta, AF.IdBancaDefault, A.RagioneSociale,A.Indirizzo,A.Citta,A.CAP,A.Provincia, 
	                            CASE WHEN ISNULL(A.CodNazione,'') = '' THEN 'IT' ELSE N.CodIso END  AS IsoNazione, A.CodiceFiscale, A.E_mail, A.PartitaIva, BD.NomeBancaDF, BD.RbnDF, AF.FineValidita, AF.RatingDF, 
	                            AF.GiorniRitardoDF, BF.CodNazione as NazioneBanca, CASE WHEN ISNULL(BF.CodNazione,'') = '' THEN 'IT' ELSE NC.CodIso END AS IsoBanca, BF.Abi, BF.Cab, BF.NumeroCc, BF.CheckDigitIBAN, 
	                            BF.Iban, BF.CodiceCIN, AF.VoceFinanziariaDF
                            FROM STDAnagrafiche A
                            INNER JOIN STDAnagraficaFornitori AF ON A.IdAnagrafica = AF.IdAnagrafica
                            LEFT JOIN STDNazioni N ON A.CodNazione = N.CodNazione
                            LEFT JOIN STDBancheDitta BD  ON AF.IdBancaDitta = BD.IdBanca
                            LEFT JOIN STDBancheFornitori BF  ON AF.IdBancaDefault = BF.IdBanca AND AF.IdAnagrafica  = BF.IdAnagrafica 
                            LEFT JOIN STDNazioni NC ON BF.CodNazione = NC.CodNazione
                            WHERE
	                            Fornitore = 1 AND AF.EscludiDF = 0");
            if (this.Entity.UltimeModifiche)
                query.Append(" AND A.UltimaModifica >= @dataUltimaExp");

            if (this.Entity.Valide)
                query.Append(" AND (AF.FineValidita is null or AF.FineValidita >= GETDATE())");
        }

        // Sorting by name and then IdAnagrafica gives a fixed order even when two counterparts
        // share a RagioneSociale.
        query.Append(" ORDER BY A.RagioneSociale, A.IdAnagrafica");

        return query.ToString();
    }
    /// <summary>
    /// Overload used by the export: it always requests the filtered list without the extra
    /// installment-generation columns.
    /// </summary>
    private string GetQueryPianoDeiConti(DateTime dataUltimaExp)
    {
        return GetQueryPianoDeiConti(dataUltimaExp, false);
    }
    private string GetQueryPianoDeiConti(DateTime dataUltimaExp, bool generaScadenze)
    {
        StringBuilder query = new StringBuilder();

        query.Append("SELECT CodConto, Descrizione, FineValidita ");
        if (generaScadenze)
            query.Append(", GeneraMovCdc, GeneraMovCom, SezioneBilancio, CodRipartoAna, Infragruppo ");

        query.Append("from STDPianoDeiConti WHERE EscludiDF = 0 AND TipoConto = 0 AND TipoCliFor = 0");

        if (generaScadenze)
            query.Append(" AND GeneraScadenze = 1 ");
        else
        {
            if (this.Entity.UltimeModifiche)
                query.Append(" AND UltimaModifica >= @dataUltimaExp ");

            if (this.Entity.Valide)
                query.Append(" AND (FineValidita is null or FineValidita >= @dataApplicazione) ");
        }

        return query.ToString();
    }

    #region Support Methods
    /// <summary>
    /// Formats an amount as zero-padded integer digits, a comma and zero-padded decimal digits,
    /// dropping the sign. Non-zero values are first rounded to two decimals. For 1234.567 with 6
    /// integer and 3 decimal digits: the rounded 1234.57 splits into 1234 and 0.57, the first two
    /// characters of "0.57" are cut whatever the culture's separator, and the result is 001234,570.
    /// Zero skips the split and gives 000000,000. Both widths must be at least the digit counts
    /// produced, because a negative padding length makes the string constructor throw.
    /// </summary>
    string FormattaImporto(decimal importo, int numeroInteri, int numeroDecimali)
    {
        string partePrimaVirgola = string.Empty;
        string parteDopoVirgola = string.Empty;
        if (importo == 0)
        {
            partePrimaVirgola = FormatFieldWithPadLeft("0", numeroInteri, '0');
            parteDopoVirgola = FormatFieldWithPadRight("0", numeroDecimali, '0');
        }
        else
        {
            importo = Math.Abs(Math.Round(importo, 2));

            decimal parteIntera = Math.Truncate(importo);
            decimal parteDecimale = Math.Round(importo - parteIntera, 3);
            string strParteDecimale = parteDecimale.ToString().Substring(2, parteDecimale.ToString().Length - 2);

            partePrimaVirgola = FormatFieldWithPadLeft(parteIntera.ToString(), numeroInteri, '0');
            parteDopoVirgola = FormatFieldWithPadRight(strParteDecimale, numeroDecimali, '0');
        }
        return partePrimaVirgola + "," + parteDopoVirgola;
    }
    /// <summary>
    /// Produces ddMMyyyy by zero-padding day and month to two digits: day 5 of month 3 becomes
    /// 0503, followed by the year.
    /// </summary>
    string FormattaDataToString(DateTime dataScadenza)
    {
        //Controlli di Giorno e Mese a 1 cifra
        string formattataGiorno;

        if (dataScadenza.Day.ToString().Length != 2)
            formattataGiorno = "0" + dataScadenza.Day.ToString();
        else
            formattataGiorno = dataScadenza.Day.ToString();

        string formattataMese = dataScadenza.Month.ToString().Length == 2 ? dataScadenza.Month.ToString() : "0" + dataScadenza.Month.ToString();

        return formattataGiorno + formattataMese + dataScadenza.Year.ToString();
    }
    /// <summary>
    /// Always returns exactly size characters. Null or empty becomes size blanks, a longer value is
    /// cut to its first size characters, and a shorter one is right-padded with spaces. ("ABC", 5)
    /// gives "ABC  " and ("ABCDEF", 5) gives "ABCDE". This keeps every field of the export records
    /// at a fixed offset.
    /// </summary>
    string FormatField(string value, int size)
    {
        if (string.IsNullOrEmpty(value))
            return FormatFieldWithPadRight(" ", size);
        else if (value.Length >= size)
            return value.Substring(0, size);
        else
            return FormatFieldWithPadRight(value, size);
    }
    /// <summary>
    /// Right-pads with spaces. Text longer than size would give Filler a negative count and throw;
    /// FormatField cuts long values before calling it, so that path never does.
    /// </summary>
    string FormatFieldWithPadRight(string text, int size)
    {
        return string.Format("{0}{1}", text, Filler(size - text.Length));
    }
    /// <summary>
    /// Returns size blanks; size 0 gives an empty string.
    /// </summary>
    string Filler(int size)
    {
        return new string(' ', size);
    }
    /// <summary>
    /// Left-pads with character, as FormattaImporto does with '0' for integer digits: ("42", 5,
    /// '0') gives "00042".
    /// </summary>
    string FormatFieldWithPadLeft(string text, int size, char character)
    {
        return string.Format("{0}{1}", Filler(size - text.Length, character), text);
    }
    /// <summary>
    /// Right-pads with character: ("5", 3, '0') gives "500", as used for the decimal digits of an
    /// amount.
    /// </summary>
    string FormatFieldWithPadRight(string text, int size, char character)
    {
        return string.Format("{0}{1}", text, Filler(size - text.Length, character));
    }
    /// <summary>
    /// A negative size makes the string constructor throw ArgumentOutOfRangeException.
    /// </summary>
    string Filler(int size, char character)
    {
        return new string(character, size);
    }
    // Metodi per recuperare i campi dallo STDTracciatoContabile

    bool IsRigaCF()
    {
        // A semicolon in the 16-character code field at offset 180 means the type;id shape written
        // for clients and suppliers, not a plain account code. TrimEnd(null) strips trailing
        // whitespace.
        return this.mRigaMovimento.Substring(180, 16).TrimEnd(null).Contains(";");
    }

    string GetNumeratoreAnnoMovimento()
    {
        // Takes 18 characters at offset 10 without trimming, so any padding is kept in the value.
        return this.mRigaMovimento.Substring(10, 18);
    }

    string GetIdentificativoPN()
    {
        // Six characters at offset 28, returned untrimmed.
        return this.mRigaMovimento.Substring(28, 6);
    }

    string GetCausaleContabile()
    {
        // Four characters at offset 62, with trailing blanks removed.
        return this.mRigaMovimento.Substring(62, 4).TrimEnd(null);
    }

    string GetAliasBanca()
    {
        // Eight characters at offset 42. With the four at offset 50 read by GetRbn, this is the
        // same 8 + 4 name and code pair written in the anagrafica export.
        return this.mRigaMovimento.Substring(42, 8).TrimEnd(null);
    }

    int GetBancaDittaDaAlias()
    {
        // Single quotes are doubled because alias and code are embedded in the SQL as string
        // literals.
        string alias = GetAliasBanca().Replace("'", "''");
        string rbn = GetRbn().Replace("'", "''");

        // IF EXISTS picks a bank whose RbnEffettiDF matches, and falls back to a match on RbnDF
        // only when none exists. When the first scalar call returns a value, the query runs again
        // for the typed result; a null first result gives 0.
        string sqlRbnEffetti = $@"IF EXISTS(SELECT IdBanca FROM STDBancheDitta WHERE NomeBancaDF = '{alias}' AND RbnEffettiDF = '{rbn}')
                            SELECT IdBanca FROM STDBancheDitta WHERE NomeBancaDF = '{alias}' AND RbnEffettiDF = '{rbn}'
                            ELSE
                            SELECT IdBanca FROM STDBancheDitta WHERE NomeBancaDF = '{alias}' AND RbnDF = '{rbn}'";

        var database = DataDBFactory.DBCreate();
        if (database.ExecuteScalar(sqlRbnEffetti) != null)
            return (int)database.ExecuteScalar<Int32>(sqlRbnEffetti);

        return 0;
    }

    string GetRbn()
    {

        return this.mRigaMovimento.Substring(50, 4).TrimEnd(null);
    }

    DateTime GetDataRegistrazione()
    {
        // The date is stored as ddMMyyyy at offset 34. The pieces are reordered to yyyy-MM-dd and
        // parsed with the invariant culture, so a blank or invalid date throws FormatException.
        return DateTime.ParseExact(this.mRigaMovimento.Substring(38, 4) + "-" + this.mRigaMovimento.Substring(36, 2) + "-" + this.mRigaMovimento.Substring(34, 2), "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    DateTime GetDataScadenza()
    {
        // Same ddMMyyyy layout, read from offset 234.
        return DateTime.ParseExact(this.mRigaMovimento.Substring(238, 4) + "-" + this.mRigaMovimento.Substring(236, 2) + "-" + this.mRigaMovimento.Substring(234, 2), "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    DateTime GetDataDocumentoOrigine()
    {
        // Lines longer than 362 characters carry the document date as ddMMyyyy at offset 362.
        // Shorter lines fall back to DataDoc in the first row of GetInfoScadenzaOriginale, or
        // DBHelper.NullDateValue when DBHelper.IsNullDate reports it empty. That fallback calls
        // GetInfoScadenzaOriginale twice and needs at least one row.
        if (this.mRigaMovimento.Length > 362)
            return DateTime.ParseExact(this.mRigaMovimento.Substring(366, 4) + "-" + this.mRigaMovimento.Substring(364, 2) + "-" + this.mRigaMovimento.Substring(362, 2), "yyyy-MM-dd", CultureInfo.InvariantCulture);
        else
        {
            if (!DBHelper.IsNullDate(GetInfoScadenzaOriginale().Rows[0].Field<DateTime>("DataDoc")))
                return GetInfoScadenzaOriginale().Rows[0].Field<DateTime>("DataDoc");
            else
                return DBHelper.NullDateValue;
        }
    }

    string GetCodiceConto()
    {
        // The 16-character code field at offset 180 holds the account code without dots; the
        // dotted form is rebuilt from the company mask.
        string codContoSenzaPunti = this.mRigaMovimento.Substring(180, 16).TrimEnd(null);
        return this.RicostruisciCodConto(codContoSenzaPunti);
    }

    /// <summary>
    /// Splits the mask from the company parameters on dots and cuts the undotted code into pieces
    /// of matching lengths. With segments of 2, 2 and 5 characters, "010203456" becomes
    /// "01.02.03456". "0102" becomes "01.02", because a segment is appended only when the input
    /// still holds all its characters. The offset advances even past a skipped segment, characters
    /// beyond the mask's total length are dropped, and the trailing dot is trimmed.
    /// </summary>
    string RicostruisciCodConto(string contoSenzaPunti)
    {
        var maskConto = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).MaskConto;
        var lenMask = maskConto.Split('.').ToList();

        var codConto = string.Empty;
        var i = 0;
        foreach(var segmento in lenMask)
        {
            var length = segmento.Length;
            {
                if (contoSenzaPunti.Length >= i + length)
                {
                    codConto += contoSenzaPunti.Substring(i, length) + ".";
                }
            }
            i += length;
        }

        return codConto.TrimEnd('.');
    }

    Enum.TipoAnagraficaOperativa GetTipoAnagrafica()
    {
        // The first part of the code decides: "1" means client. Anything else, including a plain
        // account code with no semicolon, means supplier.
        if (this.mRigaMovimento.Substring(180, 16).TrimEnd(null).Split(';')[0] == "1")
            return Enum.TipoAnagraficaOperativa.Cliente;

        else return Enum.TipoAnagraficaOperativa.Fornitore;
    }

    int GetIdAnagrafica()
    {
        // A code with no semicolon gives 0; otherwise the second part must be an integer, or
        // int.Parse throws.
        if (this.mRigaMovimento.Substring(180, 16).TrimEnd(null).Split(';').Count() >= 2)
            return int.Parse(this.mRigaMovimento.Substring(180, 16).TrimEnd(null).Split(';')[1]);
        else
            return 0;
    }

    string GetNumeroDocumento()
    {
        // Lines that end by offset 292 carry no document number and give an empty string.
        if (this.mRigaMovimento.Length > 292)
            return this.mRigaMovimento.Substring(292, 12).TrimEnd(null);
        else
            return string.Empty;
    }

    string GetRagioneSociale()
    {
        // The name is looked up by GetIdAnagrafica, so it applies to lines whose code has the
        // type;id shape.
        return AlbeTorCommon.GetAnagrafica(this.AlbeTor, this.GetIdAnagrafica()).RagioneSociale;
    }

    Enum.Segno GetSegnoImporto()
    {
        // Only '+' at offset 98 gives Positivo; a blank or any other character gives Negativo.
        if (this.mRigaMovimento.Substring(98, 1) == "+")
            return Enum.Segno.Positivo;
        else
            return Enum.Segno.Negativo;
    }

    string GetCommentoRiga()
    {
        // With NoteSuCommentoDF, the comment is the 40 characters at offset 128. Otherwise it is
        // read from offset 251, and Math.Min clips the length so a line ending early still yields
        // its remaining text.
        if (this.Entity.NoteSuCommentoDF)
        {
            if (this.mRigaMovimento.Length > 129)
                return this.mRigaMovimento.Substring(128, 40).TrimEnd(null);
            else
                return string.Empty;
        }

        if (this.mRigaMovimento.Length > 251)
            return this.mRigaMovimento.Substring(251, Math.Min(40, this.mRigaMovimento.Length - 251)).TrimEnd(null);
        else
            return string.Empty;
    }

    decimal GetImportoDivisa()
    {
        // A 14-digit integer part at offset 72 and a 5-digit fraction at offset 87, skipping the
        // character at 86. The fraction is divided by 100000, so "00000000001234" and "50000" give
        // 1234.5. decimal.Parse uses the current culture, and the sign is read separately by
        // GetSegnoImporto.
        decimal importo = decimal.Parse(this.mRigaMovimento.Substring(72, 14));
        decimal importoDecimali = decimal.Parse(this.mRigaMovimento.Substring(87, 5));
        return importo + importoDecimali / 100000;
    }

    decimal GetControvaloreVB()
    {
        // Same 14 + 5 layout for the VB value, starting at offset 99 with the fraction at 114.
        decimal importo = decimal.Parse(this.mRigaMovimento.Substring(99, 14));
        decimal importoDecimali = decimal.Parse(this.mRigaMovimento.Substring(114, 5));
        return importo + importoDecimali / 100000;
    }

    string GetChiaveCoge()
    {
        // The 26 characters at offset 208 hold a semicolon-separated key. The helpers below read
        // its parts by position: document type, installment id, installment number and undotted
        // account code.
        return this.mRigaMovimento.Substring(208, 26).TrimEnd(null);
    }

    string GetTipoDocChiaveCoge()
    {
        return this.mRigaMovimento.Substring(208, 26).Split(';')[0].TrimEnd(null);
    }

    string GetCodContoChiaveCoge()
    {
        // Needs at least four parts in the key; the fourth goes through RicostruisciCodConto to
        // restore the dots.
        string contoSenzaPunti = this.mRigaMovimento.Substring(208, 26).Split(';')[3].TrimEnd(null);
        return this.RicostruisciCodConto(contoSenzaPunti);
    }

    int GetIdScadenzaChiaveCoge()
    {
        // A key with no semicolon gives 0; otherwise the second part must parse as an integer.
        if (this.mRigaMovimento.Substring(208, 26).Split(';').Count() >= 2)
            return int.Parse(this.mRigaMovimento.Substring(208, 26).Split(';')[1].TrimEnd(null));
        else return 0;
    }

    int GetNrRataChiaveCoge()
    {
        // The third part is parsed as a short, so a value above 32767 throws OverflowException,
        // and is then widened to int.
        return short.Parse(this.mRigaMovimento.Substring(208, 26).Split(';')[2].TrimEnd(null));
    }

    string GetIsoDivisa()
    {
        // Five characters at offset 66 hold the currency ISO code, with trailing blanks removed.
        return this.mRigaMovimento.Substring(66, 5).TrimEnd(null);
    }

    int GetBancaClienteDaScadenza()
    {
        // Installment id and number are put directly into the SQL text. Both come from int.Parse
        // and short.Parse, so a malformed key throws before any query runs. A null first result
        // returns 0; otherwise the query runs a second time for the typed value.
        string sqlRbnEffetti = $@"SELECT IdBancaCliente FROM COGScadenze WHERE IdScadenza = {GetIdScadenzaChiaveCoge()} AND NrRata = {GetNrRataChiaveCoge()}";

        var database = DataDBFactory.DBCreate();
        if (database.ExecuteScalar(sqlRbnEffetti) != null)
            return (int)database.ExecuteScalar<Int32>(sqlRbnEffetti);

        return 0;
    }

    int GetAnnoCoge()
    {
        // Four characters at offset 243, parsed as an integer; a blank field makes int.Parse
        // throw.
        return int.Parse(this.mRigaMovimento.Substring(243, 4).TrimEnd(null));
    }

    int GetRitornoCoge()
    {
        // Four characters at offset 247, parsed the same way.
        return int.Parse(this.mRigaMovimento.Substring(247, 4).TrimEnd(null));
    }
    #endregion
}
