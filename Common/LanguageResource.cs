/*
 * Looks up display text in a JSON object of key-to-text pairs embedded in an assembly. The
 * constructor loads the first manifest resource whose name ends in Language.json. The indexer
 * translates a key and, when given arguments, translates each of them as keys too before
 * formatting them into the text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// 程序集内嵌的 Language.json 多语言文本
    /// </summary>
    public class LanguageResource
    {
        private Dictionary<string, string> _texts;

        public LanguageResource(Assembly assembly)
        {
            // First throws when the assembly embeds no such resource.
            string name = assembly.GetManifestResourceNames().First(n => n.EndsWith("Language.json"));
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
            {
                _texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// 文本，无此键时返回键本身；参数也按键翻译后格式化
        /// </summary>
        public string this[string key, params string[] args]
        {
            get
            {
                string text = Text(key);
                if (args == null || args.Length == 0)
                {
                    return text;
                }
                // With a text of "Order {0} saved" and an argument that has no entry, the argument
                // is inserted unchanged.
                return string.Format(text, args.Select(Text).ToArray());
            }
        }

        private string Text(string key)
        {
            // A null key returns null here, because Dictionary would throw on a null key.
            return key != null && _texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
