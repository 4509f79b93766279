using System;

namespace Newtonsoft.Json
{
    /// <summary>
    /// Do not want to include the property while serializing.
    /// Use this attribute to tag the unwanted properties while serializing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
        /// <summary>
        /// Takes no arguments; only its presence on a property or field matters.
        /// </summary>
        public JsonIgnoreAttribute()
        { 
        }
    }
}
