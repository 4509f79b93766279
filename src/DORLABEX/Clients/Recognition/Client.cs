/*
 * Binds the generic client base to the recognition connector and adds extension methods that turn
 * a recognition field's system type into a flat storage byte. The quote field list response casts
 * that byte to FlatType, and both overloads give the same result for the same FieldType.
 */
using DORLABEX.Clients.Common;
using DORLABEX.Clients.Recognition.Requests;
using DORLABEX.Clients.Recognition.Responses;
using DORLABEX.ConnectionManager.Factory.Recognition;
using System.Runtime.CompilerServices;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Recognition.TimeSeries;
using DORLABEX.Recognition.Data;

namespace DORLABEX.Clients.Recognition {
    public class Client : Client<IRecognitionConnector> {
        public Client(IRecognitionConnector connector) : base(connector) {
        }
    }

    static class Extensions {
        public static byte ToFlatStorageID(this RecognitionTimeSeriesField field) {
            return FlatStorageID.FromSystemValueType(field.FieldType);
        }

        public static byte ToFlatStorageID(this RecognitionRecordField field) {
            return FlatStorageID.FromSystemValueType(field.FieldType);
        }

    }
}
