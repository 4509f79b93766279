/*
 * Wraps a node tree and decides during construction whether it is valid: a root of type
 * ShortNodeInvalid makes it an error carrying that node's message, and any other root makes it
 * valid. For a valid tree it then walks the tree depth-first through Parameters. GetNodeByUnit
 * maps a parsed ExpUnit back to a node with the same Position and Definition.
 */
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Implementation.ExpressionUnits;

namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeAnalyzer
    {
        public IShortNode BoundShortNode { get; protected set; }

        public ShortNodeAnalyzer(IShortNode shortNode)
        {
            BoundShortNode = shortNode;
            // Analyze has to run first, because it sets IsValid, which the check below reads.
            Analyze();
            if (IsValid)
                CheckSemanticErrors();
        }

        private void CheckSemanticErrors()
        {
            CheckSemanticErrorsRecursive(BoundShortNode);
        }

        /// <summary>
        /// Recursion stops as soon as IsError is set; null nodes and null Parameters are passed
        /// over.
        /// </summary>
        private void CheckSemanticErrorsRecursive(IShortNode node)
        {
            if (node != null && node.Parameters != null)
                foreach (var param in node.Parameters)
                {
                    CheckSemanticErrorsRecursive(param);
                    if (IsError)
                        return;
                }
        }

        public IShortNode GetNodeByUnit(ExpUnit unit)
        {
            if (unit == null)
                return null;
            return GetNodeByUnitRecursive(unit, BoundShortNode);
        }

        /// <summary>
        /// Depth-first order: the node itself, then each parameter, then the Member of a node with
        /// a member, and the first match wins. Null slots, such as unset sides of a
        /// ShortNodeBinary, return null.
        /// </summary>
        private IShortNode GetNodeByUnitRecursive(ExpUnit unit, IShortNode node)
        {
            if (node == null)
                return null;
            if (node.Position == unit.Position && node.Definition == unit.Definition)
                return node;
            IShortNode result;
            if (node.Parameters != null)
                foreach (var param in node.Parameters)
                {
                    result = GetNodeByUnitRecursive(unit, param);
                    if (result != null)
                        return result;
                }
            if (node is IShortNodeWithMember)
            {
                result = GetNodeByUnitRecursive(unit, (node as IShortNodeWithMember).Member);
                if (result != null)
                    return result;
            }
            return null;
        }

        private void Analyze()
        {
            // Only the root node's type is checked here; invalid nodes deeper in the tree do not
            // change these flags.
            if (BoundShortNode is ShortNodeInvalid)
            {
                IsError = true;
                IsValid = false;
                ErrorMessage = (BoundShortNode as ShortNodeInvalid).ErrorMessage;
            }
            else
            {
                IsError = false;
                IsValid = true;
                ErrorMessage = null;
            }
        }

        public string ErrorMessage { get; protected set; }
        public bool IsError { get; protected set; }
        public bool IsValid { get; protected set; }
    }
}
