/*
 * Kinds of folder a path can refer to: Default, Bin, Data and Log.
 */
namespace UI.Common.Data
{
    public enum FolderType { Default, Bin, Data, Log }
}
