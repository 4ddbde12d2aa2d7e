/*
 * Translates color names into Italian labels, both for WPF bindings through the value converter
 * and for ordering combo items by the label a user reads. The constructor fills a per-instance
 * name-to-label table from CreateTranslatedColorNames. Convert reads that table, and
 * SortCollection calls Convert for every item to get its sort key. Translation runs only one way:
 * names become labels, and labels are never turned back into names.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Maps standard color names to Italian labels for display and orders combo items by those
    /// labels.
    /// </summary>
    public class ColorNameConverter : IValueConverter
    {
        /// <summary>
        /// Maps color names to Italian labels. It is set once by the constructor and only read
        /// afterwards by Convert. It uses the default ordinal comparer, so keys must match exactly,
        /// including case.
        /// </summary>
        Dictionary<String, String> mColorNames;
        
        /// <summary>
        /// Convert and SortCollection both depend on this field being set, because ContainsKey on a
        /// null dictionary would throw. Filling it here means an instance is ready to use as soon
        /// as it exists.
        /// </summary>
        public ColorNameConverter()
        {
            // Each converter instance builds its own copy of the table.
            mColorNames = CreateTranslatedColorNames();
        }

        /// <summary>
        /// The targetType, parameter and culture arguments are never read, which is why
        /// SortCollection can pass null for all three. A non-string value is matched through its
        /// ToString form. For example, an enum member named Navy becomes "Navy" and returns "Blue
        /// Navy", while a value whose text is not a key is returned unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToString turns null into an empty string, which has no entry. A null value
            // therefore comes back unchanged instead of making ContainsKey throw.
            String sColor = System.Convert.ToString(value);
            // The lookup is exact and case-sensitive, so "red" does not match "Red". An unmatched
            // value is returned as the original object, not as its string form.
            if (mColorNames.ContainsKey(sColor))
            {
                return mColorNames[sColor];
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text coming back from the view is passed through as is, with no reverse lookup to
            // the color name.
            return value;
        }

        /// <summary>
        /// Every call builds and returns a new dictionary, so a caller can change its copy without
        /// touching the converter's field. Besides Brown and Maroon, other names also share a
        /// label: MidnightBlue and SkyBlue both display as "Blu notte", and Gray and DimGray both
        /// display as "Grigio". Because several names share labels, the table cannot be inverted to
        /// recover a name from a label.
        /// </summary>
        public Dictionary<String, String> CreateTranslatedColorNames()
        {
            // The initializer adds the pairs one by one, so a repeated key throws when the
            // converter is constructed. Translations may repeat: Brown and Maroon both display as
            // "Marrone".
            return new Dictionary<string, string>
            {
                { "NotDefined", "Non definito" },
                { "AliceBlue", "Alice blu" },
                { "AntiqueWhite", "Bianco antico" },
                { "Aqua", "Acqua" },
                { "Aquamarine", "Acquamarina" },
                { "Azure", "Azzurro" },
                { "Beige", "Beige" },
                { "Bisque", "Biscotto" },
                { "Black", "Nero" },
                { "BlanchedAlmond", "Mandorla" },
                { "Blue", "Blu" },
                { "BlueViolet", "Viola" },
                { "Brown", "Marrone" },
                { "BurlyWood", "Legno" },
                { "CadetBlue", "Blu Cadet" },
                { "Chartreuse", "Chartreuse" },
                { "Chocolate", "Cioccolato" },
                { "Coral", "Corallo" },
                { "CornflowerBlue", "Blu fiordaliso" },
                { "Cornsilk", "Giallo Mais" },
                { "Crimson", "Crèmisi" },
                { "Cyan", "Ciano" },
                { "DarkBlue", "Blu scuro" },
                { "DarkCyan", "Ciano scuro" },
                { "DarkGoldenrod", "Giallo Solidago scuro" },
                { "DarkGray", "Grigio scuro" },
                { "DarkGreen", "Verde scuro" },
                { "DarkKhaki", "Cachi scuro" },
                { "DarkMagenta", "Magenta scuro" },
                { "DarkOliveGreen", "Verde oliva scuro" },
                { "DarkOrange", "Orancione scuro" },
                { "DarkOrchid", "Orchidea scuro" },
                { "DarkRed", "Rosso scuro" },
                { "DarkSalmon", "Salmone scuro" },
                { "DarkSeaGreen", "Verde acqua scuro" },
                { "DarkSlateBlue", "Blu ardesia scuro" },
                { "DarkSlateGray", "Grigio ardesia scuro" },
                { "DarkTurquoise", "Turchese scuro" },
                { "DarkViolet", "Viola scuro" },
                { "DeepPink", "Rosa intenso" },
                { "DeepSkyBlue", "Blu notte intenso" },
                { "DimGray", "Grigio" },
                { "DodgerBlue", "Blu Dodger" },
                { "Firebrick", "Mattone" },
                { "FloralWhite", "Bianco floreale" },
                { "ForestGreen", "Verde foresta" },
                { "Fuchsia", "Fuchsia" },
                { "Gainsboro", "Gainsboro" },
                { "GhostWhite", "Bianco Ghost" },
                { "Goldenrod", "Giallo Solidago" },
                { "Gold", "Oro" },
                { "Gray", "Grigio" },
                { "Green", "Verde" },
                { "GreenYellow", "Verdino chiaro" },
                { "Honeydew", "Melata" },
                { "HotPink", "Rosa hot" },
                { "IndianRed", "Rosso indiano" },
                { "Indigo", "Indigo" },
                { "Ivory", "Avorio" },
                { "Khaki", "Cachi" },
                { "LavenderBlush", "Lavanda chiaro" },
                { "Lavender", "Lavanda" },
                { "LawnGreen", "Verde erba" },
                { "LemonChiffon", "Limone crema" },
                { "LightBlue", "Blu chiaro" },
                { "LightCoral", "Corallo chiaro" },
                { "LightCyan", "Ciano chiaro" },
                { "LightGoldenrodYellow", "Giallo Solidago chiaro" },
                { "LightGray", "Grigio chiaro" },
                { "LightGreen", "Verde chiaro" },
                { "LightPink", "Rosa chiaro" },
                { "LightSalmon", "Salmone chiaro" },
                { "LightSeaGreen", "Verde acqua chiaro" },
                { "LightSkyBlue", "Blu notte chiaro" },
                { "LightSlateGray", "Blu ardesia chiaro" },
                { "LightSteelBlue", "Blu acciaio chiaro" },
                { "LightYellow", "Giallo chiaro" },
                { "LimeGreen", "Verde lime" },
                { "Lime", "Lime" },
                { "Linen", "Lino" },
                { "Magenta", "Magenta" },
                { "Maroon", "Marrone" },
                { "MediumAquamarine", "Acqua marine nero" },
                { "MediumBlue", "Blu medio" },
                { "MediumOrchid", "Orchidea medio" },
                { "MediumPurple", "Porpora medio" },
                { "MediumSeaGreen", "Verde acqua medio" },
                { "MediumSlateBlue", "Blu ardesia medio" },
                { "MediumSpringGreen", "Verde primavera medio" },
                { "MediumTurquoise", "Turchese medio" },
                { "MediumVioletRed", "Rosso violaceo medio" },
                { "MidnightBlue", "Blu notte" },
                { "MintCream", "Menta" },
                { "MistyRose", "Rosa Misty" },
                { "Moccasin", "Mocassino" },
                { "NavajoWhite", "Bianco Navajo" },
                { "Navy", "Blue Navy" },
                { "OldLace", "Pizzo antico" },
                { "OliveDrab", "Verde olivastro" },
                { "Olive", "Verde oliva" },
                { "Orange", "Arancione" },
                { "OrangeRed", "Rosso arancione" },
                { "Orchid", "Orchidea" },
                { "PaleGoldenrod", "Giallo Solidago pallito" },
                { "PaleGreen", "Verde pallido" },
                { "PaleTurquoise", "Turchese pallido" },
                { "PaleVioletRed", "Rosso violaceo pallido" },
                { "PapayaWhip", "Papaya" },
                { "PeachPuff", "Pesca" },
                { "Peru", "Pera" },
                { "Pink", "Rosa" },
                { "Plum", "Porpora scuro" },
                { "PowderBlue", "Blue polvere" },
                { "Purple", "Porpora" },
                { "Red", "Rosso" },
                { "RosyBrown", "Rosa marrone" },
                { "RoyalBlue", "Blu reale" },
                { "SaddleBrown", "Marrone sella" },
                { "Salmon", "Salmone" },
                { "SandyBrown", "Marrone sabbioso" },
                { "SeaGreen", "Verde acqua" },
                { "SeaShell", "Bianco conchiglia" },
                { "Sienna", "Terra di siena" },
                { "Silver", "Argento" },
                { "SkyBlue", "Blu notte" },
                { "SlateBlue", "Blu ardesia" },
                { "SlateGray", "Grigio ardesia" },
                { "Snow", "Bianco neve" },
                { "SpringGreen", "Verde primavera" },
                { "SteelBlue", "Blu acciaio" },
                { "Tan", "Marroncino chiaro" },
                { "Teal", "Verde tè" },
                { "Thistle", "Cardo" },
                { "Tomato", "Rosso pomodoro" },
                { "Transparent", "Trasparente" },
                { "Turquoise", "Turchese" },
                { "Violet", "Violetto" },
                { "Wheat", "Grano" },
                { "White", "Bianco" },
                { "WhiteSmoke", "Bianco sporco" },
                { "YellowGreen", "Giallo verde" },
                { "Yellow", "Giallo" }
            };
        }

        /// <summary>
        /// The sort key is either the literal "" or Convert's result, which is typed object. The
        /// lambda's key type is therefore object, and OrderBy uses the default object comparer.
        /// That comparer falls back to string comparison under the current culture, so accented
        /// letters sort by culture rules rather than by code point. The item whose Value is 0 is
        /// given the key "", which places it ahead of every item with a non-empty label. An item
        /// with null Text gets a null key from Convert, and null keys sort even before "". For
        /// example, Red (1), NotDefined (0) and Blue (2) get the keys "Rosso", "" and "Blu", giving
        /// the order NotDefined, Blue, Red. The ordered items are then handed to
        /// EnumCollectionBuilder.ConvertList to form the returned collection.
        /// </summary>
        public EnumCollection<ComboItem> SortCollection(EnumCollection<ComboItem> values)
        {
            // Each text is looked up once through Convert. A text with no entry in the table keeps
            // its own wording and sorts by it. OrderBy is stable, so names that share a
            // translation, such as Gray and DimGray, stay in their input order.
            return EnumCollectionBuilder.ConvertList(values
                .Select(a => new { Item = a, Translated = Convert(a.Text, null, null, null) })
                .OrderBy( a => {if(a.Item.Value == 0) return ""; else return a.Translated; } )
                .Select(a => a.Item)
                .ToList());
        }
    }
}
