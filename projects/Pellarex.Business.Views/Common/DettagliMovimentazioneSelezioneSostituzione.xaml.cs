/*
 * Handles the "SetLabelVarianti" UI command for a modal window whose grid is SostituzioneDettagli,
 * and sends every other key, including "CreateAttributi", to WindowModalBase. The handler reads a
 * CodiciVariantiArticolo from ClientParam and replaces the headers of the five variant columns
 * with any non-empty category codes. When VisualizzaUnitaMisura is true, it appends unit codes to
 * six quantity columns in place.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;

namespace Pellarex.Common
{
    /// <summary>
    /// Interaction logic for DettagliMovimentazioneSelezioneSostituzione.xaml
    /// </summary>
    public partial class DettagliMovimentazioneSelezioneSostituzione : Pellarex.EstroAF.WPF.WindowModalBase
    {

        public DettagliMovimentazioneSelezioneSostituzione()
        {
            InitializeComponent();
        }

        protected override object OnUICommandExecute(Pellarex.EstroAF.CommandPattern.IUICommand command)
        {
            if (command.Key == "SetLabelVarianti")
            {
                // A missing or differently typed ClientParam makes the cast give null. All
                // relabelling is then skipped, but the command still counts as processed.
                var param = ClientParam as CodiciVariantiArticolo;
                if (param != null)
                {
                    // An empty or null code keeps the column's current description.
                    // Enumerable.First throws InvalidOperationException if SostituzioneDettagli
                    // lacks a column with Property "Variante1", and the same holds for each later
                    // VarianteN.
                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante1))
                    {
                        SostituzioneDettagli.Columns.First(a => a.Property == "Variante1").Description = param.CodiceCategoriaVariante1;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante2))
                    {
                        SostituzioneDettagli.Columns.First(a => a.Property == "Variante2").Description = param.CodiceCategoriaVariante2;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante3))
                    {
                        SostituzioneDettagli.Columns.First(a => a.Property == "Variante3").Description = param.CodiceCategoriaVariante3;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante4))
                    {
                        SostituzioneDettagli.Columns.First(a => a.Property == "Variante4").Description = param.CodiceCategoriaVariante4;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante5))
                    {
                        SostituzioneDettagli.Columns.First(a => a.Property == "Variante5").Description = param.CodiceCategoriaVariante5;
                    }

                    // The three plain quantity columns get CodUnMis, and their "Base" counterparts
                    // get CodUnMisBase. Each lookup uses First, so all six columns must exist when
                    // this flag is set.
                    if (param.VisualizzaUnitaMisura)
                    {
                        var col = SostituzioneDettagli.Columns.First(a => a.Property == "QtaGiacenza");
                        // For example, Description "Vendibile" with CodUnMis "PZ" and CharNumber 8
                        // becomes "Vendibile (PZ)" with CharNumber 11. The text is appended to the
                        // current value, so a repeated command stacks suffixes and adds another 3
                        // each time.
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMis);
                        col.CharNumber = col.CharNumber + 3;
                        col = SostituzioneDettagli.Columns.First(a => a.Property == "QtaGiacenzaBase");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMisBase);
                        col.CharNumber = col.CharNumber + 3;

                        col = SostituzioneDettagli.Columns.First(a => a.Property == "QtaPresuntoDisponibile");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMis);
                        col.CharNumber = col.CharNumber + 3;
                        col = SostituzioneDettagli.Columns.First(a => a.Property == "QtaPresuntoDisponibileBase");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMisBase);
                        col.CharNumber = col.CharNumber + 3;

                        col = SostituzioneDettagli.Columns.First(a => a.Property == "QtaVendibile");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMis);
                        col.CharNumber = col.CharNumber + 3;
                        col = SostituzioneDettagli.Columns.First(a => a.Property == "QtaVendibileBase");
                        col.Description = col.Description + string.Format(" ({0})", param.CodUnMisBase);
                        col.CharNumber = col.CharNumber + 3;
                    }
                }

                // Marks the command handled whether or not any column changed, so the base class
                // does not process "SetLabelVarianti".
                command.Processed = true;
                return null;
            }

            // Unrecognised keys are delegated to WindowModalBase.
            return base.OnUICommandExecute(command);
        }
    }


}
