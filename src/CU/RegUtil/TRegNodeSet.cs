/*
 * Holds an ordered list of registry nodes and applies each operation to every one of them,
 * combining the per-node results. Nodes join only through LinkNode, which returns its argument so
 * a caller can link a node and keep a typed reference to it in one statement. Read, Write and
 * Delete report whether all nodes succeeded, while the Log methods report whether any did.
 */
using System.Collections.Generic;
namespace CU.RegUtil
{
    public class TRegNodeSet
    {
        public bool Read(TRegRoot root)
        {
            // Keeps looping after a failure so every node is still read; an empty set yields true.
            bool result = true; 
            foreach (var node in myNodes)
            {
                if (!node.Read(root))
                {
                    result = false; 
                }
            }
            return result;
        }

        public bool Write(TRegRoot root)
        {
            bool result = true;
            foreach (var node in myNodes)
            {
                if (!node.Write(root))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Both flags come from one pass: an empty set gives (false, true), and a set where two of
        /// three nodes exist gives (true, false).
        /// </summary>
        public (bool, bool) Exists(TRegRoot root)
        {
            bool anyExists = false;
            bool allExist = true;
            foreach (var node in myNodes)
            {
                if (node.Exists(root))
                {
                    anyExists = true;
                }
                else
                {
                    allExist = false;
                }
            }
            return (anyExists, allExist);
        }

        /// <summary>
        /// Each of these calls Exists, so it visits every node even when the first one already
        /// settles the answer.
        /// </summary>
        public bool AnyExists(TRegRoot root)
        {
            return Exists(root).Item1;
        }

        public bool AllExist(TRegRoot root)
        {
            return Exists(root).Item2;
        }

        public bool Delete(TRegRoot root)
        {
            bool result = true;
            foreach (var node in myNodes)
            {
                if (!node.Delete(root))
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns true if at least one node reported true, so an empty set gives false.
        /// </summary>
        public bool LogWrite(TRegRoot root, bool skipIfMissing = false)
        {
            bool anyWritten = false;
            foreach (var node in myNodes)
            {
                if (node.LogWrite(root, skipIfMissing))
                {
                    anyWritten = true;
                }
            }
            return anyWritten;
        }

        public bool LogExists(TRegRoot root, bool skipIfMissing = false)
        {
            bool anyExists = false;
            foreach (var node in myNodes)
            {
                if (node.LogExists(root, skipIfMissing))
                {
                    anyExists = true;
                }
            }
            return anyExists;
        }

        public T LinkNode<T>(T node) where T : TRegNode
        {
            // A null node is dropped but still returned. There is no duplicate check, so linking
            // the same node twice makes every operation visit it twice.
            if (node != null)
            {
                myNodes.Add(node);
            }
            return node;
        }

        private List<TRegNode> myNodes = new List<TRegNode>();
    }
}
