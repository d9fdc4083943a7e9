/*
 * Tests PrinterProps, which parses a capability block and exposes its defaults, the extended TP
 * properties and a JSON form. PrinterProps is built from the block as a char array, a length in
 * bytes and the number of lists. Parse builds the block with Capabilities.Block and passes twice
 * its char count as the length, two bytes for each char.
 */
using System;
using System.Text.Json;
using BeltaNor.DalroTo;
using Xunit;

namespace BelriZo.Tests
{
    public class PrinterPropsTests
    {
        private static PrinterProps Parse(params string[][] lists)
        {
            var block = Capabilities.Block(lists);
            return new PrinterProps(block.ToCharArray(), block.Length * 2, lists.Length);
        }

        [Fact]
        public void StarredEntriesBecomeDefaultsAndLoseTheirStar()
        {
            var props = Parse(Capabilities.Sample);

            Assert.Equal("15,Automatic", props.m_strDefaultTray);
            Assert.Equal("9,2100,2970,A4¶42,42,2058,2886", props.m_strDefaultPaper);
            Assert.Equal("600", props.m_strDefaultRes);
            // The list keeps "0600" as sent without its star, while the default reads "600".
            Assert.Equal(new[] { "300", "0600" }, props.m_strRes);
            // The paper keeps its name part, and its margins are replaced by 0,0 with the full
            // 2100 by 2970 size.
            Assert.Equal("9,2100,2970,A4¶0,0,2100,2970", props.m_strPaperDimensions[0]);
            Assert.Equal(2, props.m_iDmColor);
            Assert.Equal("256", props.m_strNumColors);
        }

        [Fact]
        public void ExtendedOptionsReachTheTPProps()
        {
            // The options value 6 passed here comes back below as Duplex.
            var tp = Parse(Capabilities.Sample).GetTPProps(6);

            Assert.Equal(6u, tp.Duplex);
            Assert.Equal(3u, tp.caps.PunchCaps);
            Assert.Equal(3u, tp.caps.StapleCaps);
            Assert.Equal(7u, tp.caps.NUpPossibilities);
            Assert.Equal(1u, tp.tpDm.uPunching);
            Assert.Equal(1u, tp.tpDm.STAPLING_uDocStaple);
            Assert.Equal(0x14u, tp.tpDm.STAPLING_dwSheetCapacity);
            // Options the client did not send stay at the "not supplied" value.
            Assert.Equal(uint.MaxValue, tp.tpDm.STAPLING_uAngle);
            Assert.Equal(uint.MaxValue, tp.tpDm.NUP_uSheetsPerPage);
        }

        [Fact]
        public void MakeJsonWritesThePrinterPropertiesModel()
        {
            using var json = JsonDocument.Parse(Parse(Capabilities.Sample).MakeJSON(6));
            var root = json.RootElement;

            Assert.Equal(6, root.GetProperty("AdditionalOptions").GetInt32());
            Assert.Equal("7,Tray 1", root.GetProperty("Trays")[1].GetString());
            Assert.Equal(2, root.GetProperty("color").GetProperty("DmColor").GetInt32());
            Assert.Equal(3, root.GetProperty("caps").GetProperty("PunchCaps").GetInt32());
            Assert.Equal(1, root.GetProperty("tpDm").GetProperty("uPunching").GetInt32());
        }

        [Fact]
        public void ABlockThatEndsTooEarlyIsDiscarded()
        {
            var block = Capabilities.Block(Capabilities.Sample);
            // 20 bytes are 10 chars, which ends partway through "*15,Automatic". The parse keeps
            // no entries and leaves the paper list null.
            var props = new PrinterProps(block.ToCharArray(), 20, 6);

            Assert.Equal(0u, props.m_dwEntries);
            Assert.Null(props.m_strPapers);
        }
    }
}
