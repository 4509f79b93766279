/*
 * Delegate for ITimer Elapsed events, carrying the sender and tick details.
 */
using System;

namespace DORLABEX.Common.Processors
{
    public delegate void ElapsedEventHandler(Object sender, IElapsedEventArgs e);
}
