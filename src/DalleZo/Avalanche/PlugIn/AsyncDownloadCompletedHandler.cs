/*
 * Declares the callback that receives a finished download as a Stream.
 */
using System.IO;

using CommonUtility;


namespace DalleZo.Avalanche.PlugIn
{
  public delegate void AsyncDownloadCompletedHandler(Stream stream);
}
