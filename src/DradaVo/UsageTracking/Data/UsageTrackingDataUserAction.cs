/*
 * Records one user action, typed "UserAction", with the caller's action id as the record id and
 * free-form feature and data strings.
 */
namespace DradaVo.UsageTracking.Data
{
    public class UsageTrackingDataUserAction : UsageTrackingData
    {
        private const string USER_ACTION_TYPE = "UserAction";

        private readonly string _userActionFeature;
        private readonly string _userActionData;

        public string UserActionFeature
        {
            get { return _userActionFeature; }
        }

        public string UserActionData
        {
            get { return _userActionData; }
        }

        /// <summary>
        /// The action id becomes the base class Id, so each distinct action name is reported as its
        /// own id under the shared "UserAction" type.
        /// </summary>
        public UsageTrackingDataUserAction(string userActionId, string userActionFeature, string userActionData)
            : base(USER_ACTION_TYPE, userActionId)
        {
            _userActionFeature = userActionFeature;
            _userActionData = userActionData;
        }
    }
}
