namespace BellaVan.Classes.Moadian
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Security.Cryptography;
	using System.Text;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;


	public sealed class MoadianResponse
	{
		public bool Ok;				// the HTTP request itself succeeded (status 2xx).
		public ApiFailure Failure;		// what went wrong when it did not; the shell shows a different Persian text for each case.
		public int HttpStatus;
		public string Message;			// Persian explanation when present (a short Persian default, else the server's description).
		public string Raw;				// response body as text.
		public JToken Json;				// parsed body, null when it is not JSON.
	}

	public sealed class MoadianPacket
	{
		public string Uid;				// X-request-ID of this invoice.
		public string InvoiceJson;		// serialized InvoiceRequest (never changes after it was first signed).
	}

	/// <summary>
	/// The requests-manager request pipeline.
	/// Every request:
	///  1) sign a one-minute nonce (+clientId) with the fiscal device's own private key (RS256) -> /nonce answer;
	///  2) call the resource with "Authorization: Bearer &lt;that signature&gt;";
	///  3) the transferred documents are first signed (RS256) and then encrypted with the RSA public key the
	///     department server published.
	/// Security measures: SecurityProtocol Tls12 enabled.
	/// 400 answers are not retried: for a transferred invoice a 400 is the ISC's verdict; retrying it buys nothing.
	/// </summary>
	public sealed class MoadianApi : IDisposable
	{
		public const string DefaultBaseUrl = "https://tp.tax.gov.ir/requestsmanager/api/v2";

		readonly string baseUrl;
		readonly string memoryId;
		readonly RSA key;				// the fiscal device's own private key (the one whose public half was registered at the Tax System)
		readonly string certificateBase64;
		RSA serverKey;					// department-server public key (issuing + encrypted inquiry keys)
		string serverKeyId;
		bool serverInfoTried;

		static MoadianApi()
		{
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
		}

		readonly List<RSA> organizationKeys = new List<RSA>();
		public int TimeoutSeconds = 60;

		public MoadianApi(string baseUrl, string memoryId, RSA privateKey, string certificateBase64)
		{
			// The trailing slash is removed because every path appended later starts with "/".
			this.baseUrl = string.IsNullOrWhiteSpace(baseUrl) ? DefaultBaseUrl : baseUrl.Trim().TrimEnd('/');
			// A null id becomes "". The same normalized value is sent as clientId in the token and
			// as fiscalId in requests.
			this.memoryId = (memoryId ?? "").Trim().ToUpperInvariant();
			key = privateKey;
			this.certificateBase64 = certificateBase64;
		}

		public string MemoryId { get { return memoryId; } }

		/// <summary>One bearer token: /nonce -> sign {nonce, clientId} with RS256 + the certificate.</summary>
		string Token(out MoadianResponse failure)
		{
			// The nonce lives 60 seconds. Every authorized call gets a new one, so each call costs
			// two round-trips.
			failure = Send("GET", "/nonce?timeToLive=60", null, null);
			if (!failure.Ok) return null;
			string nonce = failure.Json != null ? Str(failure.Json.SelectToken("nonce")) : null;
			if (string.IsNullOrEmpty(nonce))
			{
				// A 2xx answer without a nonce is treated as a definite rejection.
				failure.Ok = false; failure.Failure = ApiFailure.Rejected; failure.Message = "سامانه مودیان رشته یکبار مصرف (nonce) نداد.";
				return null;
			}
			// A non-null failure tells Authorized that no token was made. On success it is reset
			// so the caller goes on to the real request.
			failure = null;
			var body = new JObject(new JProperty("nonce", nonce), new JProperty("clientId", memoryId));
			return MoadianCrypto.SignJws(key, certificateBase64, body.ToString(Formatting.None), DateTime.UtcNow);
		}

		/// <summary>Token + request; never retries (a retry is left to the outbox scheduler).</summary>
		MoadianResponse Authorized(string method, string pathAndQuery, string body)
		{
			MoadianResponse failure;
			string token = Token(out failure);
			// The resource itself was never called, so an Unknown from the nonce step is reported
			// as Offline.
			if (token == null) return NotSent(failure);
			return Send(method, pathAndQuery, token, body);
		}

		static MoadianResponse NotSent(MoadianResponse r)
		{
			// A wrong memory id / key is reported by the server as a non-2xx answer (-> Rejected); no answer at all -> offline.
			if (r.Failure == ApiFailure.Unknown) r.Failure = ApiFailure.Offline;
			return r;
		}

		// ------------------------------ GET /server-information ------------------------------

		/// <summary>Pulls the department server's public keys (its public keys are used for issuing invoices and
		/// for verifying signed responses). </summary>
		public MoadianResponse ServerInformation()
		{
			// Set before the call, so VerifyResponseSign asks the server at most once per
			// instance, even when that attempt fails.
			serverInfoTried = true;
			MoadianResponse r = Authorized("GET", "/server-information", null);
			if (!r.Ok) return r;
			// The old keys are dropped as soon as a 2xx arrives. If no usable key follows, the
			// list stays empty while serverKey keeps its previous value.
			foreach (RSA k in organizationKeys) k.Dispose();
			organizationKeys.Clear();
			JToken keys = r.Json != null ? r.Json.SelectToken("publicKeys") : null;
			// Preference order: an RSA key with purpose "1", then any RSA key, then the first key
			// listed. If publicKeys is absent, k0 is null.
			JToken k0 = (keys != null ? keys.FirstOrDefault(k => string.Equals(Str(k["algorithm"]), "RSA", StringComparison.OrdinalIgnoreCase) && Str(k["purpose"]) == "1")
				?? keys.FirstOrDefault(k => string.Equals(Str(k["algorithm"]), "RSA", StringComparison.OrdinalIgnoreCase))
				?? keys.FirstOrDefault() : null);
			if (k0 == null || string.IsNullOrEmpty(Str(k0["key"])))
			{
				r.Ok = false;
				r.Failure = ApiFailure.Rejected;
				r.Message = "کلید عمومی سازمان در اطلاعات سرور مودیان نبود.";
				return r;
			}
			try
			{
				serverKey = MoadianCrypto.ReadPublicKey(Str(k0["key"]));
				serverKeyId = Str(k0["id"]);
				// Keep every published key: a response may be signed with a key that is not the first one in the list.
				foreach (JToken k in keys)
					try { organizationKeys.Add(MoadianCrypto.ReadPublicKey(Str(k["key"]))); } catch (Exception) { }
			}
			catch (Exception ex)
			{
				r.Ok = false;
				r.Failure = ApiFailure.Rejected;
				r.Message = "کلید عمومی سازمان خوانده نشد: " + ex.Message;
			}
			return r;
		}

		/// <summary>Checks a compact JWS signed by the server against the organization's published keys.
		/// true/false when keys are known; null when the signature is empty or no key is available.</summary>
		public bool? VerifyResponseSign(string sign)
		{
			if (string.IsNullOrEmpty(sign)) return null;
			if (organizationKeys.Count == 0 && !serverInfoTried) ServerInformation();
			if (organizationKeys.Count == 0) return null;
			// True if any published key verifies. False only when all known keys reject the
			// signature.
			return organizationKeys.Any(k => MoadianCrypto.VerifyJws(k, sign));
		}

		// ------------------------------ GET /fiscal-information / /taxpayer ------------------------------

		public MoadianResponse FiscalInformation()
		{
			return Authorized("GET", "/fiscal-information?memoryId=" + Uri.EscapeDataString(memoryId), null);
		}

		public MoadianResponse Taxpayer(string economicCode)
		{
			return Authorized("GET", "/taxpayer?economicCode=" + Uri.EscapeDataString(economicCode ?? ""), null);
		}

		// ------------------------------ POST /invoice ------------------------------

		/// <summary>POST /invoice: each packet is signed with the fiscal device's own RS256 key and then encrypted
		/// (JWE) with the department server's public key (one signed-then-encrypted packet per invoice).</summary>
		public MoadianResponse SendInvoices(IList<MoadianPacket> packets)
		{
			// The server key is fetched once and reused by later batches on this instance.
			if (serverKey == null)
			{
				MoadianResponse info = ServerInformation();
				if (!info.Ok) return NotSent(info);
			}
			var array = new JArray();
			try
			{
				foreach (MoadianPacket p in packets)
				{
					// Signed again on every send with the current time, so each repost of the same
					// InvoiceJson carries a new signature.
					string signed = MoadianCrypto.SignJws(key, certificateBase64, p.InvoiceJson, DateTime.UtcNow);
					string payload = MoadianCrypto.EncryptJwe(serverKey, serverKeyId, signed);
					array.Add(new JObject(new JProperty("payload", payload),
						new JProperty("header", new JObject(new JProperty("requestTraceId", p.Uid), new JProperty("fiscalId", memoryId)))));
				}
			}
			catch (Exception ex)
			{
				// The first packet that fails to sign or encrypt aborts the whole batch, and
				// nothing is posted.
				return new MoadianResponse { Failure = ApiFailure.Rejected, Message = "امضا یا رمز صورتحساب انجام نشد: " + ex.Message };
			}
			// Gets its own fresh nonce. A first call can therefore cost four round-trips: nonce
			// and server-information, then nonce and invoice.
			return Authorized("POST", "/invoice", array.ToString(Formatting.None));
		}

		// ------------------------------ inquiries ------------------------------

		public MoadianResponse InquiryByUid(IEnumerable<string> uids, DateTime start, DateTime end)
		{
			var q = new StringBuilder("/inquiry-by-uid?fiscalId=").Append(Uri.EscapeDataString(memoryId));
			foreach (string u in uids) q.Append("&uidList=").Append(Uri.EscapeDataString(u));
			q.Append("&start=").Append(Uri.EscapeDataString(TimeParameter(start)));
			q.Append("&end=").Append(Uri.EscapeDataString(TimeParameter(end)));
			return Authorized("GET", q.ToString(), null);
		}

		public MoadianResponse InquiryByReference(IEnumerable<string> referenceNumbers, DateTime start, DateTime end)
		{
			var q = new StringBuilder("/inquiry-by-reference-id?");
			bool first = true;
			foreach (string r in referenceNumbers) { q.Append(first ? "" : "&").Append("referenceIds=").Append(Uri.EscapeDataString(r)); first = false; }
			q.Append("&start=").Append(Uri.EscapeDataString(TimeParameter(start)));
			q.Append("&end=").Append(Uri.EscapeDataString(TimeParameter(end)));
			return Authorized("GET", q.ToString(), null);
		}

		public MoadianResponse InquiryInvoiceStatus(IEnumerable<string> taxIds)
		{
			var q = new StringBuilder("/inquiry-invoice-status?");
			bool first = true;
			foreach (string t in taxIds) { q.Append(first ? "" : "&").Append("taxIds=").Append(Uri.EscapeDataString(t)); first = false; }
			return Authorized("GET", q.ToString(), null);
		}

		// ------------------------------ POST /invoice-payment ------------------------------

		/// <param name="paymentMethod">"checkout" (epay) or "tdts" (government sale terminal).</param>
		public MoadianResponse PostPayment(string taxId, long paidAmount, long paymentDateMilliseconds, string paymentMethod, string terminalNumber, string referenceNumber)
		{
			var body = new JObject(new JProperty("taxId", taxId), new JProperty("paidAmount", paidAmount),
				new JProperty("paymentDate", paymentDateMilliseconds), new JProperty("paymentMethod", paymentMethod));
			if (!string.IsNullOrWhiteSpace(terminalNumber)) body.Add("terminalNumber", terminalNumber.Trim());
			if (!string.IsNullOrWhiteSpace(referenceNumber)) body.Add("referenceNumber", referenceNumber.Trim());
			return Authorized("POST", "/invoice-payment", body.ToString(Formatting.None));
		}
		static string TimeParameter(DateTime local)
		{
			// The value is taken as local wall-clock time and is not converted. A Utc or
			// Unspecified value keeps its clock reading and gets the local offset.
			var dto = new DateTimeOffset(DateTime.SpecifyKind(local, DateTimeKind.Local));
			// Gives seven fraction digits followed by a literal "00", then the local offset as
			// ±hh:mm.
			return dto.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'00'zzz", CultureInfo.InvariantCulture);
		}

		// ------------------------------ transport ------------------------------

		MoadianResponse Send(string method, string pathAndQuery, string token, string body)
		{
			var result = new MoadianResponse();
			// Checked before any request object is made, so Offline is returned with no network
			// attempt.
			if (!NetworkInterface.GetIsNetworkAvailable())
			{
				result.Failure = ApiFailure.Offline;
				result.Message = "اتصال اینترنت برقرار نیست.";
				return result;
			}
			HttpWebRequest request;
			try { request = (HttpWebRequest)WebRequest.Create(baseUrl + pathAndQuery); }
			catch (Exception ex) { result.Failure = ApiFailure.Rejected; result.Message = "آدرس سامانه مودیان نامعتبر است: " + ex.Message; return result; }

			request.Method = method;
			// Applies to both connecting and reading/writing. The floor is 10 s, so 0 or a
			// negative value gives 10000 ms and 60 gives 60000 ms.
			request.Timeout = request.ReadWriteTimeout = Math.Max(10, TimeoutSeconds) * 1000;
			request.UserAgent = "iHesab";
			request.Accept = "application/json";
			request.Headers[HttpRequestHeader.CacheControl] = "no-cache";
			if (token != null) request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;

			bool wrote = false;
			try
			{
				if (body != null)
				{
					byte[] bytes = Encoding.UTF8.GetBytes(body);
					request.ContentType = "application/json";
					request.ContentLength = bytes.Length;
					using (Stream s = request.GetRequestStream())
					{
						wrote = true;
						s.Write(bytes, 0, bytes.Length);
					}
				}
				// Reached for both GET and POST. Once the request stream has opened, or
				// GetResponse has started, any later failure counts as possibly delivered and is
				// reported as Unknown rather than Offline.
				wrote = true; // a GET request was sent
				using (var response = (HttpWebResponse)request.GetResponse()) Read(response, result);
			}
			catch (WebException wex)
			{
				// A 4xx/5xx arrives here as a WebException with a response, and its body is still
				// read for the error text.
				var response = wex.Response as HttpWebResponse;
				if (response == null)
				{
					// Either the transport could not reach the server (offline / bad name / proxy / TLS), or a reachable
					// server dropped the exchange after the device finished sending the request.
					// The latter must stay Unknown so the shell inquires instead of blindly re-signing and reposting.
					bool unreachable = wex.Status == WebExceptionStatus.NameResolutionFailure
						|| wex.Status == WebExceptionStatus.ConnectFailure || wex.Status == WebExceptionStatus.ProxyNameResolutionFailure
						|| wex.Status == WebExceptionStatus.SecureChannelFailure || wex.Status == WebExceptionStatus.TrustFailure;
					// These statuses mean the connection was never made, so they count as Offline
					// even when wrote is already true.
					result.Failure = unreachable || !wrote ? ApiFailure.Offline : ApiFailure.Unknown;
					result.Message = result.Failure == ApiFailure.Offline ? "اتصال به سامانه مودیان برقرار نشد (" + wex.Status + ")." : "جواب سامانه مودیان نرسید (" + wex.Status + "). شاید درخواست رسیده باشد؛ با استعلام وضعیت را بگیرید.";
					return result;
				}
				using (response) Read(response, result);
			}
			catch (Exception ex) { result.Failure = wrote ? ApiFailure.Unknown : ApiFailure.Offline; result.Message = ex.Message; return result; }

			// A body that is not JSON leaves Json null. Message then holds only the Persian
			// default, because ErrorText returns "".
			try { result.Json = string.IsNullOrWhiteSpace(result.Raw) ? null : JToken.Parse(result.Raw); } catch (JsonException) { result.Json = null; }
			result.Ok = result.HttpStatus >= 200 && result.HttpStatus < 300;
			if (!result.Ok)
			{
				// 400 is a definite rejection (the outbox records Rejected without retrying); 401/403/514 likewise.
				result.Failure = result.HttpStatus >= 500 ? ApiFailure.Unknown : ApiFailure.Rejected;
				string detail = ErrorText(result.Json);
				result.Message = (result.HttpStatus == 401 || result.HttpStatus == 403
					? "سامانه مودیان هویت را نپذیرفت (شناسه حافظه، کلید خصوصی یا گواهی را بررسی کنید). "
					: "سامانه مودیان درخواست را نپذیرفت (HTTP " + result.HttpStatus + "). ") + detail;
			}
			return result;
		}

		static void Read(HttpWebResponse response, MoadianResponse result)
		{
			result.HttpStatus = (int)response.StatusCode;
			using (Stream s = response.GetResponseStream())
			using (var reader = new StreamReader(s, Encoding.UTF8)) result.Raw = reader.ReadToEnd();
		}

		public static string ErrorText(JToken json)
		{
			if (json == null || json.Type != JTokenType.Object) return "";
			var parts = new List<string>();
			JToken errors = json["errors"];
			if (errors != null && errors.Type == JTokenType.Array)
				foreach (JToken e in errors)
					parts.Add(e.Type == JTokenType.Object ? Join(Str(e["code"]), Str(e["message"]) ?? Str(e["detail"])) : e.ToString());
			if (parts.Count == 0)
			{
				// Used only when the errors array gave nothing.
				string m = Str(json["message"]) ?? Str(json["error"]) ?? Str(json["detail"]);
				if (!string.IsNullOrEmpty(m)) parts.Add(m);
			}
			return string.Join(" | ", parts);
		}

		internal static string Str(JToken t)
		{
			if (t == null || t.Type == JTokenType.Null || t.Type == JTokenType.Undefined) return null;
			// Values are formatted with the invariant culture, so 1.5 stays "1.5". Objects and
			// arrays come back as compact JSON.
			if (t is JValue) return Convert.ToString(((JValue)t).Value, CultureInfo.InvariantCulture);
			return t.ToString(Formatting.None);
		}

		internal static string Join(string code, string message)
		{
			// ("E1","bad") gives "E1: bad", (null,"bad") gives "bad", ("E1",null) gives "E1", and
			// both empty gives "".
			if (string.IsNullOrEmpty(code)) return message ?? "";
			return string.IsNullOrEmpty(message) ? code : code + ": " + message;
		}

		public void Dispose()
		{
			// The device private key passed to the constructor is not disposed here. It remains
			// the caller's to dispose.
			if (serverKey != null) serverKey.Dispose();
			foreach (RSA k in organizationKeys) k.Dispose();
			organizationKeys.Clear();
		}
	}
}
