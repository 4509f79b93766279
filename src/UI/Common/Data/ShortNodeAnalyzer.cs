/*
 * Checks a bound node once, in the constructor. A ShortNodeInvalid marks the result as an error
 * and copies its message, and any other node is marked valid. Only a valid node's tree is then
 * walked recursively, and the walk stops as soon as IsError is true. The analyzer also finds the
 * node matching an expression unit by position and definition, searching parameters depth-first
 * before a member node.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ShortNodeAnalyzer
    {
        public IShortNode BoundShortNode { get; protected set; }

        public ShortNodeAnalyzer(IShortNode shortNode)
        {
            this.BoundShortNode = shortNode;

            // Analyze must run first: it sets IsValid, which decides whether the semantic walk
            // runs.
            Analyze();

            if (IsValid)
            {
                CheckSemanticErrors();
            }
        }

        private void CheckSemanticErrors()
        {
            CheckSemanticErrorsRecursive(BoundShortNode);
        }

        private void CheckSemanticErrorsRecursive(IShortNode node)
        {
            // Null nodes and null Parameters arrays end that branch of the walk.
            if (node != null && node.Parameters != null)
            {
                foreach (var param in node.Parameters)
                {
                    CheckSemanticErrorsRecursive(param);

                    if (IsError)
                    {
                        return;
                    }
                }
            }
        }

        public IShortNode GetNodeByUnit(ExpUnit unit)
        {
            if (unit == null)
            {
                return null;
            }

            return GetNodeByUnitRecursive(unit, this.BoundShortNode);
        }

        private IShortNode GetNodeByUnitRecursive(ExpUnit unit, IShortNode node)
        {
            if (node == null)
            {
                return null;
            }

            // A match needs both position and definition to be equal. Example: two nodes with the
            // same definition at different positions are told apart.
            if (node.Position == unit.Position && node.Definition == unit.Definition)
            {
                return node;
            }

            if (node.Parameters != null)
            {
                foreach (var param in node.Parameters)
                {
                    var foundNode = GetNodeByUnitRecursive(unit, param);
                    if (foundNode != null)
                    {
                        return foundNode;
                    }
                }
            }

            // The member is searched only after every parameter, so a match among parameters wins.
            if (node is IShortNodeWithMember)
            {
                var foundNode = GetNodeByUnitRecursive(unit, (node as IShortNodeWithMember).Member);
                if (foundNode != null)
                {
                    return foundNode;
                }
            }

            return null;
        }

        /// <summary>
        /// IsError and IsValid are always set as opposites here, and ErrorMessage is set only for
        /// an invalid node.
        /// </summary>
        private void Analyze()
        {
            if (this.BoundShortNode is ShortNodeInvalid)
            {
                IsError = true;
                IsValid = false;
                ErrorMessage = (this.BoundShortNode as ShortNodeInvalid).ErrorMessage;
                return;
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
