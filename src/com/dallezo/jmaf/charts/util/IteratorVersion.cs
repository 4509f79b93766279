namespace com.dallezo.jmaf.charts.util {

    /// <summary>
    /// A version shared by a series and its iterators; it goes up when the series' bars are rebuilt,
    /// so an iterator imbued with an older value knows it is stale.
    /// </summary>
    public class IteratorVersion {
        private int myVersion;

        public int IteratorVersionValue => myVersion;

        public void IncrementVersion() {
            myVersion++;
        }
    }
}
