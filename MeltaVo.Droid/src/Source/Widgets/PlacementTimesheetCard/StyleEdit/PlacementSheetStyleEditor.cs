/*
 * Reads the card widget's styleable attributes once, during construction, into five enum-keyed
 * dictionaries: global spacing, dimensions, text sizes, colors and drawables. Where the style sets
 * no value, each entry falls back to a value from PlacementTimesheetDefaults. All loaders share
 * one TypedArray, which is recycled only after the last of them has read from it. The getters then
 * serve values from the dictionaries and return 0, Transparent or the caller's default for a key
 * that was never loaded, so a lookup never throws for a missing key.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions;
using static MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions.SheetDimension;
using static MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions.SheetDrawables;
using static MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit.Definitions.SheetTextSize;

namespace MeltaVo.Droid.Source.Widgets.PlacementTimesheetCard.StyleEdit
{
	public class PlacementSheetStyleEditor : Java.Lang.Object
	{
		/// <summary>
		/// Only the Load methods below add to these maps, and only during construction, so the
		/// values reflect the style as it was when the card was created.
		/// </summary>
		private Dictionary<GlobalDimension, int> globalDimensions;
		private Dictionary<SheetColor, Color> colors;
		private Dictionary<SheetDimension, int> dimensions;
		private Dictionary<SheetTextSize, int> textSizes;
		private Dictionary<SheetDrawables, Drawable> drawables;

		/// <summary>
		/// This runtime-wrapping constructor creates no dictionaries and loads no style.
		/// </summary>
		public PlacementSheetStyleEditor(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public PlacementSheetStyleEditor(PlacementTimesheetCardWidgetView cardWidget, Context context, IAttributeSet attributes, int defStyle)
		{
			globalDimensions = new Dictionary<GlobalDimension, int>();
			colors = new Dictionary<SheetColor, Color>();
			dimensions = new Dictionary<SheetDimension, int>();
			textSizes = new Dictionary<SheetTextSize, int>();
			drawables = new Dictionary<SheetDrawables, Drawable>();
			// The dictionaries must exist before this call because every loader adds into them.
			// Dictionary.Add throws on a repeated key, so a second load on the same instance would
			// fail.
			LoadInitialStyle(cardWidget.Context, attributes, defStyle);
		}

		private void LoadInitialStyle(Context context, IAttributeSet attributes, int defStyle)
		{
			// The theme attribute defStyle is consulted first.
			// Widget_PlacementTimesheetCardWidgetView is used only when defStyle is 0 or the theme
			// doesn't define it.
			TypedArray a = context.ObtainStyledAttributes(attributes, Resource.Styleable.PlacementTimesheetCardWidgetView, defStyle, Resource.Style.Widget_PlacementTimesheetCardWidgetView);
			
            LoadGlobalSpacingSettings(a);
            LoadDimensions(a);
			LoadTextSizes(a);
			LoadColors(a);
			LoadDrawables(a);

			// Recycle hands the array back to the framework, so it must come after every loader;
			// reading from the array afterwards is not allowed.
			a.Recycle();
		}

		private void LoadGlobalSpacingSettings(TypedArray settings)
		{
            // GetDimensionPixelSize converts the value to whole pixels and returns the given
            // default when the attribute at that styleable index is unset.
            globalDimensions.Add(GlobalDimension.GlobalVerticalSectionSpacing,
                settings.GetDimensionPixelSize(21,
                PlacementTimesheetDefaults.MainSectionVerticalSpacing));
		}

		private void LoadDrawables(TypedArray settings)
		{
			// An unset drawable attribute yields null. That null is stored as is, and GetDrawable
			// maps it to the caller's default.
			drawables.Add(SheetDrawables.StatusDraft, settings.GetDrawable(6));
            drawables.Add(SheetDrawables.StatusFout, settings.GetDrawable(9));
		}

		private void LoadDimensions(TypedArray settings)
		{
			// Each number is an index into the PlacementTimesheetCardWidgetView styleable array.
			// It pairs one attribute with one key and its fallback default.
			dimensions.Add(MaximumLineWidth, settings.GetDimensionPixelSize(22, PlacementTimesheetDefaults.MaxLineWidthPx));
			dimensions.Add(ItemSeperatorSize, settings.GetDimensionPixelSize(25, PlacementTimesheetDefaults.OverviewSubviewMargins));
			dimensions.Add(LegendaItemVerticalPadding, settings.GetDimensionPixelSize(20, PlacementTimesheetDefaults.LegendaVerticalPadding));
			dimensions.Add(StatusIconSize, settings.GetDimensionPixelSize(26, PlacementTimesheetDefaults.SheetStatusIconSize));
			dimensions.Add(StatusIconPadding, settings.GetDimensionPixelSize(27, PlacementTimesheetDefaults.SheetStatusPadding));
			dimensions.Add(FooterLineSeperatorSize, settings.GetDimensionPixelSize(24, PlacementTimesheetDefaults.FooterLineMargins));
		}

		private void LoadTextSizes(TypedArray settings)
		{
			// Text sizes are stored as raw pixel counts. A TextView must therefore be given the
			// pixel unit explicitly, or these values will be read as sp.
			textSizes.Add(TitleTextSize, settings.GetDimensionPixelSize(30, PlacementTimesheetDefaults.TitleTextSize));
			textSizes.Add(SubtitleTextSize, settings.GetDimensionPixelSize(28, PlacementTimesheetDefaults.SubtitleTextSize));
			textSizes.Add(LegendaTextSize, settings.GetDimensionPixelSize(19, PlacementTimesheetDefaults.LegendaTextSize));
			textSizes.Add(CantSubmitMessageTextSize, settings.GetDimensionPixelSize(2, PlacementTimesheetDefaults.CantSubmitMessageTextSize));
            textSizes.Add(InfoHeaderTextSize, settings.GetDimensionPixelSize(15, PlacementTimesheetDefaults.InfoHeaderTextSize));
            textSizes.Add(InfoContentTextSize, settings.GetDimensionPixelSize(13, PlacementTimesheetDefaults.InfoContentTextSize));
            textSizes.Add(TemplateTextSize, settings.GetDimensionPixelSize(29, PlacementTimesheetDefaults.TemplateTextSize));
            textSizes.Add(ItemTextSize, settings.GetDimensionPixelSize(17, PlacementTimesheetDefaults.ItemTextSize));
		}
		
		private void LoadColors(TypedArray settings)
		{
			// GetColor takes its fallback as a packed ARGB int, hence the casts on the defaults.
			colors.Add(SheetColor.TemplateBillableHours, settings.GetColor(0, (int) PlacementTimesheetDefaults.BillableLineColor));
			colors.Add(SheetColor.TemplateNonBillableHours, settings.GetColor(10, (int) PlacementTimesheetDefaults.GeneralLineColor));
			colors.Add(SheetColor.TemplateMemo, settings.GetColor(23, (int) PlacementTimesheetDefaults.MemoLineColor));
			colors.Add(SheetColor.TitleEnabled, settings.GetColor(7, (int) PlacementTimesheetDefaults.EnabledTitleTextColor));
			colors.Add(SheetColor.TitleDisabled, settings.GetColor(4, (int) PlacementTimesheetDefaults.DisabledTitleTextColor));
			colors.Add(SheetColor.TextCantSubmit, settings.GetColor(1, (int) PlacementTimesheetDefaults.CantSubmitTextColor));
			colors.Add(SheetColor.LegendaText, settings.GetColor(18, (int) PlacementTimesheetDefaults.LegendaTextColor));
			colors.Add(SheetColor.InfoIconTint, settings.GetColor(16, (int) PlacementTimesheetDefaults.InfoIconTintColor));
            colors.Add(SheetColor.InfoHeaderText, settings.GetColor(14, (int) PlacementTimesheetDefaults.InfoHeaderTextColor));
            colors.Add(SheetColor.InfoContentText, settings.GetColor(12, (int) PlacementTimesheetDefaults.InfoContentTextColor));
            colors.Add(SheetColor.DraftStatusIcon, settings.GetColor(5, (int) PlacementTimesheetDefaults.DraftIcon));
            colors.Add(SheetColor.DraftStatusFout, settings.GetColor(8, (int) PlacementTimesheetDefaults.FoutIcon));
            colors.Add(SheetColor.HourEntryTextColor, settings.GetColor(11, (int) PlacementTimesheetDefaults.HourEntryTextColor));
            colors.Add(SheetColor.DisabledHourEntryTextColor, settings.GetColor(3, (int) PlacementTimesheetDefaults.DisabledHourEntryColor));
		}
		
		/// <summary>
		/// A key that isn't present gives 0 instead of throwing. With the current loaders,
		/// GlobalVerticalSectionSpacing is the only key present.
		/// </summary>
		public int GetGlobalDimension(GlobalDimension globalDimensionOption)
		{
			if (globalDimensions.ContainsKey(globalDimensionOption))
			{
				return globalDimensions[globalDimensionOption];
			}

			return 0;
		}

		/// <summary>
		/// Any SheetDimension that LoadDimensions didn't add yields 0, which a layout would use as
		/// zero pixels.
		/// </summary>
		public int GetDimension(SheetDimension dimensionOption)
		{
			if (dimensions.ContainsKey(dimensionOption))
			{
				return dimensions[dimensionOption];
			}

			return 0;
		}

		/// <summary>
		/// A stored null and a missing key both fall back to defaultDrawable. For example,
		/// GetDrawable(StatusDraft, icon) returns icon when the style defines no draft drawable.
		/// </summary>
		public Drawable GetDrawable(SheetDrawables drawableOption, Drawable defaultDrawable)
		{
			if (drawables.ContainsKey(drawableOption))
			{
				return drawables[drawableOption] ?? defaultDrawable;
			}

			return defaultDrawable;
		}

		public int GetTextSize(SheetTextSize textSizeOption)
		{
			if (textSizes.ContainsKey(textSizeOption))
			{
				return textSizes[textSizeOption];
			}

			return 0;
		}

		/// <summary>
		/// An unmapped color returns fully transparent, so it draws nothing visible instead of
		/// throwing.
		/// </summary>
		public Color GetColorSetting(SheetColor colorOption)
		{
			if (colors.ContainsKey(colorOption))
			{
				return colors[colorOption];
			}

			return Android.Graphics.Color.Transparent;
		}
	}
}
