/*
 * Reads one warehouse reason by its code with a direct SQL query that also computes SegnoCausale,
 * then, for a depot-to-depot movement that names a second reason, loads that reason through the
 * common lookup and attaches it as CausaleMagazzino2.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class CausaliMagazzinoDataInfoProvider : EntityDataInfoProviderBase
    {

        protected override Type GetEDIType(String EDIName)
        {
            return typeof(CausaliMagazzino);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {

            // SegnoCausale is the first non-zero of FlagQtaDisponibile and FlagQtaGiacenza, else
            // FlagQtaEntrata as it is, even when zero. For example 0, -1, 1 gives -1.
            const String SQL_QUERY = @"SELECT *, 
                                  SegnoCausale = CASE WHEN FlagQtaDisponibile <> 0 THEN FlagQtaDisponibile 
						                              ELSE CASE WHEN FlagQtaGiacenza <> 0 THEN FlagQtaGiacenza
								                                ELSE FlagQtaEntrata
								                           END
					                             END
                           FROM MAGCausaliMagazzino 
                           WHERE CodCausale = @Causale";

            // codCausale must be present in Parameters. Its value is bound as the @Causale string
            // parameter, so it is never placed in the SQL text.
            String lCausale = (String)this.Parameters["codCausale"].Value;
            //Creo i parametri per la query
            DataParameters lParams = new DataParameters();
            lParams.Add(new DataParameter("@Causale", Pellarex.EstroAF.DataType.String, lCausale));

            DataDB lDb = DataDBFactory.DBCreate();
            // Validity of the read row is judged only by IsValid below.
            CausaliMagazzino lCausaleMagazzino = lDb.ExecuteRead<CausaliMagazzino>(SQL_QUERY, lParams);

            //Se esiste una seconda causale magazzino ne recupero le info da mettere a disposizione dell'entità
            if (lCausaleMagazzino.IsValid && lCausaleMagazzino.MovimentoDaDepositoADeposito && !String.IsNullOrWhiteSpace(lCausaleMagazzino.Causale2))
            {
                CausaliMagazzino lSecondaCausale = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, lCausaleMagazzino.Causale2);
                // An invalid second reason is dropped, so CausaleMagazzino2 keeps whatever the
                // read left in it.
                if (lSecondaCausale.IsValid)
                {
                    lCausaleMagazzino.CausaleMagazzino2 = lSecondaCausale;
                }
            }
            // The reason is returned whether or not it is valid, so callers must check IsValid.
            return lCausaleMagazzino;
        }
    }
}
