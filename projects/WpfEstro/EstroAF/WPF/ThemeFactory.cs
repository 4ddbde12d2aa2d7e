/*
 * Loads WPF theme resource dictionaries into the application resources and exposes their values as
 * typed properties. ThemeFactory keeps one ThemeLoader per lower-cased name. A loader merges
 * Generic.xaml once, then swaps a Light or Dark Theme.xaml into Application.Current.Resources and
 * drives its IThemeManager through LoadResources, SetFontSizes and RaiseThemeChanged, in that
 * order. AbstractThemeManager forwards those calls to a resources collection R such as
 * ControlThemeResources, whose Initialize reads each brush, color and size by key and so must run
 * after the theme dictionary is merged. ThemeLoader keeps the current theme name, code and font
 * increment in static fields, and ApplyUserSetting checks the code to skip reloading an unchanged
 * theme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{


	/// <summary>
	/// Holds the theme's brushes, colors, fonts and sizes as properties, filled by Initialize from
	/// whatever dictionaries are merged into the application at the moment it runs.
	/// </summary>
	public class ControlThemeResources : IThemeResourcesCollection
	{
		/// <summary>
		/// An element outside any visual tree, so its TryFindResource falls through to the
		/// application resources and then the system resources; it exists only to run those
		/// lookups.
		/// </summary>
		FrameworkElement mObject = new FrameworkElement();

		public ControlThemeResources()
		{

		}

		// Fonts
		public FontFamily FontFamily { get; private set; }
		public Typeface IconFontRegularTypeface { get; private set; }
		public Typeface IconFontSolidTypeface { get; private set; }
		/// <summary>
		/// FontSize and the other sizes with public setters are set by SetFontSizes, not by
		/// Initialize.
		/// </summary>
		public double FontSize { get; set; }
		public double HeaderFontSize { get; set; }
		
		public double LeftMenuFontSize { get; set; }
		public double RibbonFontSize { get; set; }
		public double RibbonApplicationMenuFontSize { get; set; }
		public double RibbonGroupFontSize { get; set; }
		public double ContextMenuFontSize { get; set; }

		public System.Windows.Media.Brush ApplicationBackground { get; private set; }
		public System.Windows.Media.Brush ApplicationBorder { get; private set; }


		public System.Windows.Media.Brush FontColor { get; private set; }
		public System.Windows.Media.Brush FontColorSelected { get; private set; }
		public System.Windows.Media.Brush FontColorAlternative { get; private set; }
		public System.Windows.Media.Brush FontColorOpposite { get; private set; }
		public System.Windows.Media.Brush FontColorFocused { get; private set; }

		public System.Windows.Media.Brush IconColor { get; private set; }
		public System.Windows.Media.Brush SelectedIconColor { get; private set; }
		public System.Windows.Media.Brush IconColorOrange { get; private set; }
		public System.Windows.Media.Brush IconColorRed { get; private set; }
		public System.Windows.Media.Brush IconColorBlue { get; private set; }
		public System.Windows.Media.Brush IconColorLightBlue { get; private set; }
		public System.Windows.Media.Brush IconColorGreen { get; private set; }
		public System.Windows.Media.Brush IconColorGray { get; private set; }
		public System.Windows.Media.Brush IconColorDarkGreen { get; private set; }
		public System.Windows.Media.Brush IconColorLightGreen { get; private set; }
		public System.Windows.Media.Brush IconColorDarkGray { get; private set; }
		public System.Windows.Media.Brush IconColorWhite { get; private set; }
		public System.Windows.Media.Brush IconColorAzureGray { get; private set; }
		public System.Windows.Media.Brush IconColorDarkBlue { get; private set; }
		public System.Windows.Media.Brush IconColorControlButton { get; private set; }
		public System.Windows.Media.Brush IconColorControlButtonFocused { get; private set; }

		// Common
		public System.Windows.Media.Brush AreaEmpty { get; private set; }
		public System.Windows.Media.Brush AreaEmptyAlternative { get; private set; }
		public System.Windows.Media.Brush AreaEmptyOpposite { get; private set; }

		// Panel

		public System.Windows.Media.Brush PanelBackground { get; private set; }
		public System.Windows.Media.Brush PanelForeground { get; private set; }

		public System.Windows.Media.Brush PanelBackgroundSelected { get; private set; }
		public System.Windows.Media.Brush PanelForegroundSelected { get; private set; }
		public System.Windows.Media.Brush PanelBorderSelected { get; private set; }

		public System.Windows.Media.Brush PanelBackgroundAlternative { get; private set; }
		public System.Windows.Media.Brush PanelForegroundAlternative { get; private set; }

		// Controls
		public System.Windows.Media.Brush ControlBackground { get; private set; }
		public System.Windows.Media.Brush ControlBackgroundFocused { get; private set; }
		public System.Windows.Media.Brush ControlBackgroundFocusedReadonly { get; private set; }
		public System.Windows.Media.Brush ControlBorder { get; private set; }
		public System.Windows.Media.Brush ControlBorderFocused { get; private set; }
		public System.Windows.Media.Brush ControlBackgroundPressed { get; private set; }
		public System.Windows.Media.Brush ControlSelection { get; private set; }
		public System.Windows.Media.Brush ControlSelectionReadonly { get; private set; }
		public System.Windows.Media.Brush ControlErrorBrush { get; private set; }

		public System.Windows.Media.Brush ControlBackgroundAlternative { get; private set; }
		public System.Windows.Media.Brush ControlBorderAlternative { get; private set; }

		public System.Windows.Media.Brush ItemBackground { get; private set; }
		public System.Windows.Media.Brush ItemBorder { get; private set; }
		public System.Windows.Media.Brush ItemBorderSelected { get; private set; }
		public System.Windows.Media.Color ItemShadow { get; private set; }

		public System.Windows.Media.Brush HeaderControlBackground { get; private set; }

		public System.Windows.Media.Brush ListAdditionalPanelBackground { get; private set; }
		public System.Windows.Media.Brush ListItemFirstBackground { get; private set; }
		public System.Windows.Media.Brush ListItemSecondBackground { get; private set; }
		public System.Windows.Media.Brush ListItemSelectionInactiveBackground { get; private set; }
		public System.Windows.Media.Brush ListItemError { get; private set; }
		public System.Windows.Media.Brush ListItemCellSelectedBackground { get; private set; }

	
		public System.Windows.Media.Brush PagerIconColor { get; private set; }
		public System.Windows.Media.Brush PagerBackground { get; private set; }

		public System.Windows.Media.Brush RibbonForeground { get; private set; }
		public System.Windows.Media.Brush RibbonBackground { get; private set; }
		public System.Windows.Media.Brush RibbonBorderSelected { get; private set; }

		public System.Windows.Media.Brush ReportBackground { get; private set; }
		public System.Windows.Media.Brush ReportTitleForeground { get; private set; }

		public System.Windows.Media.Brush WidgetFirstRowBackground { get; private set; }
		public System.Windows.Media.Brush WidgetSecondRowBackground { get; private set; }

		public System.Windows.Media.Brush OverlayBackground { get; private set; }
		public System.Windows.Media.Brush OverlayBackgroundAlternative { get; private set; }

		public ColorList ChartPalette { get; private set; }


		// 컨트롤 높이
		public double ContentHeight { get; private set; }

		public void Initialize()
		{
			// TryFindResource returns null for a missing key, and casting null to a reference type
			// such as FontFamily or Brush gives null without throwing, so a missing key leaves the
			// property null.
			FontFamily = (System.Windows.Media.FontFamily)mObject.TryFindResource("Application.FontFamily");
			// The font files are looked up in the Resources folder of the WpfEstro assembly.
			// The text after '#' selects the family name inside those files.
			System.Windows.Media.FontFamily lFontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/WpfEstro;component/"), "./Resources/#Font Awesome 5 Free Regular");
			// Both icon typefaces use normal style, weight and stretch; the Regular and Solid ones
			// differ only in the family name inside the URI string.
			IconFontRegularTypeface = new Typeface(lFontFamily, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal);
			System.Windows.Media.FontFamily lSolidFontFamily = new System.Windows.Media.FontFamily(new System.Uri("pack://application:,,,/WpfEstro;component/"), "./Resources/#Font Awesome 5 Free Solid");
			IconFontSolidTypeface = new Typeface(lSolidFontFamily, System.Windows.FontStyles.Normal, System.Windows.FontWeights.Normal, System.Windows.FontStretches.Normal);

			FontColor = (System.Windows.Media.Brush)mObject.TryFindResource("Font.Color");
			FontColorSelected = (System.Windows.Media.Brush)mObject.TryFindResource("Font.Color.Selected");
			FontColorAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Font.Color.Alternative");
			FontColorOpposite = (System.Windows.Media.Brush)mObject.TryFindResource("Font.Color.Opposite");
			FontColorFocused = (System.Windows.Media.Brush)mObject.TryFindResource("Font.Color.Focused");




			ApplicationBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Application.Background");
			ApplicationBorder = (System.Windows.Media.Brush)mObject.TryFindResource("Application.Border");

			IconColor = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color");
			SelectedIconColor = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.Selected");
			IconColorOrange = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.Orange");
			IconColorRed = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.Red");
			IconColorBlue = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.Blue");
			IconColorGreen = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.Green");
			IconColorGray = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.Gray");
			IconColorDarkGreen = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.DarkGreen");
			IconColorLightBlue = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.LightBlue");
			IconColorLightGreen = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.LightGreen");
			IconColorDarkGray = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.DarkGray");
			IconColorWhite = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.White");
			IconColorAzureGray = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.AzureGray");
			IconColorDarkBlue = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.DarkBlue");
			IconColorControlButton = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.ControlButton");
			IconColorControlButtonFocused = (System.Windows.Media.Brush)mObject.TryFindResource("Icon.Color.ControlButton.Focused");

			// Common
			AreaEmpty = (System.Windows.Media.Brush)mObject.TryFindResource("Area.Empty");
			AreaEmptyAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Area.Empty.Alternative");
			AreaEmptyOpposite = (System.Windows.Media.Brush)mObject.TryFindResource("Area.Empty.Opposite");

			// Panel
			PanelBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Background");
			PanelForeground = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Foreground");

			PanelBackgroundSelected = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Background.Selected");
			PanelBorderSelected = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Border.Selected");
			PanelForegroundSelected = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Foreground.Selected");

			PanelBackgroundAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Background.Alternative");
			PanelForegroundAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Panel.Foreground.Alternative");

			// Controls
			ControlBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Background");
			ControlBackgroundFocused = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Background.Focused");
			ControlBackgroundFocusedReadonly = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Background.Focused.Readonly");
			ControlBackgroundPressed = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Background.Pressed");
			ControlBorder = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Border");
			ControlBorderFocused = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Border.Focused");
			ControlSelection = (System.Windows.Media.Brush)mObject.TryFindResource("Control.TextSelection");
			ControlSelectionReadonly = (System.Windows.Media.Brush)mObject.TryFindResource("Control.TextSelection.Readonly");
			ControlErrorBrush = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Error");
			ControlBackgroundAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Background.Alternative");
			ControlBorderAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Control.Border.Alternative");

			ItemBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Item.Background");
			ItemBorder = (System.Windows.Media.Brush)mObject.TryFindResource("Item.Border");
			ItemBorderSelected = (System.Windows.Media.Brush)mObject.TryFindResource("Item.Border.Selected");
			// Item.Shadow is read as a Color, a value type, so unboxing the null returned for a
			// missing key throws NullReferenceException here.
			ItemShadow = (System.Windows.Media.Color)mObject.TryFindResource("Item.Shadow");

			HeaderControlBackground = (System.Windows.Media.Brush)mObject.TryFindResource("HeaderControl.Background");

			ListAdditionalPanelBackground = (System.Windows.Media.Brush)mObject.TryFindResource("List.AdditionalPanel.Background");
			ListItemFirstBackground = (System.Windows.Media.Brush)mObject.TryFindResource("ListItem.FirstBackground");
			ListItemSecondBackground = (System.Windows.Media.Brush)mObject.TryFindResource("ListItem.SecondBackground");
			ListItemSelectionInactiveBackground = (System.Windows.Media.Brush)mObject.TryFindResource("ListItem.SelectionInactiveBackground");
			ListItemError = (System.Windows.Media.Brush)mObject.TryFindResource("ListItem.Error");
			ListItemCellSelectedBackground = (System.Windows.Media.Brush)mObject.TryFindResource("ListItem.ListItemCellSelectedBackground");

			PagerIconColor = (System.Windows.Media.Brush)mObject.TryFindResource("Pager.Icon.Color");
			PagerBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Pager.Background");

			RibbonForeground = (System.Windows.Media.Brush)mObject.TryFindResource("Ribbon.Foreground");
			RibbonBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Ribbon.Background");
			RibbonBorderSelected = (System.Windows.Media.Brush)mObject.TryFindResource("Ribbon.Border.Selected");

			ReportBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Report.Background");
			ReportTitleForeground = (System.Windows.Media.Brush)mObject.TryFindResource("Report.Title.Foreground");

			OverlayBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Overlay.Background");
			OverlayBackgroundAlternative = (System.Windows.Media.Brush)mObject.TryFindResource("Overlay.Background.Alternative");

			WidgetFirstRowBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Widget.FirstRowBackground");
			WidgetSecondRowBackground = (System.Windows.Media.Brush)mObject.TryFindResource("Widget.SecondRowBackground");

			// ChartPalette is read as a ColorList; a missing key leaves it null.
			ChartPalette = (ColorList)mObject.TryFindResource("ChartPalette");

			// Unlike the brush lookups this unboxes to double, so a missing ContentHeight key
			// throws; SetFontSizes reads the same key again afterwards.
			ContentHeight = (double)mObject.TryFindResource("ContentHeight");
		}

		/// <summary>
		/// Derives every size from one base value. Example with 14: FontSize, RibbonFontSize and
		/// ContextMenuFontSize 14, LeftMenuFontSize 18, RibbonApplicationMenuFontSize 30,
		/// RibbonGroupFontSize 12, HeaderFontSize 16.
		/// </summary>
		public void SetFontSizes(double baseValue)
		{
			FontSize = baseValue;

			LeftMenuFontSize = (baseValue + 4);
			RibbonFontSize = baseValue;
			RibbonApplicationMenuFontSize = baseValue + 16;
			RibbonGroupFontSize = baseValue - 2;
			ContextMenuFontSize = baseValue;

			HeaderFontSize = baseValue + 2;
			// Starts again from the ContentHeight resource rather than the current property, so
			// repeated calls don't add up; the height moves by the base size's distance from 14,
			// e.g. base 16 adds 2 and base 12 subtracts 2.
			ContentHeight = (double)mObject.TryFindResource("ContentHeight") + (baseValue - 14);
		}
	}


	/// <summary>
	/// Keeps one ThemeLoader per name ("WpfControls" for the controls, "WpfFluentNavigator" for the
	/// navigator), matched without regard to case through ToLower. A null name throws at ToLower.
	/// </summary>
	public class ThemeFactory
	{
		/// <summary>
		/// Values are ThemeLoader&lt;T&gt; stored as object because each name may use a different
		/// T; keys are lower-cased names.
		/// </summary>
		static Dictionary<string, object> Instances = new Dictionary<string, object>();

		/// <summary>
		/// Only the first call for a name loads a theme. Later calls ignore themeCode and
		/// fontSizeIncrement and return the existing manager.
		/// </summary>
		public static T Create<T>(int themeCode, string assemblyName, int fontSizeIncrement = 0) where T : IThemeManager, new()
		{
			// Lower-casing here and in every lookup makes "WpfControls" and "wpfcontrols" share
			// one loader.
			if (!Instances.ContainsKey(assemblyName.ToLower()))
			{
				ThemeLoader<T> lLoader = new ThemeLoader<T>();
				// The loader is stored only after LoadTheme returns, so if loading throws, nothing
				// is stored and the next call for the name tries again.
				T tmpTheme = lLoader.LoadTheme(themeCode, fontSizeIncrement);
				Instances.Add(assemblyName.ToLower(), lLoader);

				return tmpTheme;
			}
			else
			{
				// The cast throws InvalidCastException if this name was first created with a
				// different T.
				return ((ThemeLoader<T>)Instances[assemblyName.ToLower()]).ThemeManger;
			}

		}

		/// <summary>
		/// Returns default(T), which is null for a class, when Create has not yet run for this
		/// name.
		/// </summary>
		public static T Get<T>(string assemblyName) where T : IThemeManager, new()
		{
			ThemeLoader<T> lLoader = GetThemeLoader<T>(assemblyName);
			if(lLoader != null)
			{
				return lLoader.ThemeManger;
			}
			return default(T);
		}
		
		internal static ThemeLoader<T> GetThemeLoader<T>(string assemblyName) where T : IThemeManager, new()
        {
			if (Instances.ContainsKey(assemblyName.ToLower()))
			{
				// Same cast rule as Create: a loader stored under another T throws here instead of
				// returning null.
				return (ThemeLoader<T>)Instances[assemblyName.ToLower()];
			}
			return null;
		}	
	}

	/// <summary>
	/// Base for theme managers. It owns one R created at construction and forwards LoadResources
	/// and SetFontSizes to it, so GetResources returns the same R object across reloads unless a
	/// subclass replaces Resources.
	/// </summary>
	public abstract class AbstractThemeManager<R> : IThemeManager where R : IThemeResourcesCollection, new()
	{
		/// <summary>
		/// Set by ThemeLoader.LoadTheme to "Light" or "Dark".
		/// </summary>
		public string ThemeName { get; set; }

		event EventHandler mThemeChanged;
		public event EventHandler ThemeChanged
		{
			add
			{
				this.mThemeChanged += value;
			}
			remove
			{
				this.mThemeChanged -= value;
			}
		}

		/// <summary>
		/// Does nothing when no loader exists for the name. T must be the type that was used
		/// with ThemeFactory.Create.
		/// </summary>
		public void ApplyUserSetting<T>(string assemblyName, Pellarex.EstroAF.Core.UIUserSettings settings) where T : IThemeManager, new()
		{
			
			// Looks the loader up by name in the shared factory table, so it can reach a loader
			// other than the one that built this manager.
			ThemeLoader < T > lLoader = ThemeFactory.GetThemeLoader<T>(assemblyName);
			if(lLoader != null)
            {
				lLoader.ApplyUserSetting(settings);
            }
		}

		public void SetFontSizes(double baseValue)
		{
			Resources.SetFontSizes(baseValue);
		}

		/// <summary>
		/// Must run after the theme dictionary is merged, because Initialize reads the values from
		/// application resources.
		/// </summary>
		public void LoadResources()
		{
			Resources.Initialize();
		}

		public R GetResources()
		{ 
			return Resources;
		}

		protected R Resources
		{
			get; set;
		} = new R();

		/// <summary>
		/// ThemeLoader.LoadTheme calls this after resources and font sizes are set, so handlers see
		/// the new values.
		/// </summary>
		public void RaiseThemeChanged()
		{
			this.mThemeChanged?.Invoke(this, new System.EventArgs());
		}
	}


	/// <summary>
	/// Static fields are shared by every loader with the same T, even under different names. Only
	/// one theme dictionary per T stays merged, and loading a theme for one name removes the
	/// dictionary of another.
	/// </summary>
	class ThemeLoader<T> where T : IThemeManager, new()
	{
		event EventHandler mThemeChanged;
		public event EventHandler ThemeChanged
		{
			add
			{
				this.mThemeChanged += value;
			}
			remove
			{
				this.mThemeChanged -= value;
			}
		}

		/// <summary>
		/// Null until the first LoadTheme; later loads reuse this same instance.
		/// </summary>
		public T ThemeManger { get; set; }

		/// <summary>
		/// Null until a loader of this T has loaded a theme; shared by all loaders of the same T.
		/// </summary>
		public static string ThemeName
		{
			get
			{
				return _themeName;
			}
		}


		/// <summary>
		/// Static, so one value per T; LoadTheme adds the font increment to it.
		/// </summary>
		public static double DefaultFontSize { get; set; } = 14;

		/// <summary>
		/// Maps a theme code to the folder name under Themes: DarkTheme gives "Dark", and any other
		/// code, including unknown ones, gives "Light".
		/// </summary>
		public string GetThemeName(int themeCode)
		{
			string lThemeName = "";
			lThemeName = "Light";
            if (themeCode == (int)Pellarex.EstroAF.Core.UIUserSettings.ThemeCode.DarkTheme)
			{
				lThemeName = "Dark";
            }
            else
            {
				lThemeName = "Light";
			}
			return lThemeName;
		}

        /// <summary>
        /// Generic.xaml is merged when the loader is built, before any Theme.xaml, so a theme
        /// dictionary added later sits after it in MergedDictionaries and wins for keys both
        /// define.
        /// </summary>
        public ThemeLoader()
        {
			LoadGenericXaml();
		}

		static string _themeName = null;
		/// <summary>
		/// Holds -1 until a theme is loaded; ApplyUserSetting compares the requested code against
		/// it.
		/// </summary>
		static int _themeCode = -1;
		static int _fontSizeIncrement = -1;
		/// <summary>
		/// The dictionary this T merged last, kept so the next LoadTheme can remove it before
		/// adding the new one.
		/// </summary>
		static ResourceDictionary _loadedThemeResourceDictionary;
		public void ApplyUserSetting(Pellarex.EstroAF.Core.UIUserSettings settings)
        {
			// Reloads only when the theme code changes; LoadTheme is called without an increment
			// here, so font sizes fall back to DefaultFontSize.
			if (_themeCode != settings.Theme)
			{
				this.LoadTheme(settings.Theme);
			}
		}

		/// <summary>
		/// Needs Application.Current to exist. Matching on OriginalString keeps Generic.xaml from
		/// being merged twice, since every loader loads the same WpfEstro dictionaries.
		/// </summary>
		void LoadGenericXaml()
		{
			var lGenericXaml = new Uri("/WpfEstro;component/Themes/Generic.xaml", UriKind.Relative);
			
			// Compares OriginalString because a new Uri object is built on each call, so the
			// merged entry's Source is a different object.
			if (!Application.Current.Resources.MergedDictionaries.Any(a => a.Source != null && a.Source.OriginalString == lGenericXaml.OriginalString))
				Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = lGenericXaml });
		}


		public T LoadTheme(int themeCode, int fontSizeIncrement = 0)
		{
			string lThemeName = GetThemeName(themeCode);

			// Example: the DarkTheme code gives "/WpfEstro;component/Themes/Dark/Theme.xaml".
			var resUri = new Uri("/WpfEstro;component/Themes/" + lThemeName + "/Theme.xaml", UriKind.Relative);

			// The Contains check skips the removal when that dictionary has already been taken out
			// of the application resources.
			if (_loadedThemeResourceDictionary != null
					&& Application.Current.Resources.MergedDictionaries.Contains(_loadedThemeResourceDictionary))
			{
				Application.Current.Resources.MergedDictionaries.Remove(_loadedThemeResourceDictionary);
				_loadedThemeResourceDictionary = null;
			}


			// Added last in MergedDictionaries, so its keys take priority over earlier
			// dictionaries such as Generic.xaml.
			ResourceDictionary myResourceDictionary = new ResourceDictionary() { Source = resUri };
			Application.Current.Resources.MergedDictionaries.Add(myResourceDictionary);
			_loadedThemeResourceDictionary = myResourceDictionary;


			// Reusing the existing manager keeps handlers on its ThemeChanged event attached
			// across theme switches.
			T tmpTheme = (this.ThemeManger == null) ? new T() : this.ThemeManger;

			// Resources are read only after the new dictionary is merged, so they reflect the new
			// theme.
			tmpTheme.LoadResources();

			// A zero or negative increment uses DefaultFontSize alone: increment 2 gives base 16,
			// while 0 or -3 both give 14.
			if (fontSizeIncrement > 0)
            {
				tmpTheme.SetFontSizes(DefaultFontSize + fontSizeIncrement);
				
			}
			else
            {
				tmpTheme.SetFontSizes(DefaultFontSize);
			}

			// These static fields are written only after the dictionary swap and resource reads
			// complete, so ApplyUserSetting compares against the last theme that loaded.
			_themeName = lThemeName;
			_themeCode = themeCode;
			_fontSizeIncrement = fontSizeIncrement;
			tmpTheme.ThemeName = lThemeName;
			this.ThemeManger = tmpTheme;
			// Raised last, once ThemeName, resources and font sizes are all set.
			this.ThemeManger.RaiseThemeChanged();

            return tmpTheme;
		}
	}
}
