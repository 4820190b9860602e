/*
 * Fixed strings for the client: API host bases without scheme or route, the NOT_SET sentinel that
 * validation rejects, the credentials header name and dictionary keys.
 */
namespace PelriVan.Client
{
    public static class ClientConstants
    {
        /// <summary>
        /// ComposeApiUrl prepends the scheme and appends the request route to this base.
        /// </summary>
        public const string WEB_SERVICE_V1_URL = "api.errorlog.example/v1";
        public const string WEB_SERVICE_V1_LOCALURL = "localhost:54000/v1";
        public const string NOT_SET = "Not set";
        public const string REST_HEADER_AUTH_KEY = "LM-Credentials";
        /// <summary>
        /// Every key below starts with this prefix, e.g. KEY_USER_ROLE is "PelriVan:Role".
        /// </summary>
        public const string KEY_PREFIX = "PelriVan:";
        public const string KEY_SYSTEM_INFO_OS = KEY_PREFIX + "OperationSystem";
        public const string KEY_SYSTEM_INFO_OS_VERSION = KEY_PREFIX + "OSVersion";
        public const string KEY_SYSTEM_INFO_DEVICE = KEY_PREFIX + "Device";
        public const string KEY_SYSTEM_INFO_DEVICE_NAME = KEY_PREFIX + "DeviceName";
        public const string KEY_SYSTEM_INFO_CORES = KEY_PREFIX + "Cores";
        public const string KEY_USER_NAME = KEY_PREFIX + "UserName";
        public const string KEY_USER_ROLE = KEY_PREFIX + "Role";
    }
}
