/*
 * Checks whether a text contains any blocked word, ignoring case, against a word list given to
 * Init.
 */
using System;
using System.Collections.Generic;

//屏蔽字检查，词表来自 ConfigNameFilterData
public class StopWordFilter : Singleton<StopWordFilter>
{
    private List<string> m_words;

    public void Init(List<string> words)
    {
        // Null and empty entries are dropped because IndexOf with an empty string returns 0, which
        // would match every text.
        m_words = words.FindAll(w => !string.IsNullOrEmpty(w));
    }

    public bool HasStopWord(string text)
    {
        if (m_words == null)
        {
            // An empty list is set before ConfigNameFilterDataMgr.Load runs, and the check below
            // uses whatever list is in place after that call.
            m_words = new List<string>();
            ConfigNameFilterDataMgr.Load();
        }
        return m_words.Exists(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0);
    }
}
