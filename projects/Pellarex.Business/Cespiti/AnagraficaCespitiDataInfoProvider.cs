/*
 * Loads one fixed-asset record from MAGAnagraficaArticoli and maps it onto AnagraficaCespiti,
 * binding the query to the inherited Parameters collection; GetEDIType reports that type whatever
 * name is asked for.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;
namespace Pellarex.Cespiti
{
    public class AnagraficaCespitiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaCespiti);
        }

        protected override Type GetGenericParameterType(string ediName) { return null; }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            StringBuilder SQLQuery = new StringBuilder();

            // Both @codCespite and @tipoArticoloCespite must be in Parameters, and a row must
            // match both the code and the article type to be read.
            SQLQuery.Append(@"SELECT CodArt, Descrizione, CodCategoria, CodClasseCespite, CodSottoClasseCespite, ManutenzioneOrdinaria,
                               UbicazioneCespiti, CodIva, ProgressivoCespite, UltimoNrSerie, TipoAcquisizione 
                        FROM MAGAnagraficaArticoli
                        WHERE CodArt = @codCespite AND TipoArticolo = @tipoArticoloCespite ");

            return DataDBFactory.DBCreate().ExecuteRead<AnagraficaCespiti>(SQLQuery.ToString(), Parameters);
        }

    }

}
