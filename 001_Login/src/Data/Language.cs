/*
 * Looks up localized strings from one LanguageResource built over this assembly and shared by
 * every instance. In XAML the extension is constructed with a key and returns that key's lookup
 * from ProvideValue. Code calls the static Get overloads, which pack up to three arguments into an
 * array for the resource's indexer.
 */
using Common;
using System;
using System.Reflection;
using System.Windows.Markup;

namespace Login.Data
{
    /// <summary>
    /// 多语言-XAML
    /// </summary>
    public class Language : MarkupExtension
    {
        private string _key;
        /// <summary>
        /// Static, so the resource is created once and shared by all markup uses and Get calls.
        /// </summary>
        private static LanguageResource _languageResource = new LanguageResource(Assembly.GetExecutingAssembly());

        public Language(string key)
        {
            _key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _languageResource[_key];
        }

        public static string Get(string key) 
        {
            return _languageResource[key];
        }

        public static string Get(string key, string arg)
        {
            return _languageResource[key, new string[] { arg }];
        }

        public static string Get(string key, string arg1, string arg2)
        {
            return _languageResource[key, new string[] { arg1, arg2 }];
        }

        public static string Get(string key, string arg1, string arg2, string arg3)
        {
            return _languageResource[key, new string[] { arg1, arg2, arg3 }];
        }

        /// <summary>
        /// Unlike the other overloads this one is an instance method, so callers need a Language
        /// object to pass an arbitrary argument array.
        /// </summary>
        public string Get(string key, string [] args)
        {
            return _languageResource[key, args];
        }

    }
}
