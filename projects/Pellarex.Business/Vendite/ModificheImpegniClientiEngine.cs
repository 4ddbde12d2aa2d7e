/*
 * Serves two actions for a view over customer commitment rows. Refresh builds a parameter set,
 * optionally narrows it to an article-code range, and loads the ATTLeggiImpegniCliente stored
 * procedure into a temp table that it returns. Save reads the temp table exposed as
 * Entity.ImpegniClienti and writes its changed rows back to ATTDocRighe, then stamps the current
 * user and time on the matching ATTDocTeste headers.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
    public class ModificheImpegniClientiEngine : ActionViewEngineBase
    {
        protected ModificheImpegniClientiEngine(String itemName) :
            base(itemName)
        {

        }

        /// <summary>
        /// Casts the base mEntity, so this is null when the entity is of another type, and Action
        /// would then fail on its first use.
        /// </summary>
        protected ModificheImpegniClientiEntity Entity
        {
            get
            {
                return mEntity as ModificheImpegniClientiEntity;
            }
        }

        protected override ResultEntity Action(String key)
        {
            ResultEntity Result = new ResultEntity();
            switch (key)
            {
                case "Refresh":
                    DataParameters Parameters = Entity.GetDataParameters(key);
                    // Codici[0] and Codici[1] become the lower and upper article bounds; an empty
                    // list adds neither bound parameter.
                    List<String> Codici = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute("ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
                    if (Codici.Count > 0)
                    {
                        Parameters.Add(new DataParameter("@ArticoloDa", DataType.String, Codici[0]));
                        Parameters.Add(new DataParameter("@ArticoloA", DataType.String, Codici[1]));
                    }
                    // Rows come back ordered by priority, then confirmed delivery date, then
                    // requested delivery date.
                    TempTable RESTable = base.CreateTempTableSP<ImpegniCliente>("ImpegniClienti", "ATTLeggiImpegniCliente", Parameters, "Priorita, DataPresConsegnaConfermata, DataPresConsegnaRichiesta");
                    Result.Data.Add(RESTable);
                    break;
                case "Save":
                    DataDB connection = DataDBFactory.DBCreate();
                    StringBuilder Items = new StringBuilder();
                    // Only temp rows with TempTableColumnState 2 are written, matched on IdDoc and
                    // IdRiga; the confirmed date lands in R.DataPresConsegna.
                    Items.Append("UPDATE R SET R.Priorita = Tmp.Priorita, ");
                    Items.Append("R.DataPresConsegna = Tmp.DataPresConsegnaConfermata, ");
                    Items.Append("R.DataPresConsegnaRichiesta = Tmp.DataPresConsegnaRichiesta ");
                    Items.AppendFormat("FROM {0} Tmp ", Entity.ImpegniClienti.TableName);
                    Items.Append("INNER JOIN ATTDocRighe AS R ");
                    Items.Append("ON Tmp.IdDoc = R.IdDoc ");
                    Items.Append("AND Tmp.IdRiga = R.IdRiga ");
                    Items.Append("WHERE TempTableColumnState = 2");
                    connection.ExecuteCommand(Items.ToString());
                    // The builder is emptied so it can hold the header update.
                    Items.Clear();
                    // Every header whose document has a row with state 2 gets the current user and
                    // the server's current time.
                    Items.Append("UPDATE T SET T.Utente = @Utente, ");
                    Items.Append("T.UltimaModifica = GETDATE() ");
                    Items.AppendFormat("FROM {0} Tmp ", Entity.ImpegniClienti.TableName);
                    Items.Append("INNER JOIN ATTDocTeste T ");
                    Items.Append("ON Tmp.IdDoc = T.IdDoc ");
                    Items.Append("WHERE TempTableColumnState = 2 ");
                    connection.ExecuteCommand(Items.ToString(),new DataParameter("@Utente",DataType.String,UserContext.Current.User));
                    break;
                default:
                    // An unknown key gives null rather than an empty ResultEntity.
                    return null;
            }
            return Result;
        }
    }
}
