/// <summary>
/// Completion of an asynchronous request: the result and its error code (Success when it worked).
/// </summary>
public delegate void AsyncCallback<T>(T result, AsyncRequestError err);
