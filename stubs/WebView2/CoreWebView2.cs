// Stand-in for the WebView2 core object: records settings and handlers and reports every navigation as not loaded, since no browser runs here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Microsoft.Web.WebView2.Core
{
    public enum CoreWebView2WebResourceContext
    {
        All
    }

    public enum CoreWebView2PermissionState
    {
        Default,
        Allow,
        Deny
    }

    public enum CoreWebView2WebErrorStatus
    {
        Unknown,
        OperationCanceled
    }

    public class CoreWebView2Settings
    {
        public bool AreDefaultContextMenusEnabled { get; set; }
        public bool AreDevToolsEnabled { get; set; }
        public bool AreDefaultScriptDialogsEnabled { get; set; }
        public bool AreBrowserAcceleratorKeysEnabled { get; set; }
        public bool IsStatusBarEnabled { get; set; }
        public bool IsZoomControlEnabled { get; set; }
        public bool IsPasswordAutosaveEnabled { get; set; }
        public bool IsGeneralAutofillEnabled { get; set; }
        public bool IsBuiltInErrorPageEnabled { get; set; }
    }

    public class CoreWebView2Environment
    {
        /// <summary>The installed browser runtime's version; null, as none is installed here.</summary>
        public static string GetAvailableBrowserVersionString(string browserExecutableFolder, object options)
        {
            return null;
        }

        public CoreWebView2WebResourceResponse CreateWebResourceResponse(Stream content, int statusCode, string reasonPhrase, string headers)
        {
            return new CoreWebView2WebResourceResponse(content, statusCode, reasonPhrase, headers);
        }
    }

    public class CoreWebView2WebResourceRequest
    {
        public CoreWebView2WebResourceRequest(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    public class CoreWebView2WebResourceResponse
    {
        public CoreWebView2WebResourceResponse(Stream content, int statusCode, string reasonPhrase, string headers)
        {
            Content = content;
            StatusCode = statusCode;
            ReasonPhrase = reasonPhrase;
            Headers = headers;
        }

        public Stream Content { get; private set; }
        public int StatusCode { get; private set; }
        public string ReasonPhrase { get; private set; }
        public string Headers { get; private set; }
    }

    public class CoreWebView2WebResourceRequestedEventArgs : EventArgs
    {
        public CoreWebView2WebResourceRequestedEventArgs(CoreWebView2WebResourceRequest request)
        {
            Request = request;
        }

        public CoreWebView2WebResourceRequest Request { get; private set; }
        public CoreWebView2WebResourceResponse Response { get; set; }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        public CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
        public bool Cancel { get; set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        public CoreWebView2NavigationCompletedEventArgs(bool isSuccess, CoreWebView2WebErrorStatus webErrorStatus)
        {
            IsSuccess = isSuccess;
            WebErrorStatus = webErrorStatus;
        }

        public bool IsSuccess { get; private set; }
        public CoreWebView2WebErrorStatus WebErrorStatus { get; private set; }
    }

    public class CoreWebView2NewWindowRequestedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class CoreWebView2PermissionRequestedEventArgs : EventArgs
    {
        public CoreWebView2PermissionState State { get; set; }
    }

    public class CoreWebView2DownloadStartingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class CoreWebView2WebMessageReceivedEventArgs : EventArgs
    {
        private readonly object message;

        public CoreWebView2WebMessageReceivedEventArgs(object message)
        {
            this.message = message;
        }

        /// <summary>Throws when the message is not a string.</summary>
        public string TryGetWebMessageAsString()
        {
            string text = message as string;
            if (text == null)
                throw new ArgumentException("The web message is not a string.");
            return text;
        }
    }

    public class CoreWebView2
    {
        private readonly Control owner;
        private readonly List<string> resourceFilters = new List<string>();
        private readonly List<string> documentScripts = new List<string>();

        internal CoreWebView2(Control owner)
        {
            this.owner = owner;
            // Every setting here starts false and changes nothing. In WebView2 most of them start
            // enabled, such as dev tools and the default context menus, and they change how the
            // browser behaves.
            Settings = new CoreWebView2Settings();
            Environment = new CoreWebView2Environment();
            Source = "about:blank";
        }

        public CoreWebView2Settings Settings { get; private set; }

        public CoreWebView2Environment Environment { get; private set; }

        public string Source { get; private set; }

        /// <summary>
        /// Of these events, only NavigationStarting and NavigationCompleted are ever raised here,
        /// and only by Navigate. In WebView2 the others fire on resource requests, pop-ups,
        /// permission prompts, downloads and page messages.
        /// </summary>
        public event EventHandler<CoreWebView2WebResourceRequestedEventArgs> WebResourceRequested;
        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;
        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<CoreWebView2NewWindowRequestedEventArgs> NewWindowRequested;
        public event EventHandler<CoreWebView2PermissionRequestedEventArgs> PermissionRequested;
        public event EventHandler<CoreWebView2DownloadStartingEventArgs> DownloadStarting;
        public event EventHandler<CoreWebView2WebMessageReceivedEventArgs> WebMessageReceived;

        public void AddWebResourceRequestedFilter(string uri, CoreWebView2WebResourceContext resourceContext)
        {
            // The filter is only stored, and WebResourceRequested is never raised. WebView2 raises
            // it for each matching request, so a handler can supply a Response.
            resourceFilters.Add(uri);
        }

        /// <summary>Keeps the script and returns its id; no document is ever created here to run it in.</summary>
        public Task<string> AddScriptToExecuteOnDocumentCreatedAsync(string javaScript)
        {
            documentScripts.Add(javaScript);
            return Task.FromResult(documentScripts.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Raises NavigationStarting and then NavigationCompleted on the control's thread. With no
        /// browser the page never loads, so a navigation that is not cancelled completes unsuccessfully.
        /// </summary>
        public void Navigate(string uri)
        {
            Raise(delegate
            {
                var starting = new CoreWebView2NavigationStartingEventArgs(uri);
                NavigationStarting?.Invoke(this, starting);
                if (!starting.Cancel)
                    Source = uri;
                NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(false,
                    starting.Cancel ? CoreWebView2WebErrorStatus.OperationCanceled : CoreWebView2WebErrorStatus.Unknown));
            });
        }

        /// <summary>No page is loaded, so there is nothing to run the script in.</summary>
        public Task<string> ExecuteScriptAsync(string javaScript)
        {
            var failed = new TaskCompletionSource<string>();
            failed.SetException(new InvalidOperationException("No browser is available to run the script."));
            return failed.Task;
        }

        /// <summary>
        /// When the owner is null, has no handle yet or is disposed, the action runs at once.
        /// Navigate's events then fire before Navigate returns, unlike in WebView2.
        /// </summary>
        private void Raise(MethodInvoker action)
        {
            // Like a browser, the events come after the call that started them has returned.
            if (owner != null && owner.IsHandleCreated && !owner.IsDisposed)
                owner.BeginInvoke(action);
            else
                action();
        }
    }
}
