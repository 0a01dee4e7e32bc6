/*
 * Managed form of a Java annotation whose value is a Java class.
 */
using System;
using Android.Runtime;
using Java.Lang;

namespace Com.Salesforce.Android.Service.Common.Analytics.Internal
{
	[global::Android.Runtime.AnnotationAttribute ("com.salesforce.android.service.common.analytics.internal.AnalyticsData")]
	public class AnalyticsDataAttribute : global::System.Attribute
	{
		[Register ("value")]
		public global::Java.Lang.Class Value { get; set; }
	}
}
