/*
 * Loads one asset under depreciation from CSPCespitiInAmmortamento and attaches its category
 * entity. The WHERE clause is assembled from whichever parameters are present: the asset code, the
 * prima nota id and row pair, or both. After the main read, a second lookup through
 * AlbeTorCommon.GetCategorieCespiti fills CategoriaEDI, so each load costs two reads.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Text;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    public class CespitiInAmmortamentoDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CespitiInAmmortamento);
        }

        protected override Type GetGenericParameterType(string ediName) { return null; }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder SQLQuery = new StringBuilder();
            
            SQLQuery.Clear();
            SQLQuery.Append("SELECT CodCespite, Descrizione, DataInizioVitaUtile, AbilitaAmmCivilistico, CodCategoria, CodArt, CodClasseCespite, ");
            SQLQuery.Append("CodSottoClasseCespite, CostoStoricoAcquisto, DataAcquisto, DataFineVitaUtile, DurataVitaUtile, PercCivilistica, PercFiscale, ");
            SQLQuery.Append("QtaAcquisto, ManutenzioneOrdinaria, PercDeducibile, IdPrimaNota, ContributoConcedenteiniz, DurataConcessioneIniz, TipoAcquisizione, CodCDC, CodSottoCDC ");
            SQLQuery.Append("FROM CSPCespitiInAmmortamento ");

            // Only the presence of the parameter is tested, not its value.
            if(Parameters.FindByName("codCespite") != null)
            {
                SQLQuery.Append("WHERE CodCespite = @codCespite");
            }

            // The prima nota filter needs both ids; if only one of them is present, it is ignored.
            if (Parameters.FindByName("idPrimaNota") != null && Parameters.FindByName("idRigaPrimaNota") != null)
            {
                // The connector depends on whether a WHERE was already written: with all three
                // parameters the text reads "WHERE CodCespite = @codCespite AND IdPrimaNota =
                // ...", and with none of them there is no filter at all.
                SQLQuery.Append(Parameters.FindByName("codCespite") != null ? " AND " : "WHERE ").Append("IdPrimaNota = @idPrimaNota AND IdRigaPrimaNota = @idRigaPrimaNota");
            }
            
            CespitiInAmmortamento cespInAmm = dataDB.ExecuteRead<CespitiInAmmortamento>(SQLQuery.ToString(), Parameters);
            // Categoria comes from the row just read and keys the category lookup; AlbeTor is cast
            // to EDIAbstractFactoryBase for the helper.
            cespInAmm.CategoriaEDI = AlbeTorCommon.GetCategorieCespiti((EDIAbstractFactoryBase)AlbeTor, cespInAmm.Categoria);
            return cespInAmm;
        }
    }
}
