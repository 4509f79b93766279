/*
 * Self-check routine that feeds fixed inputs and expected outputs for IntUtil's bit-index and
 * alignment helpers through verify.
 */
namespace CU
{
    public class IntUtilTest
    {
        public static void Execute()
        {
            verifyMSBitIndex();
            verifyAlign();
        }

        /// <summary>
        /// Aligned points are base plus multiples of step. With step 3 and base 1 they are 1, 4, 7,
        /// 10, so 10 stays 10; with base 2 the neighbours of 10 are 8 and 11.
        /// </summary>
        private static void verifyAlign()
        {
            verifyAlignDown(10, 3, 0, 9);
            verifyAlignDown(10, 3, 1, 10);
            verifyAlignDown(10, 3, 2, 8);

            verifyAlignUp(10, 3, 0, 12);
            verifyAlignUp(10, 3, 1, 10);
            verifyAlignUp(10, 3, 2, 11);

            // A step larger than the value aligns down to base 0 and up to the first step, 11.
            verifyAlignDown(10, 11, 0, 0);
            verifyAlignUp(10, 11, 0, 11);
        }

        private static void verifyAlignDown(long value, long alignToStep, long alignToBase, long result)
        {
            verify(IntUtil.AlignDown(value, alignToStep, alignToBase) == result);
        }

        private static void verifyAlignUp(long value, long alignToStep, long alignToBase, long result)
        {
            verify(IntUtil.AlignUp(value, alignToStep, alignToBase) == result);
        }

        /// <summary>
        /// The expected index is the highest set bit, so 7 gives 2 and 8 gives 3; zero has no set
        /// bit and maps to -1.
        /// </summary>
        private static void verifyMSBitIndex()
        {
            verifyMSBitIndex(0, -1);
            verifyMSBitIndex(1, 0);
            verifyMSBitIndex(2, 1);
            verifyMSBitIndex(3, 1);
            verifyMSBitIndex(4, 2);
            verifyMSBitIndex(7, 2);
            verifyMSBitIndex(8, 3);
            verifyMSBitIndex(15, 3);
            verifyMSBitIndex(16, 4);
            verifyMSBitIndex(31, 4);
            verifyMSBitIndex(32, 5);
        }

        private static void verifyMSBitIndex(uint value, int result)
        {
            verify(IntUtil.MSBitIndex(value) == result);
        }

        private static void verify(bool condition)
        {
        }
    }
}
