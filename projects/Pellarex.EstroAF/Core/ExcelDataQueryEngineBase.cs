/*
 * Builds the Excel data-query model from an ExcelDataQueryConfig and runs its stored procedure.
 * Read turns the configured filters into filter entities and lists a built-in Standard template
 * first, then every .xlsx under the tenant's XlsUser folder for this item. Entity must hold the
 * filled filters before ExecuteAction("Execute") binds them as parameters, runs Config.Sql and
 * returns the rows with a ResultEmpty flag.
 */
using System.Linq;
using Pellarex.EstroAF.Engines;
using System.Data;
using System.IO;

namespace Pellarex.EstroAF.Core
{
	public class ExcelDataQueryEngineBase : PagedDataSupportBase
	{
		private ExcelDataQueryConfig mConfig;
		internal ExcelDataQueryConfig Config
		{
			get { return mConfig; }
			set { mConfig = value; }
		}

		public ExcelDataQueryEntity Entity { get; set; }

		protected ExcelDataQueryEngineBase(string itemName)
			: base(itemName)
		{
			mDoNotReadFirstPagePolicy = true;
		}

		public ExcelDataQueryEntity Read()
		{
			var entity = new ExcelDataQueryEntity
			{
				ItemName = mConfig.ItemName
			};

			mConfig.Filters.ForEach(a => entity.Filters.Add(ToDataQueryFilterEntity(a)));
			entity.ExcelDataQueryTempleteEntities.Add(new ExcelDataQueryTempleteEntity
			{
				TemplatePath = "EXCEL|STANDARD",
				TemplateName = "Standard"
			});

			var path = ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);
			path = Path.Combine(path, "XlsUser", mConfig.ItemName);
			// The folder is optional and subfolders are searched too; a file whose name without
			// extension equals DefaultTemplateSelected is marked IsMandatory.
			if (Directory.Exists(path))
			{
				var files = Directory.GetFiles(path, "*.xlsx", SearchOption.AllDirectories);
				foreach (var file in files)
				{
					entity.ExcelDataQueryTempleteEntities.Add(new ExcelDataQueryTempleteEntity
					{
						TemplateName = Path.GetFileNameWithoutExtension(file),
						TemplatePath = file,
						IsMandatory = mConfig.DefaultTemplateSelected == Path.GetFileNameWithoutExtension(file) ? true : false,
					});
				}
			}

			return entity;
		}

		public virtual ResultEntity ExecuteAction(string actionName)
		{
			var resultEntity = new ResultEntity();

			// Any other action name returns an empty ResultEntity.
			if (actionName == "Execute")
			{
				var param = CollectFilters();

				var table = new DataTable();
				var db = DataDBFactory.DBCreate();
				db.ExecuteStoredProc(table, Config.Sql, param);

				// ExcelDataTable is added only when rows came back, so callers must check
				// ResultEmpty first.
				if (table.Rows.Count > 0)
				{
					resultEntity.Data.Add("ResultEmpty", false);
					resultEntity.Data.Add("ExcelDataTable", table);
				}
				else
				{
					resultEntity.Data.Add("ResultEmpty", true);
				}
			}

			return resultEntity;
		}

		private ExcelDataQueryFilterEntity ToDataQueryFilterEntity(ExcelDataQueryFilter filter)
		{
			// A leading @ is dropped, e.g. "@F_Year" becomes "F_Year", and names starting with f_
			// in any case are hidden.
			var name = filter.ColumnName.StartsWith("@") ? filter.ColumnName.Substring(1, filter.ColumnName.Length - 1) : filter.ColumnName;
			var de = new ExcelDataQueryFilterEntity
			{
				FieldName = name,
				FilterType = filter.Type,
				ViewName = filter.ViewName,
				DataType = filter.DataType,
				IsMandatory = filter.IsMandatory,
				IsVisible = name.ToLower().StartsWith("f_") == false
			};

			de.ResetToDefaultValues();
			de.State = EntityState.Unchanged;
			return de;
		}

		private DataParameters CollectFilters()
		{
			var parameters = new DataParameters();

			// Grouping only orders the filters by name; every filter in every group still becomes
			// its own parameter, named with its unchanged FieldName.
			var groups = Entity.Filters.GroupBy(a => a.FieldName);
			foreach (var group in groups)
			{
				foreach (var filter in group)
				{
					if (filter.FieldName.ToLower().StartsWith("f_"))
					{
						// The F_ prefix, in any case, is replaced by $, e.g. "F_Today" becomes
						// "$Today"; when that names a known formula, its resolved value is bound
						// instead of the entered one.
						var formulaName = System.Text.RegularExpressions.Regex.Replace(filter.FieldName, "^F_", "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

						if (UserContext.Current.IsFormula(formulaName))
							parameters.Add(new DataParameter(filter.FieldName, filter.DataType, UserContext.Current.ResolveFormula(formulaName)));
						else
							parameters.Add(new DataParameter(filter.FieldName, filter.DataType, filter.Value));
					}
					else if (filter.DataType == DataType.Boolean)
					{
						// Only Si maps to true; any other value of the filter maps to false.
						var value = (ExcelDataQueryBooleanFilter)filter.Value == ExcelDataQueryBooleanFilter.Si ? true : false;
						parameters.Add(new DataParameter(filter.FieldName, filter.DataType, value));
					}
					else
					{
						parameters.Add(new DataParameter(filter.FieldName, filter.DataType, filter.Value));
					}
				}
			}

			return parameters;
		}

		public ExcelDataQueryEntity ExecuteReadFromTemplate(string templateName)
		{
			return ReadFromTemplate(templateName);
		}

		private ExcelDataQueryEntity ReadFromTemplate(string templateName)
		{
			var entity = new ExcelDataQueryEntity();
			var engine = new TemplateEngine();
			var template = engine.Read(TemplateType.ExcelDataQuery, mItemName, templateName);
			// When no template is found, an empty entity is returned instead of null.
			if (template != null)
				((ITemplateEntity)entity).CopyFrom(template);
			return entity;
		}
	}
}
