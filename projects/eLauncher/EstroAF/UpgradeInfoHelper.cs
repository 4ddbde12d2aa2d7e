/*
 * Works out which post-update steps apply by comparing the major.minor version in versione.txt
 * with this assembly's version. CheckUpgrade ORs together the flags of every table entry whose
 * combined version lies in between, and it also detects the beta layout from which files are
 * present. GetVersionInfo parses the same file into a VersionInfo for display, and
 * UpgradeInfo.AdminPrivilege tells callers whether the result needs elevation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Pellarex.EstroAF {

    public static class UpgradeInfoHelper {
        #region declaration

        /// <summary>
        /// Built lazily on the first CheckUpgrade call and reused afterwards.
        /// </summary>
        private static List < UpgradeInfo > mUpgradeInfoList;

        #endregion

        #region public methods

        public static UpgradeInfo CheckUpgrade()
            {
            if (mUpgradeInfoList == null) {
                mUpgradeInfoList = FillList();
            }
            // A beta layout is recognised by eLauncher.xml being present while
            // eLauncher.exe.config is missing; this check runs before any version file is read.
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eLauncher.exe.config")) && File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "eLauncher.xml")))
                return new UpgradeInfo() { PreupdateOperation = PreupdateOperation.VerBeta };

            string versionFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "versione.txt");
            if (File.Exists(versionFilePath)) {
                string currentVerString = File.ReadAllText(versionFilePath).Trim();
                if (!string.IsNullOrEmpty(currentVerString)) {
                    string[] currVerArray = currentVerString.Split(new char[1] { '.' });
                    // Exactly three dot-separated parts are required here, and only major and
                    // minor are compared; a fix-only difference returns an empty result.
                    if (currVerArray.Length == 3) {
                        int currMajor = 0;
                        int currMinor = 0;
                        if (int.TryParse(currVerArray[0], out currMajor) && int.TryParse(currVerArray[1], out currMinor)) {
                            Version assVersion = Assembly.GetExecutingAssembly().GetName().Version;
                            if (currMajor != assVersion.Major || (currMajor == assVersion.Major && currMinor != assVersion.Minor)) {
                                // Major and minor digits are concatenated; for example, file
                                // "3.5.012" with assembly 4.1 gives 35 and 41.
                                int version = int.Parse(string.Format("{0}{1}", currMajor, currMinor));
                                int assemblyVersion = int.Parse(string.Format("{0}{1}", assVersion.Major, assVersion.Minor));
                                // With 35 and 41, the entries 40 and 41 fall in the range, so the
                                // result has UpdatePrerequisite and SetShortcut true,
                                // InstallerSettings false and Version 41.
                                var upgradeInfoList = mUpgradeInfoList.Where(a => a.Version > version && a.Version <= assemblyVersion);
                                UpgradeInfo result = new UpgradeInfo();
                                foreach (var item in upgradeInfoList)
                                    {
                                    result.InstallerSettings |= item.InstallerSettings;
                                    result.SetShortcut |= item.SetShortcut;
                                    result.UpdatePrerequisite |= item.UpdatePrerequisite;
                                    }
                                // DefaultIfEmpty makes Version 0 when no table entry falls in the
                                // range.
                                result.Version = upgradeInfoList.Select(a => a.Version).DefaultIfEmpty().Max();
                                return result;
                            }
                        }
                    }
                }
            }
            // Returned when the file is missing, empty or malformed, or when the versions match:
            // all flags false and Version 0.
            return new UpgradeInfo();
            }

        /// <summary>
        /// Stores the CheckUpgrade result on the entity, even when it carries no flags.
        /// </summary>
        public static void PrepareEntityIfNeeded(SetupEntity entity)
            {
            UpgradeInfo result = CheckUpgrade();
            entity.UpgradeInfo = result;
            }

        public static VersionInfo GetVersionInfo(string versionFilePath)
            {
            if (File.Exists(versionFilePath)) {
                string currentVerString = File.ReadAllText(versionFilePath).Trim();
                if (!string.IsNullOrEmpty(currentVerString)) {
                    string[] currVerArray = currentVerString.Split(new char[1] { '.' });
                    if (currVerArray.Length >= 3) {
                        int currMajor = 0;
                        int currMinor = 0;
                        int currFix = 0;
                        int currBeta = 0;
                        int.TryParse(currVerArray[0], out currMajor);
                        int.TryParse(currVerArray[1], out currMinor);
                        int.TryParse(currVerArray[2], out currFix);
                        if (currVerArray.Length > 3) {
                            int.TryParse(currVerArray[3], out currBeta);
                        }
                        return new VersionInfo() {
                            MajorNumber = currMajor,
                            MinorNumber = currMinor,
                            FixNumber = currFix,
                            BetaNumber = currBeta
                        };
                    }
                }
            }
            return null;
            }

        #endregion

        #region private

        /// <summary>
        /// Each Version key is the concatenated major and minor number, compared with the values
        /// built in CheckUpgrade.
        /// </summary>
        private static List < UpgradeInfo > FillList()
            {
            return new List < UpgradeInfo >() {
                new UpgradeInfo () { Version = 30, UpdatePrerequisite = true, SetShortcut = true },
                new UpgradeInfo () { Version = 40, UpdatePrerequisite = true, SetShortcut = true },
                new UpgradeInfo () { Version = 41, UpdatePrerequisite = false, SetShortcut = true }
            };
            }

        #endregion
    }

    public class VersionInfo {
        #region public properties

        public int MajorNumber{ get; set; }

        public int MinorNumber { get; set; }

        public int FixNumber { get; set; }

        public int BetaNumber { get; set; }

        #endregion

        #region public methods

        public override string ToString()
            {
            if (BetaNumber == 0) {
                return string.Format("{0}.{1}.{2:000}", MajorNumber, MinorNumber, FixNumber);
            } else {
                return string.Format("{0}.{1}.{2:000}.{3:000}", MajorNumber, MinorNumber, FixNumber, BetaNumber);
            }

            }

        #endregion
    }

    public class UpgradeInfo {
        #region public properties

        public int Version { get; set; }

        /// <summary>
        /// True when any of the three post-update flags is set.
        /// </summary>
        public bool AdminPrivilege { get { return SetShortcut || InstallerSettings || UpdatePrerequisite; } }

        public bool SetShortcut { get; set; }

        public bool InstallerSettings { get; set; }

        public bool UpdatePrerequisite { get; set; }

        public PreupdateOperation PreupdateOperation { get; set; }
        #endregion
    }
}
