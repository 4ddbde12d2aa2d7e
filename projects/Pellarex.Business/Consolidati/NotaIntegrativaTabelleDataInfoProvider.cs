/*
 * Loads a notes table from a typed parameter entity. It reads the header by IdTabella, attaches
 * the table-type definition from AlbeTorConsolidati and loads the header's rows. When both a
 * company and a period are given, LeggiValoriRighe also computes the previous and current balances
 * of every row from the posted journal entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    public class NotaIntegrativaTabelleDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Recupero i parametri
            var parametri = (NotaIntegrativaTabelleParamEntity)this.EDIParam;

            // Creo i parametri di ricerca
            var parameters = new DataParameters();
            // The same parameter set serves both the header and the rows query, so the id needs
            // binding only once.
            parameters.Add(new DataParameter("@IdTabella", DataType.Int, parametri.IdTabella));

            var context = DataDBFactory.DBCreate();

            var tabella = context.ExecuteRead<NotaIntegrativaTabelle>("SELECT *  FROM CNSNotaIntegrativaTabelleTeste WHERE IdNITabella = @IdTabella".ToString(), parameters);

            // The type is resolved from the header's IdTipoTabella, so the header has to be read
            // before this line.
            tabella.TipoTabellaEDI = AlbeTorConsolidati.GetNotaIntegrativaTipoTabella(AlbeTor, tabella.IdTipoTabella);

            tabella.SetRighe(context.ExecuteRead<List<RigaNotaIntegrativaTabelle>>("SELECT *  FROM CNSNotaIntegrativaTabelleRighe WHERE IdNITabella = @IdTabella".ToString(), parameters));

            // Balances are read only when both Azienda and Periodo are filled in. If either is
            // null or empty, the rows come back without values.
            if (!(string.IsNullOrEmpty(parametri.Azienda) || string.IsNullOrEmpty(parametri.Periodo)))
            {
                LeggiValoriRighe(parametri, tabella);
            }
            

            return tabella;
        }

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(NotaIntegrativaTabelle);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(NotaIntegrativaTabelleParamEntity);
        }

        private void LeggiValoriRighe(NotaIntegrativaTabelleParamEntity parametri, NotaIntegrativaTabelle notaIntegrativaTabelle)
        {
            // Creo i parametri di ricerca
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdTabella", DataType.Int, parametri.IdTabella));
            parameters.Add(new DataParameter("@CodAzienda", DataType.String, parametri.Azienda));
            parameters.Add(new DataParameter("@CodPeriodo", DataType.String, parametri.Periodo));

            var dbContext = DataDBFactory.DBCreate();

            notaIntegrativaTabelle.SetValoriRighe(dbContext.ExecuteRead<List<NotaIntegrativaValoriTabelle>>(
                        @"select TNI.*,
SaldoEsPrecedente = isnull((select sum((sr.ImportoDareVB - sr.ImportoAvereVB)*C.SEGNO)  from CNSNotaIntegrativaTabelleConti c inner join CNSScrittureRighe sr on  sr.CodConto like c.CodConto + '%'
			  inner join  CNSScrittureTeste sT on st.IdScrittura = sr.IdScrittura
			  where st.CodAzienda = @CodAzienda and st.CodPeriodo = p.CodPeriodoPrecedente 
			  and c.IdNITabella = TNI.IdNITabella and c.IdRiga = TNI.IdRiga),0),
SaldoEsCorrente = isnull((select sum((sr.ImportoDareVB - sr.ImportoAvereVB)*C.SEGNO)  from CNSNotaIntegrativaTabelleConti c inner join CNSScrittureRighe sr on  sr.CodConto like c.CodConto + '%'
			  inner join  CNSScrittureTeste sT on st.IdScrittura = sr.IdScrittura
			  where st.CodAzienda = @CodAzienda and st.CodPeriodo = P.CodPeriodo 
			  and c.IdNITabella = TNI.IdNITabella and c.IdRiga = TNI.IdRiga),0) 
 from  
 CNSNotaIntegrativaTabelleRighe TNI
inner join CNSPeriodi p
	on P.CodPeriodo = @CodPeriodo

	where  tni.IdNITabella = @IdTabella"
                    .ToString(), parameters));
        }
    }
}
