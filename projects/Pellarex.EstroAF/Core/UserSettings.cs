/*
 * Keeps per-user settings in an XML file named after the current user in the settings folder,
 * behind a lazily created shared instance. The constructor loads or creates the file; named string
 * values and WindowSettings entries live under its Root element, and each change is saved to disk
 * at once. Clear drops the cached instance and file name so the next access builds both again for
 * whoever is then the user.
 */
using Pellarex.EstroAF;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Pellarex.EstroAF.Core
{
    public class UserSettings
    {
        private static UserSettings mCurrent;
        private XDocument mDoc;

        internal UserSettings()
        {
            if (File.Exists(FileName))
            {
                try
                {
                    this.mDoc = XDocument.Load(FileName);
                }
                catch (Exception ex)
                {
                    // A load failure is rethrown with the localized corrupt-file message, keeping
                    // the XML error as the inner exception.
                    throw new Exception(new TextItem("Il file delle impostazioni utente è corrotto", -1).Text, ex);
                }
            }
            else
            {
                this.mDoc = new XDocument(new XElement("Root"));
                this.mDoc.Save(FileName);
            }
        }

        public static UserSettings Current
        {
            get
            {
                // Returns null when there is no user context; otherwise the instance is built once
                // and reused until Clear.
                if(UserContext.Current!=null)
                {
                    if (mCurrent == null)
                    {
                        mCurrent = new UserSettings();
                    }

                    return mCurrent;   
                }
                else
                    return null;
                  
            }
        }

        public string this[string name]
        {
            get
            {
                return GetValue(name);
            }
            set
            {
                SetValue(name, Convert.ToString(value));
            }
        }

        private string GetValue(string name)
        {
            // The explicit string conversion yields null when the element is absent, so unknown
            // names read as null.
            return (string)mDoc.Root.Element(name);
        }


        private void SetValue(string name, string value)
        {
            // Every write saves the whole file; a null value becomes an empty element.
            var elem = mDoc.Root.Element(name);
            if (elem != null)
                elem.Value = value ?? string.Empty;
            else
                mDoc.Root.Add(new XElement(name, value));
            mDoc.Save(FileName);
        }

        private static string mFileName;
        private static string FileName
        {
            get
            {
                if (mFileName == null)
                {
                    // Built from the user name at first use and cached; it stays fixed until
                    // Clear, even if the user changes.
                    mFileName = Path.Combine(EstroHelper.GetSettingsPath(), UserContext.Current.User + ".xml");
                }
                return mFileName;
            }
        }


        public void Save(WindowSettings settings)
        {
            if (settings == null || mDoc == null)
                return;

            if (mDoc.Root == null)
                return;

            // Empty settings are not written and any existing entry for them stays; Serialize
            // throws on an empty Name, and only the file write's errors are swallowed.
            if (!settings.IsEmpty)
            {
                settings.Serialize(mDoc.Root);
                try
                {
                    mDoc.Save(FileName);
                }
                catch (Exception)
                {
                }
            }


        }
        public void Remove(WindowSettings settings)
        {
            if (settings == null || settings.IsEmpty)
                return;

            // Entries match on ItemName and the runtime type name, as Serialize writes them; empty
            // settings return early above and are never looked up.
            var elem = mDoc.Root.Elements("WindowSettings").FirstOrDefault(a => a.Attribute("ItemName").Value == settings.Name
                && a.Attribute("Type").Value == settings.GetType().Name);

            if (elem != null)
            {
                elem.Remove();
                mDoc.Save(FileName);
            }

        }

        public T Load<T>(string itemName)
            where T : WindowSettings, new()
        {
            // Searches every Root child, not only WindowSettings elements, and needs T to be the
            // exact type that was saved; returns null when nothing matches.
            var elem = mDoc.Root.Elements().FirstOrDefault(a => ((string)a.Attribute("ItemName") == itemName)
                && (string)a.Attribute("Type") == typeof(T).Name);
            if (elem != null)
            {
                T tmp = new T();
                tmp.Deserialize(elem);
                return tmp;
            }

            return null;

        }

        public static void Delete()
        {
            if (File.Exists(FileName))
            {
                File.Delete(FileName);
            }
        }

        public static void Clear()
        {
            mCurrent = null;
            mFileName = null;
        }
    }
}
