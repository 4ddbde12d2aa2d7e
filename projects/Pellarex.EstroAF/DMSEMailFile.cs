/*
 * Adapts a DMSDocInfo record to IEMailFile: the converting constructor copies its id, builds a
 * file name capped at 255 characters and multiplies its size by 1024.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class DMSEMailFile : IEMailFile
    {
        public DMSEMailFile()
        {
        }

        public DMSEMailFile(DMSDocInfo dmsDocInfo)
        {
            IDDoc = dmsDocInfo.IDDoc;
            Name = GetFileName(dmsDocInfo);
            // Example: a Size of 3 becomes 3072.
            Size = (dmsDocInfo.Size * 1024);
        }

        [DataMember, Column("IDDoc")]
        public int IDDoc { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public decimal Size { get; set; }

        [DataMember]
        public EntityState State { get; set; }

        /// <summary>
        /// Cuts only the name, so that name, dot and lowercased extension total at most 255
        /// characters. For example, a 260-character name with extension PDF gives 260 + 1 + 3 - 255
        /// = 9 to cut, which leaves 251 + 4 = 255. The extension must be at most 254 characters for
        /// the cut to fit inside the name.
        /// </summary>
        public static string GetFileName(DMSDocInfo dmsDocInfo)
        {
            string aName = dmsDocInfo.Name;
            int aTruncateLength = aName.Length + 1 + dmsDocInfo.FileExtension.Length - 255;
            if (aTruncateLength > 0)
            {
                aName = aName.Substring(0, aName.Length - aTruncateLength);
            }

            return aName + "." + dmsDocInfo.FileExtension.ToLower();
        }
    }
}
