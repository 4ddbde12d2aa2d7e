namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Una proprietà da escludere dal JSON: PropertyName of the type whose short name (Type.Name,
    /// no namespace) is TypeName.
    /// </summary>
    public class JsonHelperPropertyIgnore
    {
        public string PropertyName { get; set; }

        public string TypeName { get; set; }
    }
}
