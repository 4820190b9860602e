// Stand-in for the Android platform types that 003's licence code uses (Mono.Android is not available here).
using System.Reflection;

namespace Android.App
{
    /// <summary>An activity: only its title is read.</summary>
    public class Activity
    {
        public string Title { get; set; }
    }

    /// <summary>The running application; its context describes this process.</summary>
    public static class Application
    {
        public static Content.Context Context { get; set; } = new Content.Context();
    }
}

namespace Android.Content
{
    /// <summary>The application's context: its label and package name come from the entry assembly.</summary>
    public class Context
    {
        public Context()
        {
            var name = (Assembly.GetEntryAssembly() ?? typeof(Context).Assembly).GetName().Name;
            ApplicationInfo = new PM.ApplicationInfo { Label = name };
            PackageName = name;
        }

        public PM.ApplicationInfo ApplicationInfo { get; set; }

        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public string PackageName { get; set; }
    }
}

namespace Android.Content.PM
{
    public class PackageManager
    {
    }

    public class ApplicationInfo
    {
        public string Label { get; set; }

        public string LoadLabel(PackageManager packageManager) => Label;
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>No resource ids to update outside an Android build.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
