// Stands in for the admin-messages list that NotificationsRequester posts after sign-in (form POST
// {zephyr}/api/adminMessages/list, or the same path under the SSO notifications URL, which is the Zephyr address
// too); the Zephyr stand-in hands that path's body to Notifications.Answer. Data file section "notifications":
//   { "messages": [ { "id": 17, "type": "M", "title": "...", "content": "{XLSeverity=High;}text", "users": ["..."] } ] }
// A message with "users" goes only to those users (the form's "username"; the SSO path sends none, so it gets only
// the messages for everyone). The reply is NotificationRecordSet's {"adminMessageRecords":[...]}.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public static class Notifications
    {
        public const string Path = "api/adminMessages/list";

        public static string Answer(StandInData data, string body)
        {
            var form = (body ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
            form.TryGetValue("username", out var user);
            var messages = (data.Section("notifications")?["messages"] ?? new JArray())
                .Where(m => m["users"] == null || m["users"].Any(u => string.Equals((string)u, user, StringComparison.OrdinalIgnoreCase)))
                .Select(m => new JObject { ["id"] = m["id"], ["type"] = m["type"], ["title"] = m["title"], ["content"] = m["content"] });
            return new JObject { ["adminMessageRecords"] = new JArray(messages) }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
