using System.Collections.Generic;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Languages of the instrument, as the language register holds them, with their names in the
    /// user interface language and in their own.
    /// </summary>
    public static class FH950Languages
    {
        public enum eLanguageID : ushort
        {
            English = 0,
            Bulgarian,
            Czech,
            Danish,
            Dutch,
            Finnish,
            French,
            German,
            Greek,
            Hungarian,
            Italian,
            Japanese,
            Korean,
            Polish,
            Portuguese,
            Romanian,
            Russian,
            SimplifiedChinese,
            Slovak,
            Spanish,
            Swedish,
            TraditionalChinese,
            Turkish
        }

        /// <summary>
        /// The name in the user interface language; Unknown for a value no language has.
        /// </summary>
        public static string GetName(eLanguageID languageID)
        {
            string name = Resources.ResourceManager.GetString(languageID.ToString(), Resources.Culture);
            return name ?? Resources.Unknown;
        }

        /// <summary>
        /// The name in the language itself; Unknown for a value no language has.
        /// </summary>
        public static string GetNativeName(eLanguageID languageID)
        {
            string name = Resources.ResourceManager.GetString(languageID.ToString() + "Native", Resources.Culture);
            return name ?? Resources.Unknown;
        }

        public static IEnumerable<eLanguageID> GetLanguageList()
        {
            return (eLanguageID[])System.Enum.GetValues(typeof(eLanguageID));
        }
    }
}
