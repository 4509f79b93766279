/*
 * Ties the "historicRecordFactory" config key to a setting holding one class name. The reader
 * takes the "class" entry of an exchange's JSON object as text. The default, used when an exchange
 * has no such setting, holds null.
 */
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{
public class HistoryRecordFactoryConfig : FlexExchangesAdditionalConfiguration.IConfigObject
{
    public readonly string historyRecordFactoryClassName;
    protected internal HistoryRecordFactoryConfig(string historyRecordFactoryClassName)
    {
        this.historyRecordFactoryClassName = historyRecordFactoryClassName;
    }
    public static string ToConfigKey()
    {
        return "historicRecordFactory";
    }
    public static readonly HistoryRecordFactoryConfig defaultConfig = new HistoryRecordFactoryConfig(null);
}


public class HistoryRecordFactoryReader : FlexExchangesAdditionalConfiguration.IConfigReader
{
    public string ConfigKey
    {
        get
        {
            return HistoryRecordFactoryConfig.ToConfigKey();
        }
    }

    public FlexExchangesAdditionalConfiguration.IConfigObject Parse(Dictionary<string, object> configJsonObj)
    {
        // The ?. turns a null lookup result into a null name, as in defaultConfig; any other value
        // is turned into text with ToString.
        return new HistoryRecordFactoryConfig(CommonUtility.DictionaryUtility.SafeGet(configJsonObj, "class", null)?.ToString()) ;
    }
}

}
