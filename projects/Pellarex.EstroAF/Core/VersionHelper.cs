/*
 * Reads the application release from versione.txt in the folder named by the SearchEstroDllPath
 * app setting, reads the database release from the sysrelease table, and compares dotted version
 * strings. CheckVersions grades a difference by component, and CheckLicenseVersion builds on it to
 * throw a LoginException when the license does not fit the application. Compare and CanUpgrade
 * order versions numerically, part by part. Versions are split on '.', so the helpers that index
 * parts 1 or 2 throw IndexOutOfRangeException on strings with fewer parts.
 */
using System;
using System.Linq;
using System.IO;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.License;

namespace Pellarex.EstroAF.Core
{
    public class VersionHelper
    {
        /// <summary>
        /// The file text is trimmed, so a trailing newline in versione.txt does not reach the
        /// comparisons. A missing setting, a missing file or blank content each throw instead of
        /// yielding a default.
        /// </summary>
        public static string ReadApplicationRelease()
        {
            string versionPath = ConfigurationManager.AppSettings["SearchEstroDllPath"];

            if (string.IsNullOrWhiteSpace(versionPath))
                throw new Exception("AppSetting SearchEstroDllPath non definito");

            string filePath = Path.Combine(versionPath, "versione.txt");

            if (File.Exists(filePath))
            {
                string version = File.ReadAllText(filePath);
                if (string.IsNullOrWhiteSpace(version))
                    throw new Exception("Non è indicato il numero di relase nel file versione.txt");
                else
                    return version.Trim();
            }
            else
                throw new Exception("Il file versione.txt non esiste o non è raggiungibile");            
        }

        /// <summary>
        /// Query di estrazione del campo ReleaseDataBase
        /// </summary>
        private static string SelectReleaseDataBase
        {
            get
            {
                return "select top 1 ReleaseDataBase from sysrelease";
            }
        }

        /// <summary>
        /// Uses the passed connection when there is one; otherwise it opens one from the AppConfig
        /// connection string. So by default this reads the configuration database's release, while
        /// ReadDBReleaseDatabase reads whatever database the caller passes.
        /// </summary>
        public static string ReadAppConfigReleaseDatabase(DataDB db = null)
        {
            db = db ?? DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            string version = db.ExecuteScalar<string>(SelectReleaseDataBase, new DataParameters());
            if (!string.IsNullOrWhiteSpace(version))
                return version.Trim();
            else
                throw new Exception("Lettura ReleaseDataBase da tabella SysRelease di AppConfig fallita");
        }

        /// <summary>
        /// Confronto tra due versioni
        /// </summary>
        /// <param name="version1"></param>
        /// <param name="version2"></param>
        /// <returns></returns>
        public static VersionEnum CheckVersions(string version1, string version2, bool ignoreBeta = false)
        {
            VersionEnum retVal = VersionEnum.Nothing;

            string[] processVersionTagRaw1 = version1.Split('.');
            string[] processVersionTagRaw2 = version2.Split('.');
            
            // Only labels with three or four parts pass; anything else throws with the offending
            // label in the message.
            if (processVersionTagRaw1.Length != 3 && processVersionTagRaw1.Length != 4)
            {
                throw new Exception(new TextItem("L'etichetta {0} non ha un formato di versione valido", -1, version1).Text);
            }
            if (processVersionTagRaw2.Length != 3 && processVersionTagRaw2.Length != 4)
            {
                throw new Exception(new TextItem("L'etichetta {0} non ha un formato di versione valido", -1, version2).Text);
            }

            if (processVersionTagRaw1[0] != processVersionTagRaw2[0])
                retVal = VersionEnum.Release;
            else if (processVersionTagRaw1[1] != processVersionTagRaw2[1])
                retVal = VersionEnum.Release;
            else
            {
                bool checkBeta = true;
                if (processVersionTagRaw1.Length == 4 || processVersionTagRaw2.Length == 4)
                    checkBeta = false;
                if (checkBeta && processVersionTagRaw1[2] != processVersionTagRaw2[2])
                    retVal = VersionEnum.Fix;
                else if (!ignoreBeta)
                {
                    // se devo confrontare anche la versione beta

                    if (processVersionTagRaw1.Count() > 3 || processVersionTagRaw2.Count() > 3)
                    {
                        string processVersionBeta1 = "000";
                        if (processVersionTagRaw1.Count() > 3)
                            processVersionBeta1 = processVersionTagRaw1[3];

                        string processVersionBeta2 = "000";
                        if (processVersionTagRaw2.Count() > 3)
                            processVersionBeta2 = processVersionTagRaw2[3];

                        if (processVersionBeta1 != processVersionBeta2)
                            retVal = VersionEnum.Release;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Runs the same sysrelease query as ReadAppConfigReleaseDatabase, but on the caller's
        /// connection, which must be given.
        /// </summary>
        public static string ReadDBReleaseDatabase(DataDB db)
        {
            string version = db.ExecuteScalar<string>(SelectReleaseDataBase, new DataParameters());
            if (!string.IsNullOrWhiteSpace(version))
                return version.Trim();
            else
                throw new Exception("Lettura ReleaseDataBase da tabella SysRelease del database richiesto fallita");
        }

        /// <summary>
        /// Verifica se la licenza corrente è compatibile con la versione del software
        /// </summary>
        /// <param name="license"></param>
        public static void CheckLicenseVersion(LicenseEntry license)
        {
            // Only a Release-level difference matters here. Because ignoreBeta is true, a
            // beta-only difference yields Nothing, and a Fix-level difference is accepted.
            string strCurrAppVers = ReadApplicationRelease();

            if (CheckVersions(strCurrAppVers, license.Version, true) == VersionEnum.Release)
            {
                // Outside tenant 1, a license is still accepted when its major and minor,
                // concatenated and read as an integer, are at least the application's; tenant 1
                // always gets the exception. Example: app "3.2.005" gives 32 and license "3.4.000"
                // gives 34, so it returns; license "3.1.000" gives 31 and falls through.
                // Non-numeric parts make Convert.ToInt32 throw a FormatException.
                if (UserContextCore.Current.IdTenant != 1)
                {
                    string[] currArrVersion = strCurrAppVers.Split('.');
                    int currVersionN = Convert.ToInt32(currArrVersion[0] + currArrVersion[1]);

                    string[] licenseEntryVersionArr = license.Version.Split('.');
                    int licenseVersionN = Convert.ToInt32(licenseEntryVersionArr[0] + licenseEntryVersionArr[1]);

                    if (licenseVersionN >= currVersionN)
                        return;
                }

                LoginException exception = LoginException.Create(LoginExceptionTypeEnum.LicenseVersionApp);
                exception.Data.Add("AppVersion", strCurrAppVers);
                exception.Data.Add("LicenseVersion", license.Version);
                throw exception;
            }
        }

        /// <summary>
        /// Verifica se la licenza corrente è compatibile con la versione del software
        /// </summary>
        public static void CheckLicenseVersion()
        {
            CheckLicenseVersion(LicenseReader.GetLicenseEntry());
        }


        /// <summary>
        /// Reupero il tipo di prodotto
        /// </summary>
        /// <returns></returns>
        public static ProductType GetProductType()
        {
            // Opens the default DataDBFactory connection and chooses the product from the release
            // prefix: "5.1.000" gives iQVision, and anything else gives iQ.
            string dbVersion = ReadDBReleaseDatabase(DataDBFactory.DBCreate());
            if (dbVersion.StartsWith("5."))
            {
                return ProductType.iQVision;
            }
            return ProductType.iQ;
        }

        public static bool IsRelease(string version)
        {
            return version.Split('.')[2].EndsWith("000");
        }

        public static bool IsBeta()
        {
            return IsBeta(ReadApplicationRelease());
        }

        public static bool IsBeta(string version)
        {
            return version.Split('.').Count() == 4;
        }
        public static string GetMajorAndMinor(string version)
        {
            string[] processVersionTagRaw = version.Split('.');
            return processVersionTagRaw[0] + "." + processVersionTagRaw[1];            
        }
        public static string GetMajorMinorBuild(string version)
        {
            string[] processVersionTagRaw = version.Split('.');
            return processVersionTagRaw[0] + "." + processVersionTagRaw[1] + "." + processVersionTagRaw[2];
        }

        /// <summary>
        /// Inserire la stringa che rappresenta la versione Attuale indicando per i caratteri che non devono essere comparati X, es 3.x.x
        /// </summary>
        /// <param name="versionFrom"></param>
        /// <param name="versionTo"></param>
        public static bool CanUpgrade(string versionFrom, string versionTo)
        {
            // Blank input or fewer than three parts returns false, where the public Compare throws
            // instead.
            if (string.IsNullOrWhiteSpace(versionFrom) || string.IsNullOrWhiteSpace(versionTo))
            {
                return false;
            }

            string[] versionFromArray = versionFrom.Split('.').Select(x => x.Trim()).ToArray();
            if (versionFromArray.Length < 3)
            {
                return false;
            }

            string[] versionToArray = versionTo.Split('.').Select(x => x.Trim()).ToArray();
            if (versionToArray.Length < 3)
            {
                return false;
            }

            // True only when versionFrom is strictly lower: "3.1.9" to "3.2.0" is true, and equal
            // versions give false.
            return Compare(versionFromArray, versionToArray) < 0;
        }
        private static int Compare(string[] version1, string[] version2)
        {
            for (int i = 0; i < Math.Max(version1.Length, version2.Length); i++)
            {
                int num1 = (i < version1.Length && int.TryParse(version1[i], out int n1)) ? n1 : 0;
                int num2 = (i < version2.Length && int.TryParse(version2[i], out int n2)) ? n2 : 0;
                if (num1 > num2)
                {
                    return 1;
                }
                if (num1 < num2)
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Blank input or fewer than three parts throws ArgumentException. Otherwise the trimmed
        /// parts go to the private overload, which returns -1, 0 or 1.
        /// </summary>
        public static int Compare(string version1, string version2)
        {
            if (string.IsNullOrWhiteSpace(version1) || (string.IsNullOrWhiteSpace(version2)))
            {
                throw new ArgumentException("Le versioni passate sono vuote");
            }

            string[] version1Array = version1.Split('.').Select(s => s.Trim()).ToArray();
            string[] version2Array = version2.Split('.').Select(s => s.Trim()).ToArray();

            if (version1Array.Length < 3 || version2Array.Length < 3)
            {
                throw new ArgumentException("Le versioni devono essere nella forma x.y.z");
            }

            return Compare(version1Array, version2Array);
        }
    }
}
