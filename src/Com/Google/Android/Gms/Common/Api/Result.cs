/*
 * Declares the result contract whose getStatus reports a call's Status.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
