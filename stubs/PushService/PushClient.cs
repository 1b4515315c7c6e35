// Stand-in for the push-notification server's client: it refuses every licence (no licence key is made), so it creates no GUID and every GUID is unknown to it.
namespace PushService
{
    /// <summary>
    /// The status of a call to the push server.
    /// </summary>
    public enum PushStatus
    {
        Ok = 0,
        LicenceRefused = 1,
        UnknownGuid = 2
    }

    /// <summary>
    /// A client of the push server. The server hands out a GUID (a channel for a tag) only under a
    /// licence, and access keys, notifications and deletion only for GUIDs it handed out. No
    /// licence key exists for this stand-in, so every licence is refused, and hence every GUID is
    /// unknown.
    /// </summary>
    public class PushClient
    {
        /// <summary>
        /// Asks for a GUID for a tag under a licence; refused, with no GUID.
        /// </summary>
        public PushStatus CreateGuid(string licence, string tagName, out string guid)
        {
            guid = "";
            return PushStatus.LicenceRefused;
        }

        /// <summary>
        /// Asks for the access key of a GUID; the GUID is unknown, so there is no key.
        /// </summary>
        public PushStatus CreateAccessKey(string guid, out string accessKey)
        {
            accessKey = "";
            return PushStatus.UnknownGuid;
        }

        public PushStatus DeleteGuid(string guid)
        {
            return PushStatus.UnknownGuid;
        }

        /// <summary>
        /// Sends a message to the devices listening on a GUID's tag; the GUID is unknown, so none is sent.
        /// </summary>
        public PushStatus SendPushNotification(string guid, string tagName, string message)
        {
            return PushStatus.UnknownGuid;
        }
    }
}
