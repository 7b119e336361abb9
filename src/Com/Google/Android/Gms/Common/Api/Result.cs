/*
 * Contract for any API result object: it exposes the status of the call.
 */
namespace Com.Google.Android.Gms.Common.Api
{
    public interface Result
    {
        Status getStatus();
    }
}
