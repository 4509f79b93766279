using System;

namespace DORLABEX.Common.Attributes
{
    /// <summary>
    /// Tags a provider method as the one that serves requests of the given service number (the
    /// request record's user type). The number is given as an int or as a member of one of the
    /// providers' id enums; Order ranks methods that serve the same number.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
    public sealed class ServiceMethodAttribute : Attribute
    {
        public ServiceMethodAttribute(int id)
        {
            ID = id;
        }

        public ServiceMethodAttribute(object id)
        {
            ID = Convert.ToInt32(id);
        }

        public int ID { get; }

        public int Order { get; set; }
    }
}
