using System.IO;
using CommonUtility;
using EvbeRix;
using Xunit;

namespace BackEnd.Tests.Data
{
    [CollectionDefinition(nameof(UnitConversionTests), DisableParallelization = true)]
    public class UnitConversionCollection { }

    /// <summary>
    /// EvbeRix's unit manager on the units table it keeps in the Data folder (Units.xml), as the kit's field and
    /// formula conversions use it. It runs alone, since a kit started meanwhile would load the table written here.
    /// </summary>
    [Collection(nameof(UnitConversionTests))]
    public class UnitConversionTests
    {
        // Kelvin scale: °C = K - 273.15, °F = K × 1.8 - 459.67.
        const string Units = @"<content>
  <unit_conversions status=""ok""><code>DEGC</code><unit_type>Temperature</unit_type><convert_i>1</convert_i><convert_x>0</convert_x><offset_i>27315</offset_i><offset_x>-2</offset_x></unit_conversions>
  <unit_conversions status=""ok""><code>DEGF</code><unit_type>Temperature</unit_type><convert_i>18</convert_i><convert_x>-1</convert_x><offset_i>45967</offset_i><offset_x>-2</offset_x></unit_conversions>
</content>";

        [Fact]
        public void TemperaturesTakeTheOffsetsAndDifferencesOnlyTheScale()
        {
            var path = Path.Combine(CU.Core.Branding.Folder.Data, "Units.xml");
            var saved = File.Exists(path) ? File.ReadAllBytes(path) : null;
            var savedCodes = UnitsfMeasureCollection.Instance.myAllUnits;
            Directory.CreateDirectory(CU.Core.Branding.Folder.Data);
            File.WriteAllText(path, Units);
            try
            {
                var units = new MELVORIXUnitManager(null);
                Assert.Equal(10.0, units.ConvertUnit("DEGF", "DEGC", false, 50), 9);
                // A rise of 18 °F is a rise of 10 °C, as the scale rate says.
                Assert.Equal(10.0, units.ConvertUnit("DEGF", "DEGC", true, 18), 9);
                Assert.Equal(10.0, units.GetScaleRate("DEGF", "DEGC", true).Convert(18), 9);
            }
            finally
            {
                if (saved != null) File.WriteAllBytes(path, saved); else File.Delete(path);
                UnitsfMeasureCollection.Instance.myAllUnits = savedCodes;
            }
        }
    }
}
