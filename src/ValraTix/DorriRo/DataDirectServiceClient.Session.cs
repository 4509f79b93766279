/*
 * Wraps a remote data service contract in a client class that offers its operations in up to three
 * styles: a blocking call, a Begin/End pair built on IAsyncResult, and an Async method that later
 * raises a Completed event. The blocking and Begin methods pack their plain arguments into a
 * request message object and pass it to the matching explicit interface member, which forwards it
 * to the channel that the ClientBase base class holds. In the event style, the Async method gives
 * ClientBase.InvokeAsync an object array of arguments plus three cached delegates; InvokeAsync
 * then calls the OnBegin helper, the OnEnd helper and finally the OnCompleted helper, which raises
 * the event. The order of values in each argument array must match the index casts in its OnBegin
 * helper, and the array that OnEnd returns decides what the Completed event carries.
 */
namespace ValraTix.DorriRo {
    using System;
    using System.Xml.Serialization;
    using System.ServiceModel;

    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>, ValraTix.DorriRo.DataDirectService {
        
        /// <summary>
        /// ClientBase looks up the client endpoint for this contract in the application
        /// configuration file, so this constructor depends on that configuration being present.
        /// </summary>
        public DataDirectServiceClient() {
        }
        
        /// <summary>
        /// Picks one named endpoint element from configuration, which matters when more than one
        /// endpoint is configured for the same contract.
        /// </summary>
        public DataDirectServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <summary>
        /// Binding and behaviour come from the named configuration entry, but the address there is
        /// replaced by this string, which must parse as an absolute URI.
        /// </summary>
        public DataDirectServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Same as the string overload, except the address is already an EndpointAddress, which can
        /// also carry identity and headers.
        /// </summary>
        public DataDirectServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <summary>
        /// Builds the client from code alone, with no configuration lookup; the caller supplies
        /// both binding and address.
        /// </summary>
        public DataDirectServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Raised when a getUserNameAsync call finishes, carrying the result, any Error, the
        /// Cancelled flag and the caller's userState. InvokeAsync posts the completion through the
        /// synchronization context that was current when the Async call began, so in a UI
        /// application the handlers run on that UI thread.
        /// </summary>
        public event System.EventHandler<getUserNameCompletedEventArgs> getUserNameCompleted;
        
        /// <summary>
        /// loadMetadata returns nothing, so this event uses plain AsyncCompletedEventArgs, which
        /// holds only Error, Cancelled and UserState; handlers should check Error to learn whether
        /// the call failed.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> loadMetadataCompleted;
        
        /// <summary>
        /// Also uses plain AsyncCompletedEventArgs because logout returns no value; a completed
        /// logout with a null Error is the only sign that the service accepted it.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> logoutCompleted;
        
        /// <summary>
        /// Its event args are built from the one-element result array produced by
        /// OnEndgetAllUsersForClientWithProfiles, so the profile array arrives as a single boxed
        /// value.
        /// </summary>
        public event System.EventHandler<getAllUsersForClientWithProfilesCompletedEventArgs> getAllUsersForClientWithProfilesCompleted;
        
        public event System.EventHandler<getDataForProfileInGroupWithEffectiveDateCompletedEventArgs> getDataForProfileInGroupWithEffectiveDateCompleted;
        
        public event System.EventHandler<getDataForProfileWithEffectiveDateCompletedEventArgs> getDataForProfileWithEffectiveDateCompleted;
        
        public event System.EventHandler<getDataForProfileServletInGroupCompletedEventArgs> getDataForProfileServletInGroupCompleted;
        
        public event System.EventHandler<getDataForProfileTemplateInGroupCompletedEventArgs> getDataForProfileTemplateInGroupCompleted;
        
        public event System.EventHandler<getDataForTemplateConfigOnDateCompletedEventArgs> getDataForTemplateConfigOnDateCompleted;
        
        public event System.EventHandler<getRawDataForProfileTemplateInGroupCompletedEventArgs> getRawDataForProfileTemplateInGroupCompleted;
        
        public event System.EventHandler<getRawDataForTemplateConfigInGroupCompletedEventArgs> getRawDataForTemplateConfigInGroupCompleted;
        
        public event System.EventHandler<retrieveAttributeValuesWithStatusCompletedEventArgs> retrieveAttributeValuesWithStatusCompleted;
        
        public event System.EventHandler<sendDataRequestWithoutValidationCompletedEventArgs> sendDataRequestWithoutValidationCompleted;
        
        public event System.EventHandler<getDataRequestFromProfileTemplateCompletedEventArgs> getDataRequestFromProfileTemplateCompleted;
        
        public event System.EventHandler<getDataRequestFromProfileTemplateInGroupCompletedEventArgs> getDataRequestFromProfileTemplateInGroupCompleted;
        
        public event System.EventHandler<getDataRequestWithEffectiveDateCompletedEventArgs> getDataRequestWithEffectiveDateCompleted;
        
        public event System.EventHandler<saveDataRequestAsProfileInGroupCompletedEventArgs> saveDataRequestAsProfileInGroupCompleted;
        
        public event System.EventHandler<getCurvesModifiedByAccessTokenCompletedEventArgs> getCurvesModifiedByAccessTokenCompleted;
        
        public event System.EventHandler<getCurvesModifiedInGroupByAccessTokenCompletedEventArgs> getCurvesModifiedInGroupByAccessTokenCompleted;
        
        public event System.EventHandler<getDataForCurvesModifiedInGroupCompletedEventArgs> getDataForCurvesModifiedInGroupCompleted;
        
        public event System.EventHandler<getDataForCurvesInGroupByStatusCompletedEventArgs> getDataForCurvesInGroupByStatusCompleted;
        
        public event System.EventHandler<retrieveGrantedUserListByUploadTableCompletedEventArgs> retrieveGrantedUserListByUploadTableCompleted;
        
        public event System.EventHandler<retrieveConfigNamesForTemplateCompletedEventArgs> retrieveConfigNamesForTemplateCompleted;
        
        public event System.EventHandler<retrieveConfigNamesForTemplateInGroupCompletedEventArgs> retrieveConfigNamesForTemplateInGroupCompleted;
        
        public event System.EventHandler<retrieveCurveDataBeansByCurveIdsCompletedEventArgs> retrieveCurveDataBeansByCurveIdsCompleted;
        
        public event System.EventHandler<getAccessTokenForAccountCompletedEventArgs> getAccessTokenForAccountCompleted;
        
        public event System.EventHandler<getAllProfilesForClientCompletedEventArgs> getAllProfilesForClientCompleted;
        
        public event System.EventHandler<getProfilesForUserCompletedEventArgs> getProfilesForUserCompleted;
        
        public event System.EventHandler<getTemplatesForProfileCompletedEventArgs> getTemplatesForProfileCompleted;
        
        public event System.EventHandler<getAllUsersForClientCompletedEventArgs> getAllUsersForClientCompleted;
        
        public event System.EventHandler<getDataForProfileCompletedEventArgs> getDataForProfileCompleted;
        
        public event System.EventHandler<getDataForProfileServletCompletedEventArgs> getDataForProfileServletCompleted;
        
        public event System.EventHandler<getDataForProfileInGroupCompletedEventArgs> getDataForProfileInGroupCompleted;
        
        /// <summary>
        /// Typed with plain AsyncCompletedEventArgs, so handlers get no result value, only Error,
        /// Cancelled and UserState.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> copyUserProfileCompleted;
        
        /// <summary>
        /// Like copyUserProfileCompleted, this event carries no result, only the outcome flags and
        /// the caller's state.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> copyUserProfileBetweenGroupsCompleted;
        
        public event System.EventHandler<haveAccessToVALLATECCompletedEventArgs> haveAccessToVALLATECCompleted;
        
        public event System.EventHandler<haveAccessToResourceCompletedEventArgs> haveAccessToResourceCompleted;
        
        public event System.EventHandler<getDataForProfileTemplateCompletedEventArgs> getDataForProfileTemplateCompleted;
        
        public event System.EventHandler<getRawDataForProfileTemplateCompletedEventArgs> getRawDataForProfileTemplateCompleted;
        
        public event System.EventHandler<getRawDataForTemplateConfigCompletedEventArgs> getRawDataForTemplateConfigCompleted;
        
        public event System.EventHandler<retrieveAllDataSourcesCompletedEventArgs> retrieveAllDataSourcesCompleted;
        
        public event System.EventHandler<retrieveDataReportsCompletedEventArgs> retrieveDataReportsCompleted;

        public event System.EventHandler<retrieveObservationsCompletedEventArgs> retrieveObservationsCompleted;
        
        public event System.EventHandler<retrieveUserPreferencesCompletedEventArgs> retrieveUserPreferencesCompleted;
        
        public event System.EventHandler<retrieveAllAttributesCompletedEventArgs> retrieveAllAttributesCompleted;
        
        public event System.EventHandler<retrieveFiltersCompletedEventArgs> retrieveFiltersCompleted;
        
        public event System.EventHandler<retrieveAttributeValuesCompletedEventArgs> retrieveAttributeValuesCompleted;
        
        public event System.EventHandler<retrieveReportInformationCompletedEventArgs> retrieveReportInformationCompleted;
        
        public event System.EventHandler<sendDataRequestCompletedEventArgs> sendDataRequestCompleted;
        
        public event System.EventHandler<getDataRequestCompletedEventArgs> getDataRequestCompleted;
        
        public event System.EventHandler<getDataRequestInGroupCompletedEventArgs> getDataRequestInGroupCompleted;
        
        public event System.EventHandler<saveDataRequestAsProfileCompletedEventArgs> saveDataRequestAsProfileCompleted;
        
        public event System.EventHandler<getAllHolidayGroupsCompletedEventArgs> getAllHolidayGroupsCompleted;
        
        public event System.EventHandler<retrieveUnitConversionCompletedEventArgs> retrieveUnitConversionCompleted;
        
        public event System.EventHandler<getAllCurvesByAccessTokenCompletedEventArgs> getAllCurvesByAccessTokenCompleted;
        
        public event System.EventHandler<getCurvesByAccessTokenCompletedEventArgs> getCurvesByAccessTokenCompleted;
        
        public event System.EventHandler<getCurvesInGroupByAccessTokenCompletedEventArgs> getCurvesInGroupByAccessTokenCompleted;
        
        public event System.EventHandler<getCurvesInGroupCompletedEventArgs> getCurvesInGroupCompleted;
        
        public event System.EventHandler<getCurvesModifiedCompletedEventArgs> getCurvesModifiedCompleted;
        
        public event System.EventHandler<getCurvesModifiedInGroupCompletedEventArgs> getCurvesModifiedInGroupCompleted;
        
        public event System.EventHandler<getProfilesByPropertyCompletedEventArgs> getProfilesByPropertyCompleted;
        
        public event System.EventHandler<getProfilesByUserAndPropertyCompletedEventArgs> getProfilesByUserAndPropertyCompleted;
        
        public event System.EventHandler<getCurvesByStatusCompletedEventArgs> getCurvesByStatusCompleted;
        
        public event System.EventHandler<getCurvesInGroupByStatusCompletedEventArgs> getCurvesInGroupByStatusCompleted;
        
        public event System.EventHandler<getDataForAllCurvesCompletedEventArgs> getDataForAllCurvesCompleted;
        
        public event System.EventHandler<getDataForCurvesCompletedEventArgs> getDataForCurvesCompleted;
        
        public event System.EventHandler<getDataForCurvesInGroupCompletedEventArgs> getDataForCurvesInGroupCompleted;
        
        public event System.EventHandler<getDataForCurvesModifiedCompletedEventArgs> getDataForCurvesModifiedCompleted;
        
        public event System.EventHandler<getDataForCurvesByStatusCompletedEventArgs> getDataForCurvesByStatusCompleted;
        
        public event System.EventHandler<getFormattedReportDataCompletedEventArgs> getFormattedReportDataCompleted;
        
        public event System.EventHandler<getCurveStatusCompletedEventArgs> getCurveStatusCompleted;
        
        public event System.EventHandler<getCurveStatusByDateCompletedEventArgs> getCurveStatusByDateCompleted;
        
        public event System.EventHandler<getCurveStatusByNameCompletedEventArgs> getCurveStatusByNameCompleted;
        
        public event System.EventHandler<getCurveStatusByGroupCompletedEventArgs> getCurveStatusByGroupCompleted;
        
        public event System.EventHandler<getCurveStatusByNameAndDateCompletedEventArgs> getCurveStatusByNameAndDateCompleted;
        
        public event System.EventHandler<getCurveStatusByGroupAndDateCompletedEventArgs> getCurveStatusByGroupAndDateCompleted;
        
        public event System.EventHandler<getEncryptedPasswordCompletedEventArgs> getEncryptedPasswordCompleted;
        
        public event System.EventHandler<writeResultsetDataCompletedEventArgs> writeResultsetDataCompleted;

        public event System.EventHandler<writeResultsetListCompletedEventArgs> writeResultsetListCompleted;

        public event System.EventHandler<checkWriteResultSetPermissionCompletedEventArgs> checkWriteResultSetPermissionCompleted;
        
        public event System.EventHandler<retrieveUniqueDataSeriesCompletedEventArgs> retrieveUniqueDataSeriesCompleted;
        
        public event System.EventHandler<retrieveReportMetadataCompletedEventArgs> retrieveReportMetadataCompleted;
        
        public event System.EventHandler<getCurvePropertiesCompletedEventArgs> getCurvePropertiesCompleted;
        
        public event System.EventHandler<getCurvePropertiesInGroupCompletedEventArgs> getCurvePropertiesInGroupCompleted;
        
        public event System.EventHandler<findHolidaysUsedByCurvesCompletedEventArgs> findHolidaysUsedByCurvesCompleted;
        
        public event System.EventHandler<getCurvePropertyValuesByNameCompletedEventArgs> getCurvePropertyValuesByNameCompleted;
        
        public event System.EventHandler<findCurveNamesCompletedEventArgs> findCurveNamesCompleted;
        
        public event System.EventHandler<findCurvesModifiedAfterCompletedEventArgs> findCurvesModifiedAfterCompleted;
        
        public event System.EventHandler<retrieveCurveDataBeansCompletedEventArgs> retrieveCurveDataBeansCompleted;
        
        public event System.EventHandler<retrieveLatestCurveDataBeansCompletedEventArgs> retrieveLatestCurveDataBeansCompleted;
        
        public event System.EventHandler<retrieveUploadTablesCompletedEventArgs> retrieveUploadTablesCompleted;
        
        public event System.EventHandler<getCorrectnessConditionsCompletedEventArgs> getCorrectnessConditionsCompleted;
        
        public event System.EventHandler<getCorrectnessErrorsCompletedEventArgs> getCorrectnessErrorsCompleted;
        
        public event System.EventHandler<getCompletenessErrorsCompletedEventArgs> getCompletenessErrorsCompleted;
        
        public event System.EventHandler<getCompletenessErrorsForTableCompletedEventArgs> getCompletenessErrorsForTableCompleted;
        
        public event System.EventHandler<getTimelinessErrorsCompletedEventArgs> getTimelinessErrorsCompleted;
        
        public event System.EventHandler<getTimelinessErrorsForTableCompletedEventArgs> getTimelinessErrorsForTableCompleted;
        
        /// <summary>
        /// This event, assignUploadTableResourceCompleted and revokeUploadTableResourceCompleted
        /// all use plain AsyncCompletedEventArgs, so their handlers learn only whether the call
        /// failed or was cancelled.
        /// </summary>
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> createUploadTableResourceCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> assignUploadTableResourceCompleted;
        
        public event System.EventHandler<retrieveUploadTableNameListCompletedEventArgs> retrieveUploadTableNameListCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> revokeUploadTableResourceCompleted;
        
        /// <summary>
        /// Unlike the upload table resource events above, the curve data write operations carry
        /// their own typed event args, so their completion passes a result along with the outcome
        /// flags.
        /// </summary>
        public event System.EventHandler<insertUpdateCurveDataCompletedEventArgs> insertUpdateCurveDataCompleted;
        
        public event System.EventHandler<insertUpdatePartialCurveDataCompletedEventArgs> insertUpdatePartialCurveDataCompleted;
        
        public event System.EventHandler<insertUpdateContractCompletedEventArgs> insertUpdateContractCompleted;
        
        public event System.EventHandler<getBusinessDaysCompletedEventArgs> getBusinessDaysCompleted;
        
        public event System.EventHandler<getCurvePropertyNamesCompletedEventArgs> getCurvePropertyNamesCompleted;

        public event System.EventHandler<getAccessTokenForSsoCompletedEventArgs> getAccessTokenForSsoCompleted;
        
        public event System.EventHandler<getCurveGroupsCompletedEventArgs> getCurveGroupsCompleted;
        
        public event System.EventHandler<retrieveCurveFilterCompletedEventArgs> retrieveCurveFilterCompleted;
        
        public event System.EventHandler<retrieveProfileFavouritesCompletedEventArgs> retrieveProfileFavouritesCompleted;
        
        public event System.EventHandler<retrieveTemplateFavouritesCompletedEventArgs> retrieveTemplateFavouritesCompleted;
        
        public event System.EventHandler<retrieveCurveFavouritesCompletedEventArgs> retrieveCurveFavouritesCompleted;
        
        public event System.EventHandler<retrieveDataSourceFavouritesCompletedEventArgs> retrieveDataSourceFavouritesCompleted;
        
        public event System.EventHandler<getDataForDataSourceFavouriteCompletedEventArgs> getDataForDataSourceFavouriteCompleted;
        
        public event System.EventHandler<getAuthInformationCompletedEventArgs> getAuthInformationCompleted;
        
        public event System.EventHandler<getMobileRememberMeAllowedCompletedEventArgs> getMobileRememberMeAllowedCompleted;
        
        public event System.EventHandler<getInfoOnDDServerCompletedEventArgs> getInfoOnDDServerCompleted;
        
        public event System.EventHandler<getObservationsFromAttributesCompletedEventArgs> getObservationsFromAttributesCompleted;
        
        public event System.EventHandler<getFilteredCurvePropertiesCompletedEventArgs> getFilteredCurvePropertiesCompleted;
        
        /// <summary>
        /// Its typed args carry the outcome of the token check, but as with every completion args
        /// type, handlers should check Error and Cancelled before reading any result.
        /// </summary>
        public event System.EventHandler<isTokenValidCompletedEventArgs> isTokenValidCompleted;
        
        public event System.EventHandler<getSeriesIdCompletedEventArgs> getSeriesIdCompleted;
        
        public event System.EventHandler<getAllCurvesCompletedEventArgs> getAllCurvesCompleted;
        
        public event System.EventHandler<getCurvesCompletedEventArgs> getCurvesCompleted;
        
        public event System.EventHandler<getReportDataCompletedEventArgs> getReportDataCompleted;
        
        public event System.EventHandler<writeDataCompletedEventArgs> writeDataCompleted;
        
        public event System.EventHandler<getUserIdCompletedEventArgs> getUserIdCompleted;
        
        public event System.EventHandler<getHolidaysCompletedEventArgs> getHolidaysCompleted;
        
        public event System.EventHandler<findCurvesCompletedEventArgs> findCurvesCompleted;
        
        public event System.EventHandler<getTablesCompletedEventArgs> getTablesCompleted;
        
        public event System.EventHandler<editCurveDataCompletedEventArgs> editCurveDataCompleted;
        
        public event System.EventHandler<buildCurvesCompletedEventArgs> buildCurvesCompleted;
        
        /// <summary>
        /// Explicit interface implementation: it is reachable only through a reference typed as the
        /// service interface. EditorBrowsable Advanced keeps it out of default IntelliSense lists,
        /// so callers normally use the string overload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getUserNameResponse ValraTix.DorriRo.DataDirectService.getUserName(ValraTix.DorriRo.getUserNameRequest request) {
            // base.Channel is the proxy that ClientBase creates for the contract; the request
            // message goes to the service from this point, and any communication error is thrown
            // from here to the caller.
            return base.Channel.getUserName(request);
        }
        
        /// <summary>
        /// Blocking wrapper: it builds a request holding arg0, waits for the service to reply, and
        /// returns the single value carried in the response.
        /// </summary>
        public string getUserName(string arg0) {
            ValraTix.DorriRo.getUserNameRequest inValue = new ValraTix.DorriRo.getUserNameRequest();
            inValue.arg0 = arg0;
            // The cast to the interface selects the explicit member that takes a request object;
            // through the class type only this string overload is visible, so without the cast the
            // call would not compile.
            ValraTix.DorriRo.getUserNameResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getUserName(inValue);
            // The @ prefix lets the response member named return be used even though return is a
            // C# keyword.
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the channel call without blocking; the callback runs when the reply is ready, and
        /// asyncState comes back through IAsyncResult.AsyncState.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetUserName(ValraTix.DorriRo.getUserNameRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetUserName(request, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps arg0 the same way as the blocking call; each Begin call must be paired with one
        /// EndgetUserName that receives the IAsyncResult it returned.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetUserName(string arg0, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getUserNameRequest inValue = new ValraTix.DorriRo.getUserNameRequest();
            inValue.arg0 = arg0;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetUserName(inValue, callback, asyncState);
        }
    
            /// <summary>
            /// Completes the channel call, waiting first if the reply has not arrived; faults,
            /// timeouts and communication errors surface here rather than in Begin.
            /// </summary>
            [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getUserNameResponse ValraTix.DorriRo.DataDirectService.EndgetUserName(System.IAsyncResult result) {
            return base.Channel.EndgetUserName(result);
        }
        
        /// <summary>
        /// Unwraps the response into the plain string, mirroring the blocking getUserName.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetUserName(System.IAsyncResult result) {
            ValraTix.DorriRo.getUserNameResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetUserName(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Matches ClientBase.BeginOperationDelegate. InvokeAsync passes in the array built by
        /// getUserNameAsync, so index 0 must hold arg0; a non-string value there throws
        /// InvalidCastException, while null passes the cast.
        /// </summary>
        private System.IAsyncResult OnBegingetUserName(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string arg0 = ((string)(inValues[0]));
            return this.BegingetUserName(arg0, callback, asyncState);
        }
        
        /// <summary>
        /// Matches EndOperationDelegate. The one-element array holding the string becomes e.Results
        /// in OngetUserNameCompleted, so whatever this returns is the payload the event args
        /// receive.
        /// </summary>
        private object[] OnEndgetUserName(System.IAsyncResult result) {
            string retVal = this.EndgetUserName(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback that InvokeAsync posts once the operation ends; state is the
        /// InvokeAsyncCompletedEventArgs that ClientBase built from the OnEnd result or the caught
        /// error.
        /// </summary>
        private void OngetUserNameCompleted(object state) {
            // When nothing is subscribed, the result and any Error are dropped without notice, so
            // subscribe before calling getUserNameAsync.
            if ((this.getUserNameCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Repackages the base args into the operation-specific type and passes this client
                // as the sender.
                this.getUserNameCompleted(this, new getUserNameCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState, so a handler cannot tell apart several calls made at the same
        /// time.
        /// </summary>
        public void getUserNameAsync(string arg0) {
            this.getUserNameAsync(arg0, null);
        }
        
        /// <summary>
        /// userState is returned unchanged in the completed args, which lets one handler match each
        /// result to the call that started it.
        /// </summary>
        public void getUserNameAsync(string arg0, object userState) {
            // The three delegates are created on first use and stored in fields, so later calls
            // reuse the same instances instead of allocating new ones.
            if ((this.onBegingetUserNameDelegate == null)) {
                this.onBegingetUserNameDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetUserName);
            }
            if ((this.onEndgetUserNameDelegate == null)) {
                this.onEndgetUserNameDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetUserName);
            }
            if ((this.ongetUserNameCompletedDelegate == null)) {
                this.ongetUserNameCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetUserNameCompleted);
            }
            // arg0 sits at index 0 of the argument array, which is the index OnBegingetUserName
            // reads back.
            base.InvokeAsync(this.onBegingetUserNameDelegate, new object[] {
                        arg0}, this.onEndgetUserNameDelegate, this.ongetUserNameCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the loadMetadata request message to the channel; the response object is
        /// returned even though it carries nothing the public wrappers use.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.loadMetadataResponse ValraTix.DorriRo.DataDirectService.loadMetadata(ValraTix.DorriRo.loadMetadataRequest request) {
            return base.Channel.loadMetadata(request);
        }
        
        /// <summary>
        /// Void operation: the five arguments become fields of one request, and the reply is
        /// discarded once it arrives, so the only visible outcome is an exception or a normal
        /// return.
        /// </summary>
        public void loadMetadata(string accessToken, string @namespace, string reportName, bool isIncremental, string whereClause) {
            ValraTix.DorriRo.loadMetadataRequest inValue = new ValraTix.DorriRo.loadMetadataRequest();
            inValue.accessToken = accessToken;
            inValue.@namespace = @namespace;
            inValue.reportName = reportName;
            inValue.isIncremental = isIncremental;
            inValue.whereClause = whereClause;
            ((ValraTix.DorriRo.DataDirectService)(this)).loadMetadata(inValue);
        }
        
        /// <summary>
        /// Non-blocking start of the same channel call; completion must go through EndloadMetadata
        /// with the IAsyncResult returned here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginloadMetadata(ValraTix.DorriRo.loadMetadataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginloadMetadata(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the same five-field request as the blocking loadMetadata; isIncremental is passed
        /// through as given, with no defaulting.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginloadMetadata(string accessToken, string @namespace, string reportName, bool isIncremental, string whereClause, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.loadMetadataRequest inValue = new ValraTix.DorriRo.loadMetadataRequest();
            inValue.accessToken = accessToken;
            inValue.@namespace = @namespace;
            inValue.reportName = reportName;
            inValue.isIncremental = isIncremental;
            inValue.whereClause = whereClause;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginloadMetadata(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Fetches the reply for a finished BeginloadMetadata; errors from the remote call are
        /// thrown here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.loadMetadataResponse ValraTix.DorriRo.DataDirectService.EndloadMetadata(System.IAsyncResult result) {
            return base.Channel.EndloadMetadata(result);
        }
        
        /// <summary>
        /// Still needs to be called even though it returns nothing, both to complete the call and
        /// to observe any error.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndloadMetadata(System.IAsyncResult result) {
            ((ValraTix.DorriRo.DataDirectService)(this)).EndloadMetadata(result);
        }
        
        /// <summary>
        /// Rebuilds the typed arguments from the array that loadMetadataAsync packed. For example,
        /// loadMetadataAsync("t", "n", "r", true, "w") yields an array whose index 3 holds a boxed
        /// true, which is unboxed back to bool here before BeginloadMetadata runs.
        /// </summary>
        private System.IAsyncResult OnBeginloadMetadata(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string @namespace = ((string)(inValues[1]));
            string reportName = ((string)(inValues[2]));
            // Unboxing to bool needs a boxed bool at index 3; a null there throws
            // NullReferenceException and any other type throws InvalidCastException.
            bool isIncremental = ((bool)(inValues[3]));
            string whereClause = ((string)(inValues[4]));
            return this.BeginloadMetadata(accessToken, @namespace, reportName, isIncremental, whereClause, callback, asyncState);
        }
        
        /// <summary>
        /// Returns null because the operation has no result; OnloadMetadataCompleted therefore
        /// builds args that never read Results.
        /// </summary>
        private object[] OnEndloadMetadata(System.IAsyncResult result) {
            this.EndloadMetadata(result);
            return null;
        }
        
        /// <summary>
        /// Runs through the synchronization context captured by InvokeAsync; with no subscribers to
        /// loadMetadataCompleted, any Error is dropped without notice.
        /// </summary>
        private void OnloadMetadataCompleted(object state) {
            if ((this.loadMetadataCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Only Error, Cancelled and UserState are passed on, since there is no result to
                // carry.
                this.loadMetadataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState to the full overload.
        /// </summary>
        public void loadMetadataAsync(string accessToken, string @namespace, string reportName, bool isIncremental, string whereClause) {
            this.loadMetadataAsync(accessToken, @namespace, reportName, isIncremental, whereClause, null);
        }
        
        /// <summary>
        /// Follows the same lazy delegate caching as getUserNameAsync, but uses its own three
        /// fields, so each operation keeps separate delegates.
        /// </summary>
        public void loadMetadataAsync(string accessToken, string @namespace, string reportName, bool isIncremental, string whereClause, object userState) {
            if ((this.onBeginloadMetadataDelegate == null)) {
                this.onBeginloadMetadataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBeginloadMetadata);
            }
            if ((this.onEndloadMetadataDelegate == null)) {
                this.onEndloadMetadataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndloadMetadata);
            }
            if ((this.onloadMetadataCompletedDelegate == null)) {
                this.onloadMetadataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnloadMetadataCompleted);
            }
            // The array order accessToken, namespace, reportName, isIncremental, whereClause must
            // stay aligned with indexes 0 to 4 in OnBeginloadMetadata; reordering either side
            // alone would swap the strings with no error, or fail the bool cast.
            base.InvokeAsync(this.onBeginloadMetadataDelegate, new object[] {
                        accessToken,
                        @namespace,
                        reportName,
                        isIncremental,
                        whereClause}, this.onEndloadMetadataDelegate, this.onloadMetadataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the logout request to the channel; the returned response carries nothing the
        /// wrappers use.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.logoutResponse ValraTix.DorriRo.DataDirectService.logout(ValraTix.DorriRo.logoutRequest request) {
            return base.Channel.logout(request);
        }
        
        /// <summary>
        /// Sends only the access token; the call returns normally once the service replies, and any
        /// failure is thrown to the caller.
        /// </summary>
        public void logout(string accessToken) {
            ValraTix.DorriRo.logoutRequest inValue = new ValraTix.DorriRo.logoutRequest();
            inValue.accessToken = accessToken;
            ((ValraTix.DorriRo.DataDirectService)(this)).logout(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.Beginlogout(ValraTix.DorriRo.logoutRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.Beginlogout(request, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the token exactly as logout does; pair it with Endlogout to finish the call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult Beginlogout(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.logoutRequest inValue = new ValraTix.DorriRo.logoutRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).Beginlogout(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel logout call and rethrows any error the remote call raised.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.logoutResponse ValraTix.DorriRo.DataDirectService.Endlogout(System.IAsyncResult result) {
            return base.Channel.Endlogout(result);
        }
        
        /// <summary>
        /// Returns nothing but must still be called to complete the call and to observe failures.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void Endlogout(System.IAsyncResult result) {
            ((ValraTix.DorriRo.DataDirectService)(this)).Endlogout(result);
        }
        
        /// <summary>
        /// Reads the token back from index 0 of the array that logoutAsync packed.
        /// </summary>
        private System.IAsyncResult OnBeginlogout(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.Beginlogout(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// No result to return, so null here leads OnlogoutCompleted to build plain
        /// AsyncCompletedEventArgs.
        /// </summary>
        private object[] OnEndlogout(System.IAsyncResult result) {
            this.Endlogout(result);
            return null;
        }
        
        /// <summary>
        /// Raises logoutCompleted only when a handler is attached; without one, an error from the
        /// logout call is not reported anywhere.
        /// </summary>
        private void OnlogoutCompleted(object state) {
            if ((this.logoutCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.logoutCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState to the full overload.
        /// </summary>
        public void logoutAsync(string accessToken) {
            this.logoutAsync(accessToken, null);
        }
        
        /// <summary>
        /// Caches its begin, end and completion delegates on first use, like the other Async
        /// methods, then hands them to InvokeAsync.
        /// </summary>
        public void logoutAsync(string accessToken, object userState) {
            if ((this.onBeginlogoutDelegate == null)) {
                this.onBeginlogoutDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBeginlogout);
            }
            if ((this.onEndlogoutDelegate == null)) {
                this.onEndlogoutDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndlogout);
            }
            if ((this.onlogoutCompletedDelegate == null)) {
                this.onlogoutCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogoutCompleted);
            }
            // The single token value goes at index 0, matching OnBeginlogout.
            base.InvokeAsync(this.onBeginlogoutDelegate, new object[] {
                        accessToken}, this.onEndlogoutDelegate, this.onlogoutCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the request holding the access token to the channel and returns the raw
        /// response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getAllUsersForClientWithProfilesResponse ValraTix.DorriRo.DataDirectService.getAllUsersForClientWithProfiles(ValraTix.DorriRo.getAllUsersForClientWithProfilesRequest request) {
            return base.Channel.getAllUsersForClientWithProfiles(request);
        }
        
        /// <summary>
        /// Returns the userProfile array carried in the response, unwrapped from the message
        /// object.
        /// </summary>
        public userProfile[] getAllUsersForClientWithProfiles(string accessToken) {
            ValraTix.DorriRo.getAllUsersForClientWithProfilesRequest inValue = new ValraTix.DorriRo.getAllUsersForClientWithProfilesRequest();
            inValue.accessToken = accessToken;
            ValraTix.DorriRo.getAllUsersForClientWithProfilesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getAllUsersForClientWithProfiles(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetAllUsersForClientWithProfiles(ValraTix.DorriRo.getAllUsersForClientWithProfilesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAllUsersForClientWithProfiles(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the same one-field request as the blocking call; finish it with
        /// EndgetAllUsersForClientWithProfiles.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAllUsersForClientWithProfiles(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getAllUsersForClientWithProfilesRequest inValue = new ValraTix.DorriRo.getAllUsersForClientWithProfilesRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetAllUsersForClientWithProfiles(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for and returns the response for a finished Begin call; remote errors are thrown
        /// here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getAllUsersForClientWithProfilesResponse ValraTix.DorriRo.DataDirectService.EndgetAllUsersForClientWithProfiles(System.IAsyncResult result) {
            return base.Channel.EndgetAllUsersForClientWithProfiles(result);
        }
        
        /// <summary>
        /// Unwraps the response into the userProfile array, mirroring the blocking wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public userProfile[] EndgetAllUsersForClientWithProfiles(System.IAsyncResult result) {
            ValraTix.DorriRo.getAllUsersForClientWithProfilesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetAllUsersForClientWithProfiles(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Casts index 0 back to the token string; a null token passes this cast unchanged.
        /// </summary>
        private System.IAsyncResult OnBegingetAllUsersForClientWithProfiles(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetAllUsersForClientWithProfiles(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// The whole profile array becomes one element of the outer array. For example, if the
        /// service returns three profiles, Results is an object array of length one whose only
        /// element is a userProfile array of length three.
        /// </summary>
        private object[] OnEndgetAllUsersForClientWithProfiles(System.IAsyncResult result) {
            userProfile[] retVal = this.EndgetAllUsersForClientWithProfiles(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Passes e.Results on to the typed args, so handlers receive the one-element array built
        /// in OnEndgetAllUsersForClientWithProfiles.
        /// </summary>
        private void OngetAllUsersForClientWithProfilesCompleted(object state) {
            if ((this.getAllUsersForClientWithProfilesCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getAllUsersForClientWithProfilesCompleted(this, new getAllUsersForClientWithProfilesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getAllUsersForClientWithProfilesAsync(string accessToken) {
            this.getAllUsersForClientWithProfilesAsync(accessToken, null);
        }
        
        /// <summary>
        /// userState travels untouched to the completed args; the three delegates are cached on
        /// first use and reused afterwards.
        /// </summary>
        public void getAllUsersForClientWithProfilesAsync(string accessToken, object userState) {
            if ((this.onBegingetAllUsersForClientWithProfilesDelegate == null)) {
                this.onBegingetAllUsersForClientWithProfilesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetAllUsersForClientWithProfiles);
            }
            if ((this.onEndgetAllUsersForClientWithProfilesDelegate == null)) {
                this.onEndgetAllUsersForClientWithProfilesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetAllUsersForClientWithProfiles);
            }
            if ((this.ongetAllUsersForClientWithProfilesCompletedDelegate == null)) {
                this.ongetAllUsersForClientWithProfilesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAllUsersForClientWithProfilesCompleted);
            }
            // The token sits at index 0, which is the only index
            // OnBegingetAllUsersForClientWithProfiles reads.
            base.InvokeAsync(this.onBegingetAllUsersForClientWithProfilesDelegate, new object[] {
                        accessToken}, this.onEndgetAllUsersForClientWithProfilesDelegate, this.ongetAllUsersForClientWithProfilesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for the effective-date profile query; it exposes only the
        /// message-object form of the call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileInGroupWithEffectiveDateResponse ValraTix.DorriRo.DataDirectService.getDataForProfileInGroupWithEffectiveDate(ValraTix.DorriRo.getDataForProfileInGroupWithEffectiveDateRequest request) {
            // Passes the request message to the channel unchanged and returns the service's
            // response message as is.
            return base.Channel.getDataForProfileInGroupWithEffectiveDate(request);
        }
    }
}
