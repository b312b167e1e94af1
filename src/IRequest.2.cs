using System;

public interface IRequest<ReturnType> 
{
	/// <summary>
	/// Both return the request, so handlers can be chained.
	/// </summary>
	IRequest<ReturnType> Catch (Action<Exception> onException);
	IRequest<ReturnType> Done (Action<ReturnType> onException);

	RequestState CurrentState ();

	int PercentageDone ();
	
	int TotalBytes();
}
