/*
 * Keeps one process-wide table of localized strings, loaded from a JSON object of key-value pairs
 * in the Languages folder beside the executable. It also maps the two supported languages to
 * display names and culture names. Setting CurrentLanguage is what loads a file; the constructor
 * only records the default, so until then GetString returns bracketed keys. Missing files,
 * unreadable JSON and missing keys fall back to an empty table or the bracketed key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;              // for .ToArray()
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FOCUSLE.Util
{
    public class LanguageManager
    {
        public static readonly DispLanguageEnum DefaultLanguage = DispLanguageEnum.English;

        /// <summary>
        /// Display names double as the reverse lookup key in GetEnumFromDispStr, so they must stay
        /// unique.
        /// </summary>
        public static readonly Dictionary<DispLanguageEnum, string> DispLanguageStrings =
            new Dictionary<DispLanguageEnum, string>
            {
                { DispLanguageEnum.Japanese, "日本語" },
                { DispLanguageEnum.English, "English" },
            };
        /// <summary>
        /// Matches by exact display string; anything not in DispLanguageStrings throws
        /// NotImplementedException.
        /// </summary>
        public static DispLanguageEnum GetEnumFromDispStr(string disp_str)
        {
            foreach (KeyValuePair<DispLanguageEnum, string> kvp in DispLanguageStrings)
            {
                if (kvp.Value == disp_str)
                {
                    return kvp.Key;
                }
            }
            throw new NotImplementedException("Unknown language display string:" + disp_str);
        }

        public static readonly Dictionary<DispLanguageEnum, string> CultureNames =
            new Dictionary<DispLanguageEnum, string>
            {
                { DispLanguageEnum.Japanese, "ja-JP" },
                { DispLanguageEnum.English, "en-US" },
            };
        DispLanguageEnum _currentLanguage;
        public DispLanguageEnum CurrentLanguage
        {
            get
            {
                return _currentLanguage;
            }
            set
            {
                _currentLanguage = value;
                // Only Japanese and English have culture names; setting Japanese, for example,
                // loads Languages/ja-JP.json.
                LoadLanguage(CultureNames[value]);
            }
        }
        public string CurrentDispLanguageStr { get => DispLanguageStrings[CurrentLanguage]; }
        public string CurrentCultureName { get => CultureNames[CurrentLanguage]; }

        private Dictionary<string, string> _dictionary = new Dictionary<string, string>();

        /// <summary>
        /// In its default mode, Lazy creates the instance once, even if several threads read
        /// Instance at the same moment.
        /// </summary>
        private static Lazy<LanguageManager> _instance = new Lazy<LanguageManager>(() => { return new LanguageManager(); });
        public static LanguageManager Instance { get { return _instance.Value; } }

        // テスト専用は internal にして外部からのアクセスをふさぐ
        internal static void ResetForTest() => _instance = new Lazy<LanguageManager>(() => new LanguageManager());

        private LanguageManager()
        {
            _currentLanguage = DefaultLanguage;
        }

        //
        // リソースファイル(./Languages/ja-JP.json)から指定された言語を読み込む
        //
        public void LoadLanguage(string languageCode)
        {
            try
            {
                string exePath = AppDomain.CurrentDomain.BaseDirectory;
                // For en-US this resolves to BaseDirectory\Languages\en-US.json.
                string jsonPath = Path.Combine(exePath, "Languages", $"{languageCode}.json");
                if (!File.Exists(jsonPath))
                {
                    // Clearing instead of keeping the previous table makes GetString fall back to
                    // bracketed keys rather than mixing languages.
                    _dictionary.Clear();
                    Console.WriteLine("Warning: Language file not found at " + jsonPath);
                    return;
                }
                string jsonString = File.ReadAllText(jsonPath);

                // The whole table is replaced, not merged; a JSON null would leave it null, which
                // GetString checks for.
                _dictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(jsonString);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error loading language file: " + ex.Message);
                _dictionary.Clear();
            }
        }

        // キーに基づいて文字列を取得
        public string GetString(string key)
        {
            if (_dictionary != null && _dictionary.TryGetValue(key, out string value))
            {
                return value;
            }
            // キーが見つからない場合はキー自体を返す (デバッグ用)
            return $"[{key}]";
        }

        //
        // 多言語文字列で format
        //
        public string GetString(string key, params object[] args)
        {
            // 1. JSONリソースから、プレースホルダーを含んだ語句を取得
            // (例: "確認ください (Error: {0})" または "Unexpected error ({0})")
            string format_str = GetString(key);

            // 3. プレースホルダーを具体的な値で置き換えて返す
            try
            {
                // C#の組み込みメソッド String.Format で展開
                return string.Format(format_str, args);
            }
            catch (FormatException)
            {
                // もしフォーマット指定子の数が合わない等のエラーが起きた場合の保険
                return format_str;
            }
        }

        /// <summary>
        /// Translates each key in order, giving a list of the same length with bracketed keys for
        /// misses.
        /// </summary>
        public List<string> GetStrings(List<string> src)
        {
            List<string> strings = new List<string>();
            foreach (string s in src)
            {
                strings.Add(GetString(s));
            }
            return strings;
        }
        /// <summary>
        /// Returns the display names in the dictionary's enumeration order.
        /// </summary>
        public string[] GetLanguageDispStrings() => DispLanguageStrings.Values.ToArray();
    }
}
