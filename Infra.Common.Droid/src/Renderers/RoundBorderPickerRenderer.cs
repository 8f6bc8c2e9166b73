/*
 * Gives the Forms RoundBorderPicker a rounded, bordered background, padding and optional side
 * icons, all set once in OnElementChanged, in the same way as the entry renderer above. Horizontal
 * alignment is applied by clearing two gravity bits and OR-ing in the chosen flag. Icons are
 * loaded by drawable resource name, scaled to dp sizes and given bounds that reach into the icon
 * padding.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Infra.Common.Form.Controls;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RoundBorderPicker), typeof(Infra.Common.Droid.Renderers.RoundBorderPickerRenderer))]
namespace Infra.Common.Droid.Renderers
{
	[Obsolete]
	public class RoundBorderPickerRenderer : PickerRenderer
	{

		/// <summary>
		/// Null for any other Picker element; every use below dereferences it without a check.
		/// </summary>
		RoundBorderPicker em => Element as RoundBorderPicker;

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
		{
			base.OnElementChanged(e);
			if (Control != null)
			{
				GradientDrawable gd = new GradientDrawable();
				gd.SetColor(Android.Content.Res.ColorStateList.ValueOf(em.BgrColor.ToAndroid()));
				// The fill comes from BgrColor on the drawable, and the element's own
				// BackgroundColor is cleared to transparent.
				em.BackgroundColor = Xamarin.Forms.Color.Transparent;
				gd.SetCornerRadius(DpToPixels(Context, Convert.ToSingle(em.ConerRadius)));
				// BorderWidth goes in as raw pixels, while radius and padding are converted from
				// dp.
				gd.SetStroke(em.BorderWidth, Android.Content.Res.ColorStateList.ValueOf(em.BorderColor.ToAndroid()));
				Control.SetBackgroundDrawable(gd);
				Control.SetPadding(
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingLeft + em.LeftIconPading)),
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingTop)),
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingRight + em.RightIconPading)),
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingBottom))
				);

				// Only these two bits are cleared; other bits already in Gravity stay, and the
				// chosen alignment is OR-ed on top of them.
				Control.Gravity &= ~GravityFlags.RelativeLayoutDirection;
				Control.Gravity &= ~GravityFlags.AxisPullBefore;


				if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
				{
					Control.Gravity |= GravityFlags.Left;
				}
				else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
				{
					Control.Gravity |= GravityFlags.CenterHorizontal;
				}
				else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
				{
					Control.Gravity |= GravityFlags.End;
				}


				// Locals rather than fields, since nothing in this renderer sets the compound
				// drawables again after this call.
				Android.Graphics.Drawables.Drawable leftIcon = null;
				Android.Graphics.Drawables.Drawable rightIcon = null;

				if (em.LeftIcon != null)
				{
					leftIcon = GetLeftDrawable(em.LeftIcon, em.LeftIconWidth, em.LeftIconHeight);
				}
				if (em.RightIcon != null)
				{
					rightIcon = GetRightDrawable(em.RightIcon, em.RightIconWidth, em.RightIconHeight);
				}

				Control.SetCompoundDrawables(leftIcon, null, rightIcon, null);

				leftIcon = null;
				rightIcon = null;
			}
		}

		/// <summary>
		/// Bounds start at minus LeftIconPading, e.g. width 24 and padding 4 at density 3 give
		/// bounds from -12 to 60 px.
		/// </summary>
		private BitmapDrawable GetLeftDrawable(string imageEntryImage, int width, int height)
		{
			int resourceId = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
			Bitmap bitmap = ((BitmapDrawable)ContextCompat.GetDrawable(Context, resourceId)).Bitmap;

			var drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(Context, Convert.ToSingle(width)), (int)DpToPixels(Context, Convert.ToSingle(height)), true));
			drawable.SetBounds(-(int)DpToPixels(Context, Convert.ToSingle(em.LeftIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width) - Convert.ToSingle(em.LeftIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));
			return drawable;
		}

		/// <summary>
		/// Bounds start at RightIconPading, e.g. width 24 and padding 4 at density 3 give 12 to 84
		/// px.
		/// </summary>
		private BitmapDrawable GetRightDrawable(string imageEntryImage, int width, int height)
		{
			int resourceId = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
			Bitmap bitmap = ((BitmapDrawable)ContextCompat.GetDrawable(Context, resourceId)).Bitmap;

			var drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(Context, Convert.ToSingle(width)), (int)DpToPixels(Context, Convert.ToSingle(height)), true));
			drawable.SetBounds((int)DpToPixels(Context, Convert.ToSingle(em.RightIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width) + Convert.ToSingle(em.RightIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));
			return drawable;
		}
		/// <summary>
		/// Converts dp to pixels with the context's display metrics, e.g. 10 dp at density 3 gives
		/// 30 px.
		/// </summary>
		private float DpToPixels(Android.Content.Context context, float valueInDp)
		{
			DisplayMetrics metrics = context.Resources.DisplayMetrics;
			return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
		}
	}
}
