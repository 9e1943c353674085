/*
 * Hosts a live exchange-rate page in a WebView2 control behind a loading overlay and drives it
 * through a Loading/Ready/Failed state machine. Start triggers Load, which checks the network,
 * installs and configures the browser runtime once if needed, and then navigates. On navigation
 * completion an embedded extraction script is run, and a 'ready' or 'fail' web message moves the
 * state to Ready or Failed. Three timers share that state: a watchdog fails a stalled load, a
 * retry timer reloads after a failure, and a refresh timer reloads a page that has been Ready for
 * ten minutes. Request and navigation filters keep the browser on HTTPS hosts from a fixed
 * allow-list.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace BellaVan
{
    /// <summary>
    /// نمایش نرخ ارز در WebView2 همراه با لایهٔ بارگذاری، تلاش دوباره و بازخوانی دوره‌ای
    /// </summary>
    internal sealed class DollarRateView : IDisposable
    {
        /// <summary>
        /// Loading covers everything from Load until an outcome arrives, and only in Loading do the
        /// completion and message handlers act.
        /// </summary>
        private enum State
        {
            Loading,
            Ready,
            Failed,
        }

        //— مسیر مستقیم برای نمایش نرخ دلار
        private const string PageUrl = "https://www.tgju.org/";

        /// <summary>
        /// Timeouts in milliseconds: 45 s to finish a load, 20 s before retrying after a failure,
        /// and 10 minutes between refreshes.
        /// </summary>
        private const int LoadTimeoutMs = 45 * 1000;
        private const int RetryMs = 20 * 1000;
        private const int RefreshMs = 10 * 60 * 1000;

        //— دامنه‌های مجاز صفحه و منابع آن
        private static readonly string[] AllowedHosts =
        {
            "tgju.org",
            "cloudflare.com",
            "gstatic.com",
            "googleapis.com",
        };

        //— آدرس‌های تبلیغاتی و آماری مسدود می‌شوند
        private static readonly string[] AdTokens =
        {
            "/banner",
            "/ads/",
            "/ad/",
            "advert",
            "sponsor",
            "doubleclick",
            "adservice",
            "analytics",
        };

        //— استایلی که پیش از ظاهر شدنِ صفحه همه چیز را مخفی می‌کند
        private const string HideScript =
            "(function(){var s=document.createElement('style');" +
            "s.id='__dr_hide';" +
            "s.textContent='html{visibility:hidden!important;background:#f1f5f9!important}';" +
            "document.documentElement.appendChild(s);})();";

        private readonly WebView2 web;
        private readonly DollarRateLoader loader;
        private readonly Timer watchdog = new Timer();
        private readonly Timer retry = new Timer();
        private readonly Timer refresh = new Timer();

        private State state = State.Loading;
        /// <summary>
        /// configured becomes true only after runtime setup and Configure succeed, so the browser
        /// is set up once per instance. initializing blocks re-entry while that setup is being
        /// awaited.
        /// </summary>
        private bool configured;
        private bool initializing;
        private bool disposed;
        private string extractScript;

        public DollarRateView(WebView2 web)
        {
            this.web = web;

            // The overlay is added to the browser's parent and brought to the front so it covers
            // the browser. The browser must already have a parent at this point.
            loader = new DollarRateLoader();
            loader.Dock = DockStyle.Fill;
            web.Parent.Controls.Add(loader);
            loader.BringToFront();

            watchdog.Interval = LoadTimeoutMs;
            watchdog.Tick += delegate
            {
                // One-shot timer: it stops itself on tick and fails only if no outcome has arrived
                // in the meantime.
                watchdog.Stop();
                if (state == State.Loading)
                    Fail("دریافت نرخ ارز بیش از حد طول کشید", "تا چند لحظه دیگر دوباره تلاش می‌شود");
            };

            retry.Interval = RetryMs;
            retry.Tick += delegate
            {
                // Also one-shot; Fail restarts it on each retryable failure.
                retry.Stop();
                Load();
            };

            refresh.Interval = RefreshMs;
            refresh.Tick += delegate
            {
                // Reloads only a page that is showing. Load sets Loading before navigating, so
                // this refresh navigation is not cancelled by OnNavigationStarting.
                if (state == State.Ready)
                    Load();
            };

            web.Disposed += delegate { Dispose(); };
        }

        public void Start()
        {
            loader.ShowLoading("در حال دریافت نرخ ارز...", "لطفاً چند لحظه صبر کنید");
            // The first load is deferred until the browser's window handle exists.
            if (web.IsHandleCreated)
                Load();
            else
                web.HandleCreated += delegate { Load(); };
        }

        /// <summary>
        /// Declared async void, so every failure has to be caught inside. The retry and refresh
        /// timers call it again, which is why setup is guarded by configured and initializing.
        /// </summary>
        private async void Load()
        {
            if (disposed)
                return;

            // Retry and refresh are stopped so that neither timer can start a second load while
            // this one runs.
            state = State.Loading;
            retry.Stop();
            refresh.Stop();
            loader.ShowLoading("در حال دریافت نرخ ارز...", "لطفاً چند لحظه صبر کنید");

            // With no network the load fails immediately and schedules a retry instead of waiting
            // for the watchdog.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                Fail("اتصال به اینترنت برقرار نیست",
                    "پس از وصل شدن اینترنت، نرخ ارز خودکار نمایش داده می‌شود");
                return;
            }

            // Stop followed by Start restarts the full 45 s countdown rather than continuing an
            // older one.
            watchdog.Stop();
            watchdog.Start();

            try
            {
                if (!configured)
                {
                    //— در حین آماده‌سازی، فراخوانی دوباره نادیده گرفته می‌شود
                    if (initializing)
                        return;
                    initializing = true;
                    try
                    {
                        // If the runtime is missing, an unsupported Windows version or an install
                        // already tried in this process gives a failure with no retry, because
                        // trying again could not change the result.
                        if (!WebView2Runtime.IsInstalled())
                        {
                            if (!WebView2Runtime.IsSupportedOs())
                            {
                                Fail("نرخ ارز روی این نسخه ویندوز نمایش داده نمی‌شود",
                                    "این بخش به ویندوز 10 یا 11 نیاز دارد؛ بقیه برنامه مشکلی ندارد", false);
                                return;
                            }
                            //— نصب فقط یک بار امتحان می‌شود
                            if (WebView2Runtime.InstallAttempted)
                            {
                                Fail("WebView2 Runtime روی این سیستم نصب نیست",
                                    "نصب آنلاین آن ممکن نشد؛ اینترنت را بررسی و برنامه را دوباره اجرا کنید", false);
                                return;
                            }

                            // The watchdog is paused during installation, which may take up to 10
                            // minutes and would otherwise be failed after 45 s. It is restarted
                            // once the runtime is in place.
                            watchdog.Stop();
                            loader.ShowLoading("در حال نصب WebView2 Runtime...",
                                "فقط بار اول؛ بسته به سرعت اینترنت چند دقیقه طول می‌کشد");
                            bool installed = await WebView2Runtime.InstallAsync();
                            // The instance may have been disposed while the install ran on a
                            // worker thread.
                            if (disposed)
                                return;
                            if (!installed)
                            {
                                Fail("WebView2 Runtime روی این سیستم نصب نیست",
                                    "نصب آنلاین آن ممکن نشد؛ اینترنت را بررسی و برنامه را دوباره اجرا کنید", false);
                                return;
                            }

                            loader.ShowLoading("در حال دریافت نرخ ارز...",
                                "لطفاً چند لحظه صبر کنید");
                            watchdog.Start();
                        }

                        await web.EnsureCoreWebView2Async();
                        await Configure();
                        // Set only after both awaits succeed. An exception leaves it false so the
                        // next Load retries setup, and finally clears initializing either way.
                        configured = true;
                    }
                    finally
                    {
                        initializing = false;
                    }
                }

                if (disposed)
                    return;

                web.CoreWebView2.Navigate(PageUrl);
            }
            catch (Exception)
            {
                // Any setup or navigation exception becomes a retryable failure.
                Fail("نمایش نرخ ارز ممکن نشد", "بررسی کنید WebView2 Runtime روی این سیستم نصب باشد");
            }
        }

        private async Task Configure()
        {
            CoreWebView2 core = web.CoreWebView2;

            CoreWebView2Settings settings = core.Settings;
            settings.AreDefaultContextMenusEnabled = false;
            settings.AreDevToolsEnabled = false;
            settings.AreDefaultScriptDialogsEnabled = false;
            settings.AreBrowserAcceleratorKeysEnabled = false;
            settings.IsStatusBarEnabled = false;
            settings.IsZoomControlEnabled = false;
            settings.IsPasswordAutosaveEnabled = false;
            settings.IsGeneralAutofillEnabled = false;
            settings.IsBuiltInErrorPageEnabled = false;
            web.AllowExternalDrop = false;

            //— همهٔ درخواست‌ها بررسی و درخواست‌های ناخواسته مسدود می‌شوند
            core.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
            // The "*" filter with context All routes every request of every type through
            // OnResourceRequested.
            core.WebResourceRequested += OnResourceRequested;
            core.NavigationStarting += OnNavigationStarting;
            core.NavigationCompleted += OnNavigationCompleted;

            core.NewWindowRequested += delegate(object s, CoreWebView2NewWindowRequestedEventArgs e)
            {
                // Marking the request handled without supplying a window suppresses pop-ups and
                // new-window links.
                e.Handled = true;
            };

            core.PermissionRequested += delegate(object s, CoreWebView2PermissionRequestedEventArgs e)
            {
                e.State = CoreWebView2PermissionState.Deny;
            };

            core.DownloadStarting += delegate(object s, CoreWebView2DownloadStartingEventArgs e)
            {
                e.Cancel = true;
            };

            // The hide script registered next runs as each document is created. Its background
            // #f1f5f9 matches the overlay's BackColor, so the page stays invisible against the
            // same colour.
            core.WebMessageReceived += OnWebMessage;

            //— اسکریپت پنهان‌سازی پیش از ساخته شدن هر صفحه اجرا می‌شود
            await core.AddScriptToExecuteOnDocumentCreatedAsync(HideScript);
        }

        private static bool IsAllowedHost(string host)
        {
            foreach (string allowed in AllowedHosts)
            {
                if (host.Equals(allowed, StringComparison.OrdinalIgnoreCase) ||
                    host.EndsWith("." + allowed, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        private void OnResourceRequested(object sender, CoreWebView2WebResourceRequestedEventArgs e)
        {
            Uri uri;
            // Unparseable and non-HTTP(S) requests, such as data: and blob:, get no response set,
            // so they proceed normally.
            if (!Uri.TryCreate(e.Request.Uri, UriKind.Absolute, out uri))
                return;

            //— داده/بلاب داخلی WebView را اصلاً دست نمی‌زنیم
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return;

            // Tokens are searched in the whole lower-cased URL, path and query included, and
            // before the host check. So even an allowed host is blocked for a URL like
            // ".../ads/x.js".
            string lower = uri.AbsoluteUri.ToLowerInvariant();
            foreach (string token in AdTokens)
            {
                if (lower.Contains(token))
                {
                    // An empty 403 response is served in place of the real request.
                    e.Response = web.CoreWebView2.Environment.CreateWebResourceResponse(
                        null, 403, "Blocked", "");
                    return;
                }
            }

            // Everything else must be HTTPS on an allowed host, so plain HTTP is blocked even for
            // listed hosts.
            if (uri.Scheme != Uri.UriSchemeHttps || !IsAllowedHost(uri.Host))
            {
                e.Response = web.CoreWebView2.Environment.CreateWebResourceResponse(
                    null, 403, "Blocked", "");
            }
        }

        private void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            //— ناوبری به بیرون از دامنه‌های مجاز و پس از آماده شدن صفحه مسدود است
            Uri uri;
            // HTTPS to an allowed host and about: pages pass. Anything else, and any navigation at
            // all while Ready, is cancelled, so clicks cannot move the shown page away.
            bool allowed = Uri.TryCreate(e.Uri, UriKind.Absolute, out uri) &&
                ((uri.Scheme == Uri.UriSchemeHttps && IsAllowedHost(uri.Host)) ||
                 uri.Scheme == "about");
            if (!allowed || state == State.Ready)
                e.Cancel = true;
        }

        private async void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // Completions outside Loading, such as late ones after a failure, are ignored.
            if (disposed || state != State.Loading)
                return;

            // A cancelled navigation, such as one cancelled in OnNavigationStarting, is not
            // treated as a failure, and the watchdog still bounds the wait.
            if (!e.IsSuccess)
            {
                //— ناوبریِ لغوشده خطا حساب نمی‌شود
                if (e.WebErrorStatus == CoreWebView2WebErrorStatus.OperationCanceled)
                    return;
                Fail("دریافت نرخ ارز ممکن نشد", "اتصال اینترنت یا دسترسی به سایت را بررسی کنید");
                return;
            }

            Uri host;
            // If the final document is off the allow-list, the script is not run and the watchdog
            // later fails the load.
            if (!Uri.TryCreate(web.CoreWebView2.Source, UriKind.Absolute, out host) ||
                !IsAllowedHost(host.Host))
                return;

            try
            {
                // The script's return value is unused; the outcome arrives afterwards as a web
                // message.
                await web.CoreWebView2.ExecuteScriptAsync(GetExtractScript());
            }
            catch (Exception)
            {
                // This also catches GetExtractScript throwing when no matching resource is
                // embedded.
                Fail("نمایش نرخ ارز ممکن نشد", "تا چند لحظه دیگر دوباره تلاش می‌شود");
            }
        }

        private async void OnWebMessage(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            if (disposed || state != State.Loading)
                return;

            string message;
            try
            {
                // Throws for non-string messages, which are then ignored.
                message = e.TryGetWebMessageAsString();
            }
            catch (Exception)
            {
                return;
            }

            if (message == "ready")
            {
                //— کمی صبر می‌کنیم تا صفحه کامل نمایش داده شود
                await Task.Delay(150);
                // Checked again after the 150 ms delay, because a failure, timeout or disposal may
                // have happened in the meantime.
                if (!disposed && state == State.Loading)
                    Ready();
            }
            else if (message == "fail")
            {
                Fail("دریافت نرخ ارز ممکن نشد", "تا چند لحظه دیگر دوباره تلاش می‌شود");
            }
        }

        private string GetExtractScript()
        {
            // The script is read once from the embedded resource whose name ends with
            // DollarRateExtract.js and then cached. First throws if no such resource exists.
            if (extractScript == null)
            {
                var asm = typeof(DollarRateView).Assembly;
                string resource = System.Linq.Enumerable.First(
                    asm.GetManifestResourceNames(),
                    n => n.EndsWith("DollarRateExtract.js", StringComparison.OrdinalIgnoreCase));
                using (var stream = new StreamReader(
                    asm.GetManifestResourceStream(resource), Encoding.UTF8))
                {
                    extractScript = stream.ReadToEnd();
                }
            }
            return extractScript;
        }

        private void Ready()
        {
            state = State.Ready;
            watchdog.Stop();
            retry.Stop();
            loader.HideLoader();
            // Stop followed by Start makes the 10-minute refresh count from this successful load.
            refresh.Stop();
            refresh.Start();
        }

        private void Fail(string title, string hint)
        {
            Fail(title, hint, true);
        }

        private void Fail(string title, string hint, bool retryLater)
        {
            if (disposed)
                return;

            // While Failed, the watchdog, late completions and web messages all do nothing until
            // the next Load.
            state = State.Failed;
            watchdog.Stop();
            refresh.Stop();
            loader.ShowError(title, hint);

            // Stopped first so that each new failure restarts the full 20 s delay. Permanent
            // failures leave it stopped.
            retry.Stop();
            if (retryLater)
                retry.Start();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            // Idempotent. The browser control itself is not disposed here, and the disposed flag
            // makes pending async continuations return early.
            disposed = true;
            watchdog.Dispose();
            retry.Dispose();
            refresh.Dispose();
            loader.Dispose();
        }
    }
}
