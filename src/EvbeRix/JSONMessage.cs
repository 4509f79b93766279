namespace EvbeRix
{
    /// <summary>
    /// A message of the local WebSocket server, written as JSON {"type", "status", "payload"}; status is "OK" or
    /// "ERROR".
    /// </summary>
    public class JSONMessage
    {
        public JSONMessage(string type, string status, object payload)
        {
            this.type = type;
            this.status = status;
            this.payload = payload;
        }

        public string type;
        public string status;
        public object payload;
    }

    public class JSONErrorPayload
    {
        public string error;
    }

    public class JSONNotificationPayload
    {
        public string type;
        public string notification;
    }

    public class JSONConnectionCheckResponsePayload
    {
        public string app;
        public string username;
    }

    public class JSONLoginResponsePayload
    {
        public string app;
        public string user;
        public bool needConnectionInfo;
        public bool acceptSSO;
        public string appVersion;
    }

    public class JSONIPResponsePayload
    {
        public string ip;
    }
}
