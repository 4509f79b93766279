using System.IO;
using CU.Core.Exp;
using CU.Core.Test;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>Saved test cases and the service results their rules read.</summary>
    public class TestCaseTests
    {
        [Fact]
        public void LoadRqReadsOnlyTheNamedServicesRequests()
        {
            var oldDir = TestFile.DirName;
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try
            {
                TestFile.DirName = dir;
                foreach (var svc in new[] { "Quote", "Chain" })
                {
                    var rq = TestCaseRecord.Construct(svc, "0001");
                    rq.RqStr = svc + " IBM";
                    Assert.True(rq.WriteToFile());
                }

                var list = new TestCaseRecordList();
                Assert.True(list.LoadRq("Quote"));
                Assert.Equal(1, list.Count);
                Assert.Equal("Quote IBM", list[0].RqStr);
            }
            finally
            {
                TestFile.DirName = oldDir;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RuleReadsAScalarResultAsItsValue()
        {
            var result = new ExpFunctionFactory_SvcResult(null) { ResultScalar = 42.5 };
            Assert.Equal(42.5, result.Value());
        }
    }
}
