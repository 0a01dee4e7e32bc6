namespace SylaTra.Application.Android
{
    /// <summary>
    /// A class that is used to house an Activity.  This class is used in several platform specific services to attach activities and
    /// allow service to launch and listen for events.
    /// </summary>
    public static class AndroidActivity
    {
        /// <summary>
        /// Set by the host activity; it is null until then, and a stale activity stays here unless
        /// it is replaced.
        /// </summary>
        public static global::Android.App.Activity Activity { get; set; }
    }
}
