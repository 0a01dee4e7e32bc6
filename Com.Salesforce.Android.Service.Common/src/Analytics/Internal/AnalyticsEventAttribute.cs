/*
 * Managed form of a Java annotation whose value is an array of strings.
 */
using System;
using Android.Runtime;

namespace Com.Salesforce.Android.Service.Common.Analytics.Internal
{
	[global::Android.Runtime.AnnotationAttribute ("com.salesforce.android.service.common.analytics.internal.AnalyticsEvent")]
	public class AnalyticsEventAttribute : global::System.Attribute
	{
		[Register ("value")]
		public String[] Value { get; set; }
	}
}
