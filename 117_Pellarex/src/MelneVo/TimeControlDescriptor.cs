namespace Pellarex.MelneVo
{
  /// <summary>
  /// Rappresenta il componente ora.
  /// </summary>
  public class TimeControlDescriptor : NumericControlDescriptor
  {
  }
}
