namespace Pellarex.EstroAF
{
  using System;

  /// <summary>
  /// Estensione di <see cref="System.Runtime.Serialization.DataMemberAttribute.IsRequired"/>.
  /// Specifica essenzialmente che un campo di tipo valuetype
  /// quando viene serializzato deve andare in xml. 
  /// Esempio: int read_only, se viene modificato verrà sempre serializzato.
  /// <note type="note">Questa impostazione è indipendente da <see cref="System.Xml.Serialization.XmlIgnoreAttribute"/></note>
  /// </summary>
  public class SafeDataMember : System.Attribute
  {
    /// <summary>
    /// The attribute carries no values, so only its presence on a member has any effect.
    /// </summary>
    public SafeDataMember()
    {
    }
  }
}
