/*
 * Adjusts this modal window's movement details grid to the item it shows, in answer to UI commands
 * routed to OnUICommandExecute. A CodiciVariantiArticolo taken from ClientParam supplies the
 * variant category codes that retitle the five variant columns. When VisualizzaUnitaMisura is set,
 * it also supplies the units appended to the six quantity headers. CreateAttributi builds
 * attribute columns through DettagliMovimentazioneColumnsFactory, and all other keys fall through
 * to the base window.
 */
namespace Pellarex.Common
{
    using System.Linq;
    using Pellarex.EstroAF.CommandPattern;
    using Pellarex.EstroAF.WPF;

    /// <summary>
    /// Interaction logic for DettagliMovimentazioneAvanzamentoFasi.xaml.
    /// </summary>
    public partial class DettagliMovimentazioneAvanzamentoFasi : WindowModalBase
    {
        /// <summary>Initializes a new instance of the <see cref="DettagliMovimentazioneAvanzamentoFasi"/> class.</summary>
        public DettagliMovimentazioneAvanzamentoFasi()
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
            // The as cast gives null for a missing or differently typed ClientParam. It is
            // evaluated for every command even though only SetLabelVarianti uses it.
            CodiciVariantiArticolo codiciVariantiArticolo = ClientParam as CodiciVariantiArticolo;
            if (command.Key == "SetLabelVarianti")
            {
                // A null cast result leaves every header as defined in XAML, but the command is
                // still flagged processed.
                if (codiciVariantiArticolo != null)
                {
                    // Only a non-empty code replaces a description. If no column has Property
                    // Variante1, First throws InvalidOperationException, and each later lookup
                    // behaves the same way.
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

                    // Each of the six quantity columns must exist, or First throws. Columns
                    // without the Base suffix use CodUnMis and the Base ones use CodUnMisBase.
                    if (codiciVariantiArticolo.VisualizzaUnitaMisura)
                    {
                        var c = grid.Columns.First(a => a.Property == "QtaGiacenza");
                        // For example, a Description of Giacenza with CodUnMis PZ becomes Giacenza
                        // (PZ), and CharNumber goes from 12 to 15 on the next line.
                        c.Description = c.Description + $" ({codiciVariantiArticolo.CodUnMis})";
                        // The width grows by 3 on every run, as the suffix does, so running
                        // SetLabelVarianti twice on one grid repeats both changes.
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

                // Returning here keeps SetLabelVarianti out of the base handler, whatever the
                // outcome of the cast.
                command.Processed = true;
                return null;
            }
            else if (command.Key == "CreateAttributi")
            {
                // The factory receives ClientParam uncast along with the grid. The window does
                // nothing else for this key apart from setting Processed.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, ClientParam, grid, false, true);
                command.Processed = true;
                return null;
            }

            // Keys not matched above are handled by WindowModalBase.
            return base.OnUICommandExecute(command);
        }
    }
}
