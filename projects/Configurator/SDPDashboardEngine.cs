/*
 * Builds the dashboard card entity for the card engine and checks it before a save. Both Read
 * overloads set the "Dashboard"/"ItemName" keys, fill DBSources from the ChooseDBSource modal
 * engine, use the "Tutti" group when none is stored and attach a hint asking for a Label column
 * and a Value column. They differ in the state flags they set and in whether every source starts
 * selected. PrepareUpdate turns null text fields into empty strings, and CheckUpdate adds an error
 * when the SDP operation check fails.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.EstroAF.Factories;

namespace Configurator
{
	/// <summary>
	/// A business engine for managing Dashboard in Configurator
	/// </summary>
	public class SDPDashboardEngine : CardEngineBase
	{
		protected SDPDashboardEngine(string item) : base(item)
		{
		}

		#region EngineBase overrides

		/// <summary>
		/// Starts a new dashboard from the base entity. Every available source starts selected, and
		/// both state flags mark the entity as added.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			SDPDashboardEntity entity = base.Read() as SDPDashboardEntity;

			entity.Init("Dashboard", "ItemName");
			entity.DBSources = ReadAllDBSources();
			// ToList gives a List so that ForEach can set IsSelected to Selected on each source.
			entity.DBSources.ToList().ForEach(c => c.IsSelected = TempTableColumnIsSelected.Selected);

			if (string.IsNullOrEmpty(entity.Groups)) // una nuova entità non ha gruppi selezionati
			{
				entity.Groups = new TextItem("Tutti", -1).Text;
			}
			entity.Enabled = true;
			entity.EntityState = CardEntityState.Added;
			entity.State = EntityState.Added;
			entity.SqlInfo = new TextItem("Per visualizzare i dati estrarre una colonna con nome Label per le etichette e una colonna con nome Value per i valori", -1);
			return entity;
		}

		/// <summary>
		/// Loads the dashboard keyed by pkValue. Source selection is left as read, and the flags
		/// are set to None/Detached so the entity is not treated as a new one.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			SDPDashboardEntity entity = base.Read(pkValue, onlyBrowsing) as SDPDashboardEntity;

			entity.Init("Dashboard", "ItemName");

			// A pkValue that is not a string gives a null ItemName through the as cast.
			var itemName = pkValue as string;
			entity.ItemName = itemName;
			entity.DBSources = ReadAllDBSources();

			ReadDashboardFromCatalog(entity);

			if (string.IsNullOrEmpty(entity.Groups))
			{
				entity.Groups = new TextItem("Tutti", -1).Text;
			}

			entity.EntityState = CardEntityState.None;
			entity.State = EntityState.Detached;
			entity.SqlInfo = new TextItem("Per visualizzare i dati estrarre una colonna con nome Label per le etichette e una colonna con nome Value per i valori", -1);
			return entity;
		}

		private void ReadDashboardFromCatalog(SDPDashboardEntity entity)
		{

		}

		private void ReadDataFromExternalFile(SDPDashboardEntity entity, string extensionName)
		{


		}

		private void ReadSqlItem(SDPDashboardEntity entity, string dashboardSqlItem)
		{
			XElement SqlElement = ReadSqlItemCore(dashboardSqlItem);
			entity.Sql = SqlElement.GetAttributeValue<string>("Sql");
			entity.Tablename = SqlElement.GetAttributeValue<string>("TableName");
			entity.PkName = SqlElement.GetAttributeValue<string>("PkName");
			entity.OrderBy = SqlElement.GetAttributeValue<string>("OrderBy");

		}


		private void ReadSqlItemDetail(SDPDashboardEntity entity, string dashboardDetailSqlItem)
		{
			XElement SqlElement = ReadSqlItemCore(dashboardDetailSqlItem);
			entity.DetailSql = SqlElement.GetAttributeValue<string>("Sql");
			entity.DetailTableName = SqlElement.GetAttributeValue<string>("TableName");
			entity.DetailPkName = SqlElement.GetAttributeValue<string>("PkName");
			entity.DetailOrderBy = SqlElement.GetAttributeValue<string>("OrderBy");

		}

		private XElement ReadSqlItemCore(string sqlItemName)
		{
			throw new Exception(new TextItem("Impossibile recuperare il file esterno {0}", -1, sqlItemName).Text);
		}

		protected override void Update(DataDB db)
		{
			var entity = (SDPDashboardEntity)mBusinessEntity;
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
			SDPDashboardEntity entity = (SDPDashboardEntity)mBusinessEntity;

			if (entity.Description == null)
			{
				entity.Description = string.Empty;
			}

			if (entity.OrderBy == null)
			{
				entity.OrderBy = string.Empty;
			}

			// DetailOrderBy is touched only when detail SQL exists. In that case a null or empty
			// value becomes the empty string.
			if (!string.IsNullOrEmpty(entity.DetailSql))
			{
				if (string.IsNullOrEmpty(entity.DetailOrderBy))
				{
					entity.DetailOrderBy = string.Empty;
				}
			}

		}

		/// <summary>
		/// Asks a modal ChooseDBSource engine for its entity and returns the AvailableDBSources
		/// list it reads; the callers decide which entries are selected.
		/// </summary>
		ObservableList<DisposableDB> ReadAllDBSources()
		{
			ChooseDBSourceEngine engine = (ChooseDBSourceEngine)EngineFactory.CreateModal("ChooseDBSource");

			ChooseDBSourceEntity entity = engine.ExecuteRead<ChooseDBSourceEntity>(null);
			entity.SelectedDBSources = string.Empty;
			return engine.ExecuteRead<ChooseDBSourceEntity>(null).AvailableDBSources;
		}

		/// <summary>
		/// Builds the entity from the named template and refreshes the source list with every entry
		/// selected, as for a new dashboard.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			SDPDashboardEntity entity = base.ReadFromTemplate(templateName) as SDPDashboardEntity;

			entity.DBSources = ReadAllDBSources();
			entity.DBSources.ToList().ForEach(c => c.IsSelected = TempTableColumnIsSelected.Selected);


			return entity;
		}

		/// <summary>
		/// After the base checks, a non-null message from CheckSDPOperation is added again with its
		/// text as an Error.
		/// </summary>
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			MessageItem message = EstroHelper.CheckSDPOperation();
			if (message != null)
			{
				messageList.Add(new MessageItem(message.Text, -1, MessageType.Error));
				return;
			}
		}

		#endregion
	}
}
