/*
 * Runs a modal item's entity lifecycle. Each public Execute method forwards to a protected virtual
 * hook that subclasses override. Read and ReadFromTemplate both create the entity from
 * MenuItemInfo.EntityQualifiedName, or use AutoModalEntity when that name is empty. The entity is
 * then kept in mEntity. Config must be set before Read, because InitEntity reads Config.Extension.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.Engines
{
	public class ModalEngineBase : PagedDataSupportBase
	{
		protected Pellarex.EstroAF.AbstractModalEntity mEntity;

		protected ModalEngineBase(String itemName)
			: base(itemName)
		{
		}

		internal ModalConfig Config { get; set; }


		internal void SetEntity(Pellarex.EstroAF.AbstractModalEntity entity)
		{
			mEntity = entity;
		}

		public void ExecuteCheckEntity(Pellarex.EstroAF.MessageList messageList)
		{
			CheckEntity(messageList);
		}

		protected virtual void CheckEntity(Pellarex.EstroAF.MessageList messageList)
		{

		}

		public Pellarex.EstroAF.ResultEntity ExecuteAction(String actionName)
		{
			return Action(actionName);
		}

		protected virtual Pellarex.EstroAF.ResultEntity Action(String actionName)
		{
			// The default returns null, so callers get null unless a subclass overrides it.
			return null;
		}

		public Pellarex.EstroAF.AbstractModalEntity ExecuteReadFromTemplate(String templateName)
		{
			return ReadFromTemplate(templateName);
		}

		protected virtual Pellarex.EstroAF.AbstractModalEntity ReadFromTemplate(String templateName)
		{
			// di prima cosa fa una load dell'entity passata nella menuItemInfo
			// che deriva da AbstractModalEntity
			Pellarex.EstroAF.AbstractModalEntity entity;
			if(! String.IsNullOrEmpty(MenuItemInfo.EntityQualifiedName))
				entity = Pellarex.EstroAF.Core.TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as Pellarex.EstroAF.AbstractModalEntity;
			else
				entity = new AutoModalEntity();
			Pellarex.EstroAF.Core.TemplateEngine engine = new Pellarex.EstroAF.Core.TemplateEngine();
			Pellarex.EstroAF.Core.TemplateEntity template = engine.Read(Pellarex.EstroAF.Core.TemplateType.Modal, mItemName, templateName);
			// If no template is found, the entity keeps its freshly created state. Unlike
			// InitEntity, this path does not apply extension definitions.
			if (template != null)
				((ITemplateEntity)entity).CopyFrom(template);

			SetEntity(entity);
			
			return entity;
		}

		public T ExecuteReadFromTemplate<T>(String templateName) where T : Pellarex.EstroAF.AbstractModalEntity
		{
			// A null result passes through the cast. Any other type that does not match T throws
			// InvalidCastException.
			return (T)ExecuteReadFromTemplate(templateName);
		}

		public Pellarex.EstroAF.AbstractModalEntity ExecuteRead(Pellarex.EstroAF.GenericParamEntity param)
		{
			return Read(param);
		}

		public T ExecuteRead<T>(Pellarex.EstroAF.GenericParamEntity param)
			where T : Pellarex.EstroAF.AbstractModalEntity
		{
			return (T)ExecuteRead(param);
		}

		protected virtual Pellarex.EstroAF.AbstractModalEntity Read(Pellarex.EstroAF.GenericParamEntity param)
		{
			// By default the param argument is ignored. Each call replaces mEntity with a new
			// instance.
			InitEntity();
			return mEntity;
		}

		private void InitEntity()
		{
			if (!String.IsNullOrEmpty(MenuItemInfo.EntityQualifiedName))
				mEntity = Pellarex.EstroAF.Core.TypeHelper.Create(MenuItemInfo.EntityQualifiedName) as Pellarex.EstroAF.AbstractModalEntity;
			else
				mEntity = new AutoModalEntity();

			// Extensions are applied only when definitions exist. The null check on mEntity skips
			// a failed `as` cast from TypeHelper.Create.
			if (Config.Extension.Definitions != null && Config.Extension.Definitions.Count > 0)
			{
				if (mEntity != null)
					((IEntityExtensions)mEntity).Create(Config.Extension.Definitions);
			}
		}

		protected CardEngineConfig GetCardEngineConfig(String itemName)
		{
			return Pellarex.EstroAF.AppConfig.GetCardEngineConfig(itemName);
		}
	}
}
