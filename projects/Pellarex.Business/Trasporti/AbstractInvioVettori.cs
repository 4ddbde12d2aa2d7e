/*
 * Default base class for the exporter plug-ins that EsportazioneVettoriEngine loads as
 * IInvioVettori. Every hook does nothing, CheckDocuments reports no errors, and OnInit only stores
 * the parameters. The engine calls OnInit, OnBefore, CheckDocuments, Action and OnAfter in that
 * order, so a subclass overrides just the steps it needs. UploadFileFTP is a helper for subclasses
 * to call from those hooks. It takes its server and credentials from the stored parameters, so it
 * only works after OnInit has run.
 */
namespace Pellarex.Trasporti
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using Pellarex.EstroAF;

    /// <summary>
    /// Base di Invio Vettori.
    /// </summary>
    public abstract class AbstractInvioVettori : IInvioVettori
    {
        #region Public Properties.

        /// <summary>
        /// Parametri inseriti in maschera.
        /// </summary>
        public EsportazioneVettoriParamEntity mEsportazioneVettoriParam { get; set; }

        #endregion Public Properties.

        #region Public Methods.

        /// <summary>
        /// Action.
        /// </summary>
        /// <param name="result">result.</param>
        public virtual void Action(ResultEntity result)
        {
        }

        /// <summary>
        /// Controlli su i documenti da inviare.
        /// </summary>
        public virtual List<RigaEsportazioneVettoriErrore> CheckDocuments()
        {
            // An empty list means the engine reports no errors and deselects no document before
            // calling Action.
            return new List<RigaEsportazioneVettoriErrore>();
        }

        /// <summary>
        /// OnAfter.
        /// </summary>
        public virtual void OnAfter()
        {
        }

        /// <summary>
        /// OnBefore.
        /// </summary>
        public virtual void OnBefore()
        {
        }

        /// <summary>
        /// Init di quello che serve per il trasporto.
        /// </summary>
        /// <param name="genericParam">Entity generica.</param>
        public virtual void OnInit(EsportazioneVettoriParamEntity genericParam)
        {
            // UploadFileFTP and subclasses read CategoriaVettori from this property, so an
            // override that skips base.OnInit leaves it null and the upload throws
            // NullReferenceException.
            mEsportazioneVettoriParam = genericParam;
        }

        #endregion Public Methods.

        #region Protected Methods.

        /// <summary>
        /// Effettua il trasferimento dei files all'indirizzo FTP indicato.
        /// </summary>
        /// <param name="filesToUpload">Files da trasferire.</param>
        /// <param name="ftpDirDestinazione">Directory FTP d'arrivo.</param>
        protected virtual void UploadFileFTP(List<string> filesToUpload, string ftpDirDestinazione)
        {
            // Solo se è previsto l'upload passo dalla procedura.
            if (mEsportazioneVettoriParam.CategoriaVettori.InvioTramiteFTP)
            {
                // Paths that do not exist are skipped without a message, and each existing file is
                // sent in its own request.
                foreach (string file in filesToUpload)
                {
                    FileInfo fileToUpload = new FileInfo(file);
                    if (fileToUpload.Exists)
                    {
                        string filePath = Path.Combine(ftpDirDestinazione, fileToUpload.Name);
                        string filePathFTP = string.Format("{0}/{1}", ftpDirDestinazione, fileToUpload.Name);

                        FtpWebRequest requestFtp = (FtpWebRequest)WebRequest.Create(string.Format(@"ftp://{0}", (mEsportazioneVettoriParam.CategoriaVettori.FTPUrl + @"/" + filePathFTP)));
                        requestFtp.Method = WebRequestMethods.Ftp.UploadFile;
                        requestFtp.Credentials = new NetworkCredential(mEsportazioneVettoriParam.CategoriaVettori.FTPUserName, mEsportazioneVettoriParam.CategoriaVettori.FTPPassword);
                        // The transfer uses passive mode and binary type, closes the connection
                        // after each file and asks for TLS on the control and data channels.
                        requestFtp.UsePassive = true;
                        requestFtp.UseBinary = true;
                        requestFtp.KeepAlive = false;
                        requestFtp.EnableSsl = true;

                        // The whole file is loaded into a buffer sized to its length and closed
                        // before the FTP connection is opened.
                        FileStream t = File.OpenRead(file);
                        byte[] contenuto = new byte[t.Length];
                        t.Read(contenuto, 0, contenuto.Length);
                        t.Close();

                        // Opening the request stream starts the upload, and closing it ends the
                        // transfer of this file.
                        Stream fileStream = requestFtp.GetRequestStream();
                        fileStream.Write(contenuto, 0, contenuto.Length);
                        fileStream.Close();
                    }
                }
            }
        }
        #endregion Protected Methods.
    }
}
