using System.Security.Cryptography;
using CommonUtility;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>The publisher's stored settings: proxy settings and the passwords kept with them.</summary>
    public class SettingsTests
    {
        [Fact]
        public void ProxySettingsRoundTripThroughJsonWithTheirPassword()
        {
            // The connection settings keep the proxy as JSON (ZephyrSettings, ConnectionParamsModel).
            var proxy = new ProxySettings
            {
                ProxyType = EHPType.EHPTUseSpecific,
                ProxyAddress = "proxy.example",
                ProxyPort = 8080,
                CredentialsType = EHPCredentials.EHPCUseSpecific,
                ProxyUsername = "trader",
                ProxyPassword = "p@ss;wörd",
                ProxyDomain = "DESK",
            };
            var json = proxy.SerializeToJson();
            Assert.DoesNotContain("p@ss", json);

            var back = ProxySettings.Deserialize(json);
            Assert.Equal(proxy, back);
            Assert.Equal("proxy.example:8080", back.ProxyUri);

            Assert.Null(ProxySettings.Deserialize("{\"Port\":\"not a port\"}"));
        }

        [Fact]
        public void PasswordDecryptsOnlyWithItsKey()
        {
            // The settings files encrypt secrets with the settings key file as extra entropy.
            var key = new byte[32];
            key[0] = 1;
            var cipher = EncryptionManager.EncryptPassword("s3cret", key);
            Assert.Equal("s3cret", EncryptionManager.DecryptPassword(cipher, key));
            Assert.ThrowsAny<CryptographicException>(() => EncryptionManager.DecryptPassword(cipher, new byte[32]));
        }

        [Fact]
        public void TimeFormatsWithoutSecondsAreValid()
        {
            // The global settings' QuotesTime and TimelineIntraday formats (GlobalSettingsModel).
            Assert.True(UI.ConnectionSettings.Common.Helpers.IsValidTimeFormat("HH:mm:ss"));
            Assert.True(UI.ConnectionSettings.Common.Helpers.IsValidTimeFormat("HH:mm"));
            Assert.True(UI.ConnectionSettings.Common.Helpers.IsValidDateTimeFormat("MM/dd/yyyy HH:mm"));
        }

        /// <summary>A settings model whose save's reply never comes (ZephyrSettingsModel returns 1 then).</summary>
        private sealed class TimedOutModel : UI.ConnectionSettings.Models.UpdateModel
        {
            public TimedOutModel() : base(new CU.ShMem.TVarRecord()) { }
            public string User { get => GetValue<string>(); set => SetValue(value); }
            protected override int SaveModel() => 1;
        }

        [Fact]
        public void AFailedSaveKeepsTheEditsToSend()
        {
            var model = new TimedOutModel { User = "anna" };
            Assert.Equal(1, model.Save());
            Assert.True(model.IsChanged);
            Assert.Equal(1, model.Save());
        }
    }
}
