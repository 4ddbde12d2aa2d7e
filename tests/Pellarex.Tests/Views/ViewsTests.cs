using DevExpress.XtraPivotGrid.Localization;
using Pellarex.Statistiche;
using Xunit;

namespace Pellarex.Tests.Views
{
    /// <summary>
    /// Rules of the views (Pellarex.Business.Views) whose classes use no WPF type, so they load under Mono: the
    /// views themselves derive from WPF windows and controls and can't be created there.
    /// </summary>
    public class ViewsTests
    {
        [Fact]
        public void The_analysis_pivot_shows_its_menus_in_italian_keeps_the_sort_placeholder_and_leaves_other_texts_to_the_grid()
        {
            PivotGridLocalizer previous = PivotGridLocalizer.Active;
            try
            {
                // As the analysis views (AnalisiDinamiche_Pivot ...) set it for every pivot grid of the process.
                PivotGridLocalizer.Active = new CustomDXPivotGridLocalizer();

                Assert.Equal("Ordina 'Importo' per questa Riga", string.Format(PivotGridLocalizer.Active.GetLocalizedString(PivotGridStringId.MenuSortRowsBySpecificValue), "Importo"));
                Assert.Equal("Trascina le Righe Qui", PivotGridLocalizer.Active.GetLocalizedString(PivotGridStringId.PopupRowHeaderText));
                Assert.Equal("Nascondi Pre-Filtri", PivotGridLocalizer.Active.GetLocalizedString(PivotGridStringId.MenuHideFilterEditorFilters));
                Assert.Equal(new PivotGridLocalizer().GetLocalizedString(PivotGridStringId.FldHeader_id), PivotGridLocalizer.Active.GetLocalizedString(PivotGridStringId.FldHeader_id));
            }
            finally
            {
                PivotGridLocalizer.Active = previous;
            }
        }
    }
}
