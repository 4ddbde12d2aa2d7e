using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// One page of the ribbon's application menu. ID is the RibbonApplicationMenuItems flag the
    /// window looks the page up by; AssemblyQualifiedName names the UIElement type that
    /// ApplicationMenuLayer creates on first selection and keeps in UIInstance.
    /// </summary>
    public class ApplicationMenuItem
    {
        public int ID { get; set; }

        public string Description { get; set; }

        public string AssemblyQualifiedName { get; set; }

        public bool IsSelected { get; set; }

        public UIElement UIInstance { get; set; }

        public IUIApplicationMenuContent UIApplicationMenuContent
        {
            get { return UIInstance as IUIApplicationMenuContent; }
        }
    }
}
