using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Builds the attribute columns of the movement-details grids ("CreateAttributi" command).
    /// The attributes come from the family in CodiciVariantiArticolo.FamigliaAttributi. Each data
    /// type fills its own slots of the detail rows in family order: text and bool 1 to 10,
    /// numeric and date 1 to 5 (AttributoText1, AttributoBool1, AttributoNum1, AttributoDate1 ...),
    /// as the business managers number them. Tabled text attributes take the code descriptor
    /// AttributoCodeTextN (N counts tabled attributes), those with a view AttributoPersViewTextN
    /// (N counts attributes with a view).
    /// </summary>
    public static class DettagliMovimentazioneColumnsFactory
    {
        private const string ATTRIBUTI_KEY = "CreateAttributi";
        private const string GRID_DESCRIPTOR = "RigheDettagliMaster";

        /// <summary>
        /// Adds to the grid one column per attribute of the family. Nothing is added when the key
        /// is not "CreateAttributi", when param is not a CodiciVariantiArticolo, or when attribute
        /// management is off or the family is missing.
        /// </summary>
        /// <param name="key">Command key.</param>
        /// <param name="param">The CodiciVariantiArticolo the window received as ClientParam.</param>
        /// <param name="grid">The grid that gets the columns.</param>
        /// <param name="ricrea">True removes the attribute columns already in the grid first.</param>
        /// <param name="editabile">True makes the columns editable, bound to the grid's descriptors.</param>
        public static void CreateColumns(string key, object param, ListViewBase grid, bool ricrea, bool editabile)
        {
            CodiciVariantiArticolo codici = param as CodiciVariantiArticolo;
            if (key != ATTRIBUTI_KEY || codici == null || grid == null)
                return;

            if (!codici.AbilitaGestioneAttributiDettagli || codici.FamigliaAttributi == null || codici.FamigliaAttributi.Attributi == null)
                return;

            if (grid.Columns == null)
                grid.Columns = new List<AbstractDefinition>();

            if (ricrea)
                grid.Columns.RemoveAll(a => a.Property != null && a.Property.StartsWith("Attributo"));

            string gridDescriptor = string.IsNullOrEmpty(grid.ControlDescriptorName) ? GRID_DESCRIPTOR : grid.ControlDescriptorName;

            int indexText = 1;
            int indexBool = 1;
            int indexNum = 1;
            int indexDate = 1;
            int indexCodeText = 1;
            int indexPersView = 1;

            foreach (Attributo attributo in codici.FamigliaAttributi.Attributi)
            {
                AbstractDefinition definition = null;
                string descriptorName = null;

                switch (attributo.TipoDato)
                {
                    case TipoDatoAttributo.String:
                        if (indexText <= 10)
                        {
                            if (attributo.Tabellato || !string.IsNullOrWhiteSpace(attributo.ViewName))
                            {
                                CodeDefinition code = new CodeDefinition();
                                if (attributo.Tabellato)
                                {
                                    code.ViewName = "ValoriAttributi";
                                    descriptorName = "AttributoCodeText" + indexCodeText;
                                }
                                else
                                {
                                    code.ViewName = attributo.ViewName;
                                    descriptorName = "AttributoPersViewText" + indexPersView;
                                }
                                definition = code;
                            }
                            else
                            {
                                definition = new TextDefinition();
                            }
                            definition.Property = "AttributoText" + indexText;
                            definition.CharNumber = 15;
                        }
                        if (attributo.Tabellato)
                            indexCodeText++;
                        else if (!string.IsNullOrWhiteSpace(attributo.ViewName))
                            indexPersView++;
                        indexText++;
                        break;
                    case TipoDatoAttributo.Boolean:
                        if (indexBool <= 10)
                        {
                            definition = new BooleanDefinition() { Property = "AttributoBool" + indexBool, CharNumber = 5 };
                        }
                        indexBool++;
                        break;
                    case TipoDatoAttributo.Date:
                        if (indexDate <= 5)
                        {
                            definition = new DateDefinition() { Property = "AttributoDate" + indexDate, CharNumber = 10 };
                        }
                        indexDate++;
                        break;
                    case TipoDatoAttributo.Decimal:
                    case TipoDatoAttributo.NumericFixed:
                    case TipoDatoAttributo.Numero:
                    case TipoDatoAttributo.Intero:
                        if (indexNum <= 5)
                        {
                            definition = new DecimalDefinition() { Property = "AttributoNum" + indexNum, CharNumber = 12 };
                        }
                        indexNum++;
                        break;
                    default:
                        break;
                }

                if (definition == null)
                    continue;

                definition.Description = string.IsNullOrWhiteSpace(attributo.Descrizione) ? attributo.CodiceCategoria : attributo.Descrizione;

                // A column bound to a descriptor may not be read-only (CheckCommonProperty): the
                // descriptor decides. Without descriptors the view name stays on the definition.
                if (editabile && descriptorName != null && !codici.NoControlDescriptorESCode)
                    definition.ControlDescriptorName = gridDescriptor + "_" + descriptorName;
                else
                    definition.IsReadOnly = !editabile;

                if (!grid.Columns.Any(a => a.Property == definition.Property))
                    grid.Columns.Add(definition);
            }
        }
    }
}
