using System;
using System.Windows.Forms;



namespace DalleZo.Utility
{
	/// <summary>
	/// ISymbolNameSegmentor - given a symbol name this method breakes it down into segments and returns
	/// the components in out paramters
	/// </summary>
	public interface ISymbolNameSegmenter
	{
		/// <summary>
		/// Returns false when the name cannot be split; the out values are then left to the
		/// implementation.
		/// </summary>
		bool ProcessSymbolName(
			string symbolName,
			out string root,
			out string bareRoot,
			out string callOrPut,
			out string strikeIntStr,
			out string monthString,
			out string yearString,
			out int monthInt,
			out int yearInt);
	}

	/// <summary>
	/// ISymbolCategoryProvider - classes may implement this interface to indicate
	/// that their symbol names can be allocated to categories
	/// </summary>
	public interface ISymbolCategoryProvider
	{
		string[] GetCategories();
	}


	/// <summary>
	/// IEasyXmlSymetricRW and IEasyXmlSymetricTarget define mechanism whereby target object can
	/// implement a single method, passing its data members to the RWValue() and RWNode()
	/// methods of the IEasyXmlSymetricRW object, by use of REFERENCE passing for all message paramaters
	/// </summary>
    public interface IEasyXmlSymetricRW
    {
        /// <summary>
        /// With ref parameters one method serves both reading and writing, since the implementation
        /// either fills or reads each value.
        /// </summary>
        void RWValue(
            ref string  nodeValue
            );

        void RWValue(
            ref int     nodeIntValue
            );

        void RWNode(
            string      nodeName,
            ref string  nodeValue
            );

        void RWNode(
            string      nodeName,
            ref int     nodeIntValue
            );

        void RWNode(
            string      nodeName,
            IEasyXmlTarget target
            );

        void RWNode(
            string              nodeName,
            IEasyXmlSymetricTarget  target
            );

		void RWAttribute(
			string		attrName,
			ref string	attrValue
			);


		void RWAttribute(
			string		attrName,
			ref int		attrIntValue
			);
	}


	public interface IEasyXmlSymetricTarget
	{
		/// <summary>
		/// The same member list is visited for both reading and writing, so the read and write
		/// order always match.
		/// </summary>
		void ReadOrWrite(IEasyXmlSymetricRW     rw);
	}

    /// <summary>
    /// IEasyXmlTarget defines methods for writing an IEasyXmlTarget to a slightly simplified XmlWriter,
    /// and reading it back from an XmlDocument
    /// </summary>
	public interface IEasyXmlTarget
    {
        void    Read(EasyXmlReader    rd);
        void    Write(EasyXmlWriter   wr);
    }

   		//_______________________________________________________________

	/// <summary>
	/// IDebugTextItem is an entity that maintains a block of debugging text,
	/// which may be printed to the LaunchLogger
	/// </summary>
	public interface  IDebugTextItem : IDisposable
	{
		/// <summary>
		/// Subscribers get the changed item itself and read the new Title or Text from it.
		/// </summary>
		string							Title{get;}
		string							Text{get;}
		event DebugTextItemDelegate		TitleChanged;
		event DebugTextItemDelegate		TextChanged;
	}

   		//_______________________________________________________________

	/// <summary>
	/// ISingleInstance solves the mutiple instance problem in .NET Forms.app where each instance
	/// adds controls to the notify bar - the main form **MUST** have access to the ISingleInstance
	/// reference and the **instance method** IsThereExistingInstance() MUST be called in when the
	/// app is starting and be seen to return false
	/// </summary>
	public interface  ISingleInstance
	{
		/// <summary>
		/// Instances that give the same name count as the same application.
		/// </summary>
		string				SingleInstanceName{get;}
		/// <summary>
		/// Called when this start-up is the duplicate and gives way to the running instance.
		/// </summary>
		void				SingleInstanceDiscardedCallback();
		void				SingleInstanceActivatedCallback();
	}

   		//_______________________________________________________________

	/// <summary>
	/// RouteMap keeps track of the routes available to each server, and of primary routes
	/// that are temporarily down
	/// </summary>
	public interface RouteMap
	{
		/// <summary>
		/// The flag is kept per server, so other servers keep their primary route.
		/// </summary>
		void			PrimaryRouteIsTemporarelyDown(string server);
		bool			IsPrimaryRouteTemporarelyDown(string server);
		ServerRoutes	GetRouteMapFor(string server);
	}

   		//_______________________________________________________________

	/// <summary>
	/// SymbolValidityChecker helps find out if a symbol is valid, for example a time of day
	/// grid may check the permissibleness of symbols before using them
	/// </summary>
	public interface SymbolValidityChecker
	{
		bool IsValidSymbol(string s);
		/// <summary>
		/// Lets callers check a partly typed symbol before it is complete.
		/// </summary>
		bool IsValidSymbolBeginning(string s);
	}


	/// <summary>
	/// A SymbolValidityChecker factory could be one of the previous factories in a lower level library,
	/// whereby a higher-level library... implements this interface to be set in the original factory
	/// </summary>
	public interface SymbolValidityCheckerFactory
	{
		/// <summary>
		/// Lets a lower library obtain checkers from an implementation set in by a higher-level
		/// one.
		/// </summary>
		SymbolValidityChecker GetSymbolValidityChecker();
	}
}
