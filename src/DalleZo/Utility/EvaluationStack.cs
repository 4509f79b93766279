using CommonUtility;

namespace DalleZo.Utility
{
    public class EvaluationStack
    {
        /// <summary>
        /// As all arguments are double values, we will use double.
        /// </summary>
        private readonly System.Collections.Stack argumentStack  = new System.Collections.Stack();
        /// <summary>
        /// The stack that stores the operators.
        /// </summary>
        private readonly System.Collections.Stack operatorStack  = new System.Collections.Stack();

        public void Clear()
        {
            argumentStack.Clear();
            operatorStack.Clear();
        }

        public void AddArgument(double arg)
        {
            argumentStack.Push(arg);
        }

        /// <returns>true if it was possible to evaluate the result</returns>
        public bool AddOperator(IOperator op)
        {
            // Shunting-yard step: operators of higher priority, or equal priority for
            // left-associative operators, are applied before the new one is pushed.
            while (operatorStack.Count > 0)
            {
                IOperator currentOperator = (IOperator) operatorStack.Peek();
                bool evaluate;
                if (op.IsRightAssociative)
                {
                    // For right-associative operators equal priority waits, so 2^3^2 evaluates as
                    // 2^(3^2).
                    evaluate = currentOperator.Priority > op.Priority;
                }
                else
                {
                    evaluate = currentOperator.Priority >= op.Priority;
                }
                if (!evaluate)
                    break;
                
                // On failure the operator stays on the stack and the new one is not pushed.
                if (!currentOperator.Apply(argumentStack))
                    return false;
                operatorStack.Pop();
            }

            operatorStack.Push(op);
            return true;
        }

        public void OpenBracket()
        {
            operatorStack.Push(new OpenBracketOperator());
        }
        
        /// <returns>false if there is an error</returns>
        public bool CloseBracket()
        {
            // Applies operators back to the nearest open bracket; false means there was no open
            // bracket or an operator could not be applied.
            while(operatorStack.Count > 0)
            {
                IOperator op = (IOperator) operatorStack.Pop();
                if (op is OpenBracketOperator)
                    return true;
                if (!op.Apply(argumentStack))
                    return false;
            }
            return false;
        }

        /// <returns>true if the result equation's result is ready</returns>
        public bool PrepareResult()
        {
            while(operatorStack.Count > 0)
            {
                IOperator op = (IOperator) operatorStack.Pop();
                if (!op.Apply(argumentStack))
                    return false;
            }
            return IsResultReady();
        }

        public bool IsResultReady()
        {
            return argumentStack.Count == 1 &&
                   operatorStack.Count == 0;
        }

        public object GetResult()
        {
            // GetResult applies every pending operator, so call it only once the whole expression
            // has been added.
            if (PrepareResult())
                return argumentStack.Peek();
            else
                return null;
        }

        private class OpenBracketOperator : IOperator
        {
            public bool IsRightAssociative
            {
                get{ return false; }
            }

            public int Priority
            {
                // The lowest priority, so no incoming operator applies a bracket; only
                // CloseBracket removes it.
                get{ return -1; }
            }

            public bool Apply(System.Collections.Stack valueStack)
            {
                // A bracket left over in PrepareResult makes the result fail.
                return false;
            }
        }
    }
}
