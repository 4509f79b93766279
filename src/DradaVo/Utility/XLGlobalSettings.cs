using System;

namespace DradaVo.Utility
{
    /// <summary>
    /// The settings the publisher shares with the add-in processes, in the memory-mapped block named
    /// by Constants.XL_SETTINGS_NAME: which publisher runs (PublisherId), its heartbeat and the long
    /// action it is busy with.
    /// </summary>
    public class XLGlobalSettings : XLSettings
    {
        /// <summary>What the publisher is busy with, kept in LongAction.</summary>
        public enum XLGlobalSettingsLongAction
        {
            None = 0,
            Connecting = 1,
        }

        private static readonly Lazy<XLGlobalSettings> ourInstance = new Lazy<XLGlobalSettings>(() => new XLGlobalSettings());

        public static XLGlobalSettings Instance
        {
            get { return ourInstance.Value; }
        }

        private XLGlobalSettings()
            : base(DradaVo.Constants.XL_SETTINGS_NAME)
        {
        }

        /// <summary>Stamps the heartbeat with the current tick count.</summary>
        public override IXLSettings Initialize()
        {
            Heartbeat = Environment.TickCount;
            return this;
        }

        public void SetLongAction(XLGlobalSettingsLongAction action)
        {
            LongAction = (int)action;
        }
    }
}
