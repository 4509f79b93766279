/*
 * Equality node for two numbers or two strings; strings compare by value, ordinal.
 */
namespace CU.Core.Exp
{
	class ExpEQNode : ExpRelationBase
	{
		public ExpEQNode(IExpValue v1,IExpValue v2) : base(v1,v2) {}

		protected override object calculate(double d1, double d2) { return d1 == d2; }
		protected override object calculate(string s1, string s2) { return s1 == s2; }
	}
}
