// Stand-in for the Android device: its main thread, dialogs, permissions, other apps and idle wait.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>A dialog waiting for the user's answer.</summary>
    public class Prompt
    {
        public string Kind;
        public string Title;
        public string Message;
        public string[] Buttons;
        public object Target;
        public Action<string> Answer;
    }

    /// <summary>The phone: one main thread runs all app code; Start, Do and Show drive it.</summary>
    public static partial class Phone
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Dictionary<object, DateTime> timers = new Dictionary<object, DateTime>();
        static readonly List<string> notices = new List<string>();
        static Thread mainThread;
        static int running;
        static int pendingOperations;
        static int requestsInFlight;
        static Activity activity;

        public static readonly List<Prompt> Prompts = new List<Prompt>();

        /// <summary>Popup pages shown above everything, the last on top.</summary>
        public static readonly List<Page> Popups = new List<Page>();

        /// <summary>The single busy mark of a loading dialog.</summary>
        public static bool Busy { get; set; }

        /// <summary>Longest wait for the app to become idle after a step.</summary>
        static readonly TimeSpan IdleCap = TimeSpan.FromSeconds(30);

        public static string DataFolder
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        static string PermissionsFile => Path.Combine(DataFolder, "granted-permissions");

        public static bool IsInvokeRequired => Thread.CurrentThread != mainThread;

        #region Main thread

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                Phone.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (!IsInvokeRequired)
                {
                    d(state);
                    return;
                }
                var done = new ManualResetEventSlim();
                Phone.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref pendingOperations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref pendingOperations);
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        class HttpObserver : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(this, name => name == "System.Net.Http.Request" || name == "System.Net.Http.Response");
                }
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                Interlocked.Add(ref requestsInFlight, e.Key == "System.Net.Http.Request" ? 1 : -1);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }

        static void EnsureMainThread()
        {
            if (mainThread != null)
            {
                return;
            }
            DiagnosticListener.AllListeners.Subscribe(new HttpObserver());
            // Alerts and action sheets become Prompts answered through the phone, where
            // Xamarin.Forms on Android shows native AlertDialogs; the alert result is true only
            // when the chosen button is the accept text.
            MessagingCenter.Subscribe<Page, AlertArguments>(queue, Page.AlertSignalName, async (page, args) =>
                args.SetResult(await Ask("alert", args.Title, args.Message, new[] { args.Cancel, args.Accept }.Where(b => b != null).ToArray()) == args.Accept));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(queue, Page.ActionSheetSignalName, async (page, args) =>
                args.SetResult(await Ask("action sheet", args.Title, null, new[] { args.Cancel, args.Destruction }.Concat(args.Buttons).Where(b => b != null).ToArray())));
            mainThread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                        UpdateShownPages();
                    }
                    catch (Exception e)
                    {
                        // Android would end the app; the phone shows the crash and goes on.
                        Notice("[crash] " + e.GetType().Name + ": " + e.Message);
                        Console.Error.WriteLine(e);
                    }
                    finally
                    {
                        Interlocked.Decrement(ref running);
                    }
                }
            });
            mainThread.IsBackground = true;
            mainThread.Name = "main";
            mainThread.Start();
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref running);
            queue.Add(action);
        }

        /// <summary>Runs a function on the main thread and waits for its result.</summary>
        static T OnMain<T>(Func<T> function)
        {
            if (!IsInvokeRequired)
            {
                return function();
            }
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            Post(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Post(() =>
            {
                bool again = false;
                try
                {
                    again = callback();
                }
                finally
                {
                    lock (timers)
                    {
                        if (again)
                        {
                            timers[timer] = DateTime.UtcNow + interval;
                            timer.Change(interval, Timeout.InfiniteTimeSpan);
                        }
                        else
                        {
                            timers.Remove(timer);
                            timer.Dispose();
                        }
                    }
                }
            }));
            lock (timers)
            {
                // Kept here until it stops, so the timer is not collected.
                timers[timer] = DateTime.UtcNow + interval;
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        static bool IsIdle()
        {
            bool timerDue;
            lock (timers)
            {
                timerDue = timers.Values.Any(due => due < DateTime.UtcNow.AddSeconds(3));
            }
            // An async handler awaiting the user's answer to a dialog is waiting for input, not working.
            bool waitingForUser;
            lock (Prompts)
            {
                waitingForUser = Prompts.Count > 0;
            }
            return Volatile.Read(ref running) == 0 && Volatile.Read(ref requestsInFlight) <= 0 && !timerDue
                && (Volatile.Read(ref pendingOperations) <= 0 || waitingForUser);
        }

        /// <summary>Runs the app until nothing is queued, pending, in flight or due soon (or the cap passes).</summary>
        public static bool WaitIdle()
        {
            var cap = DateTime.UtcNow + IdleCap;
            var quietSince = DateTime.MaxValue;
            while (DateTime.UtcNow < cap)
            {
                if (!IsIdle())
                {
                    quietSince = DateTime.MaxValue;
                }
                else if (quietSince == DateTime.MaxValue)
                {
                    quietSince = DateTime.UtcNow;
                }
                else if (DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(150))
                {
                    return true;
                }
                Thread.Sleep(10);
            }
            return false;
        }

        #endregion

        #region Start

        /// <summary>Starts the app: its launcher activity, or with boot a BOOT_COMPLETED broadcast to its receivers.</summary>
        public static string Start(Assembly app, bool boot)
        {
            EnsureMainThread();
            OnMain(() =>
            {
                Prompts.Clear();
                Popups.Clear();
                notices.Clear();
                shownPages.Clear();
                Busy = false;
                activity = null;
                // Handlers of an app started before wait for dialogs that are gone.
                pendingOperations = 0;
                // Each start gets a new application context, unlike Android, where one Application
                // object lives as long as the process.
                global::Android.App.Application.Context = new global::Android.App.Application();
                Xamarin.Forms.Application.Current = null;
                if (boot)
                {
                    var intent = new Intent(Intent.ActionBootCompleted);
                    foreach (var type in app.GetTypes().Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))))
                    {
                        ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(global::Android.App.Application.Context, intent);
                    }
                }
                else
                {
                    var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                    StartActivity(new Intent(global::Android.App.Application.Context, launcher));
                }
                return 0;
            });
            WaitIdle();
            return Show();
        }

        /// <summary>Starts an activity of the app, or shows the intent as opened by another app.</summary>
        public static void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                // An intent with no component is only noted, whereas Android resolves implicit
                // intents to any matching activity, including this app's own.
                Notice("[opened] " + intent);
                return;
            }
            // Reusing the running activity through NewIntent is not Android's default: with the
            // standard launch mode Android creates a new instance, and it calls OnNewIntent only
            // for modes such as singleTop.
            if (activity != null && activity.GetType() == intent.Component)
            {
                Post(() => activity.NewIntent(intent));
                return;
            }
            Post(() =>
            {
                activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Launch(intent);
            });
        }

        #endregion

        #region Dialogs and notices

        public static void Notice(string line)
        {
            lock (notices)
            {
                notices.Add(line);
            }
        }

        /// <summary>Shows a dialog; the task ends with the button the user answers.</summary>
        public static Task<string> Ask(string kind, string title, string message, params string[] buttons)
        {
            var answer = new TaskCompletionSource<string>();
            lock (Prompts)
            {
                Prompts.Add(new Prompt { Kind = kind, Title = title, Message = message, Buttons = buttons, Answer = answer.SetResult });
            }
            return answer.Task;
        }

        public static bool IsGranted(string permission)
        {
            // Granted means listed in the data folder's file, which persists across Start calls;
            // Android keeps this state in the system.
            return File.Exists(PermissionsFile) && File.ReadAllLines(PermissionsFile).Contains(permission);
        }

        /// <summary>Asks the user for each permission not yet granted, then reports to the activity.</summary>
        public static async void RequestPermissions(Activity owner, string[] permissions, int requestCode)
        {
            var results = new global::Android.Content.PM.Permission[permissions.Length];
            for (int i = 0; i < permissions.Length; i++)
            {
                if (!IsGranted(permissions[i]))
                {
                    // The dialog text is built from the name after the last dot rather than
                    // Android's system wording; a permission already granted gets no dialog, as on
                    // Android.
                    var name = permissions[i].Substring(permissions[i].LastIndexOf('.') + 1);
                    if (await Ask("permission", null, "Allow " + name + "?", "Deny", "Allow") == "Allow")
                    {
                        File.AppendAllLines(PermissionsFile, new[] { permissions[i] });
                    }
                }
                results[i] = owner.CheckSelfPermission(permissions[i]);
            }
            owner.OnRequestPermissionsResult(requestCode, permissions, results);
        }

        #endregion
    }
}
