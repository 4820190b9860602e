// Stand-in for the Plugin.DeviceOrientation package: an orientation lock goes to the host.
using System;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations
    {
        Portrait,
        Landscape
    }

    public interface IDeviceOrientation
    {
        void LockOrientation(DeviceOrientations orientation);
    }
}

namespace Plugin.DeviceOrientation
{
    using Plugin.DeviceOrientation.Abstractions;

    public static class CrossDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new HostOrientation();

        /// <summary>Raised with each orientation the app locks the screen to; the host applies it.</summary>
        public static event Action<DeviceOrientations> OrientationLocked;

        sealed class HostOrientation : IDeviceOrientation
        {
            public void LockOrientation(DeviceOrientations orientation)
            {
                OrientationLocked?.Invoke(orientation);
            }
        }
    }
}
