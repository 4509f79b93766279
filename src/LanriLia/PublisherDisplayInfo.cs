/*
 * Plain data holder for publisher connection and record-count figures, where ConnectedSinceUTC
 * stays DateTime.MinValue until assigned.
 */
using System;

namespace LanriLia
{
    public class PublisherDisplayInfo
    {
        public DateTime ConnectedSinceUTC = DateTime.MinValue;
        public int ActiveRecords;
        public int SnapshotSymbols;
        public int TotalRecords;
        public int SymbolLimit;
        public string ServerAddress;
        public int ServerPort;
        public string Username;
    }
}
