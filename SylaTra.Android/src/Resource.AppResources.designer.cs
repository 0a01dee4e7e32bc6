#pragma warning disable 1591

namespace SylaTra.Android
{
	// The resource ids the code uses that neither Resource.designer.cs nor Resource.Dimension.designer.cs holds;
	// they name the files under Resources/.
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int ic_stat_selrozo_notification = 2131230720;
		}

		public partial class Id
		{
			public const int fingerprintMessage = 2131296256;
		}

		public partial class Layout
		{
			public const int fingerprint_alert = 2131427328;
		}

		public partial class Mipmap
		{
			public const int selrozo_logo = 2131492864;
		}

		public partial class Xml
		{
			public const int defaults = 2131755008;
		}
	}
}
#pragma warning restore 1591
