/*
 * Loads and saves the enum lists offered to designer controls. ReadEnums merges enums from several
 * XML sources and one built-in ScriptOperator enum, each file parsed by ReadEnum, and returns them
 * sorted by name. The sources are an application file named in configuration, a list embedded in
 * the WpfEstro assembly, and optional custom and script files under the extension or tenant path.
 * UpdateEnum writes edited enums back to the VBScript ControlEnum.xml of either the extension path
 * or the tenant path, adding, rewriting or removing Enum elements by name. Both methods read
 * ExtensionPath from AppSettings, and the tenant branches read UserContextCore.Current.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.Core
{
    public class ControlEnumDAL
    {
        /// <summary>
        /// Sources are appended in a fixed order and nothing is merged, so the same name can appear
        /// more than once; the final sort keeps that source order among equal names because OrderBy
        /// is stable.
        /// </summary>
        public List<EnumEntity> ReadEnums()
        {
            #region application enum

            // The ControlEnum setting must hold a loadable path, since unlike the later sources
            // there is no existence check and XDocument.Load throws on a missing file.
            var applicationEnums = ConfigurationManager.AppSettings["ControlEnum"];
            var xDocument = XDocument.Load(applicationEnums);
            var result = ReadEnum(xDocument.Root, isFramework:false, isCustom:false, isScript:false);

            #endregion

            #region framework enums

            // The framework list is a resource embedded in WpfEstro and loaded through a pack
            // URI.
            xDocument = XDocument.Load(Application.GetResourceStream(GetUri("WpfEstro", "Utility/ControlEnum.xml")).Stream);
            result.AddRange(ReadEnum(xDocument.Root, isFramework: true, isCustom: false, isScript:false));
            #endregion

            #region custom enums
            // Custom enums come from ExtensionPath/Bin first; only when that file is absent and
            // the current user is on a private cloud is the per-tenant folder tried.
            applicationEnums = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "Bin", "ControlEnum.xml");
            if (File.Exists(applicationEnums))
            {
                xDocument = XDocument.Load(applicationEnums);
                result.AddRange(ReadEnum(xDocument.Root, isFramework: false, isCustom: true, isScript:false));
            }
            else if (UserContextCore.Current != null && UserContextCore.Current.IsPrivateCloud)
            {
                // Only tenant ids whose decimal text is longer than five characters take this
                // route: 123456 gives length 6 and is looked up through ExtensionPathHelper, while
                // 4521 gives length 4 and loads no custom enums here.
                if (UserContextCore.Current.IdTenant.ToString().Length > 5)
                {
                    //Utilizzo il nuovo sistema di gestione dei tenant
                    string tenantPath = ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);
                    if (!string.IsNullOrEmpty(tenantPath))
                    {
                        applicationEnums = Path.Combine(tenantPath, "Bin", "ControlEnum.xml");
                        //Se è presente il file è sicuramente su questa macchina (base dell'estensione e' la stessa dell'eseguibile).
                        if (File.Exists(applicationEnums))
                        {
                            xDocument = XDocument.Load(applicationEnums);
                            result.AddRange(ReadEnum(xDocument.Root, isFramework: false, isCustom: true, isScript: false));
                        }
                    }
                }
            }
            #endregion

            #region Script enum
            // The ScriptOperator enum is built in code rather than read from a file; UpdateEnum
            // removes it by name before saving, so it is not written back.
            result.AddRange(AddScriptDesignerEnums());
            #endregion

            #region Script Sorgente Customer enums
            // Script enums are read with isScript true, so they are flagged IsFromScript as well
            // as IsCustom.
            applicationEnums = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "VBScript", "ControlEnum.xml");
            if (File.Exists(applicationEnums))
            {
                xDocument = XDocument.Load(applicationEnums);
                result.AddRange(ReadEnum(xDocument.Root, isFramework: false, isCustom: true, isScript: true));
            }
            else if (UserContextCore.Current != null && UserContextCore.Current.IdTenant > 1)
            {
                //Se non specificato nei resources, per compatibilità con le versioni precedenti controllo nella cartella VBScript la cartella idtenant
                applicationEnums = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "VBScript", UserContextCore.Current.IdTenant.ToString(), "ControlEnum.xml");
                if (File.Exists(applicationEnums))
                {
                    xDocument = XDocument.Load(applicationEnums);
                    result.AddRange(ReadEnum(xDocument.Root, isFramework: false, isCustom: true, isScript: true));
                }
                else 
                {
                    string tenantPath = ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant);
                    if (!string.IsNullOrEmpty(tenantPath))
                    {
                        applicationEnums = Path.Combine(tenantPath, "VBScript", "ControlEnum.xml");
                        //Se è presente il file è sicuramente su questa macchina (base dell'estensione e' la stessa dell'eseguibile).
                        if (File.Exists(applicationEnums))
                        {
                            xDocument = XDocument.Load(applicationEnums);
                            result.AddRange(ReadEnum(xDocument.Root, isFramework: false, isCustom: true, isScript: true));
                        }
                    }
                }
            }
            #endregion
            
            return result.OrderBy(x=>x.Name).ToList();
        }

        /// <summary>
        /// Persists the given enums to a VBScript ControlEnum.xml: useClientPath true writes under
        /// ExtensionPath, false under the folder ExtensionPathHelper returns for the current
        /// tenant. Matching is by the Name attribute; a Deleted entity removes its element, any
        /// other state replaces all of its Item children, and an unmatched non-Deleted entity is
        /// appended as a new Enum under the Enums root.
        /// </summary>
        public void UpdateEnum(List<EnumEntity> enumEntities, bool useClientPath)
        {
            // Mutates the caller's list: the built-in ScriptOperator enum added by ReadEnums is
            // dropped so it is not written to the file.
            enumEntities.RemoveAll(a => a.Name == "ScriptOperator");

            string fileName = null;

            if (useClientPath)
            {
                fileName = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "VBScript", "ControlEnum.xml");
            }
            else
            {
                fileName = Path.Combine(ExtensionPathHelper.GetPath(UserContextCore.Current.IdTenant), "VBScript", "ControlEnum.xml");
            }

            //Inizializzo se non esiste
            if (!File.Exists(fileName))
            {
                // A missing file is first created with an empty Enums root, so the load and the
                // append under /Enums below find a document to work on.
                XDocument.Parse("<Enums/>").Save(fileName);
            }

            //Carico per lavorare
            XDocument xDocument = XDocument.Load(fileName);

            //Recupero la root
            XElement xEnums = xDocument.XPathSelectElement("/Enums");

            //Ciclo sugli elementi
            foreach (EnumEntity enumEntity in enumEntities)
            {
                //Cerco se esiste
                XElement xEnum = xDocument.Descendants("Enum").FirstOrDefault(a => (string)a.Attribute("Name") == enumEntity.Name);
                //Se presente (Modifica/Cancellazione)
                if (xEnum != null)
                {
                    //Cancella
                    if (enumEntity.State == EntityState.Deleted)
                    {
                        xEnum.Remove();
                    }
                    else //Modifica
                    {
                        //Cancello le vecchioe aggiungo tutti nuovi
                        xEnum.RemoveNodes();
                        // Items are written in ascending Value order whatever order the entity
                        // holds them in, so values 3, 0, 1 are saved as 0, 1, 3, each with a Value
                        // and a Text attribute.
                        foreach (EnumItemEntity enumItem in enumEntity.Values.OrderBy(a => a.Value))
                        {
                            xEnum.Add(new XElement("Item",
                                new XAttribute("Value", enumItem.Value),
                                new XAttribute("Text", enumItem.Text)));
                        }
                    }
                }
                else //Aggiungi
                {
                    // An entity marked Deleted that has no element in the file needs no action and
                    // is skipped.
                    if (enumEntity.State != EntityState.Deleted)
                    {
                        //Creo elemento tipo
                        XElement xEnumCreate = new XElement("Enum",
                            new XAttribute("Name", enumEntity.Name));
                        //Aggiungo valore enum
                        foreach (EnumItemEntity enumItem in enumEntity.Values.OrderBy(a => a.Value))
                        {
                            xEnumCreate.Add(new XElement("Item",
                                new XAttribute("Value", enumItem.Value),
                                new XAttribute("Text", enumItem.Text)));
                        }
                        xEnums.Add(xEnumCreate);
                    }
                }
            }
            // The old file is removed and the whole edited document is saved in its place.
            File.Delete(fileName);
            xDocument.Save(fileName);
        }

        /// <summary>
        /// Recupero l'uri del filename passato.
        /// </summary>
        /// <param name="assemblyName">nome dell'assembly in cui è embekkato l'xaml</param>
        /// <param name="image">file xaml ussare</param>
        /// <returns>Uri file xaml</returns>
        private Uri GetUri(string assemblyName, string image)
        {
            return new Uri("pack://application:,,,/" + assemblyName + ";component/" + image);
        }

        /// <summary>
        /// Turns every Enum element at any depth below xElement into an EnumEntity tagged with the
        /// three source flags, and every Item below it into an EnumItemEntity. Name, Text and Value
        /// attributes are read directly, and Value must parse as an Int32 or Convert.ToInt32
        /// throws; ImageQualifiedName is optional and copied only when present.
        /// </summary>
        private List<EnumEntity> ReadEnum(XElement xElement, bool isFramework, bool isCustom, bool isScript)
        {
            List<EnumEntity> result = new List<EnumEntity>();
            foreach (XElement xNode in xElement.XPathSelectElements(".//Enum"))
            {
                EnumEntity enumEntity = new EnumEntity
                {
                    Name = xNode.Attribute("Name").Value ?? string.Empty,
                    IsFrameworkEnum = isFramework,
                    IsCustom= isCustom,
                    IsFromScript = isScript,
                    Values = new List<EnumItemEntity>()
                };

                foreach (XElement xItem in xNode.XPathSelectElements(".//Item"))
                {
                    var enumItemEntity = new EnumItemEntity
                    {
                        Text = xItem.Attribute("Text").Value ?? string.Empty,
                        Value = Convert.ToInt32(xItem.Attribute("Value").Value)
                    };
                    if(xItem.Attribute("ImageQualifiedName")!=null)
                    {
                        enumItemEntity.ImageQualifiedName = xItem.Attribute("ImageQualifiedName").Value;
                    }

                    enumEntity.Values.Add(enumItemEntity);
                }
                result.Add(enumEntity);

                // State is set after the entity is filled and added, so entries freshly read from
                // a file start out as Unchanged.
                enumEntity.State = EntityState.Unchanged;
            }
            return result;
        }

        /// <summary>
        /// Yields one synthetic ScriptOperator enum of seven comparison operators, values 0 to 6,
        /// flagged as custom and from script.
        /// </summary>
        private IEnumerable<EnumEntity> AddScriptDesignerEnums()
        {
            EnumEntity x = new EnumEntity();
            x.Name = "ScriptOperator";
            x.IsFrameworkEnum = false;
            x.IsCustom = true;
            x.IsFromScript = true;
            x.Values = new List<EnumItemEntity>(new[]{
                new EnumItemEntity {Value = 0,Text="="},
                new EnumItemEntity {Value = 1, Text="<>"},
                new EnumItemEntity {Value = 2, Text=">"},
                new EnumItemEntity {Value = 3, Text=">="},
                new EnumItemEntity {Value = 4, Text="<"},
                new EnumItemEntity {Value = 5, Text="<="},
                new EnumItemEntity {Value = 6, Text="Simile"}
            });
            yield return x;
        }
    }
}
