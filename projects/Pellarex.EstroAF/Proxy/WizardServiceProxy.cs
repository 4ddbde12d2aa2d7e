/*
 * Wraps the wizard operations of the remote WizardService as callback methods. Each method packs
 * its arguments into a JsonVisionRPC and passes it to the base MakeRPCAsync. ToNextStateAsync and
 * ToLastStateAsync can return a result carrying a POLLING_TABLE entry. In that case the caller's
 * callback is held back, and a one-minute timer repeatedly calls CompletePolling until a result
 * arrives without that entry. The current polling job is kept in mPollingInfo. Timer ticks,
 * responses and the error handler all use it to decide whether to retry, deliver or drop a result.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.ComponentModel;
using static Pellarex.EstroAF.Proxy.WizardServiceProxy;

namespace Pellarex.EstroAF.Proxy
{
    public class WizardServiceProxy : ServiceProxyBase, ITemplateProxy
    {
        /// <summary>
        /// The timer fires 60000 ms after each Start. The Elapsed handler stops it at once, so each
        /// StartPolling yields exactly one check.
        /// </summary>
        private System.Timers.Timer mPollingTimer;
        /// <summary>
        /// Holds the current polling job, or null when none is active. CompletePollingAsync
        /// compares it by reference to detect that a newer request has replaced its job.
        /// </summary>
        private WizardPollingInfo mPollingInfo;
        public WizardServiceProxy(
            CancellationToken token, Action<Exception> exceptionHandler) : base(token, exceptionHandler)
        {
            mPollingTimer = new System.Timers.Timer(60000);
            mPollingTimer.Elapsed += new ElapsedEventHandler(PollingTimer_Elapsed);
        }

        /// <summary>
        /// Clears the job and stops and disposes the timer. The null-conditional calls allow for
        /// the timer field already being null.
        /// </summary>
        ~WizardServiceProxy()
        {
            mPollingInfo = null;
            mPollingTimer?.Stop();
            mPollingTimer?.Dispose();
            mPollingTimer = null;
        }

        /// <summary>
        /// 執行某Action
        /// </summary>
        public void ExecuteActionAsync(string itemName, string actionName, AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            // Pars and Types are parallel arrays matched by position, one Type per argument. The
            // same pattern is used by every RPC built in this class.
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ExecuteAction",
                ItemName = itemName,
                Pars = new object[] { itemName, actionName, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(AbstractWizardEntity) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// 暫存實體
        /// </summary>
        public void SaveStateAsync(string itemName, WizardState wizardState, AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "SaveState",
                ItemName = itemName,
                Pars = new object[] { itemName, wizardState, entity },
                Types = new Type[] { typeof(string), typeof(WizardState), typeof(AbstractWizardEntity) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// 刪除暫存實體
        /// </summary>
        public void DeleteStateAsync(string itemName, WizardState wizardState, Action<ResultEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteState",
                ItemName = itemName,
                Pars = new object[] { itemName, wizardState },
                Types = new Type[] { typeof(string), typeof(WizardState) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// The server's reply is read as a string and discarded. The callback receives no value and
        /// only signals that the call completed.
        /// </summary>
        public void MakeDefaultTemplateAsync(string itemName, string templateName, Action callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "MakeDefaultTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<string>(rpc, (x) =>
            {
                callback.Invoke();
            });
        }

        /// <summary>
        /// Returns the entity saved under the given WizardState, for the states listed by
        /// GetSavedStatesAsync.
        /// </summary>
        public void OpenStateAsync(string itemName, WizardState wizardState, Action<AbstractWizardEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "OpenState",
                ItemName = itemName,
                Pars = new object[] { itemName, wizardState },
                Types = new Type[] { typeof(string), typeof(WizardState) }
            };
            MakeRPCAsync<AbstractWizardEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        public void GetSavedStatesAsync(string itemName, Action<List<WizardState>> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetSavedStates",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<List<WizardState>>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        public void ToFirstStateAsync(string itemName, AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ToFirstState",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractWizardEntity) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// Clearing the job and stopping the timer first ensures an earlier job neither ticks again
        /// nor delivers. Any CompletePolling response still in flight sees mPollingInfo changed and
        /// drops itself.
        /// </summary>
        public void ToNextStateAsync(string itemName, AbstractWizardEntity entity, Action<string> startPolling, Action<ResultEntity> callback)
        {
            mPollingInfo = null;
            StopPolling();

            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ToNextState",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractWizardEntity) }
            };

            // Records OnErrorOnIgnoreException as the exception callback in mIgnoreExceptionInfo
            // before this RPC is issued.
            mIgnoreExceptionInfo = new IgnoreExceptionInfo()
            {
                ExceptionCallback = OnErrorOnIgnoreException
            };

            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                // A POLLING_TABLE entry means the step has not finished. The callback is then
                // handed to StartPolling rather than invoked, and startPolling receives the table
                // name right away. Without the entry, the result goes straight to the callback.
                if (result.Data.Contains("POLLING_TABLE"))
                {
                    StartPolling(itemName, result.Data.Get<string>("POLLING_TABLE"), callback);
                    startPolling?.Invoke(result.Data.Get<string>("POLLING_TABLE"));
                }
                else
                {
                    callback.Invoke(result);
                }
            });
        }

        /// <summary>
        /// 向server取得completePolling
        /// 此時可能接續在polling也可能polling已完全結束
        /// </summary>
        private void CompletePollingAsync(string itemName, string pollingTable, Action<ResultEntity> callback)
        {
            // Any exception raised while setting up this check, or while handling its response, is
            // caught and discarded.
            try
            {
                // Holds the job that was current when this check started. The result goes to
                // that job's callback, posted through that job's AsyncOperation.
                var pollingInfo = mPollingInfo;
                // The AsyncOperation was created by StartPolling on the thread that started the
                // job. Posting through it brings the final result back to that thread's context
                // and not to the timer thread.
                Action<ResultEntity> endPollingCallback = (ResultEntity r) =>
                {
                    pollingInfo.AsyncOperation.SafePost(() =>
                    {
                        pollingInfo.Callback.Invoke(r);
                    }, CancellationToken);
                };

                // The timer stays stopped while this check is outstanding. Only StartPolling
                // restarts it, either below or from OnErrorOnIgnoreException after a failure.
                StopPolling();

                mIgnoreExceptionInfo = new IgnoreExceptionInfo()
                {
                    ExceptionCallback = OnErrorOnIgnoreException
                };

                var rpc = new Core.JsonVisionRPC()
                {
                    Service = "WizardService",
                    Context = UserContextCore.SerializeForJsonVisionRPC(),
                    Method = "CompletePolling",
                    ItemName = itemName,
                    Pars = new object[] { itemName, pollingTable },
                    Types = new Type[] { typeof(string), typeof(string) }
                };
                MakeRPCAsync<ResultEntity>(rpc, (result) =>
                {
                    try
                    {
                        // A newer request has replaced this job, so this response is dropped.
                        if (mPollingInfo != pollingInfo)
                        {
                            return;
                        }

                        // The server still reports a polling table, so the job is restarted with
                        // the same table and callback. StartPolling stores a new
                        // WizardPollingInfo, which the next check will capture, and schedules
                        // another check 60 seconds later.
                        if (result.Data.Contains("POLLING_TABLE"))
                        {
                            StartPolling(itemName, pollingTable, pollingInfo.Callback);
                        }
                        else
                        {
                            // Final result: posted to the captured job's callback, and the timer
                            // is not restarted.
                            endPollingCallback.Invoke(result);
                        }
                    }
                    catch
                    {
                    }
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike ToNextStateAsync and ToLastStateAsync, this method neither clears mPollingInfo
        /// nor stops the timer, and it never starts polling.
        /// </summary>
        public void ToPreviousStateAsync(string itemName, AbstractWizardEntity entity, Action<ResultEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ToPreviousState",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractWizardEntity) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// Same flow as ToNextStateAsync with the ToLastState method: any existing job is cleared,
        /// and a POLLING_TABLE reply starts polling instead of invoking the callback.
        /// </summary>
        public void ToLastStateAsync(string itemName, AbstractWizardEntity entity, Action<string> startPolling, Action<ResultEntity> callback)
        {
            mPollingInfo = null;
            StopPolling();

            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ToLastState",
                ItemName = itemName,
                Pars = new object[] { itemName, entity },
                Types = new Type[] { typeof(string), typeof(AbstractWizardEntity) }
            };

            mIgnoreExceptionInfo = new IgnoreExceptionInfo()
            {
                ExceptionCallback = OnErrorOnIgnoreException
            };

            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                if (result.Data.Contains("POLLING_TABLE"))
                {
                    StartPolling(itemName, result.Data.Get<string>("POLLING_TABLE"), callback);
                    startPolling?.Invoke(result.Data.Get<string>("POLLING_TABLE"));
                }
                else
                {
                    callback.Invoke(result);
                }
            });
        }

        /// <summary>
        /// Configs are cached per proxy type and item name. On a hit the cached value is delivered
        /// through SafeInvokeForCachedData, and no RPC is made.
        /// </summary>
        public void GetConfigAsync(string itemName, Action<WizardConfig> callback)
        {
            if (CacheManager.ContainsKey(GetType(), itemName))
            {
                SafeInvokeForCachedData(() =>
                {
                    callback.Invoke(CacheManager.Get<WizardConfig>(GetType(), itemName));
                });

                return;
            }

            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "GetConfig",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<WizardConfig>(rpc, (result) =>
            {
                // The result is cached before the callback runs, so a repeat request for the same
                // item made from inside the callback already finds it in the cache.
                CacheManager.Add(GetType(), itemName, result);

                callback.Invoke(result);
            });
        }

        public void ReadAsync(string itemName, Action<AbstractWizardEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "Read",
                ItemName = itemName,
                Pars = new object[] { itemName },
                Types = new Type[] { typeof(string) }
            };
            MakeRPCAsync<AbstractWizardEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// The reply is read as the caller's type T, which must derive from AbstractBindableEntity.
        /// </summary>
        public void ReadFromTemplateAsync<T>(string itemName, string templateName, Action<T> callback) where T : AbstractBindableEntity
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFromTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<T>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// Sends the template's name, category, user, company flag and entity. The reply is read as
        /// object and discarded, and the callback gets no value.
        /// </summary>
        public void UpdateTemplateAsync<T>(string itemName, string templateName, string category, string user, bool isCompanyTemplate, T entity, Action callback) where T : AbstractBindableEntity
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "UpdateTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName, category, user, isCompanyTemplate, entity },
                Types = new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(bool), typeof(AbstractWizardEntity) }
            };
            MakeRPCAsync<object>(rpc, (result) =>
            {
                callback.Invoke();
            });
        }

        /// <summary>
        /// The reply is discarded, and the callback only signals completion.
        /// </summary>
        public void DeleteTemplateAsync(string itemName, string templateName, Action callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "DeleteTemplate",
                ItemName = itemName,
                Pars = new object[] { itemName, templateName },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<object>(rpc, (result) =>
            {
                callback.Invoke();
            });
        }

        /// <summary>
        /// The bool tells the server whether the name is checked as a user template. The outcome
        /// comes back as a ResultEntity.
        /// </summary>
        public void ValidateTemplateNameAsync(string itemName, string name, bool isUserTemplate, Action<ResultEntity> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ValidateTemplateName",
                ItemName = itemName,
                Pars = new object[] { itemName, name, isUserTemplate },
                Types = new Type[] { typeof(string), typeof(string), typeof(bool) }
            };
            MakeRPCAsync<ResultEntity>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }

        /// <summary>
        /// 不會丟exception,error的event type都會callback
        /// </summary>
        private void OnErrorOnIgnoreException(Exception ex)
        {
            //Polling table被刪掉的情況
            if (ex is ServerException se && 
                se.OriginalType == typeof(PollingTableNotFoundException))
            {
                //要處理exception
                mExceptionHandler?.Invoke(ex);
                // A deleted polling table is always reported, even during polling, and polling is
                // not rescheduled. The job stays in mPollingInfo, but the timer remains stopped.
                return;
            }

            //資料庫斷線,偵測失敗
            //網路異常,偵測失敗
            //polling中則重新retry
            if (mPollingInfo?.Callback != null)
            {
                // A failed check during an active job is not reported. Instead the job is
                // recreated with the same item, table and callback, so the next attempt runs 60
                // seconds later. After ToNextStateAsync or ToLastStateAsync clears the job,
                // failures of their own RPC skip this branch.
                StartPolling(mPollingInfo.ItemName, mPollingInfo.PollingTable, mPollingInfo.Callback);

                //若發生exception代表該次retry失敗
                //那之後的通知ex可忽略，只需偵測之後有無成功
                return;
            }

            //其餘exception就是那次call沒結果而已
            //ex:AggregateException, TimeoutException
            if (ex is AggregateException ae && ae.InnerException is System.Threading.Tasks.TaskCanceledException)
            {
                //當RPC取消時會library會噴exception
                mExceptionHandler?.Invoke(new TimeoutException("", ex));
                // A cancelled RPC surfaces as an AggregateException wrapping
                // TaskCanceledException. It is reported as a TimeoutException with an empty
                // message and the original exception as inner.
                return;
            }

            // All other exceptions are passed to mExceptionHandler unchanged. If no handler is
            // set, they are dropped.
            mExceptionHandler?.Invoke(ex);
        }

        /// <summary>
        /// 停止polling
        /// </summary>
        private void StopPolling()
        {
            // Only the timer is stopped. mPollingInfo keeps its value, so a later retry or
            // response can still use it.
            mPollingTimer.Stop();
        }

        /// <summary>
        /// Always replaces mPollingInfo with a new object, even for the same table.
        /// AsyncOperationManager.CreateOperation captures the calling thread's
        /// SynchronizationContext for posting the final result.
        /// </summary>
        private void StartPolling(string itemName, string pollingTable, Action<ResultEntity> callback)
        {
            //暫時不用lock,因為都是在計時器或mainThread
            mPollingInfo = new WizardPollingInfo()
            {
                ItemName = itemName,
                PollingTable = pollingTable,
                AsyncOperation = AsyncOperationManager.CreateOperation(null),
                Callback = callback
            };
            // The first check for this job runs when the 60000 ms interval elapses.
            mPollingTimer.Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not on the thread that
        /// started polling.
        /// </summary>
        private void PollingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps the auto-resetting timer from firing again while this check is
            // in progress.
            mPollingTimer?.Stop();
            // mPollingInfo is null when ToNextStateAsync or ToLastStateAsync has cleared the job
            // since the timer started, and then no check is made.
            if (mPollingInfo != null)
            {
                //mPollingInfo不為null故應該會繼續Polling
                CompletePollingAsync(mPollingInfo.ItemName, mPollingInfo.PollingTable, (r) =>
                {
                    if (!CancellationToken.IsCancellationRequested)
                    {
                        mPollingInfo?.Callback.Invoke(r);
                    }
                });
            }
        }

        /// <summary>
        /// Bundles one polling job's item, table, callback and posting context. Its object identity
        /// is what CompletePollingAsync compares to tell jobs apart.
        /// </summary>
        public class WizardPollingInfo
        {
            public string ItemName { get; set; }
            public string PollingTable { get; set; }
            public AsyncOperation AsyncOperation { get; set; }
            public Action<ResultEntity> Callback { get; set; }
        }

        /// <summary>
        /// Takes a polling table name, such as the one ToNextStateAsync or ToLastStateAsync passes
        /// to startPolling, and returns that table's feedback entries as a list.
        /// </summary>
        public void ReadFeedbackAsync(string itemName, string pollingTable, Action<List<WizardFeedback>> callback)
        {
            var rpc = new Core.JsonVisionRPC()
            {
                Service = "WizardService",
                Context = UserContextCore.SerializeForJsonVisionRPC(),
                Method = "ReadFeedback",
                ItemName = itemName,
                Pars = new object[] { itemName, pollingTable },
                Types = new Type[] { typeof(string), typeof(string) }
            };
            MakeRPCAsync<List<WizardFeedback>>(rpc, (result) =>
            {
                callback.Invoke(result);
            });
        }
    }
}
