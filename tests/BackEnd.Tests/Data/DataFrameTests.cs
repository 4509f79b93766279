using Apache.Arrow;
using Apache.Arrow.Types;
using GarnoZo;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// GarnoZo's data-frame reader, which the Liberator dataset loader and push notifier (com.dallezo) turn Arrow record
    /// batches into cell grids and field values with.
    /// </summary>
    public class DataFrameTests
    {
        [Fact]
        public void RecordBatchBecomesGridUnderItsHeaderRow()
        {
            var batch = new RecordBatch.Builder()
                .Append("px", false, c => c.Double(x => x.AppendRange(new[] { 1.5, double.NaN })))
                .Append("ok", false, c => c.Boolean(x => x.AppendRange(new[] { true, false })))
                .Build();

            var grid = DataFrameUtils.RecordBatchToArray(batch);
            Assert.Equal(new object[,] { { "px", "ok" }, { 1.5, true }, { null, false } }, grid);

            Assert.Equal(true, DataFrameUtils.GetValue(batch.Column(1), ArrowTypeId.Boolean, 0));
            Assert.Equal(1.5, DataFrameUtils.GetValue(batch.Column(0), ArrowTypeId.Double, 0));
        }
    }
}
