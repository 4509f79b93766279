namespace DORLABEX.Base
{   using CU.ShMem;
    using System.Runtime.CompilerServices;
    /// <summary>
    /// Параметры служб XLS/IPA для получения минимальной даты.
    /// </summary>
    public class XLIPAMinDateParams : TFlatRecordT<XLIPAMinDateParamsView>
    {   /// <summary>
        /// Конструктор.
        /// </summary>
        public XLIPAMinDateParams()
            : base(118)
        {   AutoInit();
        }//XLIPAMinDateParams
        /// <summary>Возвращает представление записи</summary>
        /// <param name="flatHandle">Дескриптор записи</param>
        /// <returns>Представление записи</returns>
        public override XLIPAMinDateParamsView ConstructView(FlatHandle flatHandle)
        {   return new XLIPAMinDateParamsView(flatHandle);
        }
        /// <summary>Возвращает представление записи</summary>
        /// <returns>Представление записи</returns>
        public override XLIPAMinDateParamsView GetView()
        {   return new XLIPAMinDateParamsView(GetHandle());
        }
    }//XLIPAMinDateParams                                                                                                                                                  

    /// <summary>
    /// Represents type XLIPAMinDateParams view for accessing to record fields.
    /// </summary>
    public struct XLIPAMinDateParamsView
    {   private FlatHandle myHandle;
        /// <summary>
        /// One record instance shared by every view of this type, so creating a view does not build
        /// a new record.
        /// </summary>
        private static readonly XLIPAMinDateParams ourRecord;

        /// <summary>
        /// Runs once, before the first view is constructed, so the shared record is built with type
        /// number 118 and AutoInit has run before any view can use it.
        /// </summary>
        static XLIPAMinDateParamsView()
        {   ourRecord = new XLIPAMinDateParams();
        }
        /// <summary>Конструктор.</summary>
        /// <param name="flatHandle">Дескриптор записи</param>
        public XLIPAMinDateParamsView(FlatHandle flatHandle)
        {   myHandle = flatHandle;
        }
    }//XLIPAMinDateParamsView

}//namespace DL.Base
