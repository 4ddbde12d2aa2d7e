/*
 * Handles commands for a modal window that shows item availability in a grid. Both handled
 * commands take their settings from ClientParam as a CodiciVariantiArticolo. "CreateAttributi"
 * builds the grid's columns through DettagliMovimentazioneColumnsFactory. "SetLabelVarianti"
 * relabels columns the grid must already contain. Each handled command is marked processed and
 * returns null, and any other key is passed to the base class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.Common
{
    /// <summary>
    /// Logica di interazione per DisponibilitaDettagli.xaml
    /// </summary>
    public partial class DisponibilitaDettagli : WindowModalBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        public DisponibilitaDettagli()

        {
            // Loads the XAML markup, which creates the grid field that the command handlers below
            // use.
            InitializeComponent();
        }
        /// <summary>
        /// Delegate i command ai quali sono interessato
        /// </summary>
        /// <param name="command">comando di cui devo proseguire l'esecuzione</param>
        /// <returns>esito dell'esecuzione del comando</returns>
        protected override object OnUICommandExecute(IUICommand command)
        {
            // Both cases set this from ClientParam, which the window receives from outside.
            CodiciVariantiArticolo param;

            // The command key selects the handler, and keys that match no case fall through to the
            // base implementation.
            switch (command.Key)
            {
                case "SetLabelVarianti":
                    // With the as cast, a ClientParam of another type gives null, and the null
                    // check below then skips all relabelling.
                    param = ClientParam as CodiciVariantiArticolo;
                    // Each First lookup below needs a column with exactly that Property name, and
                    // Enumerable.First throws if none exists.
                    if (param != null)
                    {
                        //Setto le label
                        if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante1))
                            grid.Columns.First(col => col.Property == "Variante1").Description = param.CodiceCategoriaVariante1;
                        // An empty or null category code leaves that variant column's existing
                        // description unchanged.
                        if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante2))
                            grid.Columns.First(col => col.Property == "Variante2").Description = param.CodiceCategoriaVariante2;
                        if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante3))
                            grid.Columns.First(col => col.Property == "Variante3").Description = param.CodiceCategoriaVariante3;
                        if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante4))
                            grid.Columns.First(col => col.Property == "Variante4").Description = param.CodiceCategoriaVariante4;
                        if (!string.IsNullOrEmpty(param.CodiceCategoriaVariante5))
                            grid.Columns.First(col => col.Property == "Variante5").Description = param.CodiceCategoriaVariante5;

                        // The quantity columns come in pairs: the first of each pair gets
                        // CodUnMis, and the Base one gets CodUnMisBase.
                        if (param.VisualizzaUnitaMisura)
                        {
                            var colQtaGiacenza = grid.Columns.First(col => col.Property == "QtaGiacenza");
                            // For example, the description "Giacenza" with unit "PZ" becomes
                            // "Giacenza (PZ)". The suffix is added to the current text, so each
                            // run of this command appends it again.
                            colQtaGiacenza.Description = colQtaGiacenza.Description + $" ({param.CodUnMis})";
                            // Width grows by three characters, whatever the length of the unit
                            // code.
                            colQtaGiacenza.CharNumber = colQtaGiacenza.CharNumber + 3;
                            var colQtaGiacenzaBase = grid.Columns.First(col => col.Property == "QtaGiacenzaBase");
                            colQtaGiacenzaBase.Description = colQtaGiacenzaBase.Description + $" ({param.CodUnMisBase})";
                            colQtaGiacenzaBase.CharNumber = colQtaGiacenzaBase.CharNumber + 3;

                            var colQtaPresuntoDisponibile = grid.Columns.First(col => col.Property == "QtaPresuntoDisponibile");
                            colQtaPresuntoDisponibile.Description = colQtaPresuntoDisponibile.Description + $" ({param.CodUnMis})";
                            colQtaPresuntoDisponibile.CharNumber = colQtaPresuntoDisponibile.CharNumber + 3;
                            var colQtaPresuntoDisponibileBase = grid.Columns.First(col => col.Property == "QtaPresuntoDisponibileBase");
                            colQtaPresuntoDisponibileBase.Description = colQtaPresuntoDisponibileBase.Description + $" ({param.CodUnMisBase})";
                            colQtaPresuntoDisponibileBase.CharNumber = colQtaPresuntoDisponibileBase.CharNumber + 3;

                            var colQtaVendibile = grid.Columns.First(col => col.Property == "QtaVendibile");
                            colQtaVendibile.Description = colQtaVendibile.Description + $" ({param.CodUnMis})";
                            colQtaVendibile.CharNumber = colQtaVendibile.CharNumber + 3;
                            var colQtaVendibileBase = grid.Columns.First(col => col.Property == "QtaVendibileBase");
                            colQtaVendibileBase.Description = colQtaVendibileBase.Description + $" ({param.CodUnMisBase})";
                            colQtaVendibileBase.CharNumber = colQtaVendibileBase.CharNumber + 3;
                        }
                    }
                    // The command is marked processed even when ClientParam was not a
                    // CodiciVariantiArticolo and nothing changed.
                    command.Processed = true;
                    return null;

                case "CreateAttributi":
                    param = ClientParam as CodiciVariantiArticolo;
                    // Unlike the case above, this result is used without a null check, so
                    // ClientParam must be a CodiciVariantiArticolo here. The flag is set on the
                    // shared parameter object before the factory reads it.
                    param.NoControlDescriptorESCode = true;
                    // The factory receives the command key, the parameter and the grid, so it
                    // fills this window's grid directly, with both boolean options off.
                    DettagliMovimentazioneColumnsFactory.CreateColumns(command.Key, param, grid, false, false);
                    command.Processed = true;
                    return null;
            }

            // Keys not handled here are passed on unchanged to the base window logic.
            return base.OnUICommandExecute(command);
        }
    }
}
