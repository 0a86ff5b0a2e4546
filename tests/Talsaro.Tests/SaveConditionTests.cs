/*
 * Exercises save conditions attached to a group: how many words their signals take, which signals
 * a condition resolves to, value equality and cloning of level and edge triggers, and conversion
 * between operator names and ids. ConfigModelTests.BuildTree supplies the group and its driver. An
 * alarm with its own detect conditions is added to that driver so a level condition can refer to
 * it by alarm id.
 */
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class SaveConditionTests
    {
        [Fact]
        public void SizesEqualityAndClone()
        {
            GroupConfig gc = ConfigModelTests.BuildTree(out _, out DriverConfig driver);
            // timeout alarm 7: detect on signal 10 (1 word), then on signal 12 (STRING 5: 3 words)
            var alarm = new AlarmConfig { AlarmID = 7, AlarmWatchType = AlarmInfo.ALARM_WATCH_TYPE.TIMEOUT };
            alarm.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, new AlarmSignalCond { SignalId = 10, Operator = "RE" });
            alarm.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.ALARM_DETECT, new AlarmSignalCond { SignalId = 12, Operator = "FE" });
            driver.AddAlarmList(alarm);

            var level = new LevelTriggerCond();
            level.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, new LevelSignalCond { SignalId = 11, Operator = "GE", FVal = 1.5F });
            level.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, new LevelSignalCond { AlarmId = 7, Operator = "EQ" });
            gc.SaveCondition = level;
            // 2 + 1 + 3: signal 11 counts 2 words, and the alarm condition adds the alarm's detect
            // signals 10 (1 word) and 12 (3 words).
            Assert.Equal(2 + 1 + 3, gc.SaveCondition.GetSignalTotalSize(gc));
            // Index 1 is the alarm-based condition, which expands to the alarm's own detect
            // signals rather than a single signal id.
            Assert.Equal(new[] { 10, 12 }, level.GetSignalConfig(gc, Define.SAVE_COND_SIGNAL_TYPE.LEVEL, 1).ConvertAll(s => s.SignalID));

            ISaveCondition copy = gc.Clone().SaveCondition;
            Assert.NotSame(level, copy);
            // Equals compares content, so the clone is equal although it is a separate object;
            // changing one operator id on it breaks equality.
            Assert.True(level.Equals(copy));
            copy.GetSignalCond(Define.SAVE_COND_SIGNAL_TYPE.LEVEL, 0).OperatorId = 4;
            Assert.False(level.Equals(copy));

            var edge = new EdgeTriggerCond();
            edge.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.EDGE_START, new EdgeSignalCond { SignalId = 10, Operator = "RE" });
            edge.AddSaveCondition(Define.SAVE_COND_SIGNAL_TYPE.EDGE_END, new EdgeSignalCond { SignalId = 11, Operator = "LT", FVal = 3 });
            // Signal 10 (1 word) from the start condition plus signal 11 (2 words) from the end
            // condition.
            Assert.Equal(3, edge.GetSignalTotalSize(gc));
            Assert.True(edge.Equals(edge.Clone()));
            // The cast to object selects the Equals(object) overload, and a level trigger is not
            // equal to an edge trigger through it either.
            Assert.False(edge.Equals((object)level));
        }

        [Fact]
        public void OperatorNamesAndIds()
        {
            Assert.Equal(5, new LevelSignalCond { Operator = "GE" }.OperatorId);
            // A level condition keeps only level operators. The edge name "RE" reads back empty,
            // and id 6 has no level name. An edge condition maps id 7 to "FE".
            Assert.Equal("", new LevelSignalCond { Operator = "RE" }.Operator);
            Assert.Equal("", new LevelSignalCond { OperatorId = 6 }.Operator);
            Assert.Equal("FE", new EdgeSignalCond { OperatorId = 7 }.Operator);
            Assert.Equal(Define.OPERATOR_TYPE_EDGE_ALARM.RE, new AlarmSignalCond { Operator = "RE" }.OperatorEnum);
            // Unknown operator text maps to NA instead of throwing.
            Assert.Equal(Define.OPERATOR_TYPE_EDGE_ALARM.NA, Define.ConvertXmlStringToEdgeAlarmOperatorType("XX"));
        }
    }
}
