/*
 * Reads, generates, saves and reconciles rows of the COGScadenze table. Apertura rows, queried as
 * TipoRata 0, carry a document's rate; chiusura rows point back at one apertura rata through
 * LinkApertura and RataApertura. Most reads go into one ReadScadenze overload, which fills the
 * parameters of the stored procedure named by GetScadenze_Read; a few reads use inline SQL
 * instead. Generation runs GeneraScadenze through CalcolaRate, which splits the total into
 * InfoRate entries dated by CalcolaDataScadenza and MeseEscluso, and then CreaRata, which turns
 * each entry into a RigaScadenza. Saving runs PrepareUpdate first, which swaps negative temporary
 * ids for counter values and relinks chiusure, then Update, which deletes the document's rows,
 * reinserts both lists and splits effect rate through SplittaRata. ReadEstratto merges unsaved
 * chiusure into the stored estratto with a family of static Set* helpers, and the one instance
 * field, mMaxIdRiga, numbers the provvigione rows that splits create.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// The constructor is protected, so instances come from derived classes. SplittaRata,
    /// CalcolaRate, CalcolaDataScadenza and GetScadenze_Read are virtual, so a derived class can
    /// change splitting, the rata calculation, the due-date rules or the stored procedure name
    /// while every caller in this class keeps working unchanged.
    /// </summary>
    public class ScadenzeDataLayer : DataLayerBase
    {
        /// <summary>
        /// Holds the last IdRiga handed to a provvigione row by CreaNuovaScadenzaProvvigione. It
        /// stays 0 until the first split. That split seeds it from the highest IdRiga in its
        /// provvigione list, and from then on it only grows. It is never reset, so later splits on
        /// the same instance keep counting from the previous value, even for a different scadenza.
        /// </summary>
        private int mMaxIdRiga;

        /// <summary>
        /// Passes itemName straight to DataLayerBase and sets nothing else, so mMaxIdRiga starts at
        /// 0.
        /// </summary>
        protected ScadenzeDataLayer(string itemName) : base(itemName) { }

        #region Read

        /// <summary>
        /// Reads the same document twice, once for each TipoInterrogazioneScadenzari value, and
        /// packs both lists into one Scadenze. Estratto is left as the object initialiser leaves
        /// it.
        /// </summary>
        public Scadenze Read(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            // These are two separate stored-procedure round trips, so the two lists come from two
            // reads, not from one snapshot.
            List<RigaScadenza> apertureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Aperture);
            List<RigaScadenza> chiusureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Chiusure);
            return new Scadenze { Aperture = apertureRate, Chiusure = chiusureRate };
        }

        /// <summary>
        /// Loads every apertura of the document and filters on IdRiga in memory, after the full
        /// read; an idRiga of 0 means no filter. An idRiga that matches nothing gives an empty
        /// Aperture list, not an error. Chiusure is an empty list rather than null, so callers can
        /// enumerate it without a check.
        /// </summary>
        public Scadenze ReadAperture(TipologiaDocumento tipoDocumento, int idDocumento, int idRiga)
        {
            List<RigaScadenza> apertureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Aperture);
            if (idRiga == 0)
            {
                return new Scadenze { Aperture = apertureRate.ToList(), Chiusure = new List<RigaScadenza>() };
            }
            else
            {
                return new Scadenze { Aperture = apertureRate.Where(a => a.IdRiga == idRiga).ToList(), Chiusure = new List<RigaScadenza>() };

            }
        }

        /// <summary>
        /// Selects aperture by scadenza id and rata through the stored procedure. It passes
        /// TipologiaDocumento.Nessuno and document id 0, so only the scadenza keys narrow the
        /// query.
        /// </summary>
        public Scadenze ReadAperture(int idScadenza, short idRigaScadenza)
        {
            List<RigaScadenza> apertureRate = ReadScadenze(idScadenza, idRigaScadenza, TipoInterrogazioneScadenzari.Aperture);

            return new Scadenze { Aperture = apertureRate.ToList(), Chiusure = new List<RigaScadenza>() };
        }

        /// <summary>
        /// Inline SQL that returns every TipoRata 0 row of one IdScadenza, with the anagrafica name
        /// and the payment description. The LEFT JOIN keeps rows that have no matching anagrafica,
        /// and RagioneSociale then comes back null. The INNER JOIN drops any row whose
        /// IdTipologiaPagamento has no entry in STDTipologiePagamento.
        /// </summary>
        public List<RigaTemporaneoScadenzeManutenzione> ReadAperture(int idScadenza)
        {
            StringBuilder cmd = new StringBuilder();
            DataParameters par = new DataParameters();

            par.Add(new DataParameter("idScadenza", DataType.Int, idScadenza));

            cmd.Append(@"SELECT S.*, S.CodDivisa as Divisa, A.RagioneSociale, P.Descrizione AS DescrizionePagamento
                        FROM COGScadenze S
                        LEFT JOIN STDAnagrafiche A ON S.IdAnagrafica = A.IdAnagrafica
                        INNER JOIN STDTipologiePagamento P ON P.IdTipologiaPagamento = S.IdTipologiaPagamento
                        WHERE IdScadenza = @idScadenza AND TipoRata = 0 ");

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaTemporaneoScadenzeManutenzione>>(cmd.ToString(), par);
        }

        public List<RigaScadenza> ReadApertureNoChiusureDistintaAnticipi(TipologiaDocumento tipoDocumento, int idDocumento, int idPrimaNotaChiusura, int linkScadenzaOriginale)
        {

            StringBuilder cmd = new StringBuilder();
            DataParameters par = new DataParameters();

            par.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumento));
            par.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@IdPNChiusura", DataType.Int, idPrimaNotaChiusura));
            par.Add(new DataParameter("@DivisaDocumento", DataType.String, string.Empty));
            par.Add(new DataParameter("@LinkScadenzaOriginale", DataType.Int, linkScadenzaOriginale));

            // For TipoAnagrafica 1, SaldoChiusura is Dare−Avere: the closed amount is subtracted
            // when Dare ≥ Avere and added otherwise. Other types mirror this on Avere−Dare.
            // Example: Dare 1000, Avere 0, closed 300 gives 700; Dare 0, Avere 200, closed 50
            // gives −200 + 50 = −150. SaldoNetto works on Avere−Dare and also removes the unclosed
            // Irpef and EnasarcoPerc and a rounded third of the unclosed Inps and Inail. OUTER
            // APPLY keeps the aperture the function returns nothing for, and IsNull turns those
            // gaps into 0.
            cmd.Append(@"SELECT Aperture.*, STDTipologiePagamento.Descrizione As DescrTipoPagamento,
            STDTipologiePagamento.Effetto, 
            DescrBancaCliente = CASE Aperture.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Descrizione ELSE STDBancheFornitori.Descrizione END,
            STDBancheDitta.Descrizione AS DescrBancaDitta,
            ImportoChiusura  = IsNull(Chiusure.ImportoChiusura,0),  
            ImportoChiusuraVB = IsNull(Chiusure.ImportoChiusuraVB,0),  
            ImportoChiusuraNoProvv  = IsNull(Chiusure.ImportoChiusuraNoProvv,0),  
            ImportoChiusuraNoProvvVB = IsNull(Chiusure.ImportoChiusuraNoProvvVB,0),  
            --devo controllare se il saldo e' positivo o negativo. Se  positivo devo togliere la parte chiusa, se ? negativo devo aggiungere la parte chiusa
            SaldoChiusura  = CASE Aperture.TipoAnagrafica WHEN 1 
                THEN 
                    CASE WHEN Aperture.ImportoDare >= Aperture.ImportoAvere THEN  cast((Aperture.ImportoDare - Aperture.ImportoAvere) - IsNull(Chiusure.ImportoChiusura,0) AS DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoDare - Aperture.ImportoAvere) + IsNull(Chiusure.ImportoChiusura,0) AS DECIMAL(19,8)) END
                ELSE 
                    CASE WHEN Aperture.ImportoAvere >= Aperture.ImportoDare THEN cast((Aperture.ImportoAvere - Aperture.ImportoDare) - IsNull(Chiusure.ImportoChiusura,0) as DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoAvere - Aperture.ImportoDare) + IsNull(Chiusure.ImportoChiusura,0) as DECIMAL(19,8)) END
                END,
            SaldoChiusuraVB  = CASE Aperture.TipoAnagrafica WHEN 1 
                THEN 
                    CASE WHEN Aperture.ImportoDareVB >= Aperture.ImportoAvereVB THEN cast((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) 
                            - IsNull(Chiusure.ImportoChiusuraVB,0) AS DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraVB,0) AS DECIMAL(19,8)) END
                ELSE 
                    CASE WHEN Aperture.ImportoAvereVB >= Aperture.ImportoDareVB THEN cast((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) 
                            - IsNull(Chiusure.ImportoChiusuraVB,0) as DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB,0) as DECIMAL(19,8)) END
                END,
            SaldoChiusuraNoProvv  = CASE Aperture.TipoAnagrafica WHEN 1 
                THEN 
                    CASE WHEN Aperture.ImportoDare >= Aperture.ImportoAvere THEN cast((Aperture.ImportoDare - Aperture.ImportoAvere) 
                            - IsNull(Chiusure.ImportoChiusuraNoProvv,0) AS DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoDare - Aperture.ImportoAvere) + IsNull(Chiusure.ImportoChiusuraNoProvv,0) as DECIMAL(19,8)) END
                ELSE 
                    CASE WHEN Aperture.ImportoAvere >= Aperture.ImportoDare THEN cast((Aperture.ImportoAvere - Aperture.ImportoDare) - IsNull(Chiusure.ImportoChiusuraNoProvv,0) as DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoAvere - Aperture.ImportoDare) + IsNull(Chiusure.ImportoChiusuraNoProvv,0) as DECIMAL(19,8)) END
                END,
            SaldoChiusuraNoProvvVB  = CASE Aperture.TipoAnagrafica WHEN 1 
                THEN 
                    CASE WHEN Aperture.ImportoDareVB >= Aperture.ImportoAvereVB THEN cast((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) 
                            - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) as DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoDareVB - Aperture.ImportoAvereVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) as DECIMAL(19,8)) END
                ELSE 
                    CASE WHEN Aperture.ImportoAvereVB >= Aperture.ImportoDareVB THEN cast((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) 
                            - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) as DECIMAL(19,8))
                        ELSE cast((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0) as DECIMAL(19,8)) END
                END,
            SaldoNetto = CASE WHEN Aperture.ImportoAvere >= Aperture.ImportoDare 
                THEN 
	                cast(((Aperture.ImportoAvere - Aperture.ImportoDare) - IsNull(Chiusure.ImportoChiusura,0)) 
		                - (Aperture.ImportoIrpef - IsNull(Chiusure.ImportoIrpef,0)) 
		                - (Aperture.EnasarcoPerc - IsNull(Chiusure.EnasarcoPerc,0)) 
		                - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInps - IsNull(Chiusure.ImportoInps, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
		                - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInail - IsNull(Chiusure.ImportoInail, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8))
                ELSE 
	                cast(((Aperture.ImportoAvere - Aperture.ImportoDare) + IsNull(Chiusure.ImportoChiusura,0)) 
                        + (Aperture.ImportoIrpef - IsNull(Chiusure.ImportoIrpef,0)) 
		                + (Aperture.EnasarcoPerc - IsNull(Chiusure.EnasarcoPerc,0)) 
		                + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInps - IsNull(Chiusure.ImportoInps, 0)) / 3), COGPrimeNoteTeste.CodDivisa) 
		                + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInail - IsNull(Chiusure.ImportoInail, 0)) / 3), COGPrimeNoteTeste.CodDivisa) as DECIMAL(19,8)) 
                END,
            SaldoNettoVB =  CASE WHEN Aperture.ImportoAvereVB >= Aperture.ImportoDareVB 
                THEN 
                    cast(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) 
                        - (Aperture.ImportoIrpefVB - IsNull(Chiusure.ImportoIrpefVB,0)) 
                        - (Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcoPercVB,0)) 
                        - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInpsVB - IsNull(Chiusure.ImportoInpsVB, 0)) / 3), @DivisaDocumento) 
                        - dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInailVB - IsNull(Chiusure.ImportoInailVB, 0)) / 3), @DivisaDocumento) as DECIMAL(19,8))
                ELSE 
                    cast(((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraNoProvvVB,0)) 
                        + (Aperture.ImportoIrpefVB - IsNull(Chiusure.ImportoIrpefVB,0)) 
                        + (Aperture.EnasarcoPercVB - IsNull(Chiusure.EnasarcopercVB,0)) 
                        + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInpsVB - IsNull(Chiusure.ImportoInpsVB, 0)) / 3), @DivisaDocumento) 
                        + dbo.STDArrotondaValoreUnitario(((Aperture.ImportoInailVB - IsNull(Chiusure.ImportoInailVB, 0)) / 3), @DivisaDocumento) as DECIMAL(19,8)) 
                END,
            CodCausale = IsNull(COGPrimeNoteTeste.CodCausale,''), 
            IdRiga = IsNull(COGPrimeNoteRCont.IdRiga,1),
            OldDataScadenza = Aperture.DataScadenza,
            OldTipoDocumento = Aperture.TipoDocumento,
            OldImportoDare = Aperture.ImportoDare,
            OldImportoAvere = Aperture.ImportoAvere,
            OldImportoDareVB = Aperture.ImportoDareVB,
            OldImportoAvereVB = Aperture.ImportoAvereVB,
            OldImportoChiusura  = IsNull(Chiusure.ImportoChiusura,0),  
            OldImportoChiusuraVB = IsNull(Chiusure.ImportoChiusuraVB,0),  
            OldImportoChiusuraNoProvv  = IsNull(Chiusure.ImportoChiusuraNoProvv,0),  
            OldImportoChiusuraNoProvvVB = IsNull(Chiusure.ImportoChiusuraNoProvvVB,0),
            ImportoIrpefNetto = Aperture.ImportoIrpef , ImportoIrpefNettoVB = Aperture.ImportoIrpefVB ,
            ImportoInpsNetto = Aperture.ImportoInps , ImportoInpsNettoVB = Aperture.ImportoInpsVB,
            ImportoInailNetto = Aperture.ImportoInail, ImportoInailNettoVB = Aperture.ImportoInailVB,
            ImportoEnasarcoNetto = Aperture.ImportoEnasarco, ImportoEnasarcoNettoVB = Aperture.ImportoEnasarcoVB,
            ImportoEnasarcoPercNetto = Aperture.EnasarcoPerc, ImportoEnasarcoPercNettoVB = Aperture.EnasarcoPercVB,
            ImportoEnasarcoAzNetto = Aperture.EnasarcoAz, ImportoEnasarcoAzNettoVB = Aperture.EnasarcoAzVB,
            COGPrimeNoteRCont.CodConto,
            TipoDocOriginale = ISNULL(COGPrimeNoteTeste.TipoDocumento, 0)
            FROM COGScadenze as Aperture        
            LEFT JOIN STDTipologiePagamento
                ON Aperture.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento 
            LEFT JOIN STDBancheDitta
                ON Aperture.IdBancaDitta = STDBancheDitta.IdBanca               
            LEFT JOIN STDBancheClienti
                ON Aperture.IdBancaCliente = STDBancheClienti.IdBanca
                AND Aperture.IdAnagrafica = STDBancheClienti.IdAnagrafica               
            LEFT JOIN STDBancheFornitori
                ON Aperture.IdBancaCliente = STDBancheFornitori.IdBanca
                AND Aperture.IdAnagrafica = STDBancheFornitori.IdAnagrafica                 
            LEFT JOIN COGPrimeNoteRCont
                ON Aperture.IdScadenza = COGPrimeNoteRCont.IdScadenza
            LEFT JOIN COGPrimeNoteTeste
                ON Aperture.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                AND Aperture.TipoDocumento IN (21, 22)
                AND Aperture.IdDoc = COGPrimeNoteTeste.IdPrimaNota
            OUTER APPLY COGChiusureScadenze (Aperture.IdScadenza, Aperture.NrRata, 0, null, @IdPNChiusura) Chiusure ");

            // A nonzero linkScadenzaOriginale selects the aperture derived from that original
            // scadenza, whatever document they sit on, and idDocumento is then ignored. With 0,
            // the aperture of the given document are returned. Both branches keep only TipoRata 0
            // rows of the given TipoDocumento. Each extra COGPrimeNoteRCont row that shares an
            // apertura's IdScadenza repeats that apertura in the output.
            if (linkScadenzaOriginale != 0)
            {
                cmd.Append(@"WHERE Aperture.TipoRata = 0 and Aperture.TipoDocumento = @TipoDocumento AND Aperture.LinkScadenzaOriginale = @LinkScadenzaOriginale");
            } else
            {

                cmd.Append(@"WHERE Aperture.TipoRata = 0 and Aperture.TipoDocumento = @TipoDocumento AND Aperture.IdDoc = @IdDocumento");
            }


            return DataDBFactory.DBCreate().ExecuteRead<List<RigaScadenza>>(cmd.ToString(), par); ;
        }


        public Scadenze ReadAperture(TipologiaDocumento tipoDocumento, int idDocumento)
        {
            return ReadAperture(tipoDocumento, idDocumento, 0);
        }

        /// <summary>
        /// For one chiusura rata of a document, returns each linked apertura with the percentage of
        /// it that the chiusura closes and that share of its VB amounts. PercentualeChiusura is the
        /// chiusura's (Dare+Avere)·100 divided by the apertura's (Dare+Avere). The linked apertura
        /// must have a nonzero Dare+Avere, or SQL Server raises a divide-by-zero error. Example:
        /// apertura Dare 1000 and DareVB 800, a VB-only row adding DareVB 20, chiusura Avere 250:
        /// the percentage is 25, and ApertureDareVB is (800+20)·25/100 = 205.
        /// </summary>
        public DataTable ReadDifferenzaCambi(TipologiaDocumento tipoDocumento, int idDocumento, int nrRata,  string codconto, string divisa) {

            StringBuilder cmd = new StringBuilder();

            // BilanciaValutaria collects the TipoRata 1 rows whose document-currency Dare and
            // Avere are both zero, keyed by the apertura they link to. Only their VB amounts are
            // added to the apertura before scaling. The leading semicolon ends any earlier
            // statement, as T-SQL requires before WITH.
            cmd.Append(";WITH BilanciaValutaria(ImportoDareVB, ImportoAvereVB, LinkAPertura, RataApertura) AS ( ");
            cmd.Append("SELECT ImportoDareVB, ImportoAvereVB, LinkApertura, RataAPertura FROM COGScadenze Chiu WHERE Chiu.TipoRata = 1 And Chiu.ImportoDare = 0 And Chiu.ImportoAvere = 0 ) ");
            cmd.Append("SELECT Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Ape.ImportoDare as ApertureDare, Ape.ImportoAvere as ApertureAvere, Ape.IdScadenza, Ape.NrRata, ");
            cmd.Append("Chiu.ImportoDare as ChiusureDare, Chiu.ImportoAvere as ChiusureAvere, ");
            cmd.Append("((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)) as PercentualeChiusura, ");
            cmd.Append("((Ape.ImportoDareVB + ISNULL(BilanciaValutaria.ImportoDareVB, 0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureDareVB, ");
            cmd.Append("((Ape.ImportoAvereVB + ISNULL(BilanciaValutaria.ImportoAvereVB, 0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureAvereVB  ");
            cmd.Append(", COGPrimeNoteRCont.CodConto ");
            cmd.Append("FROM CogScadenze as Chiu ");
            cmd.Append("LEFT JOIN COGScadenze as Ape ON (Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata) ");
            cmd.Append("LEFT JOIN COGPrimeNoteRCont ON (Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza) ");
            cmd.Append("LEFT JOIN BilanciaValutaria ON Ape.Idscadenza = BilanciaValutaria. LinkApertura and Ape.NrRata = BilanciaValutaria.RataApertura ");
            // Only chiusure whose apertura has a COGPrimeNoteRCont line with this account code and
            // this currency code come back, and only for the requested rata number. Results are
            // ordered by anagrafica.
            cmd.Append("WHERE Chiu.TipoDocumento = @tipoDocumento AND Chiu.IdDoc = @idDocumento AND Chiu.NrRata = @numeroRata AND COGPrimeNoteRCont.CodConto = @codConto AND COGPrimeNoteRCont.CodDivisa = @codDivisa  ");
            cmd.Append("ORDER BY Chiu.IdAnagrafica");

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, (short)tipoDocumento));
            par.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@numeroRata", DataType.Int, nrRata));
            par.Add(new DataParameter("@codConto", DataType.String, codconto));
            par.Add(new DataParameter("@codDivisa", DataType.String, divisa));


            DataDB db = DataDBFactory.DBCreate();
            DataTable result = new DataTable();
            // The DataTable columns carry the SQL aliases (ApertureDare, PercentualeChiusura,
            // ApertureDareVB and the rest), so changing an alias here changes the column names the
            // caller receives.
            db.ExecuteRead(result, cmd.ToString(), par);

            return result;
        }

        /// <summary>
        /// Same calculation as the overload above. It covers one anagrafica of the document across
        /// all its rate instead of a single rata, and it has no currency filter on the
        /// COGPrimeNoteRCont line.
        /// </summary>
        public DataTable ReadDifferenzaCambi(TipologiaDocumento tipoDocumento, int idDocumento, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, string codconto)
        {

            StringBuilder cmd = new StringBuilder();

            cmd.Append(";WITH BilanciaValutaria(ImportoDareVB, ImportoAvereVB, LinkAPertura, RataApertura) AS ( ");
            cmd.Append("SELECT ImportoDareVB, ImportoAvereVB, LinkApertura, RataAPertura FROM COGScadenze Chiu WHERE Chiu.TipoRata = 1 And Chiu.ImportoDare = 0 And Chiu.ImportoAvere = 0 ) ");
            cmd.Append("SELECT Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Ape.ImportoDare as ApertureDare, Ape.ImportoAvere as ApertureAvere, Ape.IdScadenza, Ape.NrRata, ");
            cmd.Append("Chiu.ImportoDare as ChiusureDare, Chiu.ImportoAvere as ChiusureAvere, ");
            cmd.Append("((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)) as PercentualeChiusura, ");
            cmd.Append("((Ape.ImportoDareVB + ISNULL(BilanciaValutaria.ImportoDareVB,0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureDareVB, ");
            cmd.Append("((Ape.ImportoAvereVB + ISNULL(BilanciaValutaria.ImportoAvereVB,0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureAvereVB  ");
            cmd.Append(", COGPrimeNoteRCont.CodConto");
            cmd.Append(" FROM CogScadenze as Chiu ");
            cmd.Append("LEFT JOIN COGScadenze as Ape ON (Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata) ");
            cmd.Append("LEFT JOIN COGPrimeNoteRCont ON (Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza)");
            cmd.Append("LEFT JOIN BilanciaValutaria ON Ape.Idscadenza = BilanciaValutaria. LinkApertura and Ape.NrRata = BilanciaValutaria.RataApertura ");
            cmd.Append("WHERE Chiu.TipoDocumento = @tipoDocumento AND Chiu.IdDoc = @idDocumento AND Chiu.TipoAnagrafica = @tipoAnagrafica AND COGPrimeNoteRCont.CodConto = @codConto ");
            cmd.Append("AND Chiu.IdAnagrafica = @idAnagrafica ");
            cmd.Append("ORDER BY Chiu.IdAnagrafica");

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, (short)tipoDocumento));
            par.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@tipoAnagrafica", DataType.Int, tipoAnagrafica));
            par.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            par.Add(new DataParameter("@codConto", DataType.String, codconto));

            DataDB db = DataDBFactory.DBCreate();
            DataTable result = new DataTable();
            db.ExecuteRead(result, cmd.ToString(), par);

            return result;
        }

        /// <summary>
        /// Same as the anagrafica overload, plus an exact match on the chiusura's Partita. A blank
        /// partita is sent as it is and is not treated as "any", so it matches only rows that hold
        /// that same value.
        /// </summary>
        public DataTable ReadDifferenzaCambi(TipologiaDocumento tipoDocumento, int idDocumento, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, string partita, string codconto)
        {

            StringBuilder cmd = new StringBuilder();

            cmd.Append(";WITH BilanciaValutaria(ImportoDareVB, ImportoAvereVB, LinkAPertura, RataApertura) AS ( ");
            cmd.Append("SELECT ImportoDareVB, ImportoAvereVB, LinkApertura, RataAPertura FROM COGScadenze Chiu WHERE Chiu.TipoRata = 1 And Chiu.ImportoDare = 0 And Chiu.ImportoAvere = 0 ) ");
            cmd.Append("SELECT Chiu.TipoAnagrafica, Chiu.IdAnagrafica, Ape.ImportoDare as ApertureDare, Ape.ImportoAvere as ApertureAvere, Ape.IdScadenza, Ape.NrRata, ");
            cmd.Append("Chiu.ImportoDare as ChiusureDare, Chiu.ImportoAvere as ChiusureAvere, ");
            cmd.Append("((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)) as PercentualeChiusura, ");
            cmd.Append("((Ape.ImportoDareVB + ISNULL(BilanciaValutaria.ImportoDareVB, 0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureDareVB, ");
            cmd.Append("((Ape.ImportoAvereVB + ISNULL(BilanciaValutaria.ImportoAvereVB, 0)) * (((Chiu.ImportoDare + Chiu.ImportoAvere)*100/(Ape.ImportoDare + Ape.ImportoAvere)))/100) as ApertureAvereVB  ");
            cmd.Append(" , COGPrimeNoteRCont.CodConto ");
            cmd.Append("FROM CogScadenze as Chiu ");
            cmd.Append("LEFT JOIN COGScadenze as Ape ON (Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata) ");
            cmd.Append("LEFT JOIN COGPrimeNoteRCont ON (Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza) ");
            cmd.Append("LEFT JOIN BilanciaValutaria ON Ape.Idscadenza = BilanciaValutaria. LinkApertura and Ape.NrRata = BilanciaValutaria.RataApertura ");
            cmd.Append("WHERE Chiu.TipoDocumento = @tipoDocumento AND Chiu.IdDoc = @idDocumento AND Chiu.TipoAnagrafica = @tipoAnagrafica AND COGPrimeNoteRCont.CodConto = @codConto ");
            cmd.Append("AND Chiu.IdAnagrafica = @idAnagrafica AND Chiu.Partita = @partita ");
            cmd.Append("ORDER BY Chiu.IdAnagrafica");

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, (short)tipoDocumento));
            par.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@tipoAnagrafica", DataType.Int, tipoAnagrafica));
            par.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            par.Add(new DataParameter("@partita", DataType.String, partita));
            par.Add(new DataParameter("@codConto", DataType.String, codconto));

            DataDB db = DataDBFactory.DBCreate();
            DataTable result = new DataTable();
            db.ExecuteRead(result, cmd.ToString(), par);


            return result;
        }

        /// <summary>
        /// Reads the chiusura that links to the given apertura id and rata, with an explicit column
        /// list. The result is a single RigaScadenza, even though the WHERE clause alone does not
        /// rule out several chiusure linking to the same rata.
        /// </summary>
        public RigaScadenza ReadRataChiusura(int linkApertura, short rataApertura)
        {

            StringBuilder cmd = new StringBuilder();

            cmd.Append("SELECT IdScadenza, NrRata, TipoRata, TipoScadenza, TipoDocumento, IdDoc, DataScadenza, DataModificata, AnnotazioneModificata, ImportoDare, ImportoAvere, ");
            cmd.Append("ImportoDareVB, ImportoAvereVB, ImportoModificato, Annotazioni, LinkApertura, RataApertura, LinkScadenzaOriginale, LinkRataOriginale, IdBancaCliente, Arrotondamento, ");
            cmd.Append("ArrotondamentoVB, IdDistinta, ImportoIrpef, ImportoIrpefVB, ImportoInps, ImportoInpsVB, ImportoInail, ImportoInailVB, ImportoEnasarco, ImportoEnasarcoVB, ");
            cmd.Append("EnasarcoAz, EnasarcoAzVB, EnasarcoPerc, EnasarcoPercVB, InsolutoNoSosp ");
            cmd.Append("FROM COGScadenze as Chiu ");
            cmd.Append("WHERE Chiu.LinkApertura = @linkApertura AND Chiu.RataApertura = @rataApertura ");

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@linkApertura", DataType.Int, linkApertura));
            par.Add(new DataParameter("@rataApertura", DataType.Int, rataApertura));

            return DataDBFactory.DBCreate().ExecuteRead<RigaScadenza>(cmd.ToString(), par); ;
        }

        /// <summary>
        /// Reads all chiusure of the document through the stored procedure, then keeps those whose
        /// IdScadenza equals idScadenza. The filter runs in memory after the full read.
        /// </summary>
        public Scadenze ReadChiusure(TipologiaDocumento tipoDocumento, int idDocumento, int idScadenza)
        {
            List<RigaScadenza> chiusureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Chiusure);
            return new Scadenze { Aperture = new List<RigaScadenza>(), Chiusure = chiusureRate.Where(a=> a.IdScadenza == idScadenza).ToList() };
        }

        /// <summary>
        /// Passes the anagrafica and the account code to the stored procedure, so the narrowing
        /// happens in the database. Scadenza id and rata are sent as 0.
        /// </summary>
        public Scadenze ReadChiusure(TipologiaDocumento tipoDocumento, int idDocumento, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, string codiceConto)
        {
            List<RigaScadenza> chiusureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Chiusure, tipoAnagrafica, idAnagrafica, 0, 0, codiceConto);
            return new Scadenze { Aperture = new List<RigaScadenza>(), Chiusure = chiusureRate.ToList() };
        }

        /// <summary>
        /// Same database read as the overload above. The partita filter is then applied in memory;
        /// a null, empty or whitespace partita returns every chiusura unfiltered.
        /// </summary>
        public Scadenze ReadChiusure(TipologiaDocumento tipoDocumento, int idDocumento, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, string partita, string codiceConto)
        {
            List<RigaScadenza> chiusureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Chiusure, tipoAnagrafica, idAnagrafica, 0, 0, codiceConto);
            if (!String.IsNullOrWhiteSpace(partita))
            {
                return new Scadenze { Aperture = new List<RigaScadenza>(), Chiusure = chiusureRate.Where(a => a.Partita == partita).ToList() };
            }
            else
            {
                return new Scadenze { Aperture = new List<RigaScadenza>(), Chiusure = chiusureRate.ToList() };
            }
        }
        
        /// <summary>
        /// Inline SQL that returns the TipoRata 1 rows pointing at the given apertura through
        /// LinkApertura, limited to document types 21 and 22. The INNER JOIN drops rows that have
        /// no payment-type entry.
        /// </summary>
        public List<RigaTemporaneoScadenzeManutenzione> ReadChiusure(int idScadenza)
        {
            StringBuilder cmd = new StringBuilder();
            DataParameters par = new DataParameters();

            par.Add(new DataParameter("idScadenza", DataType.Int, idScadenza));

            cmd.Append(@"SELECT S.*, P.Descrizione AS DescrizionePagamento
                    FROM COGScadenze S
                    INNER JOIN STDTipologiePagamento P ON P.IdTipologiaPagamento = S.IdTipologiaPagamento
                    WHERE LinkApertura = @idScadenza and TipoRata = 1 AND (TipoDocumento = 21 OR TipoDocumento = 22)");

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaTemporaneoScadenzeManutenzione>>(cmd.ToString(), par);
        }

        /// <summary>
        /// Keeps the document's chiusure for one rata number and one anagrafica. The filter runs in
        /// memory after the full stored-procedure read.
        /// </summary>
        public Scadenze ReadChiusureDistinta(TipologiaDocumento tipoDocumento, int idDocumento, int nrRata, int idAnagrafica)
        {
            List<RigaScadenza> chiusureRate = ReadScadenze(tipoDocumento, idDocumento, TipoInterrogazioneScadenzari.Chiusure);
            return new Scadenze { Aperture = new List<RigaScadenza>(), Chiusure = chiusureRate.Where(a => a.NumeroRata == nrRata && a.IdAnagrafica == idAnagrafica).ToList() };
        }

        /// <summary>
        /// Despite its name, idDocumento is compared with IdDistinta. The query returns every
        /// COGScadenze row assigned to that distinta, aperture and chiusure alike, with no TipoRata
        /// filter.
        /// </summary>
        public List<RigaScadenza> ReadScadenzeDistinta(int idDocumento)
        {
            return DataDBFactory.DBCreate().ExecuteRead<List<RigaScadenza>>("SELECT * FROM COGScadenze WHERE IDDistinta = @IdDistinta", new DataParameter("@IdDistinta", DataType.Int, idDocumento));
        }

        /// <summary>
        /// Builds the estratto of an anagrafica: the stored open positions, corrected by the
        /// chiusure being edited and extended with new aperture not yet saved. Each chiusura is
        /// matched to the estratto row whose IdScadenza and NumeroRata equal its LinkApertura and
        /// RataApertura; unmatched chiusure are ignored. scadenzeChiusura may be null only when
        /// scadenzeApertura is null or empty, because AggiungiRigaEstratto searches it without a
        /// null check.
        /// </summary>
        public Scadenze ReadEstratto(int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, int idDocumento, string codDivisa, List<RigaScadenza> scadenzeApertura, List<RigaScadenza> scadenzeChiusura, string codiceConto)
        {
            List<RigaScadenza> estratto = LeggiEstratto(idAnagrafica, tipoAnagrafica, idDocumento, codDivisa, codiceConto);

            if (scadenzeChiusura != null)
            {
                foreach (var rigaChiusura in scadenzeChiusura)
                {
                    // Only the first match is used; if the stored procedure returned the same rata
                    // twice, only the first copy is updated.
                    RigaScadenza rigaEstratto = estratto.FirstOrDefault(a => a.IdScadenza == rigaChiusura.LinkApertura && a.NumeroRata == rigaChiusura.RataApertura);
                    if (rigaEstratto != null)
                    {
                        AggiornaCampiRigaEstratto(rigaChiusura, rigaEstratto);
                        // A row is dropped once its VB closed amount equals DareVB plus AvereVB.
                        // Example: DareVB 500 and AvereVB 0: a chiusura that brings
                        // ImportoChiusuraVB to 500 removes the row. One that brings it to 300
                        // keeps it, with SaldoChiusuraVB 200.
                        if (rigaEstratto.ImportoChiusuraVB == (rigaEstratto.ImportoDareVB + rigaEstratto.ImportoAvereVB))
                        {
                            estratto.Remove(rigaEstratto);
                        }
                        else
                        {
                            // The Old* fields take the chiusura row's own closed amounts, not the
                            // estratto row's updated totals.
                            rigaEstratto.OldImportoChiusura = rigaChiusura.ImportoChiusura;
                            rigaEstratto.OldImportoChiusuraVB = rigaChiusura.ImportoChiusuraVB;
                            rigaEstratto.OldImportoChiusuraNoProvv = rigaChiusura.ImportoChiusuraNoProvv;
                            rigaEstratto.OldImportoChiusuraNoProvvVB = rigaChiusura.ImportoChiusuraNoProvvVB;
                        }
                    }
                }
            }

            // Aperture are added only after all chiusure have been applied. AggiungiRigaEstratto
            // skips an apertura that the estratto already holds or that any chiusura links to, so
            // a rata is never listed twice.
            if (scadenzeApertura != null && scadenzeApertura.Count > 0)
            {
                foreach (var riga in scadenzeApertura)
                {
                    AggiungiRigaEstratto(idAnagrafica, codDivisa, scadenzeChiusura, estratto, riga);
                }
            }

            // The input lists are returned as given, not copied. Apertura rows added to the
            // estratto are the same objects, with Annotazioni and Partita now blanked.
            return new Scadenze { Estratto = estratto, Aperture = scadenzeApertura, Chiusure = scadenzeChiusura };
        }

        /// <summary>
        /// Applies one chiusura to one estratto row. The saldi are captured first because the Set*
        /// helpers overwrite SaldoChiusura and SaldoChiusuraVB; AggiornaSaldoNetto then shifts
        /// SaldoNetto by the same change. The NoProvv totals are updated last and are skipped for
        /// PrimaNotaEffetto chiusure, so for those chiusure the NoProvv amounts stay behind
        /// ImportoChiusura.
        /// </summary>
        private static void AggiornaCampiRigaEstratto(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            decimal oldSaldoChiusura = rigaEstratto.SaldoChiusura;
            decimal oldSaldoChiusuraVB = rigaEstratto.SaldoChiusuraVB;

            // Only Cliente takes the first branch. Every other TipoAnagrafica, Nessuna included,
            // is handled with the fornitore rules.
            if (rigaEstratto.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                SetImportoChiusuraCliente(rigaChiusura, rigaEstratto);
                SetImportoChiusuraClienteVB(rigaChiusura, rigaEstratto);
                // For a cliente only the four Irpef fields move with the chiusura, through
                // soloIrpef. The fornitore path below also moves the Enasarco, Inps and Inail
                // fields.
                SetImportiRitenutaAccontoAttiva(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraFornitore(rigaChiusura, rigaEstratto);
                SetImportoChiusuraFornitoreVB(rigaChiusura, rigaEstratto);
                SetImportiPercipienti(rigaChiusura, rigaEstratto);
            }

            AggiornaSaldoNetto(rigaEstratto, oldSaldoChiusura, oldSaldoChiusuraVB);

            if (rigaChiusura.TipoDocumento != TipologiaDocumento.PrimaNotaEffetto)
            {
                if (rigaEstratto.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    SetImportoChiusuraNoProvvCliente(rigaChiusura, rigaEstratto);
                    SetImportoChiusuraNoProvvClienteVB(rigaChiusura, rigaEstratto);
                }
                else
                {
                    SetImportoChiusuraNoProvvFornitore(rigaChiusura, rigaEstratto);
                    SetImportoChiusuraNoProvvFornitoreVB(rigaChiusura, rigaEstratto);
                }
            }
        }


        /// <summary>
        /// Returns the stored estratto without merging pending chiusure or aperture, unlike
        /// ReadEstratto; Aperture and Chiusure are empty lists. Scadenza id, rata and tipo
        /// documento are sent as 0, so only the anagrafica, the document, the currency and the
        /// account narrow the query.
        /// </summary>
        public Scadenze ReadEstrattoCompleto(int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, int idDocumento, string codDivisa, string codiceConto)
        {

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@TipoInterrogazione", DataType.Int, TipoInterrogazioneScadenzari.Estratto));
            par.Add(new DataParameter("@IdAna", DataType.Int, idAnagrafica));
            par.Add(new DataParameter("@TipoAna", DataType.Int, (short)tipoAnagrafica));
            par.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@DivisaDocumento", DataType.String, codDivisa));
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, 0));
            par.Add(new DataParameter("@IdScadenza", DataType.Int, 0));
            par.Add(new DataParameter("@NrRata", DataType.Int, 0));

            // Without the Contabilita module the account code is sent as an empty string, whatever
            // codiceConto holds.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                par.Add(new DataParameter("@CodiceConto", DataType.String, codiceConto));
            }
            else
            {
                par.Add(new DataParameter("@CodiceConto", DataType.String, string.Empty));
            }

            // Every stored-procedure call in this class adds @StatoAutorizzScad through this
            // helper, so all reads apply the same authorization filter.
            AggiungiParametroDaAutorizzare(tipoAnagrafica, par);

            List<RigaScadenza> estratto = DataDBFactory.DBCreate().ExecuteStoredProc<List<RigaScadenza>>(GetScadenze_Read(), par);

            return new Scadenze { Estratto = estratto, Aperture = new List<RigaScadenza>(), Chiusure = new List<RigaScadenza>() };
        }

        #endregion Read

        #region Update

        /// <summary>
        /// Replaces all stored rows of a document with the given lists. It deletes by IdDoc and the
        /// old document type, then reinserts every row stamped with the new id, type, numero and
        /// partita. Both lists must be non-null, because their Count is read without a check.
        /// </summary>
        public void Update(DataDB db, TipologiaDocumento tipoDocumento, TipologiaDocumento oldTipoDocumento, int idDocumento, string numeroDocumento, string partita, string causaleContabile, System.DateTime dataRegistrazione, List<RigaScadenza> scadenzeApertura, List<RigaScadenza> scadenzeChiusura)
        {
            // The delete uses the first apertura's IdDocumento. The first chiusura's IdDocumento
            // overrides it when there are chiusure, and idDocumento is used only if both give 0.
            // Example: the aperture of a new document carry IdDocumento 0 and there are no
            // chiusure, so the delete uses idDocumento.
            int idDoc = 0;

            if (scadenzeApertura.Count > 0)
            {
                idDoc = scadenzeApertura[0].IdDocumento;
            }

            if (scadenzeChiusura.Count > 0)
            {
                idDoc = scadenzeChiusura[0].IdDocumento;
            }

            if (idDoc == 0)
            {
                idDoc = idDocumento;
            }

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idDoc", DataType.Int, idDoc));
            pars.Add(new DataParameter("@tipoDocumento", DataType.Int, oldTipoDocumento));
            // Runs before any insert. Rows of the document that are not in the lists are gone
            // after this; rows of the same IdDoc with a different TipoDocumento are untouched.
            db.ExecuteCommand("DELETE FROM COGScadenze WHERE IdDoc = @idDoc AND TipoDocumento = @tipoDocumento", pars);

            if (scadenzeApertura.Count > 0)
            {
                foreach (RigaScadenza scadenza in scadenzeApertura)
                {
                    // Every apertura is re-stamped with the new id and type, so rows read under
                    // the old document type end up under the new one.
                    scadenza.IdDocumento = idDocumento;
                    scadenza.TipoDocumento = tipoDocumento;
                    // A numero documento edited on the row survives; otherwise the document's
                    // current numero is copied in.
                    if (!scadenza.NumeroDocumentoModificato)
                        scadenza.NumeroDocumento = numeroDocumento;

                    // A Partita holding the "Da Assegnare" text, or left blank, takes the document
                    // partita. An Annotazioni placeholder, which PrepareUpdate writes, is
                    // regenerated here from the final numero and dates.
                    if (scadenza.Partita == "Da Assegnare" || string.IsNullOrWhiteSpace(scadenza.Partita))
                    {
                        scadenza.Partita = partita;
                    }
                    if (scadenza.Annotazioni == "Da Assegnare")
                    {
                        scadenza.Annotazioni = UtilityScadenze.GeneraAnnotazioneAutomatica(tipoDocumento, causaleContabile, scadenza.DataDocumento, dataRegistrazione, scadenza.NumeroDocumento);
                    }
                    // Marked Added because the delete above removed every stored row of the
                    // document, so even rows first read from the database have to be written as
                    // new.
                    scadenza.State = EntityState.Added;
                }
            }

            if (scadenzeChiusura.Count > 0)
            {
                // Company parameters are read once and reused by every SplittaRata call in the
                // loop.
                ParametriAziendaContabili parametriScadenze = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                short numero = 0;
                int IdApertura = 0;

                // numero tracks the highest rata number of the current apertura. Ordering by
                // LinkApertura groups the chiusure of one apertura together. The first chiusura of
                // a group seeds numero; each further chiusura of the group adds one. A split
                // creates its new rata at numero+1. Example: an apertura with rate 1–3 and two
                // effect chiusure: the first split gets rata 4 and the second rata 5.
                foreach (RigaScadenza scadenza in scadenzeChiusura.OrderBy(a => a.LinkApertura))
                {
                    // Vedo se è stato splittato
                    if (IdApertura != scadenza.LinkApertura)
                    {
                        if (scadenzeApertura.Count == 0)
                        {
                            // Here no given apertura has this id, so the stored rows decide.
                            // GetCountScadenzeApertura returns the highest NrRata, not a count.
                            numero = GetCountScadenzeApertura(scadenza.LinkApertura);
                        }
                        else
                        {
                            if (scadenzeApertura.Where(s => s.IdScadenza == scadenza.LinkApertura).Count() == 0)
                            {
                                numero = GetCountScadenzeApertura(scadenza.LinkApertura);
                            }
                            else
                            {
                                // When the apertura is part of this save, its rows are in the
                                // list, while their stored copies may already have been removed by
                                // the delete above. The list's largest NumeroRata is used instead.
                                numero = scadenzeApertura.Where(s => s.IdScadenza == scadenza.LinkApertura).Max(s => s.NumeroRata);
                            }

                        }

                        IdApertura = scadenza.LinkApertura;
                    }
                    else
                    {
                        // Same apertura as the previous chiusura, so the next split takes the
                        // following number. The counter moves for every chiusura in the group,
                        // whether it splits or not.
                        numero++;
                    }


                    scadenza.IdDocumento = idDocumento;
                    scadenza.TipoDocumento = tipoDocumento;
                    if (scadenza.Partita == "Da Assegnare" || string.IsNullOrWhiteSpace(scadenza.Partita))
                    {
                        // Chiusure get the same partita fallback as aperture, but their numero
                        // documento and annotazione are left as they are.
                        scadenza.Partita = partita;
                    }
                    // Only chiusure flagged ChiusuraTipologiaEffetto touch their apertura.
                    // SplittaRata writes directly through db and may append a new apertura rata to
                    // scadenzeApertura.
                    if (scadenza.ChiusuraTipologiaEffetto)
                    {
                        SplittaRata(db, parametriScadenze, scadenza, scadenzeApertura, numero);
                    }
                    
                    scadenza.State = EntityState.Added;
                }
            }

            // Writing the aperture after the chiusura loop means the rata rows appended by
            // SplittaRata, already marked Added, go out in this same call.
            db.ExecuteUpdate(scadenzeApertura, "SELECT * FROM COGScadenze");
            db.ExecuteUpdate(scadenzeChiusura, "SELECT * FROM COGScadenze");
        }


        /// <summary>
        /// Deletes every row of one scadenza, aperture and chiusure alike, since the filter is
        /// IdScadenza only, then writes both lists. Unlike the document overload it sets neither
        /// State nor document fields, so rows are written according to the State they already
        /// carry.
        /// </summary>
        public void Update(DataDB db, int idScadenza, List<RigaScadenza> scadenzeApertura, List<RigaScadenza> scadenzeChiusura)
        {

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));
            db.ExecuteCommand("DELETE FROM COGScadenze WHERE IdScadenza = @idScadenza", pars);

            db.ExecuteUpdate(scadenzeApertura, "SELECT * FROM COGScadenze");
            db.ExecuteUpdate(scadenzeChiusura, "SELECT * FROM COGScadenze");
        }

        /// <summary>
        /// Generates with no existing aperture, so nothing is carried over from earlier rows.
        /// </summary>
        public Scadenze GeneraScadenze(ParametriScadenzeApertura parametriNuoveScadenze)
        {
            return GeneraScadenze(parametriNuoveScadenze, null);
        }

        /// <summary>
        /// Turns a payment condition and totals into apertura rows. CalcolaRate splits the total,
        /// less any sovrapprezzo, into dated InfoRate entries. Each entry gets its share of the
        /// withholding amounts, and CreaRata builds the RigaScadenza. When apertureGiaEsistenti
        /// holds a row with the same id and rata, its payment type, annotazione, banks and distinta
        /// are carried over. A sovrapprezzo becomes one extra row with rata 0.
        /// </summary>
        public Scadenze GeneraScadenze(ParametriScadenzeApertura parametriNuoveScadenze, List<RigaScadenza> apertureGiaEsistenti)
        {
            int IdScadenza = 0;
            List<RigaScadenza> NuoveScadenze = new List<RigaScadenza>();
            ParametriAziendaContabili parAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            CondizionePagamento CondizionePag = AlbeTorCommon.GetCondizionePagamento(AlbeTor, parametriNuoveScadenze.CodicePagamento);

            // An unsaved scadenza (IdScadenza 0 or −1) gets the negated IdRiga as a temporary id,
            // which PrepareUpdate later finds by its negative value. Example: IdRiga 3 gives −3.
            // IdRiga 0 gives 0, which is not negative.
            if (parametriNuoveScadenze.IdScadenza == 0 || parametriNuoveScadenze.IdScadenza == -1)
            {
                IdScadenza = -parametriNuoveScadenze.IdRiga;
            }
            else
            {
                IdScadenza = parametriNuoveScadenze.IdScadenza;
            }

            Cambio cambioScadenze = parametriNuoveScadenze.CambioEDI;
            AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, parametriNuoveScadenze.TipoAnagrafica, parametriNuoveScadenze.IdAnagrafica);
            decimal ImportoInpsRatePrec = 0;
            decimal ImportoInpsRateaPrecVB = 0;
            decimal ImportoIrpefRatePrec = 0;
            decimal ImportoIrpefRateaPrecVB = 0;
            decimal importoInailRatePrec = 0;
            decimal importoInailRateaPrecVB = 0;
            decimal EnasarcoRatePrec = 0;
            decimal EnasarcoRateaPrecVB = 0;
            decimal InpsPercRatePrec = 0;
            decimal InpsPercRateaPrecVB = 0;
            decimal InailPercRatePrec = 0;
            decimal InailPercRateaPrecVB = 0;
            decimal EnasarcoPercRatePrec = 0;
            decimal EnasarcoPercRateaPrecVB = 0;
            decimal EnasarcoAzRatePrec = 0;
            decimal EnasarcoAzRateaPrecVB = 0;
            decimal ImportoEnasarcoRatea = 0;
            decimal ImportoInpsRatea = 0;
            decimal ImportoInpsRateaVB = 0;
            decimal ImportoInailRatea = 0;
            decimal ImportoInailRateaVB = 0;
            decimal ImportoIrpefRatea = 0;
            decimal ImportoIrpefRateaVB = 0;
            decimal ImportoEnasarcoRateaVB = 0;
            decimal ImportoEnasarcoPercRatea = 0;
            decimal ImportoEnasarcoPercRateaVB = 0;
            decimal ImportoEnasarcoAzRatea = 0;
            decimal ImportoEnasarcoAzRateaVB = 0;
            decimal ImportoInpsPercRatea = 0;
            decimal ImportoInpsPercRateaVB = 0;
            decimal ImportoInailPercRatea = 0;
            decimal ImportoInailPercRateaVB = 0;
            decimal PercentualeContributi = 0;
            decimal SovrapprezzoTotale = 0;
            decimal SovrapprezzoTotaleVB = 0;

            // Any gap between Totale and TotaleDaPagare, in either currency, becomes the
            // sovrapprezzo. Example: Totale 1020 and TotaleDaPagare 1000 give 20; CalcolaRate then
            // splits 1000, and the 20 is added after the loop as its own rata.
            if (parametriNuoveScadenze.TotaleDaPagare != parametriNuoveScadenze.Totale || parametriNuoveScadenze.TotaleDaPagareVB != parametriNuoveScadenze.TotaleVB)
            {
                SovrapprezzoTotale = parametriNuoveScadenze.Totale - parametriNuoveScadenze.TotaleDaPagare;
                SovrapprezzoTotaleVB = parametriNuoveScadenze.TotaleVB - parametriNuoveScadenze.TotaleDaPagareVB;
            }

            // When DataInizioScadenze is null, the document date is the base for every due date.
            DateTime DataInizioCalcoloScadenze;
            if (DBHelper.IsNullDate(parametriNuoveScadenze.DataInizioScadenze))
            {
                DataInizioCalcoloScadenze = parametriNuoveScadenze.DataDocumento;
            }
            else
            {
                DataInizioCalcoloScadenze = parametriNuoveScadenze.DataInizioScadenze;
            }

            ArrayList Scadenze = new ArrayList();
            // The ArrayList can stay empty: CalcolaRate adds nothing for an invalid condition, a
            // condition without lines, NumeroRate 0, or both totals zero. In that case only the
            // sovrapprezzo row, if any, is created.
            CalcolaRate(ref Scadenze, DataInizioCalcoloScadenze, parametriNuoveScadenze.Imposta, (parametriNuoveScadenze.Totale - SovrapprezzoTotale), parametriNuoveScadenze.TotaleVB - SovrapprezzoTotaleVB, CondizionePag, cambioScadenze, anagrafica); //calcolo le scadenze

            // numeroRate is the number of entries actually produced. It can be one fewer than
            // NumeroRate when CalcolaRate skips an empty first rata, so the last-rata test below
            // follows the list, not the condition.
            short nrprogr = 1;
            int numeroRate = Scadenze.Count;
            string DescrBancaCliente = String.Empty;
            string DescrBancaDitta = String.Empty;

            // Bank descriptions are fetched once and given to every rata; a zero bank id leaves
            // the description empty.
            if (parametriNuoveScadenze.IdBancaCliente != 0)
            {
                AnagraficaBanche banca = AlbeTorCommon.GetAnagraficaBanche(AlbeTor, (TipoAnagrafica)parametriNuoveScadenze.TipoAnagrafica, parametriNuoveScadenze.IdAnagrafica, parametriNuoveScadenze.IdBancaCliente);
                DescrBancaCliente = banca.Descrizione;
            }

            if (parametriNuoveScadenze.IdBancaDitta != 0)
            {
                AnagraficaBanche banca = AlbeTorCommon.GetAnagraficaBanche(AlbeTor, TipoAnagrafica.Nessuno, 0, parametriNuoveScadenze.IdBancaDitta);
                DescrBancaDitta = banca.Descrizione;
            }

            foreach (InfoRate rata in Scadenze)
            {

                // The last rata takes whatever is left of each withholding, so the rate add up to
                // the totals exactly. Example: Irpef 100 over three equal rate gives 33.33, 33.33,
                // then 100 − 66.66 = 33.34.
                if (nrprogr == numeroRate)
                {
                    ///*ultima scadenza*/
                    ImportoInpsRatea = (parametriNuoveScadenze.ImportoInps - ImportoInpsRatePrec);
                    ImportoInpsRateaVB = (parametriNuoveScadenze.ImportoInpsVB - ImportoInpsRateaPrecVB);
                    ImportoInailRatea = (parametriNuoveScadenze.ImportoInail - importoInailRatePrec);
                    ImportoInailRateaVB = (parametriNuoveScadenze.ImportoInailVB - importoInailRateaPrecVB);
                    ImportoIrpefRatea = (parametriNuoveScadenze.ImportoIrpef - ImportoIrpefRatePrec);
                    ImportoIrpefRateaVB = (parametriNuoveScadenze.ImportoIrpefVB - ImportoIrpefRateaPrecVB);
                    ImportoEnasarcoRatea = (parametriNuoveScadenze.ImportoEnasarco - EnasarcoRatePrec);
                    ImportoEnasarcoRateaVB = (parametriNuoveScadenze.ImportoEnasarcoVB - EnasarcoRateaPrecVB);
                    ImportoEnasarcoPercRatea = (parametriNuoveScadenze.EnasarcoPercipienti - EnasarcoPercRatePrec);
                    ImportoEnasarcoPercRateaVB = (parametriNuoveScadenze.EnasarcoPercipientiVB - EnasarcoPercRateaPrecVB);
                    ImportoEnasarcoAzRatea = (parametriNuoveScadenze.EnasarcoAzienda - EnasarcoAzRatePrec);
                    ImportoEnasarcoAzRateaVB = (parametriNuoveScadenze.EnasarcoAziendaVB - EnasarcoAzRateaPrecVB);
                    ImportoInpsPercRatea = (parametriNuoveScadenze.ContributoInpsPercipiente - InpsPercRatePrec);
                    ImportoInpsPercRateaVB = (parametriNuoveScadenze.ContributoInpsPercipienteVB - InpsPercRateaPrecVB);
                    ImportoInailPercRatea = (parametriNuoveScadenze.ContributoInailPercipiente - InailPercRatePrec);
                    ImportoInailPercRateaVB = (parametriNuoveScadenze.ContributoInailPercipienteVB - InailPercRateaPrecVB);
                }
                else
                {
                    // Calcolo la percentuale della rata
                    PercentualeContributi = CalcolaProporzione(parametriNuoveScadenze.Totale, rata.importo);

                    // Each earlier rata takes its share, rata.importo / Totale, of every
                    // withholding, rounded through the Cambio currencies. Totale includes any
                    // sovrapprezzo while the rate were split without it, so those shares sum below
                    // 1 and the last rata absorbs the difference. Example: Totale 1000, rata 250
                    // and Inps 80 give 20. A zero Totale gives a share of 0.
                    ImportoInpsRatea = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.ImportoInps * Convert.ToDecimal(PercentualeContributi));
                    ImportoInpsRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ImportoInpsVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoInailRatea = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.ImportoInail * Convert.ToDecimal(PercentualeContributi));
                    ImportoInailRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ImportoInailVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoIrpefRatea = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.ImportoIrpef * Convert.ToDecimal(PercentualeContributi));
                    ImportoIrpefRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ImportoIrpefVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoEnasarcoRatea = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.ImportoEnasarco * Convert.ToDecimal(PercentualeContributi));
                    ImportoEnasarcoRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ImportoEnasarcoVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoEnasarcoPercRatea = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.EnasarcoPercipienti * Convert.ToDecimal(PercentualeContributi));
                    ImportoEnasarcoPercRateaVB = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.EnasarcoPercipientiVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoEnasarcoAzRatea = cambioScadenze.ValutaDocumento.Arrotonda(parametriNuoveScadenze.EnasarcoAzienda * Convert.ToDecimal(PercentualeContributi));
                    ImportoEnasarcoAzRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.EnasarcoAziendaVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoInpsPercRatea = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ContributoInpsPercipiente * Convert.ToDecimal(PercentualeContributi));
                    ImportoInpsPercRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ContributoInpsPercipienteVB * Convert.ToDecimal(PercentualeContributi));
                    ImportoInailPercRatea = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ContributoInailPercipiente * Convert.ToDecimal(PercentualeContributi));
                    ImportoInailPercRateaVB = cambioScadenze.ValutaBase.Arrotonda(parametriNuoveScadenze.ContributoInailPercipienteVB * Convert.ToDecimal(PercentualeContributi));

                    // Running sums of what the earlier rate received; only the last-rata branch
                    // above reads them.
                    ImportoInpsRatePrec += ImportoInpsRatea;
                    ImportoInpsRateaPrecVB += ImportoInpsRateaVB;
                    importoInailRatePrec += ImportoInailRatea;
                    importoInailRateaPrecVB += ImportoInailRateaVB;
                    ImportoIrpefRatePrec += ImportoIrpefRatea;
                    ImportoIrpefRateaPrecVB += ImportoIrpefRateaVB;
                    EnasarcoRatePrec += ImportoEnasarcoRatea;
                    EnasarcoRateaPrecVB += ImportoEnasarcoRateaVB;
                    EnasarcoPercRatePrec += ImportoEnasarcoPercRatea;
                    EnasarcoPercRateaPrecVB += ImportoEnasarcoPercRateaVB;
                    EnasarcoAzRatePrec += ImportoEnasarcoAzRatea;
                    EnasarcoAzRateaPrecVB += ImportoEnasarcoAzRateaVB;
                    InpsPercRatePrec += ImportoInpsPercRatea;
                    InpsPercRateaPrecVB += ImportoInpsPercRateaVB;
                    InailPercRatePrec += ImportoInailPercRatea;
                    InailPercRateaPrecVB += ImportoInailPercRateaVB;
                }


                // NuoveScadenze starts empty and each nrprogr is used once, so CreaRata always
                // creates a new row here. apertureGiaEsistenti only supplies values to carry over.
                // No link, distinta or rounding is passed.
                CreaRata(NuoveScadenze, IdScadenza, nrprogr, parametriNuoveScadenze.TipoAnagrafica,
                    parametriNuoveScadenze.IdAnagrafica, parametriNuoveScadenze.Partita, parametriNuoveScadenze.SezioneContabile, rata,
                    parametriNuoveScadenze.CodiceValutaDoc, parametriNuoveScadenze.TipoDocumento, parametriNuoveScadenze.IdDocumento, parametriNuoveScadenze.IdRiga,
                    parametriNuoveScadenze.NumeroDocumento, parametriNuoveScadenze.DataDocumento, 0, 0, 0, parametriNuoveScadenze.AnnotazioneAutomatica, false, parametriNuoveScadenze.IdBancaCliente,
                    parametriNuoveScadenze.AggiornaBancaScadenzeAnagrafica, parametriNuoveScadenze.IdBancaDitta, parametriNuoveScadenze.AggiornaBancaScadenzeDitta, false, false, 0, 0,
                    Decimal.Zero, Decimal.Zero, ImportoIrpefRatea, ImportoIrpefRateaVB,
                    ImportoEnasarcoRatea, ImportoEnasarcoRateaVB, ImportoInpsRatea, ImportoInpsRateaVB,
                    ImportoInailRatea, ImportoInailRateaVB, ImportoEnasarcoPercRatea, ImportoEnasarcoPercRateaVB,
                    ImportoEnasarcoAzRatea, ImportoEnasarcoAzRateaVB, ImportoInpsPercRatea, ImportoInpsPercRateaVB, ImportoInailPercRatea, ImportoInailPercRateaVB, apertureGiaEsistenti, DescrBancaCliente, DescrBancaDitta, cambioScadenze,
                    parametriNuoveScadenze.NumeroDocModificato, parametriNuoveScadenze.SogliaAutorizzazioneSingolaRata, parametriNuoveScadenze.IsScadenzePregresseAutorizzazioni);
                nrprogr++;
            }

            // The sovrapprezzo row uses the short CreaRata overload, so it carries no withholding
            // amounts. It is due on the document date, uses the company's cash payment type and
            // has rata number 0.
            if (SovrapprezzoTotale != Decimal.Zero || SovrapprezzoTotaleVB != Decimal.Zero)
            {
                // Metto il sovrapprezzo per sballatura come una rata in contanti
                InfoRate SovrapprezzoPerSballatura = new InfoRate();
                SovrapprezzoPerSballatura.dataScadenza = parametriNuoveScadenze.DataDocumento;
                SovrapprezzoPerSballatura.importo = SovrapprezzoTotale;
                SovrapprezzoPerSballatura.importoVB = SovrapprezzoTotaleVB;
                SovrapprezzoPerSballatura.tipoPagamento = parAzienda.TipologiaPagamentoContanti;
                SovrapprezzoPerSballatura.descrizioneTipoPagamento = AlbeTorCommon.GetTipologiaPagamento(AlbeTor, parAzienda.TipologiaPagamentoContanti).Descrizione;
                CreaRata(NuoveScadenze, IdScadenza, 0, parametriNuoveScadenze.TipoAnagrafica,
                    parametriNuoveScadenze.IdAnagrafica, parametriNuoveScadenze.Partita, parametriNuoveScadenze.SezioneContabile, SovrapprezzoPerSballatura,
                    parametriNuoveScadenze.CodiceValutaDoc, parametriNuoveScadenze.TipoDocumento, parametriNuoveScadenze.IdDocumento, parametriNuoveScadenze.IdRiga,
                    parametriNuoveScadenze.NumeroDocumento, parametriNuoveScadenze.DataDocumento, 0, 0, 0, parametriNuoveScadenze.AnnotazioneAutomatica, false, parametriNuoveScadenze.IdBancaCliente,
                    parametriNuoveScadenze.AggiornaBancaScadenzeAnagrafica, parametriNuoveScadenze.IdBancaDitta, parametriNuoveScadenze.AggiornaBancaScadenzeDitta,
                    false, false, 0, 0, decimal.Zero, decimal.Zero, apertureGiaEsistenti, DescrBancaCliente, DescrBancaDitta, cambioScadenze, parametriNuoveScadenze.NumeroDocModificato, parametriNuoveScadenze.SogliaAutorizzazioneSingolaRata, parametriNuoveScadenze.IsScadenzePregresseAutorizzazioni);
            }
            // Only Aperture is set on the result. When CalcolaRate produced nothing, Aperture is
            // empty or holds only the sovrapprezzo row.
            return new Scadenze { Aperture = NuoveScadenze };
        }

        /// <summary>
        /// Recomputes only the rata 0 row of an existing list. It removes every rata 0 row from
        /// parametriNuoveScadenze.RigheScadenze, then adds one back if Totale and TotaleDaPagare
        /// still differ. The caller's list is changed in place and returned as Aperture. The
        /// anagrafica is always read as a cliente, whatever TipoAnagrafica holds.
        /// </summary>
        public Scadenze GeneraScadenzeRigaZero(ParametriScadenzeApertura parametriNuoveScadenze)
        {
            int IdScadenza = 0;
            
            List<RigaScadenza> NuoveScadenze = parametriNuoveScadenze.RigheScadenze;
            NuoveScadenze.RemoveAll(a => a.NumeroRata == 0);

            ParametriAziendaContabili parAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            CondizionePagamento CondizionePag = AlbeTorCommon.GetCondizionePagamento(AlbeTor, parametriNuoveScadenze.CodicePagamento);

            if (parametriNuoveScadenze.IdScadenza == 0 || parametriNuoveScadenze.IdScadenza == -1)
            {
                IdScadenza = -parametriNuoveScadenze.IdRiga;
            }
            else
            {
                IdScadenza = parametriNuoveScadenze.IdScadenza;
            }
            
            Cambio cambioScadenze = parametriNuoveScadenze.CambioEDI;

            decimal SovrapprezzoTotale = 0;
            decimal SovrapprezzoTotaleVB = 0;

            AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, parametriNuoveScadenze.IdAnagrafica);
            // For a split-payment customer the totals may differ but no sovrapprezzo is computed,
            // so the removed rata 0 row is not replaced.
            bool SplitPayment = anagrafica.SoggettoSplitPayment;

            if (parametriNuoveScadenze.TotaleDaPagare != parametriNuoveScadenze.Totale || parametriNuoveScadenze.TotaleDaPagareVB != parametriNuoveScadenze.TotaleVB)
            {
                if (!SplitPayment)
                {
                    SovrapprezzoTotale = parametriNuoveScadenze.Totale - parametriNuoveScadenze.TotaleDaPagare;
                    SovrapprezzoTotaleVB = parametriNuoveScadenze.TotaleVB - parametriNuoveScadenze.TotaleDaPagareVB;
                }
            }

            if (SovrapprezzoTotale != Decimal.Zero || SovrapprezzoTotaleVB != Decimal.Zero)
            {
                // Metto il sovrapprezzo per sballatura come una rata in contanti
                InfoRate SovrapprezzoPerSballatura = new InfoRate();
                SovrapprezzoPerSballatura.dataScadenza = parametriNuoveScadenze.DataDocumento;
                SovrapprezzoPerSballatura.importo = SovrapprezzoTotale;
                SovrapprezzoPerSballatura.importoVB = SovrapprezzoTotaleVB;
                SovrapprezzoPerSballatura.tipoPagamento = parAzienda.TipologiaPagamentoContanti;
                SovrapprezzoPerSballatura.descrizioneTipoPagamento = AlbeTorCommon.GetTipologiaPagamento(AlbeTor, parAzienda.TipologiaPagamentoContanti).Descrizione;
                string DescrBancaCliente = string.Empty;
                string DescrBancaDitta = string.Empty;

                if (parametriNuoveScadenze.IdBancaCliente != 0)
                {
                    AnagraficaBanche banca = AlbeTorCommon.GetAnagraficaBanche(AlbeTor, (TipoAnagrafica)parametriNuoveScadenze.TipoAnagrafica, parametriNuoveScadenze.IdAnagrafica, parametriNuoveScadenze.IdBancaCliente);
                    DescrBancaCliente = banca.Descrizione;
                }

                if (parametriNuoveScadenze.IdBancaDitta != 0)
                {
                    AnagraficaBanche banca = AlbeTorCommon.GetAnagraficaBanche(AlbeTor, TipoAnagrafica.Nessuno, 0, parametriNuoveScadenze.IdBancaDitta);
                    DescrBancaDitta = banca.Descrizione;
                }

                // NuoveScadenze is also passed as apertureGiaEsistenti. Its rata 0 rows were just
                // removed, so CreaRata finds no existing row and builds the new one from defaults.
                CreaRata(NuoveScadenze, IdScadenza, 0, parametriNuoveScadenze.TipoAnagrafica,
                    parametriNuoveScadenze.IdAnagrafica, parametriNuoveScadenze.Partita, parametriNuoveScadenze.SezioneContabile, SovrapprezzoPerSballatura,
                    parametriNuoveScadenze.CodiceValutaDoc, parametriNuoveScadenze.TipoDocumento, parametriNuoveScadenze.IdDocumento, parametriNuoveScadenze.IdRiga,
                    parametriNuoveScadenze.NumeroDocumento, parametriNuoveScadenze.DataDocumento, 0, 0, 0, parametriNuoveScadenze.AnnotazioneAutomatica, false, parametriNuoveScadenze.IdBancaCliente,
                    parametriNuoveScadenze.AggiornaBancaScadenzeAnagrafica, parametriNuoveScadenze.IdBancaDitta, parametriNuoveScadenze.AggiornaBancaScadenzeDitta,
                    false, false, 0, 0, decimal.Zero, decimal.Zero, NuoveScadenze, DescrBancaCliente, DescrBancaDitta, cambioScadenze, parametriNuoveScadenze.NumeroDocModificato, parametriNuoveScadenze.SogliaAutorizzazioneSingolaRata, parametriNuoveScadenze.IsScadenzePregresseAutorizzazioni);
            }
            return new Scadenze { Aperture = NuoveScadenze };
        }

        /// <summary>
        /// Adds at most one error per list, not one per row, when any apertura or chiusura lacks a
        /// due date. Both lists must be non-null.
        /// </summary>
        public void CheckUpdate(MessageList messageList, List<RigaScadenza> aperture, List<RigaScadenza> chiusure, bool warningNonBloccante)
        {
            if (aperture.Where(a => DBHelper.IsNullDate(a.DataScadenza)).Count() != 0)
                messageList.Add(new MessageItem("Esistono delle scadenze di apertura senza data di scadenza", -1, Pellarex.EstroAF.MessageType.Error));
            if (chiusure.Where(a => DBHelper.IsNullDate(a.DataScadenza)).Count() != 0)
                messageList.Add(new MessageItem("Esistono delle scadenze di chiusura senza data di scadenza", -1, Pellarex.EstroAF.MessageType.Error));
        }

        /// <summary>
        /// Readies the lists for Update. It normalises the annotazioni of aperture, replaces
        /// negative temporary ids with counter values while relinking chiusure, fills missing VB
        /// amounts, and gives new chiusure real ids. Aperture are renumbered first, so chiusure
        /// already point at the final apertura ids before their own ids change.
        /// </summary>
        public void PrepareUpdate(string causaleContabile, System.DateTime dataRegistrazione, List<RigaScadenza> aperture, List<RigaScadenza> chiusure, Cambio cambioDocumento)
        {
            if (aperture != null && aperture.Count() != 0)
            {
                // A lazy query: every enumeration re-tests IdScadenza < 0, so rows that have
                // already received a real id drop out of later passes.
                var NuoveAperture = aperture.Where(a => a.IdScadenza < 0);
                foreach (RigaScadenza riga in NuoveAperture)
                {
                    if (riga.TipoDocumento != TipologiaDocumento.Nessuno)
                    {
                        // An edited numero with an untouched annotazione regenerates the
                        // annotazione now. Otherwise, an annotazione identical to the automatic
                        // text, with the numero not edited, becomes the "Da Assegnare"
                        // placeholder, which Update regenerates from the final document data. Any
                        // other text is kept.
                        if (riga.NumeroDocumentoModificato && !riga.AnnotazioneModificata)
                        {
                            riga.Annotazioni = UtilityScadenze.GeneraAnnotazioneAutomatica(riga.TipoDocumento, causaleContabile, riga.DataDocumento, dataRegistrazione, riga.NumeroDocumento);
                        }
                        else if (riga.Annotazioni == UtilityScadenze.GeneraAnnotazioneAutomatica(riga.TipoDocumento, causaleContabile, riga.DataDocumento, dataRegistrazione, riga.NumeroDocumento) && !riga.NumeroDocumentoModificato)
                        {
                            riga.Annotazioni = "Da Assegnare";
                        }
                    }
                    else
                    {
                        // Without a document type the annotazione always becomes the placeholder,
                        // even if it was typed by hand.
                        riga.Annotazioni = "Da Assegnare";
                    }
                }
                // All rows that share one temporary id are renamed together, so the rate of one
                // new scadenza share one counter value. The filter is re-evaluated as the loop
                // advances, so rows renamed in an earlier pass are not visited again. Example:
                // rows −3/1, −3/2 and −5/1 draw two counters, not three.
                foreach (RigaScadenza riga in NuoveAperture)
                {
                    int IdScadenza = GetNextIdScadenza();

                    if (chiusure != null)
                    {
                        // Chiusure are relinked before the aperture are renamed, while
                        // riga.IdScadenza still holds the temporary value being matched.
                        chiusure.Where(a => a.LinkApertura == riga.IdScadenza).ToList().ForEach(a => { a.LinkApertura = IdScadenza; });
                    }
                    NuoveAperture.Where(a => a.IdScadenza == riga.IdScadenza).ToList().ForEach(a => { a.IdScadenza = IdScadenza; });
                }

                // Runs over every apertura with a non-negative id, which now includes the rows
                // renamed above, and applies the placeholder rule to them too.
                foreach (RigaScadenza riga in aperture.Where(a => a.IdScadenza >= 0))
                {
                    if (riga.Annotazioni == UtilityScadenze.GeneraAnnotazioneAutomatica(riga.TipoDocumento, causaleContabile, riga.DataDocumento, dataRegistrazione, riga.NumeroDocumento) && !riga.NumeroDocumentoModificato)
                    {
                        riga.Annotazioni = "Da Assegnare";
                    }
                }

                // Rows that have a document-currency amount but a zero VB counterpart get their VB
                // from cambioDocumento.ControvaloreVB. Only one side is converted: Dare when it is
                // nonzero, otherwise Avere.
                foreach (RigaScadenza riga in aperture.Where(a => (a.ImportoDare != Decimal.Zero && a.ImportoDareVB == Decimal.Zero) || (a.ImportoAvere != Decimal.Zero && a.ImportoAvereVB == Decimal.Zero)))
                {
                    if (riga.ImportoDare != Decimal.Zero)
                    {
                        riga.ImportoDareVB = cambioDocumento.ControvaloreVB(riga.ImportoDare);
                    }
                    else
                    {
                        riga.ImportoAvereVB = cambioDocumento.ControvaloreVB(riga.ImportoAvere);
                    }
                }
            }

            // New chiusure get real ids the same way as aperture, one counter per distinct
            // temporary id. Chiusure with non-negative ids are not touched.
            if (chiusure != null && chiusure.Count() != 0)
            {
                var NuoveChiusure = chiusure.Where(a => a.IdScadenza < 0);
                foreach (RigaScadenza riga in NuoveChiusure)
                {
                    int IdScadenza = GetNextIdScadenza();
                    NuoveChiusure.Where(a => a.IdScadenza == riga.IdScadenza).ToList().ForEach(a => { a.IdScadenza = IdScadenza; });
                }
            }
        }

        /// <summary>
        /// Moves the rows stored under prima nota idPN with document type 21 or 22 to the linked
        /// document, rewriting IdDoc and TipoDocumento in one statement. No row is deleted or
        /// added.
        /// </summary>
        public void ModificaScadenze(DataDB db, int idPN, TipologiaDocumento tipoDocCollegato, int idDocCollegato)
        {

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idDocCollegato", DataType.Int, idDocCollegato));
            pars.Add(new DataParameter("@tipoDocCollegato", DataType.Int, tipoDocCollegato));
            pars.Add(new DataParameter("@idPN", DataType.Int, idPN));
            db.ExecuteCommand("UPDATE COGScadenze SET IdDoc = @idDocCollegato, TipoDocumento = @tipoDocCollegato WHERE IdDoc = @idPN AND TipoDocumento IN (21, 22)", pars);

        }

        /// <summary>
        /// Deletes every row of the document, including rows assigned to a distinta.
        /// </summary>
        public void EliminaScadenze(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento)
        {
            EliminaScadenze(db, tipoDocumento, idDocumento, false);
        }

        /// <summary>
        /// With soloSenzaIdDistinta true, rows with a nonzero IdDistinta are kept.
        /// </summary>
        public void EliminaScadenze(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento, bool soloSenzaIdDistinta)
        {
            DataParameters pars = new DataParameters();
            StringBuilder sb = new StringBuilder();

            pars.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            pars.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            sb.Append("DELETE FROM COGScadenze WHERE IdDoc = @idDoc AND TipoDocumento = @tipoDocumento ");

            if (soloSenzaIdDistinta)
            {
                sb.Append("AND IdDistinta = 0 ");
            }

            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Deletes only the document's rows for one anagrafica.
        /// </summary>
        public void EliminaScadenzeSoggetto(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento, int idAnagrafica)
        {
            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@idDoc", DataType.Int, idDocumento));
            pars.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
            pars.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));

            db.ExecuteCommand("DELETE FROM COGScadenze WHERE IdDoc = @idDoc AND TipoDocumento = @tipoDocumento AND IdAnagrafica = @idAnagrafica", pars);
        }

        /// <summary>
        /// Returns true as soon as one chiusura with a nonzero IdDistinta links to an apertura
        /// whose StatoEffetto is other than Da_Emettere. It makes one stored-procedure read per
        /// such chiusura until then. An empty list, or one with no distinta chiusure, gives false.
        /// </summary>
        public bool DaPresentazioneEffetti(List<RigaScadenza> chiusure)
        {
            foreach (RigaScadenza ScadenzaChiusura in chiusure.Where(a => a.IdDistinta != 0).ToList())
            {
                int numCollegati = ReadScadenze(ScadenzaChiusura.LinkApertura, ScadenzaChiusura.RataApertura, TipoInterrogazioneScadenzari.Aperture).Where(a => a.StatoEffetto != StatoEffetto.Da_Emettere).Count();
                if (numCollegati > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adjusts the apertura rata that an effect chiusura closes. A full closing only switches
        /// the rata's payment type. A partial closing, when SplittaRateScadenzeEffetto is on,
        /// shrinks the rata to the closed amount, creates a new rata for the remainder and splits
        /// each provvigione of that rata in the same proportion.
        /// </summary>
        public virtual void SplittaRata(DataDB db, ParametriAziendaContabili parametri, RigaScadenza scadenza, List<RigaScadenza> scadenzeApertura, short numeroScadenza)
        {
            // Se i parametri azienda indicano una tipologia di pagamento specifica la passo direttamente
            if (parametri.TipologiaPagamentoEffettoInPN != 0)
                scadenza.TipologiaPagamento = (short)parametri.TipologiaPagamentoEffettoInPN;

            // A full closing is tested on absolute VB values. Example: SaldoChiusuraVB −500 and
            // ImportoChiusuraVB 500 count as full.
            if (Math.Abs(scadenza.ImportoChiusuraVB) == Math.Abs(scadenza.SaldoChiusuraVB))
            {
                AggiornaTipologiaPagamentoScadenzaApertura(db, scadenza.TipologiaPagamento, scadenza.LinkApertura, scadenza.RataApertura);
            }
            else
            {
                if (parametri.SplittaRateScadenzeEffetto)
                {
                    RigaScadenza rigaApertura = null;
                    var aperturaSaldata = false;
                    // The stored apertura is looked up first. Only when the stored procedure
                    // returns none is the unsaved copy in scadenzeApertura used; aperturaSaldata
                    // then routes the shrink to the in-memory update instead of SQL.
                    rigaApertura = ReadScadenze(scadenza.LinkApertura, scadenza.RataApertura, TipoInterrogazioneScadenzari.Aperture).FirstOrDefault();
                    if (rigaApertura == null)
                    {
                        rigaApertura = scadenzeApertura.Where(s => s.IdScadenza == scadenza.LinkApertura && s.NumeroRata == scadenza.RataApertura).FirstOrDefault();
                        aperturaSaldata = true;
                    }

                    // If the rata is found in neither place, nothing is split and the payment type
                    // is not changed either.
                    if (rigaApertura != null)
                    {
                        decimal oldImportoVB;
                        decimal newImportoVB;
                        short numeroRata = 0;

                        // oldImportoVB and newImportoVB are the VB amounts before and after the
                        // split, and numeroRata is the new rata number; the provvigioni below are
                        // apportioned from them.
                        CreaNuovaScadenzaDaSplit(scadenza, scadenzeApertura, numeroScadenza, rigaApertura, out oldImportoVB, out newImportoVB, out numeroRata);

                        if (!aperturaSaldata)
                        {
                            AggiornaScadenzaApertura(db, scadenza);
                        }
                        else
                        {
                            AggiornaScadenzaAperturaChiusuraContestuale(scadenza, rigaApertura);
                        }

                        // Provvigioni are read for the whole scadenza and filtered to the split
                        // rata here; a null list skips the step.
                        List<RigaScadenzaProvvigione> scadenzeProvvigioni = ReadScadenzeProvvigioni(scadenza.LinkApertura);
                        if (scadenzeProvvigioni != null)
                        {
                            foreach (RigaScadenzaProvvigione provvigione in scadenzeProvvigioni.Where(a => a.NumeroRata == scadenza.RataApertura))
                            {
                                // The original provvigione keeps the difference between these
                                // values and the new row's. Example: 100% and 50 on the old row,
                                // 40% and 20 on the new one: the old row becomes 60% and 30.
                                decimal percIncidenza = provvigione.PercentualeIncidenza;
                                decimal importoProvvigioneVB = provvigione.ImportoProvvigioneVB;
                                decimal newPercIncidenza;
                                decimal newImportoProvvigione;
                                CreaNuovaScadenzaProvvigione(db, scadenza.RataApertura, scadenzeProvvigioni, provvigione, oldImportoVB, newImportoVB, numeroRata, out newPercIncidenza, out newImportoProvvigione);
                                AggiornaScadenzaProvvigioneApertura(db, scadenza.LinkApertura, scadenza.RataApertura, percIncidenza, importoProvvigioneVB, newPercIncidenza, newImportoProvvigione, provvigione.IdAnagrafica);
                            }
                        }
                    }
                }
                else
                {
                    // With splitting off, a partial closing only changes the payment type and
                    // leaves the amounts as they were.
                    AggiornaTipologiaPagamentoScadenzaApertura(db, scadenza.TipologiaPagamento, scadenza.LinkApertura, scadenza.RataApertura);
                }
            }
        }


        /// <summary>
        /// Rewrites one provvigione row as old minus new, for both the incidence and the VB amount.
        /// </summary>
        private void AggiornaScadenzaProvvigioneApertura(DataDB db, int idScadenza, short nrRata, decimal oldPercentuale, decimal oldImporto, decimal newPercentuale, decimal newImporto, int idAnagrafica)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"UPDATE COGScadenzeProvvigioni
                            SET PercentualeIncidenza = @newPercentualeIncidenza,
                                ImportoProvvigioneVB = @newImportoProvvigioneVB
                                WHERE IdScadenza = @idScadenza AND NrRata = @nrRata AND IdAnagrafica = @idAnagrafica");
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));
            pars.Add(new DataParameter("@nrRata", DataType.Int, nrRata));
            pars.Add(new DataParameter("@newPercentualeIncidenza", DataType.Decimal, oldPercentuale - newPercentuale));
            pars.Add(new DataParameter("@newImportoProvvigioneVB", DataType.Decimal, oldImporto - newImporto));
            pars.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Clones a provvigione onto the new rata with a fresh IdRiga and inserts it at once
        /// through db. Its incidence is newVB·100/oldVB rounded to two decimals, scaled by the
        /// original incidence when that is not 100. Its amount is CalcolaPercentuale of the
        /// original VB amount at that incidence. Example: old 1000, new 400 gives 40; with an
        /// original incidence of 50 it becomes 20. vecchioImportoVB must be nonzero, since decimal
        /// division by zero throws.
        /// </summary>
        private void CreaNuovaScadenzaProvvigione(DataDB db, short nrRata, List<RigaScadenzaProvvigione> scadenzeProvvigioni, RigaScadenzaProvvigione rigaProvvigioneOld, decimal vecchioImportoVB, decimal nuovoImportoVB, short nrRataNuovaScadenza, out decimal percIncidenza, out decimal importoProvvigione)
        {
            percIncidenza = 0;
            importoProvvigione = 0;
            var nuovaScadenza = rigaProvvigioneOld.Clone() as RigaScadenzaProvvigione;
            if (mMaxIdRiga == 0)
            {
                // The list always holds at least rigaProvvigioneOld here, so Last() has an
                // element.
                mMaxIdRiga = scadenzeProvvigioni.OrderBy(a => a.IdRiga).Last().IdRiga;
            }
            nuovaScadenza.IdRiga = ++mMaxIdRiga;
            nuovaScadenza.NumeroRata = nrRataNuovaScadenza;

            // Math.Round without a mode rounds midpoints to even.
            percIncidenza = Math.Round((nuovoImportoVB * 100) / vecchioImportoVB, 2);
            if (nuovaScadenza.PercentualeIncidenza != 100)
            {
                percIncidenza = Math.Round(((nuovaScadenza.PercentualeIncidenza * percIncidenza) / 100), 2);
            }
            nuovaScadenza.PercentualeIncidenza = percIncidenza;
            Cambio cambioDocumento = AlbeTorCommon.GetCambio(AlbeTor);
            importoProvvigione = cambioDocumento.ValutaBase.CalcolaPercentuale(nuovaScadenza.ImportoProvvigioneVB, percIncidenza);

            nuovaScadenza.ImportoProvvigioneVB = importoProvvigione;

            nuovaScadenza.State = EntityState.Added;

            // Written immediately through db, unlike the split apertura rata, which waits in
            // scadenzeApertura for Update's final write.
            db.ExecuteUpdate(nuovaScadenza, "SELECT * FROM COGScadenzeProvvigioni");
        }

        /// <summary>
        /// Clones the apertura rata into a new rata numbered numeroScadenza+1, holding the part not
        /// closed. The increment works on the parameter copy only. Example on the Dare side: Dare
        /// 1000 closed by 400 gives Dare 600; closed by 1200, the new rata flips to Avere 200 with
        /// Dare zeroed. The clone is marked Added and appended to scadenzeApertura, so Update's
        /// final write inserts it.
        /// </summary>
        private void CreaNuovaScadenzaDaSplit(RigaScadenza scadenza, List<RigaScadenza> scadenzeApertura, short numeroScadenza, RigaScadenza rataApertura, out decimal vecchioImportoVB, out decimal nuovoImportoVB, out short nrRata)
        {
            var rataAperturaNuova = rataApertura.Clone() as RigaScadenza;
            rataAperturaNuova.NumeroRata = ++numeroScadenza;
            nrRata = rataAperturaNuova.NumeroRata;
            // Equal Dare and Avere take the Avere branch.
            if (rataAperturaNuova.ImportoDare > rataAperturaNuova.ImportoAvere)
            {
                if (scadenza.ImportoChiusura > rataAperturaNuova.ImportoDare)
                {
                    // Where the closing exceeds its side, vecchioImportoVB is the opposite side's
                    // VB, taken before it is overwritten.
                    vecchioImportoVB = rataAperturaNuova.ImportoAvereVB;
                    rataAperturaNuova.ImportoAvere = scadenza.ImportoChiusura - rataAperturaNuova.ImportoDare;
                    rataAperturaNuova.ImportoAvereVB = scadenza.ImportoChiusuraVB - rataAperturaNuova.ImportoDareVB;
                    nuovoImportoVB = rataAperturaNuova.ImportoAvereVB;
                    rataAperturaNuova.ImportoDare = 0;
                    rataAperturaNuova.ImportoDareVB = 0;
                }
                else
                {
                    vecchioImportoVB = rataAperturaNuova.ImportoDareVB;
                    rataAperturaNuova.ImportoDare = rataAperturaNuova.ImportoDare - scadenza.ImportoChiusura;
                    rataAperturaNuova.ImportoDareVB = rataAperturaNuova.ImportoDareVB - scadenza.ImportoChiusuraVB;
                    nuovoImportoVB = rataAperturaNuova.ImportoDareVB;
                }
            }
            else
            {
                if (scadenza.ImportoChiusura > rataAperturaNuova.ImportoAvere)
                {
                    vecchioImportoVB = rataAperturaNuova.ImportoDareVB;
                    rataAperturaNuova.ImportoDare = scadenza.ImportoChiusura - rataAperturaNuova.ImportoAvere;
                    rataAperturaNuova.ImportoDareVB = scadenza.ImportoChiusuraVB - rataAperturaNuova.ImportoAvereVB;
                    rataAperturaNuova.ImportoAvere = 0;
                    rataAperturaNuova.ImportoAvereVB = 0;
                    nuovoImportoVB = rataAperturaNuova.ImportoDareVB;
                }
                else
                {
                    vecchioImportoVB = rataAperturaNuova.ImportoAvereVB;
                    rataAperturaNuova.ImportoAvere = rataAperturaNuova.ImportoAvere - scadenza.ImportoChiusura;
                    rataAperturaNuova.ImportoAvereVB = rataAperturaNuova.ImportoAvereVB - scadenza.ImportoChiusuraVB;
                    nuovoImportoVB = rataAperturaNuova.ImportoAvereVB;
                }
            }

            rataAperturaNuova.State = EntityState.Added;
            scadenzeApertura.Add(rataAperturaNuova);
        }

        /// <summary>
        /// Returns the highest NrRata stored for the scadenza, not a count. MAX over no rows still
        /// yields one row holding NULL, so Rows.Count is 1 even for an unknown scadenza.
        /// </summary>
        public short GetCountScadenzeApertura(int idScadenza)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable resultApertura = new DataTable();
            string stringa = "SELECT Max(NrRata) as MaxNrRata FROM COGScadenze WHERE IdScadenza = @idScadenza";
            DataParameter parIdScadenza = new DataParameter("@idScadenza", DataType.Int, idScadenza);
            db.ExecuteRead(resultApertura, stringa, parIdScadenza);
            if (resultApertura.Rows.Count > 0)
            {
                return DataTableHelper.GetField<short>(resultApertura.Rows[0], "MaxNrRata");
            }
            return 0;
        }

        /// <summary>
        /// Returns every provvigione of the scadenza across all its rate. The join needs a
        /// COGScadenze row with the same IdScadenza and NrRata, so provvigioni of a rata that is no
        /// longer stored are left out.
        /// </summary>
        List<RigaScadenzaProvvigione> ReadScadenzeProvvigioni(int idScadenza)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));
            return db.ExecuteRead<List<RigaScadenzaProvvigione>>(@"SELECT P.* 
                                                                                    FROM COGScadenze S 
                                                                                    INNER JOIN COGScadenzeProvvigioni P ON S.IdScadenza = P.IdScadenza AND S.NrRata = P.NrRata 
                                                                                    WHERE S.IdScadenza = @idScadenza", pars);
        }
        /// <summary>
        /// Shrinks the stored apertura rata to the closed amount, on the side opposite the
        /// chiusura's larger VB side. It sets the new payment type, marks AnnotazioneModificata and
        /// then flags the document. Example: a chiusura with AvereVB 400, DareVB 0 and
        /// ImportoChiusura 400 leaves the apertura at Dare 400, Avere 0.
        /// </summary>
        private void AggiornaScadenzaApertura(DataDB db, RigaScadenza scadenza)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"UPDATE COGScadenze 
                         SET AnnotazioneModificata = 1,
                             IdTipologiaPagamento = @nuovaTipologiaPagamento,
                             ImportoDare = @nuovoImportoDare,
                             ImportoDareVB = @nuovoImportoDareVB,
                             ImportoAvere = @nuovoImportoAvere,
                             ImportoAvereVB = @nuovoImportoAvereVB
                         WHERE COGScadenze.IdScadenza = @idScadenza AND NrRata = @nrRata");

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, scadenza.LinkApertura));
            pars.Add(new DataParameter("@nrRata", DataType.Int, scadenza.RataApertura));
            pars.Add(new DataParameter("@nuovaTipologiaPagamento", DataType.Int, scadenza.TipologiaPagamento));

            // Equal VB amounts put the closed amount on Dare.
            if (scadenza.ImportoDareVB > scadenza.ImportoAvereVB)
            {
                pars.Add(new DataParameter("@nuovoImportoDare", DataType.Decimal, Decimal.Zero));
                pars.Add(new DataParameter("@nuovoImportoDareVB", DataType.Decimal, Decimal.Zero));
                pars.Add(new DataParameter("@nuovoImportoAvere", DataType.Decimal, scadenza.ImportoChiusura));
                pars.Add(new DataParameter("@nuovoImportoAvereVB", DataType.Decimal, scadenza.ImportoChiusuraVB));
            }
            else
            {
                pars.Add(new DataParameter("@nuovoImportoDare", DataType.Decimal, scadenza.ImportoChiusura));
                pars.Add(new DataParameter("@nuovoImportoDareVB", DataType.Decimal, scadenza.ImportoChiusuraVB));
                pars.Add(new DataParameter("@nuovoImportoAvere", DataType.Decimal, Decimal.Zero));
                pars.Add(new DataParameter("@nuovoImportoAvereVB", DataType.Decimal, Decimal.Zero));
            }

            db.ExecuteCommand(sb.ToString(), pars);

            // Every change to a stored apertura, here and in
            // AggiornaTipologiaPagamentoScadenzaApertura, is followed by flagging its document.
            AggiornaScadenzeModificate(scadenza.LinkApertura, db);
        }

        /// <summary>
        /// In-memory counterpart of AggiornaScadenzaApertura for an apertura not yet stored. It
        /// applies the same amounts but flags no document.
        /// </summary>
        private void AggiornaScadenzaAperturaChiusuraContestuale(RigaScadenza scadenza, RigaScadenza rigaApertura)
        {
            rigaApertura.AnnotazioneModificata = true;
            rigaApertura.TipologiaPagamento = scadenza.TipologiaPagamento;

            if (scadenza.ImportoDareVB > scadenza.ImportoAvereVB)
            {
                rigaApertura.ImportoDare = Decimal.Zero;
                rigaApertura.ImportoDareVB = Decimal.Zero;
                rigaApertura.ImportoAvere = scadenza.ImportoChiusura;
                rigaApertura.ImportoAvereVB = scadenza.ImportoChiusuraVB;
            }
            else
            {
                rigaApertura.ImportoDare = scadenza.ImportoChiusura;
                rigaApertura.ImportoDareVB = scadenza.ImportoChiusuraVB;
                rigaApertura.ImportoAvere = Decimal.Zero;
                rigaApertura.ImportoAvereVB = Decimal.Zero;
            }
        }

        /// <summary>
        /// Changes only the payment type and the annotation flag of one stored rata.
        /// </summary>
        private void AggiornaTipologiaPagamentoScadenzaApertura(DataDB db, int nuovaTipologia, int idScadenzaApertura, short nrRataApertura)
        {

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, idScadenzaApertura));
            pars.Add(new DataParameter("@nrRata", DataType.Int, nrRataApertura));
            pars.Add(new DataParameter("@nuovaTipologiaPagamento", DataType.Int, nuovaTipologia));
            db.ExecuteCommand("UPDATE COGScadenze SET IdTipologiaPagamento = @nuovaTipologiaPagamento, AnnotazioneModificata = CAST(1 AS BIT) WHERE IdScadenza = @idScadenza AND NrRata = @nrRata", pars);

            AggiornaScadenzeModificate(idScadenzaApertura, db);
        }

        /// <summary>
        /// Sets ScadenzeModificate = 1 on the ATTDocTeste rows reached from the scadenza through
        /// its prima nota: COGScadenze.IdDoc as IdPrimaNota, then the prima nota's IdDoc. When that
        /// chain finds no ATTDocTeste row, nothing is updated.
        /// </summary>
        private void AggiornaScadenzeModificate(int id, DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(@"UPDATE ATTDocTeste 
                         SET ScadenzeModificate = 1
                         FROM COGScadenze
                         LEFT JOIN COGPrimeNoteTeste on COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota
                         LEFT JOIN ATTDocTeste on ATTDocTeste.IdDoc = COGPrimeNoteTeste.IdDoc 
                         WHERE COGScadenze.IdScadenza = @idScadenza");

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, id));

            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Overload for rows without withholdings: it forwards every argument and sets all sixteen
        /// withholding amounts to zero.
        /// </summary>
        void CreaRata(List<RigaScadenza> principali, int idScadenza, short nrRata, TipoAnagraficaOperativa tipoAnagrafica,
                int idAnagrafica, string partita, TipoSezioneContabile sezioneContabile, InfoRate rata, string divisa,
                TipologiaDocumento tipoDocumento, int idDocumento, int idRiga, string numeroDocumento, System.DateTime dataDocumento,
                int linkApertura, short rataApertura, int idDistinta, string annotazioneAutomatica, bool rataDaInsoluto,
                int idBancaCliente, bool aggiornaBancaScadenzaAnagrafica, int idBancaDitta, bool aggiornaBancaScadenzaDitta,
            bool dataModificata, bool importoModificato, int linkAperturaOriginale, short rataAperturaOriginale,
                decimal arrotondamento, decimal arrotondamentoVB, List<RigaScadenza> apertureGiaEsistenti, string descrizioneBancaCliente, string descrizioneBancaDitta, Cambio cambioScadenze, bool numeroDocumentoModificato, decimal sogliaAutorizzScad, bool scadenzePregresseAutorizz)
        {
            CreaRata(principali, idScadenza, nrRata, tipoAnagrafica, idAnagrafica, partita, sezioneContabile, rata,
                divisa, tipoDocumento, idDocumento, idRiga, numeroDocumento, dataDocumento, linkApertura, rataApertura, idDistinta,
                annotazioneAutomatica, rataDaInsoluto, idBancaCliente, aggiornaBancaScadenzaAnagrafica, idBancaDitta, aggiornaBancaScadenzaDitta,
                dataModificata, importoModificato, linkAperturaOriginale, rataAperturaOriginale, arrotondamento, arrotondamentoVB, Decimal.Zero, Decimal.Zero,
                Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero, Decimal.Zero,
                Decimal.Zero, Decimal.Zero, Decimal.Zero, apertureGiaEsistenti, descrizioneBancaCliente, descrizioneBancaDitta,
                cambioScadenze, numeroDocumentoModificato, sogliaAutorizzScad, scadenzePregresseAutorizz);
        }

        /// <summary>
        /// Builds or refreshes one rata in principali, keyed by IdScadenza and NumeroRata. A new
        /// row takes its payment type and annotazione from the InfoRate, or from a matching row in
        /// apertureGiaEsistenti. The other fields are written on new and existing rows alike. An
        /// existing row keeps a date set by hand (DataModificata) and amounts set by hand
        /// (ImportoModificato). Closed amounts are reset and balances are recomputed from the final
        /// amounts.
        /// </summary>
        void CreaRata(List<RigaScadenza> principali, int idScadenza, short nrRata, TipoAnagraficaOperativa tipoAnagrafica,
                    int idAnagrafica, string partita, TipoSezioneContabile sezioneContabile, InfoRate rata, string divisa,
                    TipologiaDocumento tipoDocumento, int idDocumento, int idRiga, string numeroDocumento, System.DateTime dataDocumento,
                    int linkApertura, short rataApertura, int idDistinta, string annotazioneAutomatica, bool rataDaInsoluto,
                    int idBancaCliente, bool aggiornaBancaScadenzaAnagrafica, int idBancaDitta, bool aggiornaBancaScadenzaDitta, bool dataModificata, bool importoModificato, int linkAperturaOriginale, short rataAperturaOriginale,
                    decimal arrotondamento, decimal arrotondamentoVB, decimal irpef, decimal irpefVB, decimal enasarco, decimal enasarcoVB, decimal inps, decimal inpsVB,
                    decimal inail, decimal inailVB, decimal enasarcoPercipienti, decimal enasarcoPercipientiVB, decimal enasarcoAzienda,
                    decimal enasarcoAziendaVB, decimal inpsPerc, decimal inpsPercVB, decimal inailPerc, decimal inailPercVB, List<RigaScadenza> apertureGiaEsistenti, string descrizioneBancaCliente, string descrizioneBancaDitta, Cambio cambioScadenza, bool numeroDocumentoModificato, decimal sogliaAutorizzScad, bool scadenzePregresseAutorizz)
        {
            bool NuovaRata = false;
            RigaScadenza scadenza = principali.FirstOrDefault(a => a.IdScadenza == idScadenza && a.NumeroRata == nrRata);
            RigaScadenza scadenzaGiaEsistente = null;
            if (apertureGiaEsistenti != null)
            {
                // Looked up with the same key, so values are carried over only when an earlier row
                // has both the id and the rata number; rate are paired by number, not by date.
                scadenzaGiaEsistente = apertureGiaEsistenti.FirstOrDefault(a => a.IdScadenza == idScadenza && a.NumeroRata == nrRata);
            }

            if (scadenza == null)
            {
                scadenza = new RigaScadenza();
                scadenza.IdScadenza = idScadenza;
                scadenza.NumeroRata = nrRata;

                // No earlier row: the payment type comes from the rata and the annotazione is the
                // automatic one.
                if (scadenzaGiaEsistente == null)
                {
                    scadenza.TipologiaPagamento = rata.tipoPagamento;

                    scadenza.Annotazioni = annotazioneAutomatica;
                }
                else
                {
                    // With an edited numero documento, an annotazione changed by hand is kept and
                    // any other is regenerated.
                    if (numeroDocumentoModificato)
                    {
                        if (scadenzaGiaEsistente.AnnotazioneModificata)
                        {
                            scadenza.Annotazioni = scadenzaGiaEsistente.Annotazioni;
                        }
                        else
                        {
                            scadenza.Annotazioni = annotazioneAutomatica;
                        }
                    }
                    // Mantengo anche i vecchi se non le ho ingenerate io
                    else
                    {
                        // Without an edited numero, the automatic text replaces the old one in two
                        // cases: the document date changed and the old annotazione was not edited,
                        // or the numero changed at all. Otherwise the old annotazione stays. A
                        // null date or a blank numero never counts as a change.
                        if ((!DBHelper.IsNullDate(dataDocumento) && scadenzaGiaEsistente.DataDocumento != dataDocumento && !scadenzaGiaEsistente.AnnotazioneModificata) || (!string.IsNullOrWhiteSpace(numeroDocumento) && scadenzaGiaEsistente.NumeroDocumento != numeroDocumento))
                        {
                            scadenza.Annotazioni = annotazioneAutomatica;
                        }
                        else
                        {
                            scadenza.Annotazioni = scadenzaGiaEsistente.Annotazioni;
                        }
                    }
                    // These always come from the earlier row, so a payment type changed by the
                    // user survives regeneration even if the condition says otherwise.
                    scadenza.TipologiaPagamento = scadenzaGiaEsistente.TipologiaPagamento;
                    scadenza.AnnotazioneModificata = scadenzaGiaEsistente.AnnotazioneModificata;
                    scadenza.StatoEffetto = scadenzaGiaEsistente.StatoEffetto;
                }

                // Effetto and the payment description always come from the InfoRate, even when the
                // payment type was taken from the earlier row.
                scadenza.Effetto = rata.effetto;

                scadenza.DescrizioneTipoPagamento = rata.descrizioneTipoPagamento;
                scadenza.ImportoModificato = importoModificato;
                scadenza.DataModificata = dataModificata;
                NuovaRata = true;
                // The row is added to principali before its fields are filled, so the writes below
                // land on the listed object.
                principali.Add(scadenza);
            }

            scadenza.IdDocumento = idDocumento;
            scadenza.TipoDocumento = tipoDocumento;
            scadenza.IdRiga = idRiga;
            scadenza.TipoAnagrafica = tipoAnagrafica;
            scadenza.IdAnagrafica = idAnagrafica;
            scadenza.Partita = partita;
            scadenza.TipoRata = TipoRata.Scadenza;
            scadenza.NumeroDocumento = numeroDocumento;

            // A null document date leaves the row's date as it was.
            if (!DBHelper.IsNullDate(dataDocumento))
            {
                scadenza.DataDocumento = dataDocumento;
            }

            scadenza.Divisa = divisa;
            // `|` here is a non-short-circuit OR with the same result as ||. A new row always
            // takes the computed date; an existing row keeps its date when DataModificata is set.
            if (!scadenza.DataModificata | NuovaRata)
            {
                scadenza.DataScadenza = rata.dataScadenza;
            }
            // The same rule applies to amounts: an existing row with ImportoModificato keeps its
            // amount on the sezione side.
            if (!scadenza.ImportoModificato | NuovaRata)
            {
                if (sezioneContabile == TipoSezioneContabile.Dare)
                {
                    scadenza.ImportoDare = rata.importo;
                    scadenza.ImportoDareVB = rata.importoVB;
                }
                else
                {
                    scadenza.ImportoAvere = rata.importo;
                    scadenza.ImportoAvereVB = rata.importoVB;
                }
            }
            // The opposite side is zeroed on every call, even when the amount itself is kept.
            // Example: an existing Dare row with ImportoModificato keeps its Dare and gets Avere
            // 0.
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                scadenza.ImportoAvere = 0;
                scadenza.ImportoAvereVB = 0;
            }
            else
            {
                scadenza.ImportoDare = 0;
                scadenza.ImportoDareVB = 0;
            }
            // Zero link, distinta or original-link arguments leave the row's current values in
            // place instead of clearing them.
            if (linkApertura != 0)
            {
                scadenza.LinkApertura = linkApertura;
                scadenza.RataApertura = rataApertura;
            }
            if (idDistinta != 0)
            {
                scadenza.IdDistinta = idDistinta;
            }
            // Always overwritten, unlike the link fields above.
            scadenza.RataDaInsoluto = rataDaInsoluto;

            // Banks come from the arguments only when no earlier row exists. `|` binds tighter
            // than &&, so the test reads: bank id nonzero and (row has no bank, or the update flag
            // is set). A zero bank id therefore never overwrites.
            if (scadenzaGiaEsistente == null)
            {
                if (idBancaDitta != 0 && scadenza.BancaDitta == 0 | aggiornaBancaScadenzaDitta)
                {
                    scadenza.BancaDitta = idBancaDitta;
                    if (idBancaDitta != 0)
                        scadenza.DescrizioneBancaDitta = descrizioneBancaDitta;
                }
                if (idBancaCliente != 0 && scadenza.BancaCliente == 0 | aggiornaBancaScadenzaAnagrafica)
                {
                    scadenza.BancaCliente = idBancaCliente;
                    if (idBancaCliente != 0)
                        scadenza.DescrizioneBancaCliente = descrizioneBancaCliente;
                }
            }
            else
            {
                // With an earlier row, its banks, distinta and extension fields are copied over,
                // and the bank arguments are ignored.
                scadenza.BancaCliente = scadenzaGiaEsistente.BancaCliente;
                scadenza.BancaDitta = scadenzaGiaEsistente.BancaDitta;
                scadenza.IdDistinta = scadenzaGiaEsistente.IdDistinta;

                if (scadenzaGiaEsistente.Extensions != null && scadenzaGiaEsistente.Extensions.Definitions != null)
                {
                    foreach (FieldColumnInfo fieldInfo in scadenzaGiaEsistente.Extensions.Definitions)
                        scadenza.Extensions[fieldInfo.Name] = scadenzaGiaEsistente.Extensions[fieldInfo.Name];
                }
            }

            if (linkAperturaOriginale != 0)
            {
                scadenza.LinkScadenzaOriginale = linkAperturaOriginale;
                scadenza.LinkRataOriginale = rataAperturaOriginale;
            }

            // A zero VB rounding leaves both rounding fields as they were, even if the
            // document-currency rounding is nonzero.
            if (arrotondamentoVB != Decimal.Zero)
            {
                scadenza.Arrotondamento = arrotondamento;
                scadenza.ArrotondamentoVB = arrotondamentoVB;
            }

            // Withholdings and their *Netto copies follow the same keep-if-edited rule as the
            // amounts.
            if (!scadenza.ImportoModificato | NuovaRata)
            {
                scadenza.ImportoInps = inps;
                scadenza.ImportoInpsVB = inpsVB;
                scadenza.ImportoInail = inail;
                scadenza.ImportoInailVB = inailVB;
                scadenza.ImportoIrpef = irpef;
                scadenza.ImportoIrpefVB = irpefVB;
                scadenza.ImportoEnasarco = enasarco;
                scadenza.ImportoEnasarcoVB = enasarcoVB;
                scadenza.EnasarcoAzienda = enasarcoAzienda;
                scadenza.EnasarcoAziendaVB = enasarcoAziendaVB;
                scadenza.EnasarcoPercipienti = enasarcoPercipienti;
                scadenza.EnasarcoPercipientiVB = enasarcoPercipientiVB;
                scadenza.ImportoInpsNetto = inps;
                scadenza.ImportoInpsNettoVB = inpsVB;
                scadenza.ImportoInailNetto = inail;
                scadenza.ImportoInailNettoVB = inailVB;
                scadenza.ImportoIrpefNetto = irpef;
                scadenza.ImportoIrpefNettoVB = irpefVB;
                scadenza.ImportoEnasarcoNetto = enasarco;
                scadenza.ImportoEnasarcoNettoVB = enasarcoVB;
                scadenza.ImportoEnasarcoAzNetto = enasarcoAzienda;
                scadenza.ImportoEnasarcoAzNettoVB = enasarcoAziendaVB;
                scadenza.ImportoEnasarcoPercNetto = enasarcoPercipienti;
                scadenza.ImportoEnasarcoPercNettoVB = enasarcoPercipientiVB;
            }

            // Generated rate start unclosed, so the closed amounts are zeroed on every call.
            scadenza.ImportoChiusura = Decimal.Zero;
            scadenza.ImportoChiusuraVB = Decimal.Zero;
            scadenza.ImportoChiusuraNoProvv = Decimal.Zero;
            scadenza.ImportoChiusuraNoProvvVB = Decimal.Zero;

            // For a Cliente, the balances are Dare−Avere and SaldoNetto equals SaldoChiusura. For
            // any other anagrafica they are Avere−Dare. When Avere ≥ Dare, SaldoNetto then removes
            // Irpef, EnasarcoPercipienti and the rounded inpsPerc and inailPerc arguments;
            // otherwise it adds them. Example: a fornitore with Avere 1000, Irpef 200 and the
            // others 0: SaldoChiusura 1000, SaldoNetto 800.
            if (scadenza.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                scadenza.SaldoChiusura = scadenza.ImportoDare - scadenza.ImportoAvere;
                scadenza.SaldoChiusuraVB = scadenza.ImportoDareVB - scadenza.ImportoAvereVB;
                scadenza.SaldoNetto = scadenza.SaldoChiusura;
                scadenza.SaldoNettoVB = scadenza.SaldoChiusuraVB;
            }
            else
            {
                scadenza.SaldoChiusura = scadenza.ImportoAvere - scadenza.ImportoDare;
                scadenza.SaldoChiusuraVB = scadenza.ImportoAvereVB - scadenza.ImportoDareVB;
                if (scadenza.ImportoAvere >= scadenza.ImportoDare)
                {
                    scadenza.SaldoNetto = scadenza.SaldoChiusura - scadenza.ImportoIrpef - scadenza.EnasarcoPercipienti - cambioScadenza.ValutaDocumento.Arrotonda(inpsPerc) - cambioScadenza.ValutaDocumento.Arrotonda(inailPerc);
                }
                else
                {
                    scadenza.SaldoNetto = scadenza.SaldoChiusura + scadenza.ImportoIrpef + scadenza.EnasarcoPercipienti + cambioScadenza.ValutaDocumento.Arrotonda(inpsPerc) + cambioScadenza.ValutaDocumento.Arrotonda(inailPerc);
                }
                if (scadenza.ImportoAvereVB >= scadenza.ImportoDareVB)
                {
                    scadenza.SaldoNettoVB = scadenza.SaldoChiusuraVB - scadenza.ImportoIrpefVB - scadenza.EnasarcoPercipientiVB - cambioScadenza.ValutaBase.Arrotonda(inpsPercVB) - cambioScadenza.ValutaBase.Arrotonda(inailPercVB);
                }
                else
                {
                    scadenza.SaldoNettoVB = scadenza.SaldoChiusuraVB + scadenza.ImportoIrpefVB + scadenza.EnasarcoPercipientiVB + cambioScadenza.ValutaBase.Arrotonda(inpsPercVB) + cambioScadenza.ValutaBase.Arrotonda(inailPercVB);
                }
            }
            // The NoProvv balances start equal to the closing balances, since nothing is closed
            // yet.
            scadenza.SaldoChiusuraNoProvv = scadenza.SaldoChiusura;
            scadenza.SaldoChiusuraNoProvvVB = scadenza.SaldoChiusuraVB;

            // Fornitore rows go through authorization when the module is licensed and
            // scadenzePregresseAutorizz is false. When AvereVB is nonzero and DareVB is zero,
            // AvereVB is compared with the threshold; otherwise DareVB is. Example: threshold
            // 5000: AvereVB 6000 gives DaAutorizzare, 4000 gives Autorizzata.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && scadenzePregresseAutorizz == false && scadenza.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                if (scadenza.ImportoAvereVB != Decimal.Zero && scadenza.ImportoDareVB == Decimal.Zero)
                    scadenza.StatoAutorizzScad = scadenza.ImportoAvereVB >= sogliaAutorizzScad ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                else
                    scadenza.StatoAutorizzScad = scadenza.ImportoDareVB >= sogliaAutorizzScad ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
            }
                
        }

        /// <summary>
        /// Splits totale into condizionePagamento.NumeroRate InfoRate entries appended to rate.
        /// Nothing is added for an invalid condition, a condition without lines, NumeroRate 0, or
        /// both totals zero. Each rata takes its payment type, description, effetto and due date
        /// from its condition line. A running remainder gives the last rata whatever the earlier
        /// rounding left. The condition needs at least NumeroRate lines, since rata j reads
        /// Righe[j−1].
        /// </summary>
        protected virtual void CalcolaRate(ref ArrayList rate, System.DateTime dataInizioCalcoloScadenze, decimal imposta, decimal totale, decimal totaleVB, CondizionePagamento condizionePagamento, Cambio cambio, AnagraficaOperativa anagrafica)
        {
            decimal impValuta;

            if (!condizionePagamento.IsValid)
                return;

            if (condizionePagamento.Righe.Count == 0)
                return;

            if (condizionePagamento.NumeroRate == 0)
                return;

            decimal totImporto = totale;
            decimal totImportoVB = totaleVB;
            decimal imponibile = totale;

            // Starting average of the rate; it is recomputed on the first rata when IVA is
            // handled.
            decimal impMedio = cambio.ValutaDocumento.Arrotonda(totale / condizionePagamento.NumeroRate);
            int index = 0;

            if (condizionePagamento.IsValid)
            {
                
                if (totale != Decimal.Zero || totaleVB != Decimal.Zero)
                {
                    // j is 1-based; index = j−1 selects the condition line.
                    for (int j = 1; j <= condizionePagamento.NumeroRate; j++)
                    {
                        index = j - 1;
                        InfoRate infoRata = new InfoRate();
                        // The last rata is the remainder in both currencies, so the rate add up
                        // exactly. With NumeroRate 1 this is the only branch taken.
                        if (j == condizionePagamento.NumeroRate)
                        {
                            infoRata.importo = totImporto;
                            infoRata.importoVB = totImportoVB;
                        }
                        else
                        {
                            // With IVA handling, the base becomes totale − imposta on the first
                            // rata and stays so for later ones. With SullaPrima, the first rata is
                            // the imposta alone and the rest share the base over NumeroRate−1;
                            // NumeroRate is at least 2 here, since a single rata takes the branch
                            // above. Example: totale 1220, imposta 220, 3 constant rate: 220, 500,
                            // 500.
                            if (j == 1 && condizionePagamento.TipoGestioneIva != TipoGestioneIva.NoIva)
                            {
                                imponibile = totale - imposta;
                                if (condizionePagamento.TipoGestioneIva == TipoGestioneIva.SullaPrima)
                                {
                                    impMedio = cambio.ValutaDocumento.Arrotonda(imponibile / (condizionePagamento.NumeroRate - 1));
                                    impValuta = imposta;
                                }
                                else
                                {
                                    // In the other IVA mode, the first rata is its share plus the
                                    // imposta. Example: totale 1220, imposta 220, 2 constant rate:
                                    // impMedio 500, first rata 720, last rata 500.
                                    impMedio = cambio.ValutaDocumento.Arrotonda(imponibile / condizionePagamento.NumeroRate);
                                    if (condizionePagamento.RateCostanti)
                                    {
                                        impValuta = impMedio;
                                    }
                                    else
                                    {
                                        impValuta = cambio.ValutaDocumento.Arrotonda(imponibile * condizionePagamento.Righe[index].PercentualeRata / 100);
                                    }
                                    impValuta = impValuta + imposta;
                                }
                            }
                            else
                            {
                                if (condizionePagamento.RateCostanti)
                                {
                                    impValuta = impMedio;
                                }
                                else
                                {
                                    // Non-constant rate use each line's PercentualeRata of the
                                    // base. Example: base 1000 at 30% gives 300.
                                    impValuta = cambio.ValutaDocumento.Arrotonda(imponibile * condizionePagamento.Righe[index].PercentualeRata / 100);
                                }
                            }
                            infoRata.importo = impValuta;
                            // Each non-last rata is converted to VB separately; the last rata's VB
                            // is totaleVB minus these, so it absorbs the conversion rounding.
                            infoRata.importoVB = cambio.ControvaloreVB(impValuta);
                        }

                        infoRata.tipoPagamento = condizionePagamento.Righe[index].IdTipologiaPagamento;
                        infoRata.descrizioneTipoPagamento = condizionePagamento.Righe[index].Descrizione;
                        infoRata.effetto = condizionePagamento.Righe[index].Effetto;
                        // Every rata is dated from the same start date; only the condition line
                        // changes.
                        infoRata.dataScadenza = this.CalcolaDataScadenza(dataInizioCalcoloScadenze, anagrafica, condizionePagamento, index);
                        totImporto = totImporto - infoRata.importo;
                        totImportoVB = totImportoVB - infoRata.importoVB;

                        // The first rata is left out only when IVA is SullaPrima, imposta is zero
                        // and there is more than one rata, that is, when it would hold 0. The
                        // remainder still works, since 0 was subtracted, and the list then has one
                        // entry fewer than NumeroRate.
                        if (j != 1 || condizionePagamento.TipoGestioneIva != TipoGestioneIva.SullaPrima || imposta != Decimal.Zero || condizionePagamento.NumeroRate == 1)
                        {
                            rate.Add(infoRata);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A zero total gives 0 instead of throwing; otherwise the result is a plain decimal ratio.
        /// Example: totale 1000 and rata 250 give 0.25.
        /// </summary>
        private decimal CalcolaProporzione(decimal totale, decimal importoRata)
        {
            if (totale == Decimal.Zero)
            {
                return Decimal.Zero;
            }
            return Convert.ToDecimal(importoRata / totale);
        }

        /// <summary>
        /// Derives one rata's due date in four steps. It starts from the start date plus the line's
        /// days, or uses the commercial-year rule. It moves to month end if the line asks. It snaps
        /// to the anagrafica's fixed day. Finally it is pushed out of up to two excluded periods.
        /// Without a valid anagrafica only the first two steps apply.
        /// </summary>
        protected virtual DateTime CalcolaDataScadenza(DateTime dataInizioCalcoloScadenze, AnagraficaOperativa anagrafica, CondizionePagamento condizionePagamento, int index)
        {
            short giorni;
            bool aggSucc = false;
            DateTime annotazione;
            // Under the commercial year, the line's days go through
            // CalcolaDataScadenzaAnnoCommerciale instead of a plain AddDays.
            if (condizionePagamento.AnnoCommerciale)
            {
                annotazione = this.CalcolaDataScadenzaAnnoCommerciale(dataInizioCalcoloScadenze, condizionePagamento, index);
            }
            else
            {
                // Zero or negative days leave the start date.
                if (condizionePagamento.Righe[index].GiorniRata > 0)
                {
                    annotazione = dataInizioCalcoloScadenze.AddDays((double)condizionePagamento.Righe[index].GiorniRata);
                }
                else
                {
                    annotazione = dataInizioCalcoloScadenze;
                }
            }
            giorni = 0;
            if (anagrafica != null && anagrafica.IsValid)
            {
                giorni = anagrafica.GiornoFissoScadenza;
                aggSucc = anagrafica.ForzaRateInAvanti;
            }
            if (condizionePagamento.Righe[index].FineMese)
            {
                // DataAlGiorno clamps day 31 to the month's last day.
                annotazione = DataAlGiorno(annotazione, 31); //forzo a fine mese
            }
            // Without ForzaRateInAvanti, the nearest fixed day wins. Past the fixed day, this
            // month's and next month's are compared; otherwise this month's and last month's.
            // Example: day 25 of a 30-day month with fixed day 10: 15 days back and 15 forward,
            // and the strict < sends the tie to next month.
            if (giorni > 0)
            {
                if (!aggSucc)
                {
                    // February at month end under the commercial year: a fixed day of 16 or more
                    // stays in February, clamped to its length, while one of 15 or less moves to
                    // the next month. Example: fixed 20 gives February 20; fixed 10 gives next
                    // month's 10.
                    if (annotazione.Month == 2 && condizionePagamento.AnnoCommerciale && condizionePagamento.Righe[index].FineMese)
                    {
                        if (31 - giorni < giorni)
                        {
                            annotazione = this.DataAlGiorno(annotazione, Convert.ToInt32((short)giorni));
                        }
                        else
                        {
                            annotazione = this.DataAlGiorno(annotazione.AddMonths(1), Convert.ToInt32((short)giorni));
                        }
                    }
                    else if (annotazione.Day > giorni)
                    {
                        if (annotazione - this.DataAlGiorno(annotazione, Convert.ToInt32((short)giorni)) < this.DataAlGiorno(annotazione.AddMonths(1), Convert.ToInt32((short)giorni)) - annotazione)
                        {
                            annotazione = this.DataAlGiorno(annotazione, Convert.ToInt32((short)giorni));
                        }
                        else
                        {
                            annotazione = this.DataAlGiorno(annotazione.AddMonths(1), Convert.ToInt32((short)giorni));
                        }
                    }
                    else if (this.DataAlGiorno(annotazione, Convert.ToInt32((short)giorni)) - annotazione <= annotazione - this.DataAlGiorno(annotazione.AddMonths(-1), Convert.ToInt32((short)giorni)))
                    {
                        // Reached when the date is on or before the fixed day and this month's
                        // fixed day is no farther ahead than last month's is behind, so ties stay
                        // in this month.
                        annotazione = this.DataAlGiorno(annotazione, Convert.ToInt32((short)giorni));
                    }
                    else
                    {
                        annotazione = this.DataAlGiorno(annotazione.AddMonths(-1), Convert.ToInt32((short)giorni));
                    }
                }
                else if (annotazione.Day > giorni)
                {
                    // With ForzaRateInAvanti the date only moves forward: past the fixed day it
                    // goes to next month's fixed day, otherwise to this month's.
                    annotazione = this.DataAlGiorno(annotazione.AddMonths(1), Convert.ToInt32((short)giorni));
                }
                else
                {
                    annotazione = this.DataAlGiorno(annotazione, Convert.ToInt32((short)giorni));
                }
                // Snapping never yields a date before the start; such a date moves to the
                // following month's fixed day.
                if (annotazione < dataInizioCalcoloScadenze)
                {
                    annotazione = this.DataAlGiorno(annotazione.AddMonths(1), Convert.ToInt32((short)giorni));
                }
            }
            if (anagrafica != null && anagrafica.IsValid)
            {
                // The exclusion periods use their own fixed day when it is set, otherwise the
                // anagrafica's fixed day, which is 0 when there is none.
                int giorniPer = anagrafica.EscludiPagamentoGiornoFissoScadenza != 0 ? anagrafica.EscludiPagamentoGiornoFissoScadenza : giorni;
                // Both periods are applied in turn; the second sees the date already moved by the
                // first.
                this.MeseEscluso(ref annotazione, anagrafica.EscludiPagamento1MmDal, anagrafica.EscludiPagamento1GgDal, anagrafica.EscludiPagamento1MmAl, anagrafica.EscludiPagamento1GgAl, giorniPer);
                this.MeseEscluso(ref annotazione, anagrafica.EscludiPagamento2MmDal, anagrafica.EscludiPagamento2GgDal, anagrafica.EscludiPagamento2MmAl, anagrafica.EscludiPagamento2GgAl, giorniPer);
            }
            return annotazione;
        }

        /// <summary>
        /// Commercial-year dates: whole 30-day blocks become calendar months and the rest is added
        /// as days. When the intermediate month has 31 days and the added days cross into the next
        /// month, one more day is added. The same happens when they land in January on a day other
        /// than the 31st with days left over. Example: 45 days, where one month lands on day 20 of
        /// a 31-day month: +15 gives day 4 of the next month, then day 5.
        /// </summary>
        public DateTime CalcolaDataScadenzaAnnoCommerciale(DateTime dataInizioCalcoloScadenze, CondizionePagamento condizionePagamento, int index)
        {
            DateTime dataScadenza;
            int GiorniRimanenti = (condizionePagamento.Righe[index].GiorniRata % 30);
            // Example: 75 days gives 2 months plus 15 remaining days.
            dataScadenza = dataInizioCalcoloScadenze.AddMonths(Convert.ToInt32(condizionePagamento.Righe[index].GiorniRata / 30));
            DateTime dataSplit = dataScadenza.AddDays(GiorniRimanenti);
            if (DateTime.DaysInMonth(dataScadenza.Year, dataScadenza.Month) == 31)
            {
                if (dataSplit.Month > dataScadenza.Month || ((dataSplit.Month == 1 && dataSplit.Day != 31) && GiorniRimanenti != 0))
                {
                    dataScadenza = dataSplit.AddDays(1);
                }
                else
                {
                    dataScadenza = dataSplit;
                }
            }
            else
            {
                dataScadenza = dataSplit;
            }
            return dataScadenza;
        }

        /// <summary>
        /// Keeps the year and month and clamps the day to the month's length. Example: 31 in a
        /// 30-day month gives 30. giorno must be at least 1, or the DateTime constructor throws.
        /// </summary>
        public System.DateTime DataAlGiorno(System.DateTime data, int giorno)
        {
            return new System.DateTime(data.Year, data.Month, System.Math.Min(giorno, GiorniMese(data.Month, data.Year)));
        }


        /// <summary>
        /// Days in a month, with a leap-year February. Any value other than the listed months,
        /// including values outside 1–12, returns 31.
        /// </summary>
        protected int GiorniMese(int mese, int anno)
        {
            switch (mese)
            {
                case 4:
                case 6:
                case 9:
                case 11:
                    return 30;
                case 2:
                    if (System.DateTime.IsLeapYear(anno))
                    {
                        return 29;
                    }
                    else
                    {
                        return 28;
                    }
                default:
                    return 31;
            }
        }

        /// <summary>
        /// If data falls inside the excluded span from escMeseDa/escGiornoDa to
        /// escMeseA/escGiornoA, which may wrap over the year end, it moves to the day after the
        /// span and then to the fixed day. Any bound of zero or below disables the check. Example:
        /// span from day 1 to day 31 of month 8, date on day 15 of month 8, fixed day 10: the date
        /// moves to day 1 of month 9, then to day 10.
        /// </summary>
        protected void MeseEscluso(ref System.DateTime data, int escMeseDa, int escGiornoDa, int escMeseA, int escGiornoA, int giorniScadenza)
        {
            int anno = 0;
            bool aggiorna = false;
            if (escMeseDa > 0 && escGiornoDa > 0 && escMeseA > 0 && escGiornoA > 0)
            {
                // A bound day that does not exist in data's year, such as 29 of month 2 outside a
                // leap year, disables the period.
                if (System.DateTime.DaysInMonth(data.Year, escMeseDa) < escGiornoDa)
                    return;
                if (System.DateTime.DaysInMonth(data.Year, escMeseA) < escGiornoA)
                    return;
                System.DateTime escDataDa = new System.DateTime(data.Year, escMeseDa, escGiornoDa);
                // Before this year's start date, the date can only be inside a span that wraps
                // over the year end. It is checked against last year's start and this year's end;
                // a non-wrapping span leaves it alone.
                if (data < escDataDa)
                {
                    // la data esculsa parte dall'anno prima
                    if (escMeseDa > escMeseA)
                    {
                        System.DateTime tempData1 = new System.DateTime(data.Year - 1, escMeseDa, escGiornoDa);
                        System.DateTime tempData2 = new System.DateTime(data.Year, escMeseA, escGiornoA);
                        if (data >= tempData1 & data <= tempData2)
                        {
                            anno = data.Year;
                            aggiorna = true;
                        }
                    }
                }
                else
                {
                    // On or after the start date, a wrapping span ends next year.
                    if (escMeseA < escMeseDa)
                    {
                        anno = data.Year + 1;
                    }
                    else
                    {
                        anno = data.Year;
                    }
                    aggiorna = true;
                }
            }
            if (aggiorna)
            {
                System.DateTime escDataA = new System.DateTime(anno, escMeseA, escGiornoA);
                if (data <= escDataA)
                {
                    data = escDataA.AddDays(1);
                    if (giorniScadenza != 0)
                    {
                        System.DateTime tempData;
                        // When the end day is on or after the fixed day and the moved date is
                        // still in the end month, that month's fixed day falls inside the span, so
                        // the next month is used. Example: span ending on day 15 of month 8, fixed
                        // day 10: day 16 becomes the next month's day 10.
                        if (giorniScadenza <= escGiornoA & data.Month == escMeseA)
                        {
                            tempData = data.AddMonths(1);
                        }
                        else
                        {
                            tempData = data;
                        }
                        // DataAlGiorno clamps the fixed day, so 31 becomes the last day of a
                        // shorter month.
                        data = this.DataAlGiorno(tempData, giorniScadenza);
                    }
                }
            }
        }

        
        /// <summary>
        /// New ids come from the base-class counter for COGScadenze; each call consumes one value.
        /// </summary>
        private int GetNextIdScadenza()
        {
            return base.GetNextCounter("COGScadenze");
        }

        #endregion Update

        /// <summary>
        /// The single stored-procedure reader behind the shorter overloads. Keys that are not used
        /// are sent as 0, and the account code is sent only where it is allowed.
        /// </summary>
        List<RigaScadenza> ReadScadenze(TipologiaDocumento tipoDocumento, int idDocumento, TipoInterrogazioneScadenzari tipoInterrogazione, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica, int idScadenza, short idRigaScadenza, string codiceConto)
        {


            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@TipoInterrogazione", DataType.Int, (int)tipoInterrogazione));
            par.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, (short)tipoDocumento));
            par.Add(new DataParameter("@IdAna", DataType.Int, idAnagrafica));
            par.Add(new DataParameter("@TipoAna", DataType.Int, tipoAnagrafica));
            par.Add(new DataParameter("@DivisaDocumento", DataType.String, string.Empty));
            par.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));
            par.Add(new DataParameter("@nrRata", DataType.Int, idRigaScadenza));

            // Equivalent to "not (Estratto without the Contabilita module)"; only that case blanks
            // the account code.
            if (tipoInterrogazione != TipoInterrogazioneScadenzari.Estratto || (tipoInterrogazione == TipoInterrogazioneScadenzari.Estratto && LicenseHelper.IsEnabled(ModuliGestionali.Contabilita)))
            {
                par.Add(new DataParameter("@CodiceConto", DataType.String, codiceConto));
            }
            else
            {
                par.Add(new DataParameter("@CodiceConto", DataType.String, string.Empty));
            }

            AggiungiParametroDaAutorizzare(tipoAnagrafica, par);

            return DataDBFactory.DBCreate().ExecuteStoredProc<List<RigaScadenza>>(GetScadenze_Read(), par);
        }

        /// <summary>
        /// With the AutorizzazioneScadenze module, fornitore reads filter on DaAutorizzare; every
        /// other case asks for Tutte.
        /// </summary>
        private static void AggiungiParametroDaAutorizzare(TipoAnagraficaOperativa tipoAnagrafica, DataParameters par)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && tipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                par.Add(new DataParameter("@StatoAutorizzScad", DataType.Int, (short)StatoAutorizzazioneScadenze.DaAutorizzare));
            }
            else
            {
                par.Add(new DataParameter("@StatoAutorizzScad", DataType.Int, (short)StatoAutorizzazioneScadenze.Tutte));
            }
        }

        /// <summary>
        /// Reads by document; anagrafica, scadenza and account are left out.
        /// </summary>
        List<RigaScadenza> ReadScadenze(TipologiaDocumento tipoDocumento, int idDocumento, TipoInterrogazioneScadenzari tipoInterrogazione)
        {
            return ReadScadenze(tipoDocumento, idDocumento, tipoInterrogazione, TipoAnagraficaOperativa.Nessuna, 0, 0, 0, string.Empty);
        }

        /// <summary>
        /// Reads by scadenza and rata only, with TipologiaDocumento.Nessuno and document 0.
        /// </summary>
        List<RigaScadenza> ReadScadenze(int idScadenza, short idRigaScadenza, TipoInterrogazioneScadenzari tipoInterrogazione)
        {
            return ReadScadenze(TipologiaDocumento.Nessuno, 0, tipoInterrogazione, TipoAnagraficaOperativa.Nessuna, 0, idScadenza, idRigaScadenza, string.Empty);
        }

        /// <summary>
        /// The stored procedure shared by every read in this class.
        /// </summary>
        protected virtual string GetScadenze_Read()
        {
            return "COGScadenze_Read";
        }

        /// <summary>
        /// Shifts SaldoNetto by exactly the change the Set* helpers made to SaldoChiusura, in each
        /// currency, so the withholding deductions already in SaldoNetto stay. Example:
        /// SaldoChiusura goes from 1000 to 600, so SaldoNetto goes from 800 to 400.
        /// </summary>
        private static void AggiornaSaldoNetto(RigaScadenza rigaEstratto, decimal oldSaldoChiusura, decimal oldSaldoChiusuraVB)
        {
            if (oldSaldoChiusura != rigaEstratto.SaldoChiusura)
            {
                decimal diff = rigaEstratto.SaldoChiusura - oldSaldoChiusura;
                rigaEstratto.SaldoNetto = rigaEstratto.SaldoNetto + diff;
            }
            if (oldSaldoChiusuraVB != rigaEstratto.SaldoChiusuraVB)
            {
                decimal diff = rigaEstratto.SaldoChiusuraVB - oldSaldoChiusuraVB;
                rigaEstratto.SaldoNettoVB = rigaEstratto.SaldoNettoVB + diff;
            }
        }

        /// <summary>
        /// Adds an unsaved apertura to the estratto only if four checks pass: the rata is not
        /// already there, it is in the estratto's currency, it belongs to the estratto's
        /// anagrafica, and no chiusura links to it.
        /// </summary>
        private static void AggiungiRigaEstratto(int idAnagrafica, string codDivisa, List<RigaScadenza> scadenzeChiusura, List<RigaScadenza> estratto, RigaScadenza riga)
        {
            // The estratto key is IdScadenza plus NumeroRata.
            RigaScadenza rigaTrovata = estratto.FirstOrDefault(a => a.IdScadenza == riga.IdScadenza && a.NumeroRata == riga.NumeroRata);
            RigaScadenza rigaEstrattoChiusura = scadenzeChiusura.FirstOrDefault(a => a.LinkApertura == riga.IdScadenza && a.RataApertura == riga.NumeroRata);
            if (rigaTrovata == null && riga.Divisa == codDivisa && riga.IdAnagrafica == idAnagrafica && rigaEstrattoChiusura == null)
            {
                // The caller's apertura object is changed here and added itself, not as a copy.
                riga.Annotazioni = string.Empty;
                riga.Partita = string.Empty;
                estratto.Add(riga);
            }
        }

       

        /// <summary>
        /// Same parameter set as ReadEstrattoCompleto; ReadEstratto corrects the rows returned
        /// here.
        /// </summary>
        private List<RigaScadenza> LeggiEstratto(int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, int idDocumento, string codDivisa, string codiceConto)
        {

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@TipoInterrogazione", DataType.Int, TipoInterrogazioneScadenzari.Estratto));
            par.Add(new DataParameter("@IdAna", DataType.Int, idAnagrafica));
            par.Add(new DataParameter("@TipoAna", DataType.Int, (short)tipoAnagrafica));
            par.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            par.Add(new DataParameter("@DivisaDocumento", DataType.String, codDivisa));
            par.Add(new DataParameter("@tipoDocumento", DataType.Int, 0));
            par.Add(new DataParameter("@IdScadenza", DataType.Int, 0));
            par.Add(new DataParameter("@NrRata", DataType.Int, 0));

            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                par.Add(new DataParameter("@CodiceConto", DataType.String, codiceConto));
            }
            else
            {
                par.Add(new DataParameter("@CodiceConto", DataType.String, string.Empty));
            }

            AggiungiParametroDaAutorizzare(tipoAnagrafica, par);

            return DataDBFactory.DBCreate().ExecuteStoredProc<List<RigaScadenza>>(GetScadenze_Read(), par);
        }

        /// <summary>
        /// Dare above Avere takes the invoice rules; equal amounts go to the credit-note rules.
        /// </summary>
        private static void SetImportoChiusuraCliente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoDare > rigaEstratto.ImportoAvere)
            {
                SetImportoChiusuraFatturaCliente(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNotaDiCreditoCliente(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Adds the chiusura's net movement to ImportoChiusura when the sum would exceed the
        /// invoice side, and subtracts it otherwise, then takes the absolute value. An overclosed
        /// row gets a negative SaldoChiusura. Example with SegnoChiusura −1: Dare 1000, nothing
        /// closed, chiusura Avere 400: 0 − 400 is not above 1000, so 0 + 400 = 400 and
        /// SaldoChiusura is 600.
        /// </summary>
        private static void SetImportoChiusuraFatturaCliente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) > rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) > rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
            }

            rigaEstratto.ImportoChiusura = Math.Abs(rigaEstratto.ImportoChiusura);

            if (rigaEstratto.ImportoChiusura > rigaEstratto.ImportoDare)
            {
                rigaEstratto.SaldoChiusura = -(rigaEstratto.ImportoChiusura - rigaEstratto.ImportoDare);
            }
            else
            {
                rigaEstratto.SaldoChiusura = rigaEstratto.ImportoDare - rigaEstratto.ImportoChiusura;
            }
        }

        /// <summary>
        /// Credit-note counterpart: SaldoChiusura stays negative while the credit is not fully
        /// used. Example with SegnoChiusura −1: Avere 500, Dare 0, nothing closed, chiusura Dare
        /// 200: 200 is not below 0, so ImportoChiusura is 200 and SaldoChiusura −300.
        /// </summary>
        private static void SetImportoChiusuraNotaDiCreditoCliente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) < rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) < rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }

            rigaEstratto.ImportoChiusura = Math.Abs(rigaEstratto.ImportoChiusura);
            if (rigaEstratto.ImportoChiusura > rigaEstratto.ImportoAvere)
            {
                rigaEstratto.SaldoChiusura = (rigaEstratto.ImportoChiusura - rigaEstratto.ImportoAvere);
            }
            else
            {
                rigaEstratto.SaldoChiusura = -(rigaEstratto.ImportoAvere - rigaEstratto.ImportoChiusura);
            }
        }

        /// <summary>
        /// Dispatch on the VB columns. A row can take a different branch here than in
        /// SetImportoChiusuraCliente when the two currencies disagree on which side is larger.
        /// </summary>
        private static void SetImportoChiusuraClienteVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoDareVB > rigaEstratto.ImportoAvereVB)
            {
                SetImportoChiusuraFatturaClienteVB(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNotaDiCreditoClienteVB(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraFatturaCliente, applied to ImportoChiusuraVB and
        /// SaldoChiusuraVB.
        /// </summary>
        private static void SetImportoChiusuraFatturaClienteVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) > rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) > rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
            }

            rigaEstratto.ImportoChiusuraVB = Math.Abs(rigaEstratto.ImportoChiusuraVB);

            if (rigaEstratto.ImportoChiusuraVB > rigaEstratto.ImportoDareVB)
            {
                rigaEstratto.SaldoChiusuraVB = -(rigaEstratto.ImportoChiusuraVB - rigaEstratto.ImportoDareVB);
            }
            else
            {
                rigaEstratto.SaldoChiusuraVB = rigaEstratto.ImportoDareVB - rigaEstratto.ImportoChiusuraVB;
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraNotaDiCreditoCliente, applied to the VB columns.
        /// </summary>
        private static void SetImportoChiusuraNotaDiCreditoClienteVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) < rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) < rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }

            rigaEstratto.ImportoChiusuraVB = Math.Abs(rigaEstratto.ImportoChiusuraVB);
            if (rigaEstratto.ImportoChiusuraVB > rigaEstratto.ImportoAvereVB)
            {
                rigaEstratto.SaldoChiusuraVB = (rigaEstratto.ImportoChiusuraVB - rigaEstratto.ImportoAvereVB);
            }
            else
            {
                rigaEstratto.SaldoChiusuraVB = -(rigaEstratto.ImportoAvereVB - rigaEstratto.ImportoChiusuraVB);
            }
        }

        /// <summary>
        /// Moves only the Irpef fields of a cliente credit note (soloIrpef). They are added when
        /// the closed amount plus the movement reaches the compared side, and subtracted otherwise.
        /// ImportoChiusura itself is not changed here.
        /// </summary>
        private static void SetImportoChiusuraNotaDiCreditoRitenutaAttiva(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) < rigaEstratto.ImportoDare)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false, true);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true, true);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) < rigaEstratto.ImportoAvere)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false, true);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true, true);
                }
            }
        }

        /// <summary>
        /// Invoice counterpart for cliente Irpef: with SegnoChiusura −1, the Irpef is added when
        /// the closed total would pass Dare and subtracted otherwise.
        /// </summary>
        private static void SetImportoChiusuraFatturaRitenutaAttiva(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) > rigaEstratto.ImportoDare)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true, true);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false, true);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) > rigaEstratto.ImportoAvere)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false, true);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true, true);
                }
            }
        }

        /// <summary>
        /// Same invoice and credit-note dispatch as SetImportoChiusuraCliente, but on
        /// ImportoChiusuraNoProvv and SaldoChiusuraNoProvv.
        /// </summary>
        private static void SetImportoChiusuraNoProvvCliente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoDare > rigaEstratto.ImportoAvere)
            {
                SetImportoChiusuraNoProvvFatturaCliente(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNoProvvNotaDiCreditoCliente(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraFatturaCliente, on the NoProvv columns.
        /// </summary>
        private static void SetImportoChiusuraNoProvvFatturaCliente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) > rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) > rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
            }

            rigaEstratto.ImportoChiusuraNoProvv = Math.Abs(rigaEstratto.ImportoChiusuraNoProvv);

            if (rigaEstratto.ImportoChiusuraNoProvv > rigaEstratto.ImportoDare)
            {
                rigaEstratto.SaldoChiusuraNoProvv = -(rigaEstratto.ImportoChiusuraNoProvv - rigaEstratto.ImportoDare);
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvv = rigaEstratto.ImportoDare - rigaEstratto.ImportoChiusuraNoProvv;
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraNotaDiCreditoCliente, on the NoProvv columns.
        /// </summary>
        private static void SetImportoChiusuraNoProvvNotaDiCreditoCliente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) < rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) < rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }

            rigaEstratto.ImportoChiusuraNoProvv = Math.Abs(rigaEstratto.ImportoChiusuraNoProvv);

            if (rigaEstratto.ImportoChiusuraNoProvv > rigaEstratto.ImportoAvere)
            {
                rigaEstratto.SaldoChiusuraNoProvv = (rigaEstratto.ImportoChiusuraNoProvv - rigaEstratto.ImportoAvere);
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvv = -(rigaEstratto.ImportoAvere - rigaEstratto.ImportoChiusuraNoProvv);
            }
        }

        /// <summary>
        /// NoProvv dispatch on the VB columns, chosen independently of the document-currency one.
        /// </summary>
        private static void SetImportoChiusuraNoProvvClienteVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoDareVB > rigaEstratto.ImportoAvereVB)
            {
                SetImportoChiusuraNoProvvFatturaClienteVB(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNoProvvNotaDiCreditoClienteVB(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraFatturaClienteVB, on ImportoChiusuraNoProvvVB and
        /// SaldoChiusuraNoProvvVB.
        /// </summary>
        private static void SetImportoChiusuraNoProvvFatturaClienteVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) > rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) > rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
            }

            rigaEstratto.ImportoChiusuraNoProvvVB = Math.Abs(rigaEstratto.ImportoChiusuraNoProvvVB);

            if (rigaEstratto.ImportoChiusuraNoProvvVB > rigaEstratto.ImportoDareVB)
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = -(rigaEstratto.ImportoChiusuraNoProvvVB - rigaEstratto.ImportoDareVB);
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = rigaEstratto.ImportoDareVB - rigaEstratto.ImportoChiusuraNoProvvVB;
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraNotaDiCreditoClienteVB, on the NoProvv VB columns.
        /// </summary>
        private static void SetImportoChiusuraNoProvvNotaDiCreditoClienteVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if ((int)rigaEstratto.SegnoChiusura == -1)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) < rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) < rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }

            rigaEstratto.ImportoChiusuraNoProvvVB = Math.Abs(rigaEstratto.ImportoChiusuraNoProvvVB);

            if (rigaEstratto.ImportoChiusuraNoProvvVB > rigaEstratto.ImportoAvereVB)
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = (rigaEstratto.ImportoChiusuraNoProvvVB - rigaEstratto.ImportoAvereVB);
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = -(rigaEstratto.ImportoAvereVB - rigaEstratto.ImportoChiusuraNoProvvVB);
            }
        }

        /// <summary>
        /// A fornitore invoice is a row where Avere exceeds Dare; equal amounts go to the
        /// credit-note rules.
        /// </summary>
        private static void SetImportoChiusuraFornitore(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoAvere > rigaEstratto.ImportoDare)
            {
                SetImportoChiusuraFatturaFornitore(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNotaDiCreditoFornitore(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// With Segno.Negativo the closing's Avere minus Dare is added when the result exceeds the
        /// invoice amount and subtracted otherwise, then made absolute. Example: invoice Avere
        /// 1000, nothing closed, payment Dare 400: 0 + (-400) is not above 1000, so 0 - (-400) =
        /// 400 and the balance is 600.
        /// </summary>
        private static void SetImportoChiusuraFatturaFornitore(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) > rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
            }
            else
            {
                // Without a negative sign the movement is Dare−Avere, tested against the Dare
                // side. Example: Avere 1000, Dare 0, nothing closed, chiusura Dare 400: 0 + 400 is
                // above Dare 0, so ImportoChiusura is 400 and SaldoChiusura 600.
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) > rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }

            rigaEstratto.ImportoChiusura = Math.Abs(rigaEstratto.ImportoChiusura);

            if (rigaEstratto.ImportoChiusura > rigaEstratto.ImportoAvere)
            {
                rigaEstratto.SaldoChiusura = -(rigaEstratto.ImportoChiusura - rigaEstratto.ImportoAvere);
            }
            else
            {
                rigaEstratto.SaldoChiusura = rigaEstratto.ImportoAvere - rigaEstratto.ImportoChiusura;
            }
        }

        /// <summary>
        /// Fornitore credit note: SaldoChiusura stays negative until the credit is used up. Example
        /// with Segno.Negativo: Dare 300, nothing closed, chiusura Avere 100: 0 − 100 is below 300,
        /// so ImportoChiusura becomes −100, then 100 after Abs, and SaldoChiusura is −200.
        /// </summary>
        private static void SetImportoChiusuraNotaDiCreditoFornitore(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) < rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) < rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusura = rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }

            rigaEstratto.ImportoChiusura = Math.Abs(rigaEstratto.ImportoChiusura);
            if (rigaEstratto.ImportoChiusura > rigaEstratto.ImportoDare)
            {
                rigaEstratto.SaldoChiusura = rigaEstratto.ImportoChiusura - rigaEstratto.ImportoDare;
            }
            else
            {
                rigaEstratto.SaldoChiusura = -(rigaEstratto.ImportoDare - rigaEstratto.ImportoChiusura);
            }
        }

        /// <summary>
        /// Dispatch on the VB columns, chosen independently of SetImportoChiusuraFornitore.
        /// </summary>
        private static void SetImportoChiusuraFornitoreVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoAvereVB > rigaEstratto.ImportoDareVB)
            {
                SetImportoChiusuraFatturaFornitoreVB(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNotaDiCreditoFornitoreVB(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraFatturaFornitore, on the VB columns.
        /// </summary>
        private static void SetImportoChiusuraFatturaFornitoreVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) > rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) > rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }

            rigaEstratto.ImportoChiusuraVB = Math.Abs(rigaEstratto.ImportoChiusuraVB);

            if (rigaEstratto.ImportoChiusuraVB > rigaEstratto.ImportoAvereVB)
            {
                rigaEstratto.SaldoChiusuraVB = -(rigaEstratto.ImportoChiusuraVB - rigaEstratto.ImportoAvereVB);
            }
            else
            {
                rigaEstratto.SaldoChiusuraVB = rigaEstratto.ImportoAvereVB - rigaEstratto.ImportoChiusuraVB;
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraNotaDiCreditoFornitore, on the VB columns.
        /// </summary>
        private static void SetImportoChiusuraNotaDiCreditoFornitoreVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) < rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) < rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraVB = rigaEstratto.ImportoChiusuraVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }

            rigaEstratto.ImportoChiusuraVB = Math.Abs(rigaEstratto.ImportoChiusuraVB);

            if (rigaEstratto.ImportoChiusuraVB > rigaEstratto.ImportoDareVB)
            {
                rigaEstratto.SaldoChiusuraVB = rigaEstratto.ImportoChiusuraVB - rigaEstratto.ImportoDareVB;
            }
            else
            {
                rigaEstratto.SaldoChiusuraVB = -(rigaEstratto.ImportoDareVB - rigaEstratto.ImportoChiusuraVB);
            }
        }

        /// <summary>
        /// A chiusura with no Irpef in VB leaves the withholding fields unchanged.
        /// </summary>
        private static void SetImportiRitenutaAccontoAttiva(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaChiusura.ImportoIrpefVB == Decimal.Zero)
                return;

            if (rigaEstratto.ImportoDare > rigaEstratto.ImportoAvere)
            {
                SetImportoChiusuraFatturaRitenutaAttiva(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNotaDiCreditoRitenutaAttiva(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Fornitore withholdings move only when the chiusura carries Irpef in VB. A chiusura with
        /// Enasarco, Inps or Inail amounts but zero IrpefVB changes none of them.
        /// </summary>
        private static void SetImportiPercipienti(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaChiusura.ImportoIrpefVB == Decimal.Zero)
                return;

            if (rigaEstratto.ImportoAvere > rigaEstratto.ImportoDare)
            {
                SetImportoRitenuteFatturaPercipiente(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoRitenuteNotaDiCreditoPercipiente(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Credit-note rules that decide whether the chiusura's withholdings are added to or
        /// removed from the estratto row.
        /// </summary>
        private static void SetImportoRitenuteNotaDiCreditoPercipiente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) < rigaEstratto.ImportoDare)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusura - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) < rigaEstratto.ImportoAvere)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false);
                }
            }
        }

        private static void SetImportoRitenuteFatturaPercipiente(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) > rigaEstratto.ImportoAvere)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false);
                }
            }
            else
            {
                // Without a negative sign, the withholdings are removed when the closed total
                // would pass Dare and added otherwise.
                if ((rigaEstratto.ImportoChiusura + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) > rigaEstratto.ImportoDare)
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, false);
                }
                else
                {
                    SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, true);
                }
            }
        }

        /// <summary>
        /// Moves every withholding family, not only Irpef.
        /// </summary>
        private static void SistemaImportiPercipientiEstratto(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto, bool somma)
        {
            SistemaImportiPercipientiEstratto(rigaChiusura, rigaEstratto, somma, false);
        }

        /// <summary>
        /// Adds (somma) or subtracts the chiusura's withholding amounts on the estratto row, moving
        /// each base field and its *Netto twin by the same amount; soloIrpef limits this to the
        /// four Irpef fields. Example: Irpef 200 minus a chiusura Irpef of 80 gives 120 on both
        /// ImportoIrpef and ImportoIrpefNetto.
        /// </summary>
        private static void SistemaImportiPercipientiEstratto(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto, bool somma, bool soloIrpef)
        {
            if (somma)
            {
                rigaEstratto.ImportoIrpef = rigaEstratto.ImportoIrpef + rigaChiusura.ImportoIrpef;
                rigaEstratto.ImportoIrpefVB = rigaEstratto.ImportoIrpefVB + rigaChiusura.ImportoIrpefVB;
                rigaEstratto.ImportoIrpefNetto = rigaEstratto.ImportoIrpefNetto + rigaChiusura.ImportoIrpef;
                rigaEstratto.ImportoIrpefNettoVB = rigaEstratto.ImportoIrpefNettoVB + rigaChiusura.ImportoIrpefVB;
                if (!soloIrpef)
                {
                    rigaEstratto.ImportoEnasarco = rigaEstratto.ImportoEnasarco + rigaChiusura.ImportoEnasarco;
                    rigaEstratto.ImportoEnasarcoVB = rigaEstratto.ImportoEnasarcoVB + rigaChiusura.ImportoEnasarcoVB;
                    rigaEstratto.ImportoEnasarcoNetto = rigaEstratto.ImportoEnasarcoNetto + rigaChiusura.ImportoEnasarco;
                    rigaEstratto.ImportoEnasarcoNettoVB = rigaEstratto.ImportoEnasarcoNettoVB + rigaChiusura.ImportoEnasarcoVB;
                    rigaEstratto.EnasarcoPercipienti = rigaEstratto.EnasarcoPercipienti + rigaChiusura.EnasarcoPercipienti;
                    rigaEstratto.EnasarcoPercipientiVB = rigaEstratto.EnasarcoPercipientiVB + rigaChiusura.EnasarcoPercipientiVB;
                    rigaEstratto.ImportoEnasarcoPercNetto = rigaEstratto.ImportoEnasarcoPercNetto + rigaChiusura.EnasarcoPercipienti;
                    rigaEstratto.ImportoEnasarcoPercNettoVB = rigaEstratto.ImportoEnasarcoPercNettoVB + rigaChiusura.EnasarcoPercipientiVB;
                    rigaEstratto.EnasarcoAzienda = rigaEstratto.EnasarcoAzienda + rigaChiusura.EnasarcoAzienda;
                    rigaEstratto.EnasarcoAziendaVB = rigaEstratto.EnasarcoAziendaVB + rigaChiusura.EnasarcoAziendaVB;
                    rigaEstratto.ImportoEnasarcoAzNetto = rigaEstratto.ImportoEnasarcoAzNetto + rigaChiusura.EnasarcoAzienda;
                    rigaEstratto.ImportoEnasarcoAzNettoVB = rigaEstratto.ImportoEnasarcoAzNettoVB + rigaChiusura.EnasarcoAziendaVB;
                    rigaEstratto.ImportoInps = rigaEstratto.ImportoInps + rigaChiusura.ImportoInps;
                    rigaEstratto.ImportoInpsVB = rigaEstratto.ImportoInpsVB + rigaChiusura.ImportoInpsVB;
                    rigaEstratto.ImportoInpsNetto = rigaEstratto.ImportoInpsNetto + rigaChiusura.ImportoInps;
                    rigaEstratto.ImportoInpsNettoVB = rigaEstratto.ImportoInpsNettoVB + rigaChiusura.ImportoInpsVB;
                    rigaEstratto.ImportoInail = rigaEstratto.ImportoInail + rigaChiusura.ImportoInail;
                    rigaEstratto.ImportoInailVB = rigaEstratto.ImportoInailVB + rigaChiusura.ImportoInailVB;
                    rigaEstratto.ImportoInailNetto = rigaEstratto.ImportoInailNetto + rigaChiusura.ImportoInail;
                    rigaEstratto.ImportoInailNettoVB = rigaEstratto.ImportoInailNettoVB + rigaChiusura.ImportoInailVB;
                }
            }
            else
            {
                rigaEstratto.ImportoIrpef = rigaEstratto.ImportoIrpef - rigaChiusura.ImportoIrpef;
                rigaEstratto.ImportoIrpefVB = rigaEstratto.ImportoIrpefVB - rigaChiusura.ImportoIrpefVB;
                rigaEstratto.ImportoIrpefNetto = rigaEstratto.ImportoIrpefNetto - rigaChiusura.ImportoIrpef;
                rigaEstratto.ImportoIrpefNettoVB = rigaEstratto.ImportoIrpefNettoVB - rigaChiusura.ImportoIrpefVB;
                if (!soloIrpef)
                {
                    rigaEstratto.ImportoEnasarco = rigaEstratto.ImportoEnasarco - rigaChiusura.ImportoEnasarco;
                    rigaEstratto.ImportoEnasarcoVB = rigaEstratto.ImportoEnasarcoVB - rigaChiusura.ImportoEnasarcoVB;
                    rigaEstratto.ImportoEnasarcoNetto = rigaEstratto.ImportoEnasarcoNetto - rigaChiusura.ImportoEnasarco;
                    rigaEstratto.ImportoEnasarcoNettoVB = rigaEstratto.ImportoEnasarcoNettoVB - rigaChiusura.ImportoEnasarcoVB;
                    rigaEstratto.EnasarcoPercipienti = rigaEstratto.EnasarcoPercipienti - rigaChiusura.EnasarcoPercipienti;
                    rigaEstratto.EnasarcoPercipientiVB = rigaEstratto.EnasarcoPercipientiVB - rigaChiusura.EnasarcoPercipientiVB;
                    rigaEstratto.ImportoEnasarcoPercNetto = rigaEstratto.ImportoEnasarcoPercNetto - rigaChiusura.EnasarcoPercipienti;
                    rigaEstratto.ImportoEnasarcoPercNettoVB = rigaEstratto.ImportoEnasarcoPercNettoVB - rigaChiusura.EnasarcoPercipientiVB;
                    rigaEstratto.EnasarcoAzienda = rigaEstratto.EnasarcoAzienda - rigaChiusura.EnasarcoAzienda;
                    rigaEstratto.EnasarcoAziendaVB = rigaEstratto.EnasarcoAziendaVB - rigaChiusura.EnasarcoAziendaVB;
                    rigaEstratto.ImportoEnasarcoAzNetto = rigaEstratto.ImportoEnasarcoAzNetto - rigaChiusura.EnasarcoAzienda;
                    rigaEstratto.ImportoEnasarcoAzNettoVB = rigaEstratto.ImportoEnasarcoAzNettoVB - rigaChiusura.EnasarcoAziendaVB;
                    rigaEstratto.ImportoInps = rigaEstratto.ImportoInps - rigaChiusura.ImportoInps;
                    rigaEstratto.ImportoInpsVB = rigaEstratto.ImportoInpsVB - rigaChiusura.ImportoInpsVB;
                    rigaEstratto.ImportoInpsNetto = rigaEstratto.ImportoInpsNetto - rigaChiusura.ImportoInps;
                    rigaEstratto.ImportoInpsNettoVB = rigaEstratto.ImportoInpsNettoVB - rigaChiusura.ImportoInpsVB;
                    rigaEstratto.ImportoInail = rigaEstratto.ImportoInail - rigaChiusura.ImportoInail;
                    rigaEstratto.ImportoInailVB = rigaEstratto.ImportoInailVB - rigaChiusura.ImportoInailVB;
                    rigaEstratto.ImportoInailNetto = rigaEstratto.ImportoInailNetto - rigaChiusura.ImportoInail;
                    rigaEstratto.ImportoInailNettoVB = rigaEstratto.ImportoInailNettoVB - rigaChiusura.ImportoInailVB;
                }
            }
        }

        /// <summary>
        /// Avere over Dare takes the invoice rules, anything else the credit-note rules, on the
        /// NoProvv columns.
        /// </summary>
        private static void SetImportoChiusuraNoProvvFornitore(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoAvere > rigaEstratto.ImportoDare)
            {
                SetImportoChiusuraNoProvvFatturaFornitore(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNoProvvNotaDiCreditoFornitore(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraFatturaFornitore, on ImportoChiusuraNoProvv and
        /// SaldoChiusuraNoProvv.
        /// </summary>
        private static void SetImportoChiusuraNoProvvFatturaFornitore(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) > rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) > rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }
            rigaEstratto.ImportoChiusuraNoProvv = Math.Abs(rigaEstratto.ImportoChiusuraNoProvv);

            if (rigaEstratto.ImportoChiusuraNoProvv > rigaEstratto.ImportoAvere)
            {
                rigaEstratto.SaldoChiusuraNoProvv = -(rigaEstratto.ImportoChiusuraNoProvv - rigaEstratto.ImportoAvere);
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvv = rigaEstratto.ImportoAvere - rigaEstratto.ImportoChiusuraNoProvv;
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraNotaDiCreditoFornitore, on the NoProvv columns.
        /// </summary>
        private static void SetImportoChiusuraNoProvvNotaDiCreditoFornitore(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare)) < rigaEstratto.ImportoDare)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoAvere - rigaChiusura.ImportoDare);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere)) < rigaEstratto.ImportoAvere)
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv + (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - (rigaChiusura.ImportoDare - rigaChiusura.ImportoAvere);
                }
            }
            rigaEstratto.ImportoChiusuraNoProvv = Math.Abs(rigaEstratto.ImportoChiusuraNoProvv);

            if (rigaEstratto.ImportoChiusuraNoProvv > rigaEstratto.ImportoDare)
            {
                rigaEstratto.SaldoChiusuraNoProvv = rigaEstratto.ImportoChiusuraNoProvv - rigaEstratto.ImportoDare;
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvv = -(rigaEstratto.ImportoDare - rigaEstratto.ImportoChiusuraNoProvv);
            }
        }

        /// <summary>
        /// NoProvv dispatch on the VB columns, chosen independently of the document-currency one.
        /// </summary>
        private static void SetImportoChiusuraNoProvvFornitoreVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.ImportoAvereVB > rigaEstratto.ImportoDareVB)
            {
                SetImportoChiusuraNoProvvFatturaFornitoreVB(rigaChiusura, rigaEstratto);
            }
            else
            {
                SetImportoChiusuraNoProvvNotaDiCreditoFornitoreVB(rigaChiusura, rigaEstratto);
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraFatturaFornitoreVB, on ImportoChiusuraNoProvvVB and
        /// SaldoChiusuraNoProvvVB.
        /// </summary>
        private static void SetImportoChiusuraNoProvvFatturaFornitoreVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) > rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) > rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }
            rigaEstratto.ImportoChiusuraNoProvvVB = Math.Abs(rigaEstratto.ImportoChiusuraNoProvvVB);

            if (rigaEstratto.ImportoChiusuraNoProvvVB > rigaEstratto.ImportoAvereVB)
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = -(rigaEstratto.ImportoChiusuraNoProvvVB - rigaEstratto.ImportoAvereVB);
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = rigaEstratto.ImportoAvereVB - rigaEstratto.ImportoChiusuraNoProvvVB;
            }
        }

        /// <summary>
        /// Same rules as SetImportoChiusuraNotaDiCreditoFornitoreVB, on the NoProvv VB columns.
        /// </summary>
        private static void SetImportoChiusuraNoProvvNotaDiCreditoFornitoreVB(RigaScadenza rigaChiusura, RigaScadenza rigaEstratto)
        {
            if (rigaEstratto.SegnoChiusura == Segno.Negativo)
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB)) < rigaEstratto.ImportoDareVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoAvereVB - rigaChiusura.ImportoDareVB);
                }
            }
            else
            {
                if ((rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB)) < rigaEstratto.ImportoAvereVB)
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB + (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
                else
                {
                    rigaEstratto.ImportoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - (rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB);
                }
            }
            rigaEstratto.ImportoChiusuraNoProvvVB = Math.Abs(rigaEstratto.ImportoChiusuraNoProvvVB);

            if (rigaEstratto.ImportoChiusuraNoProvvVB > rigaEstratto.ImportoDareVB)
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = rigaEstratto.ImportoChiusuraNoProvvVB - rigaEstratto.ImportoDareVB;
            }
            else
            {
                rigaEstratto.SaldoChiusuraNoProvvVB = -(rigaEstratto.ImportoDareVB - rigaEstratto.ImportoChiusuraNoProvvVB);
            }
        }
    }
}
