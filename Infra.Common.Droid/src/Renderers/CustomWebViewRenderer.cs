/*
 * Replaces the Android renderer for every Xamarin.Forms WebView in the app. Once the native view
 * exists, it enables JavaScript and lets pages size the layout from their viewport meta tag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Webkit;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(Infra.Common.Droid.Renderers.CustomWebViewRenderer))]
namespace Infra.Common.Droid.Renderers
{
	[Obsolete]
	public class CustomWebViewRenderer : WebViewRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
		{
			base.OnElementChanged(e);

			if (Control != null)
			{
				WebSettings settings = Control.Settings;
				settings.JavaScriptEnabled = true;
				settings.UseWideViewPort = true;
			}
		}
	}
}
