using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
  /// <summary>
  /// Rappresenta il descrittore di controllo che permette la selezione di una scelta tramite una serie di bottoni a gruppi.
  /// </summary>
  /// <seealso cref="EnumControlDescriptorBase" />
  public class RadiolistControlDescriptor : EnumControlDescriptorBase<RadioItem>
  {
  }
}
