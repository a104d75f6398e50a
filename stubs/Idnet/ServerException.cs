// Stand-in for the id.net SDK's ServerException (the id.net service is not here): a request the service could not answer.
using System;

public class ServerException : Exception {

	public ServerException(string message) : base(message) {
	}
}
