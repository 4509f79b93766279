using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DalleZo.Avalanche;
using DalleZo.Utility.Serialization;
using CommonUtility;
using DalleZo.Avalanche.BlackScholes;
using RenviRio;
using Xunit;
using Log = CommonUtility.Logger.Log;
using Level = CommonUtility.Logger.Level;

namespace BackEnd.Tests.WeldeFen
{
    /// <summary>
    /// The jobs of the publisher's tabs that run without the form and without a server, through the classes
    /// the tabs' handlers call, in the way they call them.
    /// </summary>
    public class TabJobsTests
    {
        [Fact]
        public void OptionCalculatorSolvesVolatilityFromPremiumAndBack()
        {
            // The option calculator tab, "Standard BS", premium entered: the calculator solves the volatility
            // and the greeks (call, 100/100, 365 days, 5%, no dividend; 10.4506 is the premium at 20%).
            var calculator = new BlackScholesCalculator();
            calculator.SetCalculator(new StandardBlackScholesCalculator());
            Fill(calculator, put: false, underlier: 100, strike: 100, days: 365, interest: 0.05, dividend: 0, premium: 10.4506);
            calculator.ForcedExecute();
            Assert.Equal(0.20, calculator.Output.ImpVol.Value, 3);
            Assert.Equal(0.6368, calculator.Output.Delta.Value, 3);

            // Put premium at 20%: the calculator gives the same volatility back.
            double putPremium = BaseBSCalculator.TheoreticalValue(100, 100, 0.20, 1.0, 0.05, 0, true);
            Fill(calculator, put: true, underlier: 100, strike: 100, days: 365, interest: 0.05, dividend: 0, premium: putPremium);
            calculator.ForcedExecute();
            Assert.Equal(0.20, calculator.Output.ImpVol.Value, 3);
            Assert.Equal(0.6368 - 1, calculator.Output.Delta.Value, 3);

            // Futures: Black's model on the future's price.
            calculator.SetCalculator(new FuturesBlackScholesCalculator(false, false));
            Fill(calculator, put: false, underlier: 100, strike: 100, days: 365, interest: 0.05, dividend: 0, premium: 7.5);
            calculator.ForcedExecute();
            Assert.InRange(calculator.Output.ImpVol.Value, 0.15, 0.25);
        }

        [Fact]
        public void BlackScholesParametersOverrideTheServerDefaultsAndAreKept()
        {
            // The Black Scholes tab: without the override the server's defaults apply; "Set" with the override takes
            // the entered rates (percent to fraction) and price fields, and saves them.
            var settings = BSSettings.CreateDefault();
            Assert.Equal(BSServerSettings.Instance.DefaultInterestRate, settings.InterestRateToUse);
            Assert.Equal(BSSettings.DefaultOptionPriceField, settings.OptionPriceFieldToUse);
            settings.OverrideServerSetting = true;
            settings.InterestRate = (double)2.5m / 100;
            settings.DividendRate = (double)1.25m / 100;
            settings.OptionPriceField = "Settle";
            settings.UnderlyingPriceField = "";
            Assert.Equal(0.025, settings.InterestRateToUse);
            Assert.Equal(0.0125, settings.DividendRateToUse);
            Assert.Equal("Settle", settings.OptionPriceFieldToUse);
            Assert.Equal(BSSettings.DefaultUnderlyingPriceField, settings.UnderlyingPriceFieldToUse);

            WithSettingsFile(manager =>
            {
                manager.BSSettings = settings.CreateCopy();
                manager.SaveSettings();
                manager.BSSettings = null;
                Assert.True(manager.LoadSettings());
                Assert.Equal(settings, manager.BSSettings);
            });
        }

        [Fact]
        public void ProxyParametersAreSavedWithTheirPasswordAndApplied()
        {
            // The proxy tab's "Set": saved with the other settings, read back at the next load and made the proxy.
            var proxy = new ProxySettings
            {
                ProxyType = EHPType.EHPTUseSpecific,
                ProxyAddress = "proxy.example",
                ProxyPort = 8080,
                CredentialsType = EHPCredentials.EHPCUseSpecific,
                ProxyUsername = "trader",
                ProxyPassword = "pw;1",
                ProxyDomain = "DESK",
            };
            WithSettingsFile(manager =>
            {
                manager.ProxySettings = proxy.CreateCopy();
                manager.SaveSettings();
                Assert.DoesNotContain("pw;1", File.ReadAllText(SettingsPath));
                manager.ProxySettings = null;
                Assert.True(manager.LoadSettings());
                Assert.Equal(proxy, manager.ProxySettings);
            });

            var web = Assert.IsType<WebProxy>(proxy.CreateProxy());
            Assert.Equal(new Uri("http://proxy.example:8080/"), web.Address);
            var credentials = Assert.IsType<NetworkCredential>(web.Credentials);
            Assert.Equal(("trader", "pw;1", "DESK"), (credentials.UserName, credentials.Password, credentials.Domain));
            proxy.ProxyType = EHPType.EHPTBypasss;
            Assert.Null(proxy.CreateProxy());
        }

        [Fact]
        public void LoggingSwitchesAreKeptAndAppliedAtTheNextStart()
        {
            // The publisher logging tab: the switches and levels are saved; the next start applies them as the
            // form's configureLogging does. The add-in log then writes only at or above its level while on.
            var file = Path.Combine(Path.GetTempPath(), "AddInLog-" + Guid.NewGuid() + ".txt");
            var connLevel = LoggerSettings.Instance.LogLevel;
            try
            {
                WithSettingsFile(manager =>
                {
                    var fs = manager.FSSettings.CreateCopy();
                    fs.IsLoggingEnabled = true;
                    fs.LogLevel = (Level)Array.IndexOf(Enum.GetNames(typeof(Level)), "Warning");
                    fs.IsConnLoggingEnabled = false;
                    fs.ConnLogLevel = (ELogLevel)Array.IndexOf(Enum.GetNames(typeof(ELogLevel)), "ELLDebug");
                    manager.FSSettings = fs;
                    manager.SaveSettings();
                    manager.FSSettings = null;
                    Assert.True(manager.LoadSettings());

                    var loaded = manager.FSSettings;
                    Log.AddFileOutput(file);
                    Log.Instance.Enabled = loaded.IsLoggingEnabled;
                    Log.Instance.ConfigureLevel(loaded.LogLevel);
                    LoggerSettings.Instance.LogToFile = loaded.IsConnLoggingEnabled;
                    LoggerSettings.Instance.LogLevel = loaded.ConnLogLevel;
                    Assert.Equal(ELogLevel.ELLDebug, LoggerSettings.Instance.LogLevel);
                });
                Log.Info("below the level");
                Log.Error("connection refused");
                Log.Instance.Enabled = false;
                Log.Error("while off");
                var text = File.ReadAllText(file);
                Assert.Contains("connection refused", text);
                Assert.DoesNotContain("below the level", text);
                Assert.DoesNotContain("while off", text);
            }
            finally
            {
                Log.Instance.Enabled = true;
                Log.Instance.ConfigureLevel(Level.Info);
                LoggerSettings.Instance.LogLevel = connLevel;
            }
        }

        [Fact]
        public void IPAOverrideIsKeptWithItsPasswordAndAChangeIsSeen()
        {
            // The IPA tab's "Set": a changed override restarts the publisher after saving it; the same values do not.
            var ipa = new IPASettings { Username = "ipa.user", Password = "s3cret", ServerURL = "https://ipa.example", OverrideSSO = true };
            Assert.True(ipa.Equals(ipa.CreateCopy()));
            var changed = ipa.CreateCopy();
            changed.ServerURL = "https://ipa2.example";
            Assert.False(changed.Equals(ipa));
            WithSettingsFile(manager =>
            {
                manager.IPASettings = ipa.CreateCopy();
                manager.SaveSettings();
                manager.IPASettings = null;
                Assert.True(manager.LoadSettings());
                Assert.True(ipa.Equals(manager.IPASettings));
            });
        }

        [Fact]
        public void QAProtocolSwitchIsKeptInTheQAParametersFile()
        {
            // The QA tab: the "use QA protocol" switch is written to the QA parameters file and read at the next start.
            var path = Path.Combine(Path.GetTempPath(), "QAParameters-" + Guid.NewGuid() + ".xml");
            try
            {
                var parameters = new global::WeldeFen.AppParameters();
                Assert.False(parameters.Load(path));
                parameters.Parameters["UseQAProto"] = true;
                Assert.True(parameters.Save(path));

                var next = new global::WeldeFen.AppParameters();
                Assert.True(next.Load(path) && next.Parameters.Contains("UseQAProto"));
                Assert.True(next.Parameters.GetBoolean("UseQAProto"));
                next.Parameters["UseQAProto"] = false;
                next.Save(path);
                Assert.True(parameters.Load(path));
                Assert.False(parameters.Parameters.GetBoolean("UseQAProto"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void QuoteBoardRefreshFrequencyIsKeptInMilliseconds()
        {
            // The QuoteBoard tab's "Set" without the override: the frequency entered in seconds is stored in
            // milliseconds, saved, and shown in seconds again at the next load.
            double seconds = double.Parse("2.5", System.Globalization.CultureInfo.CurrentCulture);
            var cscreen = new CscreenSettings { ServerURL = "https://quotes.example", Username = "qb", Password = "pw", OverrideSSO = false };
            cscreen.RecurringRefreshFrequency = (int)(seconds * 1000d);
            WithSettingsFile(manager =>
            {
                manager.CSSettings = cscreen.CreateCopy();
                manager.SaveSettings();
                manager.CSSettings = null;
                Assert.True(manager.LoadSettings());
                Assert.Equal(cscreen, manager.CSSettings);
                Assert.Equal((2.5).ToString(), (manager.CSSettings.RecurringRefreshFrequency / 1000d).ToString());
            });
        }

        [Fact]
        public void TestTabKeepsItsSelectionInTheTestDataFile()
        {
            // The Test tab's "Save": the runner's selection and filter are written to the test data file and restored
            // when the tab is filled again.
            var assemblies = new[] { typeof(TestRunnerControl).Assembly };
            var stream = new MemoryStream();
            using (var runner = new TestRunnerControl(null, assemblies))
            {
                ((ComboBox)runner.Controls.Find("cbSelection", true)[0]).SelectedIndex = 2;
                ((CheckBox)runner.Controls.Find("cbFilter", true)[0]).Checked = true;
                runner.Controls.Find("tbFilter", true)[0].Text = "Quote";
                var writer = new HierarchicalXmlFormatter();
                writer.BeginWrite(stream);
                runner.Serialize(writer, stream);
                writer.EndWrite();

                stream = new MemoryStream(stream.ToArray());
                var reader = new HierarchicalXmlFormatter();
                reader.BeginRead(stream);
                using (var restored = new TestRunnerControl(null, assemblies, reader, stream))
                {
                    reader.EndRead();
                    Assert.Equal(2, ((ComboBox)restored.Controls.Find("cbSelection", true)[0]).SelectedIndex);
                    Assert.True(((CheckBox)restored.Controls.Find("cbFilter", true)[0]).Checked);
                    Assert.Equal("Quote", restored.Controls.Find("tbFilter", true)[0].Text);
                }
            }
        }

        private static string SettingsPath => Path.Combine(CU.Core.Branding.Folder.Data, "FSParameters.xml");

        /// <summary>
        /// Runs a settings job on the publisher's settings manager, then puts back the settings file, its key file and
        /// the settings in memory as they were.
        /// </summary>
        private static void WithSettingsFile(Action<FSSettingsManager> job)
        {
            var manager = FSSettingsManager.Instance;
            var keyPath = manager.kPath;
            var oldFile = File.Exists(SettingsPath) ? File.ReadAllBytes(SettingsPath) : null;
            var oldKey = File.Exists(keyPath) ? File.ReadAllBytes(keyPath) : null;
            var fs = manager.FSSettings;
            var cs = manager.CSSettings;
            var bs = manager.BSSettings;
            var proxy = manager.ProxySettings;
            var ze = manager.ZESettings;
            var ipa = manager.IPASettings;
            try
            {
                manager.FSSettings = FSSettings.CreateDefault();
                job(manager);
            }
            finally
            {
                Restore(SettingsPath, oldFile);
                Restore(keyPath, oldKey);
                manager.FSSettings = fs;
                manager.CSSettings = cs;
                manager.BSSettings = bs;
                manager.ProxySettings = proxy;
                manager.ZESettings = ze;
                manager.IPASettings = ipa;
            }
        }

        private static void Restore(string path, byte[] content)
        {
            if (content != null)
                File.WriteAllBytes(path, content);
            else if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>The inputs as FPMainForm.calculateOption sets them.</summary>
        private static void Fill(BlackScholesCalculator calculator, bool put, double underlier, double strike, double days,
            double interest, double dividend, double premium)
        {
            var input = calculator.Input;
            input.Option.IsPut.Value = put;
            input.Option.Strike.Value = strike;
            input.Option.DTE.Value = days;
            input.Option.DTE_TD.Value = days;
            input.Option.Premium.Value = premium;
            input.Underlying.Price.Value = underlier;
            input.Underlying.ImpVolPrice.Value = underlier;
            input.InterestRate.Option.Value = interest;
            input.InterestRate.Dividend.Value = dividend;
            input.InterestRate.EquityIndexDivYield.Value = dividend;
            input.InterestRate.DividendPrice.Value = dividend;
        }
    }
}
