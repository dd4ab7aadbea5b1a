/*
 * Maps each display-language enum value to its language id string and back, through two
 * dictionaries that must list the same pairs; GetLanguages returns the same two ids as a fresh
 * array.
 */
using FOCUSLE.Util;
using System.Collections.Generic;

namespace FOCUSLE.Model
{
    public static class LanguageId
    {
        public const string Japanese = "日本語";
        public const string English = "English";

        private static readonly Dictionary<DispLanguageEnum, string> _enumToId =
            new Dictionary<DispLanguageEnum, string>
            {
                { DispLanguageEnum.Japanese, Japanese },
                { DispLanguageEnum.English, English }
            };
        /// <summary>
        /// A value with no entry in the map throws KeyNotFoundException.
        /// </summary>
        public static string GetId(DispLanguageEnum unit) => _enumToId[unit];

        private static readonly Dictionary<string, DispLanguageEnum> _idToEnum =
            new Dictionary<string, DispLanguageEnum>
            {
                { Japanese, DispLanguageEnum.Japanese },
                { English, DispLanguageEnum.English },
            };
        /// <summary>
        /// The lookup is exact and case-sensitive, so "english" or any other string throws
        /// KeyNotFoundException, and null throws ArgumentNullException.
        /// </summary>
        public static DispLanguageEnum GetUnit(string id) => _idToEnum[id];
        public static string[] GetLanguages() => new string[] { Japanese, English };
    }
}
