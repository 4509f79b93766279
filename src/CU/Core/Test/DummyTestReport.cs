/*
 * Supplies a fixed sample ITestReport. Each instance gets a numbered name from a counter shared by
 * all instances, a run window that ends at construction and starts 100 seconds earlier, and
 * constant counts.
 */
using System;
using System.Collections.Generic;

namespace CU.Core.Test
{
  public class DummyTestReport : ITestReport
  {
    #region ITestReport
    public string Name { get; private set; }
    public string Text { get; private set; }
    public DateTime UtcStartTime { get; private set; }
    public DateTime LocalStartTime { get; private set; }
    public DateTime UtcEndTime { get; private set; }
    public DateTime LocalEndTime { get; private set; }
    /// <summary>
    /// Uses the UTC times, so this is about 100 seconds. DateTime.UtcNow is read twice in the
    /// constructor, so it can be slightly more.
    /// </summary>
    public TimeSpan Duration { get { return UtcEndTime - UtcStartTime; } }
    /// <summary>
    /// The counts are constants and do not depend on TestCases; 300 + 40 + 40 + 20 add up to this
    /// total of 400.
    /// </summary>
    public int TotalCount { get { return 400; } }
    public int SuccessCount { get { return 300; } }
    public int FailedCount { get { return 40; } }
    public int FBECount { get { return 40; } }
    public int NotRunCount { get { return 20; } }
    public IList<ITestCaseRecord> TestCases { get; private set;}

    #endregion

    public DummyTestReport()
    {
      // The prefix increment makes the first instance "TestReport 1", the second "TestReport 2",
      // and so on.
      Name = string.Format("TestReport {0}", ++ourNameCounter);
      Text = "MultiLine Report Text\nBlaBla\nTrucTruc";
      UtcStartTime = DateTime.UtcNow.AddSeconds(-100);
      LocalStartTime = UtcStartTime.ToLocalTime();
      UtcEndTime = DateTime.UtcNow;
      LocalEndTime = UtcEndTime.ToLocalTime();

    }

    /// <summary>
    /// Static, so names keep rising across all instances in creation order.
    /// </summary>
    private static int ourNameCounter;
  }
}
