/*
 * Builds a TMPDS configuration tree (TmpdsConfig, PlcConfig, TmpdsGroupConfig, TmpdsPacketConfig)
 * and checks how a packet lays out its signals in 16-bit words. From the asserted positions, BOOL
 * signals share a word up to 16 bits, INT takes one word, REAL takes two, and TEXT takes (length +
 * 1) / 2. Inserting a signal shifts the ones after it and sets the tree's modified flag. Adding
 * stops at a size limit. Deleting a signal from the PLC also takes it out of the packet.
 */
using System.Linq;
using Talsaro.App.Common;
using Xunit;
using T = Talsaro.App.Common.Define.TMPDS_SIGNAL_DATA_TYPE;

namespace Talsaro.Tests
{
    public class TmpdsTests
    {
        [Fact]
        public void PacketLayoutSizesAndModifiedFlag()
        {
            var tmpds = new TmpdsConfig();
            var plc = new PlcConfig(tmpds);
            tmpds.PlcConfig = plc;
            var group = new TmpdsGroupConfig(plc);
            plc.AddTmpdsGroupList(group);
            var packet = new TmpdsPacketConfig(group);
            group.AddPacketList(packet);
            // The signal is registered with the PLC before it goes into the packet, so a later
            // delete by address on the PLC can find it.
            TmpdsSignalConfig Signal(string addr, T type, int len = 0)
            {
                var sc = new TmpdsSignalConfig(plc) { DeviceAddress = addr, DataType = type, StringLength = len, GroupUse = true };
                plc.AddSignalList(sc);
                return sc;
            }

            foreach (var sc in new[] { Signal("M0", T.BOOL), Signal("M1", T.BOOL), Signal("D0", T.INT), Signal("D2", T.REAL) })
            {
                // A foreach variable cannot be passed by ref, so it is copied first.
                var s = sc;
                Assert.True(packet.AddPacketSignal(ref s));
            }
            Assert.Equal(4, packet.SignalTotalSize);                 // bits share word 0, INT word 1, REAL words 2-3
            tmpds.IsModify = false;
            TmpdsSignalConfig text = Signal("D10", T.TEXT, 5);
            // This inserts at index 2, ahead of D0. The tree was cleared just before, so the
            // assert sees only the flag that the insert sets.
            Assert.True(packet.InsertPacketSignal(ref text, 2));
            Assert.True(tmpds.IsModify);
            var layout = packet.GetShowSignalList().Cast<TmpdsPacketConfig.SHOW_SIGNAL_ITEM>().Select(i => i.signal.DeviceAddress + "@" + i.wordNo + "." + i.bitPosition);
            // TEXT of length 5 takes (5 + 1) / 2 = 3 words, words 1 to 3. That moves D0 to word 4
            // and D2 to words 5 and 6, for a total of 7.
            Assert.Equal(new[] { "M0@0.0", "M1@0.1", "D10@1.0", "D0@4.0", "D2@5.0" }, layout);
            Assert.Equal(7, packet.SignalTotalSize);

            TmpdsSignalConfig big = Signal("D100", T.TEXT, 64);         // cut to TMPDS_STRING_LENGTH_MAX
            // TestSignalAdd returns what the total would be and adds nothing, as the unchanged
            // count of 5 shows.
            Assert.Equal(7 + (Define.TMPDS_STRING_LENGTH_MAX + 1) / 2, packet.TestSignalAdd(ref big));
            Assert.Equal(5, packet.Signals.Count);
            // The same signal is added again and again until AddPacketSignal refuses it.
            while (packet.AddPacketSignal(ref big))
            {
            }
            // The limit counts two words on top of the signals. The last add that succeeded fits,
            // and one more would pass PACKET_DATA_SIZE_MAX.
            Assert.True(2 + packet.SignalTotalSize <= Define.PACKET_DATA_SIZE_MAX);
            Assert.True(2 + packet.SignalTotalSize + big.GetWordSize() > Define.PACKET_DATA_SIZE_MAX);

            plc.DeleteTmpdsSingalByAddr("D10");
            Assert.Null(plc.GetTmpdsSignalByAddr("D10"));
            Assert.DoesNotContain(text, packet.Signals.Cast<TmpdsSignalConfig>());
            // After the delete, the size is recomputed without D10's three words.
            Assert.Equal(packet.TestSignalAdd(ref big) - big.GetWordSize(), packet.SignalTotalSize);
        }

        [Fact]
        public void SeventeenthBitStartsANewWord()
        {
            var tmpds = new TmpdsConfig();
            var plc = new PlcConfig(tmpds);
            // These signals have no address and are not registered with the PLC, because layout
            // needs only the data type.
            var packet = new TmpdsPacketConfig(new TmpdsGroupConfig(plc));
            for (int i = 0; i < 17; i++)
            {
                var sc = new TmpdsSignalConfig(plc) { DataType = T.BOOL };
                packet.AddPacketSignal(ref sc);
            }
            var last = (TmpdsPacketConfig.SHOW_SIGNAL_ITEM)packet.GetShowSignalList()[16];
            // Sixteen bits fill word 0, bits 0 to 15, so the seventeenth goes to word 1 at bit 0.
            Assert.Equal(new[] { 1, 0 }, new[] { last.wordNo, last.bitPosition });
            Assert.Equal(2, packet.SignalTotalSize);
        }
    }
}
