/*
 * These tests check how model definitions resolve response codes and conditional values, and that
 * the parser helpers drop or refuse malformed text. They also check that the shared
 * DefinitionManager loads a definition file, keeps its loaded models when a later malformed file
 * fails, and returns null for a model it does not know. The manager test joins the
 * "DefinitionManager" collection, so xUnit never runs it at the same time as other tests that use
 * the same singleton.
 */
using System.Collections.Generic;
using PJAW.ModelInformation;
using PJAW.ProjectorInformation;
using Xunit;

namespace PJAW.Tests
{
    public class ModelDefinitionTests
    {
        [Fact]
        public void ResponseCodeAndConditionLookups()
        {
            var codes = new ResponseCodeDefinitionList();
            codes.List.Add(new ResponseCodeDefinition { CommandId = ResponseCodeDefinition.ParseCommandId("ERST"), Response = "200000", Code = "E1" });
            Assert.Equal("E1", codes.GetCode(CommandId.ERST, "200000"));
            // A response with no registered code gives "---" rather than null or an exception.
            Assert.Equal("---", codes.GetCode(CommandId.ERST, "000000"));

            var device = new DeviceInfoBase();
            device.InternalDataList.Add(new ProjectorInternalData { Id = InternalDataId.ModelName, Value = "PT-X1" });
            var cond = new Conditions { DefaultValue = 5 };
            // The condition holds "pt-x1" while the device reports "PT-X1", so the passing match
            // shows that the Equals operator ignores case.
            cond.List.Add(new ConditionalValue { Value = 9, Conditions = new List<ProjectorDataCondition> {
                new ProjectorDataCondition { DataId = InternalDataId.ModelName, Operator = ConditionalOperator.Equals, Value = "pt-x1" } } });
            double v;
            Assert.True(cond.IsMatch(device, out v));
            Assert.Equal(9, v);
            // The condition list is reused after the model name changes: no entry matches now, so
            // IsMatch returns false and still writes DefaultValue 5 to v.
            device.InternalDataList[0].Value = "PT-X2";
            Assert.False(cond.IsMatch(device, out v));
            Assert.Equal(5, v);
        }

        [Fact]
        public void ParserHelpersRejectMalformedText()
        {
            // "[A][]][B-2]" keeps only the two non-empty names, so an empty bracket pair and a
            // stray "]" give no entries.
            Assert.Equal(new List<string> { "A", "B-2" }, DefinitionParser.ParseModelName("[A][]][B-2]"));
            // One empty item empties the whole result: "1,,3" gives no ids at all, not [1, 3].
            Assert.Empty(DefinitionParser.ParseIdList("1,,3"));
            Assert.False(DefinitionParser.ParseFlag("x"));
            // A blank index string parses to null, not to zero.
            Assert.Null(CommandDefinition.ParseResponseIndex(" "));
        }
    }
}

namespace PJAW.Tests
{
    [Collection("DefinitionManager")]
    public class DefinitionManagerTests
    {
        [Fact]
        public void LoadsDefinitionFileAndRejectsMalformedOne()
        {
            var dm = PJAW.Definition.DefinitionManager.Instance;
            Assert.True(dm.Load("Data/models.def"));
            var model = dm.GetModelInfo("PT-X2");
            Assert.Equal("PowerQuery", model.Commands.GetDefinition(CommandId.POWR).CommandClass);
            Assert.Equal("E1", model.ResponseCodes.GetCode(CommandId.ERST, "200000"));
            var device = new DeviceInfoBase();
            device.InternalDataList.Add(new ProjectorInternalData { Id = InternalDataId.ModelName, Value = "PT-X1" });
            double v;
            // The "MaxBrightness" conditions read from the file give the same 9 for a PT-X1 device
            // as the hand-built list above.
            Assert.True(model.GetConditions("MaxBrightness").IsMatch(device, out v));
            Assert.Equal(9, v);

            // The failed load must not discard what the earlier load put in place, so PT-X1 is
            // still found while PT-Y is not.
            Assert.False(dm.Load("Data/bad.def"));
            Assert.NotNull(dm.GetModelInfo("PT-X1"));
            Assert.Null(dm.GetModelInfo("PT-Y"));
        }
    }
}
