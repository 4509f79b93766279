/*
 * Holds fixed names, executable file names, links and message formats as constants, plus one
 * property that builds a timestamped restart message format each time it is read.
 */
using System;

namespace DradaVo
{
    public static class Constants
    {

        public const string RTD_SERVER = "ICE.XL";
        public const string RTD_SERVER_FSXL = "FSXL";
        public const string RTD_SERVER_ESRTD = "ESRTD";
        public const string BUS = "ICEXL.DradaVo.BUS";
        public const string BUS_URL = "WeldeFen.exe";
        public const string FS_PUBLISHER_URL = "WeldeFen.exe";
        public const string RTD_ARGS_SHF_NAME = "RTD_ARGS";
        public const string CS_RTD_ARGS_SHF_NAME = "CS_RTD_ARGS";
        public const string XL_SETTINGS_NAME = "XLSettings";

        public const int XL_NA_CODE = -2146826246;

        public static string PUBLISHER_RESTART_MESSAGE_HEADER_FORMAT
        {
            // Built on every get, so the prefix shows the current local time to the millisecond,
            // such as "14:05:09:123| ", followed by the format below with its {0} slot still open.
            get { return DateTime.Now.ToString("HH:mm:ss:fff") + "| " + PUBLISHER_RESTART_MESSAGE_FORMAT; }
        }
        public const string PUBLISHER_RESTART_MESSAGE_FORMAT = "Publisher will restart. Reason: {0}.";
        public const string TEMPLATES_URL = "https://www.marketdata.example/market-data/desktop-tools/excel-addin-templates";
        public const string TRAINING_VIDEOS_URL = "https://www.marketdata.example/data-and-analytics/training-resources";
    }
}
