/*
 * Holds a configuration key and value together with a type and an action enum; the parameterless
 * constructor leaves every member at its default, and the other sets all four.
 */
namespace Pellarex.EstroAF.Core
{
    public class ConfigElement
    {
        public ConfigElement()
        {

        }

        public ConfigElement(string key, string value, ConfigElementTypeEnum type, ConfigElementActionEnum action)
        {
            Key = key;
            Value = value;
            Type = type;
            Action = action;
        }
        public string Key { get; set; }
        public string Value { get; set; }
        public ConfigElementTypeEnum Type { get; set; }
        public ConfigElementActionEnum Action { get; set; }
    }
}
