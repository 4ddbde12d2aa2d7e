/*
 * Marks a property with a source property name and a DynamicDateValues default; one property may
 * carry several of these attributes.
 */
namespace Pellarex.EstroAF
{
  using System;

  [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
  public class MapInputPropertyAttribute : Attribute
  {
    public MapInputPropertyAttribute()
    {
    }

    public MapInputPropertyAttribute(string sourcePropertyName)
    {
      this.SourcePropertyName = sourcePropertyName;
    }

    public string SourcePropertyName { get; set; }
    public DynamicDateValues DefaultValue { get; set; }
  }
}
