// Stand-in for the CurlWrapper library (a thin .NET binding of libcurl), which no registry serves: the values of
// libcurl's curl.h and multi.h that the callers use.
using System;

namespace CurlWrapper.Enums
{
    /// <summary>CURLcode; any other value is one of libcurl's error codes.</summary>
    public enum CURLcode
    {
        OK = 0
    }

    /// <summary>CURLMcode; any other value is one of libcurl's multi error codes.</summary>
    public enum CURLMcode
    {
        OK = 0
    }

    [Flags]
    public enum CURLglobal : long
    {
        SSL = 1,
        WIN32 = 2,
        ALL = SSL | WIN32,
        DEFAULT = ALL
    }

    /// <summary>CURLoption: type base (long 0, object 10000, function 20000, blob 40000) plus the number.</summary>
    public enum CURLoption
    {
        URL = 10002,
        HTTPHEADER = 10023,
        POSTFIELDSIZE = 60,
        HTTP_VERSION = 84,
        SSLCERTTYPE = 10086,
        COPYPOSTFIELDS = 10165,
        RESOLVE = 10203,
        PIPEWAIT = 237,
        WRITEFUNCTION = 20011,
        SOCKOPTFUNCTION = 20148,
        OPENSOCKETFUNCTION = 20163,
        CLOSESOCKETFUNCTION = 20208,
        SSLCERT_BLOB = 40291,
        CAINFO_BLOB = 40309
    }

    /// <summary>CURLMoption.</summary>
    public enum CURLMoption
    {
        SOCKETFUNCTION = 20001,
        PIPELINING = 3,
        TIMERFUNCTION = 20004
    }

    /// <summary>CURL_POLL_*: what curl wants to wait for on a socket.</summary>
    public enum CURLpoll
    {
        NONE = 0,
        IN = 1,
        OUT = 2,
        INOUT = 3,
        REMOVE = 4
    }

    /// <summary>CURL_CSELECT_*: what happened on a socket.</summary>
    [Flags]
    public enum CURLcselect
    {
        IN = 1,
        OUT = 2,
        ERR = 4
    }

    /// <summary>CURLMSG.</summary>
    public enum CURLMSG
    {
        NONE = 0,
        DONE = 1
    }
}
