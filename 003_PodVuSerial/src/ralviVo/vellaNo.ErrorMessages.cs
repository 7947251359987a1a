using System;

namespace ralviVo
{
    /// <summary>
    /// Every check and assert here is empty. Conditions passed in are evaluated but never acted on.
    /// </summary>
    public class vellaNoErrorMessages
    {
        public static void CHECK0()
        {
            Assert0();
        }

        public static void CHECK(bool test)
        {
            Assert(test);
        }

        public static void Assert0()
        {
        }

        public static void Assert(bool test)
        {
        }

        public static void Assert(bool test, string message)
        {
        }

        public static void Assert(string message)
        {
        }

        public static void TIMETRACE(string message)
        {
        }

        public static void TIMETRACEOut(string message)
        {
            ralviVo.vellaNoDebug.DebugWriteLine(message);
        }

        public static void ToDO(string message)
        {
            System.Console.WriteLine("To DO  " + message);
        }

    }
}
