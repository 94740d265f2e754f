/// <summary>
/// A service that takes a request and answers it later through the callback.
/// </summary>
public interface IAsyncRequest<TRequest, TResult>
{
	void Request(TRequest req, AsyncCallback<TResult> callback);
}
