/*
 * Priority table for the infix-to-postfix pass in ExpressionEvaluator. An incoming operator is
 * pushed only when its input priority exceeds the stack priority of the operator on top; otherwise
 * the top is moved to postfix. Entries are created on first lookup and cached in a static
 * dictionary, and an unknown label throws NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class Operators
    {
        public class OperatorPriority
        {
            private readonly byte _inputPriority;
            private readonly byte _stackPriority;
            private readonly byte _numOfOperands;

            public byte InputPriority => _inputPriority;
            public byte StackPriority => _stackPriority;
            public byte NumOfOperands => _numOfOperands;

            /// <summary>
            /// Binary operators give -1 and unary ones 0, offsetting the +1 that
            /// ExpressionEvaluator adds per operand; a valid expression ends with a rank of 1.
            /// </summary>
            public int Rank => 1 - _numOfOperands;

            public OperatorPriority(byte inputPriority, byte stackPriority, byte numOfOperands)
            {
                _inputPriority = inputPriority;
                _stackPriority = stackPriority;
                _numOfOperands = numOfOperands;
            }
        }

        private static readonly Lazy<Operators> _instance = new Lazy<Operators>(() => new Operators());
        public static Operators Instance => _instance.Value;

        private static readonly Dictionary<char, OperatorPriority> _map = new Dictionary<char, OperatorPriority>();

        public OperatorPriority this[char @operator]
        {
            get
            {
                if (_map.TryGetValue(@operator, out var o))
                    return o;
                else
                {
                    // Equal input and stack priorities make + - and * / left-associative, and * /
                    // outrank + -. '(' enters above everything (5) but sits at 1, so any operator
                    // stacks on it. ')' enters at 2 and pops everything down to '('. OCB, at 0,
                    // only ever appears in postfix.
                    switch (@operator)
                    {
                        case Add.LABEL:
                        case Sub.LABEL:
                            return _map[@operator] = new OperatorPriority(3, 3, 2);
                        case Mul.LABEL:
                        case Div.LABEL:
                            return _map[@operator] = new OperatorPriority(4, 4, 2);
                        case OB.LABEL:
                            return _map[@operator] = new OperatorPriority(5, 1, 1);
                        case CB.LABEL:
                            return _map[@operator] = new OperatorPriority(2, 0, 1);
                        case OCB.LABEL:
                            return _map[@operator] = new OperatorPriority(0, 0, 1);
                        default:
                            throw new NotSupportedException($"Unsupported operator: {@operator}");
                    }
                }
            }
        }

        private Operators()
        {

        }
    }
}
