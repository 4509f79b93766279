#pragma warning disable 1591

namespace ValraTix.DorriRo {
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetUserNameDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetUserNameDelegate;
        
        private System.Threading.SendOrPostCallback ongetUserNameCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginloadMetadataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndloadMetadataDelegate;
        
        private System.Threading.SendOrPostCallback onloadMetadataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginlogoutDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndlogoutDelegate;
        
        private System.Threading.SendOrPostCallback onlogoutCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAllUsersForClientWithProfilesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAllUsersForClientWithProfilesDelegate;
        
        private System.Threading.SendOrPostCallback ongetAllUsersForClientWithProfilesCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileInGroupWithEffectiveDateDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileInGroupWithEffectiveDateDelegate;

        private System.Threading.SendOrPostCallback ongetDataForProfileInGroupWithEffectiveDateCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileWithEffectiveDateDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileWithEffectiveDateDelegate;

        private System.Threading.SendOrPostCallback ongetDataForProfileWithEffectiveDateCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileServletInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileServletInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForProfileServletInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileTemplateInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileTemplateInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForProfileTemplateInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForTemplateConfigOnDateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForTemplateConfigOnDateDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForTemplateConfigOnDateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetRawDataForProfileTemplateInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetRawDataForProfileTemplateInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetRawDataForProfileTemplateInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetRawDataForTemplateConfigInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetRawDataForTemplateConfigInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetRawDataForTemplateConfigInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveAttributeValuesWithStatusDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveAttributeValuesWithStatusDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveAttributeValuesWithStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginsendDataRequestWithoutValidationDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndsendDataRequestWithoutValidationDelegate;
        
        private System.Threading.SendOrPostCallback onsendDataRequestWithoutValidationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataRequestFromProfileTemplateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataRequestFromProfileTemplateDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataRequestFromProfileTemplateCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataRequestFromProfileTemplateInGroupDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataRequestFromProfileTemplateInGroupDelegate;

        private System.Threading.SendOrPostCallback ongetDataRequestFromProfileTemplateInGroupCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataRequestWithEffectiveDateDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataRequestWithEffectiveDateDelegate;

        private System.Threading.SendOrPostCallback ongetDataRequestWithEffectiveDateCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginsaveDataRequestAsProfileInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndsaveDataRequestAsProfileInGroupDelegate;
        
        private System.Threading.SendOrPostCallback onsaveDataRequestAsProfileInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesModifiedByAccessTokenDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesModifiedByAccessTokenDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesModifiedByAccessTokenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesModifiedInGroupByAccessTokenDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesModifiedInGroupByAccessTokenDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesModifiedInGroupByAccessTokenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForCurvesModifiedInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForCurvesModifiedInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForCurvesModifiedInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForCurvesInGroupByStatusDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForCurvesInGroupByStatusDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForCurvesInGroupByStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveGrantedUserListByUploadTableDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveGrantedUserListByUploadTableDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveGrantedUserListByUploadTableCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveConfigNamesForTemplateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveConfigNamesForTemplateDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveConfigNamesForTemplateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveConfigNamesForTemplateInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveConfigNamesForTemplateInGroupDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveConfigNamesForTemplateInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveCurveDataBeansByCurveIdsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveCurveDataBeansByCurveIdsDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveCurveDataBeansByCurveIdsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAccessTokenForAccountDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAccessTokenForAccountDelegate;
        
        private System.Threading.SendOrPostCallback ongetAccessTokenForAccountCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAllProfilesForClientDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAllProfilesForClientDelegate;
        
        private System.Threading.SendOrPostCallback ongetAllProfilesForClientCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetProfilesForUserDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetProfilesForUserDelegate;
        
        private System.Threading.SendOrPostCallback ongetProfilesForUserCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetTemplatesForProfileDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetTemplatesForProfileDelegate;
        
        private System.Threading.SendOrPostCallback ongetTemplatesForProfileCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAllUsersForClientDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAllUsersForClientDelegate;
        
        private System.Threading.SendOrPostCallback ongetAllUsersForClientCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForProfileCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileServletDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileServletDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForProfileServletCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForProfileInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegincopyUserProfileDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndcopyUserProfileDelegate;
        
        private System.Threading.SendOrPostCallback oncopyUserProfileCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegincopyUserProfileBetweenGroupsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndcopyUserProfileBetweenGroupsDelegate;
        
        private System.Threading.SendOrPostCallback oncopyUserProfileBetweenGroupsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginhaveAccessToVALLATECDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndhaveAccessToVALLATECDelegate;
        
        private System.Threading.SendOrPostCallback onhaveAccessToVALLATECCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginhaveAccessToResourceDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndhaveAccessToResourceDelegate;
        
        private System.Threading.SendOrPostCallback onhaveAccessToResourceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForProfileTemplateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForProfileTemplateDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForProfileTemplateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetRawDataForProfileTemplateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetRawDataForProfileTemplateDelegate;
        
        private System.Threading.SendOrPostCallback ongetRawDataForProfileTemplateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetRawDataForTemplateConfigDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetRawDataForTemplateConfigDelegate;
        
        private System.Threading.SendOrPostCallback ongetRawDataForTemplateConfigCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveAllDataSourcesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveAllDataSourcesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveAllDataSourcesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveDataReportsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveDataReportsDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveDataReportsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveObservationsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveObservationsDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveObservationsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveUserPreferencesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveUserPreferencesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveUserPreferencesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveAllAttributesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveAllAttributesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveAllAttributesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveFiltersDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveFiltersDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveFiltersCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveAttributeValuesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveAttributeValuesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveAttributeValuesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveReportInformationDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveReportInformationDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveReportInformationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginsendDataRequestDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndsendDataRequestDelegate;
        
        private System.Threading.SendOrPostCallback onsendDataRequestCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataRequestDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataRequestCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataRequestInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataRequestInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataRequestInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginsaveDataRequestAsProfileDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndsaveDataRequestAsProfileDelegate;
        
        private System.Threading.SendOrPostCallback onsaveDataRequestAsProfileCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAllHolidayGroupsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAllHolidayGroupsDelegate;
        
        private System.Threading.SendOrPostCallback ongetAllHolidayGroupsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveUnitConversionDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveUnitConversionDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveUnitConversionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAllCurvesByAccessTokenDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAllCurvesByAccessTokenDelegate;
        
        private System.Threading.SendOrPostCallback ongetAllCurvesByAccessTokenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesByAccessTokenDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesByAccessTokenDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesByAccessTokenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesInGroupByAccessTokenDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesInGroupByAccessTokenDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesInGroupByAccessTokenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesModifiedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesModifiedDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesModifiedCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesModifiedInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesModifiedInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesModifiedInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetProfilesByPropertyDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetProfilesByPropertyDelegate;
        
        private System.Threading.SendOrPostCallback ongetProfilesByPropertyCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetProfilesByUserAndPropertyDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetProfilesByUserAndPropertyDelegate;
        
        private System.Threading.SendOrPostCallback ongetProfilesByUserAndPropertyCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesByStatusDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesByStatusDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesByStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesInGroupByStatusDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesInGroupByStatusDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesInGroupByStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForAllCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForAllCurvesDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForAllCurvesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForCurvesDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForCurvesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForCurvesInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForCurvesInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForCurvesInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForCurvesModifiedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForCurvesModifiedDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForCurvesModifiedCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForCurvesByStatusDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForCurvesByStatusDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForCurvesByStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetFormattedReportDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetFormattedReportDataDelegate;
        
        private System.Threading.SendOrPostCallback ongetFormattedReportDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveStatusDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveStatusDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveStatusCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveStatusByDateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveStatusByDateDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveStatusByDateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveStatusByNameDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveStatusByNameDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveStatusByNameCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveStatusByGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveStatusByGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveStatusByGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveStatusByNameAndDateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveStatusByNameAndDateDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveStatusByNameAndDateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveStatusByGroupAndDateDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveStatusByGroupAndDateDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveStatusByGroupAndDateCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetEncryptedPasswordDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetEncryptedPasswordDelegate;
        
        private System.Threading.SendOrPostCallback ongetEncryptedPasswordCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginwriteResultsetDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndwriteResultsetDataDelegate;
        
        private System.Threading.SendOrPostCallback onwriteResultsetDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginwriteResultsetListDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndwriteResultsetListDelegate;
        
        private System.Threading.SendOrPostCallback onwriteResultsetListCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegincheckWriteResultSetPermissionDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndcheckWriteResultSetPermissionDelegate;
        
        private System.Threading.SendOrPostCallback oncheckWriteResultSetPermissionCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveUniqueDataSeriesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveUniqueDataSeriesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveUniqueDataSeriesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveReportMetadataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveReportMetadataDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveReportMetadataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvePropertiesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvePropertiesDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvePropertiesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvePropertiesInGroupDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvePropertiesInGroupDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvePropertiesInGroupCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginfindHolidaysUsedByCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndfindHolidaysUsedByCurvesDelegate;
        
        private System.Threading.SendOrPostCallback onfindHolidaysUsedByCurvesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvePropertyValuesByNameDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvePropertyValuesByNameDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvePropertyValuesByNameCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginfindCurveNamesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndfindCurveNamesDelegate;
        
        private System.Threading.SendOrPostCallback onfindCurveNamesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginfindCurvesModifiedAfterDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndfindCurvesModifiedAfterDelegate;
        
        private System.Threading.SendOrPostCallback onfindCurvesModifiedAfterCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveCurveDataBeansDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveCurveDataBeansDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveCurveDataBeansCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveLatestCurveDataBeansDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveLatestCurveDataBeansDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveLatestCurveDataBeansCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveUploadTablesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveUploadTablesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveUploadTablesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCorrectnessConditionsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCorrectnessConditionsDelegate;
        
        private System.Threading.SendOrPostCallback ongetCorrectnessConditionsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCorrectnessErrorsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCorrectnessErrorsDelegate;
        
        private System.Threading.SendOrPostCallback ongetCorrectnessErrorsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCompletenessErrorsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCompletenessErrorsDelegate;
        
        private System.Threading.SendOrPostCallback ongetCompletenessErrorsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCompletenessErrorsForTableDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCompletenessErrorsForTableDelegate;
        
        private System.Threading.SendOrPostCallback ongetCompletenessErrorsForTableCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetTimelinessErrorsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetTimelinessErrorsDelegate;
        
        private System.Threading.SendOrPostCallback ongetTimelinessErrorsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetTimelinessErrorsForTableDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetTimelinessErrorsForTableDelegate;
        
        private System.Threading.SendOrPostCallback ongetTimelinessErrorsForTableCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegincreateUploadTableResourceDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndcreateUploadTableResourceDelegate;
        
        private System.Threading.SendOrPostCallback oncreateUploadTableResourceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginassignUploadTableResourceDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndassignUploadTableResourceDelegate;
        
        private System.Threading.SendOrPostCallback onassignUploadTableResourceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveUploadTableNameListDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveUploadTableNameListDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveUploadTableNameListCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginrevokeUploadTableResourceDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndrevokeUploadTableResourceDelegate;
        
        private System.Threading.SendOrPostCallback onrevokeUploadTableResourceCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegininsertUpdateCurveDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndinsertUpdateCurveDataDelegate;
        
        private System.Threading.SendOrPostCallback oninsertUpdateCurveDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegininsertUpdatePartialCurveDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndinsertUpdatePartialCurveDataDelegate;
        
        private System.Threading.SendOrPostCallback oninsertUpdatePartialCurveDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegininsertUpdateContractDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndinsertUpdateContractDelegate;
        
        private System.Threading.SendOrPostCallback oninsertUpdateContractCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetBusinessDaysDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetBusinessDaysDelegate;
        
        private System.Threading.SendOrPostCallback ongetBusinessDaysCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvePropertyNamesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvePropertyNamesDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvePropertyNamesCompletedDelegate;

        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAccessTokenForSsoDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAccessTokenForSsoDelegate;
        
        private System.Threading.SendOrPostCallback ongetAccessTokenForSsoCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurveGroupsDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurveGroupsDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurveGroupsCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveCurveFilterDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveCurveFilterDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveCurveFilterCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveProfileFavouritesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveProfileFavouritesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveProfileFavouritesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveTemplateFavouritesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveTemplateFavouritesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveTemplateFavouritesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveCurveFavouritesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveCurveFavouritesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveCurveFavouritesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginretrieveDataSourceFavouritesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndretrieveDataSourceFavouritesDelegate;
        
        private System.Threading.SendOrPostCallback onretrieveDataSourceFavouritesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetDataForDataSourceFavouriteDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetDataForDataSourceFavouriteDelegate;
        
        private System.Threading.SendOrPostCallback ongetDataForDataSourceFavouriteCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAuthInformationDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAuthInformationDelegate;
        
        private System.Threading.SendOrPostCallback ongetAuthInformationCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetMobileRememberMeAllowedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetMobileRememberMeAllowedDelegate;
        
        private System.Threading.SendOrPostCallback ongetMobileRememberMeAllowedCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetInfoOnDDServerDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetInfoOnDDServerDelegate;
        
        private System.Threading.SendOrPostCallback ongetInfoOnDDServerCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetObservationsFromAttributesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetObservationsFromAttributesDelegate;
        
        private System.Threading.SendOrPostCallback ongetObservationsFromAttributesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetFilteredCurvePropertiesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetFilteredCurvePropertiesDelegate;
        
        private System.Threading.SendOrPostCallback ongetFilteredCurvePropertiesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginisTokenValidDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndisTokenValidDelegate;
        
        private System.Threading.SendOrPostCallback onisTokenValidCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetSeriesIdDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetSeriesIdDelegate;
        
        private System.Threading.SendOrPostCallback ongetSeriesIdCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetAllCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetAllCurvesDelegate;
        
        private System.Threading.SendOrPostCallback ongetAllCurvesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetCurvesDelegate;
        
        private System.Threading.SendOrPostCallback ongetCurvesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetReportDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetReportDataDelegate;
        
        private System.Threading.SendOrPostCallback ongetReportDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginwriteDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndwriteDataDelegate;
        
        private System.Threading.SendOrPostCallback onwriteDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetUserIdDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetUserIdDelegate;
        
        private System.Threading.SendOrPostCallback ongetUserIdCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetHolidaysDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetHolidaysDelegate;
        
        private System.Threading.SendOrPostCallback ongetHolidaysCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginfindCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndfindCurvesDelegate;
        
        private System.Threading.SendOrPostCallback onfindCurvesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegingetTablesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndgetTablesDelegate;
        
        private System.Threading.SendOrPostCallback ongetTablesCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBegineditCurveDataDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndeditCurveDataDelegate;
        
        private System.Threading.SendOrPostCallback oneditCurveDataCompletedDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate onBeginbuildCurvesDelegate;
        
        private System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate onEndbuildCurvesDelegate;
        
        private System.Threading.SendOrPostCallback onbuildCurvesCompletedDelegate;
    }
}
#pragma warning restore 1591
