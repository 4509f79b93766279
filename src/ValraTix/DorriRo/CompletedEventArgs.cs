// The completion arguments of the client's *Async calls: Result is the single value that OnEnd* puts in the
// results array.
namespace ValraTix.DorriRo {

    public partial class buildCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public buildCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((int[])(this.results[0]));
            }
        }
    }

    public partial class checkWriteResultSetPermissionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public checkWriteResultSetPermissionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public resultsetWritePermissionResult Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((resultsetWritePermissionResult)(this.results[0]));
            }
        }
    }

    public partial class editCurveDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public editCurveDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }

    public partial class findCurveNamesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public findCurveNamesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveBean[])(this.results[0]));
            }
        }
    }

    public partial class findCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public findCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.curveBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.curveBean[])(this.results[0]));
            }
        }
    }

    public partial class findCurvesModifiedAfterCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public findCurvesModifiedAfterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveBean[])(this.results[0]));
            }
        }
    }

    public partial class findHolidaysUsedByCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public findHolidaysUsedByCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValues[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValues[])(this.results[0]));
            }
        }
    }

    public partial class getAccessTokenForAccountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAccessTokenForAccountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getAccessTokenForSsoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAccessTokenForSsoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public accessToken Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((accessToken)(this.results[0]));
            }
        }
    }

    public partial class getAllCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAllCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getAllCurvesByAccessTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAllCurvesByAccessTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getAllHolidayGroupsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAllHolidayGroupsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class getAllProfilesForClientCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAllProfilesForClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public userProfile[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((userProfile[])(this.results[0]));
            }
        }
    }

    public partial class getAllUsersForClientCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAllUsersForClientCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.userProfile[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.userProfile[])(this.results[0]));
            }
        }
    }

    public partial class getAllUsersForClientWithProfilesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAllUsersForClientWithProfilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public userProfile[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((userProfile[])(this.results[0]));
            }
        }
    }

    public partial class getAuthInformationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAuthInformationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public authInfo Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((authInfo)(this.results[0]));
            }
        }
    }

    public partial class getBusinessDaysCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getBusinessDaysCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public System.DateTime[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.DateTime[])(this.results[0]));
            }
        }
    }

    public partial class getCompletenessErrorsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCompletenessErrorsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dvCompleteness[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dvCompleteness[])(this.results[0]));
            }
        }
    }

    public partial class getCompletenessErrorsForTableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCompletenessErrorsForTableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dvCompleteness[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dvCompleteness[])(this.results[0]));
            }
        }
    }

    public partial class getCorrectnessConditionsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCorrectnessConditionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dvCorrectnessCondition[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dvCorrectnessCondition[])(this.results[0]));
            }
        }
    }

    public partial class getCorrectnessErrorsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCorrectnessErrorsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dvCorrectnessError[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dvCorrectnessError[])(this.results[0]));
            }
        }
    }

    public partial class getCurveGroupsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveGroupsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class getCurvePropertiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvePropertiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveProperties[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveProperties[])(this.results[0]));
            }
        }
    }

    public partial class getCurvePropertiesInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvePropertiesInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveProperties[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveProperties[])(this.results[0]));
            }
        }
    }

    public partial class getCurvePropertyNamesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvePropertyNamesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class getCurvePropertyValuesByNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvePropertyValuesByNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class getCurveStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveStatusObject[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveStatusObject[])(this.results[0]));
            }
        }
    }

    public partial class getCurveStatusByDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveStatusByDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveStatusObject[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveStatusObject[])(this.results[0]));
            }
        }
    }

    public partial class getCurveStatusByGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveStatusByGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveStatusObject[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveStatusObject[])(this.results[0]));
            }
        }
    }

    public partial class getCurveStatusByGroupAndDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveStatusByGroupAndDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveStatusObject[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveStatusObject[])(this.results[0]));
            }
        }
    }

    public partial class getCurveStatusByNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveStatusByNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveStatusObject[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveStatusObject[])(this.results[0]));
            }
        }
    }

    public partial class getCurveStatusByNameAndDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurveStatusByNameAndDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveStatusObject[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveStatusObject[])(this.results[0]));
            }
        }
    }

    public partial class getCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesByAccessTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesByAccessTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesByStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesByStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesInGroupByAccessTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesInGroupByAccessTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesInGroupByStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesInGroupByStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesModifiedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesModifiedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesModifiedByAccessTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesModifiedByAccessTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesModifiedInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesModifiedInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getCurvesModifiedInGroupByAccessTokenCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCurvesModifiedInGroupByAccessTokenCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getDataForAllCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForAllCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForCurvesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForCurvesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForCurvesByStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForCurvesByStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForCurvesInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForCurvesInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForCurvesInGroupByStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForCurvesInGroupByStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForCurvesModifiedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForCurvesModifiedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForCurvesModifiedInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForCurvesModifiedInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileData)(this.results[0]));
            }
        }
    }

    public partial class getDataForDataSourceFavouriteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForDataSourceFavouriteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileInGroupWithEffectiveDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileInGroupWithEffectiveDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((mainData)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileServletCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileServletCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileServletInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileServletInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((mainData)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileTemplateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileTemplateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileTemplateInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileTemplateInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getDataForProfileWithEffectiveDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForProfileWithEffectiveDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((mainData)(this.results[0]));
            }
        }
    }

    public partial class getDataForTemplateConfigOnDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataForTemplateConfigOnDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getDataRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dataRequest Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dataRequest)(this.results[0]));
            }
        }
    }

    public partial class getDataRequestFromProfileTemplateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataRequestFromProfileTemplateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dataRequest Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dataRequest)(this.results[0]));
            }
        }
    }

    public partial class getDataRequestFromProfileTemplateInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataRequestFromProfileTemplateInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dataRequest Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dataRequest)(this.results[0]));
            }
        }
    }

    public partial class getDataRequestInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataRequestInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dataRequest Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dataRequest)(this.results[0]));
            }
        }
    }

    public partial class getDataRequestWithEffectiveDateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getDataRequestWithEffectiveDateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dataRequest Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dataRequest)(this.results[0]));
            }
        }
    }

    public partial class getEncryptedPasswordCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getEncryptedPasswordCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getFilteredCurvePropertiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getFilteredCurvePropertiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValues[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValues[])(this.results[0]));
            }
        }
    }

    public partial class getFormattedReportDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getFormattedReportDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getHolidaysCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getHolidaysCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public System.DateTime[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((System.DateTime[])(this.results[0]));
            }
        }
    }

    public partial class getInfoOnDDServerCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getInfoOnDDServerCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class getMobileRememberMeAllowedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getMobileRememberMeAllowedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class getObservationsFromAttributesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getObservationsFromAttributesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public observation[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((observation[])(this.results[0]));
            }
        }
    }

    public partial class getProfilesByPropertyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getProfilesByPropertyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileInfoBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileInfoBean[])(this.results[0]));
            }
        }
    }

    public partial class getProfilesByUserAndPropertyCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getProfilesByUserAndPropertyCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class getProfilesForUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getProfilesForUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.userProfile Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.userProfile)(this.results[0]));
            }
        }
    }

    public partial class getRawDataForProfileTemplateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getRawDataForProfileTemplateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getRawDataForProfileTemplateInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getRawDataForProfileTemplateInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getRawDataForTemplateConfigCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getRawDataForTemplateConfigCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getRawDataForTemplateConfigInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getRawDataForTemplateConfigInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getReportDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getReportDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.mainData Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.mainData)(this.results[0]));
            }
        }
    }

    public partial class getSeriesIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getSeriesIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class getTablesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getTablesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dvTable[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dvTable[])(this.results[0]));
            }
        }
    }

    public partial class getTemplatesForProfileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getTemplatesForProfileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class getTimelinessErrorsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getTimelinessErrorsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dvTimeliness[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dvTimeliness[])(this.results[0]));
            }
        }
    }

    public partial class getTimelinessErrorsForTableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getTimelinessErrorsForTableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.dvTimeliness[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.dvTimeliness[])(this.results[0]));
            }
        }
    }

    public partial class getUserIdCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getUserIdCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }

    public partial class getUserNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getUserNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class haveAccessToResourceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public haveAccessToResourceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class haveAccessToVALLATECCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public haveAccessToVALLATECCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class insertUpdateContractCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public insertUpdateContractCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public insertUpdateCurveDataResult[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((insertUpdateCurveDataResult[])(this.results[0]));
            }
        }
    }

    public partial class insertUpdateCurveDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public insertUpdateCurveDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public insertUpdateCurveDataResult[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((insertUpdateCurveDataResult[])(this.results[0]));
            }
        }
    }

    public partial class insertUpdatePartialCurveDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public insertUpdatePartialCurveDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public insertUpdateCurveDataResult[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((insertUpdateCurveDataResult[])(this.results[0]));
            }
        }
    }

    public partial class isTokenValidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public isTokenValidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class retrieveAllAttributesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveAllAttributesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveAllDataSourcesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveAllDataSourcesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveAttributeValuesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveAttributeValuesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public reportAttribute[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((reportAttribute[])(this.results[0]));
            }
        }
    }

    public partial class retrieveAttributeValuesWithStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveAttributeValuesWithStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.reportAttribute[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.reportAttribute[])(this.results[0]));
            }
        }
    }

    public partial class retrieveConfigNamesForTemplateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveConfigNamesForTemplateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class retrieveConfigNamesForTemplateInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveConfigNamesForTemplateInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class retrieveCurveDataBeansCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveCurveDataBeansCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveDataBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveDataBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveCurveDataBeansByCurveIdsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveCurveDataBeansByCurveIdsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveDataBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveDataBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveCurveFavouritesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveCurveFavouritesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveCurveFilterCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveCurveFilterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveDataReportsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveDataReportsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveDataSourceFavouritesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveDataSourceFavouritesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dataSourceFavouriteBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dataSourceFavouriteBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveFiltersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveFiltersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public filterItem[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((filterItem[])(this.results[0]));
            }
        }
    }

    public partial class retrieveGrantedUserListByUploadTableCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveGrantedUserListByUploadTableCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public userProfile[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((userProfile[])(this.results[0]));
            }
        }
    }

    public partial class retrieveLatestCurveDataBeansCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveLatestCurveDataBeansCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public curveDataBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((curveDataBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveObservationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveObservationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveProfileFavouritesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveProfileFavouritesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileInfoBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileInfoBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveReportInformationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveReportInformationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public reportInformation Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((reportInformation)(this.results[0]));
            }
        }
    }

    public partial class retrieveReportMetadataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveReportMetadataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveTemplateFavouritesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveTemplateFavouritesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public profileInfoBean[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((profileInfoBean[])(this.results[0]));
            }
        }
    }

    public partial class retrieveUniqueDataSeriesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveUniqueDataSeriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public dataSource[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((dataSource[])(this.results[0]));
            }
        }
    }

    public partial class retrieveUnitConversionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveUnitConversionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class retrieveUploadTableNameListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveUploadTableNameListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class retrieveUploadTablesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveUploadTablesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string[])(this.results[0]));
            }
        }
    }

    public partial class retrieveUserPreferencesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public retrieveUserPreferencesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public labelValue[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((labelValue[])(this.results[0]));
            }
        }
    }

    public partial class saveDataRequestAsProfileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public saveDataRequestAsProfileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class saveDataRequestAsProfileInGroupCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public saveDataRequestAsProfileInGroupCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    public partial class sendDataRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public sendDataRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class sendDataRequestWithoutValidationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public sendDataRequestWithoutValidationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    public partial class writeDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public writeDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.writeResult Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.writeResult)(this.results[0]));
            }
        }
    }

    public partial class writeResultsetDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public writeResultsetDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.resultsetWriteResult Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.resultsetWriteResult)(this.results[0]));
            }
        }
    }

    public partial class writeResultsetListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public writeResultsetListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ValraTix.DorriRo.resultsetWriteResult[] Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((ValraTix.DorriRo.resultsetWriteResult[])(this.results[0]));
            }
        }
    }

}
