// Stand-in for DevExpress WPF themes (assembly DevExpress.Xpf.Core, namespace
// DevExpress.Xpf.Core), which no package registry serves. Only the members the project calls
// are here, written from those calls.

namespace DevExpress.Xpf.Core
{
    /// <summary>
    /// A named DevExpress theme. The project picks Office2019Black for its dark theme and
    /// Office2019Colorful otherwise.
    /// </summary>
    public class Theme
    {
        public static readonly Theme Office2019Black = new Theme("Office2019Black");
        public static readonly Theme Office2019Colorful = new Theme("Office2019Colorful");

        public Theme(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
