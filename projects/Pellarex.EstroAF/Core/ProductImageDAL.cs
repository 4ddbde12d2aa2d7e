/*
 * Reads product images for an article code from the MAGImmaginiArticoli table of a tenant
 * database, plus a placeholder image embedded in an assembly. Each returned ImageData uses the
 * generic octet-stream content type, so callers cannot use it to tell image formats apart.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pellarex.EstroAF.Core
{
    public class ProductImageDAL : IProductImageDAL
    {
        public ImageData GetEmptyImage()
        {
            // Data is null when the embedded resource is not found.
            return new ImageData
            {
                ContentType = "application/octet-stream",
                Data = GetImage( "no_image.png" ),
                FileName = "no_image.png"
            };
        }

        public ImageData GetImage( string codArt, string fileName, DatabaseInfo dbInfo )
        {
            var db = DataDBFactory.DBCreate( dbInfo );

            var parameters = new DataParameters();
            parameters.Add( new DataParameter( "CodArt", DataType.String, codArt ) );

            var sql = "SELECT TOP 1 [Immagine], [NomeFile] FROM [MAGImmaginiArticoli] WHERE [CodArt] = @CodArt AND [Predefinita] = 1";

            // FileName is added only when a name is given, and the fallback query reuses this
            // parameter list, so it applies the same name filter.
            if( !string.IsNullOrEmpty( fileName ) )
            {
                parameters.Add( new DataParameter( "FileName", DataType.String, fileName ) );
                sql += " AND NomeFile = @FileName";
            }

            var imageData = db.ExecuteRead<DBImageData>( sql, parameters );

            // No default (Predefinita = 1) image matched, so any image of the article is taken;
            // null comes back only if both queries find nothing.
            if( imageData == null )
            {
                sql = "SELECT TOP 1 [Immagine], [NomeFile] FROM [MAGImmaginiArticoli] WHERE [CodArt] = @CodArt";
                if( !string.IsNullOrEmpty( fileName ) )
                    sql += " AND NomeFile = @FileName";

                imageData = db.ExecuteRead<DBImageData>( sql, parameters );
            }

            if( imageData != null )
            {
                return new ImageData
                {
                    ContentType = "application/octet-stream",
                    Data = imageData.FileContent,
                    FileName = imageData.FileName
                };
            }

            return null;
        }

        public ImageData GetImage( int id, DatabaseInfo dbInfo )
        {
            // A new ImageData is returned even when no row matches, with Data set to whatever
            // ExecuteScalar yields and FileName set to the ID as text, e.g. 42 gives "42".
            var imageData = DataDBFactory.DBCreate( dbInfo ).ExecuteScalar<byte[]>( "SELECT [Immagine] FROM [MAGImmaginiArticoli] WHERE [IdImmagine] = @Id", new DataParameter( "Id", DataType.Int, id ) );

            return new ImageData
            {
                ContentType = "application/octet-stream",
                Data = imageData,
                FileName = id.ToString()
            };
        }

        /// <summary>
        /// Resource names use dots as separators, so "icons/x.png" is looked up as
        /// "Pellarex.EstroAF.ProductImages.icons.x.png".
        /// </summary>
        private byte[] GetImage( string imageName, Assembly resourceAssembly = null )
        {
            // Defaults to the assembly of this object's runtime type.
            resourceAssembly = resourceAssembly ?? GetType().Assembly;

            var fileStream = EmbeddedResourceHelper.GetResource( $"Pellarex.EstroAF.ProductImages.{imageName.Replace( "/", "." )}", resourceAssembly );
            if( null != fileStream )
            {
                // The whole resource is read into one buffer sized from the stream length, then
                // the stream is closed.
                var Buffer = new byte[fileStream.Length];
                fileStream.Read( Buffer, 0, Convert.ToInt32( fileStream.Length ) );
                fileStream.Close();
                fileStream.Dispose();

                return Buffer;
            }

            return null;
        }

        public List<ImageItem> GetImages( string codArt, DatabaseInfo dbInfo )
        {
            var db = DataDBFactory.DBCreate( dbInfo );

            // The default image comes first, then the rest by ascending IdImmagine.
            return db.ExecuteRead<List<ImageItem>>( "SELECT [NomeFile], [IdImmagine] FROM [MAGImmaginiArticoli] WHERE [CodArt] = @CodArt ORDER BY [Predefinita] DESC, IdImmagine ASC", new DataParameter( "CodArt", DataType.String, codArt ) );
        }


        /// <summary>
        /// Maps the two columns that the single-image queries select.
        /// </summary>
        private class DBImageData
        {
            [Column( "NomeFile" )]
            public string FileName { get; set; }

            [Column( "Immagine" )]
            public byte[] FileContent { get; set; }
        }


    }
}
