// Stand-in for the Facebook SDK for Unity (Facebook.Unity and its Facebook.MiniJSON): a plain
// sign-in with no network. The user it signs in comes from the environment variable FB_USER as
// "id:name" (e.g. "42:Ann"); with no FB_USER the login is cancelled. As with the real SDK, the
// callbacks run later, on a following frame. Sharing answers Cancelled. No result carries an Error.
// MiniJSON's Json is handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public delegate void InitDelegate();

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		bool Cancelled { get; }
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IShareResult : IResult { }

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	class Result : ILoginResult, IShareResult, IGraphResult
	{
		public bool Cancelled { get; set; }
		public string Error { get; set; }
		public string RawResult { get; set; }
		public Texture2D Texture { get; set; }
	}

	public static class FB
	{
		static string userId, userName;
		// Callbacks asked for in one frame run on the next one.
		static List<Action> queued = new List<Action>(), due = new List<Action>();

		static FB()
		{
			Time.onFrame += Tick;
		}

		static void Tick()
		{
			List<Action> run = due;
			due = queued;
			queued = new List<Action>();
			foreach (Action a in run)
				a();
		}

		static void Later(Action a)
		{
			queued.Add(a);
		}

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete)
		{
			Later(() => {
				IsInitialized = true;
				if (onInitComplete != null)
					onInitComplete();
			});
		}

		public static void ActivateApp()
		{
		}

		/// <summary>Signs in the FB_USER user ("id:name"); with none set the result is Cancelled.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Later(() => {
				string user = Environment.GetEnvironmentVariable("FB_USER");
				Result result = new Result();
				if (string.IsNullOrEmpty(user)) {
					result.Cancelled = true;
				} else {
					int i = user.IndexOf(':');
					userId = i < 0 ? user : user.Substring(0, i);
					userName = i < 0 ? user : user.Substring(i + 1);
					IsLoggedIn = true;
				}
				if (callback != null)
					callback(result);
			});
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			userId = userName = null;
		}

		/// <summary>"/me..." answers {"id","name"} of the signed-in user; "/ID/picture?...&width=W&height=H"
		/// answers a blank W x H texture.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			Later(() => {
				Result result = new Result();
				if (query.StartsWith("/me")) {
					result.RawResult = JsonSerializer.Serialize(new Dictionary<string, string> { { "id", userId }, { "name", userName } });
				} else {
					result.Texture = new Texture2D(QueryInt(query, "width", 50), QueryInt(query, "height", 50));
				}
				if (callback != null)
					callback(result);
			});
		}

		static int QueryInt(string query, string key, int otherwise)
		{
			int q = query.IndexOf('?');
			if (q < 0)
				return otherwise;
			foreach (string part in query.Substring(q + 1).Split('&')) {
				int value;
				if (part.StartsWith(key + "=") && int.TryParse(part.Substring(key.Length + 1), out value))
					return value;
			}
			return otherwise;
		}

		/// <summary>No dialog is shown: the share answers Cancelled.</summary>
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			Later(() => {
				if (callback != null)
					callback(new Result { Cancelled = true });
			});
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long
		/// or double; null text gives null.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			using (JsonDocument doc = JsonDocument.Parse(json))
				return Convert(doc.RootElement);
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject())
					obj[p.Name] = Convert(p.Value);
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				if (e.TryGetInt64(out l))
					return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
