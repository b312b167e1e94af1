/*
 * Declares a request contract whose success and failure callback registrations return the request
 * for chaining, plus state and progress queries.
 */
using System;

public interface IRequest<ReturnType>
{
    IRequest<ReturnType> Done(Action<ReturnType> onSucceed);

    IRequest<ReturnType> Catch(Action<Exception> onException);

    RequestState CurrentState();
    Int32 PercentageDone();
    Int32 TotalBytes();
}
