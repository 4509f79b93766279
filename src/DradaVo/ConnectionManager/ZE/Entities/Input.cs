/*
 * Holds the connection settings that ZEConnectionManager reads in Connect to build its JalriVia
 * kit. Every value is fixed at construction except Zephyr, which the manager sets right after
 * construction.
 */
using DalleZo.Utility.NetworkProxies;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.Zephyr.Interfaces;
using System;

namespace DradaVo.ConnectionManager.ZE.Entities
{
    public class Input : IInput
    {
        internal Input(string url, string clientId, string username, string password, NetworkProxyHandler networkProxy)
        {
            Url = url;
            ClientId = clientId;
            Username = username;
            Password = password;
            NetworkProxy = networkProxy;
        }

        /// <summary>
        /// Connect calls GetWorkspace on this, so it must be non-null before the manager connects.
        /// </summary>
        public IZephyrConnectionManager Zephyr { get; internal set; }

        public String Url { get; private set; }

        public string ClientId { get; private set; }

        public string Username { get; private set; }

        public string Password { get; private set; }

        public NetworkProxyHandler NetworkProxy { get; private set; }
    }
}
