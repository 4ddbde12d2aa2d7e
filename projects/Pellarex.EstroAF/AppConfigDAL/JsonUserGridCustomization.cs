/*
 * Groups column definition and grid setting lists; both start empty, so a new instance has lists
 * rather than null.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.AppConfigDAL
{
    internal class JsonUserGridCustomization
    {
        public List<UserColumnDefinitionInfo> Definitions { get; set; } = new List<UserColumnDefinitionInfo>();

        public List<UserGridSettings> Settings { get; set; } = new List<UserGridSettings>();
    }
}
