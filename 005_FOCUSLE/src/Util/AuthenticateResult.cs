/*
 * Carries the outcome of one activation request, filled field by field by
 * Authenticator.SoftwareAuthentication, with ErrorMessage chosen from ErrorCode.
 */
namespace FOCUSLE.Util
{
    public class AuthenticateResult
    {
        public string Notification;
        public string[] Software;               // 使用可能機能
        //    "Pocus_SW"
        public string DesignatedSoftwareVersion;
        public int ErrorCode;
        public string ErrorMessage;

        public int LogOptions;
        public string CustomerPageURL;

        /// <summary>
        /// True only if Software contains the exact, case-sensitive feature string below.
        /// </summary>
        public bool CanUsePocus()
        {
            foreach (var sw in Software)
            {
                if ("Pocus_SW" == sw)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
