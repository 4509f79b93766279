/*
 * Declares delegate types used as callback signatures: void callbacks taking no, one or two
 * arguments, parameterless getters returning bool, int, double, string, font, colour or image
 * values, and event handlers that receive the raising object as their single argument.
 */
namespace DalleZo.Utility
{
	// define a series of generic delegate types...
	public delegate void SymbolNameMapperDelegate(string originalSymbolName, out bool isMapped, out string modifiedName);	


	public delegate void VoidFunction();
	public delegate void VoidFunctionObjectParam(object 	o);
	public delegate void VoidFunctionObjectParams(object 	o1, object 	o2);
	public delegate void VoidFunctionStringArray(string[] 					argv);
	public delegate void VoidFunctionString(string 							s);
	public delegate void VoidFunctionInt(int 								i);
	public delegate void VoidFunctionIntInt(int						 		i, int j);
	public delegate void VoidFunctionBool(bool			 		b);
	public delegate bool BoolFunction();
	public delegate int IntFunction();
	public delegate double DoubleFunction();
	public delegate string StringFunction();
	public delegate System.Drawing.Font FontFunction();
	public delegate System.Drawing.Color ColorFunction();
	public delegate System.Drawing.Image ImageFunction();
	public delegate void CleanCacheHandler();

	/// <summary>
	/// Signature of IDebugTextItem's TitleChanged and TextChanged events; the argument is the item
	/// whose title or text changed.
	/// </summary>
	public delegate void DebugTextItemDelegate(IDebugTextItem source);


	/// <summary>
	/// Each handler is passed the source object, so one handler can serve several downloader or
	/// checker instances.
	/// </summary>
	public delegate void HttpDownloaderEventHandler(HttpDownloader source);
	public delegate void LMTCheckerEventHandler(LastModifiedTimeChecker source);	
	public delegate void STHttpDownloaderEventHandler(SimpleTextHttpDownloader source);


	public delegate bool CanSwitchDelegate( );
}
