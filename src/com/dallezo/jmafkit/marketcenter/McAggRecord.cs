/*
 * Live record for an aggregated symbol. The raw symbol is parsed into a DataAggregatorSymbol, and
 * a server symbol is derived from it. The server symbol is used in subscribe packets, in
 * unsubscribe handling and for matching incoming symbols. The display name, description and SYMBOL
 * field come from the parsed symbol's alias and description when parsing succeeds. LAST is
 * answered from the "Flow Sum" field.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.util;
using LanriLia.NetworkDataHandlers;
using System.IO;
using LanriLia.IOHelpers;
using com.dallezo.jmaf.dataaggregator;
using com.dallezo.jmaf;
namespace com.dallezo.jmafkit.marketcenter
{
    public class McAggRecord : McActiveRecord
    {
        #region private fields
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McAggRecord));

        /// <summary>
        /// Simple default field for record sorting.
        /// </summary>
        public static readonly ActiveField ourDefaultField = StandardActiveFields.GetActiveFieldForName("Flow Sum");
        #endregion private fields
        #region protected fields
        /// <summary>
        /// Returned by SymbolName in place of the base name, and compared exactly, case included,
        /// in isMySymbol.
        /// </summary>
        protected internal string myServerSymbol = null;
        /// <summary>
        /// Can be null, and every reader in this class checks for null before using Alias, Query or
        /// SymbolDescription.
        /// </summary>
        protected internal DataAggregatorSymbol myAggSymbol = null;

        #endregion protected fields
        #region public interface Constructors

        /// <summary>
        /// Constructor to create the record using the given Session and for the specified symbol.
        /// </summary>
        /// <param name="session">The session to which the record belongs.</param>
        /// <param name="symbol">The symbol for the active record</param>
        /// <param name="recordMonitor">The monitor interface to notify the record updates.</param>
        public McAggRecord(McSession session, String symbol, ActiveRecordMonitor recordMonitor)
            : base(session, symbol, recordMonitor, false)
        {
            myAggSymbol = DataAggregatorSymbol.Create(symbol);
            myServerSymbol = DataAggregatorSymbolUtils.GenerateServerSymbol(symbol);
        }

        /// <summary>
        /// Leaves both aggregator fields null until InitRecord fills them.
        /// </summary>
        public McAggRecord()
        {
            
        }
        /// <summary>
        /// Both fields are assigned before base.InitRecord runs, so they are already set while it
        /// executes.
        /// </summary>
        protected internal override void InitRecord(McSession session, string symbol, ActiveRecordMonitor recordMonitor, bool supports52wFlags)
        {
            myAggSymbol = DataAggregatorSymbol.Create(symbol);
            myServerSymbol = DataAggregatorSymbolUtils.GenerateServerSymbol(symbol);
            base.InitRecord(session, symbol, recordMonitor, supports52wFlags);
        }


        public override String SymbolName
        {
            get
            {
                return myServerSymbol;
            }
        }


        /// <summary>
        /// Uses the alias for both name parts when the symbol parsed, otherwise the plain symbol
        /// name.
        /// </summary>
        protected internal override SimpleErgonomicName createErgonomicName()
        {
            if (myAggSymbol != null)
            {
                return new SimpleErgonomicName(myAggSymbol.Alias, myAggSymbol.Alias, 0);
            }
            return new SimpleErgonomicName(mySymbolName, mySymbolName, 0);
        }
       
        /// <summary>
        /// Sends message code 8 and reports state 1 ("Downloading") to the monitor before any reply
        /// arrives. Nothing is sent when the symbol name is empty.
        /// </summary>
        protected internal override void SendSubscribeQuery()
        {
            if (!"".Equals(mySymbolName))
            {
                SetState(1, "Downloading");

                var packet = FormSubscribePacket(8);
                mySession.SendPacketToServer (packet);
                myRecordMonitor.RecordStatusChanged(this, mySymbol, 1);

                logger.info("Sending SubscribeQuery for symbol " + mySymbolName);
            }
        }
        /// <summary>
        /// The packet is written in this order: message code byte, byte 1, server symbol as a
        /// byte-length string, Int16 option count, then for each option the key as a byte-length
        /// string and the value as an int-length string. A parsed symbol gives count 1 with
        /// FILTERQUERY. Otherwise the count is 0 and no option follows.
        /// </summary>
        protected internal virtual byte[] FormSubscribePacket(byte messageCode)
        {
            var memoryStream = new MemoryStream();
            var dataOutput = new NetworkBinaryWriter(memoryStream);
            try
            {
                dataOutput.Write(messageCode);
                dataOutput.Write((byte)1);
                IOHelpers.writeByteEncodedPascalString(dataOutput, myServerSymbol);

                /// make up symbol options
                var symOptions = new Dictionary<string, string>();
                // The query is wrapped in double quotes, for example a query of A>1 is sent as
                // "A>1". The option is left out when myAggSymbol is null.
                if (myAggSymbol != null)
                {
                    symOptions["FILTERQUERY"] = "\"" + myAggSymbol.Query + "\"";
                }

                /// write
                dataOutput.Write((Int16)symOptions.Count);
                foreach (System.Collections.Generic.KeyValuePair<string, string> keyValuePair in
                symOptions)
                {
                    IOHelpers.writeByteEncodedPascalString(dataOutput, keyValuePair.Key);
                    IOHelpers.writeIntEncodedPascalString(dataOutput, keyValuePair.Value);
                }

                // ToArray still returns the written bytes after the MemoryStream is closed.
                dataOutput.Close();
                return memoryStream.ToArray();
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// LAST is redirected so that the numeric last value is the Flow Sum field.
        /// </summary>
        public override double ReadDoubleField(ActiveField field)
        {
            if (field == StandardActiveFields.LAST)
            {
                return this.ReadDoubleField(ourDefaultField);
            }
            return base.ReadDoubleField(field);
        }

        /// <summary>
        /// Description and symbol come from the parsed symbol only when it exists. Otherwise they
        /// fall through to the base lookup, like any field other than LAST.
        /// </summary>
        public override Object ReadField(ActiveField field)
        {
            if (field == StandardActiveFields.DESCRIPTION && myAggSymbol != null)
            {
                return myAggSymbol.SymbolDescription;
            }
            if (field == StandardActiveFields.SYMBOL && myAggSymbol != null)
            {
                return myAggSymbol.Alias;
            }
            if (field == StandardActiveFields.LAST)
            {
                return this.ReadField(ourDefaultField);
            }
            return base.ReadField(field);
        }
        /// <summary>
        /// Uses code 17 and tells the session which server symbol was dropped, along with the
        /// delayed flag. The guard checks the server symbol, not mySymbolName.
        /// </summary>
        protected internal override void SendUnsubscribeQuery()
        {
            if (!"".Equals(myServerSymbol))
            {
                var packet = FormSubscribeUnsubscribePacket(17);
                mySession.SendPacketToServer(packet);
                mySession.OnQuoteUnsubscribe(myServerSymbol, myIsDelayed);
                logger.info("Sending UnsubscribeQuery for symbol " + mySymbolName);
            }
        }
        protected internal override bool isMySymbol(string symbol)
        {
            return symbol.Equals(myServerSymbol);
        }
        #endregion protected methods
    }
}
