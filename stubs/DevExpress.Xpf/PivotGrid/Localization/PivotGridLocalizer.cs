// Stand-in for the DevExpress pivot grid localization (assembly DevExpress.PivotGrid.Core,
// namespace DevExpress.XtraPivotGrid.Localization), which no package registry serves. Only the
// members the project calls are here, written from those calls.

namespace DevExpress.XtraPivotGrid.Localization
{
    /// <summary>
    /// Supplies the pivot grid's interface strings. Active is the localizer every grid uses;
    /// a derived class overrides GetLocalizedString to translate.
    /// </summary>
    public class PivotGridLocalizer
    {
        private static PivotGridLocalizer sActive = new PivotGridLocalizer();

        public static PivotGridLocalizer Active
        {
            get { return sActive; }
            set { sActive = value ?? new PivotGridLocalizer(); }
        }

        /// <summary>
        /// The base strings are the id names themselves.
        /// </summary>
        public virtual string GetLocalizedString(PivotGridStringId id)
        {
            return id.ToString();
        }
    }
}
