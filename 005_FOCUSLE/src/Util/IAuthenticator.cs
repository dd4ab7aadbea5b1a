/*
 * Checks an activation code and software version, given a result object; returns bool.
 */
namespace FOCUSLE.Util
{
    public interface IAuthenticator
    {
        bool Authenticate(string activation_code, string software_version, AuthenticateResult result);
    }
}
