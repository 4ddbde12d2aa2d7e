/*
 * Checks a column definition's common attributes and throws on the first rule broken, with a
 * message built from the Italian TextItem text that names the offending column.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Class extensions
    /// </summary>
    public static class DefinitionExtensions
    {
        public static void CheckCommonProperty(this AbstractDefinition definition)
        {
            // SelectDefinition and ActionDefinition columns may omit Property; every other type
            // must give a non-blank one.
            if (definition.Type != typeof(SelectDefinition) && definition.Type != typeof(ActionDefinition) && string.IsNullOrWhiteSpace(definition.Property))
                throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'Property', controllare la definizione della colonna '{0}'", -1, definition.Type.Name).Text);

            // Only SelectDefinition is exempt from a Description, so action columns still need
            // one.
            if (definition.Type != typeof(SelectDefinition) && string.IsNullOrWhiteSpace(definition.Description))
                throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'Description', controllare la definizione della colonna '{0}' definita per Property = '{1}'", -1, definition.Type.Name,definition.Property).Text);

            // CharNumber must be strictly positive; zero is rejected along with negatives.
            if (definition.CharNumber <= 0)
                throw new Exception(new TextItem("Indicare un valore intero positivo nell'attributo '{0}' per la colonna {1}", -1, "CharNumber", definition.Property).Text);

            // A column with a ControlDescriptorName cannot also be read-only; the two attributes
            // exclude each other.
            if (!string.IsNullOrWhiteSpace(definition.ControlDescriptorName) && definition.IsReadOnly)
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare l'attributo IsReadOnly", -1, definition.Property, definition.ControlDescriptorName).Text);
        }
    }
}
