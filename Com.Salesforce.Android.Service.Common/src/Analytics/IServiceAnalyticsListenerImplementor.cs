/*
 * Lets managed code receive analytics callbacks raised by Java.
 * IServiceAnalyticsListenerImplementor is a Java-backed object implementing
 * IServiceAnalyticsListener. Each OnServiceAnalyticsEvent call becomes a call to its Handler, with
 * the sender given at construction and a ServiceAnalyticsEventArgs holding the event's string and
 * map.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Salesforce.Android.Service.Common.Analytics
{
	public class ServiceAnalyticsEventArgs : EventArgs {

		/// <summary>
		/// Stores the two callback arguments unchanged, and P0 and P1 expose them read-only; p1 may
		/// be null.
		/// </summary>
		public ServiceAnalyticsEventArgs (string p0, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object>? p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}
		string p0;
		public string P0 {
			get { return p0; }
		}
		global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object>? p1;
		public global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object>? P1 {
			get { return p1; }
		}
	}

	[global::Android.Runtime.Register ("mono/com/salesforce/android/service/common/analytics/ServiceAnalyticsListenerImplementor")]
	internal sealed class IServiceAnalyticsListenerImplementor : global::Java.Lang.Object, global::Com.Salesforce.Android.Service.Common.Analytics.IServiceAnalyticsListener {
		object sender;

		/// <summary>
		/// Creates the matching Java instance through its no-argument constructor "()V", and
		/// TransferLocalRef makes this object the owner of the new reference.
		/// </summary>
		public IServiceAnalyticsListenerImplementor (object sender):
			base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/salesforce/android/service/common/analytics/ServiceAnalyticsListenerImplementor", "()V"),
				global::Android.Runtime.JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// Returns true when no handler is attached, meaning callbacks would reach nobody.
		/// </summary>
		static internal bool __IsEmpty (IServiceAnalyticsListenerImplementor value)
		{
			return value.Handler == null;
		}
		public System.EventHandler<ServiceAnalyticsEventArgs>? Handler;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.salesforce.android.service.common.analytics']/interface[@name='ServiceAnalyticsListener']/method[@name='onServiceAnalyticsEvent' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.util.Map&lt;java.lang.String, java.lang.Object&gt;']]"
		public void OnServiceAnalyticsEvent (string p0, global::System.Collections.Generic.IDictionary<string, global::Java.Lang.Object>? p1)
		{
			// Reading Handler into a local once means a handler cleared on another thread between
			// the check and the call cannot cause a null invocation.
			var __h = Handler;
			if (__h != null)
				__h (sender, new ServiceAnalyticsEventArgs (p0, p1));
		}

	}
}
