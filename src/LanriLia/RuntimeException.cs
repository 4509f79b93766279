/*
 * Exception type that carries only a message, which is handed unchanged to the base Exception
 * constructor.
 */
using System;

namespace LanriLia
{
    public class RuntimeException : Exception
    {
        public RuntimeException( string msg ) : base( msg )
        {
        }
    }
}
