/*
 * Holds the outcome of an asynchronous operation: the producer calls Successful or Failed, and the
 * consumer registers callbacks with Done and Catch. These callbacks run whether they are
 * registered before or after the outcome is set.
 */
using System;

public class Request<ReturnType>: IRequest<ReturnType>
{
    public Request()
    {
        this.Pending();
    }

    public Exception mException;
    public ReturnType mReturnValue;

    public Int32 mProgress;
    public Int32 mBytesTotal;
    public RequestState mState;

    public Action<Exception> mExceptionCallback;
    public Action<ReturnType> mSuccessCallback;

    

    #region Public
    /// <summary>
    /// Each registration replaces the previous callback, so only the last one given to Catch runs.
    /// </summary>
    public IRequest<ReturnType> Catch(Action<Exception> onException)
    {
        this.mExceptionCallback = onException;
        if (this.mState == RequestState.Failed && onException != null)
            onException(this.mException);
        return this;
    }

    public IRequest<ReturnType> Done(Action<ReturnType> onSucceed)
    {
        this.mSuccessCallback = onSucceed;
        if (this.mState == RequestState.Succeeded && onSucceed != null)
            onSucceed(this.mReturnValue);
        return this;
    }

    public RequestState CurrentState()
    {
        return this.mState;
    }

    public Int32 PercentageDone()
    {
        return this.mProgress;
    }

    public Int32 TotalBytes()
    {
        return this.mBytesTotal;
    }

    /// <summary>
    /// The value and state are stored before the callback runs, so a Done registered later still
    /// receives the value.
    /// </summary>
    public void Successful(ReturnType ret_val)
    {
        this.mReturnValue = ret_val;
        this.mState = RequestState.Succeeded;
        if (this.mSuccessCallback != null)
            this.mSuccessCallback(ret_val);
    }

    public void Failed(Exception e)
    {
        this.mException = e;
        this.mState = RequestState.Failed;
        if (this.mExceptionCallback != null)
            this.mExceptionCallback(e);
    }

    /// <summary>
    /// Resets the request to its freshly constructed state, dropping any result and both callbacks;
    /// the constructor relies on it.
    /// </summary>
    public void Pending()
    {
        this.mException = null;
        this.mReturnValue = default(ReturnType);
        
        this.mProgress = 0;
        this.mBytesTotal = 0;
        this.mState = RequestState.Pending;
        
        this.mExceptionCallback = null;
        this.mSuccessCallback = null;
    }
    #endregion // public
}
