/*
 * Exposes the Java class's static addListener and removeListener methods to managed code. Each
 * call resolves the Java method by name and signature through the shared _members table. It passes
 * the listener's JNI handle, or a zero handle for null, as the only argument. The listener is kept
 * alive until the Java call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Salesforce.Android.Service.Common.Analytics
{
	[Register ("com/salesforce/android/service/common/analytics/ServiceAnalytics", DoNotGenerateAcw = true)]
	public class ServiceAnalytics : Java.Lang.Object
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/salesforce/android/service/common/analytics/ServiceAnalytics", typeof (ServiceAnalytics));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		protected override System.IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		protected override System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// Wraps a Java object reference that already exists, and the transfer value decides who
		/// owns that reference.
		/// </summary>
		protected ServiceAnalytics (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[Register ("addListener", "(Lcom/salesforce/android/service/common/analytics/ServiceAnalyticsListener;)V", "")]
		public static unsafe void AddListener (IServiceAnalyticsListener? listener)
		{
			const string __id = "addListener.(Lcom/salesforce/android/service/common/analytics/ServiceAnalyticsListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// The explicit cast requires the listener to be a Java.Lang.Object at run time;
				// any other implementation of the interface throws InvalidCastException here.
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				// Stops the garbage collector from reclaiming the listener while Java is still
				// using its raw handle.
				global::System.GC.KeepAlive (listener);
			}
		}

		[Register ("removeListener", "(Lcom/salesforce/android/service/common/analytics/ServiceAnalyticsListener;)V", "")]
		public static unsafe void RemoveListener (IServiceAnalyticsListener? listener)
		{
			const string __id = "removeListener.(Lcom/salesforce/android/service/common/analytics/ServiceAnalyticsListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				global::System.GC.KeepAlive (listener);
			}
		}

		/// <summary>
		/// Pairs a new implementor with this instance as the sender, so handlers attached to it
		/// receive this object.
		/// </summary>
		IServiceAnalyticsListenerImplementor __CreateIServiceAnalyticsListenerImplementor ()
		{
			return new IServiceAnalyticsListenerImplementor (this);
		}
	}
}
