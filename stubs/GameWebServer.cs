// Stand-in for the game's web server. It is not rebuilt: it keeps each request it gets and answers
// with error code 0, or with the code the caller's own NextErrorCode set for the next reply.
using System.Collections.Generic;

public static class GameWebServer
{
	public static readonly List<string> Requests = new List<string>();
	public static int NextErrorCode;

	public static int Handle(string request)
	{
		Requests.Add(request);
		int code = NextErrorCode;
		NextErrorCode = 0;
		return code;
	}
}
