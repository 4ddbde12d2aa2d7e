/*
 * Runs a job inside the calling thread's flow instead of its own process: the calling thread
 * blocks until the job's callback fires, then returns the messages the job reported.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Threading;

namespace EstroAFWP
{
	public class RunInSync
	{
		public MessageList Go(string qualifieldName, string xmlCommand)
		{
			var messageList = new MessageList();

			var job = TypeHelper.Create(qualifieldName) as IJob;

			if (job == null)
				throw new NotSupportedException($"Il job {qualifieldName} non implementa l'interfaccia richiesta");

			// The callback may fire on another thread; the event holds the caller at WaitOne until
			// it is set.
			var ew = new EventWaitHandle(false, EventResetMode.ManualReset);

			job.Run(xmlCommand, (jobMessageList) =>
			{
				job.Dispose();

				messageList.AddRange(jobMessageList);

				ew.Set();
			});

			ew.WaitOne();

			return messageList;
		}
	}
}
