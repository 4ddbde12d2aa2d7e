/*
 * Builds the list of overridable properties for a menu item's entity, using the AppConfig database
 * and the same @Item parameter for both queries. It finds the entity's qualified type name in
 * MenuItems and reflects the type's simple properties into SDPOverrideActionRow entries. It then
 * repeats this for each one-to-one slave listed in ViewSlaves, prefixing those rows' paths with
 * the slave name.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Configurator
{
	public class EntityPropertiesEDIProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(EntityPropertiesEDI);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string ediName)
		{
			EntityPropertiesEDI result = this.Create<EntityPropertiesEDI>();
			// The parameter is read as capitalised "Item".
			var item = Parameters["Item"].Value as string;
			DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());

			var param = new DataParameters();
			param.Add(new DataParameter("@Item", DataType.String, item));
			var t = new DataTable();
			db.ExecuteRead(t, @"select EntityQualifiedName from MenuItems where Item = @Item", param);
			var qualifiedNameEntity = string.Empty;
			if (t.Rows.Count > 0)
			{
				// Only the first matching row's EntityQualifiedName is used.
				qualifiedNameEntity = t.Rows[0].GetField<string>("EntityQualifiedName");
			}

			// Type.GetType resolves the type from the name stored in MenuItems.
			var properties = Pellarex.EstroAF.Core.ReflectionHelper.GetProperties(Type.GetType(qualifiedNameEntity));

			FillList(result.OverrideActions, properties, string.Empty);
			//slaves
			t = new DataTable();
			// Only slaves with SlaveOneToMany = 0 are expanded; one-to-many slaves are left out.
			db.ExecuteRead(t, "select SlaveName from ViewSlaves where ViewName = @Item and SlaveOneToMany = 0", param);
			foreach (DataRow slave in t.Rows)
			{
				var slaveName = slave.GetField<string>("SlaveName");
				// A slave is expanded only when the entity has a property with exactly the slave's
				// name. That property's type is then reflected, and its rows get a path such as
				// "Address." for slave "Address".
				var prop = properties.Where(p => p.Name == slaveName).FirstOrDefault();
				if (prop != default(PropertyInfo))
				{
					var subProperties = Pellarex.EstroAF.Core.ReflectionHelper.GetProperties(prop.PropertyType);
					FillList(result.OverrideActions, subProperties, string.Format("{0}.", slaveName));
				}
			}
			result.IsValid = true;
			return result;
		}

		/// <summary>
		/// Adds one row for each string, value-type, enum or DateTime property, in name order.
		/// Properties in the excluded list that follows are skipped.
		/// </summary>
		private void FillList(ObservableList<SDPOverrideActionRow> ediList, List<PropertyInfo> properties, string entityPath)
		{
			foreach (var property in properties.Where(p => p.PropertyType == typeof(string)
			|| p.PropertyType.IsValueType || typeof(System.Enum).IsAssignableFrom(p.PropertyType) || p.PropertyType == typeof(DateTime)).OrderBy(a => a.Name).ToList())
			{
				if (property.Name != "State" && property.Name != "EntityState" && property.Name != "Utente" && property.Name != "UltimaModifica"
					&& property.Name != "UtenteInserimento" && property.Name != "DataInserimento" && property.Name != "DisableStateChange" && property.Name != "FromTemplate"
					&& property.Name != "Fields" && property.Name != "Extensions" && property.Name != "IdMemoNote" && property.Name != "IsValidated" && property.Name != "WarningOff"
					 && property.Name != "Slaves" && property.Name != "PrimaryFieldName")
				{
					var ed = new SDPOverrideActionRow();
					// Each row starts with the Standard action, state Added and groups "Tutti".
					ed.OverrideAction = ControlOverrideAction.Standard;
					ed.Path = entityPath;
					ed.PropertyName = property.Name;
					ed.State = EntityState.Added;
					ed.Groups = "Tutti";
					ediList.Add(ed);
				}
			}
		}
	}
}
