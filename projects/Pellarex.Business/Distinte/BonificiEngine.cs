/*
 * Collects the bank-transfer distinte to be printed or mailed and hands their ids to the report
 * layer. Read loads the entity, attaches company and accounting parameters and sets the currency
 * filter. GetFormulas adds report formulas. GetLocations registers a fill step for
 * _RPTTMPIdScadIncPag, and that step runs CreaTabellaTemporaneo to gather the ids in a temporary
 * table before copying them with the user and item name. The ids come either from the single
 * IdDistinta on the entity or from a filtered query over COGDistinte.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
    public class BonificiEngine : InvioMailBaseReportEngine
    {
        protected BonificiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Casts the shared mEntity on each access; the as-cast yields null if the base Read stored
        /// a different entity type.
        /// </summary>
        protected BonificiEntity Entity
        {
            get { return mEntity as BonificiEntity; }
        }

        /// <summary>
        /// mEntity must be assigned before the Entity setters run, because Entity reads mEntity.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.SetParametriAzienda(parametriAzienda);
            ParametriAziendaContabili parametriAziendaCont = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            Entity.SetParametriAziendaContabili(parametriAziendaCont);
            // Read always sets the base-currency mode, so the filter in CreaTabellaTemporaneo
            // keeps distinte whose CodDivisa equals @DivisaBase.
            Entity.TipologiaBonifico = TipologiaBonifico.InValutaBase;
            
            return mEntity;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters dataParams = base.GetFormulas();
            // The city formula is added only when it has visible text; blank or null values leave
            // the formula out entirely.
            if (!String.IsNullOrWhiteSpace(Entity.CittaAzienda))
                dataParams.Add(new DataParameter("CittaAzienda", DataType.String, Entity.CittaAzienda));
            // Autorizzazioni follows the license state of the Tesoreria module, not any value on
            // the entity.
            dataParams.Add(new DataParameter("Autorizzazioni", DataType.Boolean, LicenseHelper.IsEnabled(ModuliGestionali.Tesoreria)));

            return dataParams;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locs = base.GetLocations(parameters);
            // The delegate runs only when the report layer fills this table, so the temporary
            // table is built at fill time, not here.
            locs.Add(new Location()
            {
                ReportTable = "_RPTTMPIdScadIncPag",
                FillReportTable = () =>
                {
                    TempTable Bonifici = CreaTabellaTemporaneo();

                    System.Text.StringBuilder sb = new System.Text.StringBuilder();

                    // @UserName and @ItemName are not added here; they must already be in the
                    // parameters given to GetLocations.
                    sb.Append("INSERT INTO _RPTTMPIdScadIncPag (IdScadenza,UserName,ItemName) ");
                    sb.Append("SELECT IdScadenza, @UserName, @ItemName ");
                    sb.AppendFormat("FROM  {0} ", Bonifici.TableName);
                    DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
                }
            });
            return locs;
        }

        /// <summary>
        /// Returns a temporary table whose IdScadenza column holds distinta ids, filled either from
        /// Entity.IdDistinta or from the COGDistinte query.
        /// </summary>
        private TempTable CreaTabellaTemporaneo()
        {
            // SELECT INTO with WHERE 0 = 1 copies the column layout of _RPTTMPIdScadIncPag with no
            // rows.
            string createSql = "SELECT * INTO " + TempTablePlaceHolder + " FROM _RPTTMPIdScadIncPag WHERE 0 = 1";
            TempTable bonifici = CreateTempTable<Bonifici>("Bonifici", createSql);

            StringBuilder sb = new StringBuilder();
            DataParameters dataParams = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            // A nonzero IdDistinta skips every other filter and writes just that one id.
            if (Entity.IdDistinta != 0)
            {
                dataParams.Add(new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta));
                db.ExecuteCommand("INSERT INTO " + bonifici.TableName + " (IdScadenza) VALUES (@idDistinta) ", dataParams);
            }
            else
            {
                sb.Append("SELECT COGDistinte.IdDistinta, COGDistinte.CodDivisa ");
                sb.Append("FROM COGDistinte ");
                sb.Append("WHERE TipoDocumento = @tipoDistinta ");
                sb.Append("AND UsaContoCassa = 0 ");
                
                // The date range is applied only when DataDistintaDa is set; DataDistintaA is then
                // bound as it is.
                if (!DBHelper.IsNullDate(Entity.DataDistintaDa))
                {
                    sb.Append("AND COGDistinte.DataDistinta BETWEEN @DataDistintaDa AND @DataDistintaA ");
                }
                // Both bounds give BETWEEN; one bound gives an open range, e.g. Da "10" and A
                // blank gives NumeroDistinta >= @NumeroDistintaDa.
                if(!string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa) && !string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
                {
                    sb.Append("AND COGDistinte.NumeroDistinta BETWEEN @NumeroDistintaDa AND @NumeroDistintaA ");
                }
                else
                {
                    if (!(string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa)))
                    {
                        sb.Append("AND COGDistinte.NumeroDistinta >= @NumeroDistintaDa ");
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
                    {
                        sb.Append("AND COGDistinte.NumeroDistinta <= @NumeroDistintaA ");
                    }
                }

                // Any TipologiaBonifico other than InValutaBase selects distinte in foreign
                // currencies.
                if (Entity.TipologiaBonifico == Enum.TipologiaBonifico.InValutaBase)
                {
                    sb.Append("AND CodDivisa = @DivisaBase ");
                }
                else
                {
                    sb.Append("AND CodDivisa <> @DivisaBase ");
                }
                // Grouping on IdDistinta and CodDivisa keeps each distinta to a single row.
                sb.Append("GROUP BY COGDistinte.IdDistinta, COGDistinte.CodDivisa ");

                // The parameter list is filled to match the clauses appended above, under the same
                // conditions.
                dataParams.Add(new DataParameter("@tipoDistinta", DataType.Int, TipologiaDocumento.DistintaBonifici));
                if (!DBHelper.IsNullDate(Entity.DataDistintaDa))
                {
                    dataParams.Add(new DataParameter("@DataDistintaDa", DataType.Date, Entity.DataDistintaDa));
                    dataParams.Add(new DataParameter("@DataDistintaA", DataType.Date, Entity.DataDistintaA));
                }

                // The raw bounds are passed through CodBetween with the NumeroDistintaA field
                // length; the first two strings it returns are bound in place of the typed values.
                if (!string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa) || !string.IsNullOrWhiteSpace(Entity.NumeroDistintaA)) 
                {
                   
                    List<string> returnStrings = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
                        .CodBetween(Entity.NumeroDistintaDa, Entity.NumeroDistintaA, EntityHelper.GetStringLenFromAttribute((AbstractBindableEntity)Entity, "NumeroDistintaA"), false, "COGDistinte", "NumeroDistinta");

                    dataParams.Add(new DataParameter("@NumeroDistintaDa", DataType.String, returnStrings[0]));
                    dataParams.Add(new DataParameter("@NumeroDistintaA", DataType.String, returnStrings[1]));
                   
                }

                dataParams.Add(new DataParameter("@DivisaBase", DataType.String, Entity.DivisaBase));
                db.ExecuteRead(dataTable, sb.ToString(), dataParams);
                // With no matching distinte the table stays empty and Refresh is not called.
                if (dataTable.Rows.Count != 0)
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        // The id parameter is added and removed for each row, so the list carries
                        // one @idDistinta at a time next to the filter parameters.
                        DataParameter parIdDist = new DataParameter("@idDistinta", DataType.Int, DataTableHelper.GetField<int>(row, "IdDistinta"));
                        dataParams.Add(parIdDist);

                        sb.AppendFormat("INSERT INTO {0} ", bonifici.TableName);
                        sb.Append("(IdScadenza) ");
                        sb.Append("VALUES (@IdDistinta) ");

                        db.ExecuteCommand(sb.ToString(), dataParams);
                        sb.Clear();
                        dataParams.Remove(parIdDist);
                    }
                    Refresh(bonifici);
                }
            }
            return bonifici;
        }

    }
}
