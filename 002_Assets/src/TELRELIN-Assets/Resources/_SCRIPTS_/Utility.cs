/*
 * Shared static helpers: half-away-from-zero rounding, random numbers, weighted index picks, a
 * check for SQL-breaking characters, query-string parsing and an MD5 of UTF-8 text. m_Random and
 * m_lUnique are the only shared state, and Initialize reseeds and resets both, so call it at
 * startup before relying on either. Each overload without a Random argument hands m_Random to the
 * overload that takes one.
 */
using System;
using System.Collections;
using System.Text;

namespace TELRELIN
{
    /// <summary>
    /// 共用小工具: 取整, 亂數, MD5
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Used by every overload that takes no Random; Initialize replaces it with one seeded from
        /// the engine.
        /// </summary>
        private static Random m_Random = new Random();
        private static long m_lUnique = 0;

        /// <summary>本機產生的唯一ID (負數遞減, 不與伺服器ID重複)</summary>
        public static long lUnique
        {
            // Interlocked makes the decrement and read one atomic step, so concurrent callers get
            // distinct values; after a reset the ids run -1, -2, -3.
            get { return System.Threading.Interlocked.Decrement(ref m_lUnique); }
        }

        /// <summary>遊戲啟動時呼叫: 亂數來源由引擎的亂數重新產生, 本機唯一ID 從頭遞減</summary>
        public static void Initialize()
        {
            // Unity's integer Range excludes its maximum, so the seed runs from 0 to int.MaxValue
            // - 1.
            m_Random = new Random(UnityEngine.Random.Range(0, int.MaxValue));
            // Ids restart at -1, so ids handed out before a later Initialize can come up again.
            m_lUnique = 0;
        }

        /// <summary>四捨五入取整</summary>
        public static int ToInt(float fValue)
        {
            // Halves round outward: 2.5 gives 3 and -2.5 gives -3, where the default banker's
            // rounding would give 2 and -2.
            return (int)Math.Round(fValue, MidpointRounding.AwayFromZero);
        }

        /// <summary>四捨五入取整</summary>
        public static int ToInt(double dValue)
        {
            return (int)Math.Round(dValue, MidpointRounding.AwayFromZero);
        }

        /// <summary>亂數 [min, max)</summary>
        public static float GetRandomFloat(Random aRandom, float fMin, float fMax)
        {
            // NextDouble lies in [0, 1), so values start at fMin and run toward fMax. When fMin is
            // greater than fMax, the values still lie between the two.
            return fMin + (float)aRandom.NextDouble() * (fMax - fMin);
        }

        /// <summary>亂數 [min, max)</summary>
        public static float GetRandomFloat(float fMin, float fMax)
        {
            return GetRandomFloat(m_Random, fMin, fMax);
        }

        /// <summary>亂數 [0, 1)</summary>
        public static float GetRandomFloat()
        {
            return GetRandomFloat(m_Random, 0f, 1f);
        }

        /// <summary>亂數 [min, max] (含 max)</summary>
        public static int GetRandomInt(Random aRandom, int nMin, int nMax)
        {
            // A reversed range gives nMin instead of letting Next throw on a minimum above its
            // maximum.
            if (nMax < nMin)
                return nMin;
            // Next excludes its upper bound, so adding 1 makes nMax reachable: (1, 6) gives 1 to
            // 6.
            return aRandom.Next(nMin, nMax + 1);
        }

        /// <summary>亂數 [min, max] (含 max)</summary>
        public static int GetRandomInt(int nMin, int nMax)
        {
            return GetRandomInt(m_Random, nMin, nMax);
        }

        /// <summary>非負亂數</summary>
        public static int GetRandomInt()
        {
            // Gives 0 up to int.MaxValue - 1.
            return m_Random.Next();
        }

        /// <summary>依權重取得索引, 權重總和為 0 時回傳 -1</summary>
        public static int CumulativeDistribution(Random aRandom, int[] nProbs)
        {
            // Only positive weights count; zero or negative ones are left out of both the sum and
            // the walk, so they are never picked. A null array throws at the foreach.
            int nAll = 0;
            foreach (int nProb in nProbs)
            {
                if (nProb > 0)
                    nAll += nProb;
            }
            if (nAll <= 0)
                return -1;

            // Draws from 1 to nAll inclusive and returns the first index whose running sum reaches
            // the draw. Weights {2,0,3} give nAll 5: draws 1–2 return 0 and draws 3–5 return 2.
            int nRan = GetRandomInt(aRandom, 1, nAll);
            int nCumu = 0;
            for (int i = 0; i < nProbs.Length; ++i)
            {
                if (nProbs[i] <= 0)
                    continue;
                nCumu += nProbs[i];
                if (nRan <= nCumu)
                    return i;
            }
            return -1;
        }

        // SQL 查詢會中斷或被改寫的字元與片段
        private static readonly string[] m_SQLFilterWords = { "'", "\"", ";", "\\", "--", "/*", "*/" };

        /// <summary>字串是否含有 SQL 查詢用的過濾字 (引號, 分號, 反斜線, 註解符號)</summary>
        public static bool IsSQLFilterWord(string pText)
        {
            // Null or empty text contains none of the words.
            if (string.IsNullOrEmpty(pText))
                return false;
            foreach (string pWord in m_SQLFilterWords)
            {
                // Ordinal matching compares raw characters, so culture rules never change whether
                // a quote or a comment marker is found.
                if (pText.IndexOf(pWord, StringComparison.Ordinal) >= 0)
                    return true;
            }
            return false;
        }

        /// <summary>解析 "a=1&amp;b=2" 形式的查詢字串 (可帶網址, '?' 或 '#' 之前的部分略過), 值經 URL 解碼</summary>
        public static Hashtable ParseQuery(string pQuery)
        {
            // A table is always returned; it is empty for null or empty input.
            Hashtable table = new Hashtable();
            if (string.IsNullOrEmpty(pQuery))
                return table;
            // Only the text after the first '?' or '#' is parsed; a later '#' stays part of a
            // value.
            int nStart = pQuery.IndexOfAny(new char[] { '?', '#' });
            if (nStart >= 0)
                pQuery = pQuery.Substring(nStart + 1);
            foreach (string pPair in pQuery.Split('&'))
            {
                // Empty pieces from "&&" or a trailing '&' are skipped.
                if (pPair.Length == 0)
                    continue;
                int nEq = pPair.IndexOf('=');
                // Only the first '=' splits a piece, so "a=b=c" maps a to "b=c"; a piece with no
                // '=' becomes a key with an empty value.
                string pKey = nEq >= 0 ? pPair.Substring(0, nEq) : pPair;
                string pValue = nEq >= 0 ? pPair.Substring(nEq + 1) : string.Empty;
                // '+' becomes a space before percent-decoding, so a literal plus must arrive as
                // %2B: "b=x+y" gives "x y". A repeated key keeps its last value because the
                // indexer overwrites.
                table[Uri.UnescapeDataString(pKey.Replace('+', ' '))] = Uri.UnescapeDataString(pValue.Replace('+', ' '));
            }
            return table;
        }

        /// <summary>字串 (UTF-8) 的 MD5, 32 位小寫十六進位</summary>
        public static string GetMD5Hash(string pText)
        {
            // Null text is hashed as the empty string; Digest.Md5 turns the UTF-8 bytes into the
            // returned string.
            return TELRELIN.Utils.Digest.Md5(Encoding.UTF8.GetBytes(pText ?? string.Empty));
        }
    }
}
