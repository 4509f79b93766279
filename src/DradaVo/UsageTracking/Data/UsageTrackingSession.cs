using DradaVo.UsageTracking.Enum;
using DradaVo.Utility;

namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingSession : UsageTrackingData
    {
        private const string SESSION_DATA_BLOCK_TYPE = "SessionDataBlock";

        private readonly UsageTrackingSessionInterval _sessionInterval;
        private readonly long _sessionId;

        /// <summary>
        /// Emits the enum's Description text, e.g. "Session started", not the member name.
        /// </summary>
        public string SessionInterval => _sessionInterval.GetEnumDescription();
        public string SessionId => _sessionId.ToString();

        public UsageTrackingSession(UsageTrackingSessionType usageTrackingSessionType, UsageTrackingSessionInterval sessionInterval)
            : base(SESSION_DATA_BLOCK_TYPE, usageTrackingSessionType.ToString())
        {
            _sessionInterval = sessionInterval;
            // The counter key is the session type's name plus "Id", e.g. "LanriLiaId"; only a
            // Start interval passes true, so End and Info events share the number their Start
            // obtained.
            _sessionId = UsageTrackingSessionAdapter.Instance.GetSessionId($"{usageTrackingSessionType.ToString()}Id",
                                                                           sessionInterval == UsageTrackingSessionInterval.Start);
        }
    }
}
