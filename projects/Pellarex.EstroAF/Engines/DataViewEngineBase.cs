/*
 * Base engine for data views: it builds the view entity, can fill it from a saved template, and
 * serves lazily loaded paged data on request. Every read path calls InitEntity first, and
 * InitEntity reads Config.Extension, so Config must be set before any read. Subclasses change
 * behaviour by overriding the protected virtual hooks, whose defaults do nothing or return null.
 */
using System;

namespace Pellarex.EstroAF.Engines
{
	public class DataViewEngineBase : PagedDataSupportBase, ILazyLoadData
	{
		/// <summary>
		/// Entity shared by the read methods; InitEntity replaces it on each read, and SetEntity
		/// assigns it from outside.
		/// </summary>
		protected AbstractDataViewEntity mEntity;
		protected DataViewEngineBase(String itemName) : base(itemName){ }

		internal Pellarex.EstroAF.Core.DataViewConfig Config { get; set; }

		internal void SetEntity(AbstractDataViewEntity entity)
		{
			mEntity = entity;
		}

		/// <summary>
		/// Non ritorna nessun valore ma eventuali errori li devo mettere nella lista messageList che viene passata per riferimento
		/// </summary>
		public void ExecuteCheckEntity(MessageList messageList)
		{
			// Delegates to CheckEntity, whose default adds nothing, so the list comes back
			// unchanged unless a subclass overrides it.
			CheckEntity(messageList);
		}

		/// <summary>
		/// Qua non ci finisco più per le azioni dinamiche, questo è un metodo per avere una clonazione del metodo standard da overridabile, in questo modo da
		/// la possibilità di gestire alcune operazioni anche se le devo fare solo per un certo dataView
		/// </summary>
		protected virtual void CheckEntity(MessageList messageList)
		{
		}

		public virtual ResultEntity ExecuteAction(String actionName)
		{
			return Action(actionName);
		}

		protected virtual ResultEntity Action(String actionName)
		{
			return null;
		}

		private void InitEntity()
		{
			// Without an entity type name, the view falls back to a generic AutoDataViewEntity.
			if (!string.IsNullOrEmpty(MenuItemInfo.EntityQualifiedName))
			{
				mEntity = Pellarex.EstroAF.Core.TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as AbstractDataViewEntity;
			}
			else
			{
				mEntity = new AutoEntity.AutoDataViewEntity();
			}

			// Extensions are applied only when definitions exist and the entity is non-null; the
			// as cast above gives null when the created type is not an AbstractDataViewEntity.
			if (Config.Extension.Definitions != null && Config.Extension.Definitions.Count > 0 && mEntity != null)
			{
				((Pellarex.EstroAF.Core.IEntityExtensions)mEntity).Create(Config.Extension.Definitions);
			}
		}

		/// <summary>
		/// Da usare nella execute read C# se devo leggere un template
		/// </summary>
		protected virtual AbstractDataViewEntity ReadFromTemplate(String templateName)
		{
			InitEntity();

			Pellarex.EstroAF.Core.TemplateEngine templateEngine = new Pellarex.EstroAF.Core.TemplateEngine();

			Pellarex.EstroAF.Core.TemplateEntity templateEntity = templateEngine.Read(Pellarex.EstroAF.Core.TemplateType.DataView, mItemName, templateName);

			// When no template is found, the newly initialised entity is returned unchanged.
			if (templateEntity != null)
			{
				((Pellarex.EstroAF.Core.ITemplateEntity)mEntity).CopyFrom(templateEntity);
			}

			return mEntity;
		}

		public T ExecuteReadFromTemplate<T>(String templateName) where T : AbstractDataViewEntity
		{
			return (T)ReadFromTemplate(templateName);
		}

		public AbstractDataViewEntity ExecuteRead(GenericParamEntity param)
		{
			return Read(param);
		}

		public T ExecuteRead<T>(GenericParamEntity param) where T : AbstractDataViewEntity
		{
			return (T)ExecuteRead(param);
		}

		/// <summary>
		/// The default ignores param and returns an empty initialised entity.
		/// </summary>
		protected virtual AbstractDataViewEntity Read(GenericParamEntity param)
		{
			InitEntity();

			return mEntity;
		}

		/// <summary>
		/// Explicit interface implementation, reachable only through an ILazyLoadData reference.
		/// Only IPagedData requests are served; any other kind, or a null result, throws, and the
		/// catch logs the item and data name before rethrowing.
		/// </summary>
		ResultEntity ILazyLoadData.LoadLazyData(Pellarex.EstroAF.Core.ILazyData lazyData)
		{
			try
			{
				ResultEntity resultEntity = new ResultEntity();

				Pellarex.EstroAF.Core.IPagedData lazyTempTable = lazyData as Pellarex.EstroAF.Core.IPagedData;
				if (lazyTempTable != null)
				{
					AbstractPagedData newTempTable = OnLoadLazyPagedData(lazyTempTable.Name);

					// The default OnLoadLazyPagedData returns null, so without an override every
					// request ends here.
					if (newTempTable == null)
					{
						throw new Exception("Il dato ritornato da OnLoadLazyPagedData non può essere nullo");
					}

					resultEntity.Data.Add(newTempTable);

					return resultEntity;
				}
				else
				{
					throw new NotSupportedException();
				}
			}
			catch (Exception ex)
			{
				ex.AddInfo("ItemName", this.mItemName);
				ex.AddInfo("lazyData", lazyData == null ? "lazyData null" : lazyData is Pellarex.EstroAF.Core.IPagedData ? ((Pellarex.EstroAF.Core.IPagedData)lazyData).Name : "");
				AppConfig.SaveServerError("DataViewEngineBase", "OnLoadLazyTempTable", ex);

				throw;
			}
		}

		ResultEntity ILazyLoadData.LoadLazyData1N(Pellarex.EstroAF.Core.ILazyData1N lazyData1N)
		{
			try
			{
				ResultEntity resultEntity = new ResultEntity();

				// Unlike LoadLazyData, this tests for the AbstractPagedData1N class rather than an
				// interface.
				AbstractPagedData1N lazyTempTable = lazyData1N as AbstractPagedData1N;
				if (lazyTempTable != null)
				{
					AbstractPagedData1N newTempTable = OnLoadLazyPagedData1N(lazyTempTable.Name);

					if (newTempTable == null)
					{
						throw new Exception("Il dato ritornato da OnLoadLazyPagedData1N non può essere nullo");
					}

					resultEntity.Data.Add(newTempTable);

					return resultEntity;
				}
				else
				{
					throw new NotSupportedException();
				}
			}
			catch (Exception ex)
			{
				ex.AddInfo("ItemName", this.mItemName);
				// Both handlers log under the same method label, OnLoadLazyTempTable.
				ex.AddInfo("tempTable", lazyData1N == null ? "lazyData1N null" : lazyData1N is Pellarex.EstroAF.Core.IPagedData1N ? ((Pellarex.EstroAF.Core.IPagedData1N)lazyData1N).Name : "");
				AppConfig.SaveServerError("DataViewEngineBase", "OnLoadLazyTempTable", ex);

				throw;
			}
		}

		/// <summary>
		/// Override to return the named paged data; returning null makes LoadLazyData throw.
		/// </summary>
		protected virtual AbstractPagedData OnLoadLazyPagedData(String name)
		{
			return null;
		}

		protected virtual AbstractPagedData1N OnLoadLazyPagedData1N(String name)
		{
			return null;
		}
	}
}
