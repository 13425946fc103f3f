/*
 * A string-keyed table of TallyItem objects built on DictionaryBase; AddTally merges a tally into
 * an existing entry through TallyItem.Add, or stores a new item for an unseen key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRADAVAN
{
    public class TallyTable : System.Collections.DictionaryBase
    {
        public TallyTable()
        {
        }

        public TallyItem this[string theKey]
        {
            get
            {
                // A missing key yields null rather than an exception.
                return (TallyItem)Dictionary[theKey];
            }
            set
            {
                Dictionary[theKey] = value;
            }
        }

        public System.Collections.ICollection Keys
        {
            get { return Dictionary.Keys; }
        }

        public void Add(string theKey, TallyItem theTallyItem)
        {
            // A key already present makes Add throw; AddTally is the path that merges instead.
            Dictionary.Add(theKey, theTallyItem);
        }

        public void Remove(string theKey)
        {
            Dictionary.Remove(theKey);
        }

        #region Tally Keys and Tally Items
        public void AddTally(string theKey, TallyItem theTallyItem)
        { 
            if (Dictionary.Contains(theKey))
            {
                TallyItem tly = (TallyItem)Dictionary[theKey];
                tly.Add(theTallyItem);
            }
            else
            {
                // The table keeps a new TallyItem built from the argument's Span and Count, not
                // the argument itself.
                TallyItem tly = new TallyItem(theTallyItem.Span, theTallyItem.Count);
                Add(theKey, tly);
            }
                
        }
        #endregion

    }
}
