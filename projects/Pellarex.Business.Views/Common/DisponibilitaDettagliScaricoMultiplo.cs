/*
 * Does the same column setup as DettagliMovimentazioneSostituzione, but on a modal window with a
 * single grid named grid. "SetLabelVarianti" renames up to five variant columns with the category
 * codes from ClientParam. When unit display is on, it also appends unit codes to six quantity
 * headers. "CreateAttributi" first sets NoControlDescriptorESCode on the cast parameter and then
 * lets DettagliMovimentazioneColumnsFactory build the columns. Unhandled keys go to the base
 * window.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Logica di interazione per DisponibilitaDettagliScaricoMultiplo.xaml
    /// </summary>
    public partial class DisponibilitaDettagliScaricoMultiplo : WindowModalBase
    {
        public DisponibilitaDettagliScaricoMultiplo()
        {
            InitializeComponent();
        }

        protected override object OnUICommandExecute(IUICommand command)
        {
            // The cast runs before any key check, so it happens for every command, and it yields
            // null when ClientParam is not a CodiciVariantiArticolo.
            CodiciVariantiArticolo codicivariantiarticolo = ClientParam as CodiciVariantiArticolo;
            if (command.Key == "SetLabelVarianti")
            {
                // With a null parameter no header changes, yet the command is still reported as
                // processed.
                if (codicivariantiarticolo != null)
                {
                    // Only non-empty codes replace a header; First throws
                    // InvalidOperationException if grid lacks the named column.
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante1))
                        grid.Columns.First(a => a.Property == "Variante1").Description = codicivariantiarticolo.CodiceCategoriaVariante1;
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante2))
                        grid.Columns.First(a => a.Property == "Variante2").Description = codicivariantiarticolo.CodiceCategoriaVariante2;
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante3))
                        grid.Columns.First(a => a.Property == "Variante3").Description = codicivariantiarticolo.CodiceCategoriaVariante3;
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante4))
                        grid.Columns.First(a => a.Property == "Variante4").Description = codicivariantiarticolo.CodiceCategoriaVariante4;
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante5))
                        grid.Columns.First(a => a.Property == "Variante5").Description = codicivariantiarticolo.CodiceCategoriaVariante5;
                    // CodUnMis goes on QtaGiacenza, QtaPresuntoDisponibile and QtaVendibile, and
                    // CodUnMisBase on their Base columns.
                    if (codicivariantiarticolo.VisualizzaUnitaMisura)
                    {
                        //Aggiungo al nome della colonna codice unità di misura
                        var c = grid.Columns.First(a => a.Property == "QtaGiacenza");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMis);
                        // Widened by 3 characters for the space and the two parentheses around the
                        // unit code.
                        c.CharNumber += 3;
                        c = grid.Columns.First(a => a.Property == "QtaGiacenzaBase");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMisBase);
                        c.CharNumber += 3;
                        c = grid.Columns.First(a => a.Property == "QtaPresuntoDisponibile");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMis);
                        c.CharNumber += 3;
                        c = grid.Columns.First(a => a.Property == "QtaPresuntoDisponibileBase");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMisBase);
                        c.CharNumber += 3;
                        c = grid.Columns.First(a => a.Property == "QtaVendibile");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMis);
                        c.CharNumber += 3;
                        c = grid.Columns.First(a => a.Property == "QtaVendibileBase");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMisBase);
                        c.CharNumber += 3;
                    }
                }
                command.Processed = true;
                return null;
            }
            else if (command.Key == "CreateAttributi")
            {
                // This branch requires ClientParam to be a CodiciVariantiArticolo, because the
                // flag is written through the cast result before the factory reads the same
                // object.
                codicivariantiarticolo.NoControlDescriptorESCode = true;
                // Both boolean flags are false here, whereas DettagliMovimentazioneSostituzione
                // passes true as the last one.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, codicivariantiarticolo, grid, false, false);
                command.Processed = true;
                return null;
            }

            // Any other key falls through to WindowModalBase.
            return base.OnUICommandExecute(command);
        }
    }
}
