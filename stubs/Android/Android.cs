// Stand-in for the Mono.Android types the head names: ActivityAttribute, Context, Bundle and
// ResourceIdManager. There is no Android runtime here, so they carry only what the head uses.
using System;

namespace Android.App
{
    /// <summary>Marks an activity; MainLauncher is the one the launcher starts.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
    }
}

namespace Android.Content
{
    /// <summary>The context an activity or a renderer lives in.</summary>
    public class Context
    {
    }
}

namespace Android.OS
{
    /// <summary>Saved instance state; a first start passes none (null), as Android does.</summary>
    public sealed class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// Android rewrites the resource ids of library assemblies here. The head has no Android
        /// resources (no res/ folder is built), so there is no id to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
