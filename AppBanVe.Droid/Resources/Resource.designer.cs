#pragma warning disable 1591
//------------------------------------------------------------------------------
// Written by the Android build (resgen) from Resources/; kept here with the ids the code names.
//------------------------------------------------------------------------------

[assembly: global::Android.Runtime.ResourceDesignerAttribute("AppBanVe.Droid.Resource", IsApplication=true)]

namespace AppBanVe.Droid
{
	
	
	public partial class Resource
	{
		
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
			global::Infra.Common.Droid.Resource.Xml.xamarin_essentials_fileprovider_file_paths = global::AppBanVe.Droid.Resource.Xml.xamarin_essentials_fileprovider_file_paths;
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f080000
			public const int icon = 2131230720;
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f0a0000
			public const int sliding_tabs = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int toolbar = 2131361793;
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f0c0000
			public const int Tabbar = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int Toolbar = 2131492865;
			
			private Layout()
			{
			}
		}
		
		public partial class Style
		{
			
			// aapt resource value: 0x7f0e0000
			public const int AppCompatDialogStyle = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int MainTheme = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int MainTheme_Base = 2131623938;
			
			private Style()
			{
			}
		}
		
		public partial class Xml
		{
			
			// aapt resource value: 0x7f0f0000
			public const int xamarin_essentials_fileprovider_file_paths = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int file_paths = 2131689473;
			
			private Xml()
			{
			}
		}
	}
}
#pragma warning restore 1591
