// Stand-in for the Plugin.Share package: a shared message goes to the host's handler.
using System;
using System.Threading.Tasks;

namespace Plugin.Share.Abstractions
{
    /// <summary>What is shared.</summary>
    public class ShareMessage
    {
        public string Title { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }

    public interface IShare
    {
        /// <summary>Hands the message to the device; true when something took it.</summary>
        Task<bool> Share(ShareMessage message);
    }
}

namespace Plugin.Share
{
    using Plugin.Share.Abstractions;

    public static class CrossShare
    {
        public static IShare Current { get; } = new HostShare();

        /// <summary>Raised with each shared message; the host shows it.</summary>
        public static event Action<ShareMessage> Shared;

        sealed class HostShare : IShare
        {
            public Task<bool> Share(ShareMessage message)
            {
                var shared = Shared;
                shared?.Invoke(message);
                return Task.FromResult(shared != null);
            }
        }
    }
}
