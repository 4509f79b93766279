/*
 * Carries the error message reported by a failed futures chain service request.
 */
using System;

namespace DORTANEX.FuturesChainGenerator.Exceptions
{
    internal class ServiceError : InvalidOperationException
    {
        public ServiceError(string message) : 
            base(message)
        {

        }
    }
}
