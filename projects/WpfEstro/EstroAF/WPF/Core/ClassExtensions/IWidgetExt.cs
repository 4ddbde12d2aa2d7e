using System.Collections.Concurrent;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core.ClassExtensions
{
    public static class IWidgetExt
    {
        /// <summary>
        /// Makes the widget follow the given item: each item keeps its own widget entity per
        /// widget name in WidgetCacheList, so the widget shows the state it had for that item. An
        /// item seen for the first time gets a new entity, created suspended and cached.
        /// </summary>
        public static void UpdateWidget(this IWidget widget, IWidgetUsableEntity entity)
        {
            IUIWidgetController controller = widget.ModelView;
            if (controller == null || controller.Config == null)
                return;

            if (entity.WidgetCacheList == null)
            {
                entity.WidgetCacheList = new ConcurrentDictionary<string, AbstractBindableEntity>();
            }

            AbstractBindableEntity cached;
            if (entity.WidgetCacheList.TryGetValue(controller.Config.Name, out cached))
            {
                controller.SetEntity(cached as AbstractWidgetEntity);
            }
            else
            {
                AbstractWidgetEntity modelView = TypeHelper.Create(controller.Config.EntityQualifiedName) as AbstractWidgetEntity;
                modelView.IsSuspended = true;
                controller.SetEntity(modelView);
                entity.WidgetCacheList[controller.Config.Name] = modelView;
            }
        }
    }
}
