/*
 * Creates and reports the active topic manager, both through RtdTopicManager_V6.
 */
using CU.ShMem;


namespace XL.Rtd
{
    class RtdTopicManager
    {
        public static IRtdTopicManager Construct() => new RtdTopicManager_V6();

        public static IRtdTopicManager ActiveManager => RtdTopicManager_V6.ActiveInstance;
    }
}
