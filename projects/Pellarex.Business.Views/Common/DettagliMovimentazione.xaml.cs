/*
 * Shapes the movement details grid of this modal window for the item being shown, driven by UI
 * commands that reach OnUICommandExecute. The item's variant data arrives through ClientParam as a
 * CodiciVariantiArticolo. SetLabelVarianti renames the five variant columns after the item's
 * variant category codes and can add units of measure to the six quantity headers. CreateAttributi
 * passes the grid and ClientParam to DettagliMovimentazioneColumnsFactory, and every other key
 * goes to the base window.
 */
namespace Pellarex.Common
{
    using System.Linq;
    using Pellarex.EstroAF.CommandPattern;
    using Pellarex.EstroAF.WPF;

    /// <summary>
    /// Interaction logic for DettagliMovimentazione.xaml.
    /// </summary>
    public partial class DettagliMovimentazione : WindowModalBase
    {
        /// <summary>Initializes a new instance of the <see cref="DettagliMovimentazione"/> class.</summary>
        public DettagliMovimentazione()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the commands that label the variant columns and create the attribute columns.
        /// </summary>
        /// <param name="command">UI Command.</param>
        /// <returns>The returned value</returns>
        protected override object OnUICommandExecute(IUICommand command)
        {
            // The as cast yields null when ClientParam is missing or of another type. It runs
            // before the key check, so it runs for every command, though only SetLabelVarianti
            // reads the result.
            CodiciVariantiArticolo codiciVariantiArticolo = ClientParam as CodiciVariantiArticolo;
            if (command.Key == "SetLabelVarianti")
            {
                // Without variant data the grid keeps its XAML headers, yet the command is still
                // flagged processed below.
                if (codiciVariantiArticolo != null)
                {
                    // A null or empty category code leaves that column's existing description.
                    // First throws InvalidOperationException if the grid has no column bound to
                    // Variante1, and the same holds for every lookup below.
                    if (!string.IsNullOrEmpty(codiciVariantiArticolo.CodiceCategoriaVariante1))
                    {
                        grid.Columns.First(a => a.Property == "Variante1").Description = codiciVariantiArticolo.CodiceCategoriaVariante1;
                    }

                    if (!string.IsNullOrEmpty(codiciVariantiArticolo.CodiceCategoriaVariante2))
                    {
                        grid.Columns.First(a => a.Property == "Variante2").Description = codiciVariantiArticolo.CodiceCategoriaVariante2;
                    }

                    if (!string.IsNullOrEmpty(codiciVariantiArticolo.CodiceCategoriaVariante3))
                    {
                        grid.Columns.First(a => a.Property == "Variante3").Description = codiciVariantiArticolo.CodiceCategoriaVariante3;
                    }

                    if (!string.IsNullOrEmpty(codiciVariantiArticolo.CodiceCategoriaVariante4))
                    {
                        grid.Columns.First(a => a.Property == "Variante4").Description = codiciVariantiArticolo.CodiceCategoriaVariante4;
                    }

                    if (!string.IsNullOrEmpty(codiciVariantiArticolo.CodiceCategoriaVariante5))
                    {
                        grid.Columns.First(a => a.Property == "Variante5").Description = codiciVariantiArticolo.CodiceCategoriaVariante5;
                    }

                    // Plain quantity columns get CodUnMis in parentheses and the Base columns get
                    // CodUnMisBase. For example, with CodUnMis KG a description Giacenza becomes
                    // Giacenza (KG) and CharNumber 10 becomes 13.
                    if (codiciVariantiArticolo.VisualizzaUnitaMisura)
                    {
                        var c = grid.Columns.First(a => a.Property == "QtaGiacenza");
                        // The suffix is appended rather than assigned, so a second
                        // SetLabelVarianti on the same grid adds a second suffix and widens the
                        // column by another 3.
                        c.Description = c.Description + $" ({codiciVariantiArticolo.CodUnMis})";
                        c.CharNumber = c.CharNumber + 3;
                        var c1 = grid.Columns.First(a => a.Property == "QtaGiacenzaBase");
                        c1.Description = c1.Description + $" ({codiciVariantiArticolo.CodUnMisBase})";
                        c1.CharNumber = c1.CharNumber + 3;
                        var c2 = grid.Columns.First(a => a.Property == "QtaPresuntoDisponibile");
                        c2.Description = c2.Description + $" ({codiciVariantiArticolo.CodUnMis})";
                        c2.CharNumber = c2.CharNumber + 3;
                        var c3 = grid.Columns.First(a => a.Property == "QtaPresuntoDisponibileBase");
                        c3.Description = c3.Description + $" ({codiciVariantiArticolo.CodUnMisBase})";
                        c3.CharNumber = c3.CharNumber + 3;
                        var c4 = grid.Columns.First(a => a.Property == "QtaVendibile");
                        c4.Description = c4.Description + $" ({codiciVariantiArticolo.CodUnMis})";
                        c4.CharNumber = c4.CharNumber + 3;
                        var c5 = grid.Columns.First(a => a.Property == "QtaVendibileBase");
                        c5.Description = c5.Description + $" ({codiciVariantiArticolo.CodUnMisBase})";
                        c5.CharNumber = c5.CharNumber + 3;
                    }
                }

                // The early return keeps this key out of base.OnUICommandExecute, and the command
                // is flagged Processed whether or not any column changed.
                command.Processed = true;
                return null;
            }
            else if (command.Key == "CreateAttributi")
            {
                // Column creation is left to the factory, with ClientParam passed uncast so it
                // receives whatever object the window was given. This window only sets the
                // Processed flag.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, ClientParam, grid, false, true);
                command.Processed = true;
                return null;
            }

            // Any key other than the two handled above is left to WindowModalBase.
            return base.OnUICommandExecute(command);
        }
    }
}
