/*
 * Adapts the column headers of a modal window with two grids, gridScarico and gridCarico, to the
 * article whose variant and unit codes arrive in ClientParam. For "SetLabelVarianti", up to five
 * variant columns in both grids are renamed with the category codes. If unit display is enabled,
 * unit codes are also appended to six quantity headers of gridScarico only. "CreateAttributi"
 * hands column creation for gridScarico to DettagliMovimentazioneColumnsFactory. Either handled
 * key marks the command Processed and returns null, and every other key goes to the base window.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.Common
{
    /// <summary>
    /// Logica di interazione per DettagliMovimentazioneSostituzione.xaml
    /// </summary>
    public partial class DettagliMovimentazioneSostituzione : WindowModalBase
    {
        public DettagliMovimentazioneSostituzione()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dispatches on command.Key, which must match one of the two keys exactly.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command)
        {
            if (command.Key == "SetLabelVarianti")
            {
                // If ClientParam is of any other type the cast yields null: nothing is relabeled,
                // but the command is still reported as processed.
                var codicivariantiarticolo = ClientParam as CodiciVariantiArticolo;
                if (codicivariantiarticolo != null)
                {
                    // A header is replaced only when its category code is non-empty; a null or
                    // empty code leaves the header defined by the grid. Enumerable.First throws
                    // InvalidOperationException if either grid has no column with that Property.
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante1))
                    { 
                        gridScarico.Columns.First(a => a.Property == "Variante1").Description = codicivariantiarticolo.CodiceCategoriaVariante1;
                        gridCarico.Columns.First(a => a.Property == "Variante1").Description   = codicivariantiarticolo.CodiceCategoriaVariante1;
                    }
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante2))
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante2").Description = codicivariantiarticolo.CodiceCategoriaVariante2;
                        gridCarico.Columns.First(a => a.Property == "Variante2").Description   = codicivariantiarticolo.CodiceCategoriaVariante2;
                    }
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante3)) 
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante3").Description = codicivariantiarticolo.CodiceCategoriaVariante3;
                        gridCarico.Columns.First(a => a.Property == "Variante3").Description   = codicivariantiarticolo.CodiceCategoriaVariante3;
                    }
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante4)) 
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante4").Description = codicivariantiarticolo.CodiceCategoriaVariante4;
                        gridCarico.Columns.First(a => a.Property == "Variante4").Description   = codicivariantiarticolo.CodiceCategoriaVariante4;
                    }
                    if (!string.IsNullOrEmpty(codicivariantiarticolo.CodiceCategoriaVariante5)) 
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante5").Description = codicivariantiarticolo.CodiceCategoriaVariante5;
                        gridCarico.Columns.First(a => a.Property == "Variante5").Description   = codicivariantiarticolo.CodiceCategoriaVariante5;
                    }

                    // The three plain quantity columns get CodUnMis and their Base counterparts
                    // get CodUnMisBase; for example, a unit code "PZ" turns a header "X" into "X
                    // (PZ)". gridCarico is not touched here.
                    if (codicivariantiarticolo.VisualizzaUnitaMisura)
                    {
                        //Aggiungo al nome della colonna codice unità di misura
                        var c = gridScarico.Columns.First(a => a.Property == "QtaGiacenza");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMis);
                        // The 3 extra characters cover the space and the two parentheses; the
                        // width does not grow with the length of the unit code itself.
                        c.CharNumber += 3;
                        c = gridScarico.Columns.First(a => a.Property == "QtaGiacenzaBase");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMisBase);
                        c.CharNumber += 3;
                        c = gridScarico.Columns.First(a => a.Property == "QtaPresuntoDisponibile");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMis);
                        c.CharNumber += 3;
                        c = gridScarico.Columns.First(a => a.Property == "QtaPresuntoDisponibileBase");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMisBase);
                        c.CharNumber += 3;
                        c = gridScarico.Columns.First(a => a.Property == "QtaVendibile");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMis);
                        c.CharNumber += 3;
                        c = gridScarico.Columns.First(a => a.Property == "QtaVendibileBase");
                        c.Description += string.Format(" ({0})", codicivariantiarticolo.CodUnMisBase);
                        c.CharNumber += 3;
                    }
                }
                // Marked processed in both outcomes of the type check, so the base class never
                // receives this key.
                command.Processed = true;
                return null;
            }
            else if (command.Key == "CreateAttributi")
            {
                // Passes ClientParam uncast together with the key; the last flag is true here,
                // while DisponibilitaDettagliScaricoMultiplo passes false.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, ClientParam, gridScarico, false, true);
                command.Processed = true;
                return null;
            }

            // Any key other than the two above gets the default handling of WindowModalBase.
            return base.OnUICommandExecute(command);
        }
    }
}
