/*
 * Wraps a description string that ToString returns; the text is either given directly or chosen
 * from a StatusCode.
 */
using System;

using DORLABEX.IPA.Interfaces;

namespace DORLABEX.IPA
{
    /// <summary>
    /// A simple dummy implementation of StatusDescription interface
    /// </summary>
    [Serializable]
    public class SimpleStatusDescription : StatusDescription
    {
        private String myDescription;

        public SimpleStatusDescription(string description)
        {
            myDescription = description;
        }

        /// <summary>
        /// A status code other than these three leaves the description null, so ToString returns
        /// null.
        /// </summary>
        public SimpleStatusDescription(StatusCode status)
        {
            switch (status) {
                case StatusCode.Ok:
                    myDescription="OK";
                    break;
                case StatusCode.Error:
                    myDescription="Error";
                    break;
                case StatusCode.Downloading:
                    myDescription="Downloading";
                    break;
            }
        }

        public override string ToString()
        {
            return myDescription;
        }
    }
}
