/*
 * A screen script writes properties through the ControlDescriptorWrapper that a UIManagerBase
 * returns for a control name. A new descriptor then takes them over with
 * ReconciliateScriptPropertyWith on the manager's matching property. The tests check which values
 * carry over, that PropertyChanged fires for them, and that a second reconcile finds nothing left.
 * They also check that hidden values set by a script replace a combo's own.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.VBScript;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>What a screen script sets on a manager's control descriptor, and how the window's own descriptor takes it over (ReconciliateScriptPropertyWith).</summary>
    public class ControlDescriptorTests
    {
        /// <summary>
        /// The lower-case names passed to GetScriptControl, codice and stato, reach these
        /// properties, as the reconcile results show.
        /// </summary>
        private class ArticoliUIManager : UIManagerBase
        {
            public TextControlDescriptor Codice { get; set; }
            public ControlDescriptor Stato { get; set; }
        }

        [Fact]
        public void Read_only_and_script_properties_set_by_a_script_pass_once_to_the_descriptor_that_replaces_it()
        {
            using (var manager = new ArticoliUIManager())
            {
                ControlDescriptorWrapper script = manager.GetScriptControl("codice");
                script.IsReadOnly = true;
                script.Description = "Codice articolo";
                script.IsVisible = false;
                script.ViewName = "Articoli";
                script.ForeColor = null;

                var code = new CodeControlDescriptor();
                var raised = new List<string>();
                code.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
                code.ReconciliateScriptPropertyWith(manager.Codice);

                Assert.True(code.IsReadOnly);
                Assert.Equal("Codice articolo", code.Description);
                // Description can also be read under the key Script@ColumnDescription, while an
                // unknown Script@ key gives null.
                Assert.Equal("Codice articolo", code.Get("Script@ColumnDescription"));
                Assert.False(code.IsVisible);
                Assert.Equal("Articoli", code.ViewName);
                Assert.Null(code.ForeColor);
                Assert.Null(code.Get("Script@Sconosciuta"));
                // Superset only demands these four names among those raised; other notifications
                // may fire as well.
                Assert.Superset(new HashSet<string> { "IsReadOnly", "Script@Description", "Script@IsVisible", "ViewName" }, new HashSet<string>(raised));

                // A second descriptor reconciled against the same manager property gets only
                // defaults, ViewName being an empty string. The script values are handed over
                // once.
                var again = new CodeControlDescriptor();
                again.ReconciliateScriptPropertyWith(manager.Codice);
                Assert.False(again.IsReadOnly);
                Assert.Null(again.Description);
                Assert.True(again.IsVisible);
                Assert.Equal("", again.ViewName);
            }
        }

        [Fact]
        public void Hidden_values_a_script_sets_before_the_combo_exists_replace_the_combos_own()
        {
            using (var manager = new ArticoliUIManager())
            {
                ControlDescriptorWrapper script = manager.GetScriptControl("stato");
                script.HiddenValues.Add("2");
                script.HiddenValues.Add("3");

                var combo = new ComboControlDescriptor();
                combo.HiddenValues.Add("9");
                // The script's list replaces the combo's own 9 instead of being merged with it.
                combo.ReconciliateScriptPropertyWith(manager.Stato);

                Assert.Equal(new[] { "2", "3" }, combo.HiddenValues.ToArray());
                // A wrapper built over the combo returns the combo's own HiddenValues instance, so
                // a script writing after the combo exists changes that list directly.
                Assert.Same(combo.HiddenValues, new ControlDescriptorWrapper(combo, ScriptControlDescriptorType.ESComboBox, manager).HiddenValues);
            }
        }
    }
}
