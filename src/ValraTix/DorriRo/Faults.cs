// The fault details that the DataDirectService operations declare (FaultContract); the service sends them
// as the detail of a SOAP fault. No caller reads a member of them.
namespace ValraTix.DorriRo {

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ServiceException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class BuilderException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class DataForProfileException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ParseException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class AccessTokenException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class TokenInvalidException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class UsersForClientException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ProfilesForClientException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ProfilesForUserException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ZESecurityAuthenticationException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ZESUserExpiredPasswordException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ZESNoSuchResourceTypeException { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://service.datadirect.ze.com/")]
    public partial class ZESNoSuchUserException { }
}
