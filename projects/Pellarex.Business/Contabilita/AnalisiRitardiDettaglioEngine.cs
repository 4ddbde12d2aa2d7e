/*
 * Fills a modal detail of late payments for one party in one month. Read copies the selection from
 * the parameter entity and builds a SELECT … INTO query against the source table named by the
 * caller. CreateTempTable then turns the rows into RigaDettaglio items in DettaglioRitardi. The
 * source table name is written into the SQL text, so it goes through VerificaNomeTabella first,
 * while the filter values travel as typed parameters.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class AnalisiRitardiDettaglioEngine : ModalEngineBase
    {
        protected AnalisiRitardiDettaglioEngine(string itemName) : base(itemName) { }

        protected AnalisiRitardiDettaglioEntity Entity { get { return mEntity as AnalisiRitardiDettaglioEntity; } }


        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // With a null parameter nothing is loaded, and the entity is returned as base.Read
            // left it.
            if (param != null)
            {
                AnalisiRitardiDettaglioParamEntity paramEntity = param as AnalisiRitardiDettaglioParamEntity;
                Entity.IdAnagrafica = paramEntity.IdAnagrafica;
                Entity.Mese = paramEntity.Mese;
                Entity.Anno = paramEntity.Anno;
                Entity.DettaglioTableName = paramEntity.DettaglioTableName;
                Entity.TipoAnalisi = paramEntity.TipoAnalisi;
                // The party, month and year select the rows; @tassoPassivo is the rate in percent
                // used for CostoRitardo.
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
                parameters.Add(new DataParameter("@Mese", DataType.Int, Entity.Mese));
                parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
                parameters.Add(new DataParameter("@tassoPassivo", DataType.Decimal, paramEntity.PercTassoPassivo));

                StringBuilder commandText = new StringBuilder();

                // GGRitardo is actual days minus original days. Rows whose Stato is in the listed
                // set count ImportoApertura as collected and get ScadenzaIncassata 1. CostoRitardo
                // applies the rate over a 360-day year: 1,000 open and 36 days late at 5 gives
                // 1000*36/360 = 100, then 100*5/100 = 5. Only rows whose document date falls in
                // the chosen month and year are kept.
                commandText.AppendFormat(@"SELECT R.DataScadenza, R.ImportoApertura,  R.DataDoc, R.IdDoc, R.TipoDocumento, T.TipoRegIva,
                                   R.DataPagInc, R.Annotazioni AS Note, CAST(R.GiorniEffettivi - R.GiorniOriginali as Decimal(19,8)) as GGRitardo,
                                   ImportiIncassati = CASE WHEN Stato = 0 OR Stato = 3 OR Stato = 8 OR Stato = 9 OR Stato = 12 OR Stato = 15 THEN ImportoApertura ELSE 0 END, 
                                   ScadenzaIncassata = CASE WHEN Stato = 0 OR Stato = 3 OR Stato = 8 OR Stato = 9 OR Stato = 12 OR Stato = 15 THEN 1 ELSE 0 END,
                                   StatoEffetto = STDTipologiePagamento.Descrizione + CASE R.Effetto WHEN 0 THEN '/Da Emettere' WHEN 1 THEN '/Emesso' WHEN 2 THEN '/Incassato' WHEN 3 THEN '/Insoluto' WHEN 4 THEN '/Richiamato' WHEN 13 THEN '/Insoluto Rientrato' WHEN 14 THEN '/Richiamato Rientrato' ELSE '' END, 
                                   CostoRitardo = ((ImportoApertura * (GiorniEffettivi-GiorniOriginali)/360)*@tassopassivo/100) 
                                   INTO {0} 
                                   FROM {1} R 
                                   LEFT OUTER JOIN COGPrimeNoteTeste T ON R.IdDoc = T.IdPrimanota
                                   LEFT OUTER JOIN STDAnagrafiche ON R.IdAnagrafica = STDAnagrafiche.IdAnagrafica 
                                   LEFT OUTER JOIN STDTipologiePagamento ON R.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento 
                                   WHERE R.IdAnagrafica = @IdAnagrafica AND MONTH(DataDoc) = @Mese And YEAR(DataDoc) = @Anno
                                   ORDER BY R.DataScadenza ", TempTablePlaceHolder, VerificaNomeTabella(Entity.DettaglioTableName));


                Entity.DettaglioRitardi = CreateTempTable<RigaDettaglio>("DettaglioRitardi", commandText.ToString(), parameters);
            }
            return mEntity;
        }

        private static string VerificaNomeTabella(string nomeTabella)
        {
            // Only word characters and the characters # @ $ . [ ] are accepted. Null, empty, or
            // anything else such as spaces, quotes or semicolons throws ArgumentException, so the
            // query is never built.
            if (string.IsNullOrEmpty(nomeTabella) || !Regex.IsMatch(nomeTabella, @"^[\w#@$.\[\]]+$"))
            {
                throw new ArgumentException("Nome tabella di dettaglio non valido", "nomeTabella");
            }
            return nomeTabella;
        }

    }
}
