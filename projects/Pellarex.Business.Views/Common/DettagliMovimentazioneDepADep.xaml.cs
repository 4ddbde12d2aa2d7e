/*
 * Handles two UI commands for a modal window with two grids, gridScarico and gridCarico, and
 * passes every other command to WindowModalBase. "SetLabelVarianti" reads a CodiciVariantiArticolo
 * from ClientParam and renames the five variant columns on both grids. When VisualizzaUnitaMisura
 * is set, it also appends unit codes to six quantity columns, on gridScarico only.
 * "CreateAttributi" hands gridScarico to DettagliMovimentazioneColumnsFactory. Both handlers
 * change the existing column objects in place, so the columns named here must already be defined
 * on the grids.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;

using Pellarex.EstroAF.WPF;

namespace Pellarex.Common
{
    /// <summary>
    /// Interaction logic for DettagliMovimentazioneDepADep.xaml
    /// </summary>
    public partial class DettagliMovimentazioneDepADep : WindowModalBase
    {

        public DettagliMovimentazioneDepADep()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Matches command.Key by exact string comparison. A handled key sets Processed and returns
        /// null, and the base class never sees it.
        /// </summary>
        protected override object OnUICommandExecute(Pellarex.EstroAF.CommandPattern.IUICommand command)
        {
            if (command.Key == "SetLabelVarianti")
            {
                // A ClientParam that is null or of another type makes the cast yield null. The
                // branch is then skipped, but the command is still marked processed, so the grids
                // keep their defined labels.
                var param = ClientParam as CodiciVariantiArticolo;
                if (param != null)
                {
                    // A null or empty variant code leaves that column's existing description
                    // unchanged. It is not blanked.
                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante1))
                    {
                        // Enumerable.First throws InvalidOperationException if no column has this
                        // Property. Both grids must therefore define every VarianteN column this
                        // branch reaches.
                        gridScarico.Columns.First(a => a.Property == "Variante1").Description = param.CodiceCategoriaVariante1;
                        gridCarico.Columns.First(a => a.Property == "Variante1").Description = param.CodiceCategoriaVariante1;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante2))
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante2").Description = param.CodiceCategoriaVariante2;
                        gridCarico.Columns.First(a => a.Property == "Variante2").Description = param.CodiceCategoriaVariante2;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante3))
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante3").Description = param.CodiceCategoriaVariante3;
                        gridCarico.Columns.First(a => a.Property == "Variante3").Description = param.CodiceCategoriaVariante3;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante4))
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante4").Description = param.CodiceCategoriaVariante4;
                        gridCarico.Columns.First(a => a.Property == "Variante4").Description = param.CodiceCategoriaVariante4;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante5))
                    {
                        gridScarico.Columns.First(a => a.Property == "Variante5").Description = param.CodiceCategoriaVariante5;
                        gridCarico.Columns.First(a => a.Property == "Variante5").Description = param.CodiceCategoriaVariante5;
                    }

                    // Only gridScarico's quantity columns get unit suffixes. Columns without
                    // "Base" take CodUnMis and the "Base" columns take CodUnMisBase. gridCarico is
                    // left as it is.
                    if (param.VisualizzaUnitaMisura)
                    {
                        var col = gridScarico.Columns.First(a => a.Property == "QtaGiacenza");
                        // For example, with Description "Giacenza", CodUnMis "KG" and CharNumber
                        // 10, the result is "Giacenza (KG)" with CharNumber 13. Because the suffix
                        // is appended to the current text, running the command again adds a second
                        // suffix and another 3.
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMis);
                        col.CharNumber = col.CharNumber + 3;
                        col = gridScarico.Columns.First(a => a.Property == "QtaGiacenzaBase");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMisBase);
                        col.CharNumber = col.CharNumber + 3;

                        col = gridScarico.Columns.First(a => a.Property == "QtaPresuntoDisponibile");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMis);
                        col.CharNumber = col.CharNumber + 3;
                        col = gridScarico.Columns.First(a => a.Property == "QtaPresuntoDisponibileBase");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMisBase);
                        col.CharNumber = col.CharNumber + 3;

                        col = gridScarico.Columns.First(a => a.Property == "QtaVendibile");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMis);
                        col.CharNumber = col.CharNumber + 3;
                        col = gridScarico.Columns.First(a => a.Property == "QtaVendibileBase");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMisBase);
                        col.CharNumber = col.CharNumber + 3;
                    }
                }

                // Set even when the cast failed, so the base class never receives
                // "SetLabelVarianti".
                command.Processed = true;
                return null;
            }

            if (command.Key == "CreateAttributi")
            {
                // Passes the command key and ClientParam unchanged, with the flags false and true.
                // gridCarico is not passed.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, ClientParam, gridScarico, false, true);
                command.Processed = true;
                return null;
            }

            // Any key other than the two above falls through to WindowModalBase.
            return base.OnUICommandExecute(command);
        }

    }


}
