/*
 * Checks that two game protocol messages survive both a binary round trip (Pack then Unpack) and a
 * text round trip (ToString then Parse) with their nested records and arrays intact. Each test
 * builds fresh messages from the two factory helpers, so no state is shared between tests.
 */
using TELRELIN.Network;
using TELRELIN.Network.Protocols.GameClient.GameServer;
using TELRELIN.Network.Protocols.GameDB;
using Xunit;

namespace Tests
{
    // Protocols with nested records and arrays, through ProtocolBase/BinaryPacker/BinaryUnpacker.
    public class ProtocolTests
    {
        /// <summary>
        /// Uses a negative value and long.MaxValue to exercise signed and full 64-bit fields, while
        /// the second record leaves most fields at their defaults.
        /// </summary>
        private static M2C_SaveParty MakeSaveParty()
        {
            return new M2C_SaveParty
            {
                cType = 3,
                LogParty = new[]
                {
                    new DB_PARTY { lAID = 77, cNum = 2, lMain1 = 1001, lMain2 = -5, lSub2 = long.MaxValue },
                    new DB_PARTY { lAID = 77, cNum = 1, lMain3 = 42 },
                },
            };
        }

        private static M2C_SmithEquip MakeSmithEquip()
        {
            // The two nested records are filled field by field after construction, and the message
            // also carries a three-element uint array.
            M2C_SmithEquip p = new M2C_SmithEquip { uBouns = 12, cEquipType = 1, cResult = (byte)M2C_SmithEquip.Result.SUCCESS };
            p.accResData.nLevel = 9;
            // This value is above the 32-bit range, so a field carried in only 32 bits would fail
            // the later lExp assert.
            p.accResData.lExp = 123456789012;
            p.accResData.nMoney = -3;
            p.aHeroDBData.lUniqID = 555;
            p.aHeroDBData.uXID = 1201;
            p.aHeroDBData.nLevel = 30;
            p.aHeroDBData.uWReinATK = 4;
            p.uUpgradeStatus = new uint[] { 0, 1, 4 };
            return p;
        }

        [Fact]
        public void PackThenUnpackKeepsNestedRecordsAndArrays()
        {
            M2C_SaveParty party = MakeSaveParty();
            party.Pack();
            // The packed buffer starts with the protocol ID as a 32-bit unsigned value, and this
            // assert pins that header position.
            Assert.Equal(ProtocolID.M2C_SaveParty, (ProtocolID)System.BitConverter.ToUInt32(party.Data, 0));

            M2C_SaveParty back = new M2C_SaveParty();
            back.Unpack(party.Data);
            Assert.Equal(ProtocolID.M2C_SaveParty, back.ID);
            // UnpackedIndex equal to the buffer length shows the unpacker consumed every packed
            // byte, so an extra or missing field would fail here.
            Assert.Equal(party.Data.Length, back.UnpackedIndex);
            Assert.Equal(3, back.cType);
            Assert.Equal(2, back.LogParty.Length);
            Assert.Equal(1001, back.LogParty[0].lMain1);
            Assert.Equal(-5, back.LogParty[0].lMain2);
            Assert.Equal(long.MaxValue, back.LogParty[0].lSub2);
            Assert.Equal(42, back.LogParty[1].lMain3);
            Assert.Equal(1, back.LogParty[1].cNum);

            M2C_SmithEquip smith = MakeSmithEquip();
            smith.Pack();
            M2C_SmithEquip smithBack = new M2C_SmithEquip();
            smithBack.Unpack(smith.Data);
            Assert.Equal(smith.Data.Length, smithBack.UnpackedIndex);
            Assert.Equal(9, smithBack.accResData.nLevel);
            Assert.Equal(123456789012, smithBack.accResData.lExp);
            Assert.Equal(-3, smithBack.accResData.nMoney);
            Assert.Equal(555, smithBack.aHeroDBData.lUniqID);
            Assert.Equal(1201u, smithBack.aHeroDBData.uXID);
            Assert.Equal(30, smithBack.aHeroDBData.nLevel);
            Assert.Equal(4u, smithBack.aHeroDBData.uWReinATK);
            Assert.Equal(new uint[] { 0, 1, 4 }, smithBack.uUpgradeStatus);
            Assert.Equal(12u, smithBack.uBouns);
            Assert.Equal((byte)M2C_SmithEquip.Result.SUCCESS, smithBack.cResult);
        }

        [Fact]
        public void ToStringThenParseRoundTrips()
        {
            M2C_SaveParty party = MakeSaveParty();
            string text = party.ToString();
            M2C_SaveParty back = new M2C_SaveParty();
            Assert.True(back.Parse(text));
            // Serializing the parsed message again must give the same text, which shows the text
            // form keeps every value.
            Assert.Equal(text, back.ToString());
            Assert.Equal(2, back.LogParty.Length);
            Assert.Equal(-5, back.LogParty[0].lMain2);
            Assert.Equal(3, back.cType);

            M2C_SmithEquip smith = MakeSmithEquip();
            text = smith.ToString();
            M2C_SmithEquip smithBack = new M2C_SmithEquip();
            Assert.True(smithBack.Parse(text));
            Assert.Equal(text, smithBack.ToString());
            Assert.Equal(123456789012, smithBack.accResData.lExp);
            Assert.Equal(1201u, smithBack.aHeroDBData.uXID);
            Assert.Equal(new uint[] { 0, 1, 4 }, smithBack.uUpgradeStatus);

            // Parse signals malformed text, here a non-numeric token, by returning false; a thrown
            // exception would also fail this test.
            Assert.False(new M2C_SmithEquip().Parse("{},{zz,},"));
        }
    }
}
