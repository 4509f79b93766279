/*
 * Keeps one shared map, per exchange name, of additional settings parsed from a JSON string.
 * Initialize registers one reader per config key on the shared instance. LoadConfiguration expects
 * a JSON object whose keys are exchange names and whose values are objects of config keys. It
 * hands each config key's object to the reader registered for that key and stores the result under
 * the exchange and key. The typed accessors look up a setting by exchange and key, and return the
 * config type's defaultConfig when either is missing. Readers must be registered before
 * LoadConfiguration runs, because a key with no reader is only logged and skipped.
 */
using CommonUtility;
using RenviRio;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.exchangesconfig
{

	public partial class FlexExchangesAdditionalConfiguration
	{
		/// <summary>
		/// Holds the one shared instance that Instance returns; the private constructor leaves no
		/// other way to build one.
		/// </summary>
		private class MyHolder
		{
			public static FlexExchangesAdditionalConfiguration sInstance = new FlexExchangesAdditionalConfiguration();
		}

		/// <summary>
		/// One exchange's parsed setting for one config key; each reader's Parse gives its own config type.
		/// </summary>
		public interface IConfigObject
		{
		}

		public interface IConfigReader
		{

			string ConfigKey { get; }

			/// <summary>
			/// Gets the JSON object stored under ConfigKey for one exchange; any exception it
			/// throws is caught and logged by LoadConfiguration, and that key is left as it was.
			/// </summary>
			IConfigObject Parse(Dictionary<string,object> configJsonObj);
		}


		/// <summary>
		/// Keyed by each reader's ConfigKey; LoadConfiguration looks readers up by the config key
		/// found in the JSON.
		/// </summary>
		private readonly Dictionary<string, IConfigReader> myConfigParsers;

		/// <summary>
		/// Exchange name to config key to parsed object; it is never cleared, so repeated loads add
		/// to it or overwrite single entries.
		/// </summary>
		private readonly Dictionary<string,Dictionary<string, IConfigObject>> myConfigObjets;

		private FlexExchangesAdditionalConfiguration()
		{
			myConfigParsers = new Dictionary<string, IConfigReader>();
			myConfigObjets = new Dictionary<string, Dictionary<string, IConfigObject>>();
		}

		public static FlexExchangesAdditionalConfiguration Instance
		{
			get
			{
				return MyHolder.sInstance;
			}
		}

		/// <summary>
		/// Registers the readers on the shared Instance and returns this, so it can be chained from
		/// Instance.
		/// </summary>
		public virtual FlexExchangesAdditionalConfiguration Initialize()
		{
			Instance.AppendReader(new WeeklyBarDayReader());
			Instance.AppendReader(new MultiFieldRequestReader());
			Instance.AppendReader(new RequestSizeReader());
			Instance.AppendReader(new RealTimeUpdateSpecificReader());
			Instance.AppendReader(new TimeSeriesFactoryReader());
			Instance.AppendReader(new HistoryRecordFactoryReader());
			return this;
		}

		protected internal virtual void AppendReader(IConfigReader reader)
		{
			// Assigning through the indexer means a second reader with the same key replaces the
			// first.
			myConfigParsers[reader.ConfigKey] = reader;
		}

		private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(FlexExchangesAdditionalConfiguration));

		public virtual void LoadConfiguration(string config)
		{
			if (sLogger.DebugEnabled)
			{
				sLogger.debug("FlexExchangesAdditionalConfiguration.loadConfiguration() -> config: " + config);
			}
			try
			{
				if (string.IsNullOrEmpty(config))
				{
					return;
				}
				// If the top-level JSON is not an object, the cast gives null and reading Keys
				// throws; the outer catch then logs "not parsed".
				Dictionary<string, object> jsonData = fastJSON.JSON.Instance.Parse(config) as Dictionary<string, object>;
				foreach (string exchangeName in jsonData.Keys)
				{
					 string exchNameCloseOver = exchangeName;
					// A non-object value for an exchange gives null here too, and the resulting
					// exception ends the whole load; entries already stored stay.
					Dictionary<string, object> exchangeAdditionalConfiguration = jsonData[exchangeName] as Dictionary<string, object>;
					foreach (string configKey in exchangeAdditionalConfiguration.Keys)
					{
						IConfigReader reader = CommonUtility.DictionaryUtility.SafeGet(myConfigParsers, configKey);
						if (reader == null)
						{
							sLogger.warn("FlexExchangesAdditionalConfiguration.loadConfiguration() -> configuration " + configKey+ " does not have config reader defined for exchange "+ exchNameCloseOver+".");
						}
						else
						{
							try
							{
								IConfigObject parse = reader.Parse(CommonUtility.JSONUtility.GetJSONObject(exchangeAdditionalConfiguration, configKey));
								// Stored only after Parse succeeds, so a failed parse keeps any
								// value from an earlier load.
								CommonUtility.DictionaryUtility.ComputeIfAbsent(myConfigObjets, exchNameCloseOver)[configKey] = parse;
							}
							catch (Exception)
							{
								sLogger.warn("FlexExchangesAdditionalConfiguration.loadConfiguration() -> configuration " + configKey+ " not properly parsed for exchange "+ exchNameCloseOver+".");
							}
						}
					}
				}
			}
			catch (Exception)
			{
				sLogger.warn("FlexExchangesAdditionalConfiguration.loadConfiguration() -> configuration not parsed");
			}
		}

		/// <summary>
		/// Two-level lookup with a fallback. For example, if exchange "X" loaded only
		/// "requestSize", then MultiFieldRequest("X") finds the exchange but not the key, and gets
		/// MultiFieldRequestConfig.defaultConfig.
		/// </summary>
		private IConfigObject Resolve(string exchangeName, string configKey, IConfigObject defaultConfig)
		{
			Dictionary<string, IConfigObject> exchangeConfigObjects = CommonUtility.DictionaryUtility.SafeGet(myConfigObjets, exchangeName);
			if (exchangeConfigObjects == null)
			{
				return defaultConfig;
			}
			return CommonUtility.DictionaryUtility.SafeGet(exchangeConfigObjects, configKey, defaultConfig);
		}

		public virtual WeeklyBarDayConfig WeeklyBarDay(string exchangeName)
		{
			// The cast holds only while the reader for this key returns this type; any other type
			// throws InvalidCastException here.
			return (WeeklyBarDayConfig) Resolve(exchangeName, WeeklyBarDayConfig.ToConfigKey(), WeeklyBarDayConfig.defaultConfig);
		}

		public virtual MultiFieldRequestConfig MultiFieldRequest(string exchangeName)
		{
			return (MultiFieldRequestConfig) Resolve(exchangeName, MultiFieldRequestConfig.ToConfigKey(), MultiFieldRequestConfig.defaultConfig);
		}

		public virtual RequestSizeConfig RequestSize(string exchangeName)
		{
			return (RequestSizeConfig) Resolve(exchangeName, RequestSizeConfig.ToConfigKey(), RequestSizeConfig.defaultConfig);
		}

		public virtual RealTimeUpdateSpecificConfig RealTimeUpdate(string exchangeName)
		{
			return (RealTimeUpdateSpecificConfig) Resolve(exchangeName, RealTimeUpdateSpecificConfig.ToConfigKey(), RealTimeUpdateSpecificConfig.defaultConfig);
		}

		public virtual TimeSeriesFactoryConfig TimeSeriesFactory(string exchangeName)
		{
			return (TimeSeriesFactoryConfig) Resolve(exchangeName, TimeSeriesFactoryConfig.ToConfigKey(), TimeSeriesFactoryConfig.defaultConfig);
		}

		public virtual HistoryRecordFactoryConfig HistoryRecordFactory(string exchangeName)
		{
			return (HistoryRecordFactoryConfig) Resolve(exchangeName, HistoryRecordFactoryConfig.ToConfigKey(), HistoryRecordFactoryConfig.defaultConfig);
		}
	}

}
