using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts.util;

namespace com.dallezo.jmaf.charts.timetemplate
{
    /// <summary>
    /// A user's time template: the sessions (open and close times of day) a chart shows instead of
    /// the exchange's own. Session times are in the session's time zone, or in exchange time when
    /// it names none. With no session in use the exchange's sessions apply (SessionsAutomaticOrNotUsed).
    /// </summary>
    public class TemplateRangeAndSessions
    {
        private readonly List<TemplateSessionData> mySessions = new List<TemplateSessionData>();

        public class TemplateSessionData
        {
            private readonly TemplateRangeAndSessions myOwner;

            public TemplateSessionData(TemplateRangeAndSessions owner, int startTimeHour, int startTimeMin, int endTimeHour, int endTimeMin)
            {
                myOwner = owner;
                StartTimeHour = startTimeHour;
                StartTimeMin = startTimeMin;
                EndTimeHour = endTimeHour;
                EndTimeMin = endTimeMin;
            }

            public int StartTimeHour { get; }
            public int StartTimeMin { get; }
            public int EndTimeHour { get; }
            public int EndTimeMin { get; }

            public int StartTimeInMin => StartTimeHour * 60 + StartTimeMin;
            public int EndTimeInMin => EndTimeHour * 60 + EndTimeMin;

            /// <summary>Time zone id the times are given in (e.g. "UTC"); null or empty for exchange time.</summary>
            public string TimeZone { get; set; }

            public bool InUse { get; set; }

            /// <summary>Set by ValidateSessions: times of day in range and a session of non-zero length.</summary>
            public bool SessionValid { get; internal set; }

            internal bool CheckValid()
            {
                return StartTimeHour >= 0 && StartTimeHour < 24 && StartTimeMin >= 0 && StartTimeMin < 60
                    && EndTimeHour >= 0 && EndTimeHour < 24 && EndTimeMin >= 0 && EndTimeMin < 60
                    && StartTimeInMin != EndTimeInMin;
            }

            public override bool Equals(object obj)
            {
                TemplateSessionData other = obj as TemplateSessionData;
                return other != null && StartTimeInMin == other.StartTimeInMin && EndTimeInMin == other.EndTimeInMin
                    && InUse == other.InUse && string.Equals(TimeZone ?? "", other.TimeZone ?? "");
            }

            public override int GetHashCode()
            {
                return StartTimeInMin * 1440 + EndTimeInMin;
            }
        }

        public int NumberOfSessionsData => mySessions.Count;

        public TemplateSessionData GetTemplateSessionData(int index)
        {
            return mySessions[index];
        }

        /// <summary>Puts the session at index, growing the list when index is past its end.</summary>
        public void SetTemplateSessionDataAt(int index, TemplateSessionData sessionData)
        {
            while (mySessions.Count <= index)
                mySessions.Add(null);
            mySessions[index] = sessionData;
        }

        public void ValidateSessions()
        {
            mySessions.RemoveAll(s => s == null);
            foreach (TemplateSessionData session in mySessions)
                session.SessionValid = session.CheckValid();
        }

        public bool SessionsAutomaticOrNotUsed
        {
            get
            {
                foreach (TemplateSessionData session in mySessions)
                    if (session.InUse && session.SessionValid)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// The session's open and close in exchange time, as { open hour, open minute, close hour,
        /// close minute }; utcExchangeOffset is the exchange's offset from UTC in minutes.
        /// </summary>
        public int[] ConvertSessionToExchangeTime(TemplateSessionData sessionData, int utcExchangeOffset)
        {
            int shift = 0;
            if (!string.IsNullOrEmpty(sessionData.TimeZone))
            {
                TimeSpan zoneOffset = sessionData.TimeZone == "UTC"
                    ? TimeSpan.Zero
                    : TimeZoneInfo.FindSystemTimeZoneById(sessionData.TimeZone).GetUtcOffset(DateTime.UtcNow);
                shift = utcExchangeOffset - (int)zoneOffset.TotalMinutes;
            }
            int start = ((sessionData.StartTimeInMin + shift) % 1440 + 1440) % 1440;
            int end = ((sessionData.EndTimeInMin + shift) % 1440 + 1440) % 1440;
            return new int[] { start / 60, start % 60, end / 60, end % 60 };
        }

        /// <summary>The sessions in use, in exchange time, as Monday to Friday trading sessions.</summary>
        public TradingSession[] GetTradingSessions(int utcExchangeOffset)
        {
            List<TradingSession> result = new List<TradingSession>();
            foreach (TemplateSessionData session in mySessions)
            {
                if (!session.InUse || !session.SessionValid)
                    continue;
                int[] times = ConvertSessionToExchangeTime(session, utcExchangeOffset);
                result.Add(new TradingSession(DayMap.DOWToInt(DayOfWeek.Monday), DayMap.DOWToInt(DayOfWeek.Friday), times[0] * 60 + times[1], times[2] * 60 + times[3]));
            }
            return result.ToArray();
        }

        public override bool Equals(object obj)
        {
            TemplateRangeAndSessions other = obj as TemplateRangeAndSessions;
            if (other == null || other.mySessions.Count != mySessions.Count)
                return false;
            for (int i = 0; i < mySessions.Count; i++)
                if (!Equals(mySessions[i], other.mySessions[i]))
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            int hash = mySessions.Count;
            foreach (TemplateSessionData session in mySessions)
                hash = hash * 31 + (session == null ? 0 : session.GetHashCode());
            return hash;
        }
    }
}
