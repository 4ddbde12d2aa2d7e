/*
 * Fetches ImageData by codArt and file name or by id, lists ImageItems for a codArt, and supplies
 * an empty image.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IProductImageDAL
    {
        ImageData GetImage(string codArt, string fileName, DatabaseInfo dbInfo);
        ImageData GetImage(int id, DatabaseInfo dbInfo);
        ImageData GetEmptyImage();
        List<ImageItem> GetImages(string codArt, DatabaseInfo dbInfo);
    }
}
