/*
 * Looks texts up in the WPF application resources by key.
 */
using System.Globalization;
using System.Windows;

namespace MIVIRA.Launcher.Wpf.Localization
{
    public static class LocalizationHelper
    {
        public static string CurrentCulture => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        public static string Get(string key)
        {
            // A missing or non-string resource returns the key itself, e.g. S.X shows as S.X.
            return Application.Current.TryFindResource(key) as string ?? key;
        }

        public static string GetWithFormat(string key, params object[] args)
        {
            return string.Format(Get(key), args);
        }
    }
}
