/*
 * Relabels the variant columns of this modal window's grid with the item's variant category codes
 * and hands attribute column creation to a factory, both in answer to UI commands.
 * SetLabelVarianti reads a CodiciVariantiArticolo from ClientParam and only renames columns,
 * leaving quantity headers as they are. CreateAttributi passes ClientParam and the grid to
 * DettagliMovimentazioneColumnsFactory, and any other key reaches the base window.
 */
namespace Pellarex.Common
{
    using System.Linq;
    using Pellarex.EstroAF.CommandPattern;
    using Pellarex.EstroAF.WPF;

    /// <summary>
    /// Interaction logic for DettagliMovimentazioneAnalisiFabbisogniProposta.xaml.
    /// </summary>
    public partial class DettagliMovimentazioneAnalisiFabbisogniProposta : WindowModalBase
    {
        /// <summary>Initializes a new instance of the <see cref="DettagliMovimentazioneAnalisiFabbisogniProposta"/> class.</summary>
        public DettagliMovimentazioneAnalisiFabbisogniProposta()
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
            if (command.Key == "SetLabelVarianti")
            {
                // The cast happens only inside this branch, so other commands never read
                // ClientParam here. A null result or a different type skips relabeling.
                CodiciVariantiArticolo codiciVariantiArticolo = ClientParam as CodiciVariantiArticolo;
                if (codiciVariantiArticolo != null)
                {
                    // A column keeps its XAML header when the code is null or empty. First throws
                    // if no column is bound to the named variant property, and the same holds for
                    // the four lookups that follow.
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
                }

                // The command is flagged processed even when nothing was renamed, and the return
                // keeps the key away from the base handler.
                command.Processed = true;
                return null;
            }
            else if (command.Key == "CreateAttributi")
            {
                // This is the same factory call as in the other movement detail windows, with
                // ClientParam passed uncast.
                DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, ClientParam, grid, false, true);
                command.Processed = true;
                return null;
            }

            // Unrecognised keys go to WindowModalBase.
            return base.OnUICommandExecute(command);
        }
    }
}
