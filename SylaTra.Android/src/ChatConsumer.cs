using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Java.Util.Functions;
using Boolean = Java.Lang.Boolean;
using Object = Java.Lang.Object;

namespace SylaTra.Android
{
    public class ChatConsumer : Object, IConsumer
    {
        /// <summary>
        /// The callback of this consumer's own availability check.
        /// </summary>
        private Action<bool> _availableCallback;

        /// <summary>
        /// Populated by the generated bindings.  Meant to support cross-platform code.
        /// </summary>
        /// <param name="handle">Handle.</param>
        /// <param name="transfer">Transfer.</param>
        public ChatConsumer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// By having ChatConsumer take an Action it is easy to pass the availability to the calling class.
        /// </summary>
        /// <param name="availableCallback">Availability callback.</param>
        public ChatConsumer(Action<bool> availableCallback)
        {
            _availableCallback = availableCallback;
        }

        public void Accept(Object t)
        {
            // Cast.
            if (t is Boolean isAvailable)
            {
                var availability = isAvailable.BooleanValue();

                _availableCallback(availability);
                return;
            }

            // Any non-Boolean or null result is treated as unavailable.
            _availableCallback(false);
        }
    }
}
