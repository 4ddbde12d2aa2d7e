/*
 * Supplies the data of a production order phase row: the phase, work centre, machine, operator,
 * quantities, detail generation flag and an inspection level. The row is read by document and row
 * id from the inherited Parameters. When the quality module is licensed, an empty inspection level
 * is filled from the company quality parameters, and the quality data layer then decides whether
 * an inspection report must be generated for the finished product passed in the parameters.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.Qualita;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Summary description for RigaFaseOrdineProduzioneDataInfoProvider.
	/// </summary>
	public class RigaFaseOrdineProduzioneDataInfoProvider : EntityDataInfoProviderBase
	{
		protected RigaFaseOrdineProduzioneResult mEntityInstance;

		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaFaseOrdineProduzioneResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// Inspection level precedence: the work centre's value unless it is null or empty,
			// otherwise the department's value. With no matching centre, both joins yield null and
			// so does the level.
			string command=@"SELECT a.TipoRiga, a.CodFase, a.CodCentro, a.CodMacchina, a.CodOperaio, a.QtaDaLavorare, a.QtaLavorata, b.GeneraDettagli,
	                              CodLivelloIspezione = CASE 
		                                                    WHEN ISNULL(c.CodLivelloIspezione, '') = '' THEN r.CodLivelloIspezione
		                                                    ELSE c.CodLivelloIspezione
	                                                    END
                           FROM PRDDocFasi a 
                           INNER JOIN PRDFasi b ON a.CodFase = b.CodFase 
                           LEFT JOIN PRDCentriLavoro c ON a.CodCentro = c.CodCentro
                           LEFT JOIN PRDReparti r ON c.CodReparto = r.CodReparto
                           WHERE a.Iddoc = @IdDocumento AND a.IdRiga = @IdRiga";

            var rigaFaseOrdineProduzioneResult = DataDBFactory.DBCreate().ExecuteRead<RigaFaseOrdineProduzioneResult>(command, Parameters);

            // Without the quality module, the result is returned exactly as read, with no
            // inspection level fallback and no report decision.
            if (LicenseHelper.IsEnabled((ModuliGestionali.Qualita)))
            {
                // An empty or whitespace-only level is replaced by the company default.
                if (string.IsNullOrWhiteSpace(rigaFaseOrdineProduzioneResult.LivelloIspezione))
                {
                    ParametriAziendaQualita parametriAziendaQualita = AlbeTorCommon.GetParametriAziendaQualita(AlbeTor);
                    rigaFaseOrdineProduzioneResult.LivelloIspezione = parametriAziendaQualita.LivelloIspezione;
                }
                QualitaDataLayer qualitaDataLayer = CreateDataLayer<QualitaDataLayer>("QualitaDataLayer");
                // Requires a prodottoFinito entry in Parameters whose value is a string, or null.
                rigaFaseOrdineProduzioneResult.RapportoCollaudoDaGenerare = qualitaDataLayer.GeneraRapportoCollaudo((string) Parameters["prodottoFinito"].Value, rigaFaseOrdineProduzioneResult);
            }

			return rigaFaseOrdineProduzioneResult;
		}
    }
}
