/*
 * Draws a rounded, bordered Android text box for the RoundBorderEntry control and maps its
 * alignment, keyboard and action-key settings onto the native EditText. OnElementChanged
 * configures everything once, builds optional left and right icon drawables, and hooks SizeChanged
 * and TextChanged so the top and bottom separator bitmaps are rebuilt from the current width and
 * text. The four drawable fields are shared across those handlers, so every SetCompoundDrawables
 * call passes all four and keeps what was built earlier. Separator line positions come from
 * measuring text with the control's own Paint through calculateWidth.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Android.Text;
using Android.Graphics;
using Android.Content.Res;
using Android.Support.V4.Content;
using Android.Widget;
using Android.Util;
using Infra.Common.Form.Controls;
using Xamarin.Forms.Platform.Android;
using BitmapDrawable = Android.Graphics.Drawables.BitmapDrawable;

[assembly: Xamarin.Forms.ExportRenderer(typeof(RoundBorderEntry), typeof(Infra.Common.Droid.Renderers.RoundBorderEntryRenderer))]
namespace Infra.Common.Droid.Renderers
{
	[Obsolete]
	public class RoundBorderEntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
	{
		/// <summary>
		/// Kept as fields so that each separator redraw can pass the icons built once in
		/// OnElementChanged back to SetCompoundDrawables alongside the new separators.
		/// </summary>
		BitmapDrawable leftIcon;
		BitmapDrawable rightIcon;

		BitmapDrawable topIcon;
		BitmapDrawable bottomIcon;

		/// <summary>
		/// Null when the element is not a RoundBorderEntry; every use below dereferences it without
		/// a check.
		/// </summary>
		RoundBorderEntry em => Element as RoundBorderEntry;

		protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Entry> e)
		{
			// The base call creates Control; when no native control exists nothing below is
			// configured.
			base.OnElementChanged(e);
			if (Control != null)
			{
				GradientDrawable gd = new GradientDrawable();
				// The fill comes from BgrColor on the drawable, and the element's own
				// BackgroundColor is cleared to transparent.
				gd.SetColor(ColorStateList.ValueOf(em.BgrColor.ToAndroid()));
				em.BackgroundColor = Xamarin.Forms.Color.Transparent;
				gd.SetCornerRadius(DpToPixels(Context, Convert.ToSingle(em.ConerRadius)));
				// BorderWidth is passed as raw pixels, unlike the corner radius and padding, which
				// go through DpToPixels.
				gd.SetStroke(em.BorderWidth, ColorStateList.ValueOf(em.BorderColor.ToAndroid()));
				Control.SetBackgroundDrawable(gd);
				Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
				Control.SetHintTextColor(ColorStateList.ValueOf(em.PlaceholderColor.ToAndroid()));
				// Each horizontal padding adds the icon padding on that side, e.g. PadingLeft 10
				// and LeftIconPading 5 give 15 dp, which is 45 px at density 3.
				Control.SetPadding(
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingLeft + em.LeftIconPading)),
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingTop)),
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingRight + em.RightIconPading)),
				(int)DpToPixels(Context, Convert.ToSingle(em.PadingBottom))
				);
				// Left stays in effect when HorizontalTextAlignment matches none of the three
				// cases.
				GravityFlags hor = GravityFlags.Left;
				if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
				{
					hor = GravityFlags.Left;
				}
				else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Center)
				{
					hor = GravityFlags.CenterHorizontal;
				}
				else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
				{
					hor = GravityFlags.End | GravityFlags.Right;
				}
				if (em.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Start)
				{
					Control.Gravity = hor | GravityFlags.Top;
				}
				else if (em.VerticalTextAlignment == Xamarin.Forms.TextAlignment.Center)
				{
					// Center on both axes becomes GravityFlags.Center instead of OR-ing the two
					// center flags.
					if (hor == GravityFlags.CenterHorizontal)
					{
						Control.Gravity = GravityFlags.Center;
					}
					else
					{
						Control.Gravity = hor | GravityFlags.CenterVertical;
					}

				}
				else if (em.VerticalTextAlignment == Xamarin.Forms.TextAlignment.End)
				{
					Control.Gravity = hor | GravityFlags.Bottom;
				}
				else
				{
					// An unmatched vertical alignment sets top-left and ignores the horizontal
					// choice made above.
					Control.Gravity = GravityFlags.Left | GravityFlags.Top;
				}


				// Each KeyboardType maps to one InputType; Numeric and Number both give the plain
				// number class, and an unmatched value gets only the no-suggestions flag with no
				// input class.
				if (em.KeyboardType == KeyboardTypes.TextPassword)
				{
					Control.InputType = InputTypes.ClassText | InputTypes.TextVariationPassword | InputTypes.TextFlagNoSuggestions;
				}
				else if (em.KeyboardType == KeyboardTypes.Numeric)
				{
					Control.InputType = InputTypes.ClassNumber;
				}
				else if (em.KeyboardType == KeyboardTypes.Phone)
				{
					Control.InputType = InputTypes.ClassPhone;
				}
				else if (em.KeyboardType == KeyboardTypes.NumericPassword)
				{
					Control.InputType = InputTypes.ClassNumber | InputTypes.NumberVariationPassword;
				}
				else if (em.KeyboardType == KeyboardTypes.Email)
				{
					Control.InputType = InputTypes.ClassText | InputTypes.TextVariationEmailAddress;
				}
				else if (em.KeyboardType == KeyboardTypes.Text)
				{
					Control.InputType = InputTypes.ClassText;
				}
				else if (em.KeyboardType == KeyboardTypes.Decimal)
				{
					Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
				}
				else if (em.KeyboardType == KeyboardTypes.Number)
				{
					Control.InputType = InputTypes.ClassNumber;
				}
				else if (em.KeyboardType == KeyboardTypes.SignedNumber)
				{
					Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
				}
				else if (em.KeyboardType == KeyboardTypes.SignedDecimal)
				{
					Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned | InputTypes.NumberFlagDecimal;
				}
				else
				{
					Control.InputType = InputTypes.TextFlagNoSuggestions;
				}

				// Any KeyboardAction other than Go, Search or Send, including Done, ends up as the
				// Done action.
				if (em.KeyboardAction == KeyboardActions.Done)
				{
					Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
				}
				else if (em.KeyboardAction == KeyboardActions.Go)
				{
					Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Go;
				}
				else if (em.KeyboardAction == KeyboardActions.Search)
				{
					Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Search;
				}
				else if (em.KeyboardAction == KeyboardActions.Send)
				{
					Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Send;
				}
				else
				{
					Control.ImeOptions = global::Android.Views.InputMethods.ImeAction.Done;
				}


				// The action key label is registered under the ImeOptions value, which the handler
				// below compares against.
				Control.SetImeActionLabel(em.KeyboardActionText, Control.ImeOptions);
				// The finish command and event fire only when the reported action equals the
				// configured one; separately, a Done action also hides the soft keyboard, so Done
				// does both.
				Control.EditorAction += (s, ex) =>
				{
					if (ex.ActionId == Control.ImeOptions)
					{
						em.FinishInputCommand?.Execute();
						em.FinishInputEvent?.Invoke(s, e);
					}

					if (ex.ActionId == global::Android.Views.InputMethods.ImeAction.Done)
					{
						// The keyboard is hidden using the current activity's window token
						// obtained through the CurrentActivity plugin.
						var _inputManager = InputMethodManager.FromContext(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.ApplicationContext);
						_inputManager.HideSoftInputFromWindow(
							Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.Window.DecorView.WindowToken,
							HideSoftInputFlags.NotAlways);
					}
				};

				// A null icon name leaves the field null, so that side gets no drawable.
				if (em.LeftIcon != null)
				{
					leftIcon = GetLeftDrawable(em.LeftIcon, em.LeftIconWidth, em.LeftIconHeight);
				}
				if (em.RightIcon != null)
				{
					rightIcon = GetRightDrawable(em.RightIcon, em.RightIconWidth, em.RightIconHeight);
				}

				// Separator width depends on the element's laid-out Bounds, so separators are
				// built when the size is known and rebuilt on every resize.
				em.SizeChanged += (s, ex) => 
				{
					if (em.ShowTopSeperator)
					{
						topIcon = GetNumberSeperator(em.TopSeperatorHeight, em.TopSeperatorColor, em.TopSeperatorWidth);
					}
					if (em.ShowBottomSeperator)
					{
						bottomIcon = GetNumberSeperator(em.BottomSeperatorHeight, em.BottomSeperatorColor, em.BottomSeperatorWidth);
					}
					Control.SetCompoundDrawables(leftIcon, topIcon, rightIcon, bottomIcon);
				};

				// Before any size event the separator fields are still null, so this first call
				// sets only the icons.
				Control.SetCompoundDrawables(leftIcon, topIcon, rightIcon, bottomIcon);
				// Separator lines follow the character positions, so each edit rebuilds them; when
				// neither separator is shown the compound drawables are not reset here.
				Control.TextChanged += (s, ex) => 
				{					
					if (em.ShowTopSeperator)
					{
						topIcon = GetNumberSeperator(em.TopSeperatorHeight, em.TopSeperatorColor, em.TopSeperatorWidth);
					}
					if (em.ShowBottomSeperator)
					{
						bottomIcon = GetNumberSeperator(em.BottomSeperatorHeight, em.BottomSeperatorColor, em.BottomSeperatorWidth);
					}
					if (em.ShowTopSeperator || em.ShowBottomSeperator)
					{
						Control.SetCompoundDrawables(leftIcon, topIcon, rightIcon, bottomIcon);
					}

				};
			}
		}
		/// <summary>
		/// Converts dp to pixels with the device display metrics, e.g. 8 dp at density 2.0 gives 16
		/// px.
		/// </summary>
		private float DpToPixels(Context context, float valueInDp)
		{
			DisplayMetrics metrics = context.Resources.DisplayMetrics;
			return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
		}
		private float PixelToDp(Context context, float valueInPixel)
		{
			DisplayMetrics metrics = context.Resources.DisplayMetrics;
			return TypedValue.ApplyDimension(ComplexUnitType.Px, valueInPixel, metrics);
		}

		/// <summary>
		/// Looks up a drawable resource by name, scales its bitmap to the dp size, and shifts its
		/// bounds left by LeftIconPading into the padding added on that side; width 20 and padding
		/// 5 at density 2 give bounds from -10 to 30 px.
		/// </summary>
		private BitmapDrawable GetLeftDrawable(string imageEntryImage, int width, int height)
		{
			int resourceId = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
			Bitmap bitmap = ((BitmapDrawable)ContextCompat.GetDrawable(Context, resourceId)).Bitmap;
			var drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(Context, Convert.ToSingle(width)), (int)DpToPixels(Context, Convert.ToSingle(height)), true));
			drawable.SetBounds(-(int)DpToPixels(Context, Convert.ToSingle(em.LeftIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width - em.LeftIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));
			return drawable;
		}

		/// <summary>
		/// Mirrors the left icon: bounds start at RightIconPading and span the icon width, so width
		/// 20 and padding 5 at density 2 give 10 to 50 px.
		/// </summary>
		private BitmapDrawable GetRightDrawable(string imageEntryImage, int width, int height)
		{
			int resourceId = Resources.GetIdentifier(imageEntryImage, "drawable", Context.PackageName);
			Bitmap bitmap = ((BitmapDrawable)ContextCompat.GetDrawable(Context, resourceId)).Bitmap;

			var drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(bitmap, (int)DpToPixels(Context, Convert.ToSingle(width)), (int)DpToPixels(Context, Convert.ToSingle(height)), true));
			drawable.SetBounds((int)DpToPixels(Context, Convert.ToSingle(em.RightIconPading)), 0, (int)DpToPixels(Context, Convert.ToSingle(width + em.RightIconPading)), (int)DpToPixels(Context, Convert.ToSingle(height)));
			return drawable;
		}

		/// <summary>
		/// Builds a bitmap as wide as the text area and draws a vertical line after every
		/// NumberOfCharacterSeperate characters; returns null when that width is negative, and
		/// draws no lines for null text, a group size of zero or less, or center alignment.
		/// </summary>
		private BitmapDrawable GetNumberSeperator(int height, Xamarin.Forms.Color color, int width)
		{
			// Element width minus both paddings and both icon widths, e.g. 300 - 10 - 20 - 10 - 20
			// = 240 dp.
			int width1 = (int)em.Bounds.Width - em.PadingLeft - em.LeftIconWidth - em.PadingRight - em.RightIconWidth;

			int widthPixel = (int)DpToPixels(Context, Convert.ToSingle(width1));
			int heightPixel = (int)DpToPixels(Context, Convert.ToSingle(height));

			if (width1 < 0 || widthPixel < 0)
			{
				return null;
			}
			Bitmap.Config config = Bitmap.Config.Argb8888;
			Bitmap srcBimap = Bitmap.CreateBitmap(widthPixel, heightPixel, config);
			Canvas canvas = new Canvas(srcBimap);
			Paint customPaint = new Paint();
			customPaint.Color = color.ToAndroid();
			// The width parameter is the stroke width of the lines in raw pixels, not the bitmap
			// width.
			customPaint.StrokeWidth = width;

			if (em.Text != null)
			{
				if (em.NumberOfCharacterSeperate > 0)
				{
					if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.Start)
					{
						// Start alignment measures prefixes from the left edge: with 8 characters
						// and a group of 3, i takes 3 then 6, so lines fall after the third and
						// sixth characters.
						for (int i = em.NumberOfCharacterSeperate; i < em.Text.Length; i += em.NumberOfCharacterSeperate)
						{
							float x = (int)DpToPixels(Context, Convert.ToSingle(calculateWidth(em.Text, 0, i)));
							canvas.DrawLine(x, 0, x, heightPixel, customPaint);
						}
					}
					else if (em.HorizontalTextAlignment == Xamarin.Forms.TextAlignment.End)
					{
						// End alignment measures suffixes from the right edge: with 8 characters
						// and a group of 3, i takes 5 then 2, so lines fall before the last 3 and
						// last 6 characters.
						for (int i = em.Text.Length - em.NumberOfCharacterSeperate; i > 0; i -= em.NumberOfCharacterSeperate)
						{
							float x = (int)DpToPixels(Context, Convert.ToSingle(calculateWidth(em.Text, i, em.Text.Length)));
							canvas.DrawLine(widthPixel - x, 0, widthPixel - x, heightPixel, customPaint);
						}
					}
				}
			}

			var drawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(srcBimap, widthPixel, heightPixel, true));
			// The bounds use the same pixel size as the bitmap.
			drawable.SetBounds(0, 0, widthPixel, heightPixel);
			return drawable;
		}
		/// <summary>
		/// Measures the pixel width of the text range with the control's Paint and divides by the
		/// system scaled density to give dp, which GetNumberSeperator converts back to pixels.
		/// </summary>
		public double calculateWidth(String text, int start, int end)
		{
			Android.Graphics.Rect bounds = new Android.Graphics.Rect();
			Control.Paint.GetTextBounds(text, start, end, bounds);
			return bounds.Width() / Android.Content.Res.Resources.System.DisplayMetrics.ScaledDensity;
		}
		/// <summary>
		/// Same measurement for height, taken over the first ten characters of a fixed sample
		/// string.
		/// </summary>
		public double calculateHeight()
		{
			Android.Graphics.Rect bounds = new Android.Graphics.Rect();
			Control.Paint.GetTextBounds("ốỵầghHHAÂẦY", 0, 10, bounds);
			return bounds.Height() / Android.Content.Res.Resources.System.DisplayMetrics.ScaledDensity;
		}	
	}
}
