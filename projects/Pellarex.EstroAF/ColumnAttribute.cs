using System;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Maps a property to a column name; Name is null with the parameterless constructor.
  /// </summary>
  public class ColumnAttribute : System.Attribute
  {
    public string Name { set; get; }

    /// <summary>
    /// Whether the column takes part in a DISTINCT selection of the rows.
    /// </summary>
    public bool Distinct { set; get; }

    public ColumnAttribute()
    {

    }

    public ColumnAttribute(string fieldName)
    {
      Name = fieldName;
    }
  }
}
