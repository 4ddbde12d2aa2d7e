/*
 * Runs report items on the report service: reading data and configuration, managing schedules,
 * uploading files and executing reports. It inherits the sub-clients and the disposed/cancelled
 * callback filtering from AbstractServiceClient. Report execution writes any returned bytes to a
 * temporary file and passes its path to the caller together with the result.
 */
using Pellarex.EstroAF.Proxy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
    public class ReportServiceClient : AbstractServiceClient, IDisposable
    {
        public ReportServiceClient(string itemName, CancellationToken token, Action<Exception> exceptionHandler = null)
            : base(itemName, token, exceptionHandler)
        {
        }

        public void SaveReportScheduleAsync(ReportScheduleEntity schedule, Action callback)
        {
            new ReportServiceProxy(CancellationToken, mExceptionCallback).UpdateScheduleAsync(mItemName, schedule, () =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke();
                }
            });
        }

        /// <summary>
        /// Sends the caller's reportItemName rather than this client's item name, so it can remove
        /// a schedule belonging to another report item.
        /// </summary>
        public void DeleteReportScheduleAsync(string reportItemName, string scheduleName, Action callback)
        {
            new ReportServiceProxy(CancellationToken, mExceptionCallback).DeleteScheduleAsync(reportItemName, scheduleName, () =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke();
                }
            });
        }


        /// <summary>
        /// Suorita raportti ja palauta tiedostopolku sekä tuloskenttä
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        public void ExecuteReportAsync(AbstractReportEntity entity, ReportOuputType outputType, Action<ResultEntity, string> callback)
        {
            var proxy = new ReportServiceProxy(CancellationToken, mExceptionCallback);
            // The proxy's callback is wrapped in an explicit Action<BinaryResultEntity> because
            // the result carries the report bytes.
            proxy.ExecuteReportAsync(mItemName, entity, outputType, new Action<BinaryResultEntity>((result) =>
            {
                // Stays empty when the client is no longer live or the result has no bytes, so the
                // callback's path argument may be an empty string.
                var tempFile = string.Empty;
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    entity.PropagateResultEntity(result);
                    if (result.Bytes != null)
                    {
                        var ext = string.Empty;
                        // Picks the file extension from the output type, for example MsExcel gives
                        // ".xlsx". A type not listed leaves ext empty, and the temporary file gets
                        // no extension.
                        switch (outputType)
                        {
                            case ReportOuputType.PdfFormat:
                                ext = ".pdf";
                                break;
                            case ReportOuputType.MsExcel:
                                ext = ".xlsx";
                                break;
                            case ReportOuputType.MsWord:
                                ext = ".docx";
                                break;
                            case ReportOuputType.NativeReport:
                                ext = ".rpt";
                                break;
                            case ReportOuputType.Xml:
                                ext = ".xml";
                                break;
                        }
                        tempFile = TempFileHelper.GetTempFileName(ext);
                        // FileMode.Create overwrites an existing file at that path. All of
                        // result.Bytes is written in one call and the stream is closed before the
                        // callback.
                        var fi = new FileStream(tempFile, FileMode.Create, FileAccess.Write, FileShare.Write);
                        fi.Write(result.Bytes, 0, result.Bytes.Length);
                        fi.Close();
                    }
                }
                // Checked again after the file is written. If the client is disposed or cancelled
                // by then, the file stays on disk and the caller is not told.
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(result, tempFile);
                }

            }));
        }

        public void ReadAsync(GenericParamEntity param, Action<AbstractReportEntity> callback)
        {
            new ReportServiceProxy(CancellationToken, mExceptionCallback).ReadAsync(mItemName, param, (ent) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(ent);
                }
            });
        }

        public void ReadConfigAsync(Action<ReportConfig> callback)
        {
            new ReportServiceProxy(CancellationToken, mExceptionCallback).GetConfigAsync(mItemName, (conf) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(conf);
                }
            });
        }

        public void ReadReportSchedulesAsync(Action<List<ReportScheduleEntity>> callback)
        {
            new ReportServiceProxy(CancellationToken, mExceptionCallback).GetReportSchedulesAsync(mItemName, (conf) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(conf);
                }
            });
        }

        /// <summary>
        /// Save filePath contents to service
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="entity"></param>
        /// <param name="callback"></param>
        /// <param name="exceptionCallback"></param>
        public void UploadConservationFileAsync(string filePath, AbstractReportEntity entity, Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            // The per-call exception handler takes priority over the client-wide one, as in the
            // base class's UploadLargeFileAsync.
            var proxy = new ReportServiceProxy(CancellationToken, exceptionCallback ?? mExceptionCallback);
            proxy.UploadConservationFileAsync(mItemName, filePath, entity, (r) =>
            {
                if (!mIsDisposed && !CancellationToken.IsCancellationRequested)
                {
                    callback?.Invoke(r);
                }
            });
        }

        /// <summary>
        /// The base constructor calls this, so the template sub-client of a report client talks
        /// through a ReportServiceProxy.
        /// </summary>
        protected override ITemplateProxy GetTemplateProxy()
        {
            return new ReportServiceProxy(CancellationToken, mExceptionCallback);
        }
    }


}
