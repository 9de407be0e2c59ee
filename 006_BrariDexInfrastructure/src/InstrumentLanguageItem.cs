using System;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Items are ordered by Name only, using the current culture's comparison.
    /// </summary>
    public class InstrumentLanguageItem : IComparable
    {
        // class provides a place to pair an instrument LanguageID with
        // associated human readable descriptions; because we may use it 
        // in LINQ ranging in name and native descriptions, implement
        // IComparable
        public InstrumentLanguageItem(FH950Languages.eLanguageID languageID)
        {
            LanguageID = languageID;
            Name = FH950Languages.GetName(LanguageID);
            NativeName = FH950Languages.GetNativeName(LanguageID);
        }
        public FH950Languages.eLanguageID LanguageID { get; private set; }
        public string Name { get; private set; }
        public string NativeName { get; private set; }

        public int CompareTo(object obj)
        {
            if (obj is InstrumentLanguageItem)
            {
                InstrumentLanguageItem compareItem = obj as InstrumentLanguageItem;
                // A null Name sorts before any non-null one.
                return string.Compare(Name, compareItem.Name);
            }
            else return 0;
        }
    }
}
