/*
 * Wraps the outcome of one request: a request id plus either response data or error details. Each
 * constructor sets only its own fields and leaves the rest at default, and ErrorResponse reports
 * failure when an error message or exception is present.
 */
using System;

namespace ValraTix
{
    public class SelvaLix<T>
    {
        private int requestId;
        private string errorMessage;
        private Exception cause;
        private T responseData;

        /// <summary>
        /// The only constructor that can set response data and error details together, so it is the
        /// only way to get an error result that still carries data.
        /// </summary>
        protected internal SelvaLix(int requestId, string errorMessage, Exception cause, T responseData)
        {
            this.requestId = requestId;
            this.errorMessage = errorMessage;
            this.cause = cause;
            this.responseData = responseData;
        }

        public SelvaLix(int requestId, string errorMessage, Exception cause)
        {
            this.requestId = requestId;
            this.errorMessage = errorMessage;
            this.cause = cause;
        }

        /// <summary>
        /// Takes the message from cause, so a null cause throws NullReferenceException here.
        /// </summary>
        public SelvaLix(int requestId, Exception cause)
        {
            this.requestId = requestId;
            this.errorMessage = cause.Message;
            this.cause = cause;
        }

        /// <summary>
        /// Leaves errorMessage and cause null, so ErrorResponse is false even when responseData is
        /// null or default.
        /// </summary>
        public SelvaLix(int requestId, T responseData)
        {
            this.requestId = requestId;
            this.responseData = responseData;
        }

        public virtual string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
        }

        public virtual Exception Cause
        {
            get
            {
                return this.cause;
            }
        }

        public virtual T ResponseData
        {
            get
            {
                return this.responseData;
            }
        }

        /// <summary>
        /// Whether data is present plays no part. For example, new SelvaLix&lt;string&gt;(7,
        /// "timeout", null) gives true, and new SelvaLix&lt;string&gt;(7, (string)null) gives
        /// false.
        /// </summary>
        public virtual bool ErrorResponse
        {
            get
            {
                return errorMessage != null || cause != null;
            }
        }

        public virtual int RequestId
        {
            get
            {
                return this.requestId;
            }
        }
    }
}
