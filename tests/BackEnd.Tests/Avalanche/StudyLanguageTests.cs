using System;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// DalleZo.Avalanche.TimeSeriesSuite's study language, parsed and compiled the way StudyChartDataSource builds a
    /// template's study code into a type.
    /// </summary>
    public class StudyLanguageTests
    {
        static Type Compile(string code)
        {
            AbstractSyntaxTree tree = StudyLanguageParser.ParseKnownClass(new ImprovedStringReader(code),
                new Identifier("MyStudyClass1", new DummySourceLocation()), ImprovedStringReader.ExtractLocation);
            StudyLanguageParser.TransformThis0(tree);
            return StudyLanguageCompiler.CompileToType(tree, AppDomain.CurrentDomain).ExtractType();
        }

        [Fact]
        public void StudyCodeCompilesToCallableFunctions()
        {
            Type study = Compile(
                "using System.Math\n" +
                "double Hyp(double a, double b) = Sqrt(a * a + b * b)\n" +
                "double Larger(double a, double b) = if a > b then a else b\n" +
                "int Sign(double a) = if a < 0 then -1 else 1\n");

            Assert.Equal(5.0, study.GetMethod("Hyp").Invoke(null, new object[] { 3.0, 4.0 }));
            Assert.Equal(7.5, study.GetMethod("Larger").Invoke(null, new object[] { 2.0, 7.5 }));
            Assert.Equal(-1, study.GetMethod("Sign").Invoke(null, new object[] { -0.5 }));

            Assert.ThrowsAny<StudyLanguageException>(() => Compile("double F(double a) = NoSuchFunction(a)\n"));
            Assert.ThrowsAny<StudyLanguageException>(() => Compile("double F(double a) = (a +\n"));
        }

        [Fact]
        public void FunctionBodyNamingAParameterlessFunctionCallsIt()
        {
            // "Two" stands for "Two()"; the normalizer replaces the body with the call.
            Type study = Compile(
                "double Two() = 2.0\n" +
                "double G() = Two\n");

            Assert.Equal(2.0, study.GetMethod("G").Invoke(null, new object[0]));
        }
    }
}
