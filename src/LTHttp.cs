/*
 * Checks a site id against a remote service and posts telemetry, both through a native HTTP
 * library. Each request is a fire-and-forget call into the native HTTPRequest export. The native
 * side later calls a stored managed callback with the request id, a transport success flag, the
 * status code and the response text. It also passes back an opaque extra pointer, which here
 * carries the caller's completion delegate as a function pointer. Site-id results are kept in the
 * process-wide MemoryCache for five minutes under the site id, so a repeat check answers at once
 * without a request. The finalizer tells the native library that HTTP work is finished.
 */
using System;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using System.Runtime.Caching;
using System.Text.RegularExpressions;

namespace CustomBA
{
	class LTHttp
	{
		/// <summary>
		/// Signature the native library calls back with; both strings are marshalled as ANSI.
		/// </summary>
		delegate void LTHTTPRequestCallback([MarshalAs(UnmanagedType.LPStr)] string id, bool success, int result_code, [MarshalAs(UnmanagedType.LPStr)] string result, IntPtr extra);

		[DllImport("lthttp.dll", EntryPoint = "HTTPRequest")]
		public static extern void LTHTTPRequest([MarshalAs(UnmanagedType.LPStr)] string userAgent, [MarshalAs(UnmanagedType.LPStr)] string id, [MarshalAs(UnmanagedType.LPStr)] string url, [MarshalAs(UnmanagedType.LPStr)] string data, IntPtr callback, IntPtr extra);

		[DllImport("lthttp.dll", EntryPoint = "HTTPFinished")]
		public static extern void LTHTTPFinished();

		// https://msdn.microsoft.com/en-gb/library/system.runtime.caching.memorycache.default(v=vs.110).aspx
		ObjectCache cache = MemoryCache.Default;

		/// <summary>
		/// Both delegates are held in fields so they stay reachable while native code holds the
		/// function pointers made from them.
		/// </summary>
		private LTHTTPRequestCallback site_callback;
		private LTHTTPRequestCallback telemetry_callback;

		private Models.BAModel Model;
		private string userAgent;

		public delegate void IsValidSiteCallback(SiteIDResult result);
		public delegate void PostTelemetryCallback();

		/// <summary>
		/// Accepts exactly eight digits, split into year, month and day groups.
		/// </summary>
		Regex re_maint_expires = new Regex(@"^(\d{4})(\d\d)(\d\d)$");

		public LTHttp(Models.BAModel model)
		{
			Model = model;
			// User agent has the form "name/version", with the version taken from the model.
			userAgent = string.Format("{0}/{1}", "BriralixONE Installer", model.Version);
			site_callback = new LTHTTPRequestCallback(ValidSiteIDCallback);
			telemetry_callback = new LTHTTPRequestCallback(TelemetryCallback);
		}

		~LTHttp()
		{
			LTHTTPFinished();
		}

		private void LogMessage(string s)
		{
			Model.LogMessage(string.Format("LTHTTP : {0}", s));
		}

		private void TelemetryCallback(string id, bool http_success, int result_code, string response, IntPtr extra)
		{
			LogMessage(string.Format("Telemetry response, success = {0}, code = {1}, text = {2}", http_success, result_code, response));

			// execute the completion callback
			if (extra != IntPtr.Zero)
			{
				// The caller's delegate is rebuilt from the pointer passed as extra in
				// SendTelemetry; a zero pointer means no completion was requested.
				PostTelemetryCallback x = (PostTelemetryCallback)Marshal.GetDelegateForFunctionPointer(extra, typeof(PostTelemetryCallback));
				x();
			}
		}

		public void SendTelemetry(string data, PostTelemetryCallback callback)
		{
			LogMessage("SendTelemetry");
			string unique_key = "telemetry";
			// Every telemetry request uses the same fixed id, since the telemetry callback ignores
			// it.
			LTHTTPRequest(userAgent, unique_key, "https://update.briralix.example/api/telemetry?action=add", data, Marshal.GetFunctionPointerForDelegate(telemetry_callback), callback == null ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(callback));
		}

		/// <summary>
		/// The id is the site id sent as the request id. A transport failure gives an error
		/// carrying the response text, and a non-200 status gives an error naming the code. A 200
		/// with success true and a well-formed maint_expires gives valid or expired. Any other
		/// reply gives the shared invalid result. The finally block runs after the early returns
		/// too.
		/// </summary>
		private void ValidSiteIDCallback(string id, bool http_success, int result_code, string response, IntPtr extra)
		{
			SiteIDResult result = null;
			try
			{
				if (!http_success)
				{
					result = new SiteIDResult(response);
					return;
				}

				if (result_code != 200)
				{
					result = new SiteIDResult(string.Format("Server returned status code {0}", result_code));
					return;
				}

				// If deserializing or indexing throws, result stays null, so the finally block
				// neither caches nor calls back.
				dynamic dataobject = new JavaScriptSerializer().Deserialize<dynamic>(response);
				if (dataobject["success"] && dataobject["maint_expires"] != null)
				{
					string maint_expires = dataobject["maint_expires"];
					Match match = re_maint_expires.Match(maint_expires);
					if (match.Success)
					{
						// Make a DateTime from the strings
						DateTime then = new DateTime(Convert.ToInt16(match.Groups[1].Value), Convert.ToInt16(match.Groups[2].Value), Convert.ToInt16(match.Groups[3].Value));
						DateTime now = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
						// Both dates are at midnight, so this is whole days: an expiry of today
						// gives 0 and counts as expired, tomorrow gives 1 and counts as valid.
						int days = (int)((then - now).Days);
						result = new SiteIDResult(days > 0 ? SiteIDResult.SiteIDResultEnum.valid : SiteIDResult.SiteIDResultEnum.expired);
					}
				}
				if (result == null)
				{
					result = Constants.SiteIDResultInvalid;
				}
			}
			finally
			{
				if (result != null)
				{
					// Add a 5 minute cache item for the site-id in case the request is repeated
					if (result.Result == SiteIDResult.SiteIDResultEnum.expired || result.Result == SiteIDResult.SiteIDResultEnum.invalid || result.Result == SiteIDResult.SiteIDResultEnum.valid)
					{
						cache.Add(id, result, DateTime.Now.AddMinutes(5));
					}

					// execute the completion callback
					if (extra != IntPtr.Zero)
					{
						IsValidSiteCallback x = (IsValidSiteCallback)Marshal.GetDelegateForFunctionPointer(extra, typeof(IsValidSiteCallback));
						x(result);
					}
				}
			}
		}



		/// <summary>
		/// A blank id answers invalid at once and a cached id answers from the cache, both
		/// synchronously. Otherwise the request goes out with the id and release URL-encoded as
		/// form data, and the answer arrives later through ValidSiteIDCallback.
		/// </summary>
		public void IsValidSiteID(string siteid, IsValidSiteCallback callback)
        {
			LogMessage(string.Format("IsValidSiteID \"{0}\"", siteid));

			if (string.IsNullOrWhiteSpace(siteid))
			{
				// Don't send a request if there's no site id. Just start the job
				LogMessage("Just return false");
				callback.Invoke(Constants.SiteIDResultInvalid);
				return;
			}

			LogMessage(string.Format("Request {0}", "https://support.briralix.example/api/rest.php?action=check"));

			if (cache.Contains(siteid))
			{
				LogMessage(string.Format("Returning cached item {0} {1}", cache[siteid].GetType().ToString(), cache[siteid]));
				callback.Invoke((SiteIDResult)cache[siteid]);
				return;
			}
			// The site id doubles as the request id so the callback can cache the result under it.
			LTHTTPRequest(userAgent, siteid, "https://support.briralix.example/api/rest.php?action=check", string.Format("id={0}&release={1}", System.Web.HttpUtility.UrlEncode(siteid), System.Web.HttpUtility.UrlEncode(Model.Version.ToString())), Marshal.GetFunctionPointerForDelegate(site_callback), Marshal.GetFunctionPointerForDelegate(callback));
        }
	}
}
