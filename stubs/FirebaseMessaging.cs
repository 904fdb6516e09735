// Stand-in for Firebase Messaging (push topics). The push service is not rebuilt: the topics
// subscribed to are kept, and the host can deliver a message or a token with Receive.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		public static readonly HashSet<string> Topics = new HashSet<string>();

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		public static Task SubscribeAsync(string topic)
		{
			Topics.Add(topic);
			return Task.CompletedTask;
		}

		public static Task UnsubscribeAsync(string topic)
		{
			Topics.Remove(topic);
			return Task.CompletedTask;
		}

		public static void Receive(string token)
		{
			TokenReceived?.Invoke(null, new TokenReceivedEventArgs { Token = token });
		}

		public static void Receive(FirebaseMessage message)
		{
			MessageReceived?.Invoke(null, new MessageReceivedEventArgs { Message = message });
		}
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; set; }
	}

	public class FirebaseMessage
	{
		public FirebaseNotification Notification { get; set; }
		public string From { get; set; } = string.Empty;
		public Uri Link { get; set; }
		public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
	}

	public class FirebaseNotification
	{
		public string Title { get; set; }
	}
}
