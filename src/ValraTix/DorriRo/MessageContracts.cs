// The message contracts of the DataDirectService operations, as the client parts (DataDirectServiceClient*.cs)
// fill and read them: a request carries the operation's arguments in call order, a response its "return".
namespace ValraTix.DorriRo {

    [System.ServiceModel.MessageContractAttribute(WrapperName="buildCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class buildCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] curveIds;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime effectiveDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool updateDependent;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="buildCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class buildCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="checkWriteResultSetPermission", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class checkWriteResultSetPermissionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="checkWriteResultSetPermissionResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class checkWriteResultSetPermissionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public resultsetWritePermissionResult @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="copyUserProfile", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class copyUserProfileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromWho;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string srcProfileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string destProfileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool overwrite;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="copyUserProfileResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class copyUserProfileResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="copyUserProfileBetweenGroups", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class copyUserProfileBetweenGroupsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromWho;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string srcGroupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string srcProfileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string destGroupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string destProfileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool overwrite;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="copyUserProfileBetweenGroupsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class copyUserProfileBetweenGroupsResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="editCurveData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class editCurveDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.curveDataBean[] dataList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string comment;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="editCurveDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class editCurveDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findCurveNames", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findCurveNamesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveSearchBean searchBean;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findCurveNamesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findCurveNamesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.curveSearchBean searchBean;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.curveBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findCurvesModifiedAfter", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findCurvesModifiedAfterRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveSearchBean searchBean;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime effectiveDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime dataModifiedAfter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findCurvesModifiedAfterResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findCurvesModifiedAfterResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findHolidaysUsedByCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findHolidaysUsedByCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="findHolidaysUsedByCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class findHolidaysUsedByCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValues[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessTokenForAccount", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAccessTokenForAccountRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string userid;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientid;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessTokenForAccountResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAccessTokenForAccountResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessTokenForSso", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAccessTokenForSsoRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string connectionId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string securityPackage;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAccessTokenForSsoResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAccessTokenForSsoResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public accessToken @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllCurvesByAccessToken", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllCurvesByAccessTokenRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllCurvesByAccessTokenResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllCurvesByAccessTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllHolidayGroups", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllHolidayGroupsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllHolidayGroupsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllHolidayGroupsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllProfilesForClient", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllProfilesForClientRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string filterTypes;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllProfilesForClientResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllProfilesForClientResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public userProfile[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllUsersForClient", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllUsersForClientRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllUsersForClientResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllUsersForClientResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.userProfile[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllUsersForClientWithProfiles", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllUsersForClientWithProfilesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAllUsersForClientWithProfilesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAllUsersForClientWithProfilesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public userProfile[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthInformation", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAuthInformationRequest {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getAuthInformationResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getAuthInformationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public authInfo @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getBusinessDays", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getBusinessDaysRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public weekEnd excludeWeekends;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string excludeHoliday;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getBusinessDaysResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getBusinessDaysResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCorrectnessConditions", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCorrectnessConditionsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @namespace;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dbObjectName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCorrectnessConditionsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCorrectnessConditionsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dvCorrectnessCondition[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCorrectnessErrors", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCorrectnessErrorsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @namespace;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dbObjectName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int conditionId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime toDate;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCorrectnessErrorsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCorrectnessErrorsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dvCorrectnessError[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveGroups", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveGroupsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveGroupsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveGroupsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveProperties", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertiesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertiesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertiesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveProperties[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertiesInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertiesInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertiesInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertiesInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveProperties[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertyNames", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertyNamesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertyNamesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertyNamesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertyValuesByName", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertyValuesByNameRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string name;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvePropertyValuesByNameResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvePropertyValuesByNameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatus", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveStatusObject[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string applyDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveStatusObject[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] groupNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveStatusObject[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByGroupAndDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByGroupAndDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] groupNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string applyDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByGroupAndDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByGroupAndDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveStatusObject[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByName", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByNameRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByNameResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByNameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveStatusObject[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByNameAndDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByNameAndDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string applyDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurveStatusByNameAndDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurveStatusByNameAndDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveStatusObject[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesByAccessToken", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesByAccessTokenRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesByAccessTokenResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesByAccessTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesByStatus", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesByStatusRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curves;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string inputDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string status;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesByStatusResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesByStatusResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesInGroupByAccessToken", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesInGroupByAccessTokenRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesInGroupByAccessTokenResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesInGroupByAccessTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesInGroupByStatus", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesInGroupByStatusRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string inputDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string status;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesInGroupByStatusResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesInGroupByStatusResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModified", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string minDateModified;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedByAccessToken", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedByAccessTokenRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string minDateModified;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedByAccessTokenResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedByAccessTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string minDateModified;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedInGroupByAccessToken", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedInGroupByAccessTokenRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string minDateModified;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getCurvesModifiedInGroupByAccessTokenResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getCurvesModifiedInGroupByAccessTokenResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForAllCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForAllCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForAllCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForAllCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurves", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesByStatus", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesByStatusRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curves;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string inputDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string status;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesByStatusResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesByStatusResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesInGroupByStatus", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesInGroupByStatusRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string inputDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string status;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesInGroupByStatusResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesInGroupByStatusResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesModified", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesModifiedRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] curveNames;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string minDateModified;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesModifiedResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesModifiedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesModifiedInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesModifiedInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fromDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string toDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeReportProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool includeResultsetProperties;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string minDateModified;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] propertyFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForCurvesModifiedInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForCurvesModifiedInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForDataSourceFavourite", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForDataSourceFavouriteRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataSourceFavouriteBean dataSourceFavouriteBean;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public options options;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataFormat;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForDataSourceFavouriteResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForDataSourceFavouriteResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfile", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string order;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string maxResults;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string forecastDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateStart;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateEnd;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string order;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string maxResults;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string forecastDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateStart;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateEnd;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileInGroupWithEffectiveDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileInGroupWithEffectiveDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string effectiveDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string order;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string maxResults;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string forecastDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=11)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateStart;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=12)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateEnd;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileInGroupWithEffectiveDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileInGroupWithEffectiveDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileServlet", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileServletRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg2;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg3;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg4;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg5;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg6;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg7;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg8;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg9;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg10;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=11)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg11;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=12)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool arg12;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=13)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool arg13;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileServletResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileServletResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileServletInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileServletInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg1;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg2;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg3;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg4;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg5;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg6;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg7;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg8;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg9;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg10;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=11)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg11;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=12)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg12;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=13)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool arg13;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=14)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool arg14;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileServletInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileServletInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileTemplate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileTemplateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataFormat;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] dataSeriesNo;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] attrValues;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileTemplateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileTemplateInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileTemplateInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataFormat;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] dataSeriesNo;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] attrValues;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileTemplateInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileTemplateInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileWithEffectiveDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileWithEffectiveDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string effectiveDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string order;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string maxResults;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string forecastDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateStart;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=11)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tradeDateEnd;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForProfileWithEffectiveDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForProfileWithEffectiveDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForTemplateConfigOnDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForTemplateConfigOnDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataFormat;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime effectiveDate;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataForTemplateConfigOnDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataForTemplateConfigOnDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequest", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataRequest @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestFromProfileTemplate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestFromProfileTemplateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestFromProfileTemplateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestFromProfileTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.dataRequest @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestFromProfileTemplateInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestFromProfileTemplateInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestFromProfileTemplateInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestFromProfileTemplateInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.dataRequest @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataRequest @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestWithEffectiveDate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestWithEffectiveDateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOrTemplateName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime effectiveDate;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getDataRequestWithEffectiveDateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getDataRequestWithEffectiveDateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataRequest @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getEncryptedPassword", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getEncryptedPasswordRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getEncryptedPasswordResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getEncryptedPasswordResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getFormattedReportData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getFormattedReportDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataReport;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] observations;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exportType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getFormattedReportDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getFormattedReportDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getHolidays", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getHolidaysRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime endDate;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getHolidaysResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getHolidaysResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getInfoOnDDServer", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getInfoOnDDServerRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getMobileRememberMeAllowed", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getMobileRememberMeAllowedRequest {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getMobileRememberMeAllowedResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getMobileRememberMeAllowedResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getObservationsFromAttributes", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getObservationsFromAttributesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataSource dataSource;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getProfilesByProperty", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getProfilesByPropertyRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string propertyType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] propertyValues;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getProfilesByUserAndProperty", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getProfilesByUserAndPropertyRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string propertyType;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] propertyValues;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getProfilesForUser", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getProfilesForUserRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string user;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string filter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getProfilesForUserResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getProfilesForUserResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.userProfile @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForProfileTemplate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForProfileTemplateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] dataSeriesNo;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] attrValues;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForProfileTemplateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForProfileTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForProfileTemplateInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForProfileTemplateInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] dataSeriesNo;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.labelValue[] attrValues;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForProfileTemplateInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForProfileTemplateInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForTemplateConfig", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForTemplateConfigRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForTemplateConfigResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForTemplateConfigResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForTemplateConfigInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForTemplateConfigInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileOwner;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string configName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getRawDataForTemplateConfigInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getRawDataForTemplateConfigInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getReportData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getReportDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataReport;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] observations;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getReportDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getReportDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.mainData @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getSeriesId", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getSeriesIdRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int index;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getSeriesIdResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getSeriesIdResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getTables", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getTablesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @namespace;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dbObjectName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getTablesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getTablesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.dvTable[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getTemplatesForProfile", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getTemplatesForProfileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string user;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getTemplatesForProfileResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getTemplatesForProfileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserId", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getUserIdRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserIdResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getUserIdResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserName", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getUserNameRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string arg0;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="getUserNameResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class getUserNameResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="haveAccessToResource", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class haveAccessToResourceRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int resourceId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="haveAccessToResourceResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class haveAccessToResourceResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="haveAccessToZEMA", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class haveAccessToVALLATECRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="haveAccessToZEMAResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class haveAccessToVALLATECResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="insertUpdateContract", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class insertUpdateContractRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public contractRange[] contractList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isPartialData;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="insertUpdateContractResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class insertUpdateContractResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public insertUpdateCurveDataResult[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="insertUpdateCurveData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class insertUpdateCurveDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveDataBean[] dataList;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="insertUpdateCurveDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class insertUpdateCurveDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public insertUpdateCurveDataResult[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="insertUpdatePartialCurveData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class insertUpdatePartialCurveDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveDataBean[] dataList;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="insertUpdatePartialCurveDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class insertUpdatePartialCurveDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public insertUpdateCurveDataResult[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="isTokenValid", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class isTokenValidRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="isTokenValidResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class isTokenValidResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="loadMetadata", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class loadMetadataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @namespace;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string reportName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isIncremental;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string whereClause;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="loadMetadataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class loadMetadataResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="logout", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class logoutRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="logoutResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class logoutResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAllAttributes", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAllAttributesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataReport;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string observation;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAllAttributesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAllAttributesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAllDataSources", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAllDataSourcesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAllDataSourcesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAllDataSourcesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAttributeValues", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAttributeValuesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataReport;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string observation;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public reportAttribute[] attrFilter;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAttributeValuesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAttributeValuesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public reportAttribute[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAttributeValuesWithStatus", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAttributeValuesWithStatusRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataReport;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string observation;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.reportAttribute[] attrFilter;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string endDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool invalidOnly;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveAttributeValuesWithStatusResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveAttributeValuesWithStatusResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.reportAttribute[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveConfigNamesForTemplate", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveConfigNamesForTemplateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profilename;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string user;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveConfigNamesForTemplateResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveConfigNamesForTemplateResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveConfigNamesForTemplateInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveConfigNamesForTemplateInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string username;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profilename;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string user;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveConfigNamesForTemplateInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveConfigNamesForTemplateInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveDataBeans", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveDataBeansRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveDataSearchBean curveDataSearchBean;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveDataBeansResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveDataBeansResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveDataBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveDataBeansByCurveIds", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveDataBeansByCurveIdsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int[] curveIds;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime effDateStart;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime effDateEnd;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveDataBeansByCurveIdsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveDataBeansByCurveIdsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveDataBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveFavourites", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveFavouritesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveFavouritesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveFavouritesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveFilter", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveFilterRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveFilterName arg1;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveCurveFilterResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveCurveFilterResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveDataReports", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveDataReportsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveDataReportsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveDataReportsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveDataSourceFavourites", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveDataSourceFavouritesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveDataSourceFavouritesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveDataSourceFavouritesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataSourceFavouriteBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveFilters", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveFiltersRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public filterInterval interval;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveFiltersResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveFiltersResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public filterItem[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveGrantedUserListByUploadTable", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveGrantedUserListByUploadTableRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string tableName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveGrantedUserListByUploadTableResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveGrantedUserListByUploadTableResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public userProfile[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveLatestCurveDataBeans", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveLatestCurveDataBeansRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string curveName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime dateBefore;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveLatestCurveDataBeansResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveLatestCurveDataBeansResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public curveDataBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveObservations", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveObservationsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataReport;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveObservationsResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveObservationsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveProfileFavourites", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveProfileFavouritesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveProfileFavouritesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveProfileFavouritesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileInfoBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveReportInformation", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveReportInformationRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataSource dataSource;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveReportInformationResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveReportInformationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public reportInformation @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveReportMetadata", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveReportMetadataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataSource;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string reportName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveReportMetadataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveReportMetadataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveTemplateFavourites", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveTemplateFavouritesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveTemplateFavouritesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveTemplateFavouritesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public profileInfoBean[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUniqueDataSeries", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUniqueDataSeriesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataSource dataSource;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUniqueDataSeriesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUniqueDataSeriesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataSource[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUnitConversion", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUnitConversionRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string unitValue;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUnitConversionResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUnitConversionResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUploadTables", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUploadTablesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUploadTablesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUploadTablesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUserPreferences", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUserPreferencesRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="retrieveUserPreferencesResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class retrieveUserPreferencesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public labelValue[] @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="revokeUploadTableResourceResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class revokeUploadTableResourceResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="saveDataRequestAsProfile", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class saveDataRequestAsProfileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataRequest request;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="saveDataRequestAsProfileResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class saveDataRequestAsProfileResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="saveDataRequestAsProfileInGroup", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class saveDataRequestAsProfileInGroupRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataRequest request;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string groupName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string profileName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="saveDataRequestAsProfileInGroupResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class saveDataRequestAsProfileInGroupResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendDataRequest", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class sendDataRequestRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public dataRequest request;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataFormat;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendDataRequestResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class sendDataRequestResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendDataRequestWithoutValidation", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class sendDataRequestWithoutValidationRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string accessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.dataRequest request;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dataFormat;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendDataRequestWithoutValidationResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class sendDataRequestWithoutValidationResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="writeData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class writeDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.writeRequest request;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="writeDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class writeDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.writeResult @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="writeResultsetData", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class writeResultsetDataRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.resultsetWriteRequest request;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="writeResultsetDataResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class writeResultsetDataResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.resultsetWriteResult @return;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="writeResultsetList", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class writeResultsetListRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string loginId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string password;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string clientName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.resultsetWriteRequest[] requests;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="writeResultsetListResponse", WrapperNamespace="http://service.datadirect.ze.com/", IsWrapped=true)]
    public partial class writeResultsetListResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValraTix.DorriRo.resultsetWriteResult[] @return;
    }

}
