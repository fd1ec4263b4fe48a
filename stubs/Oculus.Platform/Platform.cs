// Stand-in for the app store's platform SDK. It is not the store: it answers that the user is not entitled
// to the application. Only a test's own call to Entitlements.SetEntitledForTest may say otherwise.
namespace Oculus.Platform
{
	public static class Core
	{
		public static void AsyncInitialize(string appId)
		{
			UnityEngine.Debug.Log("Platform initialised");
		}
	}

	public class Message
	{
		public delegate void Callback(Message message);

		public bool IsError { get; internal set; }
	}

	public class Request
	{
		readonly Message _message;

		internal Request(Message message)
		{
			_message = message;
		}

		public void OnComplete(Message.Callback callback)
		{
			callback(_message);
		}
	}

	public static class Entitlements
	{
		static bool sEntitled;

		public static void SetEntitledForTest(bool entitled)
		{
			sEntitled = entitled;
		}

		public static Request IsUserEntitledToApplication()
		{
			return new Request(new Message { IsError = !sEntitled });
		}
	}
}
