/*
 * Backs the audit and note properties inherited from AbstractCardEntity with entries of the
 * extension storage, so that only the columns present in the storage are read or written.
 * Validation adds no messages, engine parameters are not kept here, and AutoCardRowEntity is
 * declared as a known type for serialization.
 */
using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  [KnownType(typeof(AutoCardRowEntity))]
  public class AutoCardEntity : AbstractCardEntity, IAutoBindableEntity
  {
    #region [ Constructors ]

    public AutoCardEntity()
      : base()
    {
    }

    #endregion

    #region [ Methods ]

    protected override void OnIsValid(MessageList messageList)
    {
      
    }

    #endregion

    #region [ Overrides ]

    /// <summary>
    /// Stored under the lowercase key "utente", unlike the other overrides, which use the property
    /// name as their key.
    /// </summary>
    public override string Utente
    {
      get { return GetPropertyIfExist<string>("utente"); }
      set { SetPropertyIfExist("utente", value); }
    }

    /// <summary>
    /// A missing key yields default(T): null for strings, 0 for IdMemoNote and DateTime.MinValue
    /// for the dates; the cast throws if the stored value is not a T.
    /// </summary>
    private T GetPropertyIfExist<T>(string name)
    {
      if (mExtStorage.Contains(name))
      {
        return (T)mExtStorage[name];
      }

      return default(T);
    }

    /// <summary>
    /// Writes only keys already in the storage; a value for an absent key is dropped silently, so a
    /// setter never adds a column.
    /// </summary>
    private void SetPropertyIfExist(string name, object value)
    {
      if (mExtStorage.Contains(name))
        mExtStorage[name] = value;
    }

    public override int IdMemoNote
    {
      get { return GetPropertyIfExist<int>("IdMemoNote"); }
      set { SetPropertyIfExist("IdMemoNote", value); }
    }

    public override DateTime DataInserimento
    {
      get { return GetPropertyIfExist<DateTime>("DataInserimento"); }
      set { SetPropertyIfExist("DataInserimento", value); }
    }

    public override DateTime UltimaModifica
    {
      get { return GetPropertyIfExist<DateTime>("UltimaModifica"); }
      set { SetPropertyIfExist("UltimaModifica", value); }
    }

    public override string UtenteInserimento
    {
      get { return GetPropertyIfExist<string>("UtenteInserimento"); }
      set { SetPropertyIfExist("UtenteInserimento", value); }
    }

    #endregion

    #region [ IAutoBindableEntity Implentation ]

    public DataParameters EngineParameters
    { // Il caricamento dei parametri deve avvenire nel motore
      get { return null; }
      set { }
    }

    ExtensionsStorage IAutoBindableEntity.Extensions { get => base.Extensions; }

    #endregion
  }
}
