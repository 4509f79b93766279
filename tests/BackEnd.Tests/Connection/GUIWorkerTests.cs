using DradaVo.ConnectionManager;
using Xunit;

namespace BackEnd.Tests.Connection
{
    /// <summary>DradaVo.ConnectionManager's GUIWorker, which runs queued actions on the thread that created it.</summary>
    public class GUIWorkerTests
    {
        [Fact]
        public void ExecuteSyncOnTheCreatingThreadRunsAtOnceBeforeAnyTick()
        {
            using (var worker = new GUIWorker())
            {
                var ran = false;
                Assert.True(worker.IsPostingThread);
                Assert.True(worker.ExecuteSync(() => ran = true, 500, null));
                Assert.True(ran);
            }
        }
    }
}
