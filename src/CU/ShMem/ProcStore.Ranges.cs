namespace CU.ShMem {

public partial class ProcStore {
    private partial struct Data {
        /// <summary>
        /// The name field: MaxProcNameLength bytes of UTF-8 after the ProcID.
        /// </summary>
        unsafe private static TRange<byte> getProcNameRange(Data* data) {
            return new TRange<byte>(&data->ProcNameBegin, (uint)MaxProcNameLength);
        }
        /// <summary>
        /// The rest of the record after the name.
        /// </summary>
        unsafe private static TRange<byte> getFillRange(Data* data) {
            return new TRange<byte>(&data->FillBegin, (uint)FillSize);
        }
    }
}

}
