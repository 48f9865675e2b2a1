/*
 * These tests check that ResourceManager's strings, messages and part names follow the culture
 * chosen through ResetCulture. The helper writes the culture name into the culture file of a
 * temporary directory and resets from that directory. The definition file is loaded first, and the
 * test shares the "DefinitionManager" collection. The finally block restores the thread's UI
 * culture and clears the default UI culture, so later tests do not run in Japanese.
 */
using System.IO;
using PJAW.ProjectorInformation;
using PJAW.Resource;
using Xunit;

namespace PJAW.Tests
{
    [Collection("DefinitionManager")]
    public class ResourceTests
    {
        private static void resetCulture(string name)
        {
            // Each culture gets its own directory; CreateDirectory returns an existing one and
            // WriteAllText overwrites the file, so the test can be run again.
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pjaw-culture-" + name)).FullName;
            File.WriteAllText(Path.Combine(dir, CommonResourceInfo.CultureFileName), name);
            ResourceManager.Instance.ResetCulture(dir);
        }

        [Fact]
        public void StringsAndMessagesFollowResetCulture()
        {
            Assert.True(PJAW.Definition.DefinitionManager.Instance.Load("Data/models.def"));
            var rm = ResourceManager.Instance;
            var value = new ErrorStatusValue();
            // This value fills the lamp macro, which gives the 2 in the expected detail and
            // procedure texts.
            value.Values["LAMP"] = "2";
            try
            {
                resetCulture("ja-JP");
                // The ja-JP strings are compared exactly, including the substituted lamp number.
                Assert.Equal("電源オン", rm.GetString("ProjectorPowerStatus." + ProjectorPowerStatus.PowerOn));
                Assert.Equal("ランプ2異常", rm.GetDetailMessage("D1", value));
                Assert.Equal("ランプ2を交換してください。", rm.GetProcedureMessage("P1", value));
                Assert.Equal("ランプ1", rm.GetPartsName("LAMP1"));

                resetCulture("en-US");
                Assert.Equal("Power on", rm.GetString("ProjectorPowerStatus." + ProjectorPowerStatus.PowerOn));
                Assert.Equal("Lamp 2 error", rm.GetDetailMessage("D1", value));
                // en-US has no name for LAMP1, and unknown ids give an empty string rather than an
                // exception.
                Assert.Equal("", rm.GetPartsName("LAMP1"));
                Assert.Equal("", rm.GetString("NoSuchId"));
                Assert.Equal("", rm.GetDetailMessage("NoSuchId", value));
                // a macro with no value gives no message
                Assert.Equal("", rm.GetDetailMessage("D1", new ErrorStatusValue()));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }
    }
}
