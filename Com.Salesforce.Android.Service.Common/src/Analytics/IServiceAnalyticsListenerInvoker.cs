/*
 * Wraps a Java object that implements the ServiceAnalyticsListener interface, so managed code can
 * call it through IServiceAnalyticsListener. The constructor validates the handle and keeps a
 * global reference to the object's runtime class, which Dispose releases. OnServiceAnalyticsEvent
 * looks up the Java method ID on first use and then caches it. It converts the string and
 * dictionary into local JNI references, calls the Java method and frees those references. In the
 * other direction, n_OnServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_ takes a call from
 * Java, converts the native arguments back into managed values and calls the managed listener.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Salesforce.Android.Service.Common.Analytics
{
	[Register ("com/salesforce/android/service/common/analytics/ServiceAnalyticsListener", DoNotGenerateAcw = true)]
	internal class IServiceAnalyticsListenerInvoker : Java.Lang.Object, IServiceAnalyticsListener
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/salesforce/android/service/common/analytics/ServiceAnalyticsListener", typeof (IServiceAnalyticsListenerInvoker));

		static IntPtr java_class_ref {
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
				return class_ref;
			}
		}

		protected override System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		IntPtr class_ref;

		public static IServiceAnalyticsListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IServiceAnalyticsListener> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor, so a handle whose object is not an instance of the
		/// listener interface is rejected with InvalidCastException before any wrapper is built.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (String.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.salesforce.android.service.common.analytics.ServiceAnalyticsListener"));
			return handle;
		}

		/// <summary>
		/// Frees the global class reference taken in the constructor and zeroes it, so a second
		/// Dispose does not delete it twice.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}
		/// <summary>
		/// Class lookups use the object's concrete class rather than the interface. The local
		/// reference is upgraded to a global one because local references are only valid during the
		/// current native call.
		/// </summary>
		public IServiceAnalyticsListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// The callback delegate is shared by all instances. The method ID lives on each instance
		/// because it is resolved against that instance's class_ref.
		/// </summary>
		static Delegate cb_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_;
		IntPtr id_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_;

		// Metadata.xml XPath method reference: path="/api/package[@name='com.salesforce.android.service.common.analytics']/interface[@name='ServiceAnalyticsListener']/method[@name='onServiceAnalyticsEvent' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Map&lt;java.lang.String, java.lang.Object&gt;']]"
		unsafe static void n_OnServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Takes a call coming from Java. DoNotTransfer leaves ownership of every incoming
			// reference with the caller, and the map is wrapped as a dictionary rather than copied
			// key by key.
			IServiceAnalyticsListener __this = global::Java.Lang.Object.GetObject<global::Com.Salesforce.Android.Service.Common.Analytics.IServiceAnalyticsListener> (jnienv, native__this, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)!;
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object>? p1 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnServiceAnalyticsEvent (p0, p1);
		}

		/// <summary>
		/// Builds the native-callable wrapper around the static callback on first request and
		/// caches it in the static field, so later requests return the same delegate.
		/// </summary>
		static Delegate GetOnServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_Handler ()
		{
			if (cb_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_ == null)
				cb_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_);
			return cb_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_;
		}

		public unsafe void OnServiceAnalyticsEvent (string p0, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object>? p1)
		{
			// A zero ID means this is the first call on this instance, so the ID is resolved from
			// the JNI name and signature "(Ljava/lang/String;Ljava/util/Map;)V".
			if (id_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_ == IntPtr.Zero)
				id_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_ = JNIEnv.GetMethodID (class_ref, "onServiceAnalyticsEvent", "(Ljava/lang/String;Ljava/util/Map;)V");
			// Both arguments become new local references that this method owns. They are passed as
			// a two-element JValue array on the stack in parameter order.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = global::Android.Runtime.JavaDictionary<string, global::Java.Lang.Object>.ToLocalJniHandle (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			JNIEnv.CallVoidMethod (Handle, id_onServiceAnalyticsEvent_Ljava_lang_String_Ljava_util_Map_, __args);
			// Deleting the local references right after the call keeps them from building up when
			// many events are forwarded in one native frame.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

	}
}
