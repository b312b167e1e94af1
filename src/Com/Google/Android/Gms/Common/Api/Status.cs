namespace Com.Google.Android.Gms.Common.Api
{
	

	/**
     * An object representing the status of API calls.
     */
	public interface Result
	{
		/**
         * Returns the {@link Status} object for this result.
         *
         * @return a {@link Status} with a status code and optional message/resolution
         */
		Status getStatus ();
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	/**
     * Interface for getting results from API calls.  This is specifically designed for API calls that don't return data.
     *
     * @param <R> {@link Result}.
     */
	public interface ResultCallback<R> where R : Result
	{
		/**
         * Called when the pending operation completes.
         *
         * @param result the result of the async operation
         */
		void onResult (R result);
	}
}
