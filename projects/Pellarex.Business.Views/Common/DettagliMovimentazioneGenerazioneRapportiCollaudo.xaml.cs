/*
 * Handles UI commands for a modal window with a single grid named grid, and passes unknown keys to
 * WindowModalBase. "SetLabelVarianti" renames the five variant columns from a
 * CodiciVariantiArticolo in ClientParam. It adds no unit suffixes. "CreateAttributi" delegates
 * column creation to DettagliMovimentazioneColumnsFactory.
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
    /// Interaction logic for DettagliMovimentazioneGenerazioneRapportiCollaudo.xaml
    /// </summary>
    public partial class DettagliMovimentazioneGenerazioneRapportiCollaudo : WindowModalBase
    {

        public DettagliMovimentazioneGenerazioneRapportiCollaudo()
        {
            InitializeComponent();
        }
        protected override object OnUICommandExecute(Pellarex.EstroAF.CommandPattern.IUICommand command)
        {
            if (command.Key == "SetLabelVarianti")
            {
                // If ClientParam is null or not a CodiciVariantiArticolo, no label changes. The
                // command is still marked processed below.
                var param = ClientParam as CodiciVariantiArticolo;
                if (param != null)
                {
                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante1))
                    {
                        // Runs only for a non-empty code. First throws if grid defines no column
                        // with Property "Variante1", and the same holds for each later VarianteN.
                        grid.Columns.First(a => a.Property == "Variante1").Description = param.CodiceCategoriaVariante1;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante2))
                    {
                        grid.Columns.First(a => a.Property == "Variante2").Description = param.CodiceCategoriaVariante2;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante3))
                    {
                        grid.Columns.First(a => a.Property == "Variante3").Description = param.CodiceCategoriaVariante3;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante4))
                    {
                        grid.Columns.First(a => a.Property == "Variante4").Description = param.CodiceCategoriaVariante4;
                    }

                    if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante5))
                    {
                        grid.Columns.First(a => a.Property == "Variante5").Description = param.CodiceCategoriaVariante5;
                    }
                }

                command.Processed = true;
                return null;
            }

            if (command.Key == "CreateAttributi")
            {
                // Same factory call and flags as the other window variants, applied to the single
                // grid.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, ClientParam, grid, false, true);
                command.Processed = true;
                return null;
            }

            // Keys other than the two handled ones go to the base class.
            return base.OnUICommandExecute(command);
        }

    }


}
