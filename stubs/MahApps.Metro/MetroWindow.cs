// Replacement for MahApps.Metro 1.x's MetroWindow and ThemeManager: only the members that the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using MahApps.Metro.Controls.Dialogs;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls.Dialogs")]

namespace MahApps.Metro.Controls
{
	/// <summary>
	/// A window whose dialogs are shown in windows it owns, one per dialog.
	/// </summary>
	public class MetroWindow : Window
	{
		internal readonly Dictionary<BaseMetroDialog, Window> Dialogs = new Dictionary<BaseMetroDialog, Window>();
	}
}

namespace MahApps.Metro
{
	public class AppTheme
	{
		public AppTheme(string name, ResourceDictionary resources)
		{
			Name = name;
			Resources = resources;
		}

		public string Name { get; }
		public ResourceDictionary Resources { get; }
	}

	public class Accent
	{
		public Accent(string name, ResourceDictionary resources)
		{
			Name = name;
			Resources = resources;
		}

		public string Name { get; }
		public ResourceDictionary Resources { get; }
	}

	/// <summary>
	/// The chosen theme and accent are the application's merged dictionaries that came from the ones added here.
	/// </summary>
	public static class ThemeManager
	{
		private static readonly Dictionary<string, AppTheme> Themes = new Dictionary<string, AppTheme>();
		private static readonly Dictionary<string, Accent> Accents = new Dictionary<string, Accent>();

		public static bool AddAppTheme(string name, Uri resourceAddress)
		{
			Themes[name] = new AppTheme(name, new ResourceDictionary { Source = resourceAddress });
			return true;
		}

		public static bool AddAccent(string name, Uri resourceAddress)
		{
			Accents[name] = new Accent(name, new ResourceDictionary { Source = resourceAddress });
			return true;
		}

		public static AppTheme GetAppTheme(string name)
		{
			AppTheme theme;
			return Themes.TryGetValue(name, out theme) ? theme : null;
		}

		public static Accent GetAccent(string name)
		{
			Accent accent;
			return Accents.TryGetValue(name, out accent) ? accent : null;
		}

		public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
		{
			var merged = app.Resources.MergedDictionaries;
			return Tuple.Create(Themes.Values.FirstOrDefault(t => merged.Contains(t.Resources)),
				Accents.Values.FirstOrDefault(a => merged.Contains(a.Resources)));
		}

		/// <summary>
		/// A null accent or theme leaves that half as it is.
		/// </summary>
		public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
		{
			var current = DetectAppStyle(app);
			Replace(app, current.Item2?.Resources, newAccent?.Resources);
			Replace(app, current.Item1?.Resources, newTheme?.Resources);
		}

		private static void Replace(Application app, ResourceDictionary old, ResourceDictionary replacement)
		{
			if (replacement == null || replacement == old)
			{
				return;
			}
			if (old != null)
			{
				app.Resources.MergedDictionaries.Remove(old);
			}
			app.Resources.MergedDictionaries.Add(replacement);
		}
	}
}
