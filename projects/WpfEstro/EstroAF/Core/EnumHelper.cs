using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client-side access to the selectable value lists (ControlEnum) read by ControlEnumDAL from
    /// the application, framework, customer and script files. The lists are read once, on first
    /// use.
    /// </summary>
    public static class EnumHelper
    {
        private static readonly object mLock = new object();
        private static List<EnumEntity> mEnums;

        private static List<EnumEntity> Enums
        {
            get
            {
                lock (mLock)
                {
                    if (mEnums == null)
                    {
                        mEnums = new ControlEnumDAL().ReadEnums();
                    }
                    return mEnums;
                }
            }
        }

        /// <summary>
        /// The entries of the list with the given name (the first one, when several sources define
        /// it); an unknown name gives an empty list.
        /// </summary>
        public static List<EnumEntry> GetEnums(string enumName)
        {
            EnumEntity enumEntity = Enums.FirstOrDefault(a => a.Name == enumName);
            if (enumEntity == null || enumEntity.Values == null)
            {
                return new List<EnumEntry>();
            }
            return enumEntity.Values.Select(a => new EnumEntry { Text = a.Text, Value = a.Value, ImageQualifiedName = a.ImageQualifiedName }).ToList();
        }

        /// <summary>
        /// Names of the lists the grid designer can bind a column to.
        /// </summary>
        public static IEnumerable<string> GetGridDesignerEnumNames()
        {
            return Enums.Select(a => a.Name).Distinct();
        }
    }
}
