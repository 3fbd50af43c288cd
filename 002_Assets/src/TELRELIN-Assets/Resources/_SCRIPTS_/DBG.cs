/*
 * Writes a message to the console, ending the line only when bNewLine is true.
 */
using System;

namespace TELRELIN.Util
{
    /// <summary>
    /// 除錯輸出 (戰鬥紀錄等), 輸出到主控台
    /// </summary>
    public static class DBG
    {
        public static void Trace(string pMessage, bool bNewLine)
        {
            if (bNewLine)
                Console.WriteLine(pMessage);
            else
                Console.Write(pMessage);
        }
    }
}
