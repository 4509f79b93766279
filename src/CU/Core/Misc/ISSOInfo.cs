using System;

namespace CU.Core.Misc
{
    /// <summary>
    /// The signed-on user, the token, and the services they are authorised for.
    /// </summary>
    public interface ISSOInfo
    {
        string Environment   { get; }
        string Username      { get; }
        string Token         { get; }

        bool CScreenAuthorized { get; }
        bool LorreTorAuthorized { get; }
        bool IPAAuthorized     { get; }
        bool IDAPIAuthorized   { get; }
        
    } // end of interface ISSOInfo

} // end of namespace CU.Core.Misc
