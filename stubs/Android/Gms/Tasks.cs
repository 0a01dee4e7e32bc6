// Stands in for Android.Gms.Tasks and Android.Gms.Extensions of the Google Play services bindings
// (Xamarin.GooglePlayServices.Tasks): a Task is awaitable and gives a Java object.
using System.Runtime.CompilerServices;

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        readonly System.Threading.Tasks.Task<Java.Lang.Object> _task;

        internal Task(System.Threading.Tasks.Task<Java.Lang.Object> task)
        {
            _task = task;
        }

        internal static Task FromResult(Java.Lang.Object result) => new Task(System.Threading.Tasks.Task.FromResult(result));

        public TaskAwaiter<Java.Lang.Object> GetAwaiter() => _task.GetAwaiter();
    }
}

namespace Android.Gms.Extensions
{
    /// <summary>The extensions that make a Task awaitable; the stand-in Task is awaitable by itself.</summary>
    public static class TasksExtensions
    {
    }
}
