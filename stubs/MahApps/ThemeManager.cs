// Stand-in for the MahApps.Metro theme manager: a few named accents and light/dark themes, each a
// resource dictionary of brushes that ChangeAppStyle merges into the application's resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public class Accent
    {
        public Accent(string name, ResourceDictionary resources)
        {
            Name = name;
            Resources = resources;
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    public class AppTheme
    {
        public AppTheme(string name, ResourceDictionary resources)
        {
            Name = name;
            Resources = resources;
        }

        public string Name { get; private set; }

        public ResourceDictionary Resources { get; private set; }
    }

    public static class ThemeManager
    {
        private static readonly List<Accent> accents = new List<Accent>
        {
            NewAccent("Blue", Color.FromRgb(0x11, 0x9E, 0xDA)),
            NewAccent("Green", Color.FromRgb(0x60, 0xA9, 0x17)),
            NewAccent("Red", Color.FromRgb(0xE5, 0x14, 0x00)),
            NewAccent("Orange", Color.FromRgb(0xFA, 0x68, 0x00)),
            NewAccent("Purple", Color.FromRgb(0x64, 0x59, 0xDF)),
        };

        private static readonly List<AppTheme> appThemes = new List<AppTheme>
        {
            NewTheme("BaseLight", Colors.Black, Colors.White),
            NewTheme("BaseDark", Colors.White, Color.FromRgb(0x25, 0x25, 0x25)),
        };

        private static Tuple<AppTheme, Accent> current = Tuple.Create(appThemes[0], accents[0]);

        public static IEnumerable<Accent> Accents
        {
            get { return accents; }
        }

        public static IEnumerable<AppTheme> AppThemes
        {
            get { return appThemes; }
        }

        public static Accent GetAccent(string name)
        {
            return accents.FirstOrDefault(a => a.Name == name);
        }

        public static AppTheme GetAppTheme(string name)
        {
            return appThemes.FirstOrDefault(t => t.Name == name);
        }

        public static Tuple<AppTheme, Accent> DetectAppStyle(Application app)
        {
            return current;
        }

        public static void ChangeAppStyle(Application app, Accent accent, AppTheme theme)
        {
            if (accent == null || theme == null)
            {
                return;
            }
            app.Resources.MergedDictionaries.Remove(current.Item1.Resources);
            app.Resources.MergedDictionaries.Remove(current.Item2.Resources);
            app.Resources.MergedDictionaries.Add(theme.Resources);
            app.Resources.MergedDictionaries.Add(accent.Resources);
            current = Tuple.Create(theme, accent);
        }

        private static Accent NewAccent(string name, Color color)
        {
            ResourceDictionary resources = new ResourceDictionary();
            resources["AccentColorBrush"] = new SolidColorBrush(color);
            return new Accent(name, resources);
        }

        private static AppTheme NewTheme(string name, Color black, Color white)
        {
            ResourceDictionary resources = new ResourceDictionary();
            resources["BlackColorBrush"] = new SolidColorBrush(black);
            resources["WhiteColorBrush"] = new SolidColorBrush(white);
            return new AppTheme(name, resources);
        }
    }
}
