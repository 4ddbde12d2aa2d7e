/*
 * Returns the default viewer type for a report item. One query ranks three candidates, keeps the
 * highest-priority one and copies it into a ReportDefaultEDI. The deployment's XmlReportDefault
 * row comes first, then the tenant's DEReportDefault row, then a fixed fallback with ViewerType 1.
 */
#region Using Directives
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


// compilation of generated files may generate warnings because of newer language
#pragma warning disable 1591, 0219
#pragma warning restore 1591, 0219
#endregion

namespace Configurator {
    /// <summary>ReportDefaultEDI Entity data info provider</summary>
    public class ReportDefaultEDIProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase {
		protected override System.Type GetEDIType(string ediName)
		{
			return typeof(ReportDefaultEDI);
		}

		protected override System.Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string ediName)
		{
			// DBCreate without arguments uses the factory's default connection.
			var db = DataDBFactory.DBCreate();
			var parameters = new DataParameters();
			// The incoming "Item" parameter is reused as the query's Item value.
			parameters.Add(this.Parameters.FindByName("Item"));
			parameters.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));
			parameters.Add(new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant));

			// The third branch always yields a row, so a result exists even when no default is
			// stored. For example, with only a tenant row of ViewerType 2, Priority 2 wins and
			// ViewerType is 2.
			var dataRow = db.ExecuteRead<ReportDefaultEDI>(@"
                select top 1 D.Item, D.ViewerType
                from (
                    select XD.Item, XD.ViewerType, 1 Priority
                    from XmlReportDefault XD
                    where XD.Item = @Item and XD.IdDeployment = @IdDeployment
                    union all
                    select TD.Item, TD.ViewerType, 2 Priority
                    from DEReportDefault TD
                    where TD.Item = @Item and TD.IdTenant = @IdTenant
                    union all
                    select @Item, 1 ViewerType, 3 Priority
                ) D
                order by D.Priority
            ", parameters);
			// Only Item and ViewerType are copied from the query row into the instance made
			// through Create.
			var result = this.Create<ReportDefaultEDI>();
			result.Item = dataRow.Item;
			result.ViewerType = dataRow.ViewerType;
			return result;
		}

    }
}
