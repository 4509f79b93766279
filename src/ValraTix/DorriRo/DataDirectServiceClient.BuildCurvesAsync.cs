/*
 * Starts the buildCurves service call asynchronously through ClientBase's event-based pattern. The
 * arguments are packed into an object array and passed to InvokeAsync together with begin, end and
 * completion callbacks. The completion callback is a SendOrPostCallback. The three delegates are
 * created on first use and then reused by later calls. Warning 1591, which reports missing XML
 * documentation on public members, is turned off for this code.
 */
#pragma warning disable 1591

namespace ValraTix.DorriRo {
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        public void buildCurvesAsync(string accessToken, int[] curveIds, System.DateTime effectiveDate, bool updateDependent) {
            // This overload passes a null userState as the token.
            this.buildCurvesAsync(accessToken, curveIds, effectiveDate, updateDependent, null);
        }
        public void buildCurvesAsync(string accessToken, int[] curveIds, System.DateTime effectiveDate, bool updateDependent, object userState) {
            if ((this.onBeginbuildCurvesDelegate == null)) {
                this.onBeginbuildCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginbuildCurves);
            }
            if ((this.onEndbuildCurvesDelegate == null)) {
                this.onEndbuildCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndbuildCurves);
            }
            if ((this.onbuildCurvesCompletedDelegate == null)) {
                this.onbuildCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnbuildCurvesCompleted);
            }
            // The arguments reach the begin delegate as an untyped object array, so the order here
            // sets the position of each argument.
            base.InvokeAsync(this.onBeginbuildCurvesDelegate, new object[] {
                        accessToken,
                        curveIds,
                        effectiveDate,
                        updateDependent}, this.onEndbuildCurvesDelegate, this.onbuildCurvesCompletedDelegate, userState);
        }
    }
}

#pragma warning restore 1591
