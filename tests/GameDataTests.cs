/*
 * Reads the XML table format that `_GAMEDATA_.LoadData` parses, then checks the `_BUFFDATA_` table
 * class built from its rows. `Load` turns a literal XML string into the rows, and
 * `BattleCalcTests` also uses it to fill its tables. The `GameData` collection makes xUnit run
 * these tests one after another with `BattleCalcTests`. That matters because each static `Load`
 * call replaces the rows that the other tests read.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TELRELIN.GameData;
using Xunit;

namespace Tests
{
    // The XML table format that _GAMEDATA_.LoadData parses, and a table class built from it.
    [Collection("GameData")]
    public class GameDataTests
    {
        public static List<Hashtable> Load(string xml)
        {
            // The string is wrapped in a `StringReader` and then an `XmlTextReader`, so tests can
            // pass table text inline instead of loading a file.
            return _GAMEDATA_.LoadData(new XmlTextReader(new StringReader(xml)));
        }

        /// <summary>
        /// `DEFINE` names constants that cells may use in place of values. `ALIAS` maps the short
        /// attribute names used in rows back to the real column names. Each `debuff` element
        /// declares a flag column with its bit, so `bad` is bit 1 and `worse` is bit 2.
        /// </summary>
        private const string BuffXml =
            "<buff>" +
            "<DEFINE STUN=\"4\" LONG=\"3\"/>" +
            "<ALIAS bufftype=\"kind\" buffdur=\"dur\"/>" +
            "<debuff __name__=\"bad\" bit=\"0x1\"/>" +
            "<debuff __name__=\"worse\" bit=\"0x2\"/>" +
            "<row id=\"7\" name=\"stun\" kind=\"STUN\" dur=\"LONG\" bad=\"1\" worse=\"1\"/>" +
            "<row id=\"3\" name=\"atk\" kind=\"1\" buffscale=\"0.25\" bad=\"0\"/>" +
            "<row id=\"9\" name=\"def\" kind=\"2\" worse=\"1\"/>" +
            "</buff>";

        [Fact]
        public void LoadDataReadsRowsDefinesAliasesAndFlags()
        {
            List<Hashtable> rows = Load(BuffXml);

            // Rows come back in document order (7, 3, 9), not sorted by id.
            Assert.Equal(3, rows.Count);
            Assert.Equal("7", rows[0]["id"]);
            Assert.Equal("4", rows[0]["bufftype"]);     // ALIAS kind -> bufftype, DEFINE STUN -> 4
            Assert.Equal("3", rows[0]["buffdur"]);
            // The flag columns are merged into one unsigned `debuff` value: bad (1) OR worse (2)
            // gives 3, stored as `uint` while the other cells stay strings.
            Assert.Equal(3u, rows[0]["debuff"]);        // flag aliases bad (0x1) + worse (0x2)
            Assert.False(rows[0].ContainsKey("bad"));
            Assert.Equal("0.25", rows[1]["buffscale"]);
            // Row 3 sets `bad="0"`, and a zero flag adds nothing, so no `debuff` key is made at
            // all.
            Assert.False(rows[1].ContainsKey("debuff"));
            Assert.Equal(2u, rows[2]["debuff"]);
        }

        [Fact]
        public void TableClassLoadsAndFindsRows()
        {
            _BUFFDATA_.Load(Load(BuffXml));

            _BUFFDATA_ stun = _BUFFDATA_.GetData(7);
            Assert.NotNull(stun);
            Assert.Equal(7u, stun.id);
            Assert.Equal("stun", stun.pName);
            Assert.Equal((byte)_BUFFDATA_.BuffType.DIZZY, stun.cBuffType);
            Assert.Equal(3, stun.nBuffDur);
            Assert.Equal(3, stun.cDebuff);
            Assert.Equal(0.25f, _BUFFDATA_.GetData(3).fBuffScale);
            Assert.Null(_BUFFDATA_.GetData(8));

            Assert.Equal(3, _BUFFDATA_.GetMaxCount());
            Assert.Equal(3u, _BUFFDATA_.GetMinKey());
            // The keys come back sorted ascending even though the rows were given as 7, 3, 9.
            Assert.Equal(new uint[] { 3, 7, 9 }, _BUFFDATA_.GetKeyArray());
            // The range 4..9 drops 3 but keeps both 7 and 9, so the upper bound is inclusive.
            // `range[0]` is the same object that `GetData(7)` returned.
            List<_BUFFDATA_> range = _BUFFDATA_.RangeData(4, 9);
            Assert.Equal(2, range.Count);
            Assert.Same(stun, range[0]);
        }
    }
}
