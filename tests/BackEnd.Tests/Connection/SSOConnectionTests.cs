using System;
using System.Collections.Generic;
using DradaVo.ConnectionManager.SSO;
using DradaVo.ConnectionManager.SSO.Entities;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>The publisher's SSO sign-in (SSOConnectionManager) as its connection manager steps it.</summary>
    public class SSOConnectionTests
    {
        [Fact]
        public void RefusedSignInEndsInErrorWithTheReasonAndIsNotRetried()
        {
            var sso = new SSOConnectionManager(Refused.Url(), "credentials", "appKey", "cqAppKey", true);
            var seen = new List<Status>();
            sso.OnStatusChanged += (sender, id) => seen.Add((Status)id);

            sso.Step(Environment.TickCount); // Idle: starts the app session

            Assert.Equal(new[] { Status.Connecting, Status.TokenRequested, Status.Error }, seen.ToArray());
            Assert.False(sso.IsConnected);
            Assert.True(string.IsNullOrEmpty(sso.Output.Token));
            Assert.False(sso.Output.Permissions.CScreenAuthorized);
            Assert.False(string.IsNullOrWhiteSpace(sso.Error));
            Assert.Equal(sso.Error, sso.GetStatusDescription());
            Assert.Equal(sso.Error, sso.Output.StatusDescription);

            seen.Clear();
            sso.Step(Environment.TickCount); // Error stays put: no new sign-in attempt
            Assert.Empty(seen);
            Assert.Equal("Error", sso.GetStatus());
        }
    }
}
