/*
 * Builds a tree of field-name folders and leaves from a brace-delimited string; for example,
 * "Price{Open,Close}" gives a folder Price with leaves Open and Close. Deserialize walks the
 * string and recurses into each folder's braced body. It can be called again on the same node to
 * merge more text into it.
 */
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class FieldsTreeNode
    {
        public string Caption { get; private set; }
        public List<FieldsTreeNode> Folders { get; private set; }
        public List<string> Leaves { get; private set; }

        public FieldsTreeNode(string name)
        {
            Caption = name;
            Folders = new List<FieldsTreeNode>();
            Leaves = new List<string>();
        }

        /// <summary>
        /// Returns false when braces do not balance, and folders and leaves added before the
        /// failure stay in the tree. An empty string adds nothing and returns true.
        /// </summary>
        public bool Deserialize(string rawTree)
        {
            if (Folders == null)
            {
                Folders = new List<FieldsTreeNode>();
            }
            if (Leaves == null)
            {
                Leaves = new List<string>();
            }

            int start = 0;
            while (rawTree.Length > start)
            {
                var idx = rawTree.IndexOfAny(new char[] { '{', '}' }, start);
                if (idx > 0)
                {
                    if (rawTree[idx] == '{')
                    {
                        // found start of node named: rawTree[start .. idx-1]
                        var name = rawTree.Substring(start, idx - start);
                        // A folder whose caption already exists is reused, so "A{x}A{y}" yields
                        // one folder A with leaves x and y.
                        var item = Folders.Find(folder => folder.Caption == name);
                        if (item == null)
                        {
                            item = new FieldsTreeNode(name);
                            Folders.Add(item);
                        }
                        // Scans forward from depth 1 until the matching '}' brings the depth to 0.
                        // In "A{B{x}y}" the inner braces raise the depth to 2 and back to 1, so
                        // the outer '}' is the one found.
                        var level = 1;
                        var leaveIdx = idx + 1;
                        var leaveEnd = -1;
                        while (rawTree.Length > leaveIdx - 1)
                        {
                            leaveIdx = rawTree.IndexOfAny(new char[] { '{', '}' }, leaveIdx);
                            if (leaveIdx < 0)
                            {
                                // inbalanced, valid leave not found
                                break;
                            }

                            if (rawTree[leaveIdx] == '{')
                            {
                                level++;
                            }
                            else
                            {
                                level--;
                                if (level == 0)
                                {
                                    leaveEnd = leaveIdx;
                                    break;
                                }
                            }
                            leaveIdx++;
                        }
                        if (leaveEnd < 0)
                        {
                            // error, inbalanced.
                            return false;
                        }
                        // Only the text between the braces is passed down, and parsing resumes
                        // just after the closing brace.
                        item.Deserialize(rawTree.Substring(idx + 1, leaveEnd - idx - 1));
                        start = leaveEnd + 1;
                    }
                    else
                    {
                        // error, inbalanced.
                        return false;
                    }
                }
                else
                {
                    // just leaaves
                    var tmpLeaves = rawTree.Substring(start).Split(new char[]{','});
                    foreach (var leave in tmpLeaves)
                    {
                        Leaves.Add(leave);
                    }
                    break;
                }
            }
            return true;
        }
    }
}
