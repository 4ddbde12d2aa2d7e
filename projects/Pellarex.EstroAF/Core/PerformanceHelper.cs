/*
 * Collects label/value pairs written from any thread into a locked queue, and a 500 ms timer
 * drains them into a semicolon-separated temporary file, one row per cycle of labels. A row is
 * appended when the value for the last label arrives. PerformanceHelperDispatcher keeps the
 * registered helpers so callers can write by helper name. SaveToAndClose stops the timer, drains
 * what is left and moves the file to its final path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;

namespace Pellarex.EstroAF.Core
{
	public class PerformanceHelper
	{
		string mPerformanceFile;
		List<string> mLabels;
		/// <summary>
		/// The current row, with one slot per label in label order; a slot keeps its previous value
		/// until that label is written again.
		/// </summary>
		string[] mValues;
		Timer mTimer;
		bool mStop;
		static object mSyncObj = new object();

		public string Name { get; private set; }

		Queue<Tuple<String, Object>> mLogContentQueue = new Queue<Tuple<String, Object>>();

		int counter = 1;
		int rows = 1;

		public PerformanceHelper(string name, string[] labels)
		{
			Name = name;
			mPerformanceFile = Path.GetTempFileName();
			mLabels = labels.ToList();

			string sLabels = "";
			for (int i = 0; i < labels.Length; i++)
			{
				sLabels += labels[i] + ";";
			}
			// Header row: each label is followed by ";", so the header ends with a separator that
			// data rows lack.
			File.WriteAllText(mPerformanceFile, sLabels + Environment.NewLine);

			mValues = new string[labels.Length];

			PerformanceHelperDispatcher.Register(this);

			mTimer = new Timer(500);
			mTimer.Elapsed += MTimer_Elapsed;
			mTimer.Start();
		}

		private void MTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// The timer is stopped while draining so the next tick cannot start a second drain of
			// the same queue.
			mTimer.Stop();
			FillLog();
			mTimer.Start();
		}

		void FillLog(bool force = false)
		{
			Tuple<string, object> t = null;
			// Once mStop is set, only the forced call from SaveToAndClose keeps draining.
			while (mLogContentQueue.Count > 0 && (!mStop || force))
			{
				lock (mSyncObj)
				{
					t = mLogContentQueue.Dequeue();
				}
				counter++;

				int index = mLabels.IndexOf(t.Item1);
				mValues[index] = Convert.ToString(t.Item2);

				// With labels {"A","B"}, writing A=1 then B=2 appends the row "1;2".
				if (t.Item1 == mLabels[mLabels.Count - 1])
				{
					File.AppendAllText(mPerformanceFile, string.Join(";", mValues) + Environment.NewLine);
					rows++;
				}
			}
		}

		public void Write(string label, object value)
		{
			try
			{
				lock (mSyncObj)
				{
					mLogContentQueue.Enqueue(new Tuple<string, object>(label, value));
				}
			}
			catch (Exception)
			{

			}
		}

		public void SaveToAndClose(string fullPath)
		{
			mStop = true;
			mTimer.Stop();
			mTimer.Elapsed -= MTimer_Elapsed;
			// Waits one timer interval before the final drain.
			System.Threading.Thread.Sleep(500);

			if (mLogContentQueue.Count > 0)
			{
				FillLog(true);
			}

			if (File.Exists(fullPath))
			{
				File.Delete(fullPath);
			}

			// Any existing file at fullPath was deleted above, so the move replaces it.
			File.Move(mPerformanceFile, fullPath);
			PerformanceHelperDispatcher.Unregister(this);
		}
	}

	public static class PerformanceHelperDispatcher
	{
		static List<PerformanceHelper> mHelper = null;
		static object mSyncObj = new object();

		public static void Register(PerformanceHelper p)
		{
			if (mHelper == null)
			{
				mHelper = new List<PerformanceHelper>();
			}

			if (!mHelper.Contains(p))
			{
				mHelper.Add(p);
			}
		}

		public static void Unregister(PerformanceHelper p)
		{
			if (mHelper.Contains(p))
			{
				mHelper.Remove(p);
			}
		}

		public static void Write(string name, string label, object value)
		{
			if (mHelper == null)
			{
				// Writes made before any helper registers are dropped.
				return;
			}

			PerformanceHelper p = null;
			lock (mSyncObj)
			{
				// Names match case-insensitively, and the first registered helper with that name
				// wins.
				p = mHelper.FirstOrDefault(a => a.Name.ToLower() == name.ToLower());
			}

			if (p == null)
			{
				return;
			}

			p.Write(label, value);
		}
	}
}
