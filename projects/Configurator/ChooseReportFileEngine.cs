/*
 * Lists the .rpt report files under the RptUser folder of the ExtensionPath setting as a flat list
 * that encodes a tree. Each entry records its parent folder name, its path relative to RptUser,
 * whether it is a file or a folder, and its depth.
 */
namespace Configurator
{
    using System.IO;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;

    public class ChooseReportFileEngine : ModalEngineBase
    {
        private ChooseReportFileEngine(string itemName) : base(itemName) { }
        
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseReportFileEntity entity = base.Read(param) as ChooseReportFileEntity;
            string path = Path.Combine(ConfigurationManager.AppSettings["ExtensionPath"], "RptUser");
            ObservableList<FileInformation> tree = new ObservableList<FileInformation>();
            this.RecursiveGetSetupItem(path, "*.rpt", tree, 0, path);
            entity.AvailableFiles = tree;
            return entity;
        }

        /// <summary>
        /// Depth-first walk: a folder's matching files are added first, then each subfolder entry,
        /// followed at once by its own contents at level + 1. Folders are listed even when they
        /// hold no .rpt file, and a missing root makes Directory.GetFiles throw.
        /// </summary>
        private void RecursiveGetSetupItem(string dir, string searchPattern, ObservableList<FileInformation> list, short level, string removePrefix)
        {
            string[] fileList = Directory.GetFiles(dir, searchPattern);
            // RelativeFolder strips removePrefix and the surrounding backslashes. Example: with
            // the root at C:\Ext\RptUser, C:\Ext\RptUser\Sales\a.rpt gives Sales, and a file in
            // the root itself gives an empty string.
            foreach(string file in fileList)
                list.Add(new FileInformation() { Name = Path.GetFileName(file), Folder = Path.GetDirectoryName(file), RelativeFolder = Path.GetDirectoryName(file).Replace(removePrefix, "").Trim(new char[] { '\\' }), Parent = Path.GetFileName(dir), Type = MyFolderElementType.File, TreeLevel = level });

            string[] dirList = Directory.GetDirectories(dir);
            foreach(string fileDir in dirList)
            {
                list.Add(new FileInformation() { Name = Path.GetFileName(fileDir), Folder = Path.GetDirectoryName(fileDir), RelativeFolder = Path.GetDirectoryName(fileDir).Replace(removePrefix, "").Trim(new char[] { '\\' }), Parent = Path.GetFileName(dir), Type = MyFolderElementType.Folder, TreeLevel = level });
                RecursiveGetSetupItem(fileDir, searchPattern, list, (short)(level + 1), removePrefix);
            }
        }
    }
}
