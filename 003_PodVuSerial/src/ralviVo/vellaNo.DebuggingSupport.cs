/*
 * Debug output hooks whose writer methods have empty bodies, so traces routed here produce
 * nothing. DebugWriteLineLevel forwards only levels below 2.
 */
namespace ralviVo
{
	public class vellaNoDebug
	{
		static readonly object _syncObject = new object();

		public static void CloseFile()
		{
		}

		public static void DebugWriteLineLevel(string text, int level, params object [] args)
		{
			if (level < 2)
				DebugWriteLine(text, args);
		}


		public static void DebugWriteLine(string text, params object [] args)
		{
		}

		public static void DebugWriteLine()
		{
		}

		public static void DebugWrite(string text, params object [] args)
		{
		}
	}
}
