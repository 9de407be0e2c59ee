/*
 * The constructor adds one item per eLanguageID value and then sorts the list with the items'
 * default comparison.
 */
using System.Collections.Generic;

namespace BrariDex.Infrastructure
{
    /// <summary>
    /// Every instrument language, sorted by name.
    /// </summary>
    public class InstrumentLanguageList : List<InstrumentLanguageItem>
    {
        public InstrumentLanguageList()
        {
            foreach (FH950Languages.eLanguageID languageID in FH950Languages.GetLanguageList())
                Add(new InstrumentLanguageItem(languageID));
            Sort();
        }
    }
}
