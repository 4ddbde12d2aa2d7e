/*
 * Console surface for scripts offering write, assert, clear and Time/TimeEnd timing calls.
 */
namespace Pellarex.EstroAF.WPF.Core {
	public interface IScriptConsole {
		void Write(string message);
		void Assert(bool condition, string message);
		void Clear();
		void Time();
		void TimeEnd();
	}
}
