/*
 * CharacterSet is a list of characters built on CollectionBase, filled from char arrays or strings
 * with optional case folding, and queried or edited through the char indexer. Every overload ends
 * in Add(Char) or Remove(Char), so the case-insensitive variants just call those twice, once for
 * the upper-case form and once for the lower-case form. Duplicates are kept: Add never checks
 * membership, so one character can be stored more than once, and a single Remove takes out only
 * one copy.
 */
using System;
using System.Collections;

namespace CommonUtility
{
    public class CharacterSet : CollectionBase
    {
        #region Public Constructors
        public CharacterSet() { }
        public CharacterSet(Char[] chArray)
        {
            Param.NotNull(chArray);
            AddRange(chArray);
        }
        public CharacterSet(Char[] chArray, bool isCaseInsensitive)
        {
            Param.NotNull(chArray);
            AddRange(chArray, isCaseInsensitive);
        }
        public CharacterSet(String s)
        {
            Param.NotNull(s);
            AddRange(s);
        }
        public CharacterSet(String s, bool isCaseInsensitive)
        {
            Param.NotNull(s);
            AddRange(s, isCaseInsensitive);
        }
        #endregion

        #region Public Methods
        public void Add(Char ch)
        {
            List.Add(ch);
        }
        /// <summary>
        /// Non-letters fold to themselves, so Add('7', true) stores '7' twice; Char.ToUpper and
        /// ToLower follow the current culture.
        /// </summary>
        public void Add(Char ch, bool isCaseInsensitive)
        {
            if (isCaseInsensitive)
            {
                Add(Char.ToUpper(ch));
                Add(Char.ToLower(ch));
            }
            else
                Add(ch);
        }
        public void AddRange(Char[] chArray)
        {
            Param.NotNull(chArray);
            for (int i = 0; i < chArray.Length; ++i)
                Add(chArray[i]);
        }
        public void AddRange(Char[] chArray, bool isCaseInsensitive)
        {
            Param.NotNull(chArray);
            for (int i = 0; i < chArray.Length; ++i)
                Add(chArray[i], isCaseInsensitive);
        }
        public void AddRange(String s)
        {
            Param.NotNull(s);
            for (int i = 0; i < s.Length; ++i)
                Add(s[i]);
        }
        public void AddRange(String s, bool isCaseInsensitive)
        {
            Param.NotNull(s);
            for (int i = 0; i < s.Length; ++i)
                Add(s[i], isCaseInsensitive);
        }
        /// <summary>
        /// CollectionBase's IList.Remove throws ArgumentException when the value is absent, so the
        /// Contains check turns removing a missing character into a no-op; only the first matching
        /// copy goes.
        /// </summary>
        public void Remove(Char ch)
        {
            if (List.Contains(ch))
                List.Remove(ch);
        }
        public void Remove(Char ch, bool isCaseInsensitive)
        {
            if (isCaseInsensitive)
            {
                Remove(Char.ToUpper(ch));
                Remove(Char.ToLower(ch));
            }
            else
                Remove(ch);
        }
        public void Remove(String s)
        {
            Param.NotNull(s);
            for (int i = 0; i < s.Length; ++i)
                Remove(s[i]);
        }
        public void Remove(String s, bool isCaseInsensitive)
        {
            Param.NotNull(s);
            for (int i = 0; i < s.Length; ++i)
                Remove(s[i], isCaseInsensitive);
        }
        #endregion

        #region Public Indexers
        /// <summary>
        /// Reading tests membership by value on the boxed chars; setting true always appends, even
        /// when the char is already present, and setting false removes just one copy.
        /// </summary>
        public bool this[Char ch]
        {
            get
            {
                return List.Contains(ch);
            }
            set
            {
                if (value)
                    Add(ch);
                else
                    Remove(ch);
            }
        }
        #endregion
    }
}
