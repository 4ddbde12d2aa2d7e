/*
 * Reads a modello di riparto header from ANAModRipCdcTesta. The model is found either through an
 * account in STDPianoDeiConti or directly by its code. Only the direct lookup also fills
 * RigheModelloDiRiparto, through AlbeTorCommon with the same code.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class ModelloDiRipartoDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi Protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ModelloDiRiparto);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            // This instance is replaced by whichever read runs below.
            ModelloDiRiparto result = new ModelloDiRiparto();

            bool daContoContabile = false;

            // The flag is optional; when it is absent, the method uses the lookup by model code.
            if (Parameters.FindByName("daContoContabile") != null)
            {
                daContoContabile = (bool)Parameters["daContoContabile"].Value;
            }

            if (daContoContabile)
            {
                query.Append("SELECT M.CodRiparto, M.Descrizione, M.TipoRipartizione ");
                query.Append("FROM ANAModRipCdcTesta M ");
                // The join on CodRipartoAna returns the model assigned to @conto. This branch does
                // not load the model's rows.
                query.Append("LEFT JOIN STDPianoDeiConti P ON M.CodRiparto = P.CodRipartoAna ");
                query.Append("WHERE P.CodConto = @conto ");

                result = DataDBFactory.DBCreate().ExecuteRead<ModelloDiRiparto>(query.ToString(), Parameters);
            }
            else
            {
                query.Clear();
                query.Append("SELECT CodRiparto, Descrizione, TipoRipartizione ");
                query.Append("FROM ANAModRipCdcTesta ");
                query.Append("WHERE CodRiparto = @modelloDiRiparto ");

                result = DataDBFactory.DBCreate().ExecuteRead<ModelloDiRiparto>(query.ToString(), Parameters);

                // The rows come from the raw modelloDiRiparto value, so this branch requires that
                // parameter.
                String m = Parameters["modelloDiRiparto"].Value.ToString();
                result.RigheModelloDiRiparto = AlbeTorCommon.GetRigheModelloRiparto(AlbeTor, m);
            }
            return result;
        }

        #endregion
    }
}
