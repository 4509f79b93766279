/*
 * Turns a stream of operands and operators into postfix order (Add), then evaluates the postfix
 * queue into one Operand whose strings are the generated chain (Eval). Operands may finish
 * initializing asynchronously, so evaluation is deferred. The nested Chain counts operands that
 * are still pending and runs Eval at most once: either when the last operand reports in after
 * Evaluate has been called, or inside Evaluate itself if every operand was already ready. Callers
 * receive the Chain as IExpressionsChain and get the result through OnReady.
 */
using DORTANEX.FuturesChainGenerator.Operators;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DORTANEX.FuturesChainGenerator
{
    internal class ExpressionEvaluator
    {
        /// <summary>
        /// Readiness tracker handed back to callers. _pendingOperands counts operands that were
        /// added but have not yet initialized, and the _evalClaimed exchange lets only one of the
        /// two trigger paths run Eval.
        /// </summary>
        private class Chain : IExpressionsChain
        {
            private readonly ExpressionEvaluator _evaluator;

            private event Action<IExpressionsChain> _onEvaluated;
            public bool IsReady => _isEvaluated;

            /// <summary>
            /// A handler subscribed after evaluation is invoked at once, so a late subscriber still
            /// receives the result.
            /// </summary>
            public event Action<IExpressionsChain> OnReady
            {
                add
                {
                    _onEvaluated += value;

                    if (IsReady)
                        value?.Invoke(this);
                }
                remove
                {
                    _onEvaluated -= value;
                }
            }

            public IEnumerable<string> ExpressionsChain => _expressionsChain;

            public Chain(ExpressionEvaluator evaluator)
            {
                _evaluator = evaluator;
            }

            public void OnOperandAdded()
            {
                Interlocked.Increment(ref _pendingOperands);
            }

            /// <summary>
            /// Evaluation needs every operand initialized and the evaluator committed. If the last
            /// operand finishes before Evaluate is called, this path does nothing and Commit
            /// evaluates instead.
            /// </summary>
            public void OnOperandInitialized()
            {
                if (Interlocked.Decrement(ref _pendingOperands) == 0 && _evaluator._isInitialized
                    && Interlocked.Exchange(ref _evalClaimed, 1) == 0)
                    Eval();
            }

            public bool Commit()
            {
                // Reached from Evaluate. It evaluates immediately when no operand is pending;
                // otherwise it returns false and leaves OnOperandInitialized to evaluate later.
                if (!_isEvaluated && Interlocked.Read(ref _pendingOperands) == 0
                    && Interlocked.Exchange(ref _evalClaimed, 1) == 0)
                {
                    Eval();

                    return true;
                }

                return false;
            }

            private void Eval()
            {
                // _isEvaluated is set only after the result is stored, so a reader that sees
                // IsReady also finds ExpressionsChain filled.
                _expressionsChain = _evaluator.Eval();

                _isEvaluated = true;

                _onEvaluated?.Invoke(this);
            }

            private volatile bool _isEvaluated;
            private long _pendingOperands;
            private int _evalClaimed;
            private volatile Operands.Operand _expressionsChain;
        }

        public ExpressionEvaluator()
        {
            _chain = new Chain(this);
        }

        /// <summary>
        /// _isInitialized is set before Chain.Commit so that an operand completing concurrently on
        /// another thread also sees it.
        /// </summary>
        private void Commit()
        {
            _isInitialized = true;

            _chain.Commit();
        }

        public bool Add(ExpressionItem item)
        {
            // While the incoming operator's input priority does not exceed the stack priority of
            // the top operator, the top is moved to postfix. With equal priorities the top pops
            // first, so 'a - b - c' becomes a b - c -.
            if (item is Operator o)
            {
                while (_s.Count > 0)
                {
                    var stackOperator = _s.Peek();
                    var stackOperatorPriority = Operators.Operators.Instance[stackOperator.Label];

                    if (Operators.Operators.Instance[o.Label].InputPriority > stackOperatorPriority.StackPriority)
                        break;

                    // _rank is operands minus what operators consume: each operand adds 1, a
                    // binary operator -1, a unary one 0. Below 1, an operator would lack operands
                    // and Add returns false.
                    _rank += stackOperatorPriority.Rank;

                    if (_rank < 1)
                        return false;

                    _postfix.Enqueue(stackOperator);
                    _s.Pop();
                }

                // ')' has popped everything down to its '(', which is dropped here without being
                // queued. OCB takes its place so the bracket survives in postfix as a unary step.
                // If ')' arrives with an empty stack, this Pop throws.
                if (o == CB.Instance)
                {
                    _s.Pop();
                    _postfix.Enqueue(OCB.Instance);
                }
                else
                {
                    _s.Push(o);
                }
            }
            else
            {
                // The pending count is incremented before the callback is registered, because a
                // ready Symbol invokes the callback synchronously during registration. Registering
                // first would let the decrement run before the increment, and readiness would
                // never be reached.
                _chain.OnOperandAdded();

                var operand = (Operands.Operand)item;

                _postfix.Enqueue(operand);

                operand.SetOnInitializedCallback(_chain.OnOperandInitialized);

                ++_rank;
            }

            return true;
        }

        /// <summary>
        /// Returns the Chain even when it is not yet ready; callers use IsReady or OnReady.
        /// </summary>
        public IExpressionsChain Evaluate()
        {
            Commit();

            return _chain;
        }

        /// <summary>
        /// Flushes the remaining operators into postfix and checks that the final rank is 1 (for 'a
        /// + b': 1 + 1 - 1). It then runs a value stack over the postfix queue. A binary operator
        /// pops its right operand first, so operand order is kept.
        /// </summary>
        internal Operands.Operand Eval()
        {
            while (_s.Count > 0)
            {
                var o = _s.Pop();

                _postfix.Enqueue(o);

                _rank += Operators.Operators.Instance[o.Label].Rank;
            }

            if (_rank != 1)
                throw new Exception("The expression is incorrect");

            var stack = new Stack<Operands.Operand>();

            while (_postfix.Count > 0)
            {
                var item = _postfix.Dequeue();

                switch (item)
                {
                    case Operator o:
                        Operands.Operand operand;

                        switch (Operators.Operators.Instance[o.Label].NumOfOperands)
                        {
                            case 1:
                                var op = stack.Pop();

                                operand = o.Apply(op);

                                break;
                            case 2:
                                var op2 = stack.Pop();
                                var op1 = stack.Pop();

                                operand = o.Apply(op1, op2);

                                break;
                            default:
                                throw new NotSupportedException("Only binary and unary operators are supported");
                        }

                        stack.Push(operand);

                        break;
                    case Operands.Operand o:
                        stack.Push(o);

                        break;
                }
            }

            if (stack.Count != 1)
                throw new Exception("The expression is incorrect");

            return stack.Pop();
        }

        private long _rank;
        private readonly Chain _chain;
        private volatile bool _isInitialized;

        private Stack<Operator> _s = new Stack<Operator>();
        private Queue<ExpressionItem> _postfix = new Queue<ExpressionItem>();
    }
}
