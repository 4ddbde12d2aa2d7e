namespace Pellarex.EstroAF
{
  /// <summary>
  /// Rappresenta il componente ora.
  /// </summary>
  public class TimeControlDescriptor : NumericControlDescriptor
  {
  }
}
