// Stand-in for the Facebook Unity SDK's result types (Facebook.Unity IResult and its kinds): one result class built from the call's own data.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string RawResult { get; }
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult { }
	public interface ILoginResult : IResult { }
	public interface IPayResult : IResult { }

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	public interface IAppLinkResult : IResult
	{
		string Url { get; }
	}

	/// <summary>A result whose RawResult is the JSON of its dictionary (or an error text).</summary>
	internal class StandInResult : IGraphResult, ILoginResult, IPayResult, IAppRequestResult, IAppLinkResult
	{
		public string RawResult { get; private set; }
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
		public string Url { get; set; }

		public StandInResult(IDictionary<string, object> data)
		{
			ResultDictionary = data ?? new Dictionary<string, object>();
			RawResult = JsonSerializer.Serialize(ResultDictionary);
		}

		public static StandInResult Failed(string error)
		{
			StandInResult result = new StandInResult(null);
			result.Error = error;
			result.RawResult = error;
			return result;
		}

		public override string ToString()
		{
			return Error ?? RawResult;
		}
	}
}
