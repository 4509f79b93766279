/*
 * Parses brace-delimited text into top-level FieldsTreeNode groups, one per letter Q, T, I, D, W
 * and M, and finds a group by target. ParseTree calls Deserialize once per letter over the whole
 * string. Deserialize walks the balanced brace blocks in turn and passes the inner text of every
 * block whose prefix holds that letter to the letter's node. GetNode turns a FieldTarget into its
 * letter through FieldDefinition.GetTargetChar and returns the node whose Caption equals that
 * letter.
 */
using System;
using System.Collections.Generic;
using UI.Common.Data;

namespace UI.Common
{
    public class DataFieldTree
    {
        public List<FieldsTreeNode> listFieldsTree = new List<FieldsTreeNode>();

        /// <summary>
        /// Each letter is tried against the whole text in the fixed order Q, T, I, D, W, M, so the
        /// list keeps that order and leaves out any letter that labels no block.
        /// </summary>
        public static DataFieldTree ParseTree(string rawTree)
        {
            DataFieldTree retval = new DataFieldTree();

            FieldsTreeNode node;
            node = Deserialize("Q", rawTree);
            if (node != null)
                retval.listFieldsTree.Add(node);

            node = Deserialize("T", rawTree);
            if (node != null)
                retval.listFieldsTree.Add(node);

            node = Deserialize("I", rawTree);
            if (node != null)
                retval.listFieldsTree.Add(node);

            node = Deserialize("D", rawTree);
            if (node != null)
                retval.listFieldsTree.Add(node);

            node = Deserialize("W", rawTree);
            if (node != null)
                retval.listFieldsTree.Add(node);

            node = Deserialize("M", rawTree);
            if (node != null)
                retval.listFieldsTree.Add(node);

            return retval;
        }

        /// <summary>
        /// Returns null both when the target has no letter and when no group was parsed for that
        /// letter.
        /// </summary>
        public FieldsTreeNode GetNode(FieldTarget target)
        {
            FieldsTreeNode node = null;
            var targetChar = FieldDefinition.GetTargetChar(target);
            if (targetChar != null)
            {
                var targetString = targetChar.ToString();
                node = listFieldsTree.Find(item => item.Caption == targetString);
            }
            return node;
        }

        /// <summary>
        /// Example: for "Q{a}T{b}" and letter T, the first block's prefix "Q" doesn't match, so
        /// index moves past it. The next prefix "T" matches, and "b" goes to the node. Several
        /// matching blocks all feed one node, and null means none matched.
        /// </summary>
        public static FieldsTreeNode Deserialize(string intervalChar, string rawTree)
        {
            int index = 0;
            FieldsTreeNode retval = null;
            while (index < rawTree.Length - 1)
            {
                int leftBrace = rawTree.IndexOf('{', index);
                if (leftBrace < 0)
                    break;

                // Counting nested braces keeps inner blocks inside the outer block; a '{' with no
                // matching '}' ends the whole scan through the check below.
                int openBraces = 1;
                int curr = leftBrace + 1;
                int rightBrace = -1;
                while (rawTree.Length > curr - 1)
                {
                    curr = rawTree.IndexOfAny(new char[] { '{', '}' }, curr);
                    if (curr < 0)
                        break;

                    if (rawTree[curr] == '{')
                    {
                        openBraces++;
                    }
                    else
                    {
                        openBraces--;
                        if (openBraces == 0)
                        {
                            rightBrace = curr;
                            break;
                        }
                    }
                    curr++;
                }
                if (rightBrace < 0)
                    break;

                // The letter is looked for anywhere in the text between the previous block and
                // this '{', so a prefix holding several letters matches each of them.
                if (rawTree.Substring(index, leftBrace - index).IndexOf(intervalChar) >= 0)
                {
                    if (retval == null)
                        retval = new FieldsTreeNode(intervalChar);
                    retval.Deserialize(rawTree.Substring(leftBrace + 1, rightBrace - leftBrace - 1));
                }
                index = rightBrace + 1;
            }
            return retval;
        }
    }
}
