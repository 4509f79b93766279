/*
 * Holds a read-only integer number, handing the requirement that it be zero or more to Param.Check
 * when constructed.
 */
using CommonUtility;

namespace  DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite
{
    public class ParameterNumber
    {
        public readonly int Number;

        public ParameterNumber (int n)
        {
            Param.Check (n >= 0);
            Number = n;
        }//ParameterNumber
    }//class
}//namespace
