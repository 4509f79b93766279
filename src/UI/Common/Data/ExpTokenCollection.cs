/*
 * Stores tokens keyed by their index in a sorted dictionary, so enumeration yields them in
 * ascending index order regardless of the order they were added. Missing indexes read as null
 * rather than throwing, and gaps between indexes are allowed. Alongside the dictionary it tracks
 * the largest index ever added, which LastTokenIndex reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// A custom collection used for storing of tokens ordered by their entry order.
    /// It is virtual collection because of the removal of tokens that doesn't remove
    /// anything from this collection but adjusts definition and positions of other tokens.
    /// </summary>
    public class ExpTokenCollection : IEnumerable<IExpToken>
    {
        protected SortedDictionary<int, IExpToken> myTokens { get; set; }

        public ExpTokenCollection()
        {
            myTokens = new SortedDictionary<int, IExpToken>();
        }

        public ExpTokenCollection(IEnumerable<IExpToken> tokens)
            : this()
        {
            foreach(IExpToken token in tokens)
            {
                // Tokens with the same Index overwrite each other, so the last one in the sequence
                // wins. A token with index 5 lands at key 5 even if it comes first.
                this[token.Index] = token;
            }
        }

        public IExpToken this[int i]
        {
            get
            {
                IExpToken token;

                if(myTokens.TryGetValue(i, out token))
                {
                    return token;
                }

                return null;
            }
            set
            {
                // Replacing the token at an existing key leaves the maximum unchanged; only a new
                // key can raise it.
                if (myTokens.ContainsKey(i))
                {
                    myTokens[i] = value;
                }
                else
                {
                    myTokens.Add(i, value);
                    
                    if(myMaxTokenIndex < i)
                    {
                        myMaxTokenIndex = i;
                    }
                }
            }
        }

        public IEnumerator<IExpToken> GetEnumerator()
        {
            return myTokens.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public int FirstTokenIndex
        {
            get
            {
                // An empty collection reports -1 for both the first and the last index.
                if(myTokens == null || myTokens.Count == 0)
                {
                    return -1;
                }

                // The sorted dictionary's first entry holds its smallest key, for example 2 for
                // keys {2, 5, 9}.
                return myTokens.First().Key;
            }
        }

        private int myMaxTokenIndex = -1;

        public int LastTokenIndex
        {
            get
            {
                if (myTokens == null || myTokens.Count == 0)
                {
                    return -1;
                }

                return myMaxTokenIndex;
            }
        }

        public int Count
        {
            get
            {
                if (myTokens == null)
                {
                    return 0;
                }

                return myTokens.Count;
            }
        }
    }
}
