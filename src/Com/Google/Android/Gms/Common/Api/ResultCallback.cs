/*
 * Declares a callback that receives one Result-typed value through onResult.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R r);
    }
}
