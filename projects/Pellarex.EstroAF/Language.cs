/*
 * Translates message ids through a language provider that is created on first use from the type
 * named by the LanguageProviderAssembly app setting; later calls reuse the cached instance.
 */
namespace Pellarex.EstroAF
{
  using System;
  using Pellarex.EstroAF.Provider;

  public static class Language
  {
    #region Fields
    private static ILanguageProvider mProvider;
    #endregion

    #region public methods
    public static void TranslateAsync(int id, Action<string> callback)
    {
      CreateProviderInstance().TranslateMessageAsync(id, callback);
    }

    private static ILanguageProvider CreateProviderInstance()
    {
      if (mProvider == null)
      {
        // Leggere da config quale assembly caricare
        // Se assemly non c'è da errore
        string name = ConfigurationManager.AppSettings["LanguageProviderAssembly"];
        if (!string.IsNullOrEmpty(name))
        {
          // The setting is resolved as a type name; an unloadable type throws, and a type not
          // implementing ILanguageProvider leaves the provider null.
          mProvider = Activator.CreateInstance(Type.GetType(name, true)) as ILanguageProvider;
        }
        else
        {
          throw new Exception("Inserire nell'app.config una key chiamata: LanguageProviderAssembly\nAd esempio: <add key=\"LanguageProviderAssembly\" value=\"c:\\LanguageProvider.dll\" />");
        }
      }

      return mProvider;
    }
    #endregion
  }
}
