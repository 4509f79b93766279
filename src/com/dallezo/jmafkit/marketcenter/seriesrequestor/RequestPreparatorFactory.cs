/*
 * Keeps one shared registry that maps a factory type to a rule-driven factory, and uses it to hand
 * out request preparators. AppendPropertyRule parses a JSON rule, builds a
 * DefaultRequestPreparatorFactory from it, and stores it under the rule's id. When a preparator is
 * requested, that factory asks each of its matchers whether the given params fit. It then uses the
 * builder of the first matcher that fits, or its default builder if none does. Builders create a
 * new preparator on every call, so no preparator is shared between callers. Until a rule has been
 * added, CreateFlexRequestPreparator bypasses the registry entirely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public partial class RequestPreparatorFactory
    {
        /// <summary>
        /// Picks a request preparator by running configured matcher rules, and falls back to the
        /// default builder when no rule matches.
        /// </summary>
        protected internal static readonly RenviRio.Logger sLogger = RenviRio.LoggerFactory.GetLogger(typeof(RequestPreparatorFactory));
        //-----------------------------------------------------------------
        private readonly IDictionary<FactoryType, IRequestPreparatorFactory> myRequestPreparatorFactories;
        //-----------------------------------------------------------------
        private RequestPreparatorFactory ()
        {
            // The registry starts empty, so the fallback in CreateFlexRequestPreparator applies
            // until AppendPropertyRule succeeds at least once.
            myRequestPreparatorFactories = new Dictionary <FactoryType, IRequestPreparatorFactory> ();
        }
        //-----------------------------------------------------------------
        private class MyHolder
        {
            /// <summary>
            /// The single instance lives in a static readonly field of a nested class, so the
            /// runtime creates it once and Instance always returns that same object.
            /// </summary>
            internal static readonly RequestPreparatorFactory myInstance = new RequestPreparatorFactory();
        }
        //-----------------------------------------------------------------
        public static RequestPreparatorFactory Instance => MyHolder.myInstance;
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        // Factory Methods
        //-----------------------------------------------------------------
        public virtual void AppendPropertyRule ( string configurationRules )
        {
            // The raw rule text is logged before any parsing, so even rules that later fail can be
            // seen in the debug log.
            if ( sLogger.DebugEnabled ) sLogger.debug ( "RequestPreparatorFactory.appendPropertyRule() -> rule: " + configurationRules);

            // A blank rule is ignored. A rule that fails to parse is written to the console and
            // leaves the factories as they were.
            if ( string.IsNullOrWhiteSpace ( configurationRules ) ) return;

            try
            {
                // A rule is expected to be a JSON object, for example
                // {"id":"flex","defaultBuilderId":"FlexRequestPreparatorBuilder","requestPreparatorsBuilder":[{"matcher":{"id":"FlexGroupBasedMatcher","flexGroupRules":["G1"],"aggregations":["Daily"]},"builderId":"FlexForwardRequestPreparatorBuilder"}]}.
                Dictionary < string, object > ruleJson = fastJSON.JSON.Instance.Parse ( configurationRules ) as Dictionary<string, object>;

                // Enum.Parse is case-sensitive in this overload, so "id" must be exactly "flex".
                // Any other text throws, and the catch below discards the rule.
                FactoryType factType = (FactoryType) Enum.Parse ( typeof ( FactoryType ), JSONUtility.GetString ( ruleJson, "id", null ) );
                // The whole factory, including every matcher and the default builder, is built
                // before anything is stored, so a rule that fails here never replaces an existing
                // factory.
                IRequestPreparatorFactory exFact = CreateFactory ( factType, ruleJson );

                // A later rule with the same id replaces the earlier factory.
                myRequestPreparatorFactories [ factType ] = exFact;
            }
            catch ( Exception e )
            {
                // Errors go to the console rather than to sLogger, so they appear whether or not
                // debug logging is on.
                Console.WriteLine ( e.ToString () );
                Console.Write ( e.StackTrace );
            }
        }
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------



        //-----------------------------------------------------------------
        // Creational Methods...
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        private IRequestPreparatorMatcher CreateMatcher ( Dictionary<string, object> matcher )
        {
            // The matcher id is compared case-insensitively with the invariant culture, so
            // "flexgroupbasedmatcher" also selects FlexGroupBasedMatcher.
            string matcherType = JSONUtility.GetString ( matcher, "id", null );

            //------------------------------
            if ( "FlexGroupBasedMatcher".Equals ( matcherType, StringComparison.InvariantCultureIgnoreCase ) )
            {
                // "flexGroupRules" lists the flex group names to accept, and "aggregations" lists
                // aggregation long names. A match needs one of each, as checked in TryMatch.
                return new FlexGroupBasedMatcher (
                    JSONUtility.GetJSONArray ( matcher, "flexGroupRules" ),
                    JSONUtility.GetJSONArray ( matcher, "aggregations" ) );
            }

            // Unknown matcher ids throw. The factory constructor catches this and skips that one
            // entry.
            throw new Exception ( "Object matcher with ID: " + matcherType + " does not exist!!!" );
        }
        //-----------------------------------------------------------------
        private IRequestPreparatorBuilder CreateBuilder ( string builderId )
        {
            // Builder ids are compared ignoring case under the current culture, unlike matcher
            // ids, which use the invariant culture.
            if ( "FlexForwardRequestPreparatorBuilder".Equals ( builderId, StringComparison.CurrentCultureIgnoreCase ) )
            {
                // Each builder returned here is a new object that produces a new preparator on
                // every CreatePreparator call.
                return new FlexForwardRequestPreparatorBuilder ();
            }
            else if ( "FlexRequestPreparatorBuilder".Equals ( builderId, StringComparison.CurrentCultureIgnoreCase ) )
            {
                return new FlexRequestPreparatorBuilder ();
            }
            else if ( "DataAggregatorRequestPreparatorBuilder".Equals ( builderId, StringComparison.CurrentCultureIgnoreCase ) )
            {
                return new DataAggregatorRequestPreparatorBuilder ();
            }
            // An unknown default builder id throws out of the factory constructor, and
            // AppendPropertyRule then drops the whole rule.
            throw new Exception ( "Object builder with ID: " + builderId + " does not exist!!!" );
        }
        //-----------------------------------------------------------------
        private IRequestPreparatorFactory CreateFactory(FactoryType factoryType, Dictionary<string, object> factoryConfig)
        {
            // FactoryType.flex is the only type that has a factory; any other value reaches the
            // throw below, which AppendPropertyRule catches.
            if(factoryType == FactoryType.flex)
            {
                return new DefaultRequestPreparatorFactory(this, factoryConfig);
            }
            throw new Exception("Object request preparer factory with ID: " + factoryType + " does not exist!!!");
        }
        //-----------------------------------------------------------------
        public virtual IRequestPreparator CreateRequestPreparator(FactoryType factoryType, IRequestPrepParams @params)
        {
            // This throws KeyNotFoundException if no rule has registered the requested factory
            // type.
            var fact = myRequestPreparatorFactories[factoryType];
            // MatchForBuilder never returns null. It returns either a matched builder or the
            // default builder, and CreateBuilder throws instead of returning null.
            var builder = fact.MatchForBuilder(@params);
            // No preparator is cached, so two calls with equal params get two separate instances.
            return builder.CreatePreparator();
        }

        //-----------------------------------------------------------------
        public virtual DefaultRequestPreparator<IDictionary<string, string>> CreateFlexRequestPreparator(IRequestPrepParams @params)
        {
            // With no rules loaded, a plain FlexRequestPreparator is always used.
            if(myRequestPreparatorFactories.Count == 0)
            {
                // This path ignores the params, so every request gets a plain
                // FlexRequestPreparator regardless of flex name or aggregation.
                return new FlexRequestPreparator();
            }

            // This cast fails when the matched builder returns a preparator that is not of this
            // type.
            return (DefaultRequestPreparator<IDictionary<string, string>>) CreateRequestPreparator(FactoryType.flex, @params);
        }
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        private enum RequestType
        {
            FlexRequestPreparator,
            FlexForwardRequestPreparator
        }
        //-----------------------------------------------------------------
        public enum FactoryType
        {
            /// <summary>
            /// This is the only value, so a rule's "id" can only parse to flex.
            /// </summary>
            flex
        }

        //-----------------------------------------------------------------
        // Builders
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        private interface IRequestPreparatorBuilder
        {
            /// <summary>
            /// Implementations shown here return a new preparator each time.
            /// </summary>
            IRequestPreparator CreatePreparator();
        }

        //-----------------------------------------------------------------
        private class FlexForwardRequestPreparatorBuilder : IRequestPreparatorBuilder
        {
            public IRequestPreparator CreatePreparator()
            {
                // Each preparator gets the current UTC time at the moment it is created.
                return new FlexForwardRequestPreparator(new FlexRequestPreparator(), DateTime.UtcNow);
            }
        }
        //-----------------------------------------------------------------
        private class FlexRequestPreparatorBuilder : IRequestPreparatorBuilder
        {
            public IRequestPreparator CreatePreparator()
            {
                return new FlexRequestPreparator();
            }
        }
        //-----------------------------------------------------------------
        private class DataAggregatorRequestPreparatorBuilder : IRequestPreparatorBuilder
        {
            /// <summary>
            /// Picked when a rule's builderId is "DataAggregatorRequestPreparatorBuilder".
            /// </summary>
            public IRequestPreparator CreatePreparator()
            {
                return new DataAggregatorRequestPreparator();
            }
        }





        //-----------------------------------------------------------------
        // Matchers
        //-----------------------------------------------------------------
        private interface IRequestPreparatorMatcher
        {
            //-----------------------------------------------------------------
            bool TryMatch(IRequestPrepParams @params);
        }
        //-----------------------------------------------------------------
        /// <summary>
        /// What a matcher looks at to pick a request preparator (see FlexRequestPrepParams).
        /// </summary>
        public interface IRequestPrepParams
        {
        }
        //-----------------------------------------------------------------
        public abstract class DefaultRequestPrepParams : IRequestPrepParams
        {
            /// <summary>
            /// This is the aggregation that FlexGroupBasedMatcher looks up in its supported set.
            /// </summary>
            public readonly Aggregation myAggregation;

            //-----------------------------------------------------------------
            protected internal DefaultRequestPrepParams ( Aggregation agg )
            {
                myAggregation = agg;
            }
        }
        //-----------------------------------------------------------------
        private class FlexGroupBasedMatcher : IRequestPreparatorMatcher
        {
            /// <summary>
            /// The default string comparer is ordinal and case-sensitive, so flex names must match
            /// exactly, including case.
            /// </summary>
            internal readonly HashSet<string> myFlexNames;
            internal readonly HashSet<Aggregation> mySupportedAggregations;
            //-----------------------------------------------------------------
            public FlexGroupBasedMatcher ( ArrayList flexNamesArray, ArrayList aggregations )
            {
                // Each array element is turned into a string with ToString. Repeated names
                // collapse into one entry of the set.
                myFlexNames = new HashSet<string> ();
                for ( int i = 0; i < flexNamesArray.Count; i++ )
                {
                    myFlexNames.Add ( flexNamesArray [ i ].ToString () );
                }

                mySupportedAggregations = new HashSet<Aggregation>();
                for(int i = 0; i < aggregations.Count; i++)
                {
                    try
                    {
                        // A name FromLongName rejects is logged and skipped. If no names are
                        // accepted, this matcher never matches.
                        mySupportedAggregations.Add(Aggregation.FromLongName(aggregations[i].ToString()));
                    }
                    catch(Exception e)
                    {
                        // Only the rejected aggregation is dropped. The names accepted before and
                        // after it stay in the set.
                        Console.WriteLine(e.ToString());
                        Console.Write(e.StackTrace);
                    }
                }
            }
            //-----------------------------------------------------------------
            public virtual bool TryMatch ( IRequestPrepParams @params )
            {
                // This expects FlexRequestPrepParams. Any other params type throws here.
                FlexRequestPrepParams flexParams = (FlexRequestPrepParams) @params;

                // myValue is the flex name taken from the request params, and it is compared
                // against the names listed in flexGroupRules.
                bool ret = myFlexNames.Contains ( flexParams.myValue );
                // A match needs both the flex name and the aggregation to be listed.
                ret &= mySupportedAggregations.Contains ( flexParams.myAggregation );
                return ret;
            }
        }
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public class FlexRequestPrepParams : DefaultRequestPrepParams
        {
            /// <summary>
            /// This is the flex group name that FlexGroupBasedMatcher compares with its
            /// flexGroupRules set.
            /// </summary>
            public readonly string myValue;
            public FlexRequestPrepParams ( string value, Aggregation agg ) : base ( agg )
            {
                myValue = value;
            }
        }
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------


        //-----------------------------------------------------------------
        // Factories
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        interface IRequestPreparatorFactory
        {
            /// <summary>
            /// Returns the builder to use for the given params. The default implementation falls
            /// back to its default builder, so it does not return null.
            /// </summary>
            IRequestPreparatorBuilder MatchForBuilder(IRequestPrepParams @params);
        }
        private class DefaultRequestPreparatorFactory : RequestPreparatorFactory.IRequestPreparatorFactory
        {
            /// <summary>
            /// The outer factory is needed only in the constructor, to reach its private
            /// CreateMatcher and CreateBuilder methods.
            /// </summary>
            private readonly RequestPreparatorFactory outerInstance;
            /// <summary>
            /// FlexGroupBasedMatcher does not override Equals, so matchers are keyed by reference
            /// and two rules with identical matcher JSON both stay in the dictionary.
            /// </summary>
            internal readonly Dictionary<RequestPreparatorFactory.IRequestPreparatorMatcher, RequestPreparatorFactory.IRequestPreparatorBuilder> myBuilders;
            internal readonly RequestPreparatorFactory.IRequestPreparatorBuilder myDefaultBuilder;

            public DefaultRequestPreparatorFactory(RequestPreparatorFactory outerInstance, Dictionary<string, object> factoryConfig)
            {
                this.outerInstance = outerInstance;
                myBuilders = new Dictionary<IRequestPreparatorMatcher, IRequestPreparatorBuilder>();
                //-----------------------------------------------------------------
                ArrayList preparersArray = JSONUtility.GetJSONArray ( factoryConfig, "requestPreparatorsBuilder" );
                // Entries are processed one at a time inside the loop, so a bad entry costs only
                // itself and the rest are still registered.
                for(int i = 0; i < preparersArray.Count; i++)
                {
                    Dictionary<string, object> prepCfg = preparersArray[i] as Dictionary<string, object>;
                    try
                    {
                        // An entry with a bad matcher or builder is skipped. The error goes to the
                        // debug log only.
                        myBuilders[outerInstance.CreateMatcher(JSONUtility.GetJSONObject(prepCfg, "matcher"))] = outerInstance.CreateBuilder(JSONUtility.GetString(prepCfg, "builderId", null));
                    }
                    catch(Exception e)
                    {
                        if (RequestPreparatorFactory.sLogger.DebugEnabled)
                        {
                            RequestPreparatorFactory.sLogger.debug("RequestPreparatorFactory.appendPropertyRule() -> " + e.Message);
                        }
                    }
                }

                // The default builder is created after the matcher entries. For example, with
                // "FlexRequestPreparatorBuilder" here, any params no matcher accepts get a plain
                // FlexRequestPreparator.
                myDefaultBuilder = outerInstance.CreateBuilder(JSONUtility.GetString(factoryConfig, "defaultBuilderId", null));
            }
            public RequestPreparatorFactory.IRequestPreparatorBuilder MatchForBuilder(RequestPreparatorFactory.IRequestPrepParams @params)
            {
                // Matchers are kept as keys in a Dictionary, so when several rules match, which
                // one wins is not defined by insertion order.
                var matchedBuilder = myBuilders.Keys.Where(m => m.TryMatch(@params)).FirstOrDefault();
                // FirstOrDefault stops at the first matcher whose TryMatch returns true and yields
                // null when none does. A TryMatch that throws, such as on non-flex params, ends
                // the call.
                if(matchedBuilder == null)
                {
                    return myDefaultBuilder;
                }

                // The builder is looked up by the same matcher reference that matched, so it is
                // always present in the dictionary.
                return myBuilders[matchedBuilder];
            }
        }
        //-----------------------------------------------------------------
    }
}
